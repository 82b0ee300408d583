/*
 * Holds card-service timeouts and the POS server address, loaded from an XML file in the home
 * directory. Load first renames a file with the older name when only that file exists, then reads
 * the current file. A file that cannot be read, or is corrupted, falls back to defaults, and a
 * corrupted file is copied aside first. Whatever is loaded is always saved back to the file.
 */
using System;
using System.IO;
using System.Xml.Serialization;
using log4net;
using Brarovo.Framework.Common;
using IxteMex.Common.Core;
using Brarovo.Framework.Xml;

namespace Brarovo.CashServer.Services.BraratroCard51
{
	[XmlRoot("config")]
	public sealed class SerializableConfig
	{
		private static readonly ILog Log = LogFactory.Instance.GetLogger(typeof(SerializableConfig));

		/// <summary>
		/// Unlike the other defaults, this is a static field that can be changed, not a constant.
		/// It is turned into the string default in the constructor.
		/// </summary>
		public static TimeSpan DefaultInstantOperationTimeout = TimeSpan.FromSeconds(1);
		public const int DefaultOperationTimeoutInSeconds = 15;
		public const int DefaultSendGuestVerificationCodeTimeoutInSeconds = 30;
		public const int DefaultErrorMessageShowTimeInSeconds = 30;
		public const int DefaultPingTimerIntervalInSeconds = 15;
		public const string DefaultPosServerAddress = "";

		private const string ObsoleteConfigFileName = "braratroCard5.config.xml";
		private const string ConfigFileName = "Brarovo.Card5.config.xml";
		private static string fullFileName;

		/// <summary>
		/// The path is built once and then reused, so the home path is read only on first use.
		/// </summary>
		private static string FullFileName => fullFileName ?? (fullFileName = Path.Combine(HomePathHelper.HomePath, ConfigFileName));

		private static void MigrateConfigFileIfNeeded()
		{
			try
			{
				var obsoleteFileName = Path.Combine(HomePathHelper.HomePath, ObsoleteConfigFileName);
				// The move only happens when the new file is absent. If both files exist, the old
				// one is left in place and ignored.
				if (File.Exists(obsoleteFileName) && !File.Exists(FullFileName))
				{
					File.Move(obsoleteFileName, FullFileName);
					Log.Info($"Migrated obsolete config file from '{ObsoleteConfigFileName}' to '{ConfigFileName}'");
				}
			}
			catch (IOException exc)
			{
				Log.Warn($"Failed to migrate config file from '{ObsoleteConfigFileName}' to '{ConfigFileName}': {exc}");
			}
			catch (UnauthorizedAccessException exc)
			{
				Log.Warn($"No access to migrate config file from '{ObsoleteConfigFileName}' to '{ConfigFileName}': {exc}");
			}
		}

		[XmlElement]
		public int OperationTimeoutInSeconds { get; set; }

		[XmlElement]
		public int SendGuestVerificationCodeTimeoutInSeconds { get; set; }

		[XmlElement(DataType = "duration")]
		public string InstantOperationTimeout { get; set; }

		[XmlElement]
		public int ErrorMessageShowTimeInSeconds { get; set; }

		[XmlElement]
		public int PingTimerIntervalInSeconds { get; set; }

		[XmlElement]
		public string PosServerAddress { get; set; }

		/// <summary>
		/// SendGuestVerificationCodeTimeoutInSeconds is set here to its default unless the file
		/// provides it.
		/// </summary>
		private SerializableConfig()
		{
			OperationTimeoutInSeconds = DefaultOperationTimeoutInSeconds;
			SendGuestVerificationCodeTimeoutInSeconds = DefaultSendGuestVerificationCodeTimeoutInSeconds;
			InstantOperationTimeout = DefaultInstantOperationTimeout.ToString();
			ErrorMessageShowTimeInSeconds = DefaultErrorMessageShowTimeInSeconds;
			PingTimerIntervalInSeconds = DefaultPingTimerIntervalInSeconds;
			PosServerAddress = DefaultPosServerAddress;
		}

		public static SerializableConfig Load()
		{
			MigrateConfigFileIfNeeded();

			Log.Info("Loading braratroCard config from " + FullFileName);

			SerializableConfig result;
			// Any other load state keeps the object that was read from the file.
			switch (SafeObjectStateSaver.TryLoadFromFileSafe<SerializableConfig>(FullFileName, out result))
			{
				case LoadState.FileReadingFailure:
					result = new SerializableConfig();
					break;
				case LoadState.Corrupted:
					// The backup name appends local time down to seconds plus the UTC offset, e.g.
					// "Brarovo.Card5.config.xml.20240131_154502+03".
					var corruptedFileBackupFileName = string.Format("{0}.{1:yyyyMMdd_HHmmsszz}", FullFileName, DateTime.Now);
					try
					{
						// Overwrite is allowed, so a second corruption in the same second replaces
						// the earlier backup.
						File.Copy(FullFileName, corruptedFileBackupFileName, true);
						Log.WarnFormat("Config file {0} is corrupted, backup to {1}", FullFileName, corruptedFileBackupFileName);
					}
					catch (Exception exc)
					{
						// A failed backup is logged, and defaults are still used.
						Log.WarnFormat("Config file {0} is corrupted, backup to {1} failed: {2}", FullFileName, corruptedFileBackupFileName, exc);
					}
					// The corrupted file is replaced with defaults by the save below.
					result = new SerializableConfig();
					break;
			}

			// Saving every time writes defaults to disk after a failed or corrupted load, and
			// rewrites a good file in normalized form.
			result.Save(FullFileName);
			return result;
		}

		private void Save(string filePath)
		{
			SafeObjectStateSaver.SaveToFile(filePath, this);
		}
	}
}
