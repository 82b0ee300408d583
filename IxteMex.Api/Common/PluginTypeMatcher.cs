/*
 * Decides by reflection whether a type is a plugin and builds its PluginInfo. TryMatchAnyPlugin
 * first tests for the caller's own interface T and labels a match "No". Only if that fails does it
 * test for the V5 IFrontPlugin interface, labelled "V5". For V5 it reads the single-instance and
 * license-module attributes through CustomAttributeData. Interfaces and attributes are compared by
 * full type name rather than by Type identity, so a type matches whenever the names agree. A null
 * result means neither test matched.
 */
extern alias IxteMexApiV5;
using System;
using System.Reflection;
using System.Linq;
using System.Collections.Generic;
using IxteMexApiV5::IxteMex.Api.V5.Attributes;

namespace IxteMex.Api.Common
{
    public delegate PluginInfo PluginTypeMatcher(Type pluginType, string assemblyPath);

    public static class PluginTypeMatchers
    {
        public static PluginInfo TryMatchAnyPlugin<T>(Type pluginType, string assemblyPath)
        {
            return TryMatchNoApiPlugin<T>(pluginType, assemblyPath) ?? TryMatchApiPlugin(pluginType, assemblyPath);
        }

        private static PluginInfo TryMatchApiPlugin(Type pluginType, string assemblyPath)
        {
            if (pluginType.GetInterface(typeof(IxteMexApiV5::IxteMex.Api.V5.IFrontPlugin).FullName) != null)
            {
                var attributes = CustomAttributeData.GetCustomAttributes(pluginType);

                var isSingleInstance = attributes.IsDefined<SingleInstancePluginAttribute>();
                var licenseModuleAttribute = attributes.GetCustomAttribute<PluginLicenseModuleIdAttribute>();

                // With no license attribute the id stays null. Otherwise each constructor argument
                // is cast to int and Single requires exactly one.
                var licenseModuleId = licenseModuleAttribute?.ConstructorArguments.Select(argument => (int) argument.Value).Single();
                return new PluginInfo(assemblyPath, pluginType.FullName, "V5", isSingleInstance, licenseModuleId, default(bool?));
            }
            return null;
        }

        public static PluginInfo TryMatchNoApiPlugin<T>(Type pluginType, string assemblyPath)
        {
            // T must be an interface because the match goes through GetInterface on the candidate
            // type.
            if (!typeof(T).IsInterface)
                throw new ArgumentException("T must be interface");

            if (pluginType.GetInterface(typeof(T).FullName) != null)
                return new PluginInfo(assemblyPath, pluginType.FullName, "No", false, null, default(bool?));

            return null;
        }

        private static bool IsDefined<T>(this IEnumerable<CustomAttributeData> customAttributeDatas)
            where T : Attribute
        {
            return customAttributeDatas.GetCustomAttribute<T>() != null;
        }

        private static CustomAttributeData GetCustomAttribute<T>(this IEnumerable<CustomAttributeData> customAttributeDatas)
            where T : Attribute
        {
            var attributeTypeName = typeof (T).FullName;
            // SingleOrDefault throws if the same attribute type appears more than once on the
            // plugin type.
            return customAttributeDatas.SingleOrDefault(attribute => attribute.Constructor.DeclaringType.FullName == attributeTypeName);
        }
    }
}
