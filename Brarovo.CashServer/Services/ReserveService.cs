/*
 * Creates, changes and closes reserve and banquet records, where each change builds an
 * IReserveBuilder from the entity, sets fields and saves through a lock token. Most mutating
 * methods take a caller-held ILockedObjectsToken and call VerifyLock on the reserve before
 * building. Creation is different: it asks the main cash info service for the next number, then
 * returns a lock holder that wraps the unsaved builder. Recover takes its own lock. Several
 * setters return early without saving when the value is already in place.
 */
using System;
using System.Linq;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.EntityBuilders.Reserves;
using Brarovo.Framework.Common;
using Brarovo.Framework.Src;
using Brarovo.CashServer.Services.Exceptions;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.CashServer.EntityBuilders.Reserves;

namespace Brarovo.CashServer.Services
{
	/// <summary>
	/// Provides API for managing reserve information.
	/// </summary>
	internal sealed class ReserveService : ServiceBase, IReserveService
	{
		/// <summary>
		/// The two main cash services are used only during creation: one supplies the number, the
		/// other is switched offline if that request fails.
		/// </summary>
		private MainCash.IMainCashService mainCashService;
		private MainCash.IMainCashInfoService mainCashInfoService;
		private IEntitiesManager entitiesManager;

		public ReserveService(MainCash.IMainCashService mainCashService, MainCash.IMainCashInfoService mainCashInfoService,
			IEntitiesManager entitiesManager, IServiceProvider serviceProvider) : base(serviceProvider)
		{
			this.mainCashService = mainCashService;
			this.mainCashInfoService = mainCashInfoService;
			this.entitiesManager = entitiesManager;
		}

		/// <summary>
		/// Finds reserve that intersects with passed interval and uses tables from passed list.
		/// </summary>
		public IReserveEntity FindIntersection(DateTime start, DateTime end, TablesList tables, Guid checkedReserveId)
		{
			if (tables == null)
			{
				throw new ArgumentNullException("tables");
			}

			// Built once, then tested against each candidate reserve's time range through
			// IntersectsWith.
			var tablesInterval = new Interval<DateTime>(start, end);

			// Id and status filters go to GetAll, and ToList materializes the result before the
			// interval and table tests run in memory. Excluding checkedReserveId keeps a reserve
			// under edit from matching itself. Returns the first match or null.
			return
				this.entitiesManager.FrontEntities.GetAll<IReserveEntity>(
                    r => r.Id != checkedReserveId && r.Status != ReserveStatus.Closed).ToList().Where(
						reserve => reserve.IntersectsWith(tablesInterval) && tables.IntersectWith(reserve.ReservedTables)).
					FirstOrDefault();
		}

		/// <summary>
		/// Creates reserve for given customer on passed datetime.
		/// </summary>
		public ILockHolder<IReserveBuilder> CreateReserve(ICustomer customer, DateTime dateTime)
		{
			// A plain reserve defaults to 2 guests, and the false flag selects
			// DefaultReserveDuration.
			return CreateReserveOrBanquet(customer, dateTime, false, 2);
		}
		/// <summary>
		/// Creates banquet for given customer on passed datetime.
		/// </summary>
		public ILockHolder<IReserveBuilder> CreateBanquet(ICustomer customer, DateTime dateTime, int guestCount)
		{
			return CreateReserveOrBanquet(customer, dateTime, true, guestCount);
		}
        /// <summary>
        /// Creates banquet for given customer on passed datetime.
        /// </summary>
        public ILockHolder<IReserveBuilder> CreateBanquet(ICustomer customer, DateTime dateTime)
        {
            // Defaults the banquet guest count to 2.
            return CreateBanquet(customer, dateTime, 2);
        }

		/// <summary>
		/// Recovers corrupted banquet (banquet was corrupted if his order was closed before cash cleaning occurs).
		/// </summary>
		public bool Recover(IReserveEntity reserve)
		{
			if (reserve == null)
			{
				throw new ArgumentNullException("reserve");
			}

			// Any reserve not flagged by IsCorruptedByCashCleaning throws, so a false result means
			// only that the lock failed.
			if (!reserve.IsCorruptedByCashCleaning())
			{
				throw new InvalidOperationException("Banquet is not corrupted.");
			}

			// The holder is disposed at the end of the block, after the save.
			using (var lockHolder = reserve.GetNewLock())
			{
				if (!lockHolder.IsSuccessLock)
				{
					return false;
				}

				IReserveBuilder builder = reserve.CreateBuilder();

				// Returns the banquet to New and clears the dangling order link in one save.
				builder.Status = ReserveStatus.New;
				builder.OrderId = Guid.Empty; // Corrupted banquet has non-empty OrderId, but the corresponding order isn't exists.

				builder.ToReserve().Save(lockHolder.LockedObjects);
			}

			return true;
		}

		/// <summary>
		/// Deletes passed reserve.
		/// </summary>
		public void Delete(IReserveEntity reserve, ReserveCancelCause cancelCause, ILockedObjectsToken token)
		{
			if (reserve == null)
			{
				throw new ArgumentNullException("reserve");
			}
			if (token == null)
			{
				throw new ArgumentNullException("token");
			}

			// Checks the caller's token covers this reserve before any builder is made.
			token.VerifyLock(reserve);

			IReserveBuilder reserveBuilder = reserve.CreateBuilder();
			// The record is kept and only marked Closed with the given cause.
			reserveBuilder.Status = ReserveStatus.Closed;

			reserveBuilder.CancelCause = cancelCause;
			reserveBuilder.ToReserve().Save(token);

			// Closing with cause None sends no event. SetGuestCame uses the same Closed plus None
			// pair for a fulfilled reserve.
			if (cancelCause != ReserveCancelCause.None)
			{
				Services.FrontEvents.FireReserveClosed(reserve);
			}
		}

		/// <summary>
		/// Marks reserve as fact.
		/// </summary>
		public void SetGuestCame(IReserveEntity reserve, ILockedObjectsToken token)
		{
			if (reserve == null)
			{
				throw new ArgumentNullException("reserve");
			}
			if (token == null)
			{
				throw new ArgumentNullException("token");
			}

			token.VerifyLock(reserve);

			IReserveBuilder builder = reserve.CreateBuilder();

			// Banquets move to Eating and keep their first arrival time, while plain reserves are
			// closed with cause None. Each branch returns without saving if the reserve is already
			// in that state.
			if (builder.IsBanquet)
			{
				if (builder.Status == ReserveStatus.Eating)
				{
					return;
				}

				builder.Status = ReserveStatus.Eating;
				// Keeps an existing GuestComing and sets the current time only when it is null.
				builder.GuestComing ??= DateTime.Now;
			}
			else
			{
				if (builder.Status == ReserveStatus.Closed && builder.CancelCause == ReserveCancelCause.None)
				{
					return;
				}

				builder.Status = ReserveStatus.Closed;
				builder.CancelCause = ReserveCancelCause.None;
			}

			builder.ToReserve().Save(token);
		}

		/// <summary>
		/// Changes reserve's number of guests.
		/// </summary>
		public void SetGuestCount(IReserveEntity reserve, int guestCount, ILockedObjectsToken token)
		{
			if (reserve == null)
			{
				throw new ArgumentNullException("reserve");
			}
			if (token == null)
			{
				throw new ArgumentNullException("token");
			}

			token.VerifyLock(reserve);

			// An unchanged count skips the save. The value itself is not range-checked here.
			if (reserve.GuestsCount == guestCount)
			{
				return;
			}

			IReserveBuilder builder = reserve.CreateBuilder();
			builder.GuestsCount = guestCount;

			builder.ToReserve().Save(token);
		}

		/// <summary>
		/// Changes reserve's tables.
		/// </summary>
		public void SetTables(IReserveEntity reserve, TablesList tables, ILockedObjectsToken token)
		{
			if (reserve == null)
			{
				throw new ArgumentNullException("reserve");
			}
			if (tables == null)
			{
				throw new ArgumentNullException("tables");
			}
			if (token == null)
			{
				throw new ArgumentNullException("token");
			}

			token.VerifyLock(reserve);

			IReserveBuilder builder = reserve.CreateBuilder();
			// Replaces the table list wholesale, with no overlap check against other reserves.
			builder.ReservedTables = tables;

			builder.ToReserve().Save(token);
		}

		/// <summary>
		/// Changes reserve's linked order.
		/// </summary>
		public void SetLinkedOrder(IReserveEntity reserve, IBaseOrder order, ILockedObjectsToken token)
		{
			if (reserve == null)
			{
				throw new ArgumentNullException("reserve");
			}
			if (order == null)
			{
				throw new ArgumentNullException("order");
			}
			if (token == null)
			{
				throw new ArgumentNullException("token");
			}

			token.VerifyLock(reserve);

			// If this order is already linked, nothing is saved.
			if (reserve.OrderId == order.Id)
			{
				return;
			}

			IReserveBuilder builder = reserve.CreateBuilder();
			builder.OrderId = order.Id;

			builder.ToReserve().Save(token);
		}

		/// <summary>
		/// Detaches last order from reserver (if exists).
		/// </summary>
		public void DetachRelatedOrder(IReserveBuilder reserve, ILockedObjectsToken token)
		{
			if (reserve == null)
			{
				throw new ArgumentNullException("reserve");
			}
			if (token == null)
			{
				throw new ArgumentNullException("token");
			}

			// Works on a builder, not an entity. When there is no linked id, or no order with that
			// id is found, the reserve is left unchanged and unsaved.
			if (reserve.OrderId == Guid.Empty)
			{
				return;
			}
			Guid previousOrderId = reserve.OrderId;
			IBaseOrderEntity order = entitiesManager.FrontEntities.GetAll<IBaseOrderEntity>(entity => entity.Id == previousOrderId).FirstOrDefault();
            if (order == null)
            {
                return;
			}

			// The reserve is unlinked and saved first. Then the order has its discounts reset, its
			// ReserveId cleared and is saved with the same token, after which the log entry and
			// notification carry the previous order id.
			reserve.OrderId = Guid.Empty;
			reserve.ToReserve().Save(token);

			IBaseOrderBuilder orderBuilder = order.CreateBuilder();
			Services.Discounts.ResetOrder(orderBuilder, false);
			orderBuilder.ReserveId = Guid.Empty;

			orderBuilder.ToBaseOrder().Save(token);
			Log.Info($"Order '{previousOrderId}' has been detached due to reserve restoration. Reservce: '{reserve.Number}");
            ServiceBase.Services.ApiExtensions.Notifications.OnReserveRestored(reserve.ToReserve(), previousOrderId);
        }

		private ILockHolder<IReserveBuilder> CreateReserveOrBanquet(ICustomer customer, DateTime dateTime, bool isBanquet, int guestsCount)
		{
			if (customer == null)
			{
				throw new ArgumentNullException("customer");
			}

			int orderNumber;
			// Taken before the number request, so an offline switch is stamped with the moment the
			// attempt began.
			TimeStamp timeStamp = TimeStamp.Now();
			try
			{
				// A FrontConnectionException here switches the cash to offline and returns a
				// failed lock instead of throwing, so callers must check IsSuccessLock.
				orderNumber = mainCashInfoService.GetNextReserveBanquetNumber();
			}
			catch (FrontConnectionException)
			{
				mainCashService.SwitchToOffline(timeStamp);
				return LockableExtensions.GetFailedLock<IReserveBuilder>();
			}

			// Each call gets a fresh Guid and a duration by type, with reminders on. Phone and
			// Email come from the customer's entries marked main, and are null when none is
			// marked.
			var builder = new ReserveBuilder(Guid.NewGuid())
			{
				IsBanquet = isBanquet,
				Number = orderNumber,
				DateTime = dateTime,
				Duration = isBanquet ? CommonConstants.DefaultBanquetDuration : CommonConstants.DefaultReserveDuration,
				GuestsCount = guestsCount,
				ShouldRemind = true,
				Created = DateTime.Now,

				CustomerId = customer.Id,
				Phone = customer.Phones.FirstOrDefault(p => p.IsMain)?.Number,
				Email = customer.Emails.FirstOrDefault(p => p.IsMain)?.Value
			};

			// Locks the new reserve without throwing and wraps the builder, so the caller receives
			// the builder and its lock together.
			return builder.ToReserve().GetNewLockSilent().WrapWith(builder);
		}
	}
}
