/*
 * Finds a method on a type whose signature matches a model method or delegate: the same parameter
 * types in the same order and the same return type. The lookup uses the model's name or an
 * explicitly given name. Instance and static lookups are kept separate, and each Implements
 * variant only tests whether its lookup returned a method. IsTypeOrSubclassOf adds exact-type
 * equality to Type.IsSubclassOf.
 */
using System.Reflection;

namespace System
{
    public static class TypeExtension
    {
        #region Delegate
        public static bool ImplementsModelMethod(this Type source, Delegate model, string methodName = null)
        {
            return source.GetMethodFromModel(model.Method, methodName) != null;
        }
        public static bool ImplementsModelMethod(this Type source, MethodInfo modelMethod, string methodName = null)
        {
            return source.GetMethodFromModel(modelMethod, methodName) != null;
        }
        public static MethodInfo GetMethodFromModel(this Type source, Delegate model, string methodName = null)
        {
            return source.GetMethodFromModel(model.Method, methodName);
        }
        /// <summary>
        /// Searches public and non-public instance methods; GetMethod with a type array picks the
        /// overload whose parameter types match exactly, in order.
        /// </summary>
        public static MethodInfo GetMethodFromModel(this Type source, MethodInfo modelMethod, string methodName = null)
        {
            //Model params and return types
            ParameterInfo[] modelParamInfos = modelMethod.GetParameters();
            Type[] modelParamTypes = new Type[modelParamInfos.Length];
            for (int i = 0; i < modelParamInfos.Length; i++)
                modelParamTypes[i] = modelParamInfos[i].ParameterType;

            // With no methodName, the model's own name is used, so a model void OnSave(int) looks
            // for OnSave(int) on source; giving a name lets a differently named method with the
            // same signature match.
            methodName = methodName != null ? methodName : modelMethod.Name;

            //Dynamic method info extraction
            var instanceMethod =  source.GetMethod(methodName, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance,
                                            null, modelParamTypes, null);
            // GetMethod ignores the return type, so it is compared here by exact equality: a model
            // returning object does not match a method returning string, and the result is null.
            if ((instanceMethod != null) && (instanceMethod.ReturnType == modelMethod.ReturnType))
                return instanceMethod;

            return null;
        }

        public static bool ImplementsStaticModelMethod(this Type source, Delegate model, string methodName = null)
        {
            return source.GetStaticMethodFromModel(model.Method, methodName) != null;
        }
        public static bool ImplementsStaticModelMethod(this Type source, MethodInfo modelMethod, string methodName = null)
        {
            return source.GetStaticMethodFromModel(modelMethod, methodName) != null;
        }
        public static MethodInfo GetStaticMethodFromModel(this Type source, Delegate model, string methodName = null)
        {
            return source.GetStaticMethodFromModel(model.Method, methodName);
        }
        /// <summary>
        /// Matches like GetMethodFromModel but with BindingFlags.Static, so an instance method
        /// never satisfies a static lookup, and a static method never satisfies an instance lookup.
        /// </summary>
        public static MethodInfo GetStaticMethodFromModel(this Type source, MethodInfo modelMethod, string methodName = null)
        {
            //Model params and return types
            ParameterInfo[] modelParamInfos = modelMethod.GetParameters();
            Type[] modelParamTypes = new Type[modelParamInfos.Length];
            for (int i = 0; i < modelParamInfos.Length; i++)
                modelParamTypes[i] = modelParamInfos[i].ParameterType;

            methodName = methodName != null ? methodName : modelMethod.Name;

            //Dynamic method info extraction
            var staticMethod = source.GetMethod(methodName, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static,
                                            null, modelParamTypes, null);
            if ((staticMethod != null) && (staticMethod.ReturnType == modelMethod.ReturnType))
                return staticMethod;

            return null;
        }
        #endregion

        #region Inherits Implementention
        /// <summary>
        /// IsSubclassOf is false for the type itself, hence the equality check: ArgumentException
        /// against Exception is true, and Exception against Exception is also true. An interface
        /// given as type yields false unless it is the same type.
        /// </summary>
        public static bool IsTypeOrSubclassOf(this Type source, Type type)
        {
            return source == type || source.IsSubclassOf(type);
        }
        #endregion
    }
}
