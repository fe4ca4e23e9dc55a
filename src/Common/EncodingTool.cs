using System.Text;
using UnityEngine;

namespace Common
{
    /// <summary>
    /// 编码工具类
    /// </summary>
    public class EncodingTool
    {

        /// <summary>
        /// UTF8 编码转换
        /// ISO-8859-1  原码
        /// </summary>
        /// <param name="unicodeString"></param>
        /// <returns></returns>
        public static string GetUFT8(string unicodeString)
        {
            Encoding utf8 = Encoding.GetEncoding("ISO-8859-1");
            UTF8Encoding utf82 = new UTF8Encoding();
            byte[] encodedBytes = utf8.GetBytes(unicodeString);
            return utf82.GetString(encodedBytes);
        }
        /// <summary>
        /// 转码操作
        /// </summary>
        /// <param name="unicodeString">源文本编码</param>
        /// <param name="encoding">原码,字节码集  ISO-8859-1</param>
        /// <param name="encoding2">UTF-8</param>
        /// <returns></returns>
        public static string GetUFT82(string unicodeString, string encoding, string encoding2)
        {
            Encoding utf8 = Encoding.GetEncoding(encoding);
            Encoding utf82 = Encoding.GetEncoding(encoding2);
            byte[] encodedBytes = utf8.GetBytes(unicodeString);
            return utf82.GetString(encodedBytes);
        }
    }
}
