/*
 * Manages the backups folder and resets the entities storage. DeleteEntitiesStorage first zips the
 * home directory through CreateCashServerBackup. It then moves the entities database and its
 * SQLite sidecar files into the backups folder under a timestamped prefix, and only after that
 * empties the storage directory. DeleteOldBackups prunes archives and preserved databases by the
 * timestamp in their names, while GetPreservedDatabaseFiles and DeletePreservedDatabaseFiles list
 * and remove the preserved copies.
 */
using JetBrains.Annotations;
using log4net;
using Brarovo.CashServer.Services;
using Brarovo.Framework.Common;
using IxteMex.Common.Core;
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;

namespace Brarovo.CashServer.Util
{
	[PublicAPI]
	public static class FileSystemUtils
	{
		#region External methods

		/// <summary>
		/// Deletes the entities storage directory.
		/// </summary>
		/// <exception cref="IOException">Failed to delete the entities storage directory.</exception>
		public static void DeleteEntitiesStorage([NotNull] ILog log)
		{
			if (log == null)
			{
				throw new ArgumentNullException(nameof(log));
			}

			var entitiesStoragePath = HomePathHelper.EntitiesStoragePath;
			// When the storage directory is missing, no backup archive and no preserved database
			// are created.
			if (!Directory.Exists(entitiesStoragePath))
			{
				log.Info($"Nothing to backup and delete, because entities storage dir doesn't exist ({entitiesStoragePath})");
				return;
			}

			// If the archive cannot be made, the exception propagates and nothing is deleted.
			// Preservation swallows its own errors, so deletion continues even when preservation
			// fails.
			CreateCashServerBackup("hard reset", log);
			PreserveEntitiesDatabaseBeforeDeletion(log);

			log.Info("Deleting entities storage directory...");
			try
			{
				Directory.GetFiles(entitiesStoragePath).ForEach(File.Delete);
				// The storage directory itself is kept. Its subdirectories are removed
				// recursively, except the events storage root, which is matched by full path
				// ignoring case.
				Directory.GetDirectories(entitiesStoragePath)
					.Where(directory => !string.Equals(directory, HomePathHelper.EventsStorageRootPath, StringComparison.OrdinalIgnoreCase))
					.ForEach(directory => Directory.Delete(directory, true));
			}
			catch (Exception e)
			{
				log.Error($"Failed to delete entities storage directory ({entitiesStoragePath})", e);
				throw;
			}
		}

		/// <summary>
		/// Creates a backup archive of the entire CashServer directory, that contains different
		/// important information, such as data base, logs, license, XML configurations, etc.
		/// </summary>
		/// <param name="reason">Human readable reason, why the backup is created (e.g. "hard
		/// reset").</param>
		/// <exception cref="IOException">Failed to create the backup.</exception>
		public static void CreateCashServerBackup(string reason, ILog log)
		{
			if (reason == null)
			{
				throw new ArgumentNullException(nameof(reason));
			}

			if (log == null)
			{
				throw new ArgumentNullException(nameof(log));
			}

			var backupFolder = HomePathHelper.BackupsPath;
			try
			{
				// Just in case
				Directory.CreateDirectory(backupFolder);
			}
			catch (Exception e)
			{
				log.Error($"Couldn't create directory for backups ({backupFolder})", e);
				throw;
			}
			// Names take the shape "CashServer <timestamp> (<reason>).zip", the shape that
			// BackupFileNameRegex parses in DeleteOldBackups.
			var backupFilePath = Path.Combine(backupFolder, $"CashServer {DateTime.Now.ToString(BackupFileDateFormat)} ({reason}).zip");
			var dirInfo = new System.IO.DirectoryInfo(IxteMex.Common.Core.HomePathHelper.HomePath);
			try
			{
				log.Info($"Creating backup for “{dirInfo.FullName}” into “{backupFilePath}”...");
				// ShouldBeIncludedIntoBackup is passed to the zip helper as a predicate that it
				// applies to each entry.
				ZipHelper.ZipDir(backupFilePath, dirInfo.FullName, dirInfo.Name, false, false, ShouldBeIncludedIntoBackup);
				log.Info("Backup has been created");
			}
			catch (Exception e)
			{
				log.Error($"Couldn't backup the folder “{dirInfo.FullName}” into “{backupFilePath}”", e);
				throw;
			}
		}

		private static bool ShouldBeIncludedIntoBackup(FileSystemInfo info)
		{
			// Only an entry whose full path equals LogsPath exactly, by ordinal case-sensitive
			// comparison, is left out.
			return info.FullName != HomePathHelper.LogsPath;
		}

		/// <summary>
		/// Deletes outdated backups according to config.
		/// </summary>
		public static void DeleteOldBackups(ILog log)
		{
			if (log == null)
			{
				throw new ArgumentNullException(nameof(log));
			}

			var backupsDir = HomePathHelper.BackupsPath;
			if (!Directory.Exists(backupsDir))
			{
				return;
			}

			// Если 0, сохраняются все.
			if (ServiceFactory.Instance.Config.CashServerConfig.DaysToSaveBackups <= 0)
			{
				return;
			}

			var today = DateTime.Now;
			foreach (var fileInfo in new DirectoryInfo(backupsDir).GetFiles("*.zip"))
			{
				var match = BackupFileNameRegex.Match(fileInfo.Name);
				// With DaysToSaveBackups at 7, a backup 7.5 days old is deleted and one 6.9 days
				// old is kept. Names that fail the regex or the exact timestamp parse are never
				// deleted.
				if (match.Success
					 && DateTime.TryParseExact(match.Groups[1].Value, BackupFileDateFormat, CultureInfo.InvariantCulture, DateTimeStyles.None, out var backupTime)
					 && !((today - backupTime).TotalDays <= ServiceFactory.Instance.Config.CashServerConfig.DaysToSaveBackups))
				{
					log.Debug($"Deleting old backup {fileInfo.FullName}...");
					fileInfo.Delete();
				}
			}

			// Preserved database files carry their timestamp right after PreservedDbFilePrefix and
			// age by the same rule as the archives.
			foreach (var fileInfo in new DirectoryInfo(backupsDir).GetFiles($"{PreservedDbFilePrefix}*"))
			{
				if (DateTime.TryParseExact(fileInfo.Name.Substring(PreservedDbFilePrefix.Length), BackupFileDateFormat, CultureInfo.InvariantCulture, DateTimeStyles.None, out var preservedTime)
					&& !((today - preservedTime).TotalDays <= ServiceFactory.Instance.Config.CashServerConfig.DaysToSaveBackups))
				{
					log.Debug($"Deleting old preserved database file {fileInfo.FullName}...");
					fileInfo.Delete();
				}
			}
		}

		/// <summary>
		/// Moves the file rather than copying it, so it is gone from its original path afterwards.
		/// The new name gains a ".backup_" suffix with a millisecond timestamp.
		/// </summary>
		public static void BackupFile(string fullName, [NotNull] ILog log)
		{
			var fileName = Path.GetFileName(fullName);
			var backupFileName = $"{fileName}.backup_{DateTime.Now:yyyy-MM-dd HH.mm.ss.fff}";
			var backupFolder = HomePathHelper.BackupsPath;
			var backupFullName = Path.Combine(backupFolder, backupFileName);
			try
			{
				// just in case
				Directory.CreateDirectory(HomePathHelper.BackupsPath);
			}
			catch (Exception e)
			{
				log.Error($"Failed to create directory for backups ({backupFolder}): {e.Message}");
				throw;
			}

			try
			{
				File.Move(fullName, backupFullName);
				log.Info($"Moved \"{fullName}\" to \"{backupFullName}\"");
			}
			catch (Exception e)
			{
				log.Error($"Failed to moved file \"{fullName}\" to \"{backupFullName}\": " + e.Message);
				throw;
			}
		}

		#endregion

		#region Internal methods
		/// <summary>
		/// Moving the database takes it out of the storage directory before that directory is
		/// emptied. The -wal and -shm files move with it, so the preserved SQLite copy keeps data
		/// still held in the write-ahead log.
		/// </summary>
		private static void PreserveEntitiesDatabaseBeforeDeletion([NotNull] ILog log)
		{
			var databasePath = HomePathHelper.EntitiesDbPath;
			if (!File.Exists(databasePath))
			{
				log.Info($"Nothing to preserve: entities database file doesn't exist ({databasePath})");
				return;
			}

			var preservedPath = Path.Combine(HomePathHelper.BackupsPath,
				$"{PreservedDbFilePrefix}{DateTime.Now.ToString(BackupFileDateFormat)}");
			try
			{
				Directory.CreateDirectory(HomePathHelper.BackupsPath);
				File.Move(databasePath, preservedPath);
				try
				{
					MoveFileIfExists(databasePath + "-wal", preservedPath + "-wal");
					MoveFileIfExists(databasePath + "-shm", preservedPath + "-shm");
				}
				catch
				{
					// If a sidecar move fails, the main file and any sidecars already moved go
					// back to their original paths before the error is rethrown to the outer
					// catch.
					File.Move(preservedPath, databasePath);
					MoveFileIfExists(preservedPath + "-wal", databasePath + "-wal");
					MoveFileIfExists(preservedPath + "-shm", databasePath + "-shm");
					throw;
				}
				log.Info("Preserved entities.db to " + preservedPath);
			}
			catch (Exception e)
			{
				// Errors are logged and not rethrown to DeleteEntitiesStorage.
				log.Error("Failed to preserve entities database file to " + preservedPath, e);
			}
		}

		internal static string[] GetPreservedDatabaseFiles()
		{
			var backupFolder = HomePathHelper.BackupsPath;
			if (!Directory.Exists(backupFolder))
			{
				return Array.Empty<string>();
			}

			// Sidecar files are excluded. Because the timestamp is year-first and fixed-width,
			// ordinal order runs from oldest to newest.
			return Directory.GetFiles(backupFolder, $"{PreservedDbFilePrefix}*")
				.Where(path => !path.EndsWith("-wal", StringComparison.OrdinalIgnoreCase)
					&& !path.EndsWith("-shm", StringComparison.OrdinalIgnoreCase))
				.OrderBy(path => path, StringComparer.Ordinal)
				.ToArray();
		}

		internal static void DeletePreservedDatabaseFiles([NotNull] string preservedFile, [NotNull] ILog log)
		{
			if (preservedFile == null)
			{
				throw new ArgumentNullException(nameof(preservedFile));
			}

			if (log == null)
			{
				throw new ArgumentNullException(nameof(log));
			}

			try
			{
				// If the main file cannot be deleted, the sidecars are not attempted. Failures are
				// logged as warnings and swallowed.
				File.Delete(preservedFile);
				DeleteFileIfExists(preservedFile + "-wal");
				DeleteFileIfExists(preservedFile + "-shm");
			}
			catch (Exception e)
			{
				log.Warn($"Failed to delete preserved database file {preservedFile} or its sidecar files", e);
			}
		}

		/// <summary>
		/// Missing files are skipped, so a database without sidecars still moves.
		/// </summary>
		private static void MoveFileIfExists(string sourcePath, string destinationPath)
		{
			if (File.Exists(sourcePath))
			{
				File.Move(sourcePath, destinationPath);
			}
		}

		private static void DeleteFileIfExists(string path)
		{
			if (File.Exists(path))
			{
				File.Delete(path);
			}
		}

		private static readonly Regex BackupFileNameRegex = new Regex(@"CashServer (.*?) \(.*\).zip", RegexOptions.Compiled);
		/// <summary>
		/// Used both to write and to parse backup names. Fixed width and year first make these
		/// strings sort chronologically.
		/// </summary>
		private const string BackupFileDateFormat = "yyyy-MM-dd HH.mm.ss.fff";
		private const string PreservedDbFilePrefix = "entities.db.preserved_";
		#endregion
	}
}
