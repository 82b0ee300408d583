/*
 * Manages the server events database, stored as "events" under the ServerEvents subfolder. Writes
 * go through Save, which holds the write lock and wraps one transaction that commits or rolls
 * back. Reads go through Read under the read lock. CheckDbVersion recreates the database when its
 * schema is outdated or cannot be checked. DeleteObjectsByCase clears a session's events inside
 * Save and then shrinks the database.
 */
using System;
using System.Data.Common;
using System.Data.SQLite;
using JetBrains.Annotations;
using Brarovo.CashServer.Data;
using Brarovo.CashServer.LinqToDB;
using Brarovo.CashServer.Services;
using Brarovo.Common;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.XmlSerialization.DeserializationContexts;
using DataExtensions = LinqToDB.DataExtensions;
using LinqExtensions = LinqToDB.LinqExtensions;

namespace Brarovo.CashServer.Data.Entities.Events.Server
{
	internal sealed class ServerEventsStorage : BaseDataStorage<EventsDataContext>
	{
		/// <summary>
		/// Unlike the public constructor, this one does not call PrepareEnvironment.
		/// </summary>
		internal ServerEventsStorage(String storageRootPath) : base(storageRootPath)
		{
		}

		/// <summary>Инициализирует новый экземпляр класса <see cref="ServerEventsStorage"/>.</summary>
		/// <param name="storageRootPath">Путь хранилища событий.</param>
		public ServerEventsStorage(string storageRootPath, bool verifyDatabase) : base(storageRootPath)
		{
			this.PrepareEnvironment(verifyDatabase);
		}

		/// <summary>Название подпапки.</summary>
		protected override String SubFolderName
		{
			get { return "ServerEvents"; }
		}

		/// <summary>Имя базы данных.</summary>
		protected override String DbName
		{
			get { return "events"; }
		}

		/// <summary>Проверяет версии базы данных.</summary>
		protected override void CheckDbVersion()
		{
			Boolean hasData;
			// An up-to-date database is left alone; otherwise, whether it holds any entity decides
			// whether recreation tries to restore data.
			try
			{
				using (var connection = CreateConnection(DatabaseFileFullPath))
				using (var dataContext = GetDataContext(connection, AccessMode.ReadOnly))
				{
					if (dataContext.IsDbUpToDate())
						return;
				
					hasData = dataContext.HasAnyEntityInDatabase();
				}
			}
			catch (Exception exception)
			{
				// If opening or inspecting the database fails, data is assumed present, so
				// recreation still attempts a restore.
				Log.Warn(String.Empty, exception);
				RecreateDatabaseAndTryRestoreDatabaseData(true);
				return;
			}
			RecreateDatabaseAndTryRestoreDatabaseData(hasData);
		}

		/// <summary>Получает контекст данных.</summary>
		protected override EventsDataContext GetDataContext(DbConnection connection, AccessMode mode)
		{
			if (connection == null)
				throw new ArgumentNullException("connection");

			return new EventsDataContext(connection, Sync, mode, DbLog);
		}
		/// <summary>
		/// Удаляет события по сессии.
		/// </summary>
		/// <param name="sessionId">Id сессии.</param>
		public void DeleteObjectsByCase(Guid sessionId)
		{
			Log.Debug("Wait to delete");
			Log.DebugFormat("Before deleting objects from session {0}", sessionId);
			Save(transaction =>
			{
				Log.DebugFormat("Deleting events from session {0}", sessionId);
				using (var dbManager = new CashServerDbManager(transaction))
				{
					// With this licensed module active, payment events are deleted by age across
					// all sessions, using a threshold from SubstractDays with the configured
					// number of days to keep closed orders and payment events; otherwise only this
					// session's payment events are deleted.
					if (ServiceFactory.Instance.License.IsBulgarianModuleActive(21071101))
					{
						var thresholdDate = DateTime.Now.SubstractDays(ServiceFactory.Instance.Config.CashServerConfig.DaysToSaveClosedOrdersAndPaymentEventsInFrontDb);
						LinqExtensions.Delete(
							DataExtensions.GetTable<OrderPaymentEvent>(dbManager),
							paymentEvent => paymentEvent.Date < thresholdDate);
					}
					else
					{
						LinqExtensions.Delete(
							DataExtensions.GetTable<OrderPaymentEvent>(dbManager),
							paymentEvent => paymentEvent.SessionId == sessionId);
					}

					// Sale, close-session and pay-in/out events are deleted by session id whatever
					// the license state.
					LinqExtensions.Delete(
						DataExtensions.GetTable<ItemSaleEvent>(dbManager),
						saleEvent => saleEvent.SessionId == sessionId);
					LinqExtensions.Delete(
						DataExtensions.GetTable<CloseSessionEvent>(dbManager),
						closeSessionEvent => closeSessionEvent.SessionId == sessionId);
					LinqExtensions.Delete(
						DataExtensions.GetTable<PayInOutEvent>(dbManager),
						payInOutEvent => payInOutEvent.SessionId == sessionId);
				}

				Log.DebugFormat("Finished deleting events from session {0}", sessionId);
			});
			// Runs after Save returns, so the shrink happens after the commit and outside the
			// write lock.
			ShrinkDb();
		}

		/// <summary>
		/// Выполняет действие, требующее записи в БД.
		/// </summary>
		/// <param name="action">Действие, выполняемое в транзакции для записи.</param>
		public void Save([NotNull] Action<DbTransaction> action)
		{
			// The write lock is taken before the connection and released after it, so Save callers
			// are serialized through Sync; any exception from action rolls back the transaction
			// and is rethrown.
			using (Sync.GetWriteLock())
			using (var connection = GetConnection())
			using (var transaction = connection.BeginTransaction())
			{
				try
				{
					action.Invoke(transaction);
					transaction.Commit();
				}
				catch (Exception)
				{
					transaction.Rollback();
					throw;
				}
			}
		}

		/// <summary>
		/// Получает данные из БД.
		/// Не использовать для редактирования объектов!
		/// </summary>
		public TResult Read<TResult>([NotNull] Func<CashServerDbManager, TResult> func)
		{
			// No transaction is begun here. func receives a CashServerDbManager over the
			// connection with a deserialization context from the entities manager. The manager and
			// connection are disposed right after func returns, so func must return materialized
			// results rather than deferred queries.
			using (Sync.GetReadLock())
			using (var connection = GetConnection())
			using (var transaction = new CashServerDbManager(
										 connection.GetDbConnection(),
										 new DeserializationContext(ServiceFactory.Instance.EntitiesManager, false, false)))
			{
				return func(transaction);
			}
		}
	}
}
