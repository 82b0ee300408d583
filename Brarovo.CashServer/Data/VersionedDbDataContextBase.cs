/*
 * A LinqToDB DataConnection that holds a shared ReaderWriterLockSlim for its whole lifetime. It
 * takes a read lock in ReadOnly mode or a write lock in ReadWrite mode as the last constructor
 * step, and releases the lock when disposed through IDisposable. Subclasses supply how the
 * database is seeded, how its version is read and whether it is current. The base turns
 * version-check failures into false and can recreate the database file. When database logging is
 * enabled, trace output goes to the supplied TextWriter.
 */
using System;
using System.Data.Common;
using System.Data.SQLite;
using System.IO;
using System.Text;
using System.Threading;
using Brarovo.CashServer.LinqToDB;
using Brarovo.Framework.Common;
using LinqToDB;
using LinqToDB.Data;
using log4net;

namespace Brarovo.CashServer.Data
{
    public abstract class VersionedDbDataContextBase : DataConnection, IDisposable
    {
        protected readonly ILog Logger;
        protected readonly TextWriter Log;

        private readonly ReaderWriterLockSlim syncObject;
        private readonly AccessMode mode;
        protected readonly string databaseFilePath;

        /// <summary>
        /// Set only by the pooled constructor. When present, it is disposed together with this
        /// context.
        /// </summary>
        private readonly DbConnectionPool<SQLiteConnection, SQLiteTransaction, SQLiteCommand>.PooledDbConnection pooledDbConnection;

        protected internal VersionedDbDataContextBase(DbConnection connection, DbTransaction transaction, ReaderWriterLockSlim syncObject, AccessMode mode, TextWriter logStream) :
            base(DatabaseManager.GetDataProvider(connection), transaction, CashServerMappingSchema.Instance)
        {
            this.mode = mode;
            this.syncObject = syncObject;
            Log = logStream;
            InitDbLogWriter();
            databaseFilePath = connection.GetDatabaseFilePath();
            Logger = LogFactory.Instance.GetLogger(GetType());
            // The lock is taken after everything else has been initialised, so if an earlier step
            // throws, no lock is left held.
            Lock();
        }

        protected internal VersionedDbDataContextBase(DbConnection connection, ReaderWriterLockSlim syncObject, AccessMode mode, TextWriter logStream) :
            base(DatabaseManager.GetDataProvider(connection), connection, CashServerMappingSchema.Instance)
        {
            this.mode = mode;
            this.syncObject = syncObject;
            Log = logStream;
            InitDbLogWriter();
            databaseFilePath = connection.GetDatabaseFilePath();
            Logger = LogFactory.Instance.GetLogger(GetType());
            Lock();
        }

        /// <summary>
        /// Chains to the connection constructor, so the lock is already held when the pooled
        /// connection is stored.
        /// </summary>
        protected VersionedDbDataContextBase(DbConnectionPool<SQLiteConnection, SQLiteTransaction, SQLiteCommand>.PooledDbConnection pooledDbConnection, ReaderWriterLockSlim syncObject, AccessMode mode, TextWriter logStream) :
            this(pooledDbConnection.GetDbConnection(), syncObject, mode, logStream)
        {
            if (pooledDbConnection == null) throw new ArgumentNullException(nameof(pooledDbConnection));

            this.pooledDbConnection = pooledDbConnection;
        }

        private void InitDbLogWriter()
        {
            if (DatabaseManager.WriteDbLog)
            {
                // The trace switch is raised from Off so that LinqToDB emits trace lines at all.
                // Any level other than Off is left as it was.
                if (TraceSwitch.Level == System.Diagnostics.TraceLevel.Off)
                {
                    TurnTraceSwitchOn();
                }
                WriteTraceLineConnection = WriteLogLine;
            }
        }

        /// <summary>
        /// Writes a line with a bracketed timestamp to the millisecond, the upper-cased level and
        /// the message. displayName is ignored, and nothing is written when no TextWriter was
        /// given.
        /// </summary>
        private void WriteLogLine(string message, string displayName, System.Diagnostics.TraceLevel traceLevel)
        {
            if (Log != null)
            {
                Log.WriteLine(string.Format("[{0:yyyy-MM-dd HH:mm:ss,fff}] {1} {2}", DateTime.Now, traceLevel.ToString().ToUpper(), message));
            }
        }

        /// <summary>
        /// Explicit implementation, so it runs for using blocks and IDisposable casts. A direct
        /// call to the public Dispose inherited from DataConnection goes to the base method and
        /// skips both the pool release and Unlock.
        /// </summary>
        void IDisposable.Dispose()
        {
            base.Dispose();
            if (pooledDbConnection != null)
                pooledDbConnection.Dispose();

            // ReaderWriterLockSlim is thread-affine, so the context must be disposed on the thread
            // that created it.
            Unlock();
        }

        /// <summary>
        /// Creates the database at the connection's file path, then seeds it through the subclass.
        /// This order matters because seeding needs the schema.
        /// </summary>
        public void RecreateDb()
        {
            this.CreateDatabase(databaseFilePath);
            InitializeDatabase();
        }

        /// <summary>
        /// Only DbException and InvalidOperationException are logged and reported as not up to
        /// date. Any other exception propagates.
        /// </summary>
        public virtual bool IsDbUpToDate()
        {
            try
            {
                return IsDbUpToDateImpl();
            }
            catch (DbException e)
            {
                Logger.Error(string.Empty, e);
                return false;
            }
            catch (InvalidOperationException e)
            {
                Logger.Error(string.Empty, e);
                return false;
            }
        }

        /// <summary>
        /// Diagnostic only. Any failure, including a version read that throws, is logged and never
        /// rethrown.
        /// </summary>
        public void LogDatabaseInformation()
        {
            try
            {
                var fileInfo = new FileInfo(Connection.GetDatabaseFilePath());

                var logMessageBuilder = new StringBuilder()
                    .AppendLine("Information about database file: " + fileInfo.FullName)
                    .AppendLine(string.Format("DBVersion: '{0}'", GetDbVersionId()))
                    .AppendLine(string.Format("File size: {0} bytes", fileInfo.Length))
                    .AppendLine(string.Format("Creation time: {0:yyyy-MM-dd HH:mm:ss}", fileInfo.CreationTime))
                    .AppendLine(string.Format("Last access time: {0:yyyy-MM-dd HH:mm:ss}", fileInfo.LastAccessTime))
                    .AppendLine(string.Format("Last write time: {0:yyyy-MM-dd HH:mm:ss}", fileInfo.LastWriteTime));

                Logger.Debug(logMessageBuilder);
            }
            catch (Exception e)
            {
                Logger.Error(e);
            }
        }

        /// <summary>
        /// Mode selects a shared read lock or an exclusive write lock. A ReadWrite context blocks
        /// until all other contexts on the same lock are disposed. An undefined mode throws before
        /// any lock is taken.
        /// </summary>
        private void Lock()
        {
            switch (mode)
            {
                case AccessMode.ReadOnly: syncObject.EnterReadLock(); break;
                case AccessMode.ReadWrite: syncObject.EnterWriteLock(); break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// Must mirror Lock exactly, because exiting a lock mode that was never entered makes
        /// ReaderWriterLockSlim throw.
        /// </summary>
        private void Unlock()
        {
            switch (mode)
            {
                case AccessMode.ReadOnly: syncObject.ExitReadLock(); break;
                case AccessMode.ReadWrite: syncObject.ExitWriteLock(); break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// Seeds a newly created database, for example with its version row.
        /// </summary>
        protected abstract void InitializeDatabase();

        /// <summary>
        /// May throw, since IsDbUpToDate maps DbException and InvalidOperationException to false.
        /// </summary>
        protected abstract bool IsDbUpToDateImpl();

        protected abstract Guid GetDbVersionId();
    }
}
