using System;
using System.Collections.Generic;
using System.Reflection;

namespace Brarovo.Framework.Data
{
    /// <summary>
    /// Maps the types that travel as XML to their class names on the wire (the "cls" attribute) and
    /// back. Generic types are registered by their definition. A later registration of a type or a
    /// name replaces the earlier one.
    /// </summary>
    public class EntitiesRegistryBase
    {
        private static readonly object sync = new object();
        private static readonly Dictionary<Type, string> classNames = new Dictionary<Type, string>();
        private static readonly Dictionary<string, Type> types = new Dictionary<string, Type>(StringComparer.Ordinal);

        protected EntitiesRegistryBase()
        {
        }

        public static void AddType(Type type, string className)
        {
            if (type == null)
                throw new ArgumentNullException(nameof(type));
            if (string.IsNullOrEmpty(className))
                throw new ArgumentException("A class name is required.", nameof(className));
            lock (sync)
            {
                classNames[type] = className;
                types[className] = type;
            }
        }

        /// <summary>
        /// Registers the type under the name its <see cref="DataClassAttribute"/> gives, or under its
        /// own name when it has none.
        /// </summary>
        public static void AddType(Type type)
        {
            if (type == null)
                throw new ArgumentNullException(nameof(type));
            var dataClass = type.GetCustomAttribute<DataClassAttribute>(false);
            AddType(type, dataClass?.RpcId ?? type.Name);
        }

        public static void AddTypeWithFullName(Type type)
        {
            if (type == null)
                throw new ArgumentNullException(nameof(type));
            AddType(type, type.FullName);
        }

        /// <summary>Returns the class name of a registered type; throws for a type never registered.</summary>
        public static string GetClassName(Type type)
        {
            var className = TryGetClassName(type);
            if (className == null)
                throw new InvalidOperationException($"Type '{type}' is not registered.");
            return className;
        }

        /// <summary>Returns the class name of the type (or of its generic definition), or null.</summary>
        public static string TryGetClassName(Type type)
        {
            if (type == null)
                throw new ArgumentNullException(nameof(type));
            lock (sync)
            {
                if (classNames.TryGetValue(type, out var className))
                    return className;
                if (type.IsGenericType && classNames.TryGetValue(type.GetGenericTypeDefinition(), out className))
                    return className;
                return null;
            }
        }

        /// <summary>Returns the type registered under the class name; throws for an unknown name.</summary>
        public static Type GetType(string className)
        {
            var type = TryGetType(className);
            if (type == null)
                throw new InvalidOperationException($"Class '{className}' is not registered.");
            return type;
        }

        /// <summary>Returns the type registered under the class name, or null.</summary>
        public static Type TryGetType(string className)
        {
            if (className == null)
                throw new ArgumentNullException(nameof(className));
            lock (sync)
            {
                return types.TryGetValue(className, out var type) ? type : null;
            }
        }
    }
}
