/*
 * Runs short text commands against the components of a GameObject using reflection. A dotted path
 * prints a field or property value or calls a method. A path followed by "= value" converts the
 * text and assigns it, and "Name(args)" invokes a method with the parsed arguments. RunCode
 * classifies the text and drives the rest: SearchInfo resolves one name on one object,
 * LinkedSearch walks the remaining segments, and PrintInfo, SetMemberInfo and RunFirst act on what
 * is found. All state is static and shared: RunCode stores the target in selectGO, which
 * AnalysisMethod reads, and rebuilds bindSet from isIgnoreCase before each lookup.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using TorroNia;
using UnityEngine;
using Debug = UnityEngine.Debug;

public class MinCSRef
{
    /// <summary>
    /// Only SetIgnore reads this, so a change takes effect at the next RunCode.
    /// </summary>
    public static bool isIgnoreCase = false;

    /// <summary>
    /// Used only for field and property lookups; methods are looked up without it, so only public
    /// methods are found.
    /// </summary>
    public static BindingFlags bindSet = BindingFlags.Public | BindingFlags.NonPublic | 
                                         BindingFlags.Static | BindingFlags.Instance;

    /// <summary>
    /// Rebuilds bindSet from scratch on each call, so switching isIgnoreCase off removes IgnoreCase
    /// again.
    /// </summary>
    public static void SetIgnore()
    {
        if (isIgnoreCase)
        {
            bindSet = BindingFlags.Public | BindingFlags.NonPublic |
                      BindingFlags.Static | BindingFlags.Instance |
                      BindingFlags.IgnoreCase;
        }
        else
        {
            bindSet = BindingFlags.Public | BindingFlags.NonPublic |
                      BindingFlags.Static | BindingFlags.Instance;
        }
    }
    /// <summary>
    /// Set by RunCode and read by AnalysisMethod, so AnalysisMethod needs a RunCode call first.
    /// </summary>
    private static GameObject selectGO;
    /// <summary>
    /// Each call runs one kind of command: any '=' makes it an assignment, otherwise a pair of
    /// parentheses makes it a method call, otherwise it is a read.
    /// </summary>
    public static void RunCode(GameObject go, string code)
    {
        bool isMethod = false;
        bool isExpression = false;

        string setterStr = string.Empty;
        string expression=string.Empty;
        string[] ary=null;
        // With no target given, the first dot-separated segment is looked up as a GameObject name,
        // e.g. "Player.hp" searches for "Player". The prefix stays in code and is stripped later
        // by matching it against the component names. If nothing is found the call returns without
        // logging.
        if (go == null)
        {
            ary = code.Split('.');
            for (int i = 0; i < ary.Length; i++)
            {
                go = GameObject.Find(ary[0]);
            }
        }
        if(go == null)
        {
            return;
        }
        // Refreshes bindSet so that this call uses the current isIgnoreCase.
        SetIgnore();
        var monoList = go.GetComponents<Component>();
        selectGO = go;
        if (code.Contains("="))
        {
            isExpression = true;
            // For "Player.hp = 10;" setterStr is "Player.hp" and expression is "10"; any text
            // after a second '=' is dropped.
            var codeAry = code.Split('=');
            setterStr = codeAry[0].Trim();
            expression = codeAry[1].TrimEnd(';').Trim();
        }
        else if (code.Contains("(") && code.Contains(")"))
        {
            isMethod = true;
        }
        else
        {
            ary = code.Split('.');
            // A bare name is looked up on each component in order and is printed or invoked by
            // RunFirst.
            if (ary.Length == 1)
            {
                RunFirst(monoList, ary[0]);
                return;
            }

            MemberInfo info = null;
            object startInfo = null;
            foreach (var item in monoList)
            {
                // Component.name is the GameObject's name, so a first segment equal to it selects
                // this component as the root when it has the next segment, and the walk goes on from
                // there.
                if (item.name == ary[0] && (info = SearchInfo(item, ary[1])) != null)
                {
                    // For "Player.hp" this leaves ary as ["hp"], so the rest of the walk sees only
                    // member names.
                    ary = code.Substring(ary[0].Length + 1).Split('.');
                    startInfo = item;
                    break;
                }
                
                info = SearchInfo(item, ary[0]);
                if (info != null)
                {
                    startInfo = item;
                    break;
                }
            }

            var directTree = new List<object>();
            directTree.Add(startInfo);
            // If no component matched, info is null and LinkedSearch returns null, so nothing
            // prints and the failure message below is logged.
            info = LinkedSearch(directTree, ary, info);
            if (info != null)
            {
                // The last stack entry is the object that owns the final member, so the value is
                // read from that instance.
                PrintInfo(info, directTree[directTree.Count-1]);
                return;
            }
        }

        bool isSetSuc = false;
        // Tried per component in order. The first component that resolves the path wins, and the
        // loop stops.
        foreach (var item in monoList)
        {
            if (isExpression)
            {
                MemberInfo searchField = null;
                object startField=null;
                ary = setterStr.Split('.');
                // A path that starts with the object's name goes on from its next segment.
                if (item.name == ary[0] && ary.Length > 1)
                {
                    ary = setterStr.Substring(ary[0].Length + 1).Split('.');
                }
                searchField = SearchInfo(item, ary[0]);
                if (searchField == null)
                {
                    continue;
                }
                startField = item;
                
                var directTree = new List<object>();
                directTree.Add(startField);
                // After the walk, the owner of the target member is the last stack entry, and
                // SetMemberInfo writes there.
                searchField = LinkedSearch(directTree, ary, searchField);
                // ConvertValue keys on the CLR short type name, such as "Int32" or "Single", not
                // on the member's name.
                string fieldName = string.Empty;
                if (searchField is PropertyInfo)
                {
                    fieldName = ((PropertyInfo)searchField).PropertyType.Name;
                }

                if (searchField is FieldInfo)
                {
                    fieldName = ((FieldInfo)searchField).FieldType.Name;
                }
                
                // A path that does not resolve here, or a type ConvertValue does not know, gives null:
                // nothing is assigned and the next component is tried.
                var value = ConvertValue(fieldName, expression);
                if (value == null)
                {
                    continue;
                }
                SetMemberInfo(searchField,directTree[directTree.Count-1], value);
                Debug.Log("设置成功: "+expression);
                isSetSuc = true;
                break;
            }

            if (isMethod)
            {
                // AnalysisMethod searches selectGO's MonoBehaviours by itself, so it runs once and
                // the loop ends whether or not it found a member.
                AnalysisMethod(code);
                isSetSuc = true;
                break;
            }
        }

        if (!isSetSuc)
        {
           Debug.Log("设置失败");
        }
    }

    /// <summary>
    /// Walks segments 1 to n-1, because segment 0 is already resolved by the caller as mInfo. Each
    /// step reads the current member's value from the last object on the stack, pushes that value,
    /// and resolves the next name on it. For ["transform","position"] starting on a component, the
    /// component's Transform is pushed and "position" is resolved on Transform. A null or method
    /// member pushes nothing and is returned unchanged.
    /// </summary>
    public static MemberInfo LinkedSearch(List<object> stack, string[] fieldNameAry, MemberInfo mInfo)
    {
        int start = 1;
        int stackStart = 0;
        while (start<fieldNameAry.Length)
        {
            string fieldName = fieldNameAry[start];
            if (mInfo is FieldInfo)
            {
                stack.Add(((FieldInfo) mInfo).GetValue(stack[stackStart]));
                mInfo = SearchInfo(stack[stackStart + 1],fieldName);
            }
            else if (mInfo is PropertyInfo)
            {
                stack.Add(((PropertyInfo) mInfo).GetValue(stack[stackStart]));
                mInfo = SearchInfo(stack[stackStart + 1],fieldName);
            }
            start += 1;
            stackStart += 1;
        }

        return mInfo;
    }

    /// <summary>
    /// Handles only undotted calls such as "Fire(1,2f)"; a dotted name returns false without
    /// searching. Returns true when RunFirst finds any member of that name. If no method fits the
    /// argument types, a field or property with the same name is printed instead.
    /// </summary>
    public static bool AnalysisMethod(string code)
    {
        code = code.TrimEnd(';');
        int argsStart =code.IndexOf("(");
        if (argsStart == -1)
        {
            return false;
        }
        string args = code.Substring(argsStart,code.Length-argsStart);
        
        var temp = code.Substring(0, argsStart);
        var nameAry = temp.Split('.');
        // Only MonoBehaviours are searched here, whereas reads and assignments in RunCode cover
        // every Component, including Transform.
        var monoList= selectGO.GetComponents<MonoBehaviour>();
        // For "Fire(1,2f);", args becomes "1,2f" and splits into ["1","2f"]; "Fire()" has none. The
        // pieces are not trimmed.
        args=args.TrimStart('(');
        args=args.TrimEnd(')');
        var argsAry = args.Length == 0 ? new string[0] : args.Split(',');
        if (nameAry.Length == 1)
        {
            object[] argsObjAry;
            Type[] types = ConvertArgs(argsAry,out argsObjAry);
            if (RunFirst(monoList,nameAry[0],types,argsObjAry) != null)
            {
                return true;
            }
        }
            
        return false;
    }

    
    /// <summary>
    /// Looks for a method first, then a field, then a property, so a method hides a field or
    /// property of the same name. With no extra arguments, args is an empty array and only a
    /// parameterless method matches. Passing null, as RunFirst does for plain reads, matches a
    /// public method by its name alone. Both branches use the runtime type of monoItem.
    /// </summary>
    public static MemberInfo SearchInfo(object monoItem, string name,params Type[] args)
    {
        Type type = null;
        if (monoItem is MemberInfo)
        {
            type = monoItem.GetType();
        }
        else
        {
            type = monoItem.GetType();
        }
        
        MethodInfo methodInfo = null;
        FieldInfo fieldInfo = null;
        PropertyInfo propertyInfo = null;
        if (args != null)
        {
            methodInfo = type.GetMethod(name,args);
        }
        else
        {
            methodInfo = type.GetMethod(name);
        }
        
        if (methodInfo != null)
        {
            return methodInfo;
        }
        
        fieldInfo = type.GetField(name, bindSet);
        if (fieldInfo != null)
        {
            return fieldInfo;
        }

        propertyInfo = type.GetProperty(name, bindSet);
        if (propertyInfo != null)
        {
            return propertyInfo;
        }
        return null;
    }

    /// <summary>
    /// Logs a field or property value read from val, or invokes a method on val with argsObjAry and
    /// logs its name; a method's return value is not logged.
    /// </summary>
    public static void PrintInfo(MemberInfo info, object val, object[] argsObjAry = null)
    {
        if (info is FieldInfo)
        {
            Debug.Log("字段:"+((FieldInfo)info).GetValue(val));
        }

        if (info is PropertyInfo)
        {
            Debug.Log("属性:"+((PropertyInfo)info).GetValue(val));
        }

        if (info is MethodInfo)
        {
            ((MethodInfo)info).Invoke(val,argsObjAry);
            Debug.Log("方法: "+((MethodInfo)info).Name);
        }
    }

    /// <summary>
    /// obj must be the member's owner. For a method nothing is set and only a log line is written.
    /// </summary>
    public static void SetMemberInfo(MemberInfo info, object obj, object val)
    {
        if (info is FieldInfo)
        {
            ((FieldInfo)info).SetValue(obj, val);
        }

        if (info is PropertyInfo)
        {
            ((PropertyInfo)info).SetValue(obj, val);
        }

        if (info is MethodInfo)
        {
            Debug.Log("错误SetMemberInfo方法: "+((MethodInfo)info).Name);
        }
    }

    /// <summary>
    /// Acts on the first component, in GetComponents order, that has a member of that name, and
    /// returns that member or null. The name is trimmed, so "Fire (1)" with a space before the
    /// parenthesis still matches.
    /// </summary>
    public static object RunFirst(Component[] monoList,string oneName,Type[] argsObjType=null, object[] argsObjAry = null)
    {
        oneName = oneName.Trim();
        object findReturn = null;
        foreach (var item in monoList)
        {
            findReturn = SearchInfo(item, oneName,argsObjType);
            if (findReturn!=null)
            {
                PrintInfo(findReturn as MemberInfo, item,argsObjAry);
                break;
            }
        }

        return findReturn;
    }

    /// <summary>
    /// Parses text for the listed primitive types and returns null for any other type name, such as
    /// Vector3 or an enum. Malformed text, e.g. "abc" for Int32, makes Convert throw, and no caller
    /// here catches the exception.
    /// </summary>
    public static object ConvertValue(string fieldName, string val)
    {
        val = val.Trim();
        if (fieldName == "String")
        {
            return val;
        }
        
        
        if (fieldName == "Int32")
        {
            return Convert.ToInt32(val);
        }
        
        if (fieldName == "Int64")
        {
            return Convert.ToInt64(val);
        }
        
        if (fieldName == "Int16")
        {
            return Convert.ToInt16(val);
        }
        
        if (fieldName == "Single")
        {
            return Convert.ToSingle(val);
        }
        
        if (fieldName == "Double")
        {
            return Convert.ToDouble(val);
        }

        // Text that RegexTool.IsNumeric accepts is false only when it is exactly "0", so "2" gives
        // true; any other text goes to Convert.ToBoolean.
        if (fieldName == "Boolean")
        {
            if (RegexTool.IsNumeric(val))
            {
                if (val == "0")
                {
                    return false;
                }
                return true;
            }
            return Convert.ToBoolean(val);
        }
        
        // Straight and curly single quotes are removed, so 'a' becomes a; Convert.ToChar then
        // needs exactly one character to be left.
        if (fieldName == "Char")
        {
            val = val.Replace("'", "");
            val = val.Replace("‘", "");
            val = val.Replace("’", "");
            return Convert.ToChar(val);
        }
        
        if (fieldName == "Byte")
        {
            return Convert.ToByte(val);
        }

        return null;
    }

    /// <summary>
    /// Each piece takes the type of the first test that accepts it, in the order boolean, float,
    /// double, integer, and one-character quoted char; anything else is treated as a quoted string.
    /// The types array holds each value's runtime type and is what AnalysisMethod passes for the
    /// method lookup.
    /// </summary>
    public static Type[] ConvertArgs(string[] args, out object[] argObjAry)
    {
        argObjAry = new object[args.Length];
        Type[] types = new Type[args.Length];
        for (int i = 0; i < args.Length; i++)
        {
            string arg = args[i];
            if (StringTool.IsBoolean(arg))
            {
                argObjAry[i] = Convert.ToBoolean(arg);
            }else if (RegexTool.IsNumericFloat(arg))
            {
                // The suffix is removed because Convert.ToSingle rejects it, so "2f" becomes "2".
                arg = arg.TrimEnd('f', 'F');
                argObjAry[i] = Convert.ToSingle(arg);
            }else if (RegexTool.IsNumericDouble(arg))
            {
                arg = arg.TrimEnd('d', 'D');
                argObjAry[i] = Convert.ToDouble(arg);
            }else if (RegexTool.IsNumericInteger(arg))
            {
                argObjAry[i] = Convert.ToInt32(arg);
            }
            else if (arg.StartsWith("'") && arg.EndsWith("'") && arg.Length == 3)
            {
                arg = arg.Substring(1,1);
                argObjAry[i] = Convert.ToChar(arg);
            }
            else
            {
                // The first and last characters are dropped as quotes, so "hi" in double quotes
                // becomes hi; they are dropped whether or not they are quote marks.
                arg = arg.Substring(1,arg.Length-2);
                argObjAry[i] = arg;
            }

            // Runtime type of the converted value, e.g. Single for 2f.
            types[i] = argObjAry[i].GetType();
        }

        return types;
    }
}
