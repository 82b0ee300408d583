using System;
using Microsoft.Win32;

namespace Brarovo.Deployment
{
    /// <summary>
    /// What the installer left on this machine: the components' registry keys, and whether
    /// Windows waits for a restart to finish an installation.
    /// </summary>
    public static class InstallerHelper
    {
        /// <summary>
        /// The installer writes each component's settings under SOFTWARE\braratro\&lt;component&gt;
        /// (braratro being the vendor folder of the local data as well).
        /// </summary>
        private const string VendorRegistryKey = @"SOFTWARE\braratro";

        /// <summary>
        /// Null when the component is not installed (no key, or not on Windows).
        /// </summary>
        public static RmsComponent GetRmsComponent(RmsComponentType type)
        {
            var registryKey = VendorRegistryKey + @"\" + type;
            return KeyExists(RegistryHive.LocalMachine, registryKey) || KeyExists(RegistryHive.CurrentUser, registryKey)
                ? new RmsComponent(registryKey)
                : null;
        }

        /// <summary>
        /// True when Windows has marked a restart as required (servicing, Windows Update, or file
        /// renames left for the next start).
        /// </summary>
        public static bool IsSystemRebootPending
        {
            get
            {
                if (Environment.OSVersion.Platform != PlatformID.Win32NT)
                {
                    return false;
                }

                if (KeyExists(RegistryHive.LocalMachine, @"SOFTWARE\Microsoft\Windows\CurrentVersion\Component Based Servicing\RebootPending")
                    || KeyExists(RegistryHive.LocalMachine, @"SOFTWARE\Microsoft\Windows\CurrentVersion\WindowsUpdate\Auto Update\RebootRequired"))
                {
                    return true;
                }

                using (var baseKey = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64))
                using (var sessionManager = baseKey.OpenSubKey(@"SYSTEM\CurrentControlSet\Control\Session Manager"))
                {
                    return sessionManager?.GetValue("PendingFileRenameOperations") is string[] renames && renames.Length > 0;
                }
            }
        }

        private static bool KeyExists(RegistryHive hive, string path)
        {
            foreach (var view in new[] { RegistryView.Registry64, RegistryView.Registry32 })
            {
                using (var baseKey = RegistryKey.OpenBaseKey(hive, view))
                using (var key = baseKey.OpenSubKey(path))
                {
                    if (key != null)
                    {
                        return true;
                    }
                }
            }

            return false;
        }
    }
}
