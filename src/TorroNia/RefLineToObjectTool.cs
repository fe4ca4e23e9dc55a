/*
 * Reads and writes a plain-text settings format with one "name<separator>value" line per public
 * instance field. AnalyzeTxt fills a new T from such text. WriteAnalyzeTxt renders an object's
 * fields the same way and saves them through WriteFileByPath.
 */
using System;
using System.IO;
using System.Reflection;
using System.Text;
using UnityEngine;

namespace TorroNia
{
    public static class RefLineToObjectTool
    {
        /// <summary>
        /// Field names match case-insensitively. Only fields of type float, int, double or string
        /// are assigned; lines naming no field, and fields of other types, are left alone.
        /// </summary>
        public static T AnalyzeTxt<T>(string text, char fuhao = ':') where T : new()
        {
            T setting = new T();
            FieldInfo[] fields = typeof(T).GetFields(BindingFlags.Public | BindingFlags.Instance);
            //行分解
            string[] lineArray = text.Split(new string[] { "\r\n", "\n" }, StringSplitOptions.None);
            string[] arr;
            for (int i = 0; i < lineArray.Length; i++)
            {
                arr = lineArray[i].Split(fuhao);//键值分解
                for (int j = 0; j < fields.Length; j++)
                {
                    if (arr[0].Equals(fields[j].Name, StringComparison.OrdinalIgnoreCase))
                    {
                        string typeName = fields[j].FieldType.Name;
                        string tmp = arr[1];
                        if (typeName == "Float" || typeName == "Single")
                        {
                            fields[j].SetValue(setting, Convert.ToSingle(tmp));
                        }
                        if (typeName == "Int32" || typeName == "Int" || typeName == "Int16")
                        {
                            fields[j].SetValue(setting, Convert.ToInt32(tmp));
                        }
                        if (typeName == "Double")
                        {
                            fields[j].SetValue(setting, Convert.ToDouble(tmp));
                        }
                        if (typeName == "String" || typeName == "string")
                        {
                            fields[j].SetValue(setting, tmp);
                        }
                    }
                }
            }
            return setting;
        }
        /// <summary>
        /// Writes one "name:value" line per public field through ToString; a null field writes an
        /// empty value.
        /// </summary>
        public static void WriteAnalyzeTxt<T>(string path, T t, char fuhao = ':') where T : new()
        {
            FieldInfo[] fields = t.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance);
            var stringBuilder = new System.Text.StringBuilder();
            foreach (FieldInfo fieldInfo in fields)
            {
                string value = fieldInfo.GetValue(t)?.ToString();
                string name = fieldInfo.Name;
                // AppendLine ends each line with Environment.NewLine; AnalyzeTxt splits on both
                // \r\n and \n, so either form reads back.
                stringBuilder.AppendLine(name + fuhao + value);//把键值写入文件
            }
            WriteFileByPath(path, stringBuilder.ToString());
        }

        private static void WriteFileByPath(string path, string content)
        {
            if (File.Exists(path))
            {
                //强制覆盖写入
                File.WriteAllText(path, content, Encoding.UTF8);
            }
            else
            {
                //防止目录路径不存在 要先建文件夹; 只有文件名时目录为空, 即当前目录
                string dir = Path.GetDirectoryName(path);
                if (dir != string.Empty && !Directory.Exists(dir))
                {
                    Directory.CreateDirectory(dir);
                }
                // Unlike WriteAllText with Encoding.UTF8, writing the raw GetBytes output adds no
                // byte order mark, so a new file and an overwritten one differ in their first
                // bytes.
                FileStream fs = System.IO.File.Create(path);
                byte[] data = Encoding.UTF8.GetBytes(content);
                fs.Write(data, 0, data.Length);
                fs.Close();
            }
        }
    }
}
