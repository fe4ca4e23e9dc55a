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
            Encoding latin1 = Encoding.GetEncoding("ISO-8859-1");
            UTF8Encoding utf8 = new UTF8Encoding();
            byte[] encodedBytes = latin1.GetBytes(unicodeString);
            return utf8.GetString(encodedBytes);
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
            Encoding source = Encoding.GetEncoding(encoding);
            Encoding target = Encoding.GetEncoding(encoding2);
            byte[] encodedBytes = source.GetBytes(unicodeString);
            return target.GetString(encodedBytes);
        }
    }
}
