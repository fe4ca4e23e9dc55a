/*
 * Adds extension methods that read and write fields and properties, and invoke methods, on any
 * object by member name through reflection. Field lookups go through SearchField. The setters
 * return the member they found, or null when the name matched nothing, in which case nothing is
 * set.
 */
using System;
using System.Reflection;




namespace TorroNia
{
    public static class RefStatic
    {
        static FieldInfo RefField(this object t, string name, bool searchUp = false)
        {
            return SearchField(t, name, searchUp);
        }

        public static object RefGetFieldVal(this object t, string name, bool searchUp = false)
        {
            return SearchField(t, name, searchUp).GetValue(t);
        }

        public static FieldInfo RefSetFieldVal(this object t, string name, object val, bool searchUp = false)
        {
            var field = SearchField(t, name, searchUp);
            if (field != null)
            {
                field.SetValue(t, val);
            }
            return field;
        }

        public static FieldInfo RefStaticField(this object t, string name, bool searchUp = false)
        {

            // Only non-public static fields of the object's runtime type are searched.
            return t.GetType().GetField(name, BindingFlags.Static | BindingFlags.NonPublic);
        }

        public static FieldInfo RefSetStaticFieldVal(this object t, string name, object val, bool searchUp = false)
        {
            var field = t.GetType().GetField(name, BindingFlags.Static | BindingFlags.NonPublic);
            if (field != null)
            {
                // For a static field, SetValue ignores the target object, so the value is shared
                // by every instance.
                field.SetValue(t, val);
            }
            return field;
        }

        public static PropertyInfo RefSetPropertyVal(this object t, string name, object val)
        {
            var property = t.GetType().GetProperty(name);
            if (property != null)
            {
                property.SetValue(t, val, null);
            }
            return property;
        }

        public static object RefExecuteMethod(this object t, string name, object[] parameters = null)
        {
            // Public and non-public instance methods qualify; null is returned both when no method
            // matches and when the method itself returns null or void.
            var method = t.GetType().GetMethod(name, BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Public);
            if (method != null)
            {
                return method.Invoke(t, parameters);
            }
            return null;
        }

        private static FieldInfo SearchField(object t, string name, bool searchUp)
        {
            FieldInfo field = null;
            // GetField on a derived type does not return a base class's private fields, so
            // searchUp walks BaseType upward until a match is found or the chain ends; without
            // searchUp only the runtime type is searched.
            if (searchUp)
            {
                Type pType = t.GetType();
                while (field == null && pType != null)
                {
                    field = pType.GetField(name, BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Public);
                    pType = pType.BaseType;
                }
            }
            else
            {
                field = t.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Public);
            }
            return field;
        }
    }
}
