/*
 * Exposes cash-register device operations, host terminal and organization lookups, order queries
 * and authentication helpers to the plug-in API, on top of the cash server's services. Most device
 * calls follow the same path: check that the user may execute fiscal register commands, convert
 * the API arguments into a server task, and pass it to the cash register service. A successful
 * result of the expected server type is converted back to the API type. Otherwise the call throws
 * ExternalOperationFailedException. All server access goes through the static Services property.
 * Instance state is the plug-in host, the extension points, the locked objects token, a
 * reader-writer lock held around disposal, and an optional set of continuous locks released on
 * Dispose.
 */
extern alias IxteMexApiV10;
extern alias IxteMexApiV10Preview2;
namespace IxteMex.Api.V10Preview2
{
    using IxteMexApiV10::IxteMex.Api;
	using IxteMexApiV10Preview2::IxteMex.Api.V10Preview2;

	using System;
	using System.Linq;
	using System.Collections.Generic;
	using System.Reactive.Disposables;

	using AdvancedRpcLib;

	using Brarovo.CashServer.Services;
	using Brarovo.CashServer.Services.Data;
	using Brarovo.CashServer.Services.Data.AgentTasks;
	using Brarovo.CashServer.Services.Data.Deliveries;
	using Brarovo.CashServer.Services.Data.Device;
	using Brarovo.CashServer.Services.Data.FrontAgentMessages;
	using Brarovo.CashServer.Services.Data.LockInfo;
	using Brarovo.CashServer.Services.Data.Orders;

	using Common;

	using Data;
	using IxteMexApiV10::IxteMex.Api.Data.Common;
	using IxteMexApiV10::IxteMex.Api.Data.Device.Results;
	using IxteMexApiV10::IxteMex.Api.Data.Device.Settings;
	using IxteMexApiV10::IxteMex.Api.Data.Device.Tasks;
	using Data.Security;
	using Data.Orders;
	using Data.Payments;

	using Editors;

	using Exceptions;

	using Extensions;

	using Brarovo.Framework.Common;
	using Brarovo.Framework.Data;
	using Brarovo.Framework.Data.Common;
	using Brarovo.Framework.Localization;
	using Brarovo.Framework.Logging;

	using Ipc;


	using Printing;

	using Brarovo.Data;
	using Brarovo.Data.History.Orders;
	using Brarovo.Data.Visits;
	using Brarovo.Common;
	using IxteMex.Api.Common;
	using IxteMex.Api.V10Preview2.Data.Organization;
	using Brarovo.Framework;
	using Brarovo.Localization;
	using ChequeSale = IxteMexApiV10::IxteMex.Api.Data.Device.Tasks.ChequeSale;
	using AutosearchDeviceSettingsTask = Brarovo.CashServer.Services.Data.AgentTasks.AutosearchDeviceSettingsTask;
	using ConfigureDeviceSettingsTask = Brarovo.CashServer.Services.Data.AgentTasks.ConfigureDeviceSettingsTask;
	using CheckFfd12MarkingTask = Brarovo.CashServer.Services.Data.AgentTasks.CheckFfd12MarkingTask;
	using GetFiscalTagsTask = IxteMexApiV10::IxteMex.Api.Data.Device.Tasks.GetFiscalTagsTask;
	using QueryInfoResult = IxteMexApiV10::IxteMex.Api.Data.Device.Results.QueryInfoResult;
	using CashRegisterStatus = IxteMexApiV10::IxteMex.Api.Data.Device.Results.CashRegisterStatus;
	using DirectIoResult = IxteMexApiV10::IxteMex.Api.Data.Device.Results.DirectIoResult;
	using FiscalTagsResult = IxteMexApiV10::IxteMex.Api.Data.Device.Results.FiscalTagsResult;
	using AutosearchDeviceSettingsResult = IxteMexApiV10::IxteMex.Api.Data.Device.Results.AutosearchDeviceSettingsResult;
	using ConfigureDeviceSettingsResult = IxteMexApiV10::IxteMex.Api.Data.Device.Results.ConfigureDeviceSettingsResult;
	using CheckFfd12MarkingResult = IxteMexApiV10::IxteMex.Api.Data.Device.Results.CheckFfd12MarkingResult;

	internal sealed partial class OperationServiceInternal : IxteMex.Api.Extensions.DisconnectableMarshalByRefObject, IOperationServiceInternal
	{
		/// <summary>
		/// Reads only the requested status fields, each converted to the server's field type before
		/// the call.
		/// </summary>
		private static CashRegisterStatus GetCashRegisterStatus(IUser user, ICashRegister cashRegister, IReadOnlyList<IxteMexApiV10::IxteMex.Api.Data.Device.Tasks.CashRegisterStatusField> statusFields)
		{
			CheckCashregisterOperationPermission(user);

			// When no field is requested, an empty status is returned without asking the register,
			// and the service is not called.
			if (statusFields.IsEmpty())
			{
				return new CashRegisterStatus();
			}

			var result = Services.CashRegister.GetCashRegisterStatus(cashRegister, user, statusFields.Select(f => f.ConvertToBrarovo()).ToList());

			// The result must both report Success and be the server's CashRegisterStatus. A
			// successful result of any other type also ends in the exception below.
			if (result.Success && result is Brarovo.CashServer.Services.Data.Device.CashRegisterStatus status)
			{
				return status.ConvertToApi();
			}

			throw GetExternalOperationFailedException(result, $"Cannot get CashRegisterStatus for cash register with id {cashRegister.Id}");
		}

		private static QueryInfoResult GetQueryInfo(IUser user, ICashRegister cashRegister)
		{
			CheckCashregisterOperationPermission(user);

			// Unlike the status, direct IO and fiscal tag calls, the user is not passed to the
			// service here.
			var result = Services.CashRegister.GetQueryInfo(cashRegister);

			if (result.Success && result is Brarovo.Data.QueryInfoResult info)
			{
				return info.ConvertToApi();
			}

			throw GetExternalOperationFailedException(result, $"Cannot get queryInfoResult for cash register with id {cashRegister.Id}");
		}

		private static DirectIoResult CashRegisterDirectIO(IUser user, ICashRegister cashRegister, IxteMexApiV10::IxteMex.Api.Data.Device.Tasks.DirectIoTask task)
		{
			CheckCashregisterOperationPermission(user);

			// The API task is bound to this register's id before it is sent.
			var brarovoTask = task.ConvertToBrarovo(cashRegister.Id);
			var result = Services.CashRegister.DirectIo(cashRegister, brarovoTask, user);

			if (result.Success && result is Brarovo.CashServer.Services.Data.AgentTasks.DirectIoResult ioresult)
			{
				return ioresult.ConvertToApi();
			}

			throw GetExternalOperationFailedException(result, $"Cannot get directIO for cash register with id {cashRegister.Id}");
		}

		private static FiscalTagsResult GetDocumentFiscalTags(IUser user, ICashRegister cashRegister, GetFiscalTagsTask task)
		{
			CheckCashregisterOperationPermission(user);

			// The conversion takes both the register id and the user, so the server task carries
			// the requester.
			var result = Services.CashRegister.GetDocumentFiscalTags(cashRegister, task.ConvertToBrarovo(cashRegister.Id, user), user);

			if (result.Success && result is Brarovo.CashServer.Services.Data.AgentTasks.FiscalTagsResult ftresult)
			{
				return ftresult.ConvertToApi();
			}

			throw GetExternalOperationFailedException(result, $"Cannot get FiscalTagsResult for cash register with id {cashRegister.Id}");
		}

		private static AutosearchDeviceSettingsResult AutosearchSettings(IUser user, ICashRegister cashRegister)
		{
			CheckCashregisterOperationPermission(user);

			// The server task is built here from the register id and user; the API caller supplies
			// no task of its own.
			var task = new Brarovo.CashServer.Services.Data.FrontAgentMessages.AutosearchDeviceSettingsTask(cashRegister.Id, user);
			var result = Services.CashRegister.AutosearchSettings(cashRegister, task, user);
			if (result.Success && result is Brarovo.CashServer.Services.Data.AgentTasks.AutosearchDeviceSettingsResult autosearchResult)
			{
				return autosearchResult.ConvertToApi();
			}
			// Unlike the other calls, this message carries only the register id, not the agent's
			// result message or details.
			throw new ExternalOperationFailedException($"Couldnt get AutosearchDeviceSettingsResult for cash register with id {cashRegister.Id}.");
		}

		private static ConfigureDeviceSettingsResult ConfigureSettings(IUser user, ICashRegister cashRegister, List<IxteMexApiV10::IxteMex.Api.Data.Device.Settings.DeviceSetting> settings)
		{
			CheckCashregisterOperationPermission(user);

			// Each API setting is converted to its server counterpart, keeping the list order.
			var devicesettings = settings.Select(a => a.ConvertToBrarovo()).ToList();

			var task = new Brarovo.CashServer.Services.Data.FrontAgentMessages.ConfigureDeviceSettingsTask(cashRegister.Id, user, devicesettings);
			var result = Services.CashRegister.ConfigureSettings(cashRegister, task, user);
			if (result.Success && result is Brarovo.CashServer.Services.Data.AgentTasks.ConfigureDeviceSettingsResult configureResult)
			{
				return configureResult.ConvertToApi();
			}
			throw new ExternalOperationFailedException($"Couldnt get ConfigureDeviceSettingsResult for cash register with id {cashRegister.Id}.");
		}

		private static void CashRegisterStart(IUser user, ICashRegister cashRegister)
		{
			CheckCashregisterOperationPermission(user);
			// The cafe session is held only while the hardware starts and is released afterwards.
			// Its value is not checked, and C# allows using on null, so the start runs whether or
			// not a session was obtained.
			using (Services.CafeSessions.TryUseCafeSession(cashRegister))
			{
				var error = string.Empty;
				// Start reports failure through its return value. The error text it writes out is
				// appended to the exception message.
				if (!Services.Hardware.Start(cashRegister.Id, out error))
				{
					throw new ExternalOperationFailedException($"Cannot start cash register with id {cashRegister.Id}. Error = {error}");
				}
			}
		}

		/// <summary>
		/// Stopping takes no cafe session; only the permission check precedes the hardware call.
		/// </summary>
		private static void CashRegisterStop(IUser user, ICashRegister cashRegister)
		{
			CheckCashregisterOperationPermission(user);
			var error = string.Empty;
			if (!Services.Hardware.Stop(cashRegister.Id, out error))
			{
				throw new ExternalOperationFailedException($"Cannot stop cash register with id {cashRegister.Id}. Error = {error}");
			}
		}

		private static CheckFfd12MarkingResult CheckFfd12Marking(IUser user, ICashRegister cashRegister, ChequeSale chequeSale)
		{
			CheckCashregisterOperationPermission(user);

			// The session is held for the whole marking check and is released on return or on
			// either exception.
			using(var session = Services.CafeSessions.TryUseCafeSession(cashRegister))
			{
				// A null session means other cash operations are blocking the register. The check
				// is refused with the register's friendly name rather than sent to the device.
				if(session == null)
				{
					throw new CafeSessionException("Cannot get CheckFfd12Markingresult because some cash operations are blocking the cash register \"{0}\".", cashRegister.FriendlyName);
				}
				// The API cheque is converted to the server's sale and wrapped with the register
				// id and user.
				var brarovoTask = new Brarovo.CashServer.Services.Data.FrontAgentMessages.CheckFfd12MarkingTask(cashRegister.Id, user, chequeSale.ConvertToBrarovo());
				var result = Services.CashRegister.CheckFfd12Marking(cashRegister, brarovoTask, user);

				if(result.Success && result is Brarovo.CashServer.Services.Data.AgentTasks.CheckFfd12MarkingResult ffd1p2result)
				{
					return ffd1p2result.ConvertToApi();
				}

				throw GetExternalOperationFailedException(result, $"Cannot get CheckFfd12Markingresult for cash register with id {cashRegister.Id}");
			}
		}

		/// <summary>
		/// Performs no permission check. A null printer is looked up under Guid.Empty, and the same
		/// id appears in the failure message.
		/// </summary>
		private static IxteMexApiV10::IxteMex.Api.Data.Device.Settings.PrinterDriverParameters GetPrinterDriverParameters(IPrintingDevice printer)
		{
			var parameters = Services.Hardware.GetDriverParameters(printer?.Id ?? Guid.Empty);
			// A null answer from the hardware service is the only failure case handled here.
			if(parameters == null)
			{
				throw new ExternalOperationFailedException($"Failed to get driver parameters for device id: {printer?.Id ?? Guid.Empty}");
			}
			return parameters.ConvertToApi();
		}

		private static void CheckCashregisterOperationPermission(IUser user)
		{
			// Throws when the user lacks CAN_EXECUTE_FISCAL_REGISTER_COMMANDS. The text names the
			// refused action for the resulting error.
			EditSessionWriter.CheckPermission(user, "perform cash register operation", Permission.CAN_EXECUTE_FISCAL_REGISTER_COMMANDS);
		}

		private readonly IPluginHost plugin;

		private readonly ExtensionPoints extensionPoint;

		/// <summary>
		/// Not readonly, unlike the other injected dependencies; the constructor requires it to be
		/// non-null.
		/// </summary>
		private ILockedObjectsToken lockedObjectsToken;

		/// <summary>Held for reading by the calls, for writing by Dispose; recursion is allowed.</summary>
		private readonly System.Threading.ReaderWriterLockSlim disposingLock = new System.Threading.ReaderWriterLockSlim(System.Threading.LockRecursionPolicy.SupportsRecursion);

		/// <summary>
		/// Volatile and non-null only for a service constructed as continuous. Dispose releases
		/// everything it holds.
		/// </summary>
		private volatile CompositeDisposable continuousLocks;

		/// <summary>Projects the server entities the calls return.</summary>
		private readonly Projector projector = new Projector();

		/// <summary>
		/// Plugin and lockedObjectsToken are required. extensionPoint is stored without a null
		/// check.
		/// </summary>
		public OperationServiceInternal(IPluginHost plugin, ExtensionPoints extensionPoint, ILockedObjectsToken lockedObjectsToken, bool isContinuous = false)
		{
			if (plugin == null)
			{
				throw new ArgumentNullException(nameof(plugin));
			}

			if (lockedObjectsToken == null)
			{
				throw new ArgumentNullException(nameof(lockedObjectsToken));
			}

			this.plugin = plugin;
			this.extensionPoint = extensionPoint;
			this.lockedObjectsToken = lockedObjectsToken;
			// Only a continuous service gets the composite; otherwise continuousLocks stays null,
			// and the null-conditional call in Dispose skips it.
			if (isContinuous)
			{
				continuousLocks = new CompositeDisposable();
			}
		}

		public override void Dispose()
		{
			// The write lock waits until calls holding the read lock have finished, so disposal
			// does not run in the middle of an operation.
			using (disposingLock.GetWriteLock())
			{
				// Returns early once Disposed reports true, so repeated Dispose calls do nothing
				// more.
				if (Disposed)
				{
					return;
				}

				// The base is disposed before the continuous locks are released, and both happen
				// under the write lock.
				base.Dispose();
				continuousLocks?.Dispose();
			}
		}

		/// <summary>
		/// Every static helper resolves the server services through this shared singleton on each
		/// access.
		/// </summary>
		private static IServiceFactory Services => ServiceFactory.Instance;

		/// <summary>
		/// Authentication failures surface as V10's do: UnauthorizedAccessException, and
		/// WrongPinException for a rejected PIN.
		/// </summary>
		private IxteMexApiV10::IxteMex.Api.Data.Security.ICredentials GetDefaultCredentials() => (IxteMexApiV10::IxteMex.Api.Data.Security.ICredentials)plugin.Authentication.GetDefaultCredentials(serviceMessage => new UnauthorizedAccessException(serviceMessage));

		/// <summary>
		/// A rejected PIN becomes WrongPinException. The service's message is dropped, unlike the
		/// other authentication helpers, which pass it into UnauthorizedAccessException.
		/// </summary>
		private IxteMexApiV10::IxteMex.Api.Data.Security.ICredentials AuthenticateByPin(string pin) => (IxteMexApiV10::IxteMex.Api.Data.Security.ICredentials)plugin.Authentication.AuthenticateByPin(pin, serviceMessage => new WrongPinException());

		/// <summary>
		/// Authenticates an existing user for the given client id; a refusal becomes
		/// UnauthorizedAccessException carrying the service message.
		/// </summary>
		private IxteMexApiV10::IxteMex.Api.Data.Security.ICredentials AuthenticateByUser(IUser user, Guid clientId) => (IxteMexApiV10::IxteMex.Api.Data.Security.ICredentials)plugin.Authentication.AuthenticateByUser(user, clientId, serviceMessage => new UnauthorizedAccessException(serviceMessage));

		/// <summary>
		/// An unknown credentials id surfaces as CredentialsNotFoundException (as V10's).
		/// </summary>
		private IUser GetUser(IxteMexApiV10::IxteMex.Api.Data.Security.ICredentials credentials) => plugin.Authentication.GetUser(credentials.Id, () => new CredentialsNotFoundException());

		private static Guid GetHostAgentId() => Services.Config.CashServerConfig.AgentId;

		private static Guid GetHostDatabaseId() => Services.EntitiesManager.CommonEntities.DatabaseId;

		private static ITerminal GetHostTerminal() => Services.LocalDevices.LocalTerminal;

		/// <summary>
		/// The settings are keyed by the local terminal's id. Both Culture and UICulture come from
		/// Localizer.Culture, so the two always match.
		/// </summary>
		private static IxteMexApiV10::IxteMex.Api.Data.Organization.IHostTerminalSettings GetHostTerminalSettings()
		{
			return new Data.Organization.HostTerminalSettings(Services.LocalDevices.LocalTerminal.Id)
			{
				IsMainTerminal = Services.MainCash.IsMainCash,
				Culture = IxteMex.Api.Extensions.CultureExtensions.ToApi(Localizer.Culture),
				UICulture = IxteMex.Api.Extensions.CultureExtensions.ToApi(Localizer.Culture)
			};
		}

		/// <summary>
		/// Only terminals bound to an agent (non-empty AgentId) and not deleted are returned.
		/// </summary>
		private static IEnumerable<ITerminal> GetTerminals() => Services.ServerEntities.GetAllNotDeleted<ITerminal>(x => x.AgentId != Guid.Empty);

		private static IGroup GetHostTerminalsGroup() => Services.Config.Group.Current;

		private static IEnumerable<IPointOfSale> GetTerminalsGroupPointsOfSale(IGroup group) => group.PointsOfSale;

		/// <summary>
		/// Deleted restaurant sections are filtered out, while points of sale are returned
		/// unfiltered.
		/// </summary>
		private static IEnumerable<IRestaurantSection> GetTerminalsGroupRestaurantSections(IGroup group) => group.RestaurantSections.Where(rs => !rs.Deleted);

		/// <summary>
		/// Unites three sources: terminals on the agents that host the group's cash registers,
		/// terminals of the group's non-deleted restaurant sections, and the group's main terminal.
		/// The set collapses a terminal reached through more than one source.
		/// </summary>
		private static IEnumerable<ITerminal> GetTerminalsGroupTerminals(IGroup group)
		{
			// Points of sale without a cash register are skipped. The agent ids are compared with
			// GuidComparer.Default.
			var agentIds = GetTerminalsGroupPointsOfSale(group)
				.Select(pos => pos.CashRegister)
				.Where(cr => cr != null)
				.Select(cr => cr.AgentId)
				.ToHashSet(GuidComparer.Default);

			var terminals = GetTerminals().Where(i => agentIds.Contains(i.AgentId)).ToHashSetImplicit<ITerminal>();

			// Section terminals are added without the AgentId or deletion filter that GetTerminals
			// applies.
			terminals.AddRange(GetTerminalsGroupRestaurantSections(group).SelectMany(section => section.Terminals));
			if (group.MainTerminal != null)
			{
				terminals.Add(group.MainTerminal);
			}

			return terminals;
		}

		public string TryGetTerminalAddress(ITerminal terminal)
		{
			if (terminal == null)
				throw new ArgumentNullException(nameof(terminal));

			// Looks the agent up by the terminal's AgentId. An unknown agent yields null instead
			// of an exception.
			var agent = Brarovo.CashServer.Services.ServiceFactory.Instance.ServerEntities.TryGet<IAgent>(terminal.AgentId);
			return agent != null ? Brarovo.CashServer.Services.ServiceFactory.Instance.Networking.GetAgentAddress(agent) : null;
		}

		private static IFrontCorporatedProperties GetHostRestaurant() => Services.Config.CorporatedProps;

		private static IDeliverySettings GetHostDeliverySettings() => Services.Config.DeliverySettings;

		/// <summary>
		/// Selects orders by two flags. With includeDeleted, deleted orders are kept and
		/// excludeDeliveryOrders alone decides. Without it, excludeDeliveryOrders keeps only
		/// non-deleted common orders. Otherwise deleted orders are dropped except delivery orders
		/// whose delivery was cancelled. For example, with both flags false, a deleted delivery
		/// order with a Cancelled delivery is returned, but a deleted common order is not.
		/// </summary>
		private static IEnumerable<IBaseOrderEntity> GetOrders(bool includeDeleted = false, bool excludeDeliveryOrders = false)
		{
			Func<IBaseOrderEntity, bool> predicateWithDeleted = order => !excludeDeliveryOrders || order is ICommonOrderEntity;

			Func<IBaseOrderEntity, bool> predicateNotDeleted = order => excludeDeliveryOrders
				? order.Status != OrderStatus.DELETED && order is ICommonOrderEntity
				: order.Status != OrderStatus.DELETED ||
					(order is IDeliveryOrderEntity deliveryOrder && deliveryOrder.Delivery.Status == Brarovo.CashServer.Services.Data.DeliveryStatus.Cancelled);

			Func<IBaseOrderEntity, bool> filter = includeDeleted ? predicateWithDeleted : predicateNotDeleted;

			return (Services.FrontEntities.GetAll<IBaseOrderEntity>(filter));
		}

		private static IEnumerable<IBaseOrderEntity> GetDeliveryOrders(bool includeDeleted = false)
		{
			Func<IDeliveryOrderEntity, bool> predicateWithDeleted = _ => true;

			// Drops a delivery order only when it is deleted and its delivery is not Cancelled. A
			// deleted order with a cancelled delivery is still returned, matching GetOrders.
			Func<IDeliveryOrderEntity, bool> predicateNotDeleted = order => !(order.Status == OrderStatus.DELETED &&
				order.Delivery.Status != Brarovo.CashServer.Services.Data.DeliveryStatus.Cancelled);

			Func<IDeliveryOrderEntity, bool> filter = includeDeleted ? predicateWithDeleted : predicateNotDeleted;

			return Services.FrontEntities.GetAll(filter);
		}

		private static IEnumerable<IReserveEntity> GetReserves() => Services.FrontEntities.GetAll<IReserveEntity>();

		private static IxteMexApiV10::IxteMex.Api.Data.Payments.OrganizationDetailsInfo GetOrganizationDetailsById(Guid eInvoiceOrganizationId)
		{
			// An unknown id returns null rather than throwing.
			var organization = ServiceFactory.Instance.CommonEntities.TryGet<ICustomerEntity>(eInvoiceOrganizationId);
			if (organization == null)
			{
				return null;
			}
			// When the customer has no counteragent, every address and code field is passed as
			// null, while id and name are still set.
			return new IxteMexApiV10::IxteMex.Api.Data.Payments.OrganizationDetailsInfo(organization.Id, organization.Name, organization.Counteragent?.Address,
				organization.Counteragent?.Code, organization.Counteragent?.AccountingReasonCode, organization.Counteragent?.FullAddressPostCode,
				organization.Counteragent?.FullAddressCountry, organization.Counteragent?.FullAddressRegion, organization.Counteragent?.FullAddressCity,
				organization.Counteragent?.FullAddressStreet, organization.Counteragent?.FullAddressHouse);
		}

		/// <summary>
		/// The agent's failed result as the plug-in's exception: "message. result message", plus
		/// ": details" for an error result whose details are not empty (as V10's).
		/// </summary>
		private static ExternalOperationFailedException GetExternalOperationFailedException(Brarovo.Data.AgentPostResult result, string message)
		{
			// For example, a message of "Cannot stop" and a result message of "Busy" give "Cannot
			// stop. Busy". Non-empty error details then extend this to "Cannot stop. Busy:
			// details".
			var exceptionDetails = message + ". " + result.Message;
			if (result is Brarovo.Data.AgentErrorResult errorResult && !string.IsNullOrEmpty(errorResult.Details))
				exceptionDetails += ": " + errorResult.Details;
			return new ExternalOperationFailedException(exceptionDetails);
		}
	}
}
