// Stand-in for the phone's system plug-in: a phone call is not placed here; the dialler's screen is shown as a
// line of text with the number it was given.
using System;

namespace valtalix.social.com.systemTool
{
    public static class SystemTool
    {
        public static void callPhone(string num) => Console.WriteLine("[phone] calling " + num);
    }
}
