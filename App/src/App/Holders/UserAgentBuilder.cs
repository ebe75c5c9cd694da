using System.Reflection;

namespace App.Holders
{
    internal static class UserAgentBuilder
    {
        /// <summary>
        /// Product name and version of the running program, e.g. "Product/1.2.0.0".
        /// </summary>
        public static string Build()
        {
            Assembly assembly = Assembly.GetEntryAssembly() ?? typeof(UserAgentBuilder).Assembly;
            return ProductNameSource.Get() + "/" + assembly.GetName().Version;
        }
    }
}
