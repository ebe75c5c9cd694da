using System;
using System.Reflection;

namespace App.Holders
{
    internal static class CompanyNameSource
    {
        /// <summary>
        /// The company name of the running program (its AssemblyCompany attribute).
        /// </summary>
        public static string Get()
        {
            Assembly assembly = Assembly.GetEntryAssembly() ?? typeof(CompanyNameSource).Assembly;
            var attribute = (AssemblyCompanyAttribute)Attribute.GetCustomAttribute(assembly, typeof(AssemblyCompanyAttribute));
            return attribute != null ? attribute.Company : string.Empty;
        }
    }
}
