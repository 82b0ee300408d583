/*
 * Implements plugin API operations on the cash server: deleting a processed donation, starting and
 * stopping time-paid services, building receipt and report markup, printing a receipt, hashing an
 * organization fingerprint, queueing a card transaction, and searching or reversing past orders.
 * The methods that change an order share one sequence: take a lock through GetLockSilent, check
 * it, validate the order, edit it through a builder, then save or delegate with the holder's
 * locked objects. GetLockSilent reads and updates the shared lockedObjectsToken and
 * continuousLocks fields, so later locks in a continuous sequence include the objects already
 * locked. Past-order lookups log BrarovoServiceException and rethrow it as
 * ServerConnectionException.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.IO.Pipes;
using System.Linq;
using System.Reactive.Subjects;
using System.Security.Cryptography;
using System.Text;
using log4net;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Core;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.PriceList;
using Brarovo.CashServer.Services.Data.Reports;
using Brarovo.CashServer.Services.DisplayedSales;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.CashServer.Services.FileStorage;
using Brarovo.CashServer.Services.Helpers;
using Brarovo.Data;
using Brarovo.Data.Devices;
using IxteMex.Api.Data.Common;
using IxteMex.Api.Data.CookingCenter;
using IxteMex.Api.Data.Device;
using IxteMex.Api.Data.Device.Tasks;
using IxteMex.Api.Data.Layout;
using IxteMex.Api.Data.Localization;
using IxteMex.Api.Data.Orders;
using IxteMex.Api.Data.Organization;
using IxteMex.Api.Data.Payments;
using IxteMex.Api.Data.Plugins;
using IxteMex.Api.Data.Print;
using IxteMex.Api.Data.Schedule;
using IxteMex.Api.Data.User;
using IxteMex.Api.Data.View;
using IxteMex.Api.Editors;
using IxteMex.Api.Exceptions;
using IxteMex.Api.Extensions;
using IxteMex.Api.Print;
using IxteMex.Api.V9;
using IxteMex.Api.V9Preview6.Editors;
using IxteMex.Api.V9Preview6.Exceptions;
using IxteMex.Api.V9Preview6.Extensions;
using Brarovo.Framework.Common;
using Brarovo.Framework.Data;
using PaymentSystemType = Brarovo.CashServer.Services.Data.PaymentSystemType;
using CashRegisterChequeExtensions = Brarovo.CashServer.Services.Data.CashRegisterChequeExtensions;

namespace IxteMex.Api.V9Preview6
{
	internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal
	{
		#region IOperationServiceInternal Members
		/// <summary>
		/// Removes a processed donation from an order. Checks run in this order: lock, order
		/// status, donation presence, processed state, external-processing ability, default cash
		/// register, then open cafe session. Only after all of them pass is a session handle taken
		/// and the work handed to Services.Orders.DeleteDonation.
		/// </summary>
		private void DeleteDonation(IUser user, IBaseOrderEntity orderFront, Data.Payments.IPaymentItem apiPaymentItem)
		{
			if (orderFront == null)
			{
				throw new ArgumentNullException(nameof(orderFront));
			}

			if (apiPaymentItem == null)
			{
				throw new ArgumentNullException(nameof(apiPaymentItem));
			}

			using (var lockHolder = GetLockSilent(orderFront))
			{
				CheckLock(lockHolder);
				// Only New, Bill and Cooking orders allow deletion; the error message lists these
				// three converted to their API status names.
				var availableStatus = new[] { OrderStatus.New, OrderStatus.Bill, OrderStatus.Cooking };
				if (orderFront.Status.NotIn(availableStatus))
				{
					throw new ConstraintViolationException(
						"Cannot delete donation from order with “{0}” status. Available order statuses: {1}.", orderFront.Status.ToApiOrderStatus(),
						availableStatus.Join(", ", o => o.ToApiOrderStatus().ToString()));
				}

				// SingleOrDefault throws if two donations share the Id; when no donation matches
				// it yields null, which becomes the ArgumentException below.
				var donation = orderFront.Donations.SingleOrDefault(i => i.Id == apiPaymentItem.Id);
				if (donation == null)
				{
					throw new ArgumentException($"Order {orderFront.ToLogString()} doesn't contain donation ({apiPaymentItem.Id}).");
				}

				if (donation.Status != PaymentItemStatus.Processed)
				{
					throw new ConstraintViolationException("Cannot unprocess donation in status “{0}”.", donation.Status);
				}

				// An external donation passes only if it was already processed externally or can
				// be paid silently for this order; a non-external donation skips this check.
				if (donation.IsExternal && !donation.IsProcessedExternally && !donation.CanPaySilently(orderFront))
				{
					throw new ConstraintViolationException("Cannot unprocess external donation payment item that is not processed externally and doesn't support silent processing.");
				}

				// A missing default register or a closed cafe session is rejected before any
				// session handle is requested.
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
				// A null handle means cash operations are blocking the register; a non-null handle
				// is released when this block ends, after the deletion and its log lines.
				using (var cafeSessionHandle = Services.CafeSessions.TryUseCafeSession(cashRegister))
				{
					if (cafeSessionHandle == null)
					{
						throw new CafeSessionException("Cannot unprocess donation payment item because some cash operations are blocking the cash register “{0}”.",
							cashRegister.FriendlyName);
					}

					var cafeSession = Services.CafeSessions[cashRegister];
					Log.DebugFormat($"Donation payment item {donation} (sum = {donation.Sum}) deletion from order {orderFront.ToLogString()} started.");
					try
					{
						// Passing the holder's locked objects lets the deletion run under the lock
						// taken at the top of the method.
						Services.Orders.DeleteDonation(orderBuilder, cafeSession, donation, user, lockHolder.LockedObjects, ServiceBackgroundRunner.SilentAction);
					}
					catch (BrarovoException exception)
					{
						Log.Warn(exception);
						throw new EntityUsingException(orderFront.Id, $@"Can't unprocess external donation for order. {exception.Message}");
					}
					Log.DebugFormat($"Donation payment item {donation} (sum = {donation.Sum}) deletion from order {orderFront.ToLogString()} completed.");
				}

			}
		}

		/// <summary>
		/// Builds receipt markup for a cheque task. Prices are calculated only when the task's
		/// order is found among front entities and has CloseInfo; otherwise null prices are passed
		/// to the markup builder.
		/// </summary>
		private Document GetReceiptMarkup(ChequeTask chequeTask, Data.Device.CashRegisterChequeExtensions apiChequeExtensions, ICashRegisterInfo apiCashRegister)
		{
			if (chequeTask == null)
			{
				throw new ArgumentNullException(nameof(chequeTask));
			}

			if (apiCashRegister == null)
			{
				throw new ArgumentNullException(nameof(apiCashRegister));
			}

			var order = Services.FrontEntities.TryGet<IBaseOrderEntity>(chequeTask.OrderId);
			IOrderPrices orderPrices = order?.CloseInfo != null ? Services.PriceList.CalculateOrGetFixedPriceInfos(order) : null;

			// A null extensions argument is replaced by a default-constructed extensions object
			// rather than being passed on as null.
			var resChequeExtensions = apiChequeExtensions != null
				? apiChequeExtensions.ConvertToBrarovo()
				: new CashRegisterChequeExtensions();

			// The server-side register entity supplies both the FullCheque flag and the register
			// passed to markup building.
			var cashRegister = Services.ServerEntities.Get<ICashRegister>(apiCashRegister.Id);

			var reportDocument = new Document
			{
				Markup = Services.CashCheques.GetReceiptMarkup(chequeTask.ConvertToBrarovo(apiCashRegister.Id), resChequeExtensions, cashRegister.FullCheque, cashRegister, orderPrices)
			};

			return reportDocument;
		}

		/// <summary>
		/// Builds markup for a report chosen by Id. The two fixed Ids run an X report; any other Id
		/// is looked up, validated and calculated. Markup is then produced for either branch, and
		/// failures in calculation or markup come back as ReportBuildException.
		/// </summary>
		private Document GetReportMarkupById(string reportId, ICashRegister cashRegister)
		{
			if (reportId == null)
			{
				throw new ArgumentNullException(nameof(reportId));
			}

			Log.Debug(string.Format("Plugin “{0}” requests markup for report “{1}” with CashRegister “{2}” ({3}).",
				plugin.Name, reportId, cashRegister?.Name, cashRegister?.Id));

			IReport report;

			// "Z_REPORT" passes true to GetAndExecuteXReport and "X_REPORT" passes false. Only
			// these two Ids require a cash register; other reports accept a null one.
			if (reportId == "X_REPORT" || reportId == "Z_REPORT")
			{
				if (cashRegister == null)
				{
					throw new ArgumentNullException(nameof(cashRegister));
				}

				report = Services.Reports.GetAndExecuteXReport(reportId == "Z_REPORT", cashRegister);
			}
			else
			{
				// A missing report and a report marked deleted are both reported as
				// ArgumentOutOfRangeException on reportId.
				report = Services.Reports.GetReports(true).FirstOrDefault(r => r.Id == reportId);

				if (report == null)
				{
					throw new ArgumentOutOfRangeException(nameof(reportId), reportId, "Report with Id “" + reportId + "” not found.");
				}

				if (report.IsDeleted)
				{
					throw new ArgumentOutOfRangeException(nameof(reportId), reportId, "Report with Id “" + reportId + "” was mark deleted.");
				}

				// Reports whose requirements are RequiresServer are refused unless the server connection is
				// up.
				if (report.Requirements == ReportRequirements.RequiresServer && Services.RmsConnection.ConnectionStatus != ConnectionStatus.Connected)
				{
					throw new ServerConnectionException("Server is not connected. Report “" + reportId + "” requires server connection.");
				}

				// The register is assigned before Calculate. Any calculation failure is logged
				// with the plugin name and rethrown as ReportBuildException carrying only the
				// message.
				report.CashRegister = cashRegister;
				try
				{
					report.Calculate();
				}
				catch (Exception reportException)
				{
					Log.Warn("Report building “" + reportId + "” for plugin “" + plugin.Name + "” failed with error", reportException);
					throw new ReportBuildException(reportException.Message);
				}
			}

			Document reportDocument;
			// Markup generation is shared by both branches and wraps its failures the same way as
			// calculation does.
			try
			{
				reportDocument = new Document { Markup = report.GetMarkup() };
			}
			catch (Exception markupException)
			{
				Log.Warn("Report markup building “" + reportId + "” for plugin “" + plugin.Name + "” failed with error", markupException);
				throw new ReportBuildException(markupException.Message);
			}

			return reportDocument;
		}

		/// <summary>
		/// Resolves the register by Id from server entities and sends the document's markup to the
		/// print manager.
		/// </summary>
		private void PrintReceiptCheque(Guid cashRegisterId, Document document)
		{
			if (document == null)
			{
				throw new ArgumentNullException(nameof(document));
			}

			var cashRegister = Services.ServerEntities.Get<ICashRegister>(cashRegisterId);

			PrintManager.Instance.PrintReceiptCheque(cashRegister, document.Markup, false);
		}

		/// <summary>
		/// Locks the given entities, passing the objects already locked in lockedObjectsToken. When
		/// continuousLocks is null or the lock fails, the raw holder is returned. Otherwise the
		/// holder is kept in continuousLocks, its objects are appended to the token, and the caller
		/// gets it wrapped in UnreleasableLockHolder.
		/// </summary>
		private ILockHolder GetLockSilent(params ILockable[] entities)
		{
			var lockHolder = Services.Locks.GetLockSilent(lockedObjectsToken, entities);

			if (continuousLocks != null && lockHolder.IsSuccessLock)
			{
				continuousLocks.Add(lockHolder);
				// Each successful continuous lock extends the token, so the next GetLockSilent
				// call also passes these objects; for example, locking order A and then order B
				// sends A's objects along with B.
				lockedObjectsToken = lockedObjectsToken.Concat(lockHolder.LockedObjects);
				return new UnreleasableLockHolder(lockHolder);
			}

			return lockHolder;
		}

		private static PrinterInfo GetPrinterQueueRefSource(IPrinterQueueRef printer)
		{
			return new PrinterInfo(printer.Id, printer.CheckIsConfigured);
		}

		private static PrinterService PrinterService => ServiceProviderFactory.PrinterService.Value;

		/// <summary>
		/// The key is the payment system name for non-cash base types. Cash types, and non-cash
		/// types with no payment system or a null name, all give the empty string, so they share
		/// one key.
		/// </summary>
		private static string GetPaymentSystemKey(IPaymentType paymentType)
		{
			string key;
			if (paymentType.BaseType is INonCashPaymentType nonCashPaymentType)
			{
				key = nonCashPaymentType.PaymentSystem?.Name ?? string.Empty;
			}
			else
			{
				key = string.Empty;
			}

			return key;
		}

		/// <summary>
		/// Starts a time-paid service item in an order. The order must be New and accessible to the
		/// user. The item is converted into a builder attached to the order's builder, and a
		/// service that is already started is rejected.
		/// </summary>
		private void StartService(IUser user, IBaseOrderEntity order, IOrderServiceItem sourceService)
		{
			using (var lockHolder = GetLockSilent(order))
			{
				CheckLock(lockHolder);
				EditSessionWriter.CheckOrderStatusIsNew(order.Status);
				EditSessionWriter.CheckOrderAccessPermissions(order, user);
				var orderBuilder = order.CreateBuilder();
				var serviceBuilder = EditSessionWriter.ConvertOrderServiceItem(sourceService, orderBuilder);
				if (serviceBuilder.IsStarted())
				{
					var message =
						$"Service “{serviceBuilder.GetName()}” ({serviceBuilder.Id}) in order #{order.Number} ({order.Id}) is already started.";
					throw new InvalidOperationException(message);
				}

				// After the start, the builder is turned back into an order, saved under the held
				// locks, and the manual-start event is fired with the saved order.
				Services.Orders.StartTimePayService(serviceBuilder, orderBuilder);

				order = orderBuilder.ToBaseOrder();
				order.Save(lockHolder.LockedObjects);

			    Services.FrontEvents.FireServiceManualStarted(order, serviceBuilder);
			}
		}

		/// <summary>
		/// Mirrors StartService with the opposite precondition: the service must already be
		/// started, and the stop event is fired after the save.
		/// </summary>
		private void StopService(IUser user, IBaseOrderEntity order, IOrderServiceItem sourceService)
		{
			using (var lockHolder = GetLockSilent(order))
			{
				CheckLock(lockHolder);
				EditSessionWriter.CheckOrderStatusIsNew(order.Status);
				EditSessionWriter.CheckOrderAccessPermissions(order, user);
				var orderBuilder = order.CreateBuilder();
				var serviceBuilder = EditSessionWriter.ConvertOrderServiceItem(sourceService, orderBuilder);
				if (!serviceBuilder.IsStarted())
				{
					var message =
						$"Service “{serviceBuilder.GetName()}” ({serviceBuilder.Id}) in order #{order.Number} ({order.Id}) is not started.";
					throw new InvalidOperationException(message);
				}

				Services.Orders.StopTimePayService(serviceBuilder, orderBuilder);

				order = orderBuilder.ToBaseOrder();
				order.Save(lockHolder.LockedObjects);

			    Services.FrontEvents.FireServiceManualStopped(order, serviceBuilder);
			}
		}

		/// <summary>
		/// Joins CrmId, HwId, InstallationPath and the DbId string in that order, with no
		/// separators and with nulls treated as empty, and returns the 32-byte SHA-256 hash of the
		/// UTF-8 bytes.
		/// </summary>
		private static byte[] GetOrganizationFingerprint()
		{
			ServerFingerPrintsInfo fingerprintsInfo;
			try
			{
				// A service failure on the synchronous call is surfaced as
				// ExternalOperationFailedException with the same message.
				fingerprintsInfo = ServiceClientFactory.AuthorizationService.GetCurrentFingerPrints().CallSync();
			}
			catch (BrarovoServiceException e)
			{
				throw new ExternalOperationFailedException(e.Message);
			}

			var fingerprintString = (fingerprintsInfo.CrmId ?? String.Empty) +
			                        (fingerprintsInfo.HwId ?? String.Empty) +
			                        (fingerprintsInfo.InstallationPath ?? string.Empty) +
			                        ((fingerprintsInfo.DbId == null) ? String.Empty : fingerprintsInfo.DbId.ToString());

			var fingerprintBytes = Encoding.UTF8.GetBytes(fingerprintString);
			using var hasher = new SHA256CryptoServiceProvider();
			return hasher.ComputeHash(fingerprintBytes);
		}

		/// <summary>
		/// All three strings must be non-null, though empty strings are accepted. The record gets a
		/// new Guid and the local current time and is queued through the update tasks queue rather
		/// than sent in this call.
		/// </summary>
		private void SendHrsCardTransactionToServer(Guid orderId, string guestName, string guestId, string roomNumber)
		{
			if (guestName == null)
			{
				throw new ArgumentNullException(nameof(guestName));
			}

			if (guestId == null)
			{
				throw new ArgumentNullException(nameof(guestId));
			}

			if (roomNumber == null)
			{
				throw new ArgumentNullException(nameof(roomNumber));
			}

			var hrsCardTransactionData = new HrsCardTransaction(Guid.NewGuid(), DateTime.Now)
			{
				OrderId = orderId,
				GuestName = guestName,
				GuestHrsIdentifier = guestId,
				RoomNumber = roomNumber
			};
			Services.CashServer.UpdateTasksQueueManager.AddEntityToUpdateQueue(hrsCardTransactionData);
		}

		/// <summary>
		/// A null lookup result is reported as EntityNotFoundException; a service failure is logged
		/// and becomes ServerConnectionException.
		/// </summary>
		private static Data.Orders.PastOrder GetPastOrder(Guid orderId)
		{
			try
			{
				var pastOrderData = Services.PastOrders.TryGetPastOrderById(orderId);

				if (pastOrderData == null)
				{
					throw new EntityNotFoundException(orderId, "Cannot find past order with specified order Id: {0}.", orderId);
				}

				return pastOrderData.ToApiPastOrder();
			}
			catch (BrarovoServiceException e)
			{
				Log.InfoFormat("Could not connect to the server to search past order by specified order Id: {0}.", orderId);
				throw new ServerConnectionException(e.Message);
			}
		}

		/// <summary>
		/// ToList runs inside the try, so a BrarovoServiceException raised while the results are
		/// enumerated is also caught and translated.
		/// </summary>
		private static IReadOnlyCollection<Data.Orders.PastOrder> GetPastOrderByCloseTimeIntervalAndNumber(int? orderNumber, DateTime? minCloseTime,
			DateTime? maxCloseTime, bool isEndOfOrderNumber)
		{
			try
			{
				return Services.PastOrders.GetPastOrdersByNumber(orderNumber, minCloseTime, maxCloseTime, isEndOfOrderNumber)
					.Select(i => i.ToApiPastOrder()).ToList();
			}
			catch (BrarovoServiceException e)
			{
				// Missing bounds are filled with now minus three months and now only for the log
				// message; the service call itself receives the original nulls.
				Log.InfoFormat("Could not connect to the server to search past orders by specified interval: {0} - {1}{2}.",
					(minCloseTime ?? DateTime.Now.AddMonths(-3)).ToString(CultureInfo.InvariantCulture),
					(maxCloseTime ?? DateTime.Now).ToString(CultureInfo.InvariantCulture),
					orderNumber.HasValue ? " with specified number: " + orderNumber : string.Empty);
				throw new ServerConnectionException(e.Message);
			}
		}

		private static IReadOnlyCollection<Data.Orders.PastOrder> GetPastOrdersByPaymentSum(decimal minSum, decimal maxSum,
			DateTime? minCloseTime, DateTime? maxCloseTime)
		{
			try
			{
				return Services.PastOrders.GetPastOrdersByPaymentSum(minSum, maxSum, minCloseTime, maxCloseTime)
					.Select(i => i.ToApiPastOrder()).ToList();
			}
			catch (BrarovoServiceException e)
			{
				// Sums are formatted with the invariant culture, so the log reads the same under
				// any locale; for example 1500.5 always prints as "1500.5".
				Log.InfoFormat("Could not connect to the server to search past orders by specified interval: {0} - {1} with specified payment sum interval: {2} - {3}.",
					(minCloseTime ?? DateTime.Now.AddMonths(-3)).ToString(CultureInfo.InvariantCulture),
					(maxCloseTime ?? DateTime.Now).ToString(CultureInfo.InvariantCulture),
					minSum.ToString(CultureInfo.InvariantCulture),
					maxSum.ToString(CultureInfo.InvariantCulture));
				throw new ServerConnectionException(e.Message);
			}
		}

		private static IReadOnlyCollection<Data.Orders.PastOrder> GetPastOrderByCloseTimeIntervalAndExternalNumber(string externalNumber,
			DateTime? minCloseTime, DateTime? maxCloseTime, bool isPartOfExternalNumber)
		{
			try
			{
				return Services.PastOrders.GetPastOrdersByExternalNumber(externalNumber, minCloseTime, maxCloseTime, isPartOfExternalNumber)
					.Select(i => i.ToApiPastOrder()).ToList();
			}
			catch (BrarovoServiceException e)
			{
				Log.InfoFormat("Could not connect to the server to search past orders by specified interval: {0} - {1}{2}.",
					(minCloseTime ?? DateTime.Now.AddMonths(-3)).ToString(CultureInfo.InvariantCulture),
					(maxCloseTime ?? DateTime.Now).ToString(CultureInfo.InvariantCulture),
					externalNumber != null ? " with specified external number: " + externalNumber : string.Empty);
				throw new ServerConnectionException(e.Message);
			}
		}

		/// <summary>
		/// Reverses every item of a past order by passing the full item list together with the past
		/// order to the shared implementation.
		/// </summary>
		private void StornoPastOrder(
			IUser user,
			Data.Orders.PastOrder pastOrder,
			IPaymentType paymentType,
			IRemovalType removalType,
			IRestaurantSection restaurantSection,
			IOrderType orderType,
			ChequeAdditionalInfo chequeAdditionalInfo,
			TaxationSystem? apiTaxationSystem,
			OrganizationDetailsInfo apiOrganizationDetailsInfo)
		{
			StornoPastOrderItemsImpl(user, pastOrder, pastOrder.Items.ToList(), paymentType, removalType, restaurantSection, orderType,
				chequeAdditionalInfo, apiTaxationSystem, apiOrganizationDetailsInfo);
		}

		private void StornoPastOrderItems(IUser user,
			IReadOnlyCollection<PastOrderItem> items,
			IPaymentType paymentType,
			IRemovalType removalType,
			IRestaurantSection restaurantSection,
			IOrderType orderType,
			ChequeAdditionalInfo chequeAdditionalInfo,
			TaxationSystem? apiTaxationSystem,
			OrganizationDetailsInfo apiOrganizationDetailsInfo)
		{
			// Reverses a chosen set of items; the past order argument is null here, unlike
			// StornoPastOrder, so the implementation must work from the items alone.
			StornoPastOrderItemsImpl(user, null, items, paymentType, removalType, restaurantSection, orderType,
				chequeAdditionalInfo, apiTaxationSystem, apiOrganizationDetailsInfo);
		}
		#endregion
	}
}
