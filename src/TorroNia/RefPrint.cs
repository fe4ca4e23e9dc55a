/*
 * Dumps objects as tab-separated text through reflection and sends the text to PrintTool, which
 * defaults to UnityPrintLog. Each PrintClassInfo overload replaces the shared static builder sb,
 * fills it, then writes it once. PrintFields, PrintList, PrintAry, PrintDictionary, PrintMemebers
 * and PrintProperties only append to whatever sb currently holds, so calling them directly writes
 * nothing, and the next PrintClassInfo discards their text.
 */
using System;
using System.Text;
using System.Reflection;

namespace TorroNia
{

    public static class RefPrint
    {

        /// <summary>
        /// Assignable, so output can be routed to any PrintLog implementation.
        /// </summary>
        public static PrintLog PrintTool = new UnityPrintLog();

        static StringBuilder sb = new StringBuilder();

        public static void PrintClassInfo<T>(T obj) where T : class
        {
            // Null input prints a fixed message instead of a dump.
            if (obj == null)
            {
                PrintTool.WriteLine("print class of null");
                return;
            }
            sb = new StringBuilder();
            sb.AppendLine(obj.GetType().Name);

            PrintFields(obj.GetType(), obj);

            PrintTool.WriteLine(sb.ToString());
        }

        public static void PrintClassInfo(object obj)
        {
            if (obj == null)
            {
                PrintTool.WriteLine("print class of null");
                return;
            }
            sb = new StringBuilder();
            sb.AppendLine(obj.GetType().Name);

            PrintFields(obj.GetType(), obj);

            PrintTool.WriteLine(sb.ToString());
        }


        public static void PrintClassInfo(object obj,string path)
        {
            if (obj == null)
            {
                PrintTool.WriteLine("print class of null");
                return;
            }
            sb = new StringBuilder();

            // Each dot-separated segment is matched by GetField against field type names; for
            // "Config.String" it steps into the first field of type Config, then prints the first
            // String-typed field inside it.
            string[] searchs = path.Split('.');
            Type t = obj.GetType();

            FieldInfo fieldInfo = null;
            for (int i = 0; i < searchs.Length; i++)
            {
                fieldInfo = GetField(t, searchs[i]);
                if (i==searchs.Length-1)
                {
                    // Only the final segment's value is printed; if that lookup finds nothing, an
                    // empty string is written.
                    if (fieldInfo != null)
                    {
                        sb.AppendLine(fieldInfo.GetValue(obj)?.ToString());
                    }

                    break;
                }
                obj = fieldInfo.GetValue(obj);
                t = fieldInfo.FieldType;
            }

            PrintTool.WriteLine(sb.ToString());
        }





        /// <summary>
        /// Matches on each field's type name, not the field's own name, across public and
        /// non-public instance fields, and returns the first hit in GetFields order, or null if
        /// there is none.
        /// </summary>
        public static FieldInfo GetField(Type type, string findField)
        {
            BindingFlags flags = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance;
            FieldInfo[] fields = type.GetFields(flags);
            foreach (var item in fields)
            {
                if (item.FieldType.Name.Equals(findField))
                {
                    return item;
                }
            }

            return null;
        }



        public static void PrintList(object listValue)
        {

            var list = listValue as System.Collections.IEnumerable;
            int num = 0;
            foreach (var item in list)
            {
                // Each element is shown as one line per public instance field, giving type, name
                // and value; the element count is appended last.
                foreach (FieldInfo ser in item.GetType().GetFields(BindingFlags.Instance| BindingFlags.Public))
                {
                    sb.AppendLine(ser.FieldType.Name + "\t" + ser.Name + "\t" + ser.GetValue(item)?.ToString());
                }
                num++;
            }

            sb.AppendLine("个数:" + num);
        }


        public static void PrintAry(object aryValue)
        {
            var list = aryValue as System.Collections.IEnumerable;
            int num = 0;
            foreach (var item in list)
            {

                // Strings and value-type elements print as one type-and-value line each, so an
                // int[] holding 1 and 2 gives two Int32 lines and then a count of 2; class
                // elements list their public instance fields instead.
                if (item.GetType().Name.Contains("String"))
                {
                    sb.AppendLine(item.GetType().Name + "\t" + item?.ToString());
                }
                else if (!item.GetType().Name.Contains("String") && item.GetType().IsClass)
                {
                    foreach (FieldInfo ser in item.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
                    {
                        sb.AppendLine(ser.FieldType.Name + "\t" + ser.Name + "\t" + ser.GetValue(item)?.ToString());
                    }
                }
                else
                {
                    sb.AppendLine(item.GetType().Name + "\t" + item?.ToString() + "\t");
                }
                num++;
            }

            sb.AppendLine("个数:" + num);
        }

        public static void PrintDictionary(object dicValue)
        {

            var dic = dicValue as System.Collections.IDictionary;
            // Only the dictionary's values are listed, each by its public instance fields; keys
            // are not printed.
            System.Collections.IEnumerable dictEnumerator = dic.Values;
            int num = 0;
            foreach (var item in dictEnumerator)
            {
                foreach (FieldInfo ser in item.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
                {
                    sb.AppendLine(ser.FieldType.Name + "\t" + ser.Name + "\t" + ser.GetValue(item)?.ToString());
                }
                num++;
            }

            sb.AppendLine("个数:" + num);
        }

        /// <summary>
        /// 打印成员方法
        /// </summary>
        /// <param name="t"></param>
        public static void PrintMemebers(Type t, object value)
        {
            // GetMembers returns public members of every kind, and all of them are labelled
            // method:.
            foreach (var item in t.GetMembers())
            {
                sb.AppendLine("method: " + item.Name);
            }
        }

        /// <summary>
        /// 打印成员字段
        /// </summary>
        /// <param name="t"></param>
        public static void PrintFields(Type t, object value)
        {
            BindingFlags flags = BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public;
            foreach (var item in t.GetFields(flags))
            {

                // Value types, strings and null values print on one line. Other reference fields
                // are routed by the text of their type name: List`1 goes to PrintList, names
                // ending in [] go to PrintAry, Dictionary`2 goes to PrintDictionary, and anything
                // else prints its ToString result.
                if (!item.FieldType.IsClass || item.FieldType.Name == "String" || item.GetValue(value) == null)//不是类\字典 \数组, 或为空
                {
                    sb.AppendLine(item.FieldType.Name + "\t" + item.Name + "\t" + item.GetValue(value)?.ToString());
                }
                else if (item.FieldType.Name.Contains("List"))//为列表不为类的集合
                {//遍历值
                    sb.AppendLine("集合" + item.Name + ":");
                    PrintList(item.GetValue(value));
                }
                else if (item.FieldType.Name.Contains("[]"))//是数组
                {
                    sb.AppendLine("数组" + item.Name + ":");
                    PrintAry(item.GetValue(value));
                }
                else if (item.FieldType.Name.Contains("Dictionary"))//为字典不为类的集合
                {
                    sb.AppendLine("字典" + item.Name + ":");
                    PrintDictionary(item.GetValue(value));
                }
                else
                {
                    sb.AppendLine(item.FieldType.Name + "\t" + item.Name + "\t" + item.GetValue(value)?.ToString());
                }
            }


        }

        /// <summary>
        /// 打印属性
        /// </summary>
        /// <param name="t"></param>
        public static void PrintProperties(Type t, object value)
        {
            foreach (var item in t.GetProperties())
            {
                // Each public property is read through its getter and printed as name, space,
                // value.
                sb.AppendLine(item.Name + " " + item.GetValue(value, null)?.ToString());
            }
        }




    }
}
