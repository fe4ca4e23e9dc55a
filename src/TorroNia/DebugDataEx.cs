using System;

namespace TorroNia
{
    /// <summary>
    /// An error report as PLDebug posts it.
    /// </summary>
    [Serializable]
    public class DebugDataEx
    {
        public string stackTrace;
        public string context;
        public string devices;
    }
}
