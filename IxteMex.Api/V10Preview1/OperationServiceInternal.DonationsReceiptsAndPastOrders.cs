/*
 * Serves plugin calls that add and remove donation payments on an order, build receipt and report
 * markup and print receipts, start and stop timed services, hash the organization fingerprint,
 * queue hotel card transactions, search past orders and start storno of past orders. Order changes
 * follow one path: GetLockSilent and CheckLock, status and other guards, an order builder, then a
 * call into Services.Orders and, for services, a save with the locked objects and an event.
 * GetLockSilent shares lockedObjectsToken and continuousLocks with the rest of the class, so a
 * held lock set can grow across calls. Past-order searches turn server failures into
 * ServerConnectionException, and the two storno entry points both hand off to
 * StornoPastOrderItemsImpl.
 */
extern alias IxteMexApiV10Preview1;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reactive.Concurrency;
using System.Reactive.Linq;
using Brarovo.CashServer.Agent.Print;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Core;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Cards;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.Payments;
using Brarovo.CashServer.Services.Data.PriceList;
using Brarovo.CashServer.Services.Data.Reports;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.CashServer.Services.Helpers;
using Brarovo.Common;
using Brarovo.Data.Settings;
using Brarovo.Framework.Common;
using Brarovo.Framework.Data;
using IxteMex.Api.Common;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Common;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Device;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Device.Tasks;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Orders;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Payments;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Search;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Security;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Print;
using IxteMexApiV10Preview1::IxteMex.Api.Exceptions;
using IxteMex.Api.Extensions;
using IxteMex.Api.Print;
using IxteMex.Api.V10Preview1.Editors;
using IxteMex.Api.V10Preview1.Extensions;
using Brarovo.Data;
using Brarovo.Telemetry;
using Brarovo.Data.V3;
using Brarovo.CashServer.Services.Data.Delivery;
using ChequeAdditionalInfo = IxteMexApiV10Preview1::IxteMex.Api.Data.Payments.ChequeAdditionalInfo;
using OrderStatus = Brarovo.CashServer.Services.Data.OrderStatus;
using OrganizationDetailsInfo = IxteMexApiV10Preview1::IxteMex.Api.Data.Payments.OrganizationDetailsInfo;
using TaxationSystem = IxteMexApiV10Preview1::IxteMex.Api.Data.Device.Tasks.TaxationSystem;
using IUser = Brarovo.CashServer.Services.Data.IUser;
using IRemovalType = Brarovo.CashServer.Services.Data.IRemovalType;
using PastOrderItem = IxteMexApiV10Preview1::IxteMex.Api.Data.Orders.PastOrderItem;
using ChequeTask = IxteMexApiV10Preview1::IxteMex.Api.Data.Device.Tasks.ChequeTask;
using IPaymentType = Brarovo.CashServer.Services.Data.IPaymentType;
using PrinterInfo = IxteMex.Api.Print.PrinterInfo;
using ReportRequirements = Brarovo.CashServer.Services.Data.Reports.ReportRequirements;

namespace IxteMex.Api.V10Preview1
{
	using IxteMexApiV10Preview1::IxteMex.Api;
	using IxteMexApiV10Preview1::IxteMex.Api.V10Preview1;
	/// <summary>
	/// Operations Service
	/// </summary>
	internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal
	{
		/// <summary>
		/// Runs every guard before touching the order and throws on the first that fails: lock,
		/// status, sum, donation account, default cash register, open cafe session, and a free
		/// session-use token. It then creates a fresh payment item, hands it to
		/// Services.Orders.AddDonation and returns that same item.
		/// </summary>
		private Brarovo.CashServer.Services.Data.IPaymentItem AddDonation(IUser user, IBaseOrderEntity orderFront,
			Brarovo.CashServer.Services.Data.IDonationType donationType, Brarovo.CashServer.Services.Data.IPaymentType paymentType,
			IxteMexApiV10Preview1::IxteMex.Api.Data.Payments.IPaymentItemAdditionalData additionalData, bool isProcessed, decimal donationSum,
			IxteMexApiV10Preview1::IxteMex.Api.Data.Orders.IOrderGuestItem guest)
		{
			if (orderFront == null)
				throw new ArgumentNullException("orderFront");

			// The same order, session and register rules as DeleteDonation, in the same order.
			using (var lockHolder = GetLockSilent(orderFront))
			{
				// The status and later checks come after CheckLock, so they read the order while
				// the lock from GetLockSilent is held by the using block.
				CheckLock(lockHolder);
				// Only NEW and BILL pass here, while DeleteDonation also accepts NeedsProcessing.
				// The message lists the allowed statuses through ToApiOrderStatus, so they appear
				// under their API names.
				if (orderFront.Status.NotIn(OrderStatus.NEW, OrderStatus.BILL))
				{
					const string template = "Cannot add donation to order with “{0}” status. Available order statuses: {1}.";
					throw new ConstraintViolationException(template,
						orderFront.Status.ToApiOrderStatus(),
						new[] { OrderStatus.NEW, OrderStatus.BILL }
							.Join(", ", status => status.ToApiOrderStatus().ToString()));
				}
				Editors.EditSessionWriter.CheckPaymentSum(donationSum);

				// The donation is booked on the account the donation type keeps for this payment type.
				var account = donationType.TryGetAccountFor(paymentType, true);
				if (account == null)
					throw new ConstraintViolationException("Donation type “{0}” has no account for payment type “{1}”.", donationType.Name, paymentType.Name);

				// The donation always goes to the default cash register, never to one chosen by
				// the caller; null means none is configured.
				var cashRegister = Services.LocalDevices.DefaultCashRegister;
				if (cashRegister == null)
					throw new ConstraintViolationException("Default cash register is not configured.");
				if (!Services.CafeSessions.IsCafeSessionOpen(cashRegister))
				{
					const string template = "Cafe session is closed on cash register {0}.";
					throw new ConstraintViolationException(template, cashRegister.Id);
				}

				Brarovo.CashServer.Services.Data.IPaymentItem paymentItem;
				try
				{
					// A new Guid is made on each call, so two calls with equal arguments add two
					// separate items. A missing guest passes a null guest id.
					paymentItem = paymentType.CreatePaymentItem(Guid.NewGuid(), additionalData, guest?.Id, Services.DataFactory.CreateAuthData(user));
				}
				catch (Brarovo.CashServer.Services.Exceptions.ExternalPaymentTypeConfigurationException ex)
				{
					// The payment type id is kept in the API exception so the caller can tell
					// which configuration failed.
					throw new PaymentTypeConfigurationException(paymentType.Id, ex.Message);
				}
				paymentItem.Sum = donationSum;
				// A donation the plug-in has already processed is kept as processed externally.
				paymentItem.IsExternal = isProcessed;
				paymentItem.IsProcessedExternally = isProcessed;
				// DonationInfo links the item to the donation type and to the account resolved
				// above, which is known to be non-null at this point.
				paymentItem.DonationInfo = Services.Orders.CreateDonationInfo(donationType, account);

				var builder = orderFront.CreateBuilder();
				// A null token means cash operations are blocking the register. The token is
				// disposed only after AddDonation returns, so the session stays in use for the
				// whole addition.
				using (var cafeSessionUseObject = Services.CafeSessions.TryUseCafeSession(cashRegister))
				{
					if (cafeSessionUseObject == null)
					{
						const string exceptionMessage = "Cannot add donation payment item because some cash operations are blocking the cash register “{0}”.";
						throw new CafeSessionException(exceptionMessage, cashRegister.FriendlyName);
					}

					var cafeSession = Services.CafeSessions[cashRegister];
					Log.DebugFormat(string.Format("Donation payment item {0} (sum = {1}) addition for order {2} started.", paymentItem, paymentItem.Sum, orderFront.ToLogString()));
					// Receives the builder, the session looked up for the same register, the user
					// and the objects held by lockHolder.
					Services.Orders.AddDonation(builder, cafeSession, paymentItem, user, lockHolder.LockedObjects, ServiceBackgroundRunner.SilentAction);
					Log.DebugFormat(string.Format("Donation payment item {0} (sum = {1}) addition for order {2} completed.", paymentItem, paymentItem.Sum, orderFront.ToLogString()));
				}
				return paymentItem;
			}
		}

		/// <summary>
		/// Removes a donation that the order already has, matched by the id of the API payment
		/// item. It runs the same lock, register and session checks as AddDonation, adds rules on
		/// the item's own status, and converts a BrarovoException from the service into
		/// EntityUsingException.
		/// </summary>
		private void DeleteDonation(IUser user, IBaseOrderEntity orderFront, IxteMexApiV10Preview1::IxteMex.Api.Data.Payments.IPaymentItem apiPaymentItem)
		{
			if (orderFront == null)
				throw new ArgumentNullException("orderFront");
			if (apiPaymentItem == null)
				throw new ArgumentNullException("apiPaymentItem");

			using (var lockHolder = GetLockSilent(orderFront))
			{
				CheckLock(lockHolder);

				// This list also includes NeedsProcessing. The message prints it with raw
				// ToString, not with API names.
				var availableOrderStatusesForDonationDeleting = new[] { OrderStatus.NEW, OrderStatus.NeedsProcessing, OrderStatus.BILL };
				if (orderFront.Status.NotIn(availableOrderStatusesForDonationDeleting))
				{
					throw new ConstraintViolationException(
						"Cannot delete donation from order with “{0}” status. Available order statuses: {1}.",
						orderFront.Status.ToApiOrderStatus(),
						availableOrderStatusesForDonationDeleting.Join(", ", orderStatus => orderStatus.ToString()));
				}

				// No match gives null and an ArgumentException. Two donations with the same id
				// would make SingleOrDefault throw.
				var paymentItem = orderFront.Donations.SingleOrDefault(i => i.Id == apiPaymentItem.Id);
				if (paymentItem == null)
				{
					throw new ArgumentException(string.Format(
						"Order {0} doesn't contain donation ({1}).", orderFront.ToLogString(), apiPaymentItem.Id));
				}
				// Only a donation in Processed status can be removed; any other status is refused.
				if (paymentItem.Status != Brarovo.Data.PaymentItemStatus.Processed)
				{
					throw new ConstraintViolationException("Cannot unprocess donation in status “{0}”.", paymentItem.Status);
				}
				// A donation is refused only when all three hold. For example, IsExternal true,
				// IsProcessedExternally false and CanPaySilently false throws. If any one differs,
				// such as a non-external item, the method goes on.
				if (paymentItem.IsExternal && !paymentItem.IsProcessedExternally && !paymentItem.CanPaySilently(orderFront))
				{
					throw new ConstraintViolationException("Cannot unprocess external donation payment item that is not processed externally and doesn't support silent processing.");
				}

				var cashRegister = Services.LocalDevices.DefaultCashRegister;
				if (cashRegister == null)
				{
					throw new ConstraintViolationException("Default cash register is not configured.");
				}

				if (!Services.CafeSessions.IsCafeSessionOpen(cashRegister))
				{
					throw new ConstraintViolationException("Cafe session is closed on cash register {0}.", cashRegister.Id);
				}

				var orderBuilder = orderFront.CreateBuilder();
				using (var cafeSessionToken = Services.CafeSessions.TryUseCafeSession(cashRegister))
				{
					if (cafeSessionToken == null)
					{
						throw new CafeSessionException(
							"Cannot unprocess donation payment item because some cash operations are blocking the cash register “{0}”.",
							cashRegister.FriendlyName);
					}

					var cafeSession = Services.CafeSessions[cashRegister];

					Log.DebugFormat(
						"Donation payment item {0} (sum = {1}) deletion from order {2} started.",
						paymentItem,
						paymentItem.Sum,
						orderFront.ToLogString());

					// Only BrarovoException is wrapped. It is logged as a warning first and its
					// message is kept after the fixed prefix.
					try
					{
						Services.Orders.DeleteDonation(orderBuilder, cafeSession, paymentItem, user, lockHolder.LockedObjects, ServiceBackgroundRunner.SilentAction);
					}
					catch (BrarovoException ex)
					{
						Log.Warn(ex);
						throw new EntityUsingException(orderFront.Id, "Can't unprocess external donation for order. " + ex.Message);
					}

					Log.DebugFormat(
						"Donation payment item {0} (sum = {1}) deletion from order {2} completed.",
						paymentItem,
						paymentItem.Sum,
						orderFront.ToLogString());
				}
			}
		}

		/// <summary>
		/// Builds receipt markup for a cheque task on the given register. Prices and taxes are
		/// filled only when the task names an order that is found and closed; otherwise both stay
		/// null and go to GetReceiptMarkup as null.
		/// </summary>
		private Document GetReceiptMarkup(ChequeTask chequeTask, IxteMexApiV10Preview1::IxteMex.Api.Data.Device.CashRegisterChequeExtensions apiChequeExtensions, ICashRegisterInfo apiCashRegister)
		{
			if (chequeTask == null)
				throw new ArgumentNullException("chequeTask");

			if (apiCashRegister == null)
				throw new ArgumentNullException("apiCashRegister");

			// With no OrderId, orderFront is null without a lookup. TryGet can also give null, and
			// the null-conditional check below treats both cases the same.
			var orderFront = chequeTask.OrderId.HasValue ? Services.FrontEntities.TryGet<IBaseOrderEntity>(chequeTask.OrderId.Value) : null;

			IOrderTaxes orderTaxes = null;
			IOrderPrices orderPrices = null;
			if (orderFront?.CloseInfo != null)
			{
				// The order of steps matters: discounts are computed from the prices, and taxes
				// from prices and discounts together. ToList materializes the discounts once
				// before the tax call.
				orderPrices = Services.PriceList.CalculateOrGetFixedPriceInfos(orderFront);
				var orderDiscounts = Services.Discounts.ApplyOrGetFixedDiscounts(orderFront, orderPrices).ToList();
				orderTaxes = Services.PriceList.CalculateOrGetFixedTaxInfos(orderFront, orderPrices, orderDiscounts);
			}

			// Null API extensions fall back to a new default Brarovo extensions object, so the
			// markup call always gets one.
			var cashRegisterChequeExtensions = apiChequeExtensions?.ConvertToBrarovo() ?? new Brarovo.CashServer.Services.Data.CashRegisterChequeExtensions();

			// The register entity and its FullCheque value are taken from server entities by id,
			// not from the API register object.
			var crmEntity = Services.ServerEntities.Get<ICashRegister>(apiCashRegister.Id);
			var fullCheque = crmEntity.FullCheque;

			return new Document
			{
				Markup = Services.CashCheques.GetReceiptMarkup(
					chequeTask.ConvertToBrarovo(apiCashRegister.Id),
					cashRegisterChequeExtensions,
					fullCheque,
					crmEntity,
					orderPrices,
					orderTaxes)
			};
		}

		/// <summary>
		/// Returns markup for a report id. X_REPORT and Z_REPORT go through a dedicated executor
		/// that requires a register; any other id is looked up among the reports and calculated
		/// here. Every failure while calculating or building markup becomes ReportBuildException.
		/// </summary>
		private Document GetReportMarkupById(string reportId, ICashRegister cashRegister)
		{
			if (reportId == null)
				throw new ArgumentNullException("reportId");

			Log.Debug($"Plugin “{plugin.Name}” requests markup for report “{reportId}” with CashRegister “{cashRegister?.Name}” ({cashRegister?.Id}).");

			IReport report;
			// Example: "X_REPORT" sets zReport to false and "Z_REPORT" sets it to true. Only these
			// two ids make cashRegister mandatory.
			if (reportId == "X_REPORT" || reportId == "Z_REPORT")
			{
				if (cashRegister == null)
					throw new ArgumentNullException("cashRegister");

				var zReport = reportId == "Z_REPORT";
				report = Services.Reports.GetAndExecuteXReport(zReport, cashRegister);
			}
			else
			{
				// The first report with a matching id wins. A missing report and one marked
				// deleted are both reported as ArgumentOutOfRangeException on reportId.
				report = Services.Reports.GetReports(true).FirstOrDefault(r => r.Id == reportId);

				if (report == null)
					throw new ArgumentOutOfRangeException("reportId", reportId, "Report with Id “" + reportId + "” not found.");

				if (report.IsDeleted)
					throw new ArgumentOutOfRangeException("reportId", reportId, "Report with Id “" + reportId + "” was mark deleted.");

				// Only reports that need the server are refused while the server connection is
				// down.
				if (report.Requirements == ReportRequirements.RequiresServer && Services.RmsConnection.ConnectionStatus != ConnectionStatus.Connected)
					throw new ServerConnectionException("Server is not connected. Report “" + reportId + "” requires server connection.");

				// Here cashRegister may be null; it is assigned before Calculate so the
				// calculation sees it.
				report.CashRegister = cashRegister;

				// The X and Z path does not reach this block. Any exception from Calculate is
				// logged with the plugin name and rethrown with its message only.
				try
				{
					report.Calculate();
				}
				catch (Exception e)
				{
					Log.Warn("Report building “" + reportId + "” for plugin “" + plugin.Name + "” failed with error", e);
					throw new ReportBuildException(e.Message);
				}
			}

			// Markup failures are wrapped the same way for both paths.
			try
			{
				return new Document { Markup = report.GetMarkup() };
			}
			catch (Exception e)
			{
				Log.Warn("Report markup building “" + reportId + "” for plugin “" + plugin.Name + "” failed with error", e);
				throw new ReportBuildException(e.Message);
			}
		}

		private void PrintReceiptCheque(Guid cashRegisterId, Document document)
		{
			if (document == null)
			{
				throw new ArgumentNullException("document");
			}

			// The register is resolved by id from server entities before the markup goes to the
			// print manager.
			var cashRegister = Services.ServerEntities.Get<ICashRegister>(cashRegisterId);
            PrintManager.Instance.PrintReceiptCheque(cashRegister, document.Markup, false);
		}

		/// <summary>
		/// Requests locks with the current lockedObjectsToken. A failed lock, or no continuousLocks
		/// list, returns the result unchanged. Otherwise the result is stored in continuousLocks,
		/// its objects are added to the token so later requests build on them, and callers get an
		/// UnreleasableLockHolder wrapper instead of the result.
		/// </summary>
		private ILockHolder GetLockSilent(params ILockable[] entities)
		{
			var result = Services.Locks.GetLockSilent(lockedObjectsToken, entities);
			if (continuousLocks == null || !result.IsSuccessLock)
			{
				return result;
			}
			continuousLocks.Add(result);
			lockedObjectsToken = lockedObjectsToken.Concat(result.LockedObjects);
			return new UnreleasableLockHolder(result);
		}

		private static PrinterInfo GetPrinterQueueRefSource(IPrinterQueueRef printer)
		{
			return new PrinterInfo(printer.Id, printer.CheckIsConfigured);
		}

		/// <summary>
		/// Reads ServiceProviderFactory.PrinterService.Value on every access.
		/// </summary>
		private static PrinterService PrinterService => ServiceProviderFactory.PrinterService.Value;

		/// <summary>
		/// Gives the payment system name only when BaseType is an INonCashPaymentType whose
		/// PaymentSystem is set. Every other case gives an empty string, so the result is never
		/// null.
		/// </summary>
		private static string GetPaymentSystemKey(IPaymentType paymentType)
		{
			var type = paymentType.BaseType as INonCashPaymentType;
			if (type != null)
			{
				return type.PaymentSystem?.Name ?? string.Empty;
			}

			return string.Empty;
		}

		/// <summary>
		/// Starts a timed-pay service item after the lock, a NEW status and the user's access
		/// rights are checked. An item that is already started is refused. The order is rebuilt and
		/// saved, and only then is the manual-start event fired.
		/// </summary>
		private void StartService(IUser user, IBaseOrderEntity order, IOrderServiceItem sourceService)
		{
			using (var lockHolder = GetLockSilent(order))
			{
				CheckLock(lockHolder);

				EditSessionWriter.CheckOrderStatusIsNew(order.Status);
				EditSessionWriter.CheckOrderAccessPermissions(order, user);

				var orderBuilder = order.CreateBuilder();
				// The service is looked up through the builder, so the start is applied to the
				// builder's copy of the item.
				var serviceItem = EditSessionWriter.ConvertOrderServiceItem(sourceService, orderBuilder);
				if (serviceItem.IsStarted())
				{
					throw new InvalidOperationException(string.Format(
						"Service “{0}” ({1}) in order #{2} ({3}) is already started.",
						serviceItem.GetName(), serviceItem.Id, order.Number, order.Id));
				}

				Services.Orders.StartTimePayService(serviceItem, orderBuilder);

				// order is replaced by the rebuilt order, so both the save and the event see the
				// started service.
				order = orderBuilder.ToBaseOrder();
				order.Save(lockHolder.LockedObjects);
				Services.FrontEvents.FireServiceManualStarted(order, serviceItem);
			}
		}

		/// <summary>
		/// The mirror of StartService: it refuses an item that is not started, stops it through the
		/// builder, then saves the order and fires the manual-stop event.
		/// </summary>
		private void StopService(IUser user, IBaseOrderEntity order, IOrderServiceItem sourceService)
		{
			using (var lockHolder = GetLockSilent(order))
			{
				CheckLock(lockHolder);

				EditSessionWriter.CheckOrderStatusIsNew(order.Status);
				EditSessionWriter.CheckOrderAccessPermissions(order, user);

				var orderBuilder = order.CreateBuilder();
				var serviceItem = EditSessionWriter.ConvertOrderServiceItem(sourceService, orderBuilder);
				if (!serviceItem.IsStarted())
				{
					throw new InvalidOperationException(string.Format(
						"Service “{0}” ({1}) in order #{2} ({3}) is not started.",
						serviceItem.GetName(), serviceItem.Id, order.Number, order.Id));
				}

				Services.Orders.StopTimePayService(serviceItem, orderBuilder);

				order = orderBuilder.ToBaseOrder();
				order.Save(lockHolder.LockedObjects);
				Services.FrontEvents.FireServiceManualStopped(order, serviceItem);
			}
		}

		/// <summary>
		/// Fetches the server fingerprint parts synchronously and returns their SHA-256 hash, which
		/// is always 32 bytes. A BrarovoServiceException from the call becomes
		/// ExternalOperationFailedException.
		/// </summary>
		private static byte[] GetOrganizationFingerprint()
		{
			ServerFingerPrintsInfo serverFingerPrintsInfo;
			try
			{
				serverFingerPrintsInfo = ServiceClientFactory.AuthorizationService.GetCurrentFingerPrints().CallSync();
			}
			catch (BrarovoServiceException e)
			{
				throw new ExternalOperationFailedException(e.Message);
			}

			// Parts are joined in a fixed order (CrmId, HwId, InstallationPath, DbId) with nothing
			// between them. A missing part adds an empty string, and a changed order would give a
			// different hash.
			var fingerprint = serverFingerPrintsInfo.CrmId ?? string.Empty;
			fingerprint += serverFingerPrintsInfo.HwId ?? string.Empty;
			fingerprint += serverFingerPrintsInfo.InstallationPath ?? string.Empty;
			fingerprint += serverFingerPrintsInfo.DbId?.ToString() ?? string.Empty;
			var fingerprintBytes = System.Text.Encoding.UTF8.GetBytes(fingerprint);
			using (var sha256 = new System.Security.Cryptography.SHA256CryptoServiceProvider())
				return sha256.ComputeHash(fingerprintBytes);
		}

		/// <summary>
		/// All three strings are required, but orderId is not checked. The transaction is handed to
		/// UpdateTasksQueueManager, not sent from here.
		/// </summary>
		private void SendHrsCardTransactionToServer(Guid orderId, string guestName, string guestId, string roomNumber)
		{
			if (guestName == null)
				throw new ArgumentNullException("guestName");
			if (guestId == null)
				throw new ArgumentNullException("guestId");
			if (roomNumber == null)
				throw new ArgumentNullException("roomNumber");

			// Each call gets a new id and is stamped with local time from DateTime.Now.
			var cardTransaction = new HrsCardTransaction(Guid.NewGuid(), DateTime.Now)
			{
				OrderId = orderId,
				GuestName = guestName,
				GuestHrsIdentifier = guestId,
				RoomNumber = roomNumber,
			};

			Services.CashServer.UpdateTasksQueueManager.AddEntityToUpdateQueue(cardTransaction);
		}

		/// <summary>
		/// Loads one past order by id and converts it to the API type. A null result becomes
		/// EntityNotFoundException, and a BrarovoServiceException is logged at info level and
		/// rethrown as ServerConnectionException.
		/// </summary>
		private static IxteMexApiV10Preview1::IxteMex.Api.Data.Orders.PastOrder GetPastOrder(Guid orderId)
		{
			try
			{
				var past = Services.PastOrders.TryGetPastOrderById(orderId, null);

				if (past == null)
				{
					throw new EntityNotFoundException(orderId, "Cannot find past order with specified order Id: {0}.", orderId);
				}

				return past.ToApiPastOrder();
			}
			catch (BrarovoServiceException ex)
			{
				Log.InfoFormat("Could not connect to the server to search past order by specified order Id: {0}.", orderId);
				throw new ServerConnectionException(ex.Message);
			}
		}

		/// <summary>
		/// The search runs on the server with the arguments unchanged. ToList runs inside the try,
		/// so a BrarovoServiceException raised while the results are enumerated is caught as well.
		/// </summary>
		private static IReadOnlyCollection<IxteMexApiV10Preview1::IxteMex.Api.Data.Orders.PastOrder> GetPastOrderByCloseTimeIntervalAndNumber(int? orderNumber, DateTime? minCloseTime, DateTime? maxCloseTime, bool isEndOfOrderNumber)
		{
			try
			{
				return
					Services.PastOrders.GetPastOrdersByNumber(orderNumber, minCloseTime, maxCloseTime, isEndOfOrderNumber)
						.Select(i => i.ToApiPastOrder())
						.ToList();
			}
			catch (BrarovoServiceException ex)
			{
				// The three-month and now defaults affect only this log text; the search itself
				// got the nulls. For example, with both bounds null the log shows three months
				// back until the current time.
				Log.InfoFormat("Could not connect to the server to search past orders by specified interval: {0} - {1}{2}.",
					(minCloseTime ?? DateTime.Now.AddMonths(-3)).ToString(CultureInfo.InvariantCulture),
					(maxCloseTime ?? DateTime.Now).ToString(CultureInfo.InvariantCulture),
					orderNumber.HasValue ? (" with specified number: " + orderNumber.Value) : string.Empty);
				throw new ServerConnectionException(ex.Message);
			}
		}

		/// <summary>
		/// Same pattern, filtered by a payment sum range plus the optional close-time bounds.
		/// </summary>
		private static IReadOnlyCollection<IxteMexApiV10Preview1::IxteMex.Api.Data.Orders.PastOrder> GetPastOrdersByPaymentSum(decimal minSum, decimal maxSum, DateTime? minCloseTime, DateTime? maxCloseTime)
		{
			try
			{
				return
					Services.PastOrders.GetPastOrdersByPaymentSum(minSum, maxSum, minCloseTime, maxCloseTime)
						.Select(i => i.ToApiPastOrder())
						.ToList();
			}
			catch (BrarovoServiceException ex)
			{
				// The sums are logged in invariant culture, so a decimal such as 12.5 always
				// prints with a dot.
				Log.InfoFormat("Could not connect to the server to search past orders by specified interval: {0} - {1} with specified payment sum interval: {2} - {3}.",
					(minCloseTime ?? DateTime.Now.AddMonths(-3)).ToString(CultureInfo.InvariantCulture),
					(maxCloseTime ?? DateTime.Now).ToString(CultureInfo.InvariantCulture),
					minSum.ToString(CultureInfo.InvariantCulture),
					maxSum.ToString(CultureInfo.InvariantCulture));
				throw new ServerConnectionException(ex.Message);
			}
        }

        /// <summary>
        /// Same pattern, matched on the external number. isPartOfExternalNumber is passed on
        /// unchanged.
        /// </summary>
        private static IReadOnlyCollection<IxteMexApiV10Preview1::IxteMex.Api.Data.Orders.PastOrder> GetPastOrderByCloseTimeIntervalAndExternalNumber(string externalNumber, DateTime? minCloseTime, DateTime? maxCloseTime, bool isPartOfExternalNumber)
        {
            try
            {
                return
                    Services.PastOrders.GetPastOrdersByExternalNumber(externalNumber, minCloseTime, maxCloseTime, isPartOfExternalNumber)
                        .Select(i => i.ToApiPastOrder())
                        .ToList();
            }
            catch (BrarovoServiceException ex)
            {
                // The number appears in the log only when it is not null.
                Log.InfoFormat("Could not connect to the server to search past orders by specified interval: {0} - {1}{2}.",
                    (minCloseTime ?? DateTime.Now.AddMonths(-3)).ToString(CultureInfo.InvariantCulture),
                    (maxCloseTime ?? DateTime.Now).ToString(CultureInfo.InvariantCulture),
                    externalNumber != null ? (" with specified external number: " + externalNumber) : string.Empty);
                throw new ServerConnectionException(ex.Message);
            }
        }

		/// <summary>
		/// Reverses a whole past order by passing all its items together with the order itself.
		/// </summary>
		private void StornoPastOrder(IUser user, IxteMexApiV10Preview1::IxteMex.Api.Data.Orders.PastOrder pastOrder, IPaymentType paymentType, IRemovalType removalType, IRestaurantSection restaurantSection, IOrderType orderType, ChequeAdditionalInfo chequeAdditionalInfo, TaxationSystem? apiTaxationSystem, OrganizationDetailsInfo apiOrganizationDetailsInfo)
		{
			StornoPastOrderItemsImpl(user, pastOrder, pastOrder.Items.ToList(), paymentType, removalType, restaurantSection, orderType, chequeAdditionalInfo, apiTaxationSystem, apiOrganizationDetailsInfo);
		}

		/// <summary>
		/// Reverses only the given items; no past order is passed, so the implementation gets null
		/// for it.
		/// </summary>
		private void StornoPastOrderItems(IUser user, IReadOnlyCollection<PastOrderItem> items, IPaymentType paymentType, IRemovalType removalType, IRestaurantSection restaurantSection, IOrderType orderType, ChequeAdditionalInfo chequeAdditionalInfo, TaxationSystem? apiTaxationSystem, OrganizationDetailsInfo apiOrganizationDetailsInfo)
		{
			StornoPastOrderItemsImpl(user, null, items, paymentType, removalType, restaurantSection, orderType, chequeAdditionalInfo, apiTaxationSystem, apiOrganizationDetailsInfo);
		}
	}
}
