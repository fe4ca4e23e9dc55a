/*
 * Path and file helpers. They join path segments, add a trailing separator, read a text file of
 * key-separator-value lines into a dictionary, copy a folder tree recursively, and empty a folder.
 * CombinePath and Polishing work on strings only and touch no files. The shorter AnalyzeTxtToDic
 * overloads supply a default encoding and separator and call the three-argument version, and
 * CopyDirectory calls itself for each subfolder.
 */
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;

namespace TorroNia
{
    public static class IOTool
    {
        /// <summary>
        /// Joins the segments, using a slash when neither side has a separator. For example,
        /// ("a", "b", "c") gives "a/b/c". Fewer than two segments give an empty string.
        /// </summary>
        public static string CombinePath(params string[] path)
        {
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < path.Length - 1; i++)
            {
                string curString = path[i];
                string nextString = path[i + 1];
                // Examples: ("a/", "b") keeps "a/" as it is and gives "a/b"; ("a", "\b") appends
                // "a" unchanged and gives "a\b".
                if (curString.EndsWith("/") || curString.EndsWith("\\"))
                {
                    if (nextString.StartsWith("/") || nextString.StartsWith("\\"))
                    {
                        // When both sides carry a separator, this side's is dropped.
                        sb.Append(curString.Substring(0, curString.Length - 1));
                    }
                    else
                    {
                        sb.Append(curString);
                    }
                }
                else
                {
                    if (nextString.StartsWith("/") || nextString.StartsWith("\\"))
                    {
                        sb.Append(curString);
                    }
                    else
                    {
                        if (nextString.StartsWith("/"))
                        {
                            sb.Append(curString + "/");
                        }
                        else if (nextString.StartsWith("\\"))
                        {
                            sb.Append(curString + "\\");
                        }
                        else if (!nextString.StartsWith("/") && !nextString.StartsWith("\\"))
                        {
                            sb.Append(curString + "/");
                        }
                        else
                        {
                            sb.Append(curString + "\\");
                        }
                    }
                }
            }
            // Each step appends only its own segment, so the last one is added here.
            if (path.Length > 1)
            {
                sb.Append(path[path.Length - 1]);
            }
            return sb.ToString();
        }

        /// <summary>
        /// Ensures a trailing separator: "dir" becomes "dir/", while a path already ending in "/"
        /// or "\" is returned unchanged.
        /// </summary>
        public static string Polishing(string path)
        {
            if (path.EndsWith("/"))
            {
                return path;
            }
            if (path.EndsWith("\\"))
            {
                return path;
            }
            return path + "/";
        }

        public static Dictionary<string, string> AnalyzeTxtToDic(string path)
        {
            // The defaults are UTF-16 little-endian text (Encoding.Unicode) and a colon separator.
            Encoding en = Encoding.Unicode;
            char fuhao = ':';
            return AnalyzeTxtToDic(path, en, fuhao);
        }
        public static Dictionary<string, string> AnalyzeTxtToDic(string path, Encoding en)
        {
            char fuhao = ':';
            return AnalyzeTxtToDic(path, en, fuhao);
        }
        /// <summary>
        /// 分析txt数据 到 dic
        /// </summary>
        public static Dictionary<string, string> AnalyzeTxtToDic(string path, Encoding en, char fuhao)
        {
            Dictionary<string, string> dic = new Dictionary<string, string>();
            string content = File.ReadAllText(path, en);

            // Both CRLF and LF line endings split the text; empty lines give fewer than two
            // columns and are skipped.
            string[] strArr = content.Split(new string[] { "\r\n", "\n" }, System.StringSplitOptions.None);
            foreach (string str in strArr)
            {
                // Every occurrence of the separator splits the line, so a value that contains it
                // is cut: with ':' the line "time: 12:30" has three parts and stores key "time"
                // with value "12". Lines with four or more parts are skipped.
                string[] columnArr = str.Split(fuhao);
                if (columnArr.Length < 2)
                {
                    continue;
                }
                string key = columnArr[0].Trim();
                string value = columnArr[1].Trim();
                if (columnArr.Length == 2)
                {
                    // Dictionary.Add throws on a key repeated after trimming, so a duplicate key
                    // fails the whole read.
                    dic.Add(key, value);
                }
                if (columnArr.Length == 3)
                {
                    dic.Add(key, value);
                }
            }


            return dic;
        }





        /// <summary>
        /// 复制文件夹及文件
        /// </summary>
        /// <param name="sourcePath">源文件夹路径</param>
        /// <param name="destinationPath">目标路径</param>
        /// <param name="overwriteExisting">是否覆盖重名文件</param>
        public static bool CopyDirectory(string sourcePath, string destinationPath, bool overwriteExisting, string fuhao = @"\")
        {
            bool result = true;
            try
            {
                // Both paths get a trailing fuhao so that file and folder names can be appended
                // directly; with "/", backslashes are also converted.
                sourcePath = sourcePath.EndsWith(fuhao) ? sourcePath : sourcePath + fuhao;
                destinationPath = destinationPath.EndsWith(fuhao) ? destinationPath : destinationPath + fuhao;

                if (fuhao == "/")
                {
                    sourcePath = sourcePath.Replace(@"\", "/");
                    destinationPath = destinationPath.Replace(@"\", "/");
                }

                // A missing source folder is only logged, and the method still returns true.
                if (Directory.Exists(sourcePath))
                {
                    if (!Directory.Exists(destinationPath))
                    {
                        //目标目录不存在则创建  
                        Directory.CreateDirectory(destinationPath);
                    }
                    //获得源文件下所有文件  
                    List<string> files = new List<string>(Directory.GetFiles(sourcePath));
                    files.ForEach(file =>
                    {
                        FileInfo fileInfo = new FileInfo(file);
                        // With overwriteExisting false, an existing target file makes CopyTo
                        // throw. The catch below then returns false and copies nothing more, while
                        // files already copied stay.
                        fileInfo.CopyTo(destinationPath + fileInfo.Name, overwriteExisting);
                    });

                    List<string> folders = new List<string>(Directory.GetDirectories(sourcePath));
                    folders.ForEach(folder =>
                    {
                        DirectoryInfo directoryInfo = new DirectoryInfo(folder);
                        // Each subfolder is copied by a recursive call. A false from any of them
                        // makes the overall result false, but the remaining folders are still
                        // attempted.
                        if (!CopyDirectory(folder, destinationPath + directoryInfo.Name, overwriteExisting, fuhao))
                        {
                            result = false;
                        }
                    });
                }
                else
                {
                    Debug.LogFormat("目录不存在{0}", sourcePath);
                }
            }
            catch (System.Exception)
            {
                result = false;
            }
            return result;
        }


        /// <summary>
        /// 删除所有文件 返回是否成功
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        public static bool DeleteAllFile(string path)
        {
            // A folder that does not exist counts as already empty.
            if (!Directory.Exists(path))
            {
                return true;
            }
            // Only the folder's contents are deleted and the folder itself stays. Exceptions from
            // the deletes are not caught and reach the caller, so true comes back only when every
            // deletion succeeded.
            FileSystemInfo[] fileinfo = new DirectoryInfo(path).GetFileSystemInfos();    //返回目录中所有文件和子目录
            foreach (FileSystemInfo info in fileinfo)
            {
                if (info is DirectoryInfo)     //判断是否文件夹
                {
                    DirectoryInfo subdir = new DirectoryInfo(info.FullName);
                    subdir.Delete(true);           //删除子目录和文件
                }
                else
                {
                    if (File.Exists(info.FullName))
                    {
                        File.Delete(info.FullName);      //删除指定文件
                    }
                }
            }
            return true;
        }
    }
}
