extern alias IxteMexApiV9;
using IxteMexApiV9::IxteMex.Api.V9;
namespace IxteMex.Api.V9 {
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Reactive.Disposables;
    using System.Security.Authentication;
    using Brarovo.CashServer.Services;
    using Brarovo.CashServer.Services.Data;
    using Brarovo.CashServer.Services.Data.Deliveries;
    using Brarovo.CashServer.Services.Data.LockInfo;
    using Brarovo.CashServer.Services.Data.Orders;
    using Brarovo.CashServer.Services.Extensions;
    using Brarovo.Framework.Common;
    using Brarovo.Framework.Localization;
    using IxteMexApiV9::IxteMex.Api.Data.Common;
    using IxteMexApiV9::IxteMex.Api.Data.Device.Results;
    using IxteMexApiV9::IxteMex.Api.Data.Device.Settings;
    using IxteMexApiV9::IxteMex.Api.Exceptions;
    using IxteMex.Api.Extensions;
    using IxteMex.Api.Ipc;
    using IxteMex.Api.V9.Editors;
    using IxteMex.Api.V9.Extensions;
    using ChequeSale = IxteMexApiV9::IxteMex.Api.Data.Device.Tasks.ChequeSale;
    using DirectIoTask = IxteMexApiV9::IxteMex.Api.Data.Device.Tasks.DirectIoTask;
    using GetFiscalTagsTask = IxteMexApiV9::IxteMex.Api.Data.Device.Tasks.GetFiscalTagsTask;
    using ICredentials = IxteMexApiV9::IxteMex.Api.Data.Security.ICredentials;
    using IHostTerminalSettings = IxteMexApiV9::IxteMex.Api.Data.Organization.IHostTerminalSettings;
    using IOrder = IxteMexApiV9::IxteMex.Api.Data.Orders.IOrder;
    using IUser = Brarovo.CashServer.Services.Data.IUser;
    using OrganizationDetailsInfo = IxteMexApiV9::IxteMex.Api.Data.Payments.OrganizationDetailsInfo;

    /// <summary>
    ///     Прокси для операций, используемый во внешнем API. Передает только внешние сущности.
    /// </summary>
    internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal {
        #region методы реализации

        private static DirectIoResult CashRegisterDirectIO(IUser user, ICashRegister cashRegister, DirectIoTask task) {
            CheckCashregisterOperationPermission(user);
            
            var dispatchTask = task.ConvertToBrarovo(cashRegister.Id);
            var agentResult = Services.CashRegister.DirectIo(cashRegister, dispatchTask, user, null);
            // A successful result of an unexpected type falls through to the same failure as an
            // unsuccessful one.
            if(agentResult.Success) {
                if(agentResult is Brarovo.CashServer.Services.Data.AgentTasks.DirectIoResult result) {
                    return result.ConvertToApi();
                }
            }
            // The agent result goes into the exception so its failure details reach the plugin
            // along with this message.
            throw GetExternalOperationFailedException(agentResult, $"Cannot get directIO for cash register with id {cashRegister.Id}");
        }

        private static FiscalTagsResult GetDocumentFiscalTags(IUser user, ICashRegister cashRegister, GetFiscalTagsTask task) {
            CheckCashregisterOperationPermission(user);
            var agentResult = Services.CashRegister.GetDocumentFiscalTags(
                cashRegister,
                task.ConvertToBrarovo(cashRegister.Id, user),
                user);
            if(agentResult.Success) {
                if(agentResult is Brarovo.CashServer.Services.Data.AgentTasks.FiscalTagsResult result) {
                    return result.ConvertToApi();
                }
            }
            throw GetExternalOperationFailedException(agentResult, $"Cannot get FiscalTagsResult for cash register with id {cashRegister.Id}");
        }

#if REPEAT_OF_OperationServiceInternal_AutosearchSettings // a repeat: OperationServiceInternal.AutosearchSettings is built in OperationServiceInternal.CashRegisterAndCashMemo.cs
        private static AutosearchDeviceSettingsResult AutosearchSettings(IUser user, ICashRegister cashRegister) {
            CheckCashregisterOperationPermission(user);
            var task = new Brarovo.CashServer.Services.Data.FrontAgentMessages.AutosearchDeviceSettingsTask(cashRegister.Id, user);
            var agentResult = Services.CashRegister.AutosearchSettings(cashRegister, task, user);
            if(agentResult.Success) {
                if(agentResult is Brarovo.CashServer.Services.Data.AgentTasks.AutosearchDeviceSettingsResult result) {
                    return result.ConvertToApi();
                }
            }
            // Unlike DirectIO and fiscal tags, this failure does not carry the agent result, only
            // the register id.
            throw new ExternalOperationFailedException($"Couldnt get AutosearchDeviceSettingsResult for cash register with id {cashRegister.Id}.");
        }
#endif

#if REPEAT_OF_OperationServiceInternal_ConfigureSettings // a repeat: OperationServiceInternal.ConfigureSettings is built in OperationServiceInternal.CashRegisterAndCashMemo.cs
        private static ConfigureDeviceSettingsResult ConfigureSettings(IUser user, ICashRegister cashRegister, List<DeviceSetting> settings) {
            CheckCashregisterOperationPermission(user);

            var convertedSettings = settings.Select(
                    a => a.ConvertToBrarovo())
                .ToList();

            var task = new Brarovo.CashServer.Services.Data.FrontAgentMessages.ConfigureDeviceSettingsTask(cashRegister.Id, user, convertedSettings);
            var agentResult = Services.CashRegister.ConfigureSettings(cashRegister, task, user);
            if(agentResult.Success) {
                if(agentResult is Brarovo.CashServer.Services.Data.AgentTasks.ConfigureDeviceSettingsResult result) {
                    return result.ConvertToApi();
                }
            }
            throw new ExternalOperationFailedException($"Couldnt get ConfigureDeviceSettingsResult for cash register with id {cashRegister.Id}.");
        }
#endif

#if REPEAT_OF_OperationServiceInternal_CashRegisterStart // a repeat: OperationServiceInternal.CashRegisterStart is built in OperationServiceInternal.CashRegisterAndCashMemo.cs
        private static void CashRegisterStart(IUser user,  ICashRegister cashRegister)
        {
            CheckCashregisterOperationPermission(user);
            // The start runs inside the cafe session when one can be taken. A null session is
            // disposed without error by using, so the start still goes ahead when no session is
            // available, unlike CheckFfd12Marking.
            using(Services.CafeSessions.TryUseCafeSession(cashRegister)) {
                if(Services.Hardware.Start(cashRegister.Id, out var err, false)) {
                    return;
                }
                throw new ExternalOperationFailedException($"Cannot start cash register with id {cashRegister.Id}. Error = {err}");
            }
        }
#endif

#if REPEAT_OF_OperationServiceInternal_CashRegisterStop // a repeat: OperationServiceInternal.CashRegisterStop is built in OperationServiceInternal.CashRegisterAndCashMemo.cs
        private static void CashRegisterStop(IUser user, ICashRegister cashRegister) {
            CheckCashregisterOperationPermission(user);

            if(Services.Hardware.Stop(cashRegister.Id, out var err, false)) {
                return;
            }
            throw new ExternalOperationFailedException($"Cannot stop cash register with id {cashRegister.Id}. Error = {err}");
        }
#endif

        private static CheckFfd12MarkingResult CheckFfd12Marking(
            IUser user,
            ICashRegister cashRegister,
            ChequeSale chequeSale) {

            CheckCashregisterOperationPermission(user);

            // A null session here means other cash operations hold the register, so the check is
            // refused rather than run alongside them.
            using(var session = Services.CafeSessions.TryUseCafeSession(cashRegister)) {
                if(session == null) {
                    throw new CafeSessionException("Cannot get CheckFfd12Markingresult because some cash operations are blocking the cash register \"{0}\".", cashRegister.FriendlyName);
                }

                var task = new Brarovo.CashServer.Services.Data.FrontAgentMessages.CheckFfd12MarkingTask(cashRegister.Id, user, chequeSale.ConvertToBrarovo());

                var agentResult = Services.CashRegister.CheckFfd12Marking(cashRegister, task, user);
                if(agentResult.Success) {
                    if(agentResult is Brarovo.CashServer.Services.Data.AgentTasks.CheckFfd12MarkingResult result) {
                        return result.ConvertToApi();
                    }
                }
                throw GetExternalOperationFailedException(agentResult,
                    $"Cannot get CheckFfd12Markingresult for cash register with id {cashRegister.Id}");
            }
        }

#if REPEAT_OF_OperationServiceInternal_GetPrinterDriverParameters // a repeat: OperationServiceInternal.GetPrinterDriverParameters is built in OperationServiceInternal.CashRegisterAndCashMemo.cs
        private static PrinterDriverParameters GetPrinterDriverParameters(
            Brarovo.CashServer.Services.Data.IPrintingDevice? printer) {
            // A null printer is sent as Guid.Empty. A null from the hardware service is turned
            // into an exception, so callers never get a null.
            var driverParameters = Services.Hardware.GetDriverParameters(printer?.Id ?? Guid.Empty);
            if(driverParameters is null) {
                throw new ExternalOperationFailedException($"Failed to get driver parameters for device id: {printer?.Id ?? Guid.Empty}");
            }
            return driverParameters.ConvertToApi();
        }
#endif

        #endregion методы реализации

#if REPEAT_OF_OperationServiceInternal_CheckCashregisterOperationPermission // a repeat: OperationServiceInternal.CheckCashregisterOperationPermission is built in OperationServiceInternal.CashRegisterDriverOperations.cs
        private static void CheckCashregisterOperationPermission(IUser user) {
            // Every cash register operation here calls this first, so a user lacking fiscal
            // register command rights is refused before any device work starts.
            user.CheckPermission("perform cash register operation", Brarovo.Data.Permission.CAN_EXECUTE_FISCAL_REGISTER_COMMANDS);
        }
#endif

        // The fields the constructor and the pieces use (as V8's and V10's OperationServiceInternal declare them).
        /// <summary>The plug-in this service serves; its name goes into traces and errors.</summary>
        private readonly IPluginHost plugin;

        private readonly ExtensionPoints extensionPoint;

        /// <summary>The caller's locks; calls that lock more objects (storno, bill) add theirs to it.</summary>
        private ILockedObjectsToken lockedObjectsToken;

        /// <summary>Held for reading by the calls, for writing by Dispose; recursion is allowed, as in V8's.</summary>
        private readonly System.Threading.ReaderWriterLockSlim disposingLock = new System.Threading.ReaderWriterLockSlim(System.Threading.LockRecursionPolicy.SupportsRecursion);

        /// <summary>The locks a continuous service keeps until it is disposed; null when the service is not continuous.</summary>
        private volatile CompositeDisposable continuousLocks;

        /// <summary>The number of the last edit session handed out; from int.MinValue, as in V8's, the full range before it wraps.</summary>
        private int editSessionCounter = int.MinValue;

        public OperationServiceInternal(
            IPluginHost plugin,
            ExtensionPoints extensionPoint,
            ILockedObjectsToken lockedObjectsToken,
            bool isContinuous = false) {
            // ReferenceEquals skips any overloaded equality on the plugin host, so this test
            // always means a real null reference.
            if(ReferenceEquals(plugin, null)) {
                throw new ArgumentNullException(nameof(plugin));
            }
            if(lockedObjectsToken == null) {
                throw new ArgumentNullException(nameof(lockedObjectsToken));
            }

            this.plugin = plugin;
            this.extensionPoint = extensionPoint;
            this.lockedObjectsToken = lockedObjectsToken;
            // Locks are gathered for later release only in continuous mode. Otherwise
            // continuousLocks stays null and Dispose skips it.
            if(isContinuous) {
                continuousLocks = new CompositeDisposable();
            }
        }

        public override void Dispose() {
            // The write lock makes disposal run once even when called from several threads. The
            // continuous locks are released only after the base object has disconnected.
            using(disposingLock.GetWriteLock()) {
                if(Disposed) {
                    return;
                }
                
                base.Dispose();

                continuousLocks?.Dispose();
            }
        }

        private static IServiceFactory Services {
            get { return ServiceFactory.Instance; }
        }

        private ICredentials GetDefaultCredentials() {
            // Authentication failures are raised as AuthenticationException built from the host's
            // message, so plugins see a single exception type.
            return (ICredentials)plugin.Authentication.GetDefaultCredentials(message => new AuthenticationException(message));
        }

        private ICredentials AuthenticateByPin(string pin) {
            return (ICredentials)plugin.Authentication.AuthenticateByPin(pin, message => new AuthenticationException(message));
        }

        private ICredentials AuthenticateByUser(IUser user, Guid clientId) {
            return (ICredentials)plugin.Authentication.AuthenticateByUser(user, clientId, message => new AuthenticationException(message));
        }

        private IUser GetUser(ICredentials credentials) {
            // An unknown credentials id raises an AuthenticationException that has no message.
            return plugin.Authentication.GetUser(credentials.Id, () => new AuthenticationException());
        }

        private static Guid GetHostAgentId() {
            return Services.Config.CashServerConfig.AgentId;
        }

        private static Guid GetHostDatabaseId() {
            return Services.EntitiesManager.CommonEntities.DatabaseId;
        }

        private static ITerminal GetHostTerminal() {
            return Services.LocalDevices.LocalTerminal;
        }

        private static IHostTerminalSettings GetHostTerminalSettings() {
            // Culture and UICulture both come from the localizer's current culture, so the two
            // always match.
            return new Data.Organization.HostTerminalSettings(Services.LocalDevices.LocalTerminal.Id) {
                IsMainTerminal = Services.MainCash.IsMainCash,
                Culture = Localizer.Culture.ToApi(),
                UICulture = Localizer.Culture.ToApi()
            };
        }

        private static IEnumerable<ITerminal> GetTerminals() {
            // Terminals with an empty AgentId are left out, since they have no agent to address.
            return Services.ServerEntities.GetAllNotDeleted<ITerminal>(x => x.AgentId != Guid.Empty);
        }

        private static IGroup GetHostTerminalsGroup() {
            return Services.Config.Group.Current;
        }

        private static IEnumerable<IPointOfSale> GetTerminalsGroupPointsOfSale(IGroup group) {
            return group.PointsOfSale;
        }

        private static IEnumerable<IRestaurantSection> GetTerminalsGroupRestaurantSections(IGroup group) {
            return group.RestaurantSections.Where(rs => !rs.Deleted);
        }

        /// <summary>
        /// The result set is built from three sources: terminals whose agent serves a cash register
        /// of one of the group's points of sale, the terminals of the group's non-deleted
        /// restaurant sections, and the main terminal. Points of sale without a cash register are
        /// skipped.
        /// </summary>
        private static IEnumerable<ITerminal> GetTerminalsGroupTerminals(IGroup group) {
            var agentIds = GetTerminalsGroupPointsOfSale(group)
                .Select(pos => pos.CashRegister)
                .Where(cr => cr != null)
                .ToHashSet(cr => cr.AgentId, GuidComparer.Default);

            var terminals = GetTerminals()
                .Where(i => agentIds.Contains(i.AgentId))
                .ToHashSetImplicit();
            // These terminals come straight from the sections, so unlike the first set they are
            // not limited to terminals with a non-empty AgentId. The hash set drops terminals
            // already added.
            terminals.AddRange(GetTerminalsGroupRestaurantSections(group).SelectMany(section => section.Terminals));
            if(group.MainTerminal != null) {
                terminals.Add(group.MainTerminal);
            }
            return terminals;
        }

        public string TryGetTerminalAddress(ITerminal terminal) {
            if(terminal == null) {
                throw new ArgumentNullException(nameof(terminal));
            }
            // A null is returned when no agent is found for the terminal's AgentId; a null
            // terminal is an argument error.
            var agent = ServiceFactory.Instance.ServerEntities.TryGet<IAgent>(terminal.AgentId);
            if(agent != null) {
                return ServiceFactory.Instance.Networking.GetAgentAddress(agent);
            }
            return null;
        }

        private static IFrontCorporatedProperties GetHostRestaurant() {
            return Services.Config.CorporatedProps;
        }

        private static IDeliverySettings GetHostDeliverySettings() {
            return Services.Config.DeliverySettings;
        }

        private static IEnumerable<IBaseOrderEntity> GetOrders(bool includeDeleted = false, bool excludeDeliveryOrders = false) {
            // With includeDeleted set, every status passes and only the delivery exclusion
            // applies.
            Func<IBaseOrderEntity, bool> filter = order => {
                if(includeDeleted) {
                    return !excludeDeliveryOrders || order is ICommonOrderEntity;
                }
                if(excludeDeliveryOrders) {
                    return order.Status != OrderStatus.DELETED && order is ICommonOrderEntity;
                }
                // In the default mode a deleted order stays visible only if it is a delivery order
                // whose delivery was cancelled; all other deleted orders are dropped.
                if(order.Status == OrderStatus.DELETED) {
                    return order is IDeliveryOrderEntity deliveryOrder && deliveryOrder.Delivery.Status == DeliveryStatus.Cancelled;
                }
                return true;
            };
            return Services.FrontEntities.GetAll(filter);
        }

        private static IEnumerable<IBaseOrderEntity> GetDeliveryOrders(bool includeDeleted = false) {
            // This keeps the same rule as GetOrders: deleted delivery orders still show up when
            // their delivery was cancelled.
            Func<IDeliveryOrderEntity, bool> filter = order =>
                includeDeleted || order.Status != OrderStatus.DELETED || order.Delivery.Status == DeliveryStatus.Cancelled;
            return Services.FrontEntities.GetAll(filter);
        }

        private static IEnumerable<IReserveEntity> GetReserves() {
            return Services.FrontEntities.GetAll<IReserveEntity>();
        }

        private static OrganizationDetailsInfo GetOrganizationDetailsById(Guid eInvoiceOrganizationId) {
            // A null is returned for an unknown id. Address fields are null when the customer has
            // no counteragent.
            var customer = ServiceFactory.Instance.CommonEntities.TryGet<ICustomerEntity>(eInvoiceOrganizationId);
            if(customer == null) {
                return null;
            }
            return new OrganizationDetailsInfo(
                customer.Id,
                customer.Name,
                customer.Counteragent?.Address,
                customer.Counteragent?.Code,
                customer.Counteragent?.AccountingReasonCode,
                customer.Counteragent?.FullAddressPostCode,
                customer.Counteragent?.FullAddressCountry,
                customer.Counteragent?.FullAddressRegion,
                customer.Counteragent?.FullAddressCity,
                customer.Counteragent?.FullAddressStreet,
                customer.Counteragent?.FullAddressHouse);
        }

        private static ChangedEntities<IOrder> GetChangedOrders(int revisionFrom, bool excludeDeliveryOrders = false) {
            IReadOnlyList<IBaseOrderEntity> orders;
            if(!excludeDeliveryOrders) {
                // Without the flag, every order type counts, so delivery orders come back too;
                // with it only ICommonOrderEntity is read. Either way only orders whose
                // LocalRevision is strictly greater than revisionFrom and whose status passes
                // IsOrderStatusValid(true) are taken.
                orders = Services.FrontEntities.GetAll<IBaseOrderEntity>(
                    order => order.LocalRevision > revisionFrom && order.IsOrderStatusValid(true));
            } else {
                orders = Services.FrontEntities.GetAll<ICommonOrderEntity>(
                    order => order.LocalRevision > revisionFrom && order.IsOrderStatusValid(true));
            }

            // Deleted entries are read with the same type filter as the live ones, so a caller
            // that excludes deliveries never gets a deleted delivery order either.
            var deletedOrders = excludeDeliveryOrders
                ? Services.FrontEntities.GetDeletedFrontEntities<ICommonOrderEntity>(revisionFrom)
                : Services.FrontEntities.GetDeletedFrontEntities<IBaseOrderEntity>(revisionFrom);

            var projector = new Data.Projector();
            // An id that is both live and deleted is reported only once, as deleted with a null
            // order. Deleted entries carry their own revision from the dictionary value, not a
            // LocalRevision.
            var changes = orders
                .Where(o => !deletedOrders.ContainsKey(o.Id))
                .Select(o => new ChangedEntity<IOrder>(o.Id, projector.CreateFrom(o), o.LocalRevision))
                .Concat(deletedOrders.Select(o => new ChangedEntity<IOrder>(o.Key, null, o.Value)))
                .ToList();

            // The returned revision is the highest one in the batch, so a caller can pass it back
            // as the next revisionFrom. With revisions 12, 15 and a deletion at 14 the result is
            // 15.
            if(changes.Count != 0) {
                return new ChangedEntities<IOrder>(changes, changes.Max(e => e.Revision));
            }
            // With no changes the caller's own revisionFrom is returned unchanged, so polling
            // again from it neither skips nor repeats anything.
            return new ChangedEntities<IOrder>(Array.Empty<ChangedEntity<IOrder>>(), revisionFrom);
        }

        /// <summary>The plug-in's exception for a failed agent call: the message, the agent's message and its error details (V10's).</summary>
        private static IxteMexApiV9::IxteMex.Api.Exceptions.ExternalOperationFailedException GetExternalOperationFailedException(Brarovo.Data.AgentPostResult result, string message)
        {
            var exceptionDetails = message + ". " + result.Message;
            if (result is Brarovo.Data.AgentErrorResult errorResult && !string.IsNullOrEmpty(errorResult.Details))
                exceptionDetails += ": " + errorResult.Details;
            return new IxteMexApiV9::IxteMex.Api.Exceptions.ExternalOperationFailedException(exceptionDetails);
        }
    }
}
