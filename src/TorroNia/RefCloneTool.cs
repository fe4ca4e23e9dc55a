/*
 * Copies field values by name from one object into a new instance of another type using
 * reflection, descending into nested class fields.
 */
using System;
using System.Reflection;

namespace TorroNia
{
    //类克隆
    public class RefCloneTool
    {
        /// <summary>
        /// T needs a parameterless constructor; the source may be of any type, since fields are
        /// paired only by name.
        /// </summary>
        public static T CloneClass<T>(object sourceObj) where T : class, new()
        {
            object targetObj = Activator.CreateInstance(typeof(T));

            CloneWork(sourceObj.GetType(), targetObj.GetType(), sourceObj, targetObj);

            return (T)targetObj;
        }

        public static void CloneWork(Type sourceType, Type targetType, object sourceObj, object targetObj)
        {
            //所有的实例域
            FieldInfo[] fieldInfoArray = sourceType.GetFields(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
            FieldInfo targetFiled = null;

            for (int i = 0; i < fieldInfoArray.Length; i++)
            {
                // Source fields are read both public and private, but GetField with a bare name
                // finds only public target fields, so private ones are logged and skipped.
                targetFiled = targetType.GetField(fieldInfoArray[i].Name);

                if (targetFiled == null)
                {
                    Console.WriteLine(fieldInfoArray[i].Name + " 没找到");
                    continue;
                }


                // Strings are classes but are left out of the recursion. An array is copied whole (its
                // elements are not cloned). A missing nested target object is created with
                // Activator, so its type needs a parameterless constructor.
                if (targetFiled.FieldType.IsClass && targetFiled.FieldType.Name != "String" && targetFiled.FieldType.FullName != "System.String" && fieldInfoArray[i].GetValue(sourceObj) != null)
                {
                    if (targetFiled.FieldType.IsArray)
                    {
                        targetFiled.SetValue(targetObj, ((Array)fieldInfoArray[i].GetValue(sourceObj)).Clone());
                    }
                    //这个类没有而属性有的话需要Activator.CreateInstance
                    else if (targetFiled.GetValue(targetObj) == null)
                    {
                        targetFiled.SetValue(targetObj, Activator.CreateInstance(targetFiled.FieldType));
                    }

                    // Recurses with the source value's runtime type and the target field's
                    // declared type.
                    CloneWork(fieldInfoArray[i].GetValue(sourceObj).GetType(), targetFiled.FieldType, fieldInfoArray[i].GetValue(sourceObj), targetFiled.GetValue(targetObj));
                }
                else
                {
                    // Value types, strings and null references are assigned as they are, so a null
                    // source field clears the target field.
                    targetFiled.SetValue(targetObj, fieldInfoArray[i].GetValue(sourceObj));
                }
            }
        }
    }
}
