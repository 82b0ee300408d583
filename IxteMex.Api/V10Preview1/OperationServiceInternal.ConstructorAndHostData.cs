/*
 * Holds the constructor, disposal and host-data helpers of the operation service. Every helper
 * that takes a cash register first checks the fiscal-command permission. It then converts the API
 * task to the server's task type and calls the cash register service, converting the result back
 * only when it succeeded and has the expected type; otherwise it throws
 * ExternalOperationFailedException. Authentication helpers delegate to the plugin host and pass
 * factories for the exceptions it should raise. Terminal, group, order and reserve readers all
 * query the ServiceFactory singleton, and Dispose runs under the write lock of disposingLock.
 */
extern alias IxteMexApiV10Preview1;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Disposables;
using System.Threading;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.AgentTasks;
using Brarovo.CashServer.Services.Data.Deliveries;
using Brarovo.CashServer.Services.Data.FrontAgentMessages;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Data;
using Brarovo.Framework.Common;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Common;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Device.Settings;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Organization;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Payments;
using IxteMexApiV10Preview1::IxteMex.Api.Exceptions;
using IxteMex.Api.Extensions;
using IxteMex.Api.V10Preview1.Data;
using IxteMex.Api.V10Preview1.Editors;
using IxteMex.Api.V10Preview1.Extensions;
using DeliveryStatus = Brarovo.CashServer.Services.Data.DeliveryStatus;
using IOrder = IxteMexApiV10Preview1::IxteMex.Api.Data.Orders.IOrder;
using OrderStatus = Brarovo.CashServer.Services.Data.OrderStatus;
using PrinterDriverParameters = IxteMexApiV10Preview1::IxteMex.Api.Data.Device.Settings.PrinterDriverParameters;
using IDeliverySettings = Brarovo.CashServer.Services.Data.IDeliverySettings;
using OrganizationDetailsInfo = IxteMexApiV10Preview1::IxteMex.Api.Data.Payments.OrganizationDetailsInfo;
using ITerminal = Brarovo.CashServer.Services.Data.ITerminal;
using IPointOfSale = Brarovo.CashServer.Services.Data.IPointOfSale;
using DirectIoTask = Brarovo.CashServer.Services.Data.FrontAgentMessages.DirectIoTask;
using AutosearchDeviceSettingsTask = Brarovo.CashServer.Services.Data.FrontAgentMessages.AutosearchDeviceSettingsTask;
using ConfigureDeviceSettingsTask = Brarovo.CashServer.Services.Data.FrontAgentMessages.ConfigureDeviceSettingsTask;
using CheckFfd12MarkingTask = Brarovo.CashServer.Services.Data.FrontAgentMessages.CheckFfd12MarkingTask;

namespace IxteMex.Api.V10Preview1
{
	using IxteMexApiV10Preview1::IxteMex.Api;
	using IxteMexApiV10Preview1::IxteMex.Api.V10Preview1;
	internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal
	{
		/// <summary>
		/// Source of authentication for the credential helpers below; the constructor rejects null.
		/// </summary>
		private readonly Api.Ipc.IPluginHost plugin;

		private readonly ExtensionPoints extensionPoint;

		/// <summary>
		/// Token locking dishes and tables; the constructor rejects null.
		/// </summary>
		private ILockedObjectsToken lockedObjectsToken;

		/// <summary>
		/// Dispose takes the write side of this lock; recursion is allowed, so a thread already
		/// holding it can take it again without deadlocking.
		/// </summary>
		private readonly ReaderWriterLockSlim disposingLock = new ReaderWriterLockSlim(LockRecursionPolicy.SupportsRecursion);

		// признак блокировки
		private volatile CompositeDisposable continuousLocks;

		private int editSessionCounter = int.MinValue;

		/// <summary>
		/// Converts the task using the register id, then runs it; the exception built on failure
		/// carries the agent's message and any error details.
		/// </summary>
		private static IxteMexApiV10Preview1::IxteMex.Api.Data.Device.Results.DirectIoResult CashRegisterDirectIO(IUser user, ICashRegister cashRegister,
			IxteMexApiV10Preview1::IxteMex.Api.Data.Device.Tasks.DirectIoTask task)
		{
			CheckCashregisterOperationPermission(user);
			DirectIoTask directIoTaskRemote = task.ConvertToBrarovo(cashRegister.Id);
			var res = Services.CashRegister.DirectIo(cashRegister, directIoTaskRemote, user);
			// Both conditions are needed: a successful result of another type also falls through
			// to the throw.
			if (res.Success && res is DirectIoResult directIoRes)
				return directIoRes.ConvertToApi();
			throw GetExternalOperationFailedException(res, "Cannot get directIO for cash register with id " + cashRegister.Id);
		}

		/// <summary>
		/// Unlike the direct IO task, the fiscal-tags task is converted with the user as well as
		/// the register id.
		/// </summary>
		private static IxteMexApiV10Preview1::IxteMex.Api.Data.Device.Results.FiscalTagsResult GetDocumentFiscalTags(IUser user, ICashRegister cashRegister,
			IxteMexApiV10Preview1::IxteMex.Api.Data.Device.Tasks.GetFiscalTagsTask task)
		{
			CheckCashregisterOperationPermission(user);
			var res = Services.CashRegister.GetDocumentFiscalTags(cashRegister, task.ConvertToBrarovo(cashRegister.Id, user), user);
			if (res.Success && res is FiscalTagsResult cornetoRes)
				return cornetoRes.ConvertToApi();
			throw GetExternalOperationFailedException(res, "Cannot get FiscalTagsResult for cash register with id " + cashRegister.Id);
		}

		/// <summary>
		/// On failure the exception text holds only the register id, not the agent result's
		/// message, unlike the helpers that use GetExternalOperationFailedException.
		/// </summary>
		private static IxteMexApiV10Preview1::IxteMex.Api.Data.Device.Results.AutosearchDeviceSettingsResult AutosearchSettings(IUser user, ICashRegister cashRegister)
		{
			CheckCashregisterOperationPermission(user);
			var deviceSettingsTask = new AutosearchDeviceSettingsTask(cashRegister.Id, user);
			var res = Services.CashRegister.AutosearchSettings(cashRegister, deviceSettingsTask, user);
			if (res.Success && res is AutosearchDeviceSettingsResult deviceSettingsRes)
				return deviceSettingsRes.ConvertToApi();
			throw new ExternalOperationFailedException(string.Format("Couldnt get AutosearchDeviceSettingsResult for cash register with id {0}.", cashRegister.Id));
		}

		private static IxteMexApiV10Preview1::IxteMex.Api.Data.Device.Results.ConfigureDeviceSettingsResult ConfigureSettings(IUser user, ICashRegister cashRegister, List<DeviceSetting> settings)
		{
			CheckCashregisterOperationPermission(user);
			// Each API setting is converted one by one; a null list makes Select throw
			// ArgumentNullException before any task is sent.
			var convertedSettings = settings.Select(a => a.ConvertToBrarovo()).ToList();
			var deviceSettingsTask = new ConfigureDeviceSettingsTask(cashRegister.Id, user, convertedSettings);
			var res = Services.CashRegister.ConfigureSettings(cashRegister, deviceSettingsTask, user);
			if (res.Success && res is ConfigureDeviceSettingsResult deviceSettingsRes)
				return deviceSettingsRes.ConvertToApi();
			throw new ExternalOperationFailedException(string.Format("Couldnt get ConfigureDeviceSettingsResult for cash register with id {0}.", cashRegister.Id));
		}

		private static void CashRegisterStart(IUser user, ICashRegister cashRegister)
		{
			CheckCashregisterOperationPermission(user);
			// TryUseCafeSession may yield null and using accepts null, so the start runs even
			// without a session; any session obtained is released once Start returns or throws.
			using (Services.CafeSessions.TryUseCafeSession(cashRegister))
			{
				string errorText;
				if (!Services.Hardware.Start(cashRegister.Id, out errorText))
					throw new ExternalOperationFailedException(string.Format("Cannot start cash register with id {0}. Error = {1}", cashRegister.Id, errorText));
			}
		}

		/// <summary>
		/// Stops the device by id alone, without taking a cafe session.
		/// </summary>
		private static void CashRegisterStop(IUser user, ICashRegister cashRegister)
		{
			CheckCashregisterOperationPermission(user);
			string errorText;
			if (!Services.Hardware.Stop(cashRegister.Id, out errorText))
				throw new ExternalOperationFailedException(string.Format("Cannot stop cash register with id {0}. Error = {1}", cashRegister.Id, errorText));
		}

		private static IxteMexApiV10Preview1::IxteMex.Api.Data.Device.Results.CheckFfd12MarkingResult CheckFfd12Marking(IUser user, ICashRegister cashRegister,
			IxteMexApiV10Preview1::IxteMex.Api.Data.Device.Tasks.ChequeSale chequeSale)
		{
			CheckCashregisterOperationPermission(user);

			using (IDisposable session = Services.CafeSessions.TryUseCafeSession(cashRegister))
			{
				//Если сессия не задана - не пробиваем. Пробитие чека сбросит открытую смену.
				if (session == null)
				{
					// Thrown before any task is built, so nothing reaches the device when the
					// session is unavailable.
					throw new CafeSessionException(@"Cannot get CheckFfd12Markingresult because some cash operations are blocking the cash register ""{0}"".", cashRegister.FriendlyName);
				}

				var ffdMarkingTask = new CheckFfd12MarkingTask(cashRegister.Id, user, chequeSale.ConvertToBrarovo());
				var res = Services.CashRegister.CheckFfd12Marking(cashRegister, ffdMarkingTask, user);

				if (res.Success && res is CheckFfd12MarkingResult fieldResult)
					return fieldResult.ConvertToApi();
				throw GetExternalOperationFailedException(res, "Cannot get CheckFfd12Markingresult for cash register with id " + cashRegister.Id);
			}
		}

		/// <summary>
		/// Needs no fiscal permission; a null printer queries Guid.Empty, and a null driver answer
		/// throws instead of returning null.
		/// </summary>
		private static PrinterDriverParameters GetPrinterDriverParameters(IPrintingDevice printer)
		{
			var driver = Services.Hardware.GetDriverParameters(printer?.Id ?? Guid.Empty);
			if (driver == null)
				throw new ExternalOperationFailedException($"Failed to get driver parameters for device id: {printer?.Id ?? Guid.Empty}");
			return driver.ConvertToApi();
		}
		
		
		/// <summary>
		/// Shared by every cash register helper above; the user must hold
		/// CAN_EXECUTE_FISCAL_REGISTER_COMMANDS.
		/// </summary>
		private static void CheckCashregisterOperationPermission(IUser user)
		{
			EditSessionWriter.CheckPermission(user, "perform cash register operation",
				Permission.CAN_EXECUTE_FISCAL_REGISTER_COMMANDS);
		}
		
		/// <summary>
		/// Конструктор.
		/// </summary>
		/// <param name="plugin">Плагин, объект которого был получен для создания текущего объекта.</param>
		/// <param name="extensionPoint">Точка расширения, в рамках работы которой текущий объект был получен.</param>
		/// <param name="lockedObjectsToken">Токен блокировки блюд и столов.</param>
		public OperationServiceInternal(Api.Ipc.IPluginHost plugin, ExtensionPoints extensionPoint,
			ILockedObjectsToken lockedObjectsToken, bool isContinuous = false)
		{
			if (plugin == null) throw new ArgumentNullException("plugin");
			if (lockedObjectsToken == null) throw new ArgumentNullException("lockedObjectsToken");

			this.plugin = plugin;
			this.extensionPoint = extensionPoint;
			this.lockedObjectsToken = lockedObjectsToken;

			// Only continuous instances get the composite; otherwise it stays null, which is why
			// Dispose uses the null-conditional call.
			if (isContinuous)
			{
				continuousLocks = new CompositeDisposable();
			}
		}

		/// <summary>
		/// Освобождает ресурсы.
		/// </summary>
		public override void Dispose()
		{
			using (disposingLock.GetWriteLock())
			{
				// Makes a second Dispose a no-op; the check sits inside the write lock, so two
				// concurrent callers cannot both pass it.
				if (Disposed)
					return;
				// The base object is disposed before the continuous locks are released, both under
				// the same lock.
				base.Dispose();
				continuousLocks?.Dispose();
			}
		}

		/// <summary>
		/// Shortcut to the singleton; TryGetTerminalAddress and GetOrganizationDetailsById reach
		/// the same instance directly.
		/// </summary>
		private static IServiceFactory Services
		{
			get { return ServiceFactory.Instance; }
		}

		private IxteMexApiV10Preview1::IxteMex.Api.Data.Security.ICredentials GetDefaultCredentials()
		{
			// The host's answer is cast to the preview's credentials type; ThrowApiAccessDenied is
			// the factory used when authentication is refused.
			return (IxteMexApiV10Preview1::IxteMex.Api.Data.Security.ICredentials) plugin.Authentication.GetDefaultCredentials(ThrowApiAccessDenied);
		}

		private IxteMexApiV10Preview1::IxteMex.Api.Data.Security.ICredentials AuthenticateByPin(string pin)
		{
			return (IxteMexApiV10Preview1::IxteMex.Api.Data.Security.ICredentials)plugin.Authentication.AuthenticateByPin(pin, ThrowApiAccessDenied);
		}

		private IxteMexApiV10Preview1::IxteMex.Api.Data.Security.ICredentials AuthenticateByUser(IUser user, Guid clientId)
		{
			return (IxteMexApiV10Preview1::IxteMex.Api.Data.Security.ICredentials) plugin.Authentication.AuthenticateByUser(user, clientId, ThrowApiAccessDenied);
		}

		private IUser GetUser(IxteMexApiV10Preview1::IxteMex.Api.Data.Security.ICredentials credentials)
		{
			// credentials must be non-null; a failed lookup uses GetServerFaultException as its
			// exception factory.
			return plugin.Authentication.GetUser(credentials.Id, GetServerFaultException);
		}

		/// <summary>
		/// The sign-in refusal as V10 gives it to the plug-in: an access denial with the
		/// authentication service's message.
		/// </summary>
		private static Exception ThrowApiAccessDenied(string message)
		{
			return new UnauthorizedAccessException(message);
		}

		/// <summary>
		/// The failed user lookup (the credentials' session is no longer valid) as a server fault
		/// of the preview's contract.
		/// </summary>
		private static Exception GetServerFaultException()
		{
			return new InternalServerException("User session is invalid.");
		}

		/// <summary>
		/// The agent's failed result as the plug-in's exception (as V10's): "message. result
		/// message", plus ": details" for an error result whose details are not empty.
		/// </summary>
		private static ExternalOperationFailedException GetExternalOperationFailedException(AgentPostResult result, string message)
		{
			// Example: message "Cannot get directIO for cash register with id X", result message
			// "Timeout" and error details "Port busy" give "Cannot get directIO for cash register
			// with id X. Timeout: Port busy"; empty details leave "...X. Timeout".
			var exceptionDetails = message + ". " + result.Message;
			if (result is AgentErrorResult errorResult && !string.IsNullOrEmpty(errorResult.Details))
				exceptionDetails += ": " + errorResult.Details;
			return new ExternalOperationFailedException(exceptionDetails);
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
			// Both Culture and UICulture are taken from the same localizer culture; IsMainTerminal
			// reflects whether this host is the main cash.
			return new Data.Organization.HostTerminalSettings(Services.LocalDevices.LocalTerminal.Id)
			{
				IsMainTerminal = Services.MainCash.IsMainCash,
				Culture = Brarovo.Framework.Localization.Localizer.Culture.ToApi(),
				UICulture = Brarovo.Framework.Localization.Localizer.Culture.ToApi()
			};
		}

		private static IEnumerable<ITerminal> GetTerminals()
		{
			// Only terminals not deleted and bound to an agent, that is with a non-empty AgentId,
			// are returned.
			return Services.ServerEntities.GetAllNotDeleted<ITerminal>(x => x.AgentId != Guid.Empty);
		}

		private static IGroup GetHostTerminalsGroup()
		{
			return Services.Config.Group.Current;
		}

		private static IEnumerable<IPointOfSale> GetTerminalsGroupPointsOfSale(IGroup group)
		{
			// Points of sale are returned as the group holds them, without a deleted filter,
			// unlike restaurant sections.
			return group.PointsOfSale;
		}

		private static IEnumerable<IRestaurantSection> GetTerminalsGroupRestaurantSections(IGroup group)
		{
			return group.RestaurantSections.Where(rs => !rs.Deleted);
		}

		private static IEnumerable<ITerminal> GetTerminalsGroupTerminals(IGroup group)
		{
			// Collects the agent ids of the cash registers of the group's points of sale, skipping
			// points of sale without a register.
			var agentIds = GetTerminalsGroupPointsOfSale(group)
				.Select(pos => pos.CashRegister)
				.Where(cr => cr != null)
				.ToHashSet(cr => cr.AgentId, GuidComparer.Default);
			// Example: a point of sale whose register runs on agent A brings in terminal T1 with
			// AgentId A; a section holding T2 adds T2, and the group's main terminal T3 is added
			// last, giving T1, T2 and T3 in one set.
			var result = GetTerminals().Where(i => agentIds.Contains(i.AgentId))
				.ToHashSetImplicit();
			// Section terminals are added as the sections list them, without the agent or deleted
			// filters applied to the first group.
			result.AddRange(GetTerminalsGroupRestaurantSections(group)
				.SelectMany(section => section.Terminals));

			var mainTerminal = group.MainTerminal;
			if (mainTerminal != null)
				result.Add(mainTerminal);

			return result;
		}

		public string TryGetTerminalAddress(ITerminal terminal)
		{
			if (terminal == null) throw new ArgumentNullException("terminal");

			var agent = ServiceFactory.Instance.ServerEntities.TryGet<IAgent>(terminal.AgentId);
			// Returns null when no agent entity exists for the terminal's AgentId; otherwise the
			// networking service resolves the address.
			return agent != null ? ServiceFactory.Instance.Networking.GetAgentAddress(agent) : null;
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
			// With includeDeleted, every order passes, or only common orders when delivery orders
			// are excluded. With only excludeDeliveryOrders, non-deleted common orders pass. With
			// neither flag, non-deleted orders of any kind pass, plus deleted delivery orders
			// whose delivery is closed.
			Func<IBaseOrderEntity, bool> orderSelector = order =>
			{
				if (includeDeleted)
					return !excludeDeliveryOrders || order is ICommonOrderEntity;
				
				if (excludeDeliveryOrders)
					return order.Status != OrderStatus.DELETED && order is ICommonOrderEntity;

				if (order.Status == OrderStatus.DELETED)
				{
					var deliveryOrder = order as IDeliveryOrderEntity;
					// Example: a deleted delivery order with a closed delivery passes, while a
					// deleted common order or a deleted delivery order with an open delivery is
					// dropped.
					return deliveryOrder != null && deliveryOrder.Delivery.Status == DeliveryStatus.Closed;
				}
				else
				{
					return true;
				}
			};

			var orders = Services.FrontEntities.GetAll(orderSelector);
			return orders;
		}
		
		private static IEnumerable<IBaseOrderEntity> GetDeliveryOrders(bool includeDeleted = false)
		{
			// A delivery order passes when deleted orders are requested, when it is not deleted,
			// or when its delivery is closed; only deleted orders with an unclosed delivery are
			// filtered out.
			Func<IDeliveryOrderEntity, bool> orderSelector = order =>
				includeDeleted || order.Status != OrderStatus.DELETED || order.Delivery.Status == DeliveryStatus.Closed;

			var orders = Services.FrontEntities.GetAll(orderSelector);
			return orders;
		}

		// Считывает все резервы из локальной базы.
		private static IEnumerable<IReserveEntity> GetReserves()
		{
			return Services.FrontEntities.GetAll<IReserveEntity>();
		}

		private static OrganizationDetailsInfo GetOrganizationDetailsById(Guid eInvoiceOrganizationId)
		{
			// Returns null when no customer with this id exists; fields read from a missing
			// counteragent come out as null.
			var organization = ServiceFactory.Instance.CommonEntities.TryGet<ICustomerEntity>(eInvoiceOrganizationId);
			if (organization == null)
				return null;
			return new OrganizationDetailsInfo(organization.Id,
				organization.Name, organization.Counteragent?.Address,
				organization.Counteragent?.Code, organization.Counteragent?.AccountingReasonCode,
				organization.Counteragent?.FullAddressPostCode,
				organization.Counteragent?.FullAddressCountry,
				organization.Counteragent?.FullAddressRegion,
				organization.Counteragent?.FullAddressCity,
				organization.Counteragent?.FullAddressStreet,
				organization.Counteragent?.FullAddressHouse);
		}

		private static ChangedEntities<IOrder> GetChangedOrders(int revisionFrom, bool excludeDeliveryOrders = false)
		{
			List<ChangedEntity<IOrder>> changedEntities;

			// Only orders whose local revision is strictly above revisionFrom and whose status is
			// valid are taken, so passing the last returned revision yields only newer changes.
			var orders = excludeDeliveryOrders 
				? Services.FrontEntities.GetAll<ICommonOrderEntity>(order => order.LocalRevision > revisionFrom && order.IsOrderStatusValid(true))
				: Services.FrontEntities.GetAll<IBaseOrderEntity>(order => order.LocalRevision > revisionFrom && order.IsOrderStatusValid(true));

			// Keyed by order id with the deletion revision as value, as the ContainsKey, Key and
			// Value uses below show.
			var deletedOrders = excludeDeliveryOrders 
				? Services.FrontEntities.GetDeletedFrontEntities<ICommonOrderEntity>(revisionFrom)
				: Services.FrontEntities.GetDeletedFrontEntities<IBaseOrderEntity>(revisionFrom);

			// One projector is created per call and reused for every order it projects.
			Projector projector = new Projector();

			// An order present in both sets is reported once, as deleted, with a null entity and
			// the revision from the deleted map.
			changedEntities = orders.Where(o => !deletedOrders.ContainsKey(o.Id))
				.Select(o => new ChangedEntity<IOrder>(o.Id, projector.CreateFrom(o), o.LocalRevision))
				.Concat(deletedOrders.Select(o => new ChangedEntity<IOrder>(o.Key, null, o.Value))).ToList();

			// Example: with revisionFrom 10, live orders at revisions 12 and 15 and a deletion at
			// 14, three entries are returned with revision 15 for the next call.
			if (changedEntities.Any())
				return new ChangedEntities<IOrder>(changedEntities, changedEntities.Max(e => e.Revision));

			// With no changes, revisionFrom itself is returned, so a caller polling again resumes
			// from the same point.
			return new ChangedEntities<IOrder>(Array.Empty<ChangedEntity<IOrder>>(), revisionFrom);
		}
	}
}
