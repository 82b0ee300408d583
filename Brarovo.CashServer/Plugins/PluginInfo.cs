/*
 * Immutable description of one discovered plugin: where its assembly lives, the plugin type's full
 * name, the API version it was matched against and the options read from its attributes.
 */
using System;

namespace Brarovo.CashServer.Plugins
{
    [Serializable]//To show it to user
    internal sealed class PluginInfo
    {
        internal PluginInfo(string assemblyName, string assemblyVersion, string typeName, ApiVersion apiVersion, bool isSingleInstancePlugin, int? licenseModuleId,
            bool? restartOnCrash)
        {
            // Only the assembly path is required; the version and type name may be null.
            if (assemblyName == null) throw new ArgumentNullException("assemblyName");
            IsSingleInstancePlugin = isSingleInstancePlugin;
            // The assemblyName argument is stored as AssemblyPath.
            AssemblyPath = assemblyName;
            AssemblyVersion = assemblyVersion;
            TypeName = typeName;
            ApiVersion = apiVersion;
            LicenseModuleId = licenseModuleId;
            RestartOnCrash = restartOnCrash;
        }

        public string AssemblyPath { get; }

        public string AssemblyVersion { get; }

        public string TypeName { get; }

        public ApiVersion ApiVersion { get; }

        public bool IsSingleInstancePlugin { get; }

        /// <summary>
        /// Null when the plugin declares no license module id attribute.
        /// </summary>
        public int? LicenseModuleId { get; }

        /// <summary>
        /// null if recovery options are not set
        /// </summary>
        public bool? RestartOnCrash { get; }
    }
}
