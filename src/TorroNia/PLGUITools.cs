/*
 * Keeps a static registry of GUI entries, keyed by integer id or by title, and draws them each
 * frame through Unity's immediate-mode GUILayout. Callers create or update entries with AddUI,
 * GetId and ShowUI, then read results such as edited text or button presses with GetParameter.
 * OnGUI on a shown instance walks the id-keyed entries, then the title-keyed ones, and renders
 * each with DoType. DoType writes the control's result back into the entry's parameter. The
 * registry and the drawing style are static, so every instance shares them.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace TorroNia
{
    public class PLGUITools : MonoBehaviour
    {
        GUIStyle black = new GUIStyle();
        GUIStyle white = new GUIStyle();

        /// <summary>
        /// Copied into the shared style on every OnGUI, so it overrides the 38 set in Awake.
        /// </summary>
        public int fontSize = 39;
        public bool isShow = true;

        public void SetFontStyle(int style)
        {
        }

        public void Awake()
        {
            black.fontSize = 38;
            black.normal.textColor = Color.black;
            // curStyle is static, so the instance that wakes last decides the style that all
            // instances draw with.
            curStyle = black;
        }

        public void OnGUI()
        {
            curStyle.fontSize = fontSize;
            if (isShow) GUISus();
        }

        void GUISus()
        {
            if (dic.Count > 0)
            {
                foreach (var item in dic)
                {
                    DoType(item.Value);
                }
            }

            if (strDic.Count > 0)
            {
                foreach (var item in strDic)
                {
                    DoType(item.Value);
                }
            }
        }

        /// <summary>
        /// What parameter holds depends on type: display text or a value for Label, the edited
        /// string for TextField, and for Button first the caption, then the pressed flag.
        /// </summary>
        public class GUIUIBase
        {
            public GUIType type;
            public object parameter;
            public string title;
        }

        static Dictionary<int, GUIUIBase> dic = new Dictionary<int, GUIUIBase>();
        static Dictionary<string, GUIUIBase> strDic = new Dictionary<string, GUIUIBase>();

        /// <summary>
        /// Shared counter behind AddUI and GetId. ShowUI with a caller-chosen id does not advance
        /// it, and AddUI uses dic.Add, which throws if its next id is already a key.
        /// </summary>
        static int Count = 0;
        static GUIStyle curStyle = new GUIStyle();

        public static int AddUI(GUIType type, object o)
        {
            Count++;
            dic.Add(Count, new GUIUIBase() { parameter = o, type = type });
            return Count;
        }

        public static GUIUIBase ShowUI(int id, GUIType type, object o)
        {
            if (dic.ContainsKey(id))
            {
                dic[id].parameter = o;
                dic[id].type = type;
                return dic[id];
            }
            else
            {
                var data = new GUIUIBase() { parameter = o, type = type };
                dic.Add(id, data);
                return data;
            }
        }

        public static GUIUIBase ShowUI(int id, object o)
        {
            return ShowUI(id, GUIType.Label, o);
        }

        /// <summary>
        /// An existing title keeps its type and only gets the new parameter; a new title always
        /// starts as a Label.
        /// </summary>
        public static GUIUIBase ShowUI(string title, object o)
        {
            GUIType type = GUIType.Label;
            if (strDic.ContainsKey(title))
            {
                var data1 = strDic[title];
                data1.parameter = o;
                return data1;
            }
            GUIUIBase data = new GUIUIBase() { parameter = o, type = type };
            data.title = title;
            strDic.Add(title, data);
            return data;
        }

        /// <summary>
        /// Reserves the next id without creating an entry, for a later ShowUI call.
        /// </summary>
        public static int GetId()
        {
            return ++Count;
        }

        public static void RemoveUI(int id)
        {
            if (dic.ContainsKey(id))
            {
                dic.Remove(id);
            }
        }

        /// <summary>
        /// Throws KeyNotFoundException for an unknown id. With reset, the value is returned and the
        /// entry's parameter is cleared.
        /// </summary>
        public static object GetParameter(int id, bool reset = false)
        {
            if (reset)
            {
                object p = dic[id].parameter;
                dic[id].parameter = null;
                return p;
            }
            else
            {
                return dic[id].parameter;
            }
        }

        public static void SetParameter(int id, object o)
        {
            dic[id].parameter = o;
        }

        static void DoType(GUIUIBase data)
        {
            switch (data.type)
            {
                case GUIType.TextField:
                    {
                        // Only the value is edited, so the text read back is the value alone.
                        data.parameter = GUILayout.TextField((string)data.parameter, curStyle);
                        break;
                    }
                case GUIType.Label:
                    {
                        // Value types go through Convert.ToString; any other parameter is cast to
                        // string, so it must be a string or null. Id-keyed entries have no title
                        // and show as ": value".
                        if (data.parameter is ValueType)
                            GUILayout.Label(data.title + ": " + Convert.ToString(data.parameter), curStyle);
                        else
                            GUILayout.Label(data.title + ": " + (string)data.parameter, curStyle);
                        break;
                    }
                case GUIType.Button:
                    {
                        // The caption moves to title, since parameter then holds whether it was pressed.
                        if (data.parameter is string) data.title = (string)data.parameter;
                        data.parameter = GUILayout.Button(data.title, curStyle);
                        break;
                    }
                default: break;
            }
        }
    }
}
