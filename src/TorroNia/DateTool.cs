/*
 * Formats durations and timestamps as strings, converts between Unix timestamps and DateTime, and
 * sets the Windows system clock through Kernel32. Local-time results come from DateTime.Now, while
 * the millisecond helpers measure from the epoch with DateTime.UtcNow. Every SetLocalDate overload
 * ends in the DateTime overload, which copies fields into a SystemTime and passes it to
 * SetLocalTime. The shared pattern time24Str controls the date strings the methods return.
 */
using System;
using System.Globalization;
using System.Runtime.InteropServices;

namespace TorroNia
{
    public class DateTool
    {
        /// <summary>
        /// GetLocalTime 获取系统当前时间
        /// GetLocalTime 实现获取系统当前时间
        /// </summary>
        [DllImport("Kernel32.dll")]
        public static extern void GetLocalTime(SystemTime st);

        /// <summary>
        /// SetLocalTime 设置系统当前时间     
        /// SetLocalTime 实现设置系统当前时间    
        /// </summary>
        [DllImport("Kernel32.dll")]
        private static extern void SetLocalTime(SystemTime st);



        /// <summary>
        /// 格式化时间 秒
        /// </summary>
        /// <param name="time"></param>
        /// <returns></returns>
        public static string FormatSecond(int time)
        {
            // Zero returns early. Otherwise, 3725 seconds gives hour 1, minute floor(62.08 - 60) =
            // 2 and second 3725 - 120 - 3600 = 5, so "01:02:05". Hours are not folded into days.
            if (time == 0)
                return "00:00:00";
            //换算小时
            float hourResult = UnityEngine.Mathf.FloorToInt(time / 3600f);
            //换算分钟
            float minResult = UnityEngine.Mathf.FloorToInt(time / 60f - hourResult * 60f);

            float secondResult = UnityEngine.Mathf.FloorToInt(time - minResult * 60 - hourResult * 3600);
            return hourResult.ToString("00") + ":" + minResult.ToString("00") + ":" + secondResult.ToString("00");
        }


        /// <summary>
        /// 返回当前时间 yyyy-MM-dd HH:mm:ss
        /// </summary>
        /// <returns></returns>
        public static string GetCurDate()
        {
            return System.DateTime.Now.ToString(time24Str);

        }

        /// <summary>
        /// 标准unix时间戳
        /// </summary>
        public static DateTime standardTime = new DateTime(1970, 1, 1, 0, 0, 0, 0);

        /// <summary>
        /// unix时间戳
        /// </summary>
        /// <returns></returns>
        public static double GetCurUnixTime()
        {
            DateTime now = DateTime.Now;

            // The epoch is passed through the current time zone's ToLocalTime so it can be
            // subtracted from local now; the result keeps fractional seconds.
            DateTime d1 = TimeZone.CurrentTimeZone.ToLocalTime(standardTime);
            return (now - d1).TotalSeconds;
        }

        /// <summary>
        /// 返回前一天时间 yyyy-MM-dd HH:mm:ss
        /// </summary>
        /// <returns></returns>
        public static string GetOnTheDay()
        {
            // Subtracts one day from local now; the time of day stays as it is and is not reset to
            // midnight.
            DateTime yesterday = System.DateTime.Now.AddDays(-1);
            return yesterday.ToString(time24Str);
        }

        /// <summary>
        /// Shared 24-hour pattern used by GetCurDate, GetOnTheDay and UnixToString; changing it
        /// changes all three outputs.
        /// </summary>
        public static string time24Str = "yyyy-MM-dd HH:mm:ss";
        /// <summary>
        /// 获取系统的时间 毫秒数
        /// </summary>
        /// <returns>系统的当前时间</returns>
        public static string GetCurSysTime_Ms()
        {
            // Milliseconds since standardTime, measured against UtcNow, rounded to a whole number
            // by Convert.ToInt64 and returned as text.
            return System.Convert.ToInt64((System.DateTime.UtcNow - standardTime).TotalMilliseconds).ToString();
        }

        public static string GetCurSysTime_Ms_Diff(string msTime)
        {
            // msTime is read as a millisecond count like the one GetCurSysTime_Ms returns, and the
            // result is the elapsed milliseconds after a fixed label. Convert.ToInt64 throws on
            // text that is not a number.
            var endTime = (System.DateTime.UtcNow - standardTime).TotalMilliseconds;
            var startTime = System.Convert.ToInt64(msTime);
            var endMs = System.Convert.ToInt64(endTime);
            return "时延 " + (endMs - startTime);
        }


        /// <summary>
        /// 获取当前时间距离 今天某个时间点总共耗时秒
        /// </summary>
        /// <returns></returns>
        public static long GetToDayTotalSeconds(int hour, int minute)
        {
            // The target is today at hour:minute:00 local time. The result is negative once that
            // time has passed, and the cast drops the fraction. An out-of-range hour or minute
            // makes the DateTime constructor throw.
            DateTime now = DateTime.Now;
            DateTime dd = new DateTime(now.Year, now.Month, now.Day, hour, minute, 0, 0);
            return (long)(dd - now).TotalSeconds;
        }

        /// <summary>
        /// 获取当前是周几 1 2 3 4 5 6 (今天周日)
        /// </summary>
        /// <returns></returns>
        public static int GetDayOfWeek()
        {
            DateTime now = DateTime.Now;
            // DayOfWeek numbers Sunday as 0, so Monday to Saturday give 1 to 6.
            return (int)now.DayOfWeek;
        }


        /// <summary>
        /// unix时间戳转换
        /// </summary>
        /// <param name="unixTimeStamp">时间戳 type 0 毫秒 其它秒</param>
        /// <returns></returns>
        public static DateTime UnixToDateTime(long unixTimeStamp, int type = 0)
        {
            DateTime d1 = TimeZone.CurrentTimeZone.ToLocalTime(standardTime);
            // type 0 reads the value as milliseconds and any other type as seconds; either is
            // added to the locally converted epoch.
            return type == 0 ? d1.AddMilliseconds(unixTimeStamp) : d1.AddSeconds(unixTimeStamp);
        }

        /// <summary>
        /// 秒转换为时间天
        /// </summary>
        /// <param name="remain">剩余时间</param>
        /// <returns>时间 天</returns>
        public static string SecondToDay(int remain)
        {
            // Example: 90061 seconds is 1 day, 1 hour, 1 minute and 1 second and is shown with
            // days, hours and minutes. Seconds are always dropped, so anything under a minute
            // shows zero minutes.
            TimeSpan ts = new TimeSpan(0, 0, remain);
            string remaintime = "";
            if (ts.Days > 0)
            {
                remaintime = string.Format("{0}天{1}时{2}分", ts.Days, ts.Hours, ts.Minutes);
            }
            else if (ts.Hours > 0)
            {
                remaintime = string.Format("{0}时{1}分", ts.Hours, ts.Minutes);
            }
            else
            {
                remaintime = string.Format("{0}分", ts.Minutes);
            }
            return remaintime;
        }

        /// <summary>
        /// unix时间戳转换
        /// </summary>
        /// <param name="unixTimeStamp">时间戳 type 0 毫秒 其它秒</param>
        /// <returns></returns>
        public static string UnixToString(long unixTimeStamp, int type = 0)
        {
            // Reuses UnixToDateTime, so type has the same millisecond-or-second meaning, and
            // formats the result with time24Str.
            DateTime dt = UnixToDateTime(unixTimeStamp, type);
            return dt.ToString(time24Str);
        }




        #region 时间同步

        /// <summary>
        /// 同步本地时间
        /// </summary>
        /// <param name="unixTime">unix时间戳</param>
        public static void SetLocalDate(int unixTime)
        {
            // The int is read as seconds (type 1) and then applied as local time.
            SetLocalDate(DateTool.UnixToDateTime(unixTime, 1));
        }
        /// <summary>
        /// 同步本地时间
        /// </summary>
        /// <param name="date">2017-01-01 12:00:00</param>
        public static void SetLocalDate(string date)
        {
            DateTimeFormatInfo myDtfi = new DateTimeFormatInfo();
            // The text is parsed with a DateTimeFormatInfo whose ShortDatePattern is replaced, and
            // the result goes through the DateTime overload.
            myDtfi.ShortDatePattern = "yyyy-MM-dd hh:mm:ss";
            SetLocalDate(Convert.ToDateTime(date, myDtfi));
        }
        /// <summary>
        /// 同步本地时间
        /// </summary>
        /// <param name="time"></param>
        public static void SetLocalDate(DateTime time)
        {
            // Only the date and the time down to seconds are copied, so vDayOfWeek and
            // vMilliseconds stay 0. The call changes the machine's clock, not just the time this
            // program sees.
            SystemTime timeNow = new SystemTime();
            timeNow.vYear = (ushort)time.Year;
            timeNow.vMonth = (ushort)time.Month;
            timeNow.vDay = (ushort)time.Day;
            timeNow.vHour = (ushort)time.Hour;
            timeNow.vMinute = (ushort)time.Minute;
            timeNow.vSecond = (ushort)time.Second;
            SetLocalTime(timeNow);
        }
        #endregion

        /// <summary>
        /// The fields follow the Win32 SYSTEMTIME layout, eight 16-bit values in order, so the
        /// sequential layout matters and the fields must not be reordered or retyped.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        /// <summary>
        /// 系统时间结构体的定义
        /// </summary>
        public class SystemTime
        {
            public ushort vYear;
            public ushort vMonth;
            public ushort vDayOfWeek;//说明：SYSTEMTIME中有星期，指的是从星期日到星期六
            public ushort vDay;
            public ushort vHour;
            public ushort vMinute;
            public ushort vSecond;
            public ushort vMilliseconds;

            public override string ToString()
            {
                // Prints year/month/day hour:minute:second without zero padding and leaves out the
                // day of week and milliseconds.
                return string.Format("{0}/{1}/{2} {3}:{4}:{5}", vYear, vMonth, vDay, vHour, vMinute, vSecond);
            }
        }
    }
}
