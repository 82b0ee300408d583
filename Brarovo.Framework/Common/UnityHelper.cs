using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Unity;
using Unity.Lifetime;

namespace Brarovo.Framework.Common
{
    /// <summary>
    /// Holds the Unity container of the process's factories. Its registrations come from the
    /// configuration file set by <see cref="SetConfigurationFile"/> and from
    /// <see cref="RegisterRuntime{T}"/>.
    /// </summary>
    public static class UnityHelper
    {
        private static readonly object Sync = new object();
        private static string configurationFile;
        private static IUnityContainer factoryContainer;

        /// <summary>Sets the Unity configuration file read when the container is first made.</summary>
        public static void SetConfigurationFile(string path)
        {
            lock (Sync)
            {
                if (factoryContainer != null)
                    throw new InvalidOperationException("The factory container has already been made.");
                configurationFile = path;
            }
        }

        public static IUnityContainer GetFactoryContainer()
        {
            lock (Sync)
            {
                if (factoryContainer == null)
                {
                    var container = new UnityContainer();
                    if (configurationFile != null && File.Exists(configurationFile))
                        LoadConfiguration(container, configurationFile);
                    factoryContainer = container;
                }
                return factoryContainer;
            }
        }

        /// <summary>
        /// Registers, as a single instance, the class named by an assembly-qualified type name. A class
        /// whose assembly is not found under that name is looked for by its full name in the loaded
        /// assemblies.
        /// </summary>
        public static IUnityContainer RegisterRuntime<T>(this IUnityContainer container, string typeName)
        {
            container.RegisterSingleton(typeof(T), FindType(typeName));
            return container;
        }

        /// <summary>
        /// Reads the register elements of a Unity configuration file: the type attribute names the
        /// contract, mapTo the class, and a lifetime element of type singleton makes one instance.
        /// </summary>
        private static void LoadConfiguration(IUnityContainer container, string path)
        {
            var registrations = XDocument.Load(path).Descendants().Where(e => e.Name.LocalName == "register");
            foreach (var registration in registrations)
            {
                var from = FindType((string)registration.Attribute("type"));
                var mapTo = (string)registration.Attribute("mapTo");
                var to = mapTo == null ? from : FindType(mapTo);
                var name = (string)registration.Attribute("name");
                var lifetime = registration.Elements().FirstOrDefault(e => e.Name.LocalName == "lifetime");
                if (lifetime != null && ((string)lifetime.Attribute("type") ?? "").StartsWith("singleton", StringComparison.OrdinalIgnoreCase))
                    container.RegisterType(from, to, name, new ContainerControlledLifetimeManager());
                else
                    container.RegisterType(from, to, name, new TransientLifetimeManager());
            }
        }

        private static Type FindType(string typeName)
        {
            if (string.IsNullOrEmpty(typeName))
                throw new ArgumentException("A type name is needed.", nameof(typeName));
            var type = Type.GetType(typeName, false);
            if (type != null)
                return type;
            var fullName = typeName.Split(',')[0].Trim();
            return AppDomain.CurrentDomain.GetAssemblies()
                       .Select(assembly => assembly.GetType(fullName, false))
                       .FirstOrDefault(t => t != null)
                   ?? throw new TypeLoadException("Type '" + typeName + "' is not found.");
        }
    }
}
