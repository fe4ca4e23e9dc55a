// Stand-in for the phone's analytics plug-in (Umeng): nothing is reported to a service here; the start of the
// analytics and each event counted are shown as lines of text.
using System;

namespace com.unity3d.player.um
{
    public static class UmTool
    {
        public static void InitUM() => Console.WriteLine("[analytics] started");

        public static void OnUMEvent(string id, string value) => Console.WriteLine("[analytics] event " + id + " = " + value);
    }
}
