using System;
using System.Data.Common;
using System.Data.SQLite;
using System.Globalization;
using System.IO;
using System.Text.RegularExpressions;
using log4net;
using Brarovo.Framework.Common;
using IxteMex.Localization.Resources;
using Brarovo.CashServer.Services;
namespace Brarovo.CashServer.LinqToDB
{
	internal static class DatabaseManager
	{
		/// <summary>
		/// Read once from config when the type is initialized; false when CashServerConfig or
		/// EnableLogDB is null.
		/// </summary>
		public static bool WriteDbLog
		{
			get;
		} = ServiceFactory.Instance.Config.CashServerConfig?.EnableLogDB ?? false;

		private const string DbExtensionSQLiteShm = ".db-shm";

		private const string DbExtensionSQLiteWal = ".db-wal";

		private static readonly ILog Log = LogFactory.Instance.GetLogger(typeof(DatabaseManager));

		/// <summary>
		/// "vacuum" rebuilds the database file to give back free pages. writeDebugLog chooses Debug
		/// or Info for the start message and decides whether the finish message is logged.
		/// </summary>
		internal static void ShrinkDb(string connectionString, ILog log, bool writeDebugLog)
		{
			using (var connect = new SQLiteConnection(connectionString))
			using (var cmd = connect.CreateCommand())
			{
				if (writeDebugLog)
				{
					log.Debug("Shrinking..");
				}
				else
				{
					log.Info("Shrinking locks database..");
				}
				connect.Open();
				cmd.CommandText = "vacuum";
				cmd.ExecuteNonQuery();
				connect.Close();
				if (writeDebugLog)
				{
					log.Debug("Shrinking DB finished");
				}
			}
		}

		/// <summary>
		/// The connection is returned closed unless returnOpenedConnection is true; the caller must
		/// dispose it.
		/// </summary>
		internal static DbConnection CreateConnection(string connectionString, bool returnOpenedConnection = false)
		{
			DbConnection connection = new SQLiteConnection(connectionString);
			if (returnOpenedConnection)
			{
				connection.Open();
			}
			return connection;
		}

		/// <summary>
		/// Any connection that is not a SQLiteConnection gets the SqlCe provider; its type is not
		/// checked further.
		/// </summary>
		internal static global::LinqToDB.DataProvider.IDataProvider GetDataProvider(System.Data.IDbConnection connection)
		{
			if (connection is SQLiteConnection)
			{
				return global::LinqToDB.DataProvider.SQLite.SQLiteTools.GetDataProvider(global::LinqToDB.DataProvider.SQLite.SQLiteProvider.System);
			}
			else
			{
				return global::LinqToDB.DataProvider.SqlCe.SqlCeTools.GetDataProvider();
			}
		}

		internal static void VerifyAndRepairDatabase(string connectionString, ILog log)
		{
			if (connectionString == null)
			{
				throw new ArgumentNullException("connectionString");
			}
			if (log == null)
			{
				throw new ArgumentNullException("log");
			}
			var databaseFilePath = GetConnectionStringFilePath(connectionString);
			var dirPath = Path.GetDirectoryName(databaseFilePath);
			var dbName = Path.GetFileName(databaseFilePath);
			log.Debug(string.Format("Verifying database {0} in {1}...", dbName, dirPath));
			// A missing file only logs a warning and returns before any connection is opened.
			if (!File.Exists(databaseFilePath))
			{
				log.Warn("Database file not found: " + databaseFilePath);
				return;
			}
			using (var connect = new SQLiteConnection(connectionString))
			using (var cmd = connect.CreateCommand())
			{
				connect.Open();
				cmd.CommandText = "pragma integrity_check;";
				using (var reader = cmd.ExecuteReader())
				{
					// Only the first row is read. A sound database yields "ok" there, compared
					// ignoring case; anything else is the problem report.
					reader.Read();
					if (reader[0] is string str)
					{
						if (str.Equals("ok", StringComparison.InvariantCultureIgnoreCase))
						{
							log.Debug(string.Format("Verification completed, database {0} is correct", dbName));
						}
						else
						{
							log.Fatal(string.Format("Verification completed, database {0} is corrupted. Verification log:{1}{2}", dbName, Environment.NewLine, str));
							// The files are zipped before the throw so the corrupted state is
							// kept. Callers receive a SQLiteException with the Corrupt code.
							BackupCorruptedDbFile(dbName, databaseFilePath, dirPath, log);
							throw new SQLiteException(SQLiteErrorCode.Corrupt, string.Format("Database {0} is corrupted! See details in log.", dbName));
						}
					}
					else
					{
						// A non-string result is only logged as an error, and the method returns
						// normally.
						log.Error(string.Format("Verification completed, verification result is not a string: DbDataType - {0}, .NET Field Type - {1}", reader.GetDataTypeName(0), reader.GetFieldType(0)));
					}
				}
				connect.Close();
			}
		}

		internal static string GetConnectionStringFilePath(string connectionString)
		{
			var builder = new DbConnectionStringBuilder
			{
				ConnectionString = connectionString
			};
			// Gets the file path from the "Data Source" key of the connection string.
			return (string)builder["Data Source"];
		}

		private static void BackupCorruptedDbFile(string dbFileName, string dbFilePath, string dbBackupDirPath, ILog log)
		{
			// The name is the database file name, a timestamp to milliseconds, "(corrupted)" and
			// ".zip". The main file and both sidecars are added to this same zip path.
			var zipName = string.Format("{0} {1:yyyy-MM-dd HH.mm.ss.fff} (corrupted){2}", dbFileName, DateTime.Now, ".zip");
			var zipPath = Path.Combine(dbBackupDirPath, zipName);
			ZipHelper.ZipFile(zipPath, dbFilePath, (message, exception) => LogZipHelperMessage(log, message, exception));
			// ChangeExtension replaces the last extension: "entities.db" becomes
			// "entities.db-shm", and that in turn becomes "entities.db-wal".
			dbFilePath = Path.ChangeExtension(dbFilePath, DbExtensionSQLiteShm);
			if (File.Exists(dbFilePath))
			{
				ZipHelper.ZipFile(zipPath, dbFilePath, (message, exception) => LogZipHelperMessage(log, message, exception));
			}
			dbFilePath = Path.ChangeExtension(dbFilePath, DbExtensionSQLiteWal);
			if (File.Exists(dbFilePath))
			{
				ZipHelper.ZipFile(zipPath, dbFilePath, (message, exception) => LogZipHelperMessage(log, message, exception));
			}
			log.Debug("Backup of the corrupted database: " + zipName);
		}


		private static void LogZipHelperMessage(ILog log, string message, Exception exception)
		{
			// A callback that carries an exception is logged at Error; otherwise it is logged at
			// Info.
			log.Logger.Log(typeof(DatabaseManager), exception != null ? log4net.Core.Level.Error : log4net.Core.Level.Info, message, exception);
		}


		/// <summary>
		/// If the main file is absent, nothing is backed up or deleted, including any sidecars.
		/// Otherwise the backup is made before any file is deleted.
		/// </summary>
		internal static void BackupAndDeleteCorruptedDbFile(string dbFilePath, string dbBackupDirPath, ILog log)
		{
			if (File.Exists(dbFilePath))
			{
				BackupCorruptedDbFile(Path.GetFileName(dbFilePath), dbFilePath, dbBackupDirPath, log);
				Log.Debug("Deleting corrupted SQLite database '" + dbFilePath + "'");
				File.Delete(dbFilePath);
				dbFilePath = Path.ChangeExtension(dbFilePath, DbExtensionSQLiteShm);
				if (File.Exists(dbFilePath))
				{
					File.Delete(dbFilePath);
				}
				dbFilePath = Path.ChangeExtension(dbFilePath, DbExtensionSQLiteWal);
				if (File.Exists(dbFilePath))
				{
					File.Delete(dbFilePath);
				}
			}
		}

		internal static void BackupDb(string databasePath, string oldFilesDateFormat = "dd.MM.yyyy.HH.mm.ss.f")
		{
			if (!System.IO.File.Exists(databasePath))
			{
				return;
			}
			// The timestamp uses oldFilesDateFormat, so the name looks like
			// "entities.db.<timestamp>.zip". DeleteOldBackups parses it back with the same format.
			var backupPath = databasePath + "." + DateTime.Now.ToString(oldFilesDateFormat) + ".zip";
			Log.Debug("Creating database backup to " + backupPath + "...");
			try
			{
				ZipHelper.ZipFile(backupPath, databasePath, (message, exception) => LogZipHelperMessage(Log, message, exception));
				// Sidecar files are added only for a ".db" file.
				if (Path.GetExtension(databasePath) == ".db")
				{
					var sidecarFilePath = Path.ChangeExtension(databasePath, DbExtensionSQLiteShm);
					if (File.Exists(sidecarFilePath))
					{
						ZipHelper.ZipFile(backupPath, sidecarFilePath, (message, exception) => LogZipHelperMessage(Log, message, exception));
					}
					sidecarFilePath = Path.ChangeExtension(sidecarFilePath, DbExtensionSQLiteWal);
					if (File.Exists(sidecarFilePath))
					{
						ZipHelper.ZipFile(backupPath, sidecarFilePath, (message, exception) => LogZipHelperMessage(Log, message, exception));
					}
				}
			}
			catch (Exception ex)
			{
				// A zip failure is reported to the message service and the log, not thrown.
				// Old-backup cleanup still runs afterwards.
				ServiceFactory.Instance.Messages.AddErrorMessage(CommonUILocalResources.DbZipError, "velvoBex", new TimeSpan?(), true);
				Log.Error("Backup creating failed", ex);
			}
			DeleteOldBackups(databasePath, oldFilesDateFormat);
			Log.Debug("Backuping DB finished");
		}

		private static void DeleteOldBackups(string databasePath, string oldFilesDateFormat)
		{
			var daysToSaveBackups = ServiceFactory.Instance.Config.CashServerConfig.DaysToSaveBackups;
			// A retention of zero or less turns cleanup off, so every backup is kept.
			if (daysToSaveBackups <= 0)
			{
				return;
			}

			foreach (string zipFile in Directory.GetFiles(Path.GetDirectoryName(databasePath), "*.zip"))
			{
				// The pattern is the database file name followed by ".", a captured part and
				// ".zip". Zips whose captured part does not parse with the format are kept.
				var backupNameRegex = Path.GetFileName(databasePath) + @"\.(.*?)\.zip";
				var match = Regex.Match(zipFile, backupNameRegex);
				// Example: with 7 retention days, a backup whose parsed time is more than 7 days
				// before now is deleted.
				if (match.Success && DateTime.TryParseExact(match.Groups[1].Value, oldFilesDateFormat, CultureInfo.CurrentUICulture, DateTimeStyles.None, out var modificationTime)
					&& DateTime.Now > modificationTime.AddDays(daysToSaveBackups))
				{
					File.Delete(zipFile);
				}
			}
		}
	}
}
