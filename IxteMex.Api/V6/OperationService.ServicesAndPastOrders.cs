/*
 * Private helpers of the partial OperationService that start and stop time-paid order services,
 * derive an organization fingerprint hash, queue hotel card transactions, project past orders into
 * API data, and compute stock shortfalls. StartService and StopService run the same sequence: take
 * a lock on the order, check it, check that the order is new and that the user may edit it, apply
 * the change to a builder, rebuild and save the order under the lock, then fire a front event. The
 * event fires only after the save, so listeners receive the saved order.
 */
extern alias IxteMexApiV6;
using IxteMexApiV6::IxteMex.Api.V6;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using log4net;
using Brarovo.Data;
using Brarovo.Framework.Common;
using IxteMex.Api.Exceptions;
using IxteMexApiV6::IxteMex.Api.Exceptions;
using IxteMex.Api.V6.Editors;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Common.Extensions;

// ReSharper disable CheckNamespace
namespace IxteMex.Api.V6
{
    using IOperationService = IxteMexApiV6::IxteMex.Api.V6.IOperationService; // not V10's IxteMex.Api.IOperationService
    using ExternalOperationFailedException = IxteMexApiV6::IxteMex.Api.Exceptions.ExternalOperationFailedException;
	internal sealed partial class OperationService : MarshalByRefObject, IOperationService, IDisposable
	{
		/// <summary>
		/// Shared by all instances; GetPastOrder logs its null results through it.
		/// </summary>
		private static readonly ILog Log = LogFactory.Instance.GetLogger<OperationService>();

		private IxteMexApiV6::IxteMex.Api.Data.Organization.IHostTerminal GetLastChangedTerminal(IBaseOrderEntity orderFront)
		{
			var terminalBack = Services.ServerEntities.TryGet<ITerminal>(orderFront.LastChangedTerminalId);
			var mainTerminalId = Services.Config.Group.Current.MainTerminal?.Id;
			// The terminal counts as compatible only if it is known and either no main terminal is
			// configured or it is that main terminal; an unknown terminal id gives false and a
			// null Name.
			var singleInstancePluginsCompatible = terminalBack != null && (mainTerminalId == null || mainTerminalId == terminalBack.Id);
			return new Data.Organization.HostTerminal(orderFront.LastChangedTerminalId)
			{
				Name = terminalBack?.FriendlyName,
				SingleInstancePluginsCompatible = singleInstancePluginsCompatible,
			};
		}

		private void StartService(IUser user, IBaseOrderEntity order, IxteMexApiV6::IxteMex.Api.Data.Orders.IOrderServiceItem sourceService)
		{
			// The using block keeps the lock for the whole edit and disposes the holder even if a
			// check or the save throws.
			using (ILockHolder lockHolder = GetLockSilent(order))
			{
				CheckLock(lockHolder);

				EditSessionWriter.CheckOrderStatusIsNew(order.Status);
				EditSessionWriter.CheckOrderAccessPermissions(order, user);

				var orderBuilder = order.CreateBuilder();
				// The source item is converted into the builder's own service item, so the start
				// below changes the builder and not the caller's object.
				var orderService = EditSessionWriter.ConvertOrderServiceItem(sourceService, orderBuilder);
				// Starting twice is rejected; the message carries the service name and id and the
				// order number and id.
				if (orderService.IsStarted())
				{
					throw new InvalidOperationException(string.Format(
						"Service “{0}” ({1}) in order #{2} ({3}) is already started.", orderService.GetName(), orderService.Id, order.Number, order.Id));
				}

				Services.Orders.StartTimePayService(orderService, orderBuilder);

				// The builder is turned back into an order and saved with the locked objects
				// token, so the save uses the lock taken above.
				order = orderBuilder.ToBaseOrder();
				order.Save(lockHolder.LockedObjects);
				Services.FrontEvents.FireServiceManualStarted(order, orderService);
			}
		}

		private void StopService(IUser user, IBaseOrderEntity order, IxteMexApiV6::IxteMex.Api.Data.Orders.IOrderServiceItem sourceService)
		{
			using (ILockHolder lockHolder = GetLockSilent(order))
			{
				CheckLock(lockHolder);

				EditSessionWriter.CheckOrderStatusIsNew(order.Status);
				EditSessionWriter.CheckOrderAccessPermissions(order, user);

				var orderBuilder = order.CreateBuilder();
				var orderService = EditSessionWriter.ConvertOrderServiceItem(sourceService, orderBuilder);
				// Mirrors StartService: stopping a service that is not running is rejected before
				// the order is changed.
				if (!orderService.IsStarted())
				{
					throw new InvalidOperationException(string.Format(
						"Service “{0}” ({1}) in order #{2} ({3}) is not started.", orderService.GetName(), orderService.Id, order.Number, order.Id));
				}

				Services.Orders.StopTimePayService(orderService, orderBuilder);

				order = orderBuilder.ToBaseOrder();
				order.Save(lockHolder.LockedObjects);
				Services.FrontEvents.FireServiceManualStopped(order, orderService);
			}
		}

		private static byte[] GetOrganizationFingerprint()
		{
			ServerFingerPrintsInfo serverInfo;
			try
			{
				serverInfo = ServiceClientFactory.AuthorizationService.GetCurrentFingerPrints().CallSync();
			}
			catch (BrarovoServiceException e)
			{
				// Only the message of the service error is kept; other exception types pass
				// through unchanged.
				throw new ExternalOperationFailedException(e.Message);
			}

			// Null parts become empty and the parts are joined without separators, so CrmId "ab"
			// with HwId "c" gives the same string, and hash, as "a" with "bc".
			var serverInfoStr = (serverInfo.CrmId ?? string.Empty) +
								(serverInfo.HwId ?? string.Empty) +
								(serverInfo.InstallationPath ?? string.Empty) +
								(serverInfo.DbId?.ToString() ?? string.Empty);
			var bytes = Encoding.UTF8.GetBytes(serverInfoStr);
			// ReSharper disable once AssignNullToNotNullAttribute
			using (var sha = new System.Security.Cryptography.SHA256CryptoServiceProvider())
			{
				// Returns the 32-byte SHA-256 digest of the UTF-8 text.
				return sha.ComputeHash(bytes);
			}
		}

		private void SendHrsCardTransactionToServer(Guid orderId, string guestName, string guestId, string roomNumber)
		{
			// Each of the three strings must be non-null; empty strings are accepted.
			if (guestName == null)
				throw new ArgumentNullException("guestName");
			if (guestId == null)
				throw new ArgumentNullException("guestId");
			if (roomNumber == null)
				throw new ArgumentNullException("roomNumber");
			// Each call creates a transaction with a fresh id stamped with local time.
			var trans = new HrsCardTransaction(Guid.NewGuid(), DateTime.Now)
			{
				OrderId = orderId,
				GuestName = guestName,
				GuestHrsIdentifier = guestId,
				RoomNumber = roomNumber
			};
			// The transaction goes onto the update queue instead of being sent to the server
			// during this call.
			ServiceFactory.Instance.CashServer.UpdateTasksQueueManager.AddEntityToUpdateQueue(trans);
		}

		private static Data.Orders.PastOrder GetPastOrder(Guid orderId, int orderNumber)
		{
			try
			{
				// Returns null both when the order is not found and when the server call fails
				// with BrarovoServiceException; any other exception reaches the caller.
				var pastOrder = Services.PastOrders.TryGetPastOrderById(orderId, orderNumber);
				if (pastOrder == null)
				{
					Log.InfoFormat("Could not find past order by id: {0}, number: {1}", orderId, orderNumber);
					return null;
				}
				var projector = new Data.Projector();
				// Every projected object gets a new Guid, so the returned ids do not match the
				// server-side ids. The fiscal cheque numbers are cast to int? so that an empty
				// list gives null rather than 0. OrderType and ProductSize are checked for null
				// before lookup; Cashier, Waiter, CashRegister and RestaurantSection are read
				// without such a check.
				return new Data.Orders.PastOrder(Guid.NewGuid())
				{
					CloseTime = pastOrder.CloseTime,
					Number = pastOrder.Number,
					OpenTime = pastOrder.OpenTime,
					CafeSessionNumber = pastOrder.CafeSessionNumber,
					CafeSessionOpenTime = pastOrder.CafeSessionOpenTime,
					FiscalChequeNumber = pastOrder.FiscalChequeNumbers.Cast<int?>().LastOrDefault(),
					TableNumber = pastOrder.TableNumber,
					OrderType = pastOrder.OrderType == null ? null : projector.CreateFrom(Services.ServerEntities.TryGet<IOrderType>(pastOrder.OrderType.Id)),
					Cashier = projector.CreateFrom(Services.ServerEntities.TryGet<IUser>(pastOrder.Cashier.Id)),
					CashRegister = projector.CreateFrom(Services.ServerEntities.TryGet<ICashRegister>(pastOrder.CashRegister.Id)),
					Waiter = projector.CreateFrom(Services.ServerEntities.TryGet<IUser>(pastOrder.Waiter.Id)),
					RestaurantSection = projector.CreateFrom(Services.ServerEntities.Get<IRestaurantSection>(pastOrder.RestaurantSection.Id)),
					Items = pastOrder.Items.Select(item => new Data.Orders.PastOrderItem(Guid.NewGuid())
					{
						Amount = item.Amount,
						IsMainDish = item.IsMainDish,
						Price = item.Price,
						SumWithDiscounts = item.SumWithDiscounts,
						SumWithoutDiscounts = item.SumWithoutDiscounts,
						Product = projector.CreateFrom(Services.ServerEntities.Get<IProduct>(item.Product.Id)),
						ProductSize = item.ProductSize == null ? null : projector.CreateFrom(Services.ServerEntities.TryGet<IProductSize>(item.ProductSize.Id))
					}).ToList(),
					Payments = pastOrder.Payments.Select(payment => new Data.Orders.PastOrderPayment(Guid.NewGuid())
					{
						IsPrepay = payment.IsPrepay(),
						Sum = payment.Sum,
						PaymentType = projector.CreateFrom(Services.ServerEntities.TryGet<IPaymentType>(payment.PaymentType.Id))
					}).ToList(),
					CardTransactions = pastOrder.CardTransactions.Select(transaction => new Data.Orders.PastOrderHrsTransaction(Guid.NewGuid())
					{
						GuestHrsIdentifier = transaction.GuestHrsIdentifier,
						GuestName = transaction.GuestName,
						RoomNumber = transaction.RoomNumber
					}).ToList()
				};
			}
			catch (BrarovoServiceException)
			{
				Log.InfoFormat("Could not connect to the server to search past order by specified order Id: {0} and specified order number: {1}.", orderId, orderNumber);
				return null;
			}
		}

		/// <summary>
		/// Wraps an already successful lock holder so that its lock can be passed into code that
		/// disposes holders; Dispose does nothing, so the underlying lock stays with its original
		/// owner.
		/// </summary>
		private sealed class UnreleasableLockHolder : ILockHolder
		{
			public UnreleasableLockHolder(ILockHolder underlyingLockHolder)
			{
				if (underlyingLockHolder == null)
					throw new ArgumentNullException("underlyingLockHolder");
				// Only successful holders can be wrapped, which is why IsSuccessLock below can
				// return true unconditionally.
				if (!underlyingLockHolder.IsSuccessLock)
					throw new ArgumentException("Cannot create unreleasable wrapper for unsuccessful lock holder.");
				this.LockedObjects = underlyingLockHolder.LockedObjects;
			}

			public bool IsSuccessLock { get { return true; } }
			public ILockedObjectsToken LockedObjects { get; private set; }
			public void Dispose() { }
		}

		ICity GetCity(IxteMexApiV6::IxteMex.Api.Data.Brd.ICity o) => this.GetCitySource(o);

		private (IxteMexApiV6::IxteMex.Api.Data.Assortment.IProduct product, decimal? overdraft) GetOverdraft(KeyValuePair<IxteMexApiV6::IxteMex.Api.Data.Assortment.IProduct, decimal> pair)
		{
			var product = pair.Key;
			var requiredQuantity = pair.Value;
			var availableBalance = Services.StopList.GetAmount(this.GetProductSource(pair.Key), null);
			// The overdraft is the required quantity minus the stop-list balance: required 5 with
			// balance 3 gives 2, and required 2 with balance 3 gives -1, a surplus. It is null
			// when the stop list returns no amount for the product.
			return (product, availableBalance == null ? null : requiredQuantity - availableBalance.Value);
		}
	}
}
