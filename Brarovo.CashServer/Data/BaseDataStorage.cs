/*
 * Manages one SQLite database file for a derived storage class: it builds the file's path and
 * connection string, verifies or rebuilds the database, then holds an OS handle on the file while
 * the storage is in use. PrepareEnvironment sets the path and calls CheckAndUpdateStorage. That
 * method optionally repairs the database, creates the connection pool and optional daily log, and
 * ensures the folders exist. It then creates a missing file, or backs up and rebuilds one whose
 * version check fails, before the file is locked. A separate SqlCe pass points the same checks at
 * the older SqlCe file and then restores the SQLite path. Sync's write lock serializes folder
 * checks, backups and shrinking.
 */
using System;
using System.Data.Common;
using System.Data.SQLite;
using System.IO;
using System.Threading;
using log4net;
using Microsoft.Win32.SafeHandles;
using Brarovo.CashServer.LinqToDB;
using Brarovo.CashServer.Services;
using Brarovo.Data;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.DependencyInjection;
using Brarovo.Framework.Data;
using Brarovo.Framework.Windows;
using DbConnectionPool = Brarovo.CashServer.LinqToDB.DbConnectionPool<System.Data.SQLite.SQLiteConnection, System.Data.SQLite.SQLiteTransaction, System.Data.SQLite.SQLiteCommand>;

namespace Brarovo.CashServer.Data
{
    /// <summary>
    /// Data Storage Level component of Brarovo CashServer architecture
    /// </summary>
    /// <typeparam name="TDataContext">Type of database context</typeparam>
    public abstract class BaseDataStorage<TDataContext> : ISqlCeUpdatableStorage
        where TDataContext : VersionedDbDataContextBase
    {
        protected static readonly ILog Log = LogFactory.Instance.GetLogger(typeof (BaseDataStorage<TDataContext>));

        /// <summary>
        /// Recursion is needed because CheckStorageFolder holds the write lock while the rebuild
        /// path calls BackupDb, which takes the same write lock again on the same thread.
        /// </summary>
        protected readonly ReaderWriterLockSlim Sync = new ReaderWriterLockSlim(LockRecursionPolicy.SupportsRecursion);

        private const string DbExtension = ".db";
        /// <summary>
        /// Timestamp pattern handed to DatabaseManager.BackupDb with every backup; it includes
        /// tenths of a second through the trailing f.
        /// </summary>
        private const string OldFilesDateFormat = "dd.MM.yyyy.HH.mm.ss.f";

        private string connectionString;
        /// <summary>
        /// Non-null exactly while this instance holds its handle on the database file;
        /// RecreateDatabaseAndTryRestoreDatabaseData reads this to decide whether to release and
        /// retake the lock.
        /// </summary>
        private SafeFileHandle fileHandle;
        private bool disposed;

        /// <summary>
        /// Filled with the current day as dd_MM_yyyy, so each calendar day gets its own log file in
        /// the storage folder.
        /// </summary>
        private const string LogFile = "bd_{0}.log";
        protected StreamWriter DbLog;
        private string storageFolderPath;
        private DbConnectionPool connectionPool;

        /// <summary>
        /// Dbname Without ext
        /// </summary>
        protected abstract string DbName { get; }

        protected abstract string SubFolderName { get; }

        protected string DbFileName => DbName + DbExtension;

        protected string DatabaseFileFullPath { get; private set; }

        protected string RootFolderName { get; }

        protected abstract TDataContext GetDataContext(DbConnection connection, AccessMode mode);

        /// <summary>
        /// Busy_Timeout makes SQLite wait up to 5000 ms on a locked database before failing; WAL
        /// lets readers proceed alongside a writer.
        /// </summary>
        protected static string ConnectionStringFormat => "Data Source={0}; Version=3; Busy_Timeout=5000; Journal Mode=WAL;";

        protected static ISqlCeToSQLiteMigrator SqlCeToSQLiteMigrator => DiHelper.Container.Resolve<ISqlCeToSQLiteMigrator>();

        internal bool UseSqlCeDatabase { get; private set; }

        protected string StorageFolderPath
        {
            get
            {
                // Computed lazily on first use; RootFolderName is guaranteed non-null by the
                // constructor, so only SubFolderName can vary the result.
                if (string.IsNullOrEmpty(storageFolderPath))
                {
                    storageFolderPath = Path.Combine(RootFolderName, SubFolderName);
                }

                return storageFolderPath;
            }
        }

        #region Initialization

        protected BaseDataStorage(string rootFolderName)
        {
            if (rootFolderName == null)
                throw new ArgumentNullException(nameof(rootFolderName));

            RootFolderName = rootFolderName;
        }

        /// <summary>
        /// Order matters: the path must exist before the connection string, the checks may delete
        /// and recreate the file, and LockDbFile opens with FileMode.Open, so it must come last,
        /// after the file is known to exist.
        /// </summary>
        protected void PrepareEnvironment(bool verifyDatabase)
        {
            DatabaseFileFullPath = Path.Combine(StorageFolderPath, DbFileName);
            connectionString = string.Format(ConnectionStringFormat, DatabaseFileFullPath);
            CheckAndUpdateStorage(verifyDatabase);
            LockDbFile();
            Log.Debug("Db opened");
        }

        public string CheckAndUpdateSqlCeStorage()
        {
            return CheckAndUpdateStorage(false, true);
        }

        /// <summary>
        /// Returns the path of the database that was checked; in SqlCe mode that is the SqlCe file,
        /// even though the fields are switched back to the SQLite file before returning.
        /// </summary>
        internal string CheckAndUpdateStorage(bool verifyDatabase, bool useSqlCeDatabase = false)
        {
            if (useSqlCeDatabase)
            {
                // Swaps ".db" for the migrator's extension, e.g. a DbName of cash under the
                // storage folder becomes cash plus the SqlCe extension in the same folder.
                DatabaseFileFullPath = Path.ChangeExtension(Path.Combine(StorageFolderPath, DbFileName), SqlCeToSQLiteMigrator.FileExtensionSqlCe);
                connectionString = string.Format(SqlCeToSQLiteMigrator.ConnectionStringFormatSqlCe, DatabaseFileFullPath);
                Log.Debug($"Updating SqlCe database '{DatabaseFileFullPath}' before copy data to SQLite.");
                UseSqlCeDatabase = true;
            }
            else
            {
                // Relies on DatabaseFileFullPath having been set already, by PrepareEnvironment or
                // by the reset at the end of a SqlCe pass.
                Log.DebugFormat("Path to db: {0}", DatabaseFileFullPath);
                connectionString = string.Format(ConnectionStringFormat, DatabaseFileFullPath);
                if (verifyDatabase)
                {
                    DatabaseManager.VerifyAndRepairDatabase(connectionString, Log);
                }

                // The pool's factory goes through CreateConnectionForPool, so each pooled
                // connection is opened with whatever connectionString holds at that moment.
                connectionPool = new DbConnectionPool(GetType().Name, () => (SQLiteConnection) CreateConnectionForPool(), Log);
            }

            Log.DebugFormat("Connection string: {0}", connectionString);
            Log.Debug("Check and open db..");

            // Runs before CheckStorageFolder, so CreateLogStream creates the storage folder
            // itself.
            CreateLogStream();

            BeforeCheckStorageFolder();
            CheckStorageFolder();

            // Restores the SQLite path and clears the flag so later CreateConnection calls open
            // SQLite again rather than SqlCe.
            if (useSqlCeDatabase)
            {
                Log.Debug($"Finished updating SqlCe database '{DatabaseFileFullPath}' before copy data to SQLite.");
                DatabaseFileFullPath = Path.Combine(StorageFolderPath, DbFileName);
                connectionString = string.Format(ConnectionStringFormat, DatabaseFileFullPath);
                UseSqlCeDatabase = false;
                return Path.ChangeExtension(DatabaseFileFullPath, SqlCeToSQLiteMigrator.FileExtensionSqlCe);
            }

            return DatabaseFileFullPath;
        }

        #endregion

        #region Database Environment

        protected void ClosePooledConnections()
        {
            // The pool is null until CheckAndUpdateStorage has run in SQLite mode, hence the
            // null-conditional call.
            connectionPool?.CloseConnections();
        }

        private DbConnection CreateConnectionForPool()
        {
            return DatabaseManager.CreateConnection(connectionString, true);
        }

        /// <summary>
        /// The provider is chosen by UseSqlCeDatabase, which is true only during a SqlCe pass of
        /// CheckAndUpdateStorage.
        /// </summary>
        protected DbConnection CreateConnection(string databaseFileFullPath)
        {
            if (UseSqlCeDatabase)
            {
                Log.Info($"Creating DbConnection for SqlCe database {databaseFileFullPath}");
                return SqlCeToSQLiteMigrator.CreateSqlCeDatabaseConnection(databaseFileFullPath);
            }

            return DatabaseManager.CreateConnection(string.Format(ConnectionStringFormat, databaseFileFullPath), false);
        }

        protected DbConnectionPool.PooledDbConnection GetConnection()
        {
            // Requires a prior SQLite-mode CheckAndUpdateStorage; before that connectionPool is
            // null and this throws NullReferenceException.
            return connectionPool.GetConnection();
        }

        #endregion

        #region Internal

        /// <summary>
        /// Hook run just before the folders and database file are checked.
        /// </summary>
        protected virtual void BeforeCheckStorageFolder()
        {
        }

        private void CheckStorageFolder()
        {
            using (Sync.GetWriteLock())
            {
                Directory.CreateDirectory(RootFolderName);
                Directory.CreateDirectory(StorageFolderPath);

                if (!File.Exists(DatabaseFileFullPath))
                {
                    // Nothing exists yet to back up, so the rebuild is asked to skip the backup.
                    RecreateDatabaseAndTryRestoreDatabaseData(false);
                }
                else
                {
                    CheckDbVersion();
                }
            }
        }

        /// <summary>
        /// Check data base version and make enough actions.
        /// </summary>
        protected virtual void CheckDbVersion()
        {
            // The read-only context and its connection are disposed before any rebuild, so this
            // check leaves no handle open on the file that may then be deleted.
            using (var connection = CreateConnection(DatabaseFileFullPath))
            using (var dataContext = GetDataContext(connection, AccessMode.ReadOnly))
            {
                if (dataContext.IsDbUpToDate())
                {
                    AfterDbVersionChecked(dataContext);
                    return;
                }
            }

            // Reached only when the version check fails; the old file is backed up before it is
            // replaced.
            RecreateDatabaseAndTryRestoreDatabaseData(true);
        }

        protected virtual void AfterDbVersionChecked(TDataContext dataContext)
        {
        }

        /// <summary>
        /// Steps in order: optional backup, close pooled connections, release the file lock, delete
        /// the file, create a fresh schema, then retake the lock only if it had been held.
        /// </summary>
        protected virtual void RecreateDatabaseAndTryRestoreDatabaseData(bool backupOldDb)
        {
            Log.Debug("Started restoring DB");
            if (backupOldDb)
            {
                BackupDb();
            }

            // Open handles on the file would make the delete below fail, so pooled connections and
            // the lock handle are closed first.
            ClosePooledConnections();

            bool lockRestored = fileHandle != null;
            if (lockRestored)
            {
                UnlockDbFile();
            }

            if (File.Exists(DatabaseFileFullPath))
            {
                File.Delete(DatabaseFileFullPath);
            }

            using (var dataContext = GetDataContext(CreateConnection(DatabaseFileFullPath), AccessMode.ReadWrite))
            {
                Log.Debug("Creating clean DB");
                dataContext.RecreateDb();
                dataContext.LogDatabaseInformation();
            }

            if (lockRestored)
            {
                LockDbFile();
            }
        }

        #endregion

        /// <summary>
        /// The disposed flag makes repeated calls do nothing.
        /// </summary>
        public void Dispose()
        {
            if (disposed)
                return;

            DisposeCore();
            disposed = true;
        }

        protected virtual void DisposeCore()
        {
            // The pool is closed before the file handle is released, and DbLog is null-checked
            // because creating it may have been skipped or failed.
            connectionPool?.Dispose();
            Sync.Dispose();
            UnlockDbFile();

            if (DbLog != null)
            {
                DbLog.Close();
            }
        }

        private void CreateLogStream()
        {
            // The database log is written only when the CashServer config exists and enables it.
            if (ServiceFactory.Instance.Config.CashServerConfig == null ||
                !ServiceFactory.Instance.Config.CashServerConfig.EnableLogDB)
                return;

            try
            {
                var file = Path.Combine(StorageFolderPath, string.Format(LogFile, DateTime.Now.ToString("dd_MM_yyyy")));
                Directory.CreateDirectory(StorageFolderPath);
                // Creates the day's file if it is missing, otherwise opens the existing one for
                // writing.
                var stream = !File.Exists(file) ? File.Create(file) : File.OpenWrite(file);
                DbLog = new StreamWriter(stream) {AutoFlush = true};
            }
            catch (Exception e)
            {
                // A failure is only logged; DbLog stays null and the storage continues without it.
                Log.Warn("Can't create log", e);
            }
        }

        /// <summary>
        /// Creates a copy of database
        /// </summary>
        public void BackupDb(string databasePath = null)
        {
            using (Sync.GetWriteLock())
            {
                // Without an argument the current database file is backed up.
                DatabaseManager.BackupDb(databasePath ?? DatabaseFileFullPath, OldFilesDateFormat);
            }
        }

        /// <summary>
        /// Checks any SQLite file by path without an instance; the context gets its own lock and a
        /// StringWriter, so nothing it logs reaches the storage log.
        /// </summary>
        public static bool IsDbUpdated(string dbFileName)
        {
            using (var connection = DatabaseManager.CreateConnection(string.Format(ConnectionStringFormat, dbFileName), false))
            using (var logWriter = new StringWriter())
            {
                using (var dataContext = new VersionedDbDataContext(connection, new ReaderWriterLockSlim(), AccessMode.ReadOnly, logWriter))
                {
                    return dataContext.IsDbUpToDate();
                }
            }
        }

        private void LockDbFile()
        {
            // The handle must be released through UnlockDbFile before it can be taken again.
            if (fileHandle != null)
            {
                throw new InvalidOperationException("Previous lock not removed");
            }

            // Read access with FileShare.ReadWrite leaves other readers and writers free, but
            // without Delete sharing the file cannot be deleted while this handle is open;
            // FileMode.Open fails if the file is missing.
            fileHandle = WinApi.CreateFile(
                DatabaseFileFullPath, FileAccess.Read, FileShare.ReadWrite,
                IntPtr.Zero, FileMode.Open, (uint)WinApi.EFileAttributes.Overlapped, IntPtr.Zero);

            if (fileHandle.IsInvalid)
            {
                Log.ErrorFormat("Failed to open database file {0} with error: {1}",
                    DatabaseFileFullPath, WinApi.GetLastErrorMessage());
                throw new Exception("Can`t open database file");
            }
            Log.DebugFormat("Database file '{0}' successfully locked", DatabaseFileFullPath);
        }

        private void UnlockDbFile()
        {
            if (fileHandle == null)
            {
                return;
            }

            // Setting the field to null lets LockDbFile take the lock again later and makes a
            // second unlock a no-op.
            fileHandle.Dispose();
            fileHandle = null;
            Log.DebugFormat("Database file '{0}' successfully unlocked", DatabaseFileFullPath);
        }

        /// <summary>
        /// Возвращает базу данных к более компактному состоянию, если в процессе работы 
        /// с ней процесс разрастился сверх реального размера данных.
        /// </summary>
        protected void ShrinkDb()
        {
            using (Sync.GetWriteLock())
            {
                // Runs under the write lock so no backup or folder check overlaps the shrink.
                DatabaseManager.ShrinkDb(connectionString, Log, true);
            }
        }
    }
}
