/*
 * Immutable, serializable description of a matched plugin: its assembly path, type name and API
 * version label, whether only one instance may run, and an optional license module id and
 * restart-on-crash setting.
 */
using System;

namespace IxteMex.Api.Common
{
    [Serializable]
    public sealed class PluginInfo
    {
        public string AssemblyPath { get; }

        public string TypeName { get; }

        public string ApiVersion { get; }

        public bool IsSingleInstancePlugin { get; }

        public int? LicenseModuleId { get; }

        public bool? RestartOnCrash { get; }

        public PluginInfo(string assemblyName, string typeName, string apiVersion, bool isSingleInstancePlugin, int? licenseModuleId, bool? restartOnCrash)
        {
            // Only the assembly path is checked here; the type name and version may be null.
            if (assemblyName == null)
                throw new ArgumentNullException("assemblyName");
            IsSingleInstancePlugin = isSingleInstancePlugin;
            AssemblyPath = assemblyName;
            TypeName = typeName;
            ApiVersion = apiVersion;
            LicenseModuleId = licenseModuleId;
            RestartOnCrash = restartOnCrash;
        }
    }
}
