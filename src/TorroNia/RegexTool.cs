using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace TorroNia
{
    public class RegexTool
    {
        public enum ERegexVerify
        {
            IP,
            QQ,
            ChinaPostalCode,
            InternetURL,
            Iphone,
            Email,
            ChinaIdentity,
            Number,
            Letter24,
        }

        /// <summary>
        /// Every enum member has an entry. A new member without a pattern makes IsVerify throw
        /// KeyNotFoundException.
        /// </summary>
        public static Dictionary<ERegexVerify, string> dic;
        static RegexTool()
        {
            dic = new Dictionary<ERegexVerify, string>();
            // Each pattern is anchored, so the whole value must match: "abc12345x" is no QQ.
            dic.Add(ERegexVerify.IP, @"^\d+\.\d+\.\d+\.\d+$");
            dic.Add(ERegexVerify.QQ, @"^[1-9][0-9]{4,}$");
            dic.Add(ERegexVerify.ChinaPostalCode, @"^[1-9]\d{5}$");
            dic.Add(ERegexVerify.Iphone, @"^(13[0-9]|14[57]|15[0-35-9]|18[0-35-9])\d{8}$");
            dic.Add(ERegexVerify.InternetURL, @"^[a-zA-z]+://[^\s]*$");
            dic.Add(ERegexVerify.Email, @"^\w+([-+.]\w+)*@\w+([-.]\w+)*\.\w+([-.]\w+)*$");
            dic.Add(ERegexVerify.ChinaIdentity, @"^(\d{15}|\d{18})$");
            dic.Add(ERegexVerify.Number, @"^[0-9]+$");
            dic.Add(ERegexVerify.Letter24, @"^[A-Za-z]+$");
        }

        public static bool IsVerify(ERegexVerify type, string value)
        {
            // A null value throws ArgumentNullException.
            return Regex.IsMatch(value, dic[type]);
        }

        /// <summary>
        /// 是否为字符
        /// </summary>
        /// <param name="value"></param>
        public static bool IsChar(string value)
        {
            return Regex.IsMatch(value, "^'.'$");
        }

        /// <summary>
        /// 是否是数
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static bool IsNumeric(string value)
        {
            // At least one digit: "", "+" and "." do not match.
            return Regex.IsMatch(value, @"^[+-]?(\d+[.]?\d*|[.]\d+)$");
        }

        /// <summary>
        /// 是否是整数
        /// </summary>
        /// <param name="value"></param>
        public static bool IsNumericInteger(string value)
        {
            return Regex.IsMatch(value, @"^\d+$");
        }

        /// <summary>
        /// 是否是小数
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static bool IsNumericDecimal(string value)
        {
            return Regex.IsMatch(value, @"^\d+\.\d+$");
        }

        /// <summary>
        /// 是个是否含有小数点的float
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static bool IsNumericFloat(string value)
        {
            // A trailing f or F is required: "3f" and "3.5F" match, "3.5" does not.
            return Regex.IsMatch(value, @"^\d+\.*\d*[fF]$");
        }

        /// <summary>
        /// 是个是否含有小数点的double
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static bool IsNumericDouble(string value)
        {
            return Regex.IsMatch(value, @"^\d+\.*\d*[dD]$");
        }

        /// <summary>
        /// 是否是指定位数的数字
        /// </summary>
        /// <param name="value"></param>
        /// <param name="count"></param>
        /// <returns></returns>
        public static bool IsNumberCount(string value, int count)
        {
            // count 0 matches only the empty string.
            return Regex.IsMatch(value, @"^\d{" + count + "}$");
        }

        /// <summary>
        /// 是否是中文
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static bool IsChineseChar(string value)
        {
            // {0,} allows the empty string to pass.
            return Regex.IsMatch(value, @"^[\u4e00-\u9fa5]{0,}$");
        }

        /// <summary>
        /// 是否是英文或数字
        /// </summary>
        public static bool IsEnglishNumber(string value)
        {
            return Regex.IsMatch(value, @"^[A-Za-z0-9]+$");
        }
    }
}
