// Stand-in for System.Data.SqlServerCe.SqlCeTransaction: a transaction of a SqlCeConnection.
using System.Data.Common;

namespace System.Data.SqlServerCe
{
    public sealed class SqlCeTransaction : DbTransaction
    {
        private readonly IsolationLevel isolationLevel;

        internal SqlCeTransaction(SqlCeConnection connection, DbTransaction inner, IsolationLevel isolationLevel)
        {
            Connection = connection;
            Inner = inner;
            this.isolationLevel = isolationLevel;
        }

        public new SqlCeConnection Connection { get; private set; }

        public override IsolationLevel IsolationLevel => isolationLevel;

        /// <summary>The SQLite transaction underneath.</summary>
        internal DbTransaction Inner { get; }

        protected override DbConnection DbConnection => Connection;

        public override void Commit()
        {
            Inner.Commit();
            Connection = null;
        }

        /// <summary>
        /// Commits; SQLite writes every commit to disk before it returns, so a deferred commit is
        /// flushed at once too.
        /// </summary>
        public void Commit(CommitMode mode) => Commit();

        public override void Rollback()
        {
            Inner.Rollback();
            Connection = null;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                Inner.Dispose();
                Connection = null;
            }

            base.Dispose(disposing);
        }
    }
}
