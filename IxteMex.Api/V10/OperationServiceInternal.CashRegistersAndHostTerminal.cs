/*
 * Part of the plug-in operation service that forwards plug-in calls about cash registers,
 * printers, the host terminal, its group, orders and customers to the cash server's services. Each
 * cash register call first checks that the user may run fiscal register commands. It then converts
 * the API task or field list to the server's types and calls the cash register or hardware
 * service. A successful result of the expected type is converted back to the API type; any other
 * result becomes an ExternalOperationFailedException. The same part holds the instance's own
 * state: the plug-in host, the lock token, the lock that Dispose takes for writing, and the locks
 * kept by a continuous service.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Disposables;
using System.Threading;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Deliveries;
using Brarovo.CashServer.Services.Data.FrontAgentMessages;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.Framework.Common;
using Brarovo.Framework.Localization;
using IxteMex.Api.Exceptions;
using IxteMex.Api.Ipc;
using IxteMex.Api.Extensions;
using IxteMex.Api.V10.Extensions;

using EditSessionWriter = IxteMex.Api.V10.Editors.EditSessionWriter;
using HostTerminalSettings = IxteMex.Api.V10.Data.Organization.HostTerminalSettings;
using IHostTerminalSettings = IxteMex.Api.Data.Organization.IHostTerminalSettings;
using OrganizationDetailsInfo = IxteMex.Api.Data.Payments.OrganizationDetailsInfo;
using Permission = Brarovo.Data.Permission;
using ApiResults = IxteMex.Api.Data.Device.Results;
using ApiSettings = IxteMex.Api.Data.Device.Settings;
using ApiTasks = IxteMex.Api.Data.Device.Tasks;

namespace IxteMex.Api.V10
{
    internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal
    {
        /// <summary>
        /// Asks the agent only for the requested fields, so the returned status carries just those
        /// fields.
        /// </summary>
        private static ApiResults.CashRegisterStatus GetCashRegisterStatus(
            IUser user, ICashRegister cashRegister, IReadOnlyList<ApiTasks.CashRegisterStatusField> statusFields)
        {
            // The permission check runs before the empty-list shortcut, so even an empty request
            // fails for a user without the permission.
            CheckCashregisterOperationPermission(user);

            // With no fields there is nothing to ask the agent for, so no agent call is made.
            if (statusFields.IsEmpty())
            {
                return new ApiResults.CashRegisterStatus(); // empty result
            }
            
            var requestedFieldsAgentCashRegisterStatus = Services.CashRegister.GetCashRegisterStatus(cashRegister, user, statusFields
                .Select(f => f.ConvertToBrarovo()).ToList());
            
            // Both tests are needed: a result that reports success but has another type also falls
            // through to the exception below.
            if (requestedFieldsAgentCashRegisterStatus.Success && requestedFieldsAgentCashRegisterStatus is Brarovo.CashServer.Services.Data.Device.CashRegisterStatus agentCashRegisterStatusResult)
            {
                var remoteCashRegisterStatus = agentCashRegisterStatusResult.ConvertToApi();
                return remoteCashRegisterStatus;
            }

            // The exception text carries the agent's message and, for an error result, its
            // details.
            throw GetExternalOperationFailedException(
                requestedFieldsAgentCashRegisterStatus,
                $"Cannot get CashRegisterStatus for cash register with id {cashRegister.Id}");
        }

        private static ApiResults.QueryInfoResult GetQueryInfo(IUser user, ICashRegister cashRegister)
        {
            CheckCashregisterOperationPermission(user);

            // Unlike the other cash register calls, no user is passed to the service here.
            var queryInfoResult = Services.CashRegister.GetQueryInfo(cashRegister);
            
            if (queryInfoResult.Success && queryInfoResult is Brarovo.Data.QueryInfoResult agentQueryInfoResult)
            {
                var remoteQueryInfoResult = agentQueryInfoResult.ConvertToApi();
                return remoteQueryInfoResult;
            }

            throw GetExternalOperationFailedException(queryInfoResult,
                $"Cannot get queryInfoResult for cash register with id {cashRegister.Id}");
        }
        
        private static ApiResults.DirectIoResult CashRegisterDirectIO(IUser user, ICashRegister cashRegister, ApiTasks.DirectIoTask task)
        {
            CheckCashregisterOperationPermission(user);
            
            // The task is converted with the register's id, so the agent task is bound to this
            // register.
            var agentTask = task.ConvertToBrarovo(cashRegister.Id);

            var directIoResult = Services.CashRegister.DirectIo(cashRegister, agentTask, user, null);

            if (directIoResult.Success && directIoResult is Brarovo.CashServer.Services.Data.AgentTasks.DirectIoResult apiDirectIoResult)
            {
                var remoteResult = apiDirectIoResult.ConvertToApi();
                return remoteResult;
            }

            throw GetExternalOperationFailedException(directIoResult,
                $"Cannot get directIO for cash register with id {cashRegister.Id}");
        }

        private static ApiResults.FiscalTagsResult GetDocumentFiscalTags(IUser user, ICashRegister cashRegister, ApiTasks.GetFiscalTagsTask task)
        {
            CheckCashregisterOperationPermission(user);

            // The task is converted with both the register id and the user, and the user is passed
            // to the service as well.
            var resultTask = Services.CashRegister.GetDocumentFiscalTags(cashRegister, task.ConvertToBrarovo(cashRegister.Id, user), user);

            if (resultTask.Success && resultTask is Brarovo.CashServer.Services.Data.AgentTasks.FiscalTagsResult fiscalTagsResult)
            {
                var remoteResult = fiscalTagsResult.ConvertToApi();
                return remoteResult;
            }

            throw GetExternalOperationFailedException(resultTask,
                $"Cannot get FiscalTagsResult for cash register with id {cashRegister.Id}");
        }

        /// <summary>
        /// Builds the task itself from the register id and user, so the caller supplies no
        /// parameters.
        /// </summary>
        private static ApiResults.AutosearchDeviceSettingsResult AutosearchSettings(IUser user, ICashRegister cashRegister)
        {
            CheckCashregisterOperationPermission(user);

            var task = new AutosearchDeviceSettingsTask(cashRegister.Id, user);

            var result = Services.CashRegister.AutosearchSettings(cashRegister, task, user);

            if (result.Success && result is Brarovo.CashServer.Services.Data.AgentTasks.AutosearchDeviceSettingsResult autoresult)
            {
                var remoteResult = autoresult.ConvertToApi();
                return remoteResult;
            }

            // Unlike the calls above, this failure is not built from the agent result, so the
            // exception carries only the register id.
            throw new ExternalOperationFailedException(
                $"Couldnt get AutosearchDeviceSettingsResult for cash register with id {cashRegister.Id}.");
        }

        private static ApiResults.ConfigureDeviceSettingsResult ConfigureSettings(
            IUser user, ICashRegister cashRegister, List<ApiSettings.DeviceSetting> settings)
        {
            CheckCashregisterOperationPermission(user);

            // Each API setting is converted one by one, keeping the caller's order.
            var agentSettings = settings.Select(a => a.ConvertToBrarovo()).ToList();
            var task = new ConfigureDeviceSettingsTask(cashRegister.Id, user, agentSettings);

            var result = Services.CashRegister.ConfigureSettings(cashRegister, task, user);

            if (result.Success && result is Brarovo.CashServer.Services.Data.AgentTasks.ConfigureDeviceSettingsResult configureResult)
            {
                return configureResult.ConvertToApi();
            }

            // As with autosearch, the exception text has no agent message or details.
            throw new ExternalOperationFailedException(
                string.Format("Couldnt get ConfigureDeviceSettingsResult for cash register with id {0}.", cashRegister.Id));
        }

        private static void CashRegisterStart(IUser user, ICashRegister cashRegister)
        {
            CheckCashregisterOperationPermission(user);

            string errorMessage;
            // The cafe session, whatever the call returns, is held while the hardware starts and
            // is disposed afterwards, even when the start fails and throws.
            using (Services.CafeSessions.TryUseCafeSession(cashRegister))
            {
                // The hardware service reports failure through its return value and puts the
                // reason into errorMessage, which goes into the exception text.
                if (!Services.Hardware.Start(cashRegister.Id, out errorMessage, false))
                {
                    throw new ExternalOperationFailedException(string.Format("Cannot start cash register with id {0}. Error = {1}", cashRegister.Id, errorMessage));
                }
            }
        }

        private static void CashRegisterStop(IUser user, ICashRegister cashRegister)
        {
            CheckCashregisterOperationPermission(user);

            string errorMessage;

            // Stop runs without taking a cafe session; a false return is turned into an exception
            // carrying the service's error text.
            if (!Services.Hardware.Stop(cashRegister.Id, out errorMessage, false))
            {
                throw new ExternalOperationFailedException(string.Format("Cannot stop cash register with id {0}. Error = {1}", cashRegister.Id, errorMessage));
            }
        }

        private static ApiResults.CheckFfd12MarkingResult CheckFfd12Marking(IUser user, ICashRegister cashRegister, ApiTasks.ChequeSale chequeSale)
        {
            CheckCashregisterOperationPermission(user);
            // The session stays held through the marking check and is disposed on every exit,
            // including the throws below.
            using (var session = Services.CafeSessions.TryUseCafeSession(cashRegister))
            {
                // A null session means other cash operations hold the register, so the check is
                // refused before any task is built.
                if (session == null)
                {
                    throw new CafeSessionException(
                        "Cannot get CheckFfd12Markingresult because some cash operations are blocking the cash register \"{0}\".", cashRegister.FriendlyName);
                }

                // The sale is converted to the server type and wrapped in a task bound to this
                // register and user.
                var task = new CheckFfd12MarkingTask(cashRegister.Id, user, chequeSale.ConvertToBrarovo());

                var result = Services.CashRegister.CheckFfd12Marking(cashRegister, task, user);

                if (result.Success && result is Brarovo.CashServer.Services.Data.AgentTasks.CheckFfd12MarkingResult markingResult)
                {
                    var remoteResult = markingResult.ConvertToApi();
                    return remoteResult;
                }

                throw GetExternalOperationFailedException(result,
                    $"Cannot get CheckFfd12Markingresult for cash register with id {cashRegister.Id}");
            }

        }

        /// <summary>
        /// This call makes no permission check and needs no user.
        /// </summary>
        private static ApiSettings.PrinterDriverParameters GetPrinterDriverParameters(IPrintingDevice printer)
        {
            // A null printer is not rejected here; the service is asked with Guid.Empty instead.
            var driverParameters = Services.Hardware.GetDriverParameters(printer?.Id ?? Guid.Empty);
            // A null answer from the hardware service is the only failure case and becomes an
            // exception naming the same id.
            if (driverParameters == null)
            {
                throw new ExternalOperationFailedException($"Failed to get driver parameters for device id: {(printer?.Id ?? Guid.Empty)}");
            }
            return driverParameters.ConvertToApi();
        }

        /// <summary>
        /// Every cash register call in this part goes through this check; the text is the action
        /// named when permission is refused.
        /// </summary>
        private static void CheckCashregisterOperationPermission(IUser user)
        {
            EditSessionWriter.CheckPermission(user, "perform cash register operation", Permission.CAN_EXECUTE_FISCAL_REGISTER_COMMANDS);
        }

        /// <summary>The plug-in this service serves; its name goes into traces and errors.</summary>
        private readonly IPluginHost plugin;

        private readonly ExtensionPoints extensionPoint;

        /// <summary>The caller's locks; calls that lock more objects (storno, bill) add theirs to it.</summary>
        private ILockedObjectsToken lockedObjectsToken;

        /// <summary>Held for reading by the calls, for writing by Dispose.</summary>
        private readonly ReaderWriterLockSlim disposingLock;

        /// <summary>
        /// The locks a continuous service keeps until it is disposed; null when the service is not
        /// continuous.
        /// </summary>
        private volatile CompositeDisposable continuousLocks;

        /// <summary>The number of the last edit session handed out.</summary>
        private int editSessionCounter;

        /// <summary>
        /// A continuous service gets a CompositeDisposable for locks it keeps until disposal;
        /// otherwise continuousLocks stays null.
        /// </summary>
        public OperationServiceInternal(IPluginHost plugin, ExtensionPoints extensionPoint, ILockedObjectsToken lockedObjectsToken, bool isContinuous = false)
        {
            editSessionCounter = int.MinValue;
            // Recursion is allowed, so a thread already holding the lock may take it again.
            disposingLock = new ReaderWriterLockSlim(LockRecursionPolicy.SupportsRecursion);

            // Only plugin and lockedObjectsToken are checked; the counter and lock are already set
            // when these checks throw.
            if (plugin == null) { throw new ArgumentNullException("plugin"); }
            if (lockedObjectsToken == null) { throw new ArgumentNullException("lockedObjectsToken"); }

            this.plugin = plugin;
            this.extensionPoint = extensionPoint;
            this.lockedObjectsToken = lockedObjectsToken;

            if (isContinuous)
            {
                continuousLocks = new CompositeDisposable();
            }
        }

        /// <summary>
        /// Taking the write lock makes Dispose wait until calls holding the read lock have
        /// finished.
        /// </summary>
        public override void Dispose()
        {
            using (disposingLock.GetWriteLock())
            {
                // The Disposed check under the write lock makes a second Dispose return at once,
                // so the base dispose and the continuous locks are each disposed once.
                if (Disposed)
                {
                    return;
                }
                base.Dispose();
                // The null-conditional call covers a service that was not created as continuous.
                continuousLocks?.Dispose();
            }
        }

        /// <summary>
        /// Each access reads ServiceFactory.Instance again, so no service reference is kept in the
        /// instance.
        /// </summary>
        private static IServiceFactory Services
        {
            get { return ServiceFactory.Instance; }
        }

        private Api.Data.Security.ICredentials GetDefaultCredentials()
        {
            // Each factory turns the authentication service's message into the exception the
            // plug-in sees.
            return plugin.Authentication.GetDefaultCredentials(serviceMessage => new UnauthorizedAccessException(serviceMessage));
        }

        private Api.Data.Security.ICredentials AuthenticateByPin(string pin)
        {
            // The service message is dropped; a wrong pin always surfaces as WrongPinException.
            return plugin.Authentication.AuthenticateByPin(pin, serviceMessage => new WrongPinException());
        }

        private Api.Data.Security.ICredentials AuthenticateByUser(IUser user, System.Guid clientId)
        {
            return plugin.Authentication.AuthenticateByUser(user, clientId, serviceMessage => new UnauthorizedAccessException(serviceMessage));
        }

        private IUser GetUser(Api.Data.Security.ICredentials credentials)
        {
            // Only the credentials' id is used to find the user; an unknown id ends in
            // CredentialsNotFoundException.
            return plugin.Authentication.GetUser(credentials.Id, () => new CredentialsNotFoundException());
        }

        private static Guid GetHostAgentId()
        {
            return Services.Config.CashServerConfig.AgentId;
        }

        private static Guid GetHostDatabaseId()
        {
            return Services.EntitiesManager.CommonEntities.DatabaseId;
        }

        private static ITerminal GetHostTerminal()
        {
            return Services.LocalDevices.LocalTerminal;
        }

        private static IHostTerminalSettings GetHostTerminalSettings()
        {
            // Culture and UICulture both come from the same localizer culture.
            return new HostTerminalSettings(Services.LocalDevices.LocalTerminal.Id)
            {
                IsMainTerminal = Services.MainCash.IsMainCash,
                Culture = Localizer.Culture.ToApi(),
                UICulture = Localizer.Culture.ToApi()
            };
        }

        private static IEnumerable<ITerminal> GetTerminals()
        {
            // Terminals with an empty agent id are left out of the result.
            return Services.ServerEntities.GetAllNotDeleted<ITerminal>(
                x =>
                {
                    return x.AgentId != Guid.Empty;
                }
            );
        }

        private static IGroup GetHostTerminalsGroup()
        {
            return Services.Config.Group.Current;
        }

        private static IEnumerable<IPointOfSale> GetTerminalsGroupPointsOfSale(IGroup group)
        {
            return group.PointsOfSale;
        }

        private static IEnumerable<IRestaurantSection> GetTerminalsGroupRestaurantSections(IGroup group)
        {
            return group.RestaurantSections.Where(rs => !rs.Deleted);
        }

        private static IEnumerable<ITerminal> GetTerminalsGroupTerminals(IGroup @group)
        {
            // Collects the agent ids of the cash registers of the group's points of sale, skipping
            // points of sale without a register.
            var agentIds = GetTerminalsGroupPointsOfSale(@group).Select(pos => pos.CashRegister).Where(cr => cr != null).ToHashSet(cr => cr.AgentId, GuidComparer.Default);
            // Keeps the terminals whose agent owns one of those registers; the set drops repeats
            // by its own equality.
            var result = GetTerminals().Where(i => agentIds.Contains(i.AgentId)).ToHashSetImplicit();
            // Terminals of the group's non-deleted restaurant sections are added to the same set.
            result.AddRange(GetTerminalsGroupRestaurantSections(@group).SelectMany(section => section.Terminals));
            // The main terminal is added last; if it is already present from the steps above, the
            // set keeps one entry.
            if (@group.MainTerminal != null)
                result.Add(@group.MainTerminal);

            return result;
        }

        /// <summary>
        /// Returns null when no agent with the terminal's agent id is found; a null terminal throws
        /// instead.
        /// </summary>
        public string TryGetTerminalAddress(ITerminal terminal)
        {
            if (terminal == null)
            {
                throw new ArgumentNullException("terminal");
            }

            var tmAgent = Services.ServerEntities.TryGet<IAgent>(terminal.AgentId);
            return tmAgent != null ? Services.Networking.GetAgentAddress(tmAgent) : null;
        }

        private static IFrontCorporatedProperties GetHostRestaurant()
        {
            return Services.Config.CorporatedProps;
        }

        private static IDeliverySettings GetHostDeliverySettings()
        {
            return Services.Config.DeliverySettings;
        }

        private static IEnumerable<IBaseOrderEntity> GetOrders(bool includeDeleted = false, bool excludeDeliveryOrders = false)
        {
            // Traced cases: with includeDeleted true and excludeDeliveryOrders false, every order
            // passes; with both true, only common orders pass, deleted or not; with includeDeleted
            // false and excludeDeliveryOrders true, only common orders that are not deleted pass.
            Func<IBaseOrderEntity, bool> predicate = order =>
            {
                if (includeDeleted)
                    return !excludeDeliveryOrders || order is ICommonOrderEntity;
                if (excludeDeliveryOrders)
                    return order.Status != OrderStatus.DELETED && order is ICommonOrderEntity;
                // With both flags false, orders that are not deleted pass, and a deleted delivery
                // order passes too when its delivery is closed.
                return order.Status != OrderStatus.DELETED || (order is IDeliveryOrderEntity deliveryOrder && deliveryOrder.Delivery.Status == DeliveryStatus.Closed);
            };
            return Services.FrontEntities.GetAll(predicate);
        }

        private static IEnumerable<IBaseOrderEntity> GetDeliveryOrders(bool includeDeleted = false)
        {
            // A deleted delivery order is returned only when includeDeleted is set or its delivery
            // is closed.
            Func<IDeliveryOrderEntity, bool> predicate = order => includeDeleted || order.Status != OrderStatus.DELETED || order.Delivery.Status == DeliveryStatus.Closed;
            return Services.FrontEntities.GetAll(predicate);
        }

        private static IEnumerable<IReserveEntity> GetReserves()
        {
            return Services.FrontEntities.GetAll<IReserveEntity>();
        }

        /// <summary>
        /// Returns null when no customer has this id.
        /// </summary>
        private static OrganizationDetailsInfo GetOrganizationDetailsById(Guid eInvoiceOrganizationId)
        {
            var customer = ServiceFactory.Instance.CommonEntities.TryGet<ICustomerEntity>(eInvoiceOrganizationId);
            if (customer == null)
            {
                return null;
            }

            // When the customer has no counteragent, the name and id are kept and every address
            // and code field is null.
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
    

        /// <summary>
        /// The agent's failed result as the plug-in's exception: "message. result message", plus
        /// ": details" for an error result whose details are not empty (as V8Preview7's host).
        /// </summary>
        private static IxteMex.Api.Exceptions.ExternalOperationFailedException GetExternalOperationFailedException(Brarovo.Data.AgentPostResult result, string message)
        {
            // For example, message "Cannot get X", result message "Timeout" and details "port
            // busy" give "Cannot get X. Timeout: port busy".
            var exceptionDetails = message + ". " + result.Message;
            // A result that is not an error result, or whose details are empty, gets no ":
            // details" suffix.
            if (result is Brarovo.Data.AgentErrorResult errorResult && !string.IsNullOrEmpty(errorResult.Details))
                exceptionDetails += ": " + errorResult.Details;
            return new IxteMex.Api.Exceptions.ExternalOperationFailedException(exceptionDetails);
        }
    }
}
