extern alias IxteMexApiV7;
using System;
using System.Linq;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Core;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.PriceList;
using Brarovo.CashServer.Services.Data.Reports;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Data;
using Brarovo.Framework.Common;
using Brarovo.Framework.Data;
using IxteMex.Api.Common;
using IxteMexApiV7::IxteMex.Api.Data.Device;
using IxteMexApiV7::IxteMex.Api.Data.Device.Tasks;
using IxteMexApiV7::IxteMex.Api.Data.Print;
using IxteMexApiV7::IxteMex.Api.Exceptions;
using IxteMex.Api.Extensions;
using IxteMexApiV7::IxteMex.Api.Extensions;
using IxteMex.Api.Print;
using IxteMex.Api.V7.Editors;
using IxteMex.Api.V7.Extensions;
using IxteMex.Common.MvcFramework;
using IxteMex.Common.MvcFramework.ModelInterfaces.CafeSession;

namespace IxteMex.Api.V7
{
	using IxteMexApiV7::IxteMex.Api;
	sealed internal partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal
	{
		/// <summary>
		/// Закрытие кафе сессии.
		/// </summary>
		/// <param name="user">Пользователь, закрывающий кафе сессию</param>
#if REPEAT_OF_OperationServiceInternal
		// a repeat: the built copy stands in OperationServiceInternal.DonationsCafeSessionsAndReceipts.cs
		private void CloseCafeSession(IUser user)
		{
			EditSessionWriter.CheckPermission(user, "close cafe session", Permission.CAN_CLOSE_SESSION);
			if (Services.Config.Group.Current.AllowFiscalGroupOverride.MultiCashRegisterConfiguration)
			{
				throw new ConstraintViolationException("Cafe session closing is not supported for multi cash register configuration.");
			}
			if (!user.OnlyForPlugins && !Services.Users.HasPersonalSession(user))
			{
				throw new ConstraintViolationException("Cafe session closing needs open personal session for {0}.", user.Name);
			}
			var vCashRegister = Services.LocalDevices.DefaultCashRegister;
			if (vCashRegister == null)
			{
				throw new ConstraintViolationException("Default cash register is not configured.");
			}
			if (!Services.CafeSessions.IsCafeSessionOpen(vCashRegister))
			{
				throw new ConstraintViolationException("Cafe session is already close on cash register “{0}”.", vCashRegister.FriendlyName);
			}

			Log.DebugFormat("Trying to close cafe session.");

			// The management handle blocks other cash operations on the register for the whole
			// close; null means another operation already holds the register.
			using (var manageSessionDisposable = Services.CafeSessions.TryManageCafeSession(vCashRegister, true))
			{
				if (manageSessionDisposable == null)
				{
					throw new CafeSessionException("Cannot start cafe session closing because some cash operations are blocking the cash register “{0}”.", vCashRegister.FriendlyName);
				}

				// A non-null result, even an empty one, blocks the close, unlike the wrong-payment
				// check below, which accepts null or empty.
				var vOrdersInProcessingStatus = Services.CafeSessions.ListOfOrdersInProcessingStatusBeforeSessionClose();
				if (vOrdersInProcessingStatus != null)
				{
					throw new CafeSessionException("Cannot close cafe session. Orders with payment in process are found: " + vOrdersInProcessingStatus.ToLogString() + ". To reset orders to a consistent state and be able to close the cafe session, restart application.");
				}

				var vCafeSession = Services.CafeSessions[vCashRegister];
				if (vCafeSession == null)
				{
					throw new InvalidOperationException("Cash register has been blocked for cafe session closing, but cafe session doesn't exist.");
				}

				var vOrdersWithWrongPaymentStatus = Services.CafeSessions.ListOfOrdersWithWrongPaymentStatusBeforeSessionClose(vCafeSession);
				if (!vOrdersWithWrongPaymentStatus.IsNullOrEmpty())
				{
					throw new CafeSessionException("Cannot close cafe session. Closed orders with wrong payment status are found: " + vOrdersWithWrongPaymentStatus + ". Orders should be returned properly then the cafe session will be able to be closed.");
				}

				var vEntities = Services.CafeSessions.CollectCafeSessionRelatedEntities(vCafeSession);
				var vClosableEntities = vEntities.GetLockables().ToArray();
				ILockHolder vLock = null;
				try
				{
					// Locking is skipped when nothing lockable is related, so vLock can stay null;
					// the finally block and the removal step both allow for that.
					if (vClosableEntities.Length != 0)
					{
						vLock = GetLockSilent(vClosableEntities);
						CheckLock(vLock);
					}

					if (Services.Users.GetAllPersonalSessions().Any() &&
						Services.Config.CafeSetup.Instance.CafeSessionSettings.PersonalSessionsVerificationSetup.In(CafeSessionClosePersonalSessionsVerificationSetup.CLOSE_ALL, CafeSessionClosePersonalSessionsVerificationSetup.CLOSE_OUT_SHEDULE))
					{
						throw new CafeSessionException("Cannot close cafe session because there are open personal sessions which requiring to be closed.");
					}

					// Only New or Bill orders without a reservation count as open. A
					// non-table-service order from another terminal counts only in tab mode.
					var vOrders = GetOrders(false, true).Cast<ICommonOrderEntity>().Where(o =>
							{
								if (!o.Status.In(OrderStatus.NEW, OrderStatus.BILL))
								{
									return false;
								}
								if (!o.IsTableServiceOrder() && (o.OwnerTerminalId != Services.LocalDevices.LocalTerminal.Id && !Services.Config.Group.Current.IsTabMode))
								{
									return false;
								}
								return o.ReserveId == Guid.Empty;
							}).ToList();
					// Open orders block the close outright when the setup is CLOSE_ALL. Otherwise
					// they are carried over, and any billed order needs only the billed-orders
					// permission, while unbilled-only sets need both permissions.
					if (vOrders.Any())
					{
						if (Services.Config.CafeSetup.Instance.CafeSessionSettings.OpenOrdersSetup == CafeSessionCloseOpenOrdersSetup.CLOSE_ALL)
						{
							throw new CafeSessionException("Cannot close cafe session because there are open orders in New or Bill status.");
						}
						if (vOrders.Any(o => o.Status == OrderStatus.BILL))
						{
							EditSessionWriter.CheckPermission(user, "transfer unclosed billed orders",
								Permission.CAN_CLOSE_SESSION_WITH_UNCLOSED_ORDERS);
						}
						else
						{
							EditSessionWriter.CheckPermission(user, Brarovo.CashServer.Services.PermissionsCheckMode.All, "transfer unclosed orders",
								Permission.CAN_CLOSE_SESSION_WITH_UNCLOSED_ORDERS,
								Permission.CAN_CLOSE_SESSION_WITH_UNCLOSED_UNBILLED_ORDERS);
						}
					}

					// The delivery model is queried on the main thread, so this call waits for the
					// dispatcher.
					var bHasPreparedDeliveries = MainThreadDispatcher.Execute(() =>
						ModelFactoryForApi.Instance.GetDeliveriesForCloseCafeSessionForApi(vCafeSession.Id)
								.Any(d =>
									d.Status.In(OrderDeliveryCloseInfoStatus.Paid, OrderDeliveryCloseInfoStatus.Prepaid,
												OrderDeliveryCloseInfoStatus.Outdated)));
					if (bHasPreparedDeliveries)
					{
						throw new CafeSessionException("Cannot close cafe session because there are paid or prepaid, or outdated deliveries.");
					}

					// Plugins are notified only after every blocking check has passed, so no
					// notification is sent for a close that was refused.
					Services.ApiExtensions.Notifications.OnCafeSessionClosing(vCashRegister);

					Log.Debug("Calculating session cash");
					var vSessionCash = vCafeSession.GetCash();
					// The X report is built before the session is closed so its markup reflects
					// the open session and can go into the close call.
					var vReportMarkup = Services.Reports.GetAndExecuteXReport(true, vCashRegister).GetMarkup();
					var vPayOutAmount = 0.0m;

					var authData = Services.DataFactory.CreateAuthData(user);

					// With this license module present no pay-out happens, so the payout stays 0
					// and all session cash remains in the drawer; for example, cash 1500 gives
					// payout 0 and remainder 1500.
					if (!Services.License.IsModulePresent(21052601))
					{
						Log.Debug("Executing pay out.");
						vPayOutAmount = vSessionCash;
						bool changeFixed = false;
						// The payout amount is passed by reference and may be adjusted by the
						// call; the remainder below uses the adjusted value, e.g. cash 1500 with
						// payout 1200 leaves 300.
						var postResult = vCafeSession.DoPayOutOnClose(authData, user, ref vPayOutAmount,
							vCashRegister.GetZeroCashOnClose(), ref changeFixed, PluginCallerDeterminator.Instance, null);
						if (!postResult.Success)
						{
							Log.ErrorFormat("Failed execute pay out: {0}", postResult.Message);
							throw new CafeSessionException("Failed execute pay out: {0}", postResult.Message);
						}
					}

					Log.Debug("Creating session close parameters.");
					var vParameters = Services.CafeSessions.GetSessionCloseParameters(vPayOutAmount,
						vSessionCash - vPayOutAmount, vSessionCash, authData, user,
						false);

					Log.Debug("Closing cafe session.");
					string vErrorMessage;
					var vSessionClosed = Services.CafeSessions.CloseActiveCafeSession(vParameters, vCashRegister, vReportMarkup, out vErrorMessage,
						PluginCallerDeterminator.Instance);
					if (!vSessionClosed)
					{
						Log.ErrorFormat("Failed to close session: {0}", vErrorMessage);
						throw new CafeSessionException("Failed to close cafe session: {0}", vErrorMessage);
					}

					Log.Debug("Firing whole pay out event and printing cheque.");
					// This step runs only after a successful close, so the pay-out event and
					// cheque are not produced for a failed close.
					vCafeSession.CompletePayOutOnClose(authData, user, vPayOutAmount);

					if (vCashRegister.IsOfdSupported)
					{
						// The cash left in the drawer becomes the opening book cash for registers
						// with OFD support.
						vCashRegister.AddOrUpdateStartBookCash(vSessionCash - vPayOutAmount);
					}

					Log.Debug("Removing session data.");
					// When nothing was locked, an empty token is passed instead of null.
					Services.CafeSessions.RemoveCafeSessionRelatedData(vCafeSession, vEntities, vLock?.LockedObjects ?? LockedObjectsTokenExtensions.Empty);
				}
				finally
				{
					// Disposing an unreleasable holder leaves the lock in the continuous set.
					vLock?.Dispose();
				}
			}
		}

		private Document GetReceiptMarkup(ChequeTask chequeTask, IxteMexApiV7::IxteMex.Api.Data.Device.CashRegisterChequeExtensions apiChequeExtensions, ICashRegisterInfo apiCashRegister)
		{
			if (chequeTask == null)
			{
				throw new ArgumentNullException(nameof(chequeTask));
			}
			if (apiCashRegister == null)
			{
				throw new ArgumentNullException(nameof(apiCashRegister));
			}

			var vOrder = Services.FrontEntities.TryGet<IBaseOrderEntity>(chequeTask.OrderId);
			var vTaxItems = default(IOrderTaxes);
			var vPriceInfo = default(IOrderPrices);
			// Prices, discounts and taxes are computed only for closed orders; otherwise null is
			// passed and the markup is built without them.
			if (vOrder?.CloseInfo != null)
			{
				vPriceInfo = Services.PriceList.CalculateOrGetFixedPriceInfos(vOrder);
				var vAppliedDiscountItems = Services.Discounts.ApplyOrGetFixedDiscounts(vOrder, vPriceInfo).ToList();
				vTaxItems = Services.PriceList.CalculateOrGetFixedTaxInfos(vOrder, vPriceInfo, vAppliedDiscountItems);
			}

			// A missing extension set is replaced by an empty one, so the markup builder never
			// receives null.
			var vReceiptPaymentInfo = apiChequeExtensions != null ? apiChequeExtensions.ConvertToBrarovo() : new Brarovo.CashServer.Services.Data.CashRegisterChequeExtensions();

			var vAgentCashRegister = Services.ServerEntities.Get<ICashRegister>(apiCashRegister.Id);

			var document = new Document();
			document.Markup = Services.CashCheques.GetReceiptMarkup(chequeTask.ConvertToBrarovo(apiCashRegister.Id), vReceiptPaymentInfo, vAgentCashRegister.FullCheque, vAgentCashRegister, vPriceInfo, vTaxItems);
			return document;
		}

		private Document GetReportMarkupById(string reportId, ICashRegister cashRegister)
		{
			if (reportId == null)
			{
				throw new ArgumentNullException(nameof(reportId));
			}

			Log.Debug($"Plugin “{plugin.Name}” requests markup for report “{reportId}” with CashRegister “{cashRegister?.Name}” ({cashRegister?.Id}).");

			IReport report;
			// X and Z reports are built on demand for the register, and only these need a non-null
			// register; other reports may run with a null register.
			bool isXOrZReportRequest = (reportId == "X_REPORT" || reportId == "Z_REPORT");
			//если запросили построение X Отчета или Z Отчета, то строим его принудительно
			if (isXOrZReportRequest)
			{
				if (cashRegister == null)
				{
					throw new ArgumentNullException(nameof(cashRegister));
				}
				report = Services.Reports.GetAndExecuteXReport(reportId == "Z_REPORT", cashRegister);
			}
			//иначе запускаем запрошенный отчет
			else
			{
				report = Services.Reports.GetReports().FirstOrDefault(r => r.Id == reportId);
				if (report == null)
				{
					throw new ArgumentOutOfRangeException(nameof(reportId), reportId, $"Report with Id “{reportId}” not found.");
				}

				// Reports marked as needing the server need a live server connection; reports with
				// any other requirement skip this check.
				if (report.Requirements == ReportRequirements.RequiresServer && Services.RmsConnection.ConnectionStatus != ConnectionStatus.Connected)
				{
					throw new ServerConnectionException($"Server is not connected. Report “{reportId}” requires server connection.");
				}

				report.CashRegister = cashRegister;
				try
				{
					report.Calculate();
				}
				catch (Exception ex)
				{
					Log.Warn($"Report building “{reportId}” for plugin “{plugin.Name}” failed with error", ex);
					// Only the message is kept in the thrown exception; the full exception is
					// written to the log on the line above.
					throw new ReportBuildException(ex.Message);
				}
			}

			try
			{
				var document = new Document();
				document.Markup = report.GetMarkup();
				return document;
			}
			catch (Exception ex)
			{
				Log.Warn($"Report markup building “{reportId}” for plugin “{plugin.Name}” failed with error", ex);
				throw new ReportBuildException(ex.Message);
			}
		}

		private void PrintReceiptCheque(Guid cashRegisterId, Document document)
		{
			if (document == null)
			{
				throw new ArgumentNullException(nameof(document));
			}

			var agentCashRegister = Services.ServerEntities.Get<ICashRegister>(cashRegisterId);
			PrintManager.Instance.PrintReceiptCheque(agentCashRegister, document.Markup);
		}

		private ILockHolder GetLockSilent(params ILockable[] entities)
		{
			var splitLock = Services.Locks.GetLockSilent(lockedObjectsToken, entities);
			// When no continuous lock set is active, or the lock failed, the caller gets the raw
			// holder and owns its release. Otherwise the lock joins the continuous set and its
			// objects are added to the token, so later locks in the same set see them as already
			// held.
			if (continuousLocks == null || !splitLock.IsSuccessLock)
			{
				return splitLock;
			}
			continuousLocks.Add(splitLock);
			lockedObjectsToken = lockedObjectsToken.Concat(splitLock.LockedObjects);
			// The wrapper keeps the caller's using block or Dispose from releasing a lock that
			// belongs to the continuous set.
			return new UnreleasableLockHolder(splitLock);
		}

		private static PrinterInfo GetPrinterRefSource(IPrinterRef printer)
		{
			return new PrinterInfo(printer.Id, printer.CheckIsConfigured);
		}

		private static PrinterService PrinterService
		{
			get { return ServiceProviderFactory.PrinterService.Value; }
		}

		private static ICafeSession GetCafeSessionByCashRegister(ICashRegister cashRegister)
		{
			// SingleOrDefault throws when the register has more than one session and returns null
			// when it has none.
			return Services.FrontEntities.GetAll<ICafeSession>(s => s.CashRegister.Id == cashRegister.Id).SingleOrDefault();
		}

		private static string GetPaymentSystemKey(IPaymentType paymentType)
		{
			var nonCashPaymentType = paymentType.BaseType as INonCashPaymentType;
			// Cash and other non-noncash payment types, and noncash types without a payment
			// system, give an empty key.
			return nonCashPaymentType != null ? nonCashPaymentType.PaymentSystem?.Name ?? string.Empty : string.Empty;
		}
#endif

		internal void StartService(IUser user, IBaseOrderEntity order, IxteMexApiV7::IxteMex.Api.Data.Orders.IOrderServiceItem sourceService)
		{
			// The order is locked before the status, permission and started checks, so no one can
			// change it between the checks and the save.
			using (var splitLock = GetLockSilent(order))
			{
				CheckLock(splitLock);
				EditSessionWriter.CheckOrderStatusIsNew(order.Status);
				EditSessionWriter.CheckOrderAccessPermissions(order, user);
				var orderBuilder = order.CreateBuilder();
				var serviceBuilder = EditSessionWriter.ConvertOrderServiceItem(sourceService, orderBuilder);
				if (serviceBuilder.IsStarted())
				{
					throw new InvalidOperationException($"Service “{serviceBuilder.GetName()}” ({serviceBuilder.Id}) in order #{order.Number} ({order.Id}) is already started.");
				}
				Services.Orders.StartTimePayService(serviceBuilder, orderBuilder);
				// The order is rebuilt from the builder and saved under the same lock, and the
				// event fires only after a successful save.
				order = orderBuilder.ToBaseOrder();
				order.Save(splitLock.LockedObjects);
				Services.FrontEvents.FireServiceManualStarted(order, serviceBuilder);
			}
		}

		internal void StopService(IUser user, IBaseOrderEntity order, IxteMexApiV7::IxteMex.Api.Data.Orders.IOrderServiceItem sourceService)
		{
			using (var splitLock = GetLockSilent(order))
			{
				CheckLock(splitLock);
				EditSessionWriter.CheckOrderStatusIsNew(order.Status);
				EditSessionWriter.CheckOrderAccessPermissions(order, user);
				var orderBuilder = order.CreateBuilder();
				var serviceBuilder = EditSessionWriter.ConvertOrderServiceItem(sourceService, orderBuilder);
				if (!serviceBuilder.IsStarted())
				{
					throw new InvalidOperationException($"Service “{serviceBuilder.GetName()}” ({serviceBuilder.Id}) in order #{order.Number} ({order.Id}) is not started.");
				}
				Services.Orders.StopTimePayService(serviceBuilder, orderBuilder);
				order = orderBuilder.ToBaseOrder();
				order.Save(splitLock.LockedObjects);
				Services.FrontEvents.FireServiceManualStopped(order, serviceBuilder);
			}
		}

		internal static byte[] GetOrganizationFingerprint()
		{
			Brarovo.Data.ServerFingerPrintsInfo fingerPrintsInfo;
			try
			{
				fingerPrintsInfo = Brarovo.Data.ServiceClientFactory.AuthorizationService.GetCurrentFingerPrints().CallSync();
			}
			catch (Brarovo.Data.BrarovoServiceException ex)
			{
				throw new ExternalOperationFailedException(ex.Message);
			}

			// Parts are joined with no separator and nulls become empty, so the hash depends only
			// on the joined text. For example, "ab"+"c" and "a"+"bc" give the same fingerprint.
			var keyString = string.Concat(fingerPrintsInfo.CrmId ?? string.Empty, fingerPrintsInfo.HwId ?? string.Empty,
											  fingerPrintsInfo.InstallationPath ?? string.Empty,
											  fingerPrintsInfo.DbId?.ToString() ?? string.Empty);
			var keyData = System.Text.Encoding.UTF8.GetBytes(keyString);

			using (var algo = new System.Security.Cryptography.SHA256CryptoServiceProvider())
			{
				// The result is always a 32-byte SHA-256 digest of the UTF-8 bytes.
				return algo.ComputeHash(keyData);
			}
		}

		internal void SendHrsCardTransactionToServer(Guid orderId, string guestName, string guestId, string roomNumber)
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

			// Each call makes a new transaction id with a local timestamp, so a repeated call
			// queues a duplicate transaction rather than replacing one.
			var cardTransaction = new HrsCardTransaction(Guid.NewGuid(), DateTime.Now)
			{
				OrderId = orderId,
				GuestName = guestName,
				GuestHrsIdentifier = guestId,
				RoomNumber = roomNumber
			};
			Services.CashServer.UpdateTasksQueueManager.AddEntityToUpdateQueue(cardTransaction);
		}
	}
}
