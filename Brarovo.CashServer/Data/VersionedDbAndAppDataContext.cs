/*
 * A versioned data context whose schema version is kept in the DBAndAppVersion table. A freshly
 * created database is seeded with one row holding DBVersion.CurrentVersion. Later checks compare
 * that single row's Id against the current version.
 */
using System;
using System.Data.Common;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using System.Threading;
using Brarovo.CashServer.Data.Entities;
using Brarovo.CashServer.LinqToDB;
using Brarovo.CashServer.LinqToDB.AdoNetHelpers;
using Brarovo.Framework.Common;
using LinqToDB;
using LinqToDB.Data;
using log4net;

namespace Brarovo.CashServer.Data
{
    public class VersionedDbAndAppDataContext : VersionedDbDataContextBase
    {
        protected internal VersionedDbAndAppDataContext(DbConnection connection, DbTransaction transaction, ReaderWriterLockSlim syncObject, AccessMode mode, TextWriter logStream) :
            base(connection, transaction, syncObject, mode, logStream)
        { }

        protected internal VersionedDbAndAppDataContext(DbConnection connection, ReaderWriterLockSlim syncObject, AccessMode mode, TextWriter logStream) :
            base(connection, syncObject, mode, logStream)
        { }

        protected VersionedDbAndAppDataContext(DbConnectionPool<SQLiteConnection, SQLiteTransaction, SQLiteCommand>.PooledDbConnection pooledDbConnection, ReaderWriterLockSlim syncObject, AccessMode mode, TextWriter logStream) :
            base(pooledDbConnection, syncObject, mode, logStream)
        { }

        public ITable<DBAndAppVersion> DbAndAppVersion => this.GetTable<DBAndAppVersion>();

        protected override void InitializeDatabase()
        {
            // Called by RecreateDb after the schema is created. This row is what IsDbUpToDateImpl
            // and GetDbVersionId later read.
            this.Insert(new DBAndAppVersion(DBVersion.CurrentVersion));
        }

        /// <summary>
        /// Reads through the raw Connection rather than the mapped table. Single throws
        /// InvalidOperationException when there are zero rows or several, and IsDbUpToDate turns
        /// that into false, which triggers recreation.
        /// </summary>
        protected override bool IsDbUpToDateImpl() => DBAndAppVersionHelpers.ReadAll(Connection).Single().Id == DBVersion.CurrentVersion;

        protected override Guid GetDbVersionId() => this.DbAndAppVersion.Single().Id;
    }
}
