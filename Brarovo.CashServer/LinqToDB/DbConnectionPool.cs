using System;
using System.Data;
using System.Collections.Generic;
using System.Threading;
using log4net;
using Brarovo.Framework.Common;

namespace Brarovo.CashServer.LinqToDB
{
	/// <summary>
	/// Пул объектов IDbConnections
	/// </summary>
	/// <typeparam name="TConnection">Тип IDbConnection</typeparam>
	/// <typeparam name="TTransaction">Тип IDbTransaction</typeparam>
	/// <typeparam name="TCommand">Тип IDbCommand</typeparam>
	public sealed class DbConnectionPool<TConnection, TTransaction, TCommand> : IDisposable
		where TConnection : IDbConnection
		where TTransaction : IDbTransaction
		where TCommand : IDbCommand
	{
		private readonly string poolName;
		private readonly Func<TConnection> factory;
		private readonly ILog log;

		private readonly Stack<TConnection> underlyingConnections = new Stack<TConnection>();

		private int connectionsCount;

		/// <summary>
		/// Конструктор пула
		/// </summary>
		/// <param name="poolName">Имя пула</param>
		/// <param name="factory">Фабрика создания объекта IDbConnections</param>
		/// <param name="log">Лог</param>
		public DbConnectionPool(string poolName, Func<TConnection> factory, ILog log)
		{
			if (poolName == null)
			{
				throw new ArgumentNullException("poolName");
			}
			if (factory == null)
			{
				throw new ArgumentNullException("factory");
			}

			this.poolName = poolName;
			this.factory = factory;
			this.log = log;
		}

		/// <execution_context>Any</execution_context>
		public void Dispose()
		{
			// Only connections currently in the stack are disposed; those still handed out are
			// untouched.
			lock (this.underlyingConnections)
			{
				this.underlyingConnections.DisposeItems();
			}
		}

		/// <summary>
		/// Получение объекта IDbConnection
		/// </summary>
		/// <returns>Объект <see cref="PooledDbConnection"/></returns>
		/// <execution_context>Any</execution_context>
		public PooledDbConnection GetConnection()
		{
			return new PooledDbConnection(this.AcquireConnectionFromPool(), this.ReleaseConnectionToPool);
		}

		/// <summary>
		/// Закрывает все соединения, ранее взятые из пула.
		/// </summary>
		/// <execution_context>Any</execution_context>
		public void CloseConnections()
		{
			lock (this.underlyingConnections)
			{
				while (this.underlyingConnections.Count > 0)
				{
					this.underlyingConnections.Pop().Close();
				}
				// The counter is reset even if connections are still handed out, so later log
				// numbers restart from there.
				this.connectionsCount = 0;
			}
		}

		/// <summary>
		/// Забирает объект IDbConnection из пула или создает новый
		/// </summary>
		/// <returns>Объект IDbConnection</returns>
		private TConnection AcquireConnectionFromPool()
		{
			// The lock covers only the stack; the factory runs outside it so slow connection
			// creation does not block releases.
			lock (this.underlyingConnections)
			{
				if (this.underlyingConnections.Count > 0)
				{
					return this.underlyingConnections.Pop();
				}
			}

			// The counter counts connections created, not the pool size; it is never decremented
			// on release.
			this.log.DebugFormat("{0}: {1} pooled database connections.", this.poolName, Interlocked.Increment(ref this.connectionsCount));

			return this.factory();
		}

		/// <summary>
		/// Возвращает объект IDbConnection в пул
		/// </summary>
		private void ReleaseConnectionToPool(TConnection connection)
		{
			if (connection == null)
			{
				throw new ArgumentNullException("connection");
			}

			// Closed connections are disposed, not pooled, so the pool only ever hands out open ones.
			if (connection.State != ConnectionState.Open)
			{
				connection.Dispose();
				return;
			}

			lock (this.underlyingConnections)
			{
				this.underlyingConnections.Push(connection);
			}
		}

		/// <summary>
		/// Обертка для объектов IDbConnection
		/// </summary>
		public sealed class PooledDbConnection : IDisposable
		{
			private readonly Action<TConnection> releaseConnectionToPool;
			private readonly TConnection underlyingConnection;

			private bool disposed;

			/// <summary>
			/// Конструктор обертки
			/// </summary>
			public PooledDbConnection(TConnection underlyingConnection, Action<TConnection> releaseConnectionToPool)
			{
				this.underlyingConnection = underlyingConnection;
				this.releaseConnectionToPool = releaseConnectionToPool;
			}

			/// <summary>
			/// Начало транзакции
			/// </summary>
			/// <returns>Транзакция <typeparamref name="TTransaction"/></returns>
			public TTransaction BeginTransaction()
			{
				this.CheckDisposed();

				return (TTransaction)underlyingConnection.BeginTransaction();
			}

			/// <summary>
			/// Создание команды
			/// </summary>
			/// <returns>Команда <typeparamref name="TCommand"/></returns>
			public TCommand CreateCommand()
			{
				this.CheckDisposed();

				return (TCommand)underlyingConnection.CreateCommand();
			}

			/// <summary>
			/// Получение соединения
			/// </summary>
			/// <returns><typeparamref name="TConnection"/></returns>
			public TConnection GetDbConnection()
			{
				this.CheckDisposed();

				return this.underlyingConnection;
			}

			/// <summary>
			/// Освобождение ресурсов
			/// </summary>
			public void Dispose()
			{
				if (this.disposed)
				{
					return;
				}

				// The connection goes back to the pool rather than being closed; a throw here
				// leaves disposed false, so Dispose can be retried.
				this.releaseConnectionToPool(this.underlyingConnection);
				this.disposed = true;
			}

			/// <summary>
			/// Проверка освобождения
			/// </summary>
			private void CheckDisposed()
			{
				if (this.disposed)
				{
					throw new ObjectDisposedException("PooledDbConnection");
				}
			}
		}
	}
}
