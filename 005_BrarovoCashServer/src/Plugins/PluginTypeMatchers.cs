/*
 * Sorts a reflected plugin type into a PluginInfo record, or returns null when it matches nothing.
 * TryMatchAnyPlugin tries the caller's own interface T first. Only after that does it try the
 * IFrontPlugin interfaces of API versions V4, V5 and V6, in that order, so the first match decides
 * the ApiVersion. For API plugins the attributes are read as CustomAttributeData and matched by
 * full type name. They give the single-instance flag, an optional license module id and, for V6
 * only, the restart-on-crash choice. The two private extension methods are the shared lookup for
 * these attributes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;

namespace Brarovo.CashServer.Plugins
{
    internal static class PluginTypeMatchers
    {
        /// <summary>
        /// A type that implements both T and an IFrontPlugin is reported as ApiVersion.No, because
        /// the API check runs only when the T check returns null. If T is not an interface, this
        /// throws instead of falling back.
        /// </summary>
        public static PluginInfo TryMatchAnyPlugin<T>(Type pluginType, string assemblyPath, string assemblyVersion)
        {
            return TryMatchNoApiPlugin<T>(pluginType, assemblyPath, assemblyVersion) ??
                   TryMatchApiPlugin(pluginType, assemblyPath, assemblyVersion);
        }

        private static PluginInfo TryMatchApiPlugin(Type pluginType, string assemblyPath, string assemblyVersion)
        {
            // GetInterface looks the interface up by its full name, so each branch matches on the
            // name of the versioned IFrontPlugin rather than on type identity.
            if (pluginType.GetInterface(typeof(IxteMex.Api.V4.IFrontPlugin).FullName) != null)
            {
                // CustomAttributeData describes the attributes without constructing them, so every
                // value is taken from the recorded constructor arguments.
                var customAttributesDatas = CustomAttributeData.GetCustomAttributes(pluginType);
                var isSingleInstance = customAttributesDatas.IsDefined<IxteMex.Api.V4.Attributes.SingleInstancePluginAttribute>();
                CustomAttributeData licenseModuleIdAttributeData = customAttributesDatas.GetCustomAttribute<IxteMex.Api.V4.Attributes.PluginLicenseModuleIdAttribute>();

                // Null when the attribute is absent. Otherwise the attribute must carry exactly
                // one constructor argument, cast to int, or Single throws.
                int? licenseModuleId = licenseModuleIdAttributeData?.ConstructorArguments.Select(argument => (int)argument.Value).Single();
                // V4 plugins carry no recovery options, so restartOnCrash is passed as null; the
                // V5 branch below does the same.
                return new PluginInfo(assemblyPath, assemblyVersion, pluginType.FullName, ApiVersion.V4, isSingleInstance, licenseModuleId, null);
            }

            if (pluginType.GetInterface(typeof(IxteMex.Api.V5.IFrontPlugin).FullName) != null)
            {
                var customAttributesDatas = CustomAttributeData.GetCustomAttributes(pluginType);
                var isSingleInstance = customAttributesDatas.IsDefined<IxteMex.Api.V5.Attributes.SingleInstancePluginAttribute>();
                CustomAttributeData licenseModuleIdAttributeData = customAttributesDatas.GetCustomAttribute<IxteMex.Api.V5.Attributes.PluginLicenseModuleIdAttribute>();

                int? licenseModuleId = licenseModuleIdAttributeData?.ConstructorArguments.Select(argument => (int)argument.Value).Single();
                return new PluginInfo(assemblyPath, assemblyVersion, pluginType.FullName, ApiVersion.V5, isSingleInstance, licenseModuleId, null);
            }

            if (pluginType.GetInterface(typeof(IxteMex.Api.V6.IFrontPlugin).FullName) != null)
            {
                var customAttributesDatas = CustomAttributeData.GetCustomAttributes(pluginType);
                var isSingleInstance = customAttributesDatas.IsDefined<IxteMex.Api.V6.Attributes.SingleInstancePluginAttribute>();
                // Null for a missing attribute or for OnCrashAction.Default, true for MustRestart
                // and false for NotRestart.
                var restartOnCrash = GetRestartOnCrashV6(customAttributesDatas.GetCustomAttribute<IxteMex.Api.V6.Attributes.RecoveryOptionsAttribute>());
                CustomAttributeData licenseModuleIdAttributeData = customAttributesDatas.GetCustomAttribute<IxteMex.Api.V6.Attributes.PluginLicenseModuleIdAttribute>();

                int? licenseModuleId = licenseModuleIdAttributeData?.ConstructorArguments.Select(argument => (int)argument.Value).Single();
                return new PluginInfo(assemblyPath, assemblyVersion, pluginType.FullName, ApiVersion.V6, isSingleInstance, licenseModuleId, restartOnCrash);
            }

            // The type implements none of the three versioned interfaces.
            return null;
        }

        public static PluginInfo TryMatchNoApiPlugin<T>(Type pluginType, string assemblyPath, string assemblyVersion)
        {
            // Checked before the type is inspected, so a wrong T fails for every plugin type
            // passed in.
            if (!typeof(T).IsInterface)
                throw new ArgumentException("T must be interface");

            if (pluginType.GetInterface(typeof(T).FullName) == null)
                return null;
            // Plugins matched only through T are never single-instance and carry no license module
            // id or recovery option.
            return new PluginInfo(assemblyPath, assemblyVersion, pluginType.FullName, ApiVersion.No, false, null, null);
        }

        private static bool IsDefined<T>(this IEnumerable<CustomAttributeData> customAttributeDatas) where T : Attribute
        {
            // Shares the lookup below, so a duplicated attribute throws here too instead of
            // counting as defined.
            return customAttributeDatas.GetCustomAttribute<T>() != null;
        }

        private static CustomAttributeData GetCustomAttribute<T>(this IEnumerable<CustomAttributeData> customAttributeDatas) where T : Attribute
        {
            // Attributes are compared by the full name of their constructor's declaring type, not
            // by Type equality. SingleOrDefault returns null when none matches and throws when two
            // do.
            string attributeTypeName = typeof(T).FullName;
            return
                customAttributeDatas.SingleOrDefault(
                    attribute => attribute.Constructor.DeclaringType.FullName == attributeTypeName);
        }

        /// <returns>null if not set</returns>
        private static bool? GetRestartOnCrashV6(CustomAttributeData recoveryOptions)
        {
            if (recoveryOptions == null)
            {
                return null;
            }

            // The attribute's single constructor argument is taken as the OnCrashAction; any other
            // argument count makes Single throw.
            var onCrashAction = (IxteMex.Api.V6.Attributes.OnCrashAction) recoveryOptions.ConstructorArguments.Single().Value;
            switch (onCrashAction)
            {
                case IxteMex.Api.V6.Attributes.OnCrashAction.Default:
                    return null;
                case IxteMex.Api.V6.Attributes.OnCrashAction.MustRestart:
                    return true;
                case IxteMex.Api.V6.Attributes.OnCrashAction.NotRestart:
                    return false;
                default:
                    // A numeric value stored in the attribute that is not one of the three members
                    // is rejected rather than mapped to a default.
                    throw new InvalidEnumArgumentException("recoveryOptions", (int) onCrashAction, typeof(IxteMex.Api.V6.Attributes.OnCrashAction));
            }
        }
    }
}
