/*
 * Builds the file system locations for cash server data. A home folder sits under a vendor folder
 * in the application-data root, or in an override root, and the config files, logs, entity
 * storage, plugins, reports and backups paths are derived from it. InitHomePath or
 * InitOverridedHomePath must run first, because the derived paths read HomePath and most cache
 * their result on first access. A later re-init changes HomePath but not values already cached.
 * The override root comes from a registry value of the installed Front component or from
 * SetCustomGetAppDataPathHandler.
 */
using System;
using System.IO;
using Brarovo.CrossPlatformUtils;
using Brarovo.Deployment;
using Brarovo.Framework.Common;

namespace IxteMex.Common.Ui.Core
{
    public static class HomePathHelper
    {
        private const string LocalDataDirName = "CashServer";
        private const string VendorDirName = "braratro";
        private const string BackupsDirName = "Backups";
        /// <summary>
        /// Together with DbName this builds EntitiesDbPath as EntitiesStorage/Entities/entities.db
        /// under HomePath.
        /// </summary>
        public const string SubFolderName = "Entities";
        public const string DbName = "entities.db";

        /// <summary>
        /// When null, the roaming ApplicationData folder is used as the root.
        /// </summary>
        private static Func<string> customGetAppDataPathHandler;

        #region Lazy Objects
        /// <summary>
        /// Built from HomePath, so it must not be read before an Init method has set HomePath.
        /// </summary>
        private static readonly LazyObject<string> entitiesStoragePath = new LazyObject<string>(() =>
            Path.Combine(HomePath, "EntitiesStorage"));

        private static readonly LazyObject<string> entitiesDbPath = new LazyObject<string>(() =>
            Path.Combine(EntitiesStoragePath, SubFolderName, DbName));
        #endregion

        /// <summary>
        /// These backing fields cache each derived path on first read.
        /// </summary>
        private static string logsPath;
        private static string configFile;
        private static string cashServerInfoFile;
        private static string readerDevicesConfigFile;
        private static string defaultConfigFile;
        private static string eventStorageRootPath;
        private static string pluginsDataStoragePath;
        private static string pluginConfigsPath;
        private static string reportTemplatesPath;
        private static string reportDefaultTemplatesPath;
        private static string reportDictionariesPath;

        public static void SetCustomGetAppDataPathHandler(Func<string> handler)
        {
            customGetAppDataPathHandler = handler;
        }

        private static string DefaultGetAppDataPathHandler()
        {
            // SpecialFolderOption.Create makes the folder if it does not exist.
            return Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData, Environment.SpecialFolderOption.Create);
        }

        private static string GetOverridedCashServerHomeDir()
        {
            // The null-conditional returns null when the component is not found, and that null
            // turns into an empty string below.
            string componentRegistryKey = InstallerHelper.GetRmsComponent(RmsComponentType.Front)?.RegistryKey;
            if (string.IsNullOrEmpty(componentRegistryKey))
                return string.Empty;
            return UserProfilesHelper.ReadRegistryStringValue(componentRegistryKey, "CashServerHomeDir");
        }

        /// <summary>
        /// This reads the registry on every access; nothing is cached.
        /// </summary>
        public static bool IsOverridedHomePathPresent => !string.IsNullOrEmpty(GetOverridedCashServerHomeDir());

        public static void InitOverridedHomePath(bool createDataFolder)
        {
            var dir = GetOverridedCashServerHomeDir();
            // An empty or missing registry value leaves the handler unchanged, so a custom handler
            // set earlier stays in effect.
            if (!string.IsNullOrEmpty(dir)) 
                SetCustomGetAppDataPathHandler(() => dir);

            InitHomePath(createDataFolder);
        }

        public static void InitHomePath(bool createDataFolder)
        {
            // The result is <root>/braratro, with HomePath at <root>/braratro/CashServer.
            VendorFolderPath = Path.Combine(customGetAppDataPathHandler != null ? customGetAppDataPathHandler() : DefaultGetAppDataPathHandler(), VendorDirName);
            HomePath = Path.Combine(VendorFolderPath, LocalDataDirName);
            // Directory.CreateDirectory also creates the missing vendor folder. With
            // createDataFolder false, nothing is created on disk.
            if (createDataFolder && !Directory.Exists(HomePath))
                Directory.CreateDirectory(HomePath);
        }


        public static string HomePath { get; private set; }

        public static string VendorFolderPath { get; private set; }

        public static string LogsPath => logsPath ?? (logsPath = Path.Combine(HomePath, "Logs"));

        public static string ConfigFile => configFile ?? (configFile = Path.Combine(HomePath, "config.xml"));

        public static string CashServerInfoFile => cashServerInfoFile ?? (cashServerInfoFile = Path.Combine(HomePath, "CashServerInfo.xml"));

        public static string ReaderDevicesConfigFile => readerDevicesConfigFile ?? (readerDevicesConfigFile = Path.Combine(HomePath, "readerDevicesConfig.xml"));

        /// <summary>
        /// This does not depend on HomePath: it always points to the machine-wide
        /// CommonApplicationData folder, even when an override root is used.
        /// </summary>
        public static string DefaultConfigFile => defaultConfigFile ?? (defaultConfigFile = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), VendorDirName, LocalDataDirName, "config.xml"));

        public static string EntitiesStoragePath => entitiesStoragePath.Value;

        public static string EntitiesDbPath => entitiesDbPath.Value;

        public static string EventsStorageRootPath => eventStorageRootPath ?? (eventStorageRootPath = Path.Combine(EntitiesStoragePath, "Events"));

        public static string PluginsDataStoragePath => pluginsDataStoragePath ?? (pluginsDataStoragePath = Path.Combine(EntitiesStoragePath, "Plugins"));

        public static string PluginConfigsPath => pluginConfigsPath ?? (pluginConfigsPath = Path.Combine(HomePath, "PluginConfigs"));

        public static string ReportTemplatesPath => reportTemplatesPath ?? (reportTemplatesPath = Path.Combine(HomePath, "Reports"));

        public static string ReportDefaultTemplatesPath => reportDefaultTemplatesPath ?? (reportDefaultTemplatesPath = Path.Combine(ReportTemplatesPath, "Defaults"));

        public static string ReportDictionariesPath => reportDictionariesPath ?? (reportDictionariesPath = Path.Combine(ReportTemplatesPath, "Dictionaries"));

        /// <summary>
        /// Recomputed on each read rather than cached. It is a sibling of HomePath, which resolves
        /// to &lt;vendor folder&gt;/Backups.
        /// </summary>
        public static string BackupsPath
        {
            get
            {
                var parentDir = Path.GetDirectoryName(HomePath);
                return Path.Combine(parentDir, BackupsDirName);
            }
        }
    }
}
