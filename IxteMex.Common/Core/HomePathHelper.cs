/*
 * Resolves the folders and files the cash server keeps its data in, all rooted at a home path
 * under a vendor folder. The base folder comes from a custom handler if one was set, else the
 * user's roaming application data folder, created if missing. On Windows, InitOverridedHomePath
 * can first install a handler from a registry value. InitHomePath, called directly or through
 * InitOverridedHomePath, must run before any path property is read, since they build on HomePath,
 * and most of them cache their result on first read.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using Brarovo.Framework.Common;
using Brarovo.CrossPlatformUtils;
using Brarovo.Deployment;

namespace IxteMex.Common.Core
{
	public static class HomePathHelper
	{
		private const string LocalDataDirName = "CashServer";
		private const string VendorDirName = "braratro";
		private const string BackupsDirName = "Backups";

		public const string SubFolderName = "Entities";
		public const string DbName = "entities.db";
		
		#region Fields

		/// <summary>
		/// When set, replaces the application data folder as the base for VendorFolderPath; it is
		/// read only when InitHomePath runs.
		/// </summary>
		private static Func<string> customGetAppDataPathHandler;

		private static string logsPath;
		private static string configFile;
		private static string cashServerInfoFile;
		private static string readerDevicesConfigFile;
		private static string defaultConfigFile;

		private static string pluginsDataStoragePath;
		private static string pluginConfigsPath;

		private static string reportTemplatesPath;
		private static string reportDefaultTemplatesPath;
		private static string reportDictionariesPath;

		#endregion		

		#region Methods

		public static void SetCustomGetAppDataPathHandler(Func<string> handler)
		{
			customGetAppDataPathHandler = handler;
		}

		private static string DefaultGetAppDataPathHandler()
		{
			return Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData, Environment.SpecialFolderOption.Create);
		}

		/// <summary>
		/// Returns the registry override for the home base folder, or empty when not on Windows or
		/// when the front component has no registry key.
		/// </summary>
		private static string GetOverridedCashServerHomeDir()
		{
			if (!RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
				return string.Empty;

			var regKey = InstallerHelper.GetRmsComponent(RmsComponentType.Front)?.RegistryKey;
			if (string.IsNullOrEmpty(regKey))
				return string.Empty;

			return UserProfilesHelper.ReadRegistryStringValue(regKey, "CashServerHomeDir");
		}

		public static bool IsOverridedHomePathPresent => !string.IsNullOrEmpty(GetOverridedCashServerHomeDir());

		public static void InitOverridedHomePath(bool createDataFolder)
		{
			var overridedHomeDir = GetOverridedCashServerHomeDir();

			// An empty override leaves any handler set earlier in place.
			if (!string.IsNullOrEmpty(overridedHomeDir))
				SetCustomGetAppDataPathHandler(() => overridedHomeDir);

            InitHomePath(createDataFolder);
		}

		public static void InitHomePath(bool createDataFolder)
		{
			// Example: a base folder D gives VendorFolderPath D/braratro and HomePath
			// D/braratro/CashServer.
			VendorFolderPath = Path.Combine(customGetAppDataPathHandler != null ? customGetAppDataPathHandler() : DefaultGetAppDataPathHandler(), VendorDirName);

			HomePath = Path.Combine(VendorFolderPath, LocalDataDirName);
			if (createDataFolder && !Directory.Exists(HomePath))
				Directory.CreateDirectory(HomePath);
		}

		#endregion

		#region Properties

		public static string HomePath { get; private set; }
		public static string VendorFolderPath { get; private set; }

		/// <summary>
		/// Cached on first read, so if InitHomePath runs again later, this and the other cached
		/// paths keep pointing under the old HomePath. Reading before init passes a null HomePath
		/// to Path.Combine, which throws.
		/// </summary>
		public static string LogsPath => logsPath ?? (logsPath = Path.Combine(HomePath, "Logs"));

		public static string ConfigFile => configFile ?? (configFile = Path.Combine(HomePath, "config.xml"));

		public static string CashServerInfoFile => cashServerInfoFile ?? (cashServerInfoFile = Path.Combine(HomePath, "CashServerInfo.xml"));

		public static string ReaderDevicesConfigFile => readerDevicesConfigFile ?? (readerDevicesConfigFile = Path.Combine(HomePath, "readerDevicesConfig.xml"));

		/// <summary>
		/// Independent of HomePath: it is built from the machine-wide common application data
		/// folder, not the per-user one.
		/// </summary>
		public static string DefaultConfigFile => defaultConfigFile ?? (defaultConfigFile = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), VendorDirName, LocalDataDirName, "config.xml"));

		private static readonly LazyObject<string> entitiesStoragePath = new LazyObject<string>(() => Path.Combine(HomePath, "EntitiesStorage"));
		public static string EntitiesStoragePath => entitiesStoragePath.Value;

		private static readonly LazyObject<string> entitiesDbPath = new LazyObject<string>(() => Path.Combine(EntitiesStoragePath, SubFolderName, DbName));
		public static string EntitiesDbPath => entitiesDbPath.Value;

		private static readonly LazyObject<string> eventStorageRootPath = new LazyObject<string>(() => Path.Combine(EntitiesStoragePath, "Events"));
		public static string EventsStorageRootPath => eventStorageRootPath.Value;

		public static string PluginsDataStoragePath => pluginsDataStoragePath ?? (pluginsDataStoragePath = Path.Combine(EntitiesStoragePath, "Plugins"));

		//path for external plugins config
		public static string PluginConfigsPath => pluginConfigsPath ?? (pluginConfigsPath = Path.Combine(HomePath, "PluginConfigs"));
		
		public static string ReportTemplatesPath => reportTemplatesPath ?? (reportTemplatesPath = Path.Combine(HomePath, "Reports"));

		public static string ReportDefaultTemplatesPath => reportDefaultTemplatesPath ?? (reportDefaultTemplatesPath = Path.Combine(ReportTemplatesPath, "Defaults"));

		public static string ReportDictionariesPath => reportDictionariesPath ?? (reportDictionariesPath = Path.Combine(ReportTemplatesPath, "Dictionaries"));

		/// <summary>
		/// Not cached, and placed beside the CashServer folder: HomePath D/braratro/CashServer
		/// gives D/braratro/Backups.
		/// </summary>
		public static string BackupsPath => Path.Combine(Path.GetDirectoryName(HomePath), BackupsDirName);

		#endregion
	}
}
