/*
 * Keeps idle database connections on a stack and hands them out wrapped in PooledDbConnection.
 * GetConnection pops an idle connection or, when none is left, calls the factory outside the lock.
 * Disposing the wrapper hands the connection back: open connections return to the stack, anything
 * else is disposed. The stack serves as the lock for every access to it.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Threading;
using log4net;
using Brarovo.Framework.Common;

namespace Brarovo.CashServer.BLToolkit
{
    public sealed class DbConnectionPool<TConnection, TTransaction, TCommand> : IDisposable
        where TConnection : DbConnection
        where TTransaction : DbTransaction
        where TCommand : DbCommand
    {
        #region Fields

        private readonly string poolName;
        /// <summary>
        /// Last in, first out, so the most recently returned connection is reused first.
        /// </summary>
        private readonly Stack<TConnection> underlyingConnections = new Stack<TConnection>();
        private readonly Func<TConnection> factory;
        private readonly ILog log;
        /// <summary>
        /// Counts the connections created by the factory for the debug log; CloseConnections sets
        /// it back to zero.
        /// </summary>
        private int connectionsCount;

        #endregion

        #region .ctor

        public DbConnectionPool(string poolName, Func<TConnection> factory, ILog log)
        {
            if (poolName == null)
                throw new ArgumentNullException(nameof(poolName));
            if (factory == null)
                throw new ArgumentNullException(nameof(factory));

            this.poolName = poolName;
            this.factory = factory;
            this.log = log;
        }

        #endregion

        #region Public methods

        public void Dispose()
        {
            lock (underlyingConnections)
            {
                // Disposes only the idle connections; connections still held through wrappers are
                // not on the stack.
                underlyingConnections.DisposeItems();
            }
        }

        public PooledDbConnection GetConnection()
        {
            return new PooledDbConnection(AcquireConnectionFromPool(), ReleaseConnectionToPool);
        }

        /// <summary>
        /// Closes every idle connection and empties the stack. Connections checked out at that
        /// moment return to the pool later when their wrappers are disposed.
        /// </summary>
        public void CloseConnections()
        {
            lock (underlyingConnections)
            {
                while (underlyingConnections.Count > 0)
                    underlyingConnections.Pop().Close();
                connectionsCount = 0;
            }
        }

        #endregion

        #region Private methods

        private TConnection AcquireConnectionFromPool()
        {
            lock (underlyingConnections)
            {
                if (underlyingConnections.Count > 0)
                {
                    return underlyingConnections.Pop();
                }
            }

            // Reached only when the stack was empty. Interlocked.Increment makes the logged count
            // correct even though this runs outside the lock.
            log.DebugFormat("{0}: {1} pooled database connections.", poolName, Interlocked.Increment(ref connectionsCount));
            return factory();
        }

        private void ReleaseConnectionToPool(TConnection connection)
        {
            if (connection == null)
                throw new ArgumentNullException(nameof(connection));
            // A connection that is closed or broken is disposed instead of pooled, so
            // GetConnection only hands out connections that were open when they were returned.
            if (connection.State != ConnectionState.Open)
            {
                connection.Dispose();
                return;
            }

            lock (underlyingConnections)
            {
                underlyingConnections.Push(connection);
            }
        }

        #endregion

        #region Nested types

        #region PooledDbConnection

        /// <summary>
        /// Single-use handle: after Dispose, BeginTransaction, CreateCommand and the implicit
        /// conversion all throw ObjectDisposedException.
        /// </summary>
        public sealed class PooledDbConnection : IDisposable
        {
            private readonly TConnection underlyingConnection;
            private readonly Action<TConnection> releaseConnectionToPool;

            private bool disposed;

            public PooledDbConnection(TConnection underlyingConnection, Action<TConnection> releaseConnectionToPool)
            {
                this.underlyingConnection = underlyingConnection;
                this.releaseConnectionToPool = releaseConnectionToPool;
            }

            public TTransaction BeginTransaction()
            {
                CheckDisposed();
                // The casts assume the factory's connection type produces TTransaction and
                // TCommand; otherwise they throw InvalidCastException.
                return (TTransaction)underlyingConnection.BeginTransaction();
            }

            public TCommand CreateCommand()
            {
                CheckDisposed();
                return (TCommand)underlyingConnection.CreateCommand();
            }

            /// <summary>
            /// Lets the wrapper be passed where TConnection is expected without exposing the
            /// connection after disposal.
            /// </summary>
            public static implicit operator TConnection(PooledDbConnection pooledConnection)
            {
                pooledConnection.CheckDisposed();
                return pooledConnection.underlyingConnection;
            }

            public void Dispose()
            {
                // Repeat calls do nothing, so the connection is returned to the pool at most once.
                if (disposed)
                    return;

                releaseConnectionToPool(underlyingConnection);
                disposed = true;
            }

            private void CheckDisposed()
            {
                if (disposed)
                    throw new ObjectDisposedException(nameof(PooledDbConnection));
            }
        }

        #endregion

        #endregion

    }
}
