/*
 * Looks up localized strings by integer id in a dictionary passed to Init and formats them when
 * arguments are given. Init must run first, because Lang reads the dictionary without a null
 * check.
 */
using System.Collections.Generic;
/// <summary>
/// 语言类型
/// </summary>
public enum LanguageType
{
    ZhCn,
    ZhTW,
    EnUS
}

namespace TorroNia
{
    public class Language
    {
        public static LanguageType LanType = LanguageType.ZhCn;

        private static Dictionary<int, string> LanDic;

        public static void Init(Dictionary<int, string> lanDic)
        {
            LanDic = lanDic;
        }
        public static string Lang(int id, params object[] args)
        {
            // Id 0 gives empty text and an unknown id gives the id itself; an entry "{0} gold"
            // with Lang(5, 10) gives "10 gold".
            if (id == 0)
            {
                return string.Empty;
            }
            if (!LanDic.ContainsKey(id))
            {
                return id.ToString();
            }
            if (null == args || args.Length == 0)
            {
                return LanDic[id];
            }
            return string.Format(LanDic[id], args);
        }
    }
}
