using System;
using System.Reflection;

namespace Brarovo.Framework.Common
{
    public static class AssemblyHelper
    {
        /// <summary>The file version the assembly was built with; empty when it has none (a developer build).</summary>
        public static string GetAssemblyVersion(Assembly assembly)
        {
            if (assembly == null)
                throw new ArgumentNullException(nameof(assembly));
            return GetAssemblyCustomAttribute<AssemblyFileVersionAttribute>(assembly)?.Version ?? string.Empty;
        }

        /// <summary>The attribute of the assembly, or null when it has none.</summary>
        public static T GetAssemblyCustomAttribute<T>(Assembly assembly)
            where T : Attribute
        {
            if (assembly == null)
                throw new ArgumentNullException(nameof(assembly));
            return assembly.GetCustomAttribute<T>();
        }

        /// <summary>An instance, made by its parameterless constructor, of the type of the assembly file.</summary>
        public static T GetInstanceFrom<T>(string assemblyFilePath, string typeName)
        {
            var type = Assembly.LoadFrom(assemblyFilePath).GetType(typeName, true);
            return (T)Activator.CreateInstance(type);
        }
    }
}
