using System;

namespace Data
{
    /// <summary>
    /// A moment of the friends feed; the same fields as any other moment.
    /// </summary>
    [Serializable]
    public class DisFriendJson : PerUserData
    {
    }
}
