/*
 * Decides at startup whether the cash server databases still need moving from SqlCe to SQLite,
 * judging by how many files of each kind the migrator finds. With no migrator or no files it does
 * nothing. With inconsistent counts it logs both lists and throws. With a full SQLite set it zips
 * and deletes the leftover SqlCe files. Otherwise it zips and deletes any SQLite files, then for
 * each database updates the SqlCe storage, copies its tables into SQLite, and zips and deletes the
 * SqlCe file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using log4net;
using Brarovo.CashServer.Data;
using Brarovo.CashServer.Data.Entities.Events.Server;
using Brarovo.CashServer.Data.Entities.Events.Transactions;
using Brarovo.CashServer.Services;
using IxteMex.Common.Core;
using Brarovo.Framework.Common;

namespace Brarovo.CashServer.LinqToDB
{
    /// <summary>
    /// Копирование данных из SqlCE в SQLite
    /// </summary>
    internal static class SqlCeToSQLiteCopier
    {
        /// <summary>
        /// Копирует данные из SqlCE в SQLite
        /// </summary>
        /// <param name="Log">Обработчик лога</param>
        internal static void CopyDataFromSqlCeToSQLite(ILog Log, ISqlCeToSQLiteMigrator sqlCeToSQLiteMigrator, ISerializableConfigService serializableConfigService)
        {
            const string backupNameDateFormat =
                "dd.MM.yyyy.HH.mm.ss.f"; // старый формат бывший в узком использовании на момент перехода на новый.

            if (sqlCeToSQLiteMigrator == null)
            {
                // на беке мигратор SqlCeToSQLiteMigrator не используется
                return;
            }

            // The number of CashServerDatabase names is the file count expected for a complete set
            // of either kind.
            var numberOfDatabases = Enum.GetNames(typeof(CashServerDatabase)).Length;

            var (sqliteDbs, sqlceDbs) =
                sqlCeToSQLiteMigrator.EnumerateSqlCeAndSQLiteDatabases(Log);
            if (sqliteDbs.Count == 0 && sqlceDbs.Count == 0)
            {
                // первый запуск, база данных ещё не создана, ничего не нужно делать
                return;
            }

            // Accepted as complete: a single SQLite file ending in "entities.db", or exactly two
            // SQLite files with none ending in "entities.db".
            var allDbsFoundInStandardLocation = sqliteDbs.Count == 1 && sqliteDbs[0].EndsWith("entities.db")
                                                || sqliteDbs.Count == 2 && !sqliteDbs.Any(db => db.EndsWith("entities.db"));
            // Example: 1 SQLite file not named entities.db, plus fewer SqlCe files than the full
            // set, lands here and stops startup.
            if (sqliteDbs.Count < numberOfDatabases && sqlceDbs.Count < numberOfDatabases
                                                && !allDbsFoundInStandardLocation)
            {
                Log.Error($"There are {sqliteDbs.Count} SQLite databases:{Environment.NewLine}"
                    + string.Join(Environment.NewLine, sqliteDbs) + Environment.NewLine
                    + $"and {sqlceDbs.Count} SqlCe databases:{Environment.NewLine}"
                    + string.Join(Environment.NewLine, sqlceDbs) + Environment.NewLine
                    + "Looks like database storage is corrupted, cannot start front!");
                throw new BrarovoException(IxteMex.Localization.Resources.CommonUILocalResources.DatabaseStorageMayBeCorrupted);
            }

            // Example: one "entities.db" and no SqlCe files counts as fully migrated; the loop
            // below is empty and the method returns.
            if (sqliteDbs.Count == numberOfDatabases || allDbsFoundInStandardLocation && sqlceDbs.Count < numberOfDatabases)
            {
                // уже всё на SQLite, все SqlCe архивы удаляем
                foreach (var sqlCeArchiveToDelete in sqlceDbs)
                {
                    DatabaseManager.BackupDb(sqlCeArchiveToDelete, backupNameDateFormat);
                    File.Delete(sqlCeArchiveToDelete);
                    Log.Debug($"Database file '{sqlCeArchiveToDelete}' is deleted.");
                }
                return;
            }

            // перенос на SQLite
            foreach (var sqliteDbToBackupAndDelete in sqliteDbs)
            {
                // удаляем новые SQLite базы
                DatabaseManager.BackupAndDeleteCorruptedDbFile(sqliteDbToBackupAndDelete, Path.GetDirectoryName(sqliteDbToBackupAndDelete), Log);
            }

            // Each database is paired with the data-context type whose ITable<T> properties name
            // the tables to copy, and with a storage object that brings the SqlCe file up to date
            // and returns its path.
            var databasesMap = new Dictionary<CashServerDatabase, ValueTuple<Type, ISqlCeUpdatableStorage>>
            {
                { CashServerDatabase.Entities,       (typeof(EntitiesDataContext),                       new EntitiesStorage(HomePathHelper.EntitiesStoragePath, null, serializableConfigService)) },
                { CashServerDatabase.Events,   (typeof(EventsDataContext),                  new ServerEventsStorage(HomePathHelper.EventsStorageRootPath)) },
                { CashServerDatabase.Transactions,  (typeof(TransactionsDataContext),   new TransactionsStorage(HomePathHelper.EventsStorageRootPath)) }
            };

            foreach (var databaseInformation in databasesMap)
            {
                // Copying data from SQL CE database to SQLite
                string sqlCeDatabasePath;
                // The storage is disposed right after the update, before the migrator reads from
                // the file.
                using (databaseInformation.Value.Item2)
                {
                    sqlCeDatabasePath = databaseInformation.Value.Item2.CheckAndUpdateSqlCeStorage();
                }
                // The table types come from the data-context type's ITable<T> properties through
                // GetAllITableTypes.
                sqlCeToSQLiteMigrator.CopyDataFromSqlCeToSQLite(databaseInformation.Key, Log, databaseInformation.Value.Item1.GetAllITableTypes());

                // BackupDb reports zip failures without throwing, so the SqlCe file is deleted
                // whether or not the zip succeeded.
                if (File.Exists(sqlCeDatabasePath))
                {
                    DatabaseManager.BackupDb(sqlCeDatabasePath, backupNameDateFormat);
                    File.Delete(sqlCeDatabasePath);
                    Log.Debug($"Database file '{sqlCeDatabasePath}' is deleted.");
                }
            }
        }
    }
}
