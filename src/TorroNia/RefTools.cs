/*
 * Offers reflection helpers: attribute and subtype checks, collecting fields across a class
 * hierarchy, writing a loosely typed value into a field according to the field's type name, and
 * comparing two objects field by field.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

namespace TorroNia
{

    public class RefTools
    {
        public static bool IsHasAttribute<T>(Type type) where T : class
        {
            // inherit is false, so only attributes declared directly on the type count, not ones
            // from base classes.
            object[] objs = type.GetCustomAttributes(typeof(T), false);
            foreach (var item in objs)
            {
                var target = item as T;
                if (target!=null)
                {
                    return true;
                }
            }
            return false;
        }

        public static bool IsSubClass<T>(Type type) 
        {
           // Also true when type is T itself, derives from T, or implements T as an interface.
           return typeof(T).IsAssignableFrom(type);
        }

        public static bool IsContainAttribute<T>(FieldInfo field) 
        {
            // Every attribute on the field is checked, and any that is a T, including a subclass
            // of T, counts.
            object[] objs = field.GetCustomAttributes(false);
            foreach (var item in objs)
            {
                if (item is T)
                {
                    return true;
                }
            }
            return false;
        }






        public static List<FieldInfo> GetFieldParentAry<T>(Type t) where T: class
        {
            List<FieldInfo> fieldInfos = new List<FieldInfo>();
            BindingFlags flags = BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Public;
            FieldInfo[] fieldInfo = t.GetFields(flags);
            fieldInfos.AddRange(fieldInfo);

            // Private fields of base classes are missing from GetFields on a derived type, so each
            // base is queried in turn, and a base's non-private fields can appear more than once.
            // A base's fields are added before the check, so for C : B : T the fields of C and B
            // are gathered. When T is t's direct base, the check never matches and the walk runs
            // on to object.
            Type pType = t.BaseType;
            while (pType != null)
            {
                fieldInfo = pType.GetFields(flags);
                fieldInfos.AddRange(fieldInfo);
                pType = pType.BaseType;
                if (pType != null && pType.FullName== typeof(T).FullName)
                {
                    break;
                }

            }

            return fieldInfos;
        }

        /// <summary>
        /// 用于mongodb返回赋值
        /// </summary>
        /// <param name="item"></param>
        /// <param name="t"></param>
        /// <param name="objVal"></param>
        /// <exception cref="ArgumentException"></exception>
        public static void SetFieldValue(FieldInfo item, object t, object objVal)
        {
            string typeName = item.FieldType.Name;
            // For a generic field type the first type argument decides the conversion, so an int?
            // field is matched as Int32 and given a boxed int.
            var typeAry = item.FieldType.GenericTypeArguments;
            if (typeAry.Length>0)
            {
                typeName = typeAry[0].Name;
            }


            if (typeName == "Int32")
            {
                item.SetValue(t, Convert.ToInt32(objVal));
                return;
            }
            if (typeName == "Float")
            {
                item.SetValue(t, Convert.ToSingle(objVal));
                return;
            }
            if (typeName == "Single")
            {
                item.SetValue(t, Convert.ToSingle(objVal));
                return;
            }
            if (typeName == "Double")
            {
                item.SetValue(t, Convert.ToDouble(objVal));
                return;
            }
            if (typeName == "Boolean")
            {
                item.SetValue(t, Convert.ToBoolean(objVal));
                return;
            }
            if (typeName == "DBNull")
            {
                item.SetValue(t, null);
                return;
            }
            if (typeName == "String")
            {
                item.SetValue(t, objVal.ToString());
                return;
            }
            if (typeName == "Nullable`1")
            {
                item.SetValue(t, objVal.ToString());
                return;
            }
            
            // Any type name not listed above throws ArgumentException, and nothing is written to
            // the field.
            throw new ArgumentException("不存在的常用类型" + item.FieldType.Name);
        }

        public static bool IsEquality<T>(T a, T b) where T:new ()
        {
            BindingFlags flags =  BindingFlags.Instance | BindingFlags.Public ;
            FieldInfo[] fieldInfo = typeof(T).GetFields(flags);


            bool bEquality = true;
            foreach (FieldInfo f in fieldInfo)
            {

                // Compares public instance fields with object.Equals and stops at the first
                // mismatch. Properties and non-public fields are ignored, and a type with no
                // public fields always counts as equal.
                if (!Equals(f.GetValue(a), f.GetValue(b)))
                {
                    bEquality = false;
                    break;
                }
            }
            return bEquality;
        }
    }
}
