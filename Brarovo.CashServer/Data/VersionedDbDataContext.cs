using System;
using System.Data.Common;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using System.Threading;
using Brarovo.CashServer.LinqToDB;
using Brarovo.CashServer.LinqToDB.AdoNetHelpers;
using LinqToDB;
using LinqToDB.Data;

namespace Brarovo.CashServer.Data
{
    /// <summary>
    /// Data context whose schema version is kept as a single row in the DBVersion table.
    /// </summary>
    public class VersionedDbDataContext : VersionedDbDataContextBase
    {
        public VersionedDbDataContext(DbConnection connection, ReaderWriterLockSlim syncObject, AccessMode mode, TextWriter logStream) :
            base(connection, syncObject, mode, logStream)
        { }

        public VersionedDbDataContext(DbTransaction transaction, ReaderWriterLockSlim syncObject, AccessMode mode, TextWriter logStream) :
            base(transaction.Connection, transaction, syncObject, mode, logStream)
        { }

        public VersionedDbDataContext(DbConnectionPool<SQLiteConnection, SQLiteTransaction, SQLiteCommand>.PooledDbConnection pooledDbConnection, ReaderWriterLockSlim syncObject, AccessMode mode, TextWriter logStream) :
            base(pooledDbConnection, syncObject, mode, logStream)
        { }

        public ITable<DBVersion> DbVersion => this.GetTable<DBVersion>();

        protected override void InitializeDatabase()
        {
            this.Insert(new DBVersion(DBVersion.CurrentVersion));
        }

        protected override bool IsDbUpToDateImpl() => DBVersionHelpers.ReadAll(Connection).Single().Id == DBVersion.CurrentVersion;

        protected override Guid GetDbVersionId() => this.DbVersion.Single().Id;
    }
}
