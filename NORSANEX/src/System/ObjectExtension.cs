/*
 * Reflection helpers on any object. The delegate-model methods forward to the Type extensions on
 * the object's runtime type. CompareTo orders objects by equality and then by hash code. The key
 * methods read public properties by name, and the key-path methods walk dotted paths one property
 * at a time. A path lookup stops with false or null as soon as a step has no value or no such
 * property.
 */
using System.Reflection;

namespace System
{
    public static class ObjectExtension
    {
        #region Delegate
        /// <summary>
        /// Each overload forwards to TypeExtension through source.GetType(), so source must not be
        /// null; a Delegate model is reduced to its Method before matching.
        /// </summary>
        public static bool ImplementsModelMethod(this object source, Delegate model, string methodName = null)
        {
            return source.GetType().ImplementsModelMethod(model.Method, methodName);
        }
        public static bool ImplementsModelMethod(this object source, MethodInfo modelMethod, string methodName = null)
        {
            return source.GetType().ImplementsModelMethod(modelMethod, methodName);
        }
        public static MethodInfo GetMethodFromModel(this object source, Delegate model, string methodName = null)
        {
            return source.GetType().GetMethodFromModel(model.Method, methodName);
        }
        public static MethodInfo GetMethodFromModel(this object source, MethodInfo modelMethod, string methodName = null)
        {
            return source.GetType().GetMethodFromModel(modelMethod, methodName);
        }

        public static bool ImplementsStaticModelMethod(this object source, Delegate model, string methodName = null)
        {
            return source.GetType().ImplementsStaticModelMethod(model.Method, methodName);
        }
        public static bool ImplementsStaticModelMethod(this object source, MethodInfo modelMethod, string methodName = null)
        {
            return source.GetType().ImplementsStaticModelMethod(modelMethod, methodName);
        }
        public static MethodInfo GetStaticMethodFromModel(this object source, Delegate model, string methodName = null)
        {
            return source.GetType().GetStaticMethodFromModel(model.Method, methodName);
        }
        public static MethodInfo GetStaticMethodFromModel(this object source, MethodInfo modelMethod, string methodName = null)
        {
            return source.GetType().GetStaticMethodFromModel(modelMethod, methodName);
        }
        #endregion

        /// <summary>
        /// A null obj triggers the warning and returns -1. Equal objects return 0. Otherwise the
        /// sign of the hash-code comparison decides, so unequal objects with the same hash code
        /// also return 0.
        /// </summary>
        public static int CompareTo(this object source, object obj)
        {
            if (obj == null)
            { NORSANEX.Debugging.Stef.Warning("object is null..."); return -1; }
            if (source.Equals(obj))
                return 0;
            return source.GetHashCode().CompareTo(obj.GetHashCode());
        }

        public static bool KeyExists(this object source, string key)
        {
            // Only public properties are found, since GetProperty(string) is called without
            // binding flags; a null source gives false.
            return source is null ? false : source.GetType().GetProperty(key) != null;
        }
        /// <summary>
        /// Splits on '.' and checks each segment against the value reached so far. "Address.City"
        /// needs an Address property whose value is non-null and has a City property. The last
        /// value itself may be null and the result is still true.
        /// </summary>
        public static bool KeyPathExists(this object source, string keyPath)
        {
            foreach (string key in keyPath.Split('.'))
            {
                if ((source is null) || (!KeyExists(source, key)))
                    return false;
                source = source.ValueForKey(key);
            }
            return true;
        }
        /// <summary>
        /// Returns null for a null source, a missing property, or a property whose value is null,
        /// so callers can't tell these cases apart.
        /// </summary>
        public static object ValueForKey(this object source, string key)
        {
            if (source == null)
                return null;

            Type type = source.GetType();
            if (type == null)
                return null;

            PropertyInfo prop = type.GetProperty(key);
            if (prop != null)
                return prop.GetValue(source, null);

            return null;

        }
        /// <summary>
        /// Walks the dotted path like KeyPathExists, but returns null as soon as any step yields
        /// null, including the last step; "A.B" on an object whose A is null returns null.
        /// </summary>
        public static object ValueForKeyPath(this object source, string keyPath)
        {
            object value = source;
            foreach (string key in keyPath.Split('.'))
            {
                if (value != null)
                    if ((value = value.ValueForKey(key)) != null)
                        continue;
                return null;
            }
            return value;
        }
    }
}
