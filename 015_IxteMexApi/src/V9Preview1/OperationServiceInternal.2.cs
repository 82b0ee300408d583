/*
 * Implements a share of the plugin-facing operation service and the private cash helpers it holds.
 * The explicit interface methods check arguments and turn API objects into their stored
 * counterparts through the Get...Source helpers. They then call members of the same name inside a
 * PreventDisposing scope. Several of them refuse calls made through a notification handler's
 * service, meaning any extensionPoint other than Unknown. The private region opens and closes the
 * cafe session on the default cash register, opens a cash register session, runs a Z report and
 * works the drawer. Each of those device paths takes a manage or use token from CafeSessions first
 * and throws when the token comes back null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using System.Xml.Linq;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.AgentTasks;
using Brarovo.CashServer.Services.Data.Events;
using Brarovo.CashServer.Services.Data.Events.Types;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.CashServer.Services.Extensions.Marking;
using Brarovo.Data;
using IxteMex.Api.Common;
using IxteMex.Api.Data.Common;
using IxteMex.Api.Data.Device;
using IxteMex.Api.Data.Device.Results;
using IxteMex.Api.Data.Events;
using IxteMex.Api.Data.Kitchen;
using IxteMex.Api.Data.Orders;
using IxteMex.Api.Data.Products;
using IxteMex.Api.Data.Security;
using IxteMex.Api.Exceptions;
using IxteMex.Api.Extensions;
using IxteMex.Api.Localization;
using IxteMex.Api.V9Preview1.Data;
using IxteMex.Api.V9Preview1.MobileDevices;
using IxteMex.Api.V9Preview1.Convenience;
using IxteMex.Api.V9Preview1.Editors;
using IxteMex.Api.V9Preview1.Extensions;
using Brarovo.Framework.Common;
using BaseOrderStatus = Brarovo.CashServer.Services.Data.OrderStatus;
using CashRegisterAccount = Brarovo.CashServer.Services.Data.CashRegisterAccount;
using CashOperationItemType = IxteMex.Api.Data.Common.CashOperationItemType;
using CommonModel = IxteMex.Common.MVCFramework.ModelInterfaces;
using Document = IxteMex.Api.Data.Print.Document;
using IUser = Brarovo.CashServer.Services.Data.IUser;
using OpenDishSettings = IxteMex.Api.Data.Products.OpenDishSettings;
using UserInRole = Brarovo.CashServer.Services.Data.UserInRole;
using DataPermission = Brarovo.Data.Permission;
using StoredOpenDishSettings = Brarovo.CashServer.Services.Data.Orders.Items.OpenDishSettings;
using IxteMex.Api.Data.DataTransferObjects;
using Brarovo.CashServer.Services.Data.Orders.Items;
using System.Reactive.Concurrency;
using IxteMex.Api.V8Preview7.Data;
using Service = Brarovo.CashServer.Services.Service;

namespace IxteMex.Api.V9Preview1
{
    internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal
    {
        /// <summary>
        /// Credentials are checked before pastOrder, so a call with both null reports credentials.
        /// printer is optional: a null printer is passed on as a null source. The printer source is
        /// resolved before PreventDisposing is entered. The user is resolved from credentials
        /// inside the scope, after the extension point guard has passed.
        /// </summary>
        void IOperationServiceInternal.PrintCashMemoCheque([NotNull] PastOrder pastOrder, IPrintingDeviceInfo printer, [NotNull] ICredentials credentials)
        {
            if (credentials == null)
                throw new ArgumentNullException(nameof(credentials));
            if (pastOrder == null)
                throw new ArgumentNullException(nameof(pastOrder));
            // Only the default operation service, whose extension point is Unknown, may print. A
            // service given to a notification handler carries another extension point and gets
            // InvalidOperationException before any conversion or device work.
            if (extensionPoint != ExtensionPoint.Unknown)
            {
                throw new InvalidOperationException(string.Format("Method “PrintCashMemoCheque” cannot be called using operation service of notification event handler, use default operation service.", extensionPoint));
            }
            
            var printerSource = printer == null ? null : GetPrintingDeviceInfoSource(printer);
            // The scope returned by PreventDisposing is disposed when the using block ends, also
            // when the delegated call throws.
            using (PreventDisposing())
            {
                var user = GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling PrintCashMemoCheque operation", plugin.Name);
                PrintCashMemoCheque(user, pastOrder, printerSource);
            }
        }

        /// <summary>
        /// Unlike PrintCashMemoCheque, this takes no credentials and has no extension point guard,
        /// so a notification handler's service may call it too. It returns the Document built by
        /// the overload of the same name.
        /// </summary>
        Document IOperationServiceInternal.GetCashMemoMarkup([NotNull] PastOrder pastOrder, IPrintingDeviceInfo printingDeviceInfo)
        {
            if (pastOrder == null)
                throw new ArgumentNullException(nameof(pastOrder));

            var printerSource = printingDeviceInfo == null ? null : GetPrintingDeviceInfoSource(printingDeviceInfo);
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling GetCashMemoMarkup operation", plugin.Name);
                return GetCashMemoMarkup(pastOrder, printerSource);
            }
        }

        /// <summary>
        /// Takes no arguments; only the extension point guard stands before the delegated reset.
        /// </summary>
        void IOperationServiceInternal.ResetOrderCounter()
        {
            if (extensionPoint != ExtensionPoint.Unknown)
            {
                throw new InvalidOperationException(string.Format("Method “ResetOrderCounter” cannot be called using operation service of notification event handler, use default operation service.", extensionPoint));
            }
            
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling ResetOrderCounter operation", plugin.Name);
                ResetOrderCounter();
            }
        }

        /// <summary>
        /// No argument or extension point checks: any orderId, Guid.Empty included, is passed
        /// straight on.
        /// </summary>
        IReadOnlyList<CardLoyaltyDiscount> IOperationServiceInternal.GetCardLoyaltyDiscounts(Guid orderId)
        {
            using (PreventDisposing())
                return GetCardLoyaltyDiscounts(orderId);
        }

        IReadOnlyCollection<IKitchenOrder> IOperationServiceInternal.GetKitchenOrders(bool includeExternalData)
        {
            using (PreventDisposing())
                return GetKitchenOrders(includeExternalData);
        }

        IKitchenOrder IOperationServiceInternal.TryGetKitchenOrderByBaseOrder(IOrder baseOrder)
        {
            // GetOrderSource runs outside PreventDisposing and baseOrder is not null-checked here.
            // The lookup's result is projected into the API kitchen order type by a new Projector.
            var orderSource = GetOrderSource(baseOrder);
            using (PreventDisposing())
                return new Projector().CreateFrom(TryGetKitchenOrderByBaseOrder(orderSource));
        }

        /// <summary>
        /// Although it only returns data, this call is refused from a notification handler's
        /// service like the state-changing ones.
        /// </summary>
        IReadOnlyCollection<AlcoholMarkingProduct> IOperationServiceInternal.GetAlcoholMarkingPluginNomenclature()
        {
            if (extensionPoint != ExtensionPoint.Unknown)
            {
                throw new InvalidOperationException(string.Format("Method “GetAlcoholMarkingPluginNomenclature” cannot be called using operation service of notification event handler, use default operation service.", extensionPoint));
            }
            
            using (PreventDisposing())
            {
                return GetAlcoholMarkingPluginNomenclature();
            }
        }

        /// <summary>
        /// The tuple's three items and the nullable volume are passed through as given. user is
        /// required, while section is optional and its source stays null when section is omitted.
        /// </summary>
        void IOperationServiceInternal.AddEgaisMarkEventForCocktailsVolume(ValueTuple<string, string, DateTime> egaisUnsealProductData, int? volume, [NotNull] IxteMex.Api.Data.Security.IUser user, IxteMex.Api.Data.Organization.Sections.IRestaurantSection section)
        {
            if (user == null)
                throw new ArgumentNullException(nameof(user));

            if (extensionPoint != ExtensionPoint.Unknown)
            {
                throw new InvalidOperationException(string.Format("Method “AddEgaisMarkEventForCocktailsVolume” cannot be called using operation service of notification event handler, use default operation service.", extensionPoint));
            }

            var userSource = GetUserSource(user);
            var sectionSource = section == null ? null : GetRestaurantSectionSource(section);

            using (PreventDisposing())
            {
                AddEgaisMarkEventForCocktailsVolume(egaisUnsealProductData, volume, userSource, sectionSource);
            }
        }

        /// <summary>
        /// Every reference argument is required; date is a value type and is not checked. The null
        /// checks run before the extension point guard, so a missing argument is reported even from
        /// a notification handler's service.
        /// </summary>
        void IOperationServiceInternal.AddEventToProcessProductDatasIntoClosed(IReadOnlyList<ValueTuple<Guid, int?, string, string, decimal>> productDatas, string fsRarId, DateTime date, IxteMex.Api.Data.Security.IUser user, string cashRegisterNumber, string shift, string chequeNumber)
        {
            if (productDatas == null)
                throw new ArgumentNullException(nameof(productDatas));
            if (fsRarId == null)
                throw new ArgumentNullException(nameof(fsRarId));
            if (user == null)
                throw new ArgumentNullException(nameof(user));
            if (cashRegisterNumber == null)
                throw new ArgumentNullException(nameof(cashRegisterNumber));
            if (shift == null)
                throw new ArgumentNullException(nameof(shift));
            if (chequeNumber == null)
                throw new ArgumentNullException(nameof(chequeNumber));

            if (extensionPoint != ExtensionPoint.Unknown)
            {
                throw new InvalidOperationException(string.Format("Method “AddEventToProcessProductDatasIntoClosed” cannot be called using operation service of notification event handler, use default operation service.", extensionPoint));
            }

            var userSource = GetUserSource(user);

            using (PreventDisposing())
            {
                AddEventToProcessProductDatasIntoClosed(productDatas, fsRarId, date, userSource, cashRegisterNumber, shift, chequeNumber);
            }
        }

#region private
        /// <summary>
        /// Reads the aggregate flag from CafeSessions directly; no register is named.
        /// </summary>
        private static bool IsAllCafeSessionsOpen()
        {
            return Services.CafeSessions.IsAllCafeSessionsOpen;
        }

        private static bool IsAllCafeSessionsClosed()
        {
            return Services.CafeSessions.IsAllCafeSessionsClosed;
        }

        /// <summary>
        /// This reads Config.NeedSplitOrderBetweenCashRegisters. OpenCafeSession and
        /// CloseCafeSession test the group's
        /// AllowFiscalGroupOverride.MultiCashRegisterConfiguration flag instead.
        /// </summary>
        private static bool IsMultiCashRegisterConfiguration()
        {
            return Services.Config.NeedSplitOrderBetweenCashRegisters;
        }

        /// <summary>
        /// Checks run in a fixed order before any device work: open permission, multi cash register
        /// rejection, personal session, default register present, session not yet open, then the
        /// optional X report permission. Only after all of them pass is the manage token taken and
        /// the register touched.
        /// </summary>
        private static void OpenCafeSession(IUser user)
        {
            EditSessionWriter.CheckPermission(user, "open cafe session", DataPermission.CAN_OPEN_CAFE_SESSION);

            if (Services.Config.Group.Current.AllowFiscalGroupOverride.MultiCashRegisterConfiguration)
            {
                throw new ConstraintViolationException("Cafe session opening is not supported for multi cash register configuration.");
            }

            // Users flagged OnlyForPlugins skip the personal session rule. Any other user without
            // an open personal session is refused here, before the register is looked up.
            if (!user.OnlyForPlugins && !Services.Users.HasPersonalSession(user))
            {
                throw new ConstraintViolationException("Cafe session opening needs open personal session for {0}.", user.Name);
            }

            var cashRegister = Services.LocalDevices.DefaultCashRegister;
            if (cashRegister == null)
            {
                throw new ConstraintViolationException("Default cash register is not configured.");
            }

            if (Services.CafeSessions.IsCafeSessionOpen(cashRegister))
            {
                throw new ConstraintViolationException("Cafe session is already open on cash register “{0}”.", cashRegister.FriendlyName);
            }

            // The X report confirmation permission is demanded only when the cafe session settings
            // ask for it.
            if (Services.Config.CafeSetup.Instance.CafeSessionSettings.ConfirmXReportPermission)
            {
                EditSessionWriter.CheckPermission(user, "confirm X-Report", DataPermission.CAN_RECALCULATE_AND_X_REPORT);
            }

            Log.Debug("Trying to open cafe session.");
            // The false argument marks an opening. A null token means other cash operations hold
            // the register, and nothing has been changed yet at that point. The token is disposed
            // when the block ends, whether the opening succeeds or throws.
            using (var disposer = Services.CafeSessions.TryManageCafeSession(cashRegister, false))
            {
                if (disposer == null)
                {
                    throw new CafeSessionException("Cannot starting cafe session opening because some cash operations are blocking the cash register “{0}”.", cashRegister.FriendlyName);
                }

                // The device session is opened here only when the license lacks module 21052601.
                // When that module is present this step is skipped and the code goes straight to
                // the X report.
                if (!Services.License.IsModulePresent(21052601))
                {
                    var openSessionResult = Services.LocalDevices.OpenSession(cashRegister, user);
                    if (!openSessionResult.Success)
                    {
                        Log.ErrorFormat("Failed to open session: {0}", openSessionResult.Message);
                        throw new CafeSessionException("Failed to open session: {0}", openSessionResult.Message);
                    }
                }

                // The X report is built with false, against true in CloseCafeSession and
                // DoZReport, and then rendered to markup for printing. A failed print throws
                // before the event, the plugin notification and the session record, so the cafe
                // session is recorded only after the device steps succeed.
                var xmXReportMarkupReport = Services.Reports.GetAndExecuteXReport(false, cashRegister).GetMarkup();
                var xReportResult = Services.LocalDevices.PrintXReport(cashRegister, xmXReportMarkupReport, user);
                if (!xReportResult.Success)
                {
                    Log.ErrorFormat("Failed to print X-Report: {0}", xReportResult.Message);
                    throw new CafeSessionException("Failed to print X-Report: {0}", xReportResult.Message);
                }
                Services.FrontEvents.FireXReportPrinted();

                // Plugins hear of the opening before CafeSessions.OpenCafeSession records it. That
                // call gets the same user twice and an empty locked-objects token.
                Services.ApiExtensions.Notifications.OnCafeSessionOpening(cashRegister);

                Services.CafeSessions.OpenCafeSession(cashRegister, user, user, LockedObjectsTokenExtensions.Empty);
            }
        }

        /// <summary>
        /// Shares the opening's precondition order but has no X report permission step. Under the
        /// manage token (true marks a closing) it refuses when payments are in process, the session
        /// is missing, or closed orders have a wrong payment status. It then locks the session's
        /// related entities and applies the personal session, open order and delivery rules. After
        /// that it clears custom data and notifies plugins. Last come the pay out, the close, the
        /// completion of the pay out and the data removal, with the lock released in finally.
        /// </summary>
        private void CloseCafeSession(IUser user)
        {
            EditSessionWriter.CheckPermission(user, "close cafe session", DataPermission.CAN_CLOSE_SESSION);

            if (Services.Config.Group.Current.AllowFiscalGroupOverride.MultiCashRegisterConfiguration)
            {
                throw new ConstraintViolationException("Cafe session closing is not supported for multi cash register configuration.");
            }

            if (!user.OnlyForPlugins && !Services.Users.HasPersonalSession(user))
            {
                throw new ConstraintViolationException("Cafe session closing needs open personal session for {0}.", user.Name);
            }

            var cashRegister = Services.LocalDevices.DefaultCashRegister;
            if (cashRegister == null)
            {
                throw new ConstraintViolationException("Default cash register is not configured.");
            }

            if (!Services.CafeSessions.IsCafeSessionOpen(cashRegister))
            {
                throw new ConstraintViolationException("Cafe session is already close on cash register “{0}”.", cashRegister.FriendlyName);
            }
            
            Log.DebugFormat("Trying to close cafe session.");
            using (var disposer = Services.CafeSessions.TryManageCafeSession(cashRegister, true))
            {
                if (disposer == null)
                {
                    throw new CafeSessionException("Cannot start cafe session closing because some cash operations are blocking the cash register “{0}”.", cashRegister.FriendlyName);
                }

                // Checked before the session is fetched. Orders still in payment processing block
                // closing outright, with no permission that overrides it.
                if (Services.CafeSessions.HasAnyOrdersProcessingStatusBeforeSessionClose())
                {
                    throw new CafeSessionException(
                        "Cannot close cafe session. Orders with payment in process are found. " +
                        "To reset orders to a consistent state and be able to close the cafe session, restart application.");
                }

                // The token was granted for this register, so a missing session here counts as an
                // internal inconsistency and raises InvalidOperationException rather than a
                // constraint error.
                var cafeSession = Services.CafeSessions[cashRegister];
                if (cafeSession == null)
                {
                    throw new InvalidOperationException("Cash register has been blocked for cafe session closing, but cafe session doesn't exist.");
                }

                var ordersWithWrongPaymentStatusBeforeSessionClose = Services.CafeSessions.ListOfOrdersWithWrongPaymentStatusBeforeSessionClose(cafeSession);
                // A null result and an empty one are both read as no wrong orders.
                if (!ordersWithWrongPaymentStatusBeforeSessionClose.IsNullOrEmpty())
                {
                    throw new CafeSessionException(
                        "Cannot close cafe session. Closed orders with wrong payment status are found: " + ordersWithWrongPaymentStatusBeforeSessionClose +
                        ". Orders should be returned properly then the cafe session will be able to be closed.");
                }

                // Related entities are collected once and used again at the end by
                // RemoveCafeSessionRelatedData.
                var relatedEntities = Services.CafeSessions.CollectCafeSessionRelatedEntities(cafeSession);
                
                var lockables = relatedEntities.GetLockables().ToArray();
                ILockHolder lockHolder = null;
                try
                {
                    // Locking is attempted only when there is something to lock. With zero
                    // lockables lockHolder stays null, and the removal step gets the empty token.
                    if (lockables.Length != 0)
                    {
                        // CheckLock inspects the holder GetLockSilent returned before any of the
                        // checks or state changes below run.
                        lockHolder = GetLockSilent(lockables);
                        CheckLock(lockHolder);
                    }

                    // Open personal sessions block closing only when the verification setup is
                    // CLOSE_ALL or CLOSE_OUT_SHEDULE. Any other setup lets the close go ahead with
                    // sessions still open.
                    if (Services.Users.GetAllPersonalSessions().Any() && Services.Config.CafeSetup.Instance.CafeSessionSettings.PersonalSessionsVerificationSetup
                        .In(CafeSessionClosePersonalSessionsVerificationSetup.CLOSE_ALL, CafeSessionClosePersonalSessionsVerificationSetup.CLOSE_OUT_SHEDULE))
                    {
                        throw new CafeSessionException("Cannot close cafe session because there are open personal sessions which requiring to be closed.");
                    }

                    // An order counts as open when its status is New or Bill and ReserveId is
                    // Guid.Empty. It must also be a table service order, be owned by this
                    // terminal, or the group must run in tab mode. Example: a New order from
                    // another terminal that is not table service is ignored unless tab mode is on.
                    var orders = GetOrders().Cast<ICommonOrderEntity>().Where(o =>
                        o.Status.In(BaseOrderStatus.New, BaseOrderStatus.Bill) &&
                        (o.IsTableServiceOrder() || o.OwnerTerminalId == Services.LocalDevices.LocalTerminal.Id || Services.Config.Group.Current.IsTabMode) &&
                        o.ReserveId == Guid.Empty).ToList();
                
                    if (orders.Any())
                    {
                        // With CLOSE_ALL any such order blocks closing. Otherwise the user needs
                        // permission to carry the orders over. If even one order is in Bill
                        // status, only CAN_CLOSE_SESSION_WITH_UNCLOSED_ORDERS is accepted; if all
                        // are New, either that or the unbilled variant will do.
                        if (Services.Config.CafeSetup.Instance.CafeSessionSettings.OpenOrdersSetup == CafeSessionCloseOpenOrdersSetup.CLOSE_ALL)
                        {
                            throw new CafeSessionException("Cannot close cafe session because there are open orders in New or Bill status.");
                        }

                        if (orders.Any(o => o.Status == BaseOrderStatus.Bill))
                            EditSessionWriter.CheckPermission(user, "transfer unclosed billed orders", DataPermission.CAN_CLOSE_SESSION_WITH_UNCLOSED_ORDERS);
                        else
                            EditSessionWriter.CheckPermission(user, PermissionsCheckMode.AnyPermission, "transfer unclosed orders", DataPermission.CAN_CLOSE_SESSION_WITH_UNCLOSED_ORDERS, DataPermission.CAN_CLOSE_SESSION_WITH_UNCLOSED_UNBILLED_ORDERS);
                    }

                    // The delivery query runs through UiDispatcher.Execute, and its boolean result
                    // decides here. Any paid, prepaid or outdated delivery of this session blocks
                    // closing.
                    if (UiDispatcher.Execute(() =>
                        Model.ModelFactoryBase.Instance.GetDeliveriesForCloseCafeSession(cafeSession.Id).Any(d => d.Status.In(CommonModel.CafeSession.OrderDeliveryCloseInfoStatus.Paid, CommonModel.CafeSession.OrderDeliveryCloseInfoStatus.Prepaid, CommonModel.CafeSession.OrderDeliveryCloseInfoStatus.Outdated))))
                    {
                        throw new CafeSessionException("Cannot close cafe session because there are paid or prepaid, or outdated deliveries.");
                    }

                    // A failure while clearing custom data is only logged, so it never stops the
                    // close. This step runs after all blocking checks have passed.
                    try
                    {
                        Services.CustomData.NotifyAndClear();
                    }
                    catch (Exception e)
                    {
                        Log.Error("Could not clear custom data on cafe session closing.", e);
                    }

                    Services.ApiExtensions.Notifications.OnCafeSessionClosing(cashRegister);

                    Log.Debug("Calculating session cash");
                    // cashSum is the session's cash before any pay out. The X report for the close
                    // is built with true and kept as markup for CloseActiveCafeSession.
                    var cashSum = cafeSession.GetCash();
                    var xReportResult = Services.Reports.GetAndExecuteXReport(true, cashRegister).GetMarkup();

                    // payOut stays 0 when the license has module 21052601, so the close parameters
                    // get 0 and the whole cashSum as the remainder. Otherwise payOut starts at
                    // cashSum and may be changed through ref. Example: with cashSum 500 and payOut
                    // returned as 450, the second argument below is 50.
                    var payOut = 0.0m;
                    var authData = Services.DataFactory.CreateAuthData(user);
                    if (!Services.License.IsModulePresent(21052601))
                    {
                        Log.Debug("Executing pay out.");
                        payOut = cashSum;
                        var payOutResult = cafeSession.DoPayOutOnClose(authData, user, ref payOut, cashRegister.GetZeroCashOnClose(), out _, Front.Api.Common.PluginCallerDeterminator.Instance);

                        if (!payOutResult.Success)
                        {
                            Log.ErrorFormat("Failed execute pay out: {0}", payOutResult.Message);
                            throw new CafeSessionException("Failed execute pay out: {0}", payOutResult.Message);
                        }
                    }

                    Log.Debug("Creating session close parameters.");
                    var closeSessionParams =
                        Services.CafeSessions.GetSessionCloseParameters(payOut, cashSum - payOut, cashSum, authData, user);
                    
                    Log.Debug("Closing cafe session.");
                    // The X report markup made above is handed to the close. A false result throws
                    // before CompletePayOutOnClose, so completing the pay out and removing data
                    // happen only after a successful close.
                    if (!Services.CafeSessions.CloseActiveCafeSession(closeSessionParams, cashRegister, xReportResult, out var closeSessionError, Front.Api.Common.PluginCallerDeterminator.Instance))
                    {
                        Log.ErrorFormat("Failed to close session: {0}", closeSessionError);
                        throw new CafeSessionException("Failed to close cafe session: {0}", closeSessionError);
                    }
                    
                    Log.Debug("Firing whole pay out event and printing cheque.");
                    // Gets the final payOut value, which is 0 when the pay out step was skipped.
                    cafeSession.CompletePayOutOnClose(authData, user, payOut);

                    Log.Debug("Removing session data.");
                    // Uses the holder's locked objects when a lock was taken, otherwise the empty
                    // token.
                    Services.CafeSessions.RemoveCafeSessionRelatedData(cafeSession, relatedEntities, lockHolder?.LockedObjects ?? LockedObjectsTokenExtensions.Empty);
                }
                finally
                {
                    // Runs on success and on any exception in the try block. The null-conditional
                    // covers the paths where nothing was locked or GetLockSilent threw.
                    lockHolder?.Dispose();
                }
            }
        }

        /// <summary>
        /// SingleOrDefault gives null when no session matches the register's Id and throws
        /// InvalidOperationException when more than one matches.
        /// </summary>
        private static ICafeSession GetCafeSessionByCashRegister(ICashRegister cashRegister)
        {
            return Services.FrontEntities.GetAll<CashServer.Services.Data.ICafeSession>(s =>
                s.CashRegister.Id == cashRegister.Id)
                .SingleOrDefault();
        }

        /// <summary>
        /// Only a session on a local cash register is accepted; the result is GetCash() unchanged.
        /// </summary>
        private static decimal GetHostTerminalCafeSessionCashSum(ICafeSession cafeSession)
        {
            if (!cafeSession.CashRegister.IsLocal())
            {
                throw new ConstraintViolationException($"Cafe session #{cafeSession.Number} (CashRegister {cafeSession.CashRegister.Name} #{cafeSession.CashRegister.Number}) is not local.");
            }

            var cashSum = cafeSession.GetCash();

            return cashSum;
        }

        /// <summary>
        /// The gate is the reverse of OpenCafeSession's: this path runs only when the license has
        /// module 21052601. It takes a use token rather than a manage token and posts an
        /// OpenSessionTask through ServiceFactory.Instance.CashRegister. A null post result becomes
        /// ExternalOperationFailedException; any other result is converted to the API PostResult.
        /// </summary>
        private static PostResult OpenCashRegisterSession(IUser user, ICashRegister cashRegister)
        {
            if (!Services.License.IsModulePresent(21052601))
            {
                throw new InvalidOperationException("Openninng cash register session is not supported.");
            }

            CheckCashregisterOperationPermission(user);

            using (var disposer = Services.CafeSessions.TryUseCafeSession(cashRegister))
            {
                if (disposer == null)
                {
                    throw new CafeSessionException("Cannot open cash register session because some cash operations are blocking the cash register \"{0}\".", cashRegister.FriendlyName);
                }

                var openSessionTask = new OpenSessionTask(cashRegister.Id, user);
                var agentPostResult = ServiceFactory.Instance.CashRegister.OpenSession(cashRegister, openSessionTask, user, true);

                if (agentPostResult == null)
                {
                    throw new ExternalOperationFailedException($"Cannot open session for cash register with {cashRegister.Id}.");
                }

                return agentPostResult.ConvertToApi();
            }
        }

        /// <summary>
        /// Has the same license gate, permission check and use token as OpenCashRegisterSession. An
        /// X report built with true goes along with the ZReportTask, and printCashRegisterTape is
        /// passed into the task. A null post result throws; otherwise it is converted for the API.
        /// </summary>
        private static PostResult DoZReport(IUser user, ICashRegister cashRegister, bool printCashRegisterTape)
        {
            if (!Services.License.IsModulePresent(21052601))
            {
                throw new InvalidOperationException("Printing Z report is not supported.");
            }

            CheckCashregisterOperationPermission(user);

            using (var disposer = Services.CafeSessions.TryUseCafeSession(cashRegister))
            {
                if (disposer == null)
                {
                    throw new CafeSessionException("Cannot print Z report because some cash operations are blocking the cash register \"{0}\".", cashRegister.FriendlyName);
                }

                var xReport = Services.Reports.GetAndExecuteXReport(true, cashRegister).GetMarkup();
                var zReportTask = new ZReportTask(cashRegister.Id, printCashRegisterTape, user);
                var agentPostResult = Services.CashRegister.DoZReport(cashRegister, zReportTask, xReport, user, 0.0m, false);

                if (agentPostResult == null)
                {
                    throw new ExternalOperationFailedException($"Cannot print Z report for cash register with id {cashRegister.Id}.");
                }

                return agentPostResult.ConvertToApi();
            }
        }

        /// <summary>
        /// Unlike the session and Z report paths there is no license gate. The drawer is opened
        /// under the use token, with null as the second argument and ignoreSuspending passed
        /// through.
        /// </summary>
        private static void CashRegisterOpenDrawer(IUser user, ICashRegister cashRegister, bool ignoreSuspending)
        {
            CheckCashregisterOperationPermission(user);

            using (var disposer = Services.CafeSessions.TryUseCafeSession(cashRegister))
            {
                if (disposer == null)
                {
                    throw new CafeSessionException("Cannot open drawer because some cash operations are blocking the cash register \"{0}\".", cashRegister.FriendlyName);
                }

                Services.CashRegister.OpenDrawer(cashRegister, null, ignoreSuspending);
            }
        }

        /// <summary>
        /// Only the permission check comes before the query, and no cafe session token is taken for
        /// this read.
        /// </summary>
        private static bool CashRegisterDrawerIsOpened(IUser user, ICashRegister cashRegister)
        {
            CheckCashregisterOperationPermission(user);

            return Services.CashRegister.IsDrawerOpened(cashRegister, null);
        }
#endregion
    }
}
