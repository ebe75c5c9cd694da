using System;
using System.Reflection;

namespace App.Holders
{
    internal static class ProductNameSource
    {
        /// <summary>
        /// The product name of the running program (its AssemblyProduct attribute).
        /// </summary>
        public static string Get()
        {
            Assembly assembly = Assembly.GetEntryAssembly() ?? typeof(ProductNameSource).Assembly;
            var attribute = (AssemblyProductAttribute)Attribute.GetCustomAttribute(assembly, typeof(AssemblyProductAttribute));
            return attribute != null ? attribute.Product : string.Empty;
        }
    }
}
