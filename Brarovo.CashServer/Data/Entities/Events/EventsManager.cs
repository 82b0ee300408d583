/*
 * Stores and queries server-side cash events (order payments, item sales, pay-ins/outs and session
 * closings) through one ServerEventsStorage, which Init creates. Each Save overload gives one
 * callback to the storage's Save. That callback receives a transaction that every helper call
 * inside it shares, so a payment and its sales, or a session close with its payment and sales, are
 * written together. Select methods run LINQ queries inside the storage's Read callback and return
 * either lists or a single entity. Init must run before saving, selecting or deleting, or
 * CheckInited throws; Dispose releases the storage.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using LinqToDB;
using Brarovo.CashServer.Data.Entities.Events.Server;
using Brarovo.CashServer.LinqToDB;
using Brarovo.CashServer.LinqToDB.AdoNetHelpers;
using Brarovo.CashServer.Services.Data;
using Brarovo.Framework.Common;
using IxteMex.Common.Core;

namespace Brarovo.CashServer.Data.Entities.Events
{
	internal sealed class EventsManager : IEventsManager
	{
		/// <summary>
		/// Built by Init and released by Dispose; it is null before the first Init and after
		/// Dispose.
		/// </summary>
		private Server.ServerEventsStorage serverEventsStorage;
		private bool inited;

		/// <summary>
		/// Guard at the start of the save, select and delete methods; inited becomes true only
		/// after Init has built the storage.
		/// </summary>
		void CheckInited()
		{
			if (!inited)
			{
				throw new BrarovoException("Events manager not initialized.");
			}
		}

		#region IEventsManager implementation

		public void Init(bool verifyDatabase)
		{
			// Calling Init a second time disposes the current storage first, then reopens it with
			// the new verifyDatabase setting.
			if (inited)
			{
				//Повторная инициализация
				this.Dispose();
			}

			serverEventsStorage = new Server.ServerEventsStorage(HomePathHelper.EventsStorageRootPath, verifyDatabase);
			inited = true;
		}

		#region Save and update events

		public void Save(OrderPaymentEvent paymentEvent, IReadOnlyCollection<ItemSaleEvent> saleEvents)
		{
			CheckInited();
			serverEventsStorage.Save(transaction =>
				{
					OrderPaymentEventHelpers.UpdateOrInsert(
						paymentEvent,
						transaction);
					ItemSaleEventHelpers.UpdateOrInsert(
						saleEvents,
						transaction);
				});
		}

		/// <summary>
		/// The interface arguments are converted to their concrete entity types before saving. `as`
		/// gives null for an object of another type, and Cast throws InvalidCastException at the
		/// first sale event that is not an ItemSaleEvent. Both happen before CheckInited runs.
		/// </summary>
		public void Save(ICloseSessionEvent closeSessionEvent, IOrderPaymentEvent paymentEvent, IReadOnlyCollection<IItemSaleEvent> saleEvents)
		{
			var closeSessionEventToSave = closeSessionEvent as CloseSessionEvent;
			var paymentEventToSave = paymentEvent as OrderPaymentEvent;
			var saleEventsToSave = saleEvents.Cast<ItemSaleEvent>().ToList();

			CheckInited();
			// The session close, the payment and the sales are written in this order, all within
			// the one transaction passed to the callback.
			serverEventsStorage.Save(transaction =>
				{
					CloseSessionEventHelpers.UpdateOrInsert(
						closeSessionEventToSave,
						transaction);
					OrderPaymentEventHelpers.UpdateOrInsert(
						paymentEventToSave,
						transaction);
					ItemSaleEventHelpers.UpdateOrInsert(
						saleEventsToSave,
						transaction);
				});
		}

		public void Save(IReadOnlyCollection<IOrderPaymentEvent> paymentEvents)
		{
			var paymentEventsToSave = paymentEvents.Cast<OrderPaymentEvent>().ToList();

			CheckInited();
			serverEventsStorage.Save(transaction => 
				OrderPaymentEventHelpers.UpdateOrInsert(
					paymentEventsToSave,
					transaction));
		}

		public void Save(IPayInOutEvent payInOutEvent)
		{
			var payInOutEventToSave = payInOutEvent as PayInOutEvent;

			CheckInited();
			serverEventsStorage.Save(transaction =>
				PayInOutEventHelpers.UpdateOrInsert(
					payInOutEventToSave,
					transaction));
		}

		public void Save(ICloseSessionEvent closeSessionEvent)
		{
			var closeSessionEventToSave = closeSessionEvent as CloseSessionEvent;

			CheckInited();
			serverEventsStorage.Save(transaction =>
				CloseSessionEventHelpers.UpdateOrInsert(
					closeSessionEventToSave,
					transaction));
		}

		#endregion

		#region Select events from database

		/// <summary>
		/// ToList runs the query inside the Read callback, so the caller gets a finished list
		/// rather than a deferred query.
		/// </summary>
		public IReadOnlyList<T> SelectServerEvents<T>(Expression<Func<T, bool>> condition)
			where T : BrarovoEvent
		{
			if (condition == null)
			{
				throw new ArgumentNullException(nameof(condition));
			}

			CheckInited();
			return serverEventsStorage.Read(db =>
				db.GetTable<T>().Where(condition).ToList());
		}

		public IReadOnlyList<IOrderPaymentEvent> SelectOrderPaymentEvents(Expression<Func<IOrderPaymentEvent, bool>> condition)
		{
			if (condition == null)
			{
				throw new ArgumentNullException(nameof(condition));
			}

			CheckInited();
			// The table is cast to the interface before Where so that a condition written against
			// IOrderPaymentEvent can be applied to the OrderPaymentEvent table.
			return serverEventsStorage.Read(db =>
				db.GetTable<OrderPaymentEvent>().Cast<IOrderPaymentEvent>().Where(condition).ToList());
		}

		public IReadOnlyList<ICloseSessionEvent> SelectCloseSessionEvents(Expression<Func<ICloseSessionEvent, bool>> condition)
		{
			if (condition == null)
			{
				throw new ArgumentNullException(nameof(condition));
			}

			CheckInited();
			return serverEventsStorage.Read(db =>
				db.GetTable<CloseSessionEvent>().Cast<ICloseSessionEvent>().Where(condition).ToList());
		}

		public T SelectServerEvent<T>(Expression<Func<T, bool>> condition)
			where T : BrarovoEvent
		{
			if (condition == null)
			{
				throw new ArgumentNullException(nameof(condition));
			}

			CheckInited();
			// Returns the first matching event, or null when nothing matches.
			return serverEventsStorage.Read(db =>
				db.GetTable<T>().FirstOrDefault(condition));
		}

		public ICloseSessionEvent SelectCloseSessionEvent(Expression<Func<ICloseSessionEvent, bool>> condition)
		{
			if (condition == null)
			{
				throw new ArgumentNullException(nameof(condition));
			}

			CheckInited();
			return serverEventsStorage.Read(db => 
				db.GetTable<CloseSessionEvent>().Cast<ICloseSessionEvent>().FirstOrDefault(condition));
		}

		#endregion

		#region Delete events from database

		public void DeleteServerEventsBySessionId(Guid sessionid)
		{
			CheckInited();
			// Removing events by session id is handed to the storage's DeleteObjectsByCase.
			serverEventsStorage.DeleteObjectsByCase(sessionid);
		}

		public void BackupDb()
		{
			serverEventsStorage.BackupDb(null);
		}

		#endregion

		#region Dispose

		/// <summary>
		/// Setting the field to null makes every Dispose call after the first do nothing.
		/// </summary>
		public void Dispose()
		{
			if (serverEventsStorage != null)
			{
				serverEventsStorage.Dispose();
				serverEventsStorage = null;
			}
		}
		#endregion

		/// <summary>
		/// Finds an order's payment event by OrderId through SelectServerEvent and returns null
		/// when there is none.
		/// </summary>
		public IOrderPaymentEvent GetEvent(Guid orderId)
		{
			return SelectServerEvent<OrderPaymentEvent>(entity => entity.OrderId == orderId);
		}
		#endregion
	}
}
