using Microsoft.Win32;

namespace Brarovo.CrossPlatformUtils
{
    /// <summary>
    /// Settings that can be set per user or for the whole machine.
    /// </summary>
    public static class UserProfilesHelper
    {
        /// <summary>
        /// The value of the current user's key wins over the machine's; null when neither has it.
        /// </summary>
        public static string ReadRegistryStringValue(string registryKey, string valueName)
        {
            return ReadString(RegistryHive.CurrentUser, registryKey, valueName)
                ?? ReadString(RegistryHive.LocalMachine, registryKey, valueName);
        }

        private static string ReadString(RegistryHive hive, string registryKey, string valueName)
        {
            foreach (var view in new[] { RegistryView.Registry64, RegistryView.Registry32 })
            {
                using (var baseKey = RegistryKey.OpenBaseKey(hive, view))
                using (var key = baseKey.OpenSubKey(registryKey))
                {
                    if (key?.GetValue(valueName) is string value)
                    {
                        return value;
                    }
                }
            }

            return null;
        }
    }
}
