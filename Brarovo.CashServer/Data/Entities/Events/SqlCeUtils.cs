/*
 * Checks an embedded SQL Server Compact database file with the enhanced check. When that check
 * fails, it zips a copy of the damaged file, repairs the file in place by dropping corrupted rows,
 * and checks it again. The engine writes its findings to a file beside the database whose
 * extension is changed to log. VerifyAndRepairDatabase deletes any stale copy of that file first,
 * and DumpLogFileContent copies its text to the trace log and then deletes it. A missing database
 * file only logs a warning and returns.
 */
using System;
using System.Data.SqlServerCe;
using System.IO;

using log4net;

using Brarovo.Framework.Common;
using Brarovo.Framework.Common.Log;

namespace Brarovo.CashServer.Data.Entities.Events
{
	internal static class SqlCeUtils
    {
	    private const string SqlCeEngineLogFileExtension = "log";

		public static void VerifyAndRepairDatabase(string connectionString, string dbDirPath, string dbFileName, ILog log)
		{
			if(connectionString == null) throw new ArgumentNullException("connectionString");
			if(dbDirPath == null) throw new ArgumentNullException("dbDirPath");
			if(dbFileName == null) throw new ArgumentNullException("dbFileName");
			if(log == null) throw new ArgumentNullException(SqlCeEngineLogFileExtension);

			log.Debug("Verifying database " + dbFileName + " in " + dbDirPath + "...");

			var dbFilePath = Path.Combine(dbDirPath, dbFileName);
			// For a dbFileName of "cash.sdf" this gives "cash.log" in the same directory.
			var logFilePath = Path.ChangeExtension(dbFilePath, SqlCeEngineLogFileExtension);

			// проверяем существование файла со встроенной БД
			if(!File.Exists(dbFilePath))
			{
				log.Warn("Database file not found: " + dbFilePath);
				return;
			}

			// удаляем старый лог-файл
			if(File.Exists(logFilePath))
			{
				log.Debug("Deleting old log file: " + logFilePath);
				File.Delete(logFilePath);
			}

			// проверяем целастность и при необходимости чиним встроенную БД
			using(var sqlCeEngine = new SqlCeEngine(connectionString))
			{
				// A passing check needs no log output, so the log file is removed without being
				// read.
				if(sqlCeEngine.Verify(VerifyOption.Enhanced))
				{
					log.Debug("Verification completed, database " + dbFileName + " is correct");
					File.Delete(logFilePath);
				}
				else
				{
					log.Warn("Verification completed, database " + dbFileName + " is corrupted, see details in a trace log");

					DumpLogFileContent(logFilePath, log);

					// The backup is taken before Repair, so the file as it was, including the rows
					// Repair is about to delete, is kept.
					BackupCorruptedDbFile(dbFileName, dbFilePath, dbDirPath, log);

					log.Debug("Repairing database " + dbFileName + "...");

					sqlCeEngine.Repair(connectionString, RepairOption.DeleteCorruptedRows);
					// Repair only runs once, and a second failed check is logged as fatal but does
					// not throw.
					if(sqlCeEngine.Verify(VerifyOption.Enhanced))
					{
						log.Debug("Database " + dbFileName + " was repaired, see details in a trace log");

						DumpLogFileContent(logFilePath, log);
					}
					else
					{
						log.Fatal("Couldn't repair database " + dbFileName + ", see details in a trace log");

						DumpLogFileContent(logFilePath, log);
					}
				}
			}
		}

		private static void DumpLogFileContent(string logFilePath, ILog log)
		{
			var logFileContent = File.ReadAllText(logFilePath);
			log.Trace("Verification log:" + Environment.NewLine + logFileContent);
			File.Delete(logFilePath);
		}

		private static void BackupCorruptedDbFile(string dbFileName, string dbFilePath, string dbDirPath, ILog log)
		{
		    const string fileExtension = ".zip";

            // The millisecond timestamp keeps repeated backups of the same file from sharing a
            // name, and every name ends in " (corrupted).zip".
            var backupFileName = $"{dbFileName} {DateTime.Now:yyyy-MM-dd HH.mm.ss.fff} (corrupted){fileExtension}";

            ZipHelper.ZipFile(Path.Combine(dbDirPath, backupFileName), dbFilePath, null, false, false);

            log.Debug("Backup of the corrupted database: " + backupFileName);
		}
    }
}
