/*
 * Collects static string helpers for game text. They check and format values, count chat length
 * with Chinese characters weighted double, spell integers in Chinese numerals, cut strings around
 * a marker, compare dotted version strings and name a zodiac sign per month. The methods are
 * independent and keep no state; NumberToChinese calls itself for each group of digits.
 */
using System;
using System.Text;
using System.Text.RegularExpressions;
using UnityEngine;

namespace TorroNia
{
    public class StringTool
    {
        /// <summary>
        /// 是否为bool字符串
        /// </summary>
        public static bool IsBoolean(string str)
        {
            // Matches the exact words only, in any letter case and with no trimming: "TRUE"
            // passes, " true" does not; a null str throws.
            return str.Equals("true", StringComparison.OrdinalIgnoreCase) || str.Equals("false", StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// 统计聊天信息输入的字节长度
        /// </summary>
        /// <param name="s">需要聊天的信息</param>
        /// <returns>统计结果：中文字符有两个字节，其他字符有一个字节</returns>
        public static int CheckChatWordLength(string s)
        {
            if (string.IsNullOrEmpty(s))
                return 0;

            int ChatWordLength = 0;

            //此处要注意不以System.Text.Encoding.Default.GetBytes方法计算字节数，因为机子的默认编码可能不同
            string regex = @"[一-龥]+";
            MatchCollection matches = Regex.Matches(s, regex);

            string str = string.Empty;
            foreach (var item in matches)
            {
                str += item.ToString();
            }
            // UTF-16 gives two bytes per matched character. ASCII then gives one byte per other
            // character, since characters it cannot encode become one '?' each. Example: "ab中"
            // counts 2 + 2 = 4.
            byte[] array = Encoding.Unicode.GetBytes(str);
            ChatWordLength += array.Length;

            str = string.Empty;
            regex = @"[^一-龥]+";
            matches = Regex.Matches(s, regex);
            foreach (var item in matches)
            {
                str += item.ToString();
            }
            array = Encoding.ASCII.GetBytes(str);
            ChatWordLength += array.Length;

            return ChatWordLength;
        }

        /// <summary>
        /// 阿拉伯数字转汉字数字
        /// </summary>
        /// <param name="number"></param>
        /// <returns></returns>
        public static string NumberToChinese(int number)
        {
            // From six digits on the number is read in groups of 万: 1234567 gives 一百二十三万 +
            // 四千五百六十七.
            if (number >= 100000)
            {
                int low = number % 10000;
                // A low part under 1000 has a gap in its places and gets 零: 10000500 gives 一千万零五百.
                return NumberToChinese(number / 10000) + "万" + (low == 0 ? "" : (low < 1000 ? "零" : "") + NumberToChinese(low));
            }
            string chineseStr = string.Empty;
            string numStr = number.ToString();
            // The first digit gives the leading numeral; any character other than 1 to 9, such as
            // 0, gives 零.
            switch (numStr.Substring(0, 1))
            {
                case "1":
                    chineseStr = "一";
                    break;
                case "2":
                    chineseStr = "二";
                    break;
                case "3":
                    chineseStr = "三";
                    break;
                case "4":
                    chineseStr = "四";
                    break;
                case "5":
                    chineseStr = "五";
                    break;
                case "6":
                    chineseStr = "六";
                    break;
                case "7":
                    chineseStr = "七";
                    break;
                case "8":
                    chineseStr = "八";
                    break;
                case "9":
                    chineseStr = "九";
                    break;
                default:
                    chineseStr = "零";
                    break;
            }
            if (numStr.Length > 1)
            {
                // Lengths 2 to 5 add a unit.
                switch (numStr.Length)
                {
                    case 2:
                        chineseStr = chineseStr + "十";
                        break;
                    case 3:
                        chineseStr = chineseStr + "百";
                        break;
                    case 4:
                        chineseStr = chineseStr + "千";
                        break;
                    case 5:
                        // Five-digit numbers stay in this branch: 12345 gives 一万 and then 二千三百四十五
                        // for the rest.
                        chineseStr = chineseStr + "万";
                        break;
                    default:
                        break;
                }
                // A zero rest adds nothing; skipped places read as one 零: 105 gives 一百零五.
                int rest = int.Parse(numStr.Substring(1, numStr.Length - 1));
                if (rest != 0)
                {
                    // 1005 has rest 5, one digit where three places follow, so it reads 一千零五.
                    chineseStr = chineseStr + (rest.ToString().Length < numStr.Length - 1 ? "零" : "") + NumberToChinese(rest);
                }
            }
            return chineseStr;
        }

        /// <summary>
        /// 格式化 铜钱 铜钱>=10000 后面跟万
        /// </summary>
        /// <param name="num"></param>
        /// <returns></returns>
        public static string FormatCopper(string num)
        {
            // Convert.ToInt32 throws on text that is not a whole number.
            return FormatCopper(Convert.ToInt32(num));
        }
        /// <summary>
        /// 格式化铜钱数量
        /// </summary>
        /// <param name="num"></param>
        /// <returns></returns>
        public static string FormatCopper(double num)
        {
            double limit = 10000;
            if (num >= limit)
            {
                // Counts whole 万 only: 12345 gives "1万" and the remaining 2345 is dropped. Below
                // 10000 the number prints as it is, e.g. 9999.5.
                num = (int)(num / limit);
                return num + "万";
            }
            return num.ToString();
        }

        /// <summary>
        /// 格式化输出的字节数
        /// </summary>
        /// <param name="bytes">需要格式化的字节数</param>
        /// <returns>格式化输出：[0-1024)Byte; [1KB-1MB)KB; [1MB-1GB)MB; [1GB-+∞)GB;</returns>
        public static string ConvertBytes(long bytes)
        {
            string PerBytesString = string.Empty;
            //小于1024，保持Byte
            if (bytes < 1024)//1024=2的10次方
            {
                // Even whole byte counts get two decimals: 512 gives "512.00 B"; negative counts
                // also land here.
                PerBytesString = bytes.ToString("F2") + " B";
            }
            //大于1024且小于1048576(2的20次方)，转换为KB
            else if (bytes >= 1024 && bytes < 1048576)
            {
                // 1536 bytes gives 1536 / 1024 = "1.50 KB".
                PerBytesString = (bytes / 1024.00d).ToString("F2") + " KB";
            }
            //大于1048576且小于1073741824(2的30次方)，转换为MB
            else if (bytes >= 1048576 && bytes < 1073741824)
            {
                // The MB and GB branches divide in float, so large counts keep only about seven
                // significant digits before rounding to two decimals.
                PerBytesString = (bytes / 1024.00f / 1024.00f).ToString("F2") + " MB";
            }
            //大于1073741824(2的30次方)，转换为GB
            else if (bytes >= 1073741824)
            {
                PerBytesString = (bytes / 1024.00f / 1024.00f / 1024.00f).ToString("F2") + " GB";
            }
            return PerBytesString;
        }

        public static bool IsNumeric(string value)
        {
            // Needs at least one digit: "-.5" and "5." match, "1e5" does not.
            return Regex.IsMatch(value, @"^[+-]?(\d+[.]?\d*|[.]\d+)$");
        }

        public static string[] SplitSpacing(string line)
        {
            // Runs of any whitespace split the line; leading whitespace yields an empty first
            // entry.
            return Regex.Split(line, @"\s+", RegexOptions.IgnoreCase);
        }

        public static string LineByKeyPair(string left, string[] lines, char fuhao = '=')
        {
            for (int i = 0; i < lines.Length; i++)
            {
                string str = lines[i];
                // This is a prefix test, so a key "ab" also matches a line "abc=1". The first
                // matching line wins, and it must contain the separator.
                if (str.StartsWith(left))
                {
                    // Only the part between the first and second separator is returned; Trim drops
                    // a carriage return left by text split on \n alone.
                    return str.Split(fuhao)[1].Trim('\r');
                }
            }
            return string.Empty;
        }
        public static string SubstringStart(string val, string name, int offset = 0)
        {
            // Keeps the text through the last occurrence of name, plus offset: ("a/b/c.txt", "/")
            // gives "a/b/".
            return val.Substring(0, val.LastIndexOf(name) + name.Length + offset);
        }
        public static string SubstringEnd(string val, string name, int offset = 0)
        {
            int index = val.LastIndexOf(name);
            if (index == -1)
            {
                return val;
            }
            // Returns the text after the last occurrence, shifted by offset: "a/b/c.txt" with "/"
            // gives "c.txt". When name is absent, the whole string comes back.
            return val.Substring(index + name.Length + offset);
        }

        public static string SubstringMaxLen(string val, int len, string fuhao = "..")
        {
            if (val.Length <= len)
            {
                return val;
            }
            // The marker is appended past len, so ("abcdef", 3) gives "abc..", five characters.
            return val.Substring(0, len) + fuhao;
        }

        public static string SubstringEndOne(string val, string name, int offset = 0)
        {
            int index = val.IndexOf(name);
            if (index == -1)
            {
                return val;
            }
            // Cuts after the first occurrence instead: "a/b/c.txt" with "/" gives "b/c.txt".
            return val.Substring(index + name.Length + offset);
        }

        /// <summary>
        /// true 需要更新
        /// </summary>
        /// <param name="versionA">原版本</param>
        /// <param name="versionB">目标版本</param>
        /// <returns></returns>
        public static bool VersionJudge(string versionA, string versionB)
        {
            string[] tlist1 = versionA.Split(new char[] { '.' });
            string[] tlist2 = versionB.Split(new char[] { '.' });
            // Returns true only when versionA is higher at the first part that differs: "v1.2.10"
            // against "1.2.9" gives true, and equal versions give false. Parts of versionB beyond
            // versionA's length are never compared, so "1.2" against "1.2.1" gives false.
            for (int i = 0; i < tlist1.Length; i++)
            {
                string t1 = tlist1[i];
                // Only the first part may carry a leading lowercase v.
                if (i == 0 && tlist1[i].StartsWith("v"))
                {
                    t1 = tlist1[i].Substring(1);
                }

                // A missing part of B counts as 0.
                string t2 = i < tlist2.Length ? tlist2[i] : "0";
                if (i == 0 && tlist2[i].StartsWith("v"))
                {
                    t2 = tlist2[i].Substring(1);
                }

                int v1 = Convert.ToInt32(t1);
                int v2 = Convert.ToInt32(t2);
                // The first part that differs decides.
                if (v1 != v2)
                {
                    return v1 > v2;
                }
            }
            return false;
        }

        /// <summary>
        /// 星座
        /// </summary>
        /// <param name="month"></param>
        /// <returns></returns>
        public static string Constellation(int month)
        {
            // Gives one sign per calendar month, ignoring the day; months outside 1 to 12 give an
            // empty string.
            switch (month)
            {
                case 1:
                    return "水瓶座";
                case 2:
                    return "双鱼座";
                case 3:
                    return "白羊座";
                case 4:
                    return "金牛座";
                case 5:
                    return "双子座";
                case 6:
                    return "巨蟹座";
                case 7:
                    return "狮子座";
                case 8:
                    return "处女座";
                case 9:
                    return "天秤座";
                case 10:
                    return "天蝎座";
                case 11:
                    return "射手座";
                case 12:
                    return "摩羯座";
                default:
                    return string.Empty;
            }
        }
    }
}
