/*
 * Private helpers of the internal operation service that act on orders, receipts, reports,
 * services and past orders on behalf of a plugin. Each method that changes an order first takes a
 * lock through GetLockSilent, checks it, validates the order's state, edits a builder and saves or
 * hands the builder on. GetLockSilent shares continuousLocks and lockedObjectsToken across calls,
 * so locks taken earlier in a continuous run are presented again by later calls. Failures from the
 * lower services are caught and rethrown as API exceptions such as ServerConnectionException,
 * ReportBuildException or EntityUsingException.
 */
extern alias IxteMexApiV9;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using Brarovo.Data;
using Brarovo.Data.V3;
using Brarovo.Framework.Common;
using IxteMexApiV9::IxteMex.Api.Exceptions;
using IxteMex.Api.Extensions;
using IxteMex.Api.V9.Editors;
using IxteMex.Api.V9.Extensions;
using Brarovo.CashServer.Services.Core;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.Reports;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.CashServer.Services.Helpers;
using OrderStatus = Brarovo.CashServer.Services.Data.OrderStatus;
using IPaymentItem = IxteMexApiV9::IxteMex.Api.Data.Payments.IPaymentItem;
using ChequeAdditionalInfo = IxteMexApiV9::IxteMex.Api.Data.Payments.ChequeAdditionalInfo;
using OrganizationDetailsInfo = IxteMexApiV9::IxteMex.Api.Data.Payments.OrganizationDetailsInfo;
using Document = IxteMexApiV9::IxteMex.Api.Data.Print.Document;
using IPrinterQueueRef = IxteMexApiV9::IxteMex.Api.Data.Print.IPrinterQueueRef;
using ChequeTask = IxteMexApiV9::IxteMex.Api.Data.Device.Tasks.ChequeTask;
using TaxationSystem = IxteMexApiV9::IxteMex.Api.Data.Device.Tasks.TaxationSystem;
using CashRegisterChequeExtensions = IxteMexApiV9::IxteMex.Api.Data.Device.CashRegisterChequeExtensions;
using ICashRegisterInfo = IxteMexApiV9::IxteMex.Api.Data.Device.ICashRegisterInfo;
using PastOrder = IxteMexApiV9::IxteMex.Api.Data.Orders.PastOrder;
using PastOrderItem = IxteMexApiV9::IxteMex.Api.Data.Orders.PastOrderItem;
using IOrderServiceItem = IxteMexApiV9::IxteMex.Api.Data.Orders.IOrderServiceItem;

namespace IxteMex.Api.V9
{
	internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal
	{
        /// <summary>
        /// Логически удаляет из заказа донатную внешнюю операцию.
        /// </summary>
        /// <param name="user">Пользователь, от имени которого производится операция.</param>
        /// <param name="orderFront">Заказ.</param>
        /// <param name="apiPaymentItem">Внешняя операция, которую необходимо удалить.</param>
        private void DeleteDonation(
			IUser user,
			IBaseOrderEntity orderFront,
			IPaymentItem apiPaymentItem)
		{
			// The arguments are checked before any lock is requested, so a null order never
			// reaches GetLockSilent.
			if (orderFront == null)
				throw new ArgumentNullException(nameof(orderFront));

			if (apiPaymentItem == null)
				throw new ArgumentNullException(nameof(apiPaymentItem));

			// The holder is disposed when the block ends; under continuous locking GetLockSilent
			// returns a wrapper instead and keeps the real holder in continuousLocks.
			using (var lockHolder = GetLockSilent(orderFront))
			{
				// CheckLock runs before any order state is read, so the checks below see the order
				// as locked by this holder.
				CheckLock(lockHolder);
				// Only NEW, FIRED and BILL orders accept the deletion; the message lists those
				// three statuses in their API form.
				if (orderFront.Status.NotIn(OrderStatus.NEW, OrderStatus.FIRED, OrderStatus.BILL))
				{
					throw new ConstraintViolationException(
						"Cannot delete donation from order with “{0}” status. Available order statuses: {1}.",
						orderFront.Status.ToApiOrderStatus(),
						OrderStatus.NEW.ToApiOrderStatus() + ", " + OrderStatus.FIRED.ToApiOrderStatus() + ", " + OrderStatus.BILL.ToApiOrderStatus());
				}

				// SingleOrDefault throws InvalidOperationException if two donations share the Id;
				// no match gives null and the ArgumentException below.
				var paymentItemFront = orderFront.Donations.SingleOrDefault(pi => Equals(pi.Id, apiPaymentItem.Id));
				if (paymentItemFront == null)
				{
					throw new ArgumentException($"Order {orderFront.ToLogString()} doesn't contain donation ({apiPaymentItem.Id}).");
				}

				// Only a Processed donation can be unprocessed; any other status is refused with
				// the status in the message.
				if (paymentItemFront.Status != PaymentItemStatus.Processed)
				{
					throw new ConstraintViolationException(
						"Cannot unprocess donation in status “{0}”.",
						paymentItemFront.Status);
				}

				// An external donation is refused only when all three hold: it is external, was
				// not processed externally and cannot be paid silently for this order. A
				// non-external donation always passes this check.
				if (paymentItemFront.IsExternal && !paymentItemFront.IsProcessedExternally && !paymentItemFront.CanPaySilently(orderFront))
				{
					throw new ConstraintViolationException(
						"Cannot unprocess external donation payment item that is not processed externally and doesn't support silent processing.");
				}

				// The default cash register must exist and have an open cafe session; each case
				// throws its own ConstraintViolationException.
				var cashRegister = Services.LocalDevices.DefaultCashRegister;
				if (cashRegister == null)
					throw new ConstraintViolationException("Default cash register is not configured.");

				if (!Services.CafeSessions.IsCafeSessionOpen(cashRegister))
					throw new ConstraintViolationException("Cafe session is closed on cash register {0}.", cashRegister.Id);

				// The builder is created before the cafe session is taken and goes to
				// Services.Orders.DeleteDonation together with the objects held by this lock.
				var changedOrderBuilder = orderFront.CreateBuilder();
				using (var cafeSessionHoldToken = Services.CafeSessions.TryUseCafeSession(cashRegister))
				{
					// A null token is reported as the register being blocked by other cash
					// operations; the token is disposed at the end of the inner using block.
					if (cafeSessionHoldToken == null)
					{
						throw new CafeSessionException(
							"Cannot unprocess donation payment item because some cash operations are blocking the cash register “{0}”.",
							cashRegister.FriendlyName);
					}
					var cafeSession = Services.CafeSessions[cashRegister];
					Log.DebugFormat("Donation payment item {0} (sum = {1}) deletion from order {2} started.", paymentItemFront, paymentItemFront.Sum, orderFront.ToLogString());
					// Only BrarovoException is logged and rethrown as EntityUsingException
					// carrying the order Id; other exceptions pass through, and the completion
					// line is logged only on success.
					try
					{
						Services.Orders.DeleteDonation(changedOrderBuilder, cafeSession, paymentItemFront, user, lockHolder.LockedObjects, ServiceBackgroundRunner.SilentAction);
					}
					catch (BrarovoException e)
					{
						Log.Warn(e);
						throw new EntityUsingException(orderFront.Id, $"Can't unprocess external donation for order. {e.Message}");
					}
					Log.DebugFormat("Donation payment item {0} (sum = {1}) deletion from order {2} completed.", paymentItemFront, paymentItemFront.Sum, orderFront.ToLogString());
				}
			}
		}

		/// <summary>
		/// Builds receipt print markup for a cheque task. The order is looked up with TryGet, and
		/// fixed price infos are computed only when the order exists and has CloseInfo; otherwise
		/// null is passed. Null cheque extensions become a new default Brarovo extensions object.
		/// The server-side cash register is fetched by the API register's Id, and its FullCheque
		/// value is passed along with it.
		/// </summary>
		private Document GetReceiptMarkup(ChequeTask chequeTask, CashRegisterChequeExtensions apiChequeExtensions, ICashRegisterInfo apiCashRegister)
		{
			if (chequeTask == null)
				throw new ArgumentNullException(nameof(chequeTask));

			if (apiCashRegister == null)
				throw new ArgumentNullException(nameof(apiCashRegister));

			var brarovoOrder = Services.FrontEntities.TryGet<IBaseOrderEntity>(chequeTask.OrderId);
			var fixedPriceInfos = brarovoOrder?.CloseInfo != null ? Services.PriceList.CalculateOrGetFixedPriceInfos(brarovoOrder) : null;

			var extensions = apiChequeExtensions != null ? apiChequeExtensions.ConvertToBrarovo() : new Brarovo.CashServer.Services.Data.CashRegisterChequeExtensions();
			var brarovoCashRegister = Services.ServerEntities.Get<ICashRegister>(apiCashRegister.Id);

			var printDocument = new Document();
			printDocument.Markup = Services.CashCheques.GetReceiptMarkup(chequeTask.ConvertToBrarovo(apiCashRegister.Id), extensions, brarovoCashRegister.FullCheque, brarovoCashRegister, fixedPriceInfos);

			return printDocument;
		}

		/// <summary>
		/// Returns report markup by Id. The Ids "X_REPORT" and "Z_REPORT" take a separate path that
		/// needs a cash register and passes isZReport, so "Z_REPORT" calls GetAndExecuteXReport
		/// with true. Any other Id is looked up among the reports and calculated here. Markup
		/// failures on either path become ReportBuildException with only the inner message.
		/// </summary>
		private Document GetReportMarkupById(string reportId, ICashRegister cashRegister)
		{
			if (reportId == null) throw new ArgumentNullException(nameof(reportId));

			// cashRegister may still be null here, so the log uses null-conditional access.
			Log.Debug($"Plugin “{plugin.Name}” requests markup for report “{reportId}” with CashRegister “{cashRegister?.Name}” ({cashRegister?.Id}).");

			IReport report;
			var isXReport = reportId == "X_REPORT";
			var isZReport = reportId == "Z_REPORT";
			if ( isXReport || isZReport )
			{
				if (cashRegister == null) throw new ArgumentNullException(nameof(cashRegister));
				report = Services.Reports.GetAndExecuteXReport(isZReport, cashRegister);
			}
			else
			{
				// FirstOrDefault takes the first report with a matching Id; a missing report and a
				// deleted one are rejected with separate messages.
				report = Services.Reports.GetReports(true).FirstOrDefault(r => r.Id == reportId);
				if (report == null) throw new ArgumentOutOfRangeException(nameof(reportId), reportId, $"Report with Id “{reportId}” not found.");
				if (report.IsDeleted) throw new ArgumentOutOfRangeException(nameof(reportId), reportId, $"Report with Id “{reportId}” was mark deleted.");
				// Only reports whose Requirements are RequiresServer need a live server connection; reports
				// with any other requirement value skip this check.
				if (report.Requirements == ReportRequirements.RequiresServer && Services.RmsConnection.ConnectionStatus != ConnectionStatus.Connected)
					throw new ServerConnectionException($"Server is not connected. Report “{reportId}” requires server connection.");

				// The register is assigned before Calculate and may be null for reports outside
				// the X/Z path.
				report.CashRegister = cashRegister;

				// Any exception from Calculate is logged with the plugin name and rethrown as
				// ReportBuildException.
				try
				{
					report.Calculate();
				}
				catch (Exception e)
				{
					Log.Warn($"Report building “{reportId}” for plugin “{plugin.Name}” failed with error", e);
					throw new ReportBuildException(e.Message);
				}
			}

			try
			{
				var printDocument = new Document();
				printDocument.Markup = report.GetMarkup();
				return printDocument;
			}
			catch (Exception e)
			{
				Log.Warn($"Report markup building “{reportId}” for plugin “{plugin.Name}” failed with error", e);
				throw new ReportBuildException(e.Message);
			}
		}

		/// <summary>
		/// Resolves the register by Id through ServerEntities and sends the document's markup to
		/// the shared PrintManager instance.
		/// </summary>
		private void PrintReceiptCheque(Guid cashRegisterId, Document document)
		{
			if (document == null) throw new ArgumentNullException(nameof(document));

			var cashRegister = Services.ServerEntities.Get<ICashRegister>(cashRegisterId);
			IxteMex.Api.Print.PrintManager.Instance.PrintReceiptCheque(cashRegister, document.Markup, false);
		}

		/// <summary>
		/// Takes locks and passes the accumulated lockedObjectsToken along. Without continuous
		/// locking (continuousLocks null) or after a failed lock, the holder is returned as is, and
		/// the caller's using block releases it. Otherwise the holder is recorded and its objects
		/// are appended to the token, so a later call within the same run presents them. For
		/// example, after order A is locked, a request for order B carries A's objects. The caller
		/// gets an UnreleasableLockHolder wrapper.
		/// </summary>
		private ILockHolder GetLockSilent(params ILockable[] entities)
		{
			var lockHolder = Services.Locks.GetLockSilent(lockedObjectsToken, entities);
			if (continuousLocks == null || !lockHolder.IsSuccessLock)
				return lockHolder;

			continuousLocks.Add(lockHolder);

			lockedObjectsToken = lockedObjectsToken.Concat(lockHolder.LockedObjects);

			return new UnreleasableLockHolder(lockHolder);
		}

		/// <summary>
		/// Copies the printer's Id and CheckIsConfigured into a print-layer PrinterInfo.
		/// </summary>
		private static IxteMex.Api.Print.PrinterInfo GetPrinterQueueRefSource(IPrinterQueueRef printer)
		{
			return new IxteMex.Api.Print.PrinterInfo(printer.Id, printer.CheckIsConfigured);
		}

		/// <summary>
		/// Reads Value from the factory's PrinterService on every access; nothing is cached in this
		/// class.
		/// </summary>
		private static IxteMex.Api.Print.PrinterService PrinterService
		{
			get { return IxteMex.Api.Common.ServiceProviderFactory.PrinterService.Value; }
		}

		/// <summary>
		/// The check is made on BaseType, not on the payment type itself. Only a non-cash base type
		/// yields a key, the payment system's name. A missing payment system or name, and any other
		/// base type, give an empty string.
		/// </summary>
		private static string GetPaymentSystemKey(IPaymentType paymentType)
		{
			if (paymentType.BaseType is INonCashPaymentType nonCashPayment)
				return nonCashPayment.PaymentSystem?.Name ?? string.Empty;
			return string.Empty;
		}

		/// <summary>
		/// Starts a time-paid service in a NEW order the user may edit. The item is resolved inside
		/// the builder, and a service that is already started throws. The rebuilt order is saved
		/// with the lock's objects before the manual-start event is fired.
		/// </summary>
		private void StartService(IUser user, IBaseOrderEntity order, IOrderServiceItem sourceService)
		{
			using (var lockHolder = GetLockSilent(order))
			{
				CheckLock(lockHolder);
				EditSessionWriter.CheckOrderStatusIsNew(order.Status);
				EditSessionWriter.CheckOrderAccessPermissions(order, user);

				var builder = order.CreateBuilder();
				var item = EditSessionWriter.ConvertOrderServiceItem(sourceService, builder);
				if (item.IsStarted())
				{
					throw new InvalidOperationException(
						$"Service “{item.GetName()}” ({item.Id}) in order #{order.Number} ({order.Id}) is already started.");
				}

				Services.Orders.StartTimePayService(item, builder);
				order = builder.ToBaseOrder();
				order.Save(lockHolder.LockedObjects);
				Services.FrontEvents.FireServiceManualStarted(order, item);
			}
		}

		/// <summary>
		/// Mirrors StartService: the service must already be started, and the order is saved before
		/// the manual-stop event is fired with the rebuilt order.
		/// </summary>
		private void StopService(IUser user, IBaseOrderEntity order, IOrderServiceItem sourceService)
		{
			using (var lockHolder = GetLockSilent(order))
			{
				CheckLock(lockHolder);
				EditSessionWriter.CheckOrderStatusIsNew(order.Status);
				EditSessionWriter.CheckOrderAccessPermissions(order, user);

				var builder = order.CreateBuilder();
				var item = EditSessionWriter.ConvertOrderServiceItem(sourceService, builder);
				if (!item.IsStarted())
				{
					throw new InvalidOperationException(
						$"Service “{item.GetName()}” ({item.Id}) in order #{order.Number} ({order.Id}) is not started.");
				}

				Services.Orders.StopTimePayService(item, builder);
				order = builder.ToBaseOrder();
				order.Save(lockHolder.LockedObjects);
				Services.FrontEvents.FireServiceManualStopped(order, item);
			}
		}

		/// <summary>
		/// Возвращает FingerPrint для организации, получая необходимые идентификаторы с сервера.
		/// </summary>
		/// <exception cref="IxteMex.Api.Exceptions.ExternalOperationFailedException">Произошла ошибка при обращении к серверу.</exception>
		private static byte[] GetOrganizationFingerprint()
		{
			// The server call is the only network step; everything after it is local hashing.
			ServerFingerPrintsInfo serverFingerPrintsInfo;
			try
			{
				// Only BrarovoServiceException is turned into ExternalOperationFailedException.
				// Other exceptions from the call pass through unchanged.
				serverFingerPrintsInfo = ServiceClientFactory.AuthorizationService.GetCurrentFingerPrints().CallSync();
			}
			catch (BrarovoServiceException e)
			{
				throw new IxteMexApiV9::IxteMex.Api.Exceptions.ExternalOperationFailedException(e.Message);
			}

			// Each missing field contributes nothing to the hash input, and DbId is turned into a
			// string only when present.
			var crmId = serverFingerPrintsInfo.CrmId ?? string.Empty;
			var hwId = serverFingerPrintsInfo.HwId ?? string.Empty;
			var installationPath = serverFingerPrintsInfo.InstallationPath ?? string.Empty;
			var dbId = serverFingerPrintsInfo.DbId?.ToString() ?? string.Empty;

			// The four parts are joined with no separator, encoded as UTF-8 and hashed with
			// SHA-256, so the result always has 32 bytes.
			var sum = crmId + hwId + installationPath + dbId;
			var sumBits = Encoding.UTF8.GetBytes(sum);
			using (var sha256 = new SHA256CryptoServiceProvider())
			{
				return sha256.ComputeHash(sumBits);
			}
		}

		/// <summary>
		/// Records a hotel card transaction for an order. The three strings must not be null;
		/// orderId is not checked. The transaction gets a new Guid and local time from
		/// DateTime.Now. It is put on the update queue rather than sent synchronously, so this
		/// method does not wait on the server.
		/// </summary>
		private void SendHrsCardTransactionToServer(Guid orderId, string guestName, string guestId, string roomNumber)
		{
			if (guestName == null)
				throw new ArgumentNullException(nameof(guestName));
			if (guestId == null)
				throw new ArgumentNullException(nameof(guestId));
			if (roomNumber == null)
				throw new ArgumentNullException(nameof(roomNumber));

			var hrsCardTransaction = new HrsCardTransaction(Guid.NewGuid(), DateTime.Now)
			{
				OrderId = orderId,
				GuestName = guestName,
				GuestHrsIdentifier = guestId,
				RoomNumber = roomNumber
			};
			Services.CashServer.UpdateTasksQueueManager.AddEntityToUpdateQueue(hrsCardTransaction);
		}

		/// <summary>
		/// A missing past order throws EntityNotFoundException, which is not caught here. Only
		/// BrarovoServiceException becomes ServerConnectionException.
		/// </summary>
		private static PastOrder GetPastOrder( Guid orderId )
		{
			try
			{
				var pastOrder = Services.PastOrders.TryGetPastOrderById( orderId );

				if (pastOrder == null)
				{
					throw new EntityNotFoundException( orderId, "Cannot find past order with specified order Id: {0}.", orderId );
				}

				// The found order is converted to its API form inside the try, so conversion
				// errors are not turned into ServerConnectionException unless they are
				// BrarovoServiceException.
				return pastOrder.ToApiPastOrder();
			}
			catch ( BrarovoServiceException e )
			{
				Log.InfoFormat("Could not connect to the server to search past order by specified order Id: {0}.", orderId);

				throw new ServerConnectionException( e.Message );
			}
		}

		private static IReadOnlyCollection<PastOrder> GetPastOrderByCloseTimeIntervalAndNumber( int? orderNumber, DateTime? minCloseTime, DateTime? maxCloseTime, bool isEndOfOrderNumber )
		{
			try
			{
				// ToList runs inside the try, so a BrarovoServiceException raised while
				// enumerating a lazy result is also caught and converted.
				return Services.PastOrders
							   .GetPastOrdersByNumber( orderNumber, minCloseTime, maxCloseTime, isEndOfOrderNumber )
							   .Select(i => i.ToApiPastOrder())
							   .ToList();
			}
			catch ( BrarovoServiceException e )
			{
				// The fallback dates of now minus three months and now appear only in the log
				// text; the search itself received the original null bounds.
				Log.InfoFormat("Could not connect to the server to search past orders by specified interval: {0} - {1}{2}.", 
							   minCloseTime?.ToString(CultureInfo.InvariantCulture) ?? DateTime.Now.AddMonths(-3).ToString(CultureInfo.InvariantCulture),
							   maxCloseTime?.ToString(CultureInfo.InvariantCulture) ?? DateTime.Now.ToString(CultureInfo.InvariantCulture),
							   orderNumber != null ? " with specified number: " + orderNumber.Value.ToString() : String.Empty);

				throw new ServerConnectionException( e.Message );
			}
		}
		
		private static IReadOnlyCollection<PastOrder> GetPastOrdersByPaymentSum( decimal minSum, decimal maxSum, DateTime? minCloseTime, DateTime? maxCloseTime )
		{
			try
			{
				// The result is materialized inside the try, as in the number search, so
				// enumeration failures are converted too.
				return Services.PastOrders
							   .GetPastOrdersByPaymentSum( minSum, maxSum, minCloseTime, maxCloseTime )
							   .Select( i => i.ToApiPastOrder() )
							   .ToList();
			}
			catch ( BrarovoServiceException e )
			{
				// Null time bounds are logged with the same fallback text; both sums are logged in
				// invariant culture.
				Log.InfoFormat("Could not connect to the server to search past orders by specified interval: {0} - {1} with specified payment sum interval: {2} - {3}.",
							   minCloseTime?.ToString(CultureInfo.InvariantCulture) ?? DateTime.Now.AddMonths(-3).ToString(CultureInfo.InvariantCulture),
							   maxCloseTime?.ToString(CultureInfo.InvariantCulture) ?? DateTime.Now.ToString(CultureInfo.InvariantCulture),
							   minSum.ToString(CultureInfo.InvariantCulture),
							   maxSum.ToString(CultureInfo.InvariantCulture)
					);

				throw new ServerConnectionException( e.Message );
			}
		}

		private static IReadOnlyCollection<PastOrder> GetPastOrderByCloseTimeIntervalAndExternalNumber(string externalNumber, DateTime? minCloseTime, DateTime? maxCloseTime, bool isPartOfExternalNumber)
		{
			try
			{
				// The external number and the flag isPartOfExternalNumber are forwarded unchanged;
				// the result is materialized inside the try.
				return Services.PastOrders
					.GetPastOrdersByExternalNumber(externalNumber, minCloseTime, maxCloseTime, isPartOfExternalNumber)
					.Select(i => i.ToApiPastOrder())
					.ToList();
			}
			catch (BrarovoServiceException e)
			{
				// The external-number suffix is logged only when a number was given; null bounds
				// use the fallback dates.
				Log.InfoFormat("Could not connect to the server to search past orders by specified interval: {0} - {1}{2}.",
					minCloseTime?.ToString(CultureInfo.InvariantCulture) ?? DateTime.Now.AddMonths(-3).ToString(CultureInfo.InvariantCulture),
					maxCloseTime?.ToString(CultureInfo.InvariantCulture) ?? DateTime.Now.ToString(CultureInfo.InvariantCulture),
					externalNumber != null ? " with specified external number: " + externalNumber : String.Empty);

				throw new ServerConnectionException(e.Message);
			}
		}

		private void StornoPastOrder( IUser user, PastOrder pastOrder, IPaymentType paymentType,
									  IRemovalType removalType, IRestaurantSection restaurantSection, IOrderType orderType,
									  ChequeAdditionalInfo chequeAdditionalInfo,
									  TaxationSystem? apiTaxationSystem,
									  OrganizationDetailsInfo apiOrganizationDetailsInfo )
		{
			// Cancels a whole past order by passing the order itself and a list copy of all its
			// items to the shared implementation.
			StornoPastOrderItemsImpl( user, pastOrder, pastOrder.Items.ToList(), paymentType, removalType, restaurantSection, orderType, chequeAdditionalInfo, apiTaxationSystem, apiOrganizationDetailsInfo);
		}

		private void StornoPastOrderItems(IUser user, IReadOnlyCollection<PastOrderItem> items, IPaymentType paymentType, IRemovalType removalType, IRestaurantSection restaurantSection, IOrderType orderType, ChequeAdditionalInfo chequeAdditionalInfo,
			TaxationSystem? apiTaxationSystem,
			OrganizationDetailsInfo apiOrganizationDetailsInfo)
		{
			// Cancels selected items only; null is passed in place of the past order, so the
			// implementation works from the items alone.
			StornoPastOrderItemsImpl(user, null, items, paymentType, removalType, restaurantSection, orderType, chequeAdditionalInfo, apiTaxationSystem, apiOrganizationDetailsInfo);
		}
	}
}
