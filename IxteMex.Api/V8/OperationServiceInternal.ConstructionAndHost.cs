/*
 * Holds the construction, disposal and host-query parts of the internal operation service. The
 * constructor stores the plug-in host and the caller's lock token, and creates a container for
 * continuous locks only when asked to. Dispose runs under the write side of disposingLock and
 * releases those locks after the base disposal. The static helpers all read process-wide state
 * through the shared ServiceFactory instance. The cash register operations check the
 * fiscal-command permission before they touch hardware, and the change feeds turn order revisions
 * into API change lists.
 */
extern alias IxteMexApiV8;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Deliveries;
using Brarovo.CashServer.Services.Data.FrontAgentMessages;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Extensions;
using IxteMexApiV8::IxteMex.Api.Exceptions;
using IxteMex.Api.Extensions;
using IxteMexApiV8::IxteMex.Api.Extensions;
using IxteMex.Api.Ipc;
using IxteMex.Api.V8.Editors;
using IxteMex.Api.V8.Extensions;
using Brarovo.Framework.Common;
using Brarovo.Framework.Localization;
using Permission = Brarovo.Data.Permission;
using ICredentials = IxteMexApiV8::IxteMex.Api.Data.Security.ICredentials;
using IHostTerminalSettings = IxteMexApiV8::IxteMex.Api.Data.Organization.IHostTerminalSettings;
using HostTerminalSettings = IxteMex.Api.V8.Data.Organization.HostTerminalSettings;
using CheckFfd12MarkingResult = IxteMexApiV8::IxteMex.Api.Data.Device.Results.CheckFfd12MarkingResult;
using ChequeSale = IxteMexApiV8::IxteMex.Api.Data.Device.Tasks.ChequeSale;
using Projector = IxteMex.Api.V8.Data.Projector;
using IOrder = IxteMexApiV8::IxteMex.Api.Data.Orders.IOrder;
using IDeliveryOrder = IxteMexApiV8::IxteMex.Api.Data.Orders.IDeliveryOrder;
using ChangedEntities = IxteMexApiV8::IxteMex.Api.Data.Common.ChangedEntities<IxteMexApiV8::IxteMex.Api.Data.Orders.IOrder>;
using ChangedEntitiesOfOrder = IxteMexApiV8::IxteMex.Api.Data.Common.ChangedEntities<IxteMexApiV8::IxteMex.Api.Data.Orders.IOrder>;

namespace IxteMex.Api.V8
{
	using IxteMexApiV8::IxteMex.Api;
	/// <summary>
	/// Internal implementation of <see cref="IOperationService"/> interface
	/// </summary>
	internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal
	{
		/// <summary>
		/// The permission is checked before the hardware call, and a false return from
		/// Services.Hardware.Start becomes ExternalOperationFailedException carrying the error text
		/// the service reported.
		/// </summary>
		static void CashRegisterStart(IUser user, ICashRegister cashRegister)
		{
			CheckCashregisterOperationPermission(user);

			string errorText;
			if (!Services.Hardware.Start(cashRegister.Id, out errorText))
				throw new ExternalOperationFailedException($"Couldnt start cash register with id {cashRegister.Id}. Error = {errorText}");
		}

		/// <summary>
		/// Mirrors CashRegisterStart, but calls Services.Hardware.Stop.
		/// </summary>
		static void CashRegisterStop(IUser user, ICashRegister cashRegister)
		{
			CheckCashregisterOperationPermission(user);

			string errorText;
			if (!Services.Hardware.Stop(cashRegister.Id, out errorText))
				throw new ExternalOperationFailedException($"Couldnt stop cash register with id {cashRegister.Id}. Error = {errorText}");
		}

		/// <summary>
		/// The check runs only while a cafe session can be taken on the register, and a null
		/// session means other cash operations are blocking it. The using block disposes the
		/// session on every path, including both throws.
		/// </summary>
		static CheckFfd12MarkingResult CheckFfd12Marking(IUser user, ICashRegister cashRegister, ChequeSale chequeSale)
		{
			CheckCashregisterOperationPermission(user);

			using (var session = Services.CafeSessions.TryUseCafeSession(cashRegister))
			{
				if (session == null)
					throw new CafeSessionException("Cannot get CheckFfd12Markingresult because some cash operations are blocking the cash register \"{0}\".", cashRegister.FriendlyName);

				// The API cheque is converted to the Brarovo model and wrapped in a task addressed
				// to this register and user.
				var task = new CheckFfd12MarkingTask(cashRegister.Id, user, chequeSale.ConvertToBrarovo());
				var result = Services.CashRegister.CheckFfd12Marking(cashRegister, task, user);
				// Only a successful result of the Brarovo agent-task result type is converted
				// back. A success of any other type, or any failure, falls through to the
				// exception below.
				if (result.Success && result is Brarovo.CashServer.Services.Data.AgentTasks.CheckFfd12MarkingResult)
					return (result as Brarovo.CashServer.Services.Data.AgentTasks.CheckFfd12MarkingResult).ConvertToApi();

				throw new ExternalOperationFailedException($"Could get CheckFfd12Markingresult for cash register with id {cashRegister.Id}.");
			}
		}

		/// <summary>
		/// A holder whose lock did not succeed raises EntityAlreadyInUseException instead of
		/// returning.
		/// </summary>
		private static void CheckLock(ILockHolder lockHolder)
		{
			if (!lockHolder.IsSuccessLock)
				throw new EntityAlreadyInUseException("One or more objects used in edit session are already in use.");
		}

		/// <summary>
		/// This is the gate shared by the three register operations: it requires
		/// CAN_EXECUTE_FISCAL_REGISTER_COMMANDS and passes EditSessionWriter the action text used
		/// in its denial.
		/// </summary>
		static void CheckCashregisterOperationPermission(IUser user)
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
		private volatile System.Reactive.Disposables.CompositeDisposable continuousLocks;

		/// <summary>The number of the last edit session handed out.</summary>
		private int editSessionCounter;

		#region Constructor and dispose

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="plugin">Host instance</param>
		/// <param name="extensionPoint">Extension point which this object serves.</param>
		/// <param name="lockedObjectsToken">Lock info</param>
		/// <param name="isContinuous">Creates a composite disposable lock implementation</param>
		public OperationServiceInternal(IPluginHost plugin, ExtensionPoints extensionPoint, ILockedObjectsToken lockedObjectsToken, bool isContinuous = false)
		{
			editSessionCounter = int.MinValue;
			// SupportsRecursion lets a thread that already holds the lock enter it again instead
			// of getting a LockRecursionException.
			disposingLock = new ReaderWriterLockSlim(LockRecursionPolicy.SupportsRecursion);

			// plugin and lockedObjectsToken must be non-null, while extensionPoint is stored
			// without a check.
			if (plugin == null)
				throw new ArgumentNullException(nameof(plugin));

			if (lockedObjectsToken == null)
				throw new ArgumentNullException(nameof(lockedObjectsToken));

			this.plugin = plugin;
			this.extensionPoint = extensionPoint;
			this.lockedObjectsToken = lockedObjectsToken;

			// Only continuous services get the CompositeDisposable, so otherwise continuousLocks
			// stays null, which Dispose handles through the null-conditional call.
			if (isContinuous)
			{
				continuousLocks = new System.Reactive.Disposables.CompositeDisposable();
				return;
			}
		}
		#endregion

		#region Disposing
		public override void Dispose()
		{
			// The write lock cannot be held while any thread holds the read side, so disposal
			// waits for those holders. The Disposed check makes a second Dispose call a no-op.
			using (disposingLock.GetWriteLock())
			{
				if (Disposed)
					return;

				base.Dispose();

				//Dispose continous operation lock
				continuousLocks?.Dispose();
			}
		}
		#endregion

		#region Properties
		/// <summary>
		/// Every static helper goes through this shared ServiceFactory.Instance, so they act on
		/// process-wide cash server services rather than on per-instance state.
		/// </summary>
		static IServiceFactory Services => ServiceFactory.Instance;
		#endregion

		#region Private methods

		/// <summary>
		/// Each authentication helper passes a factory that builds
		/// MaximumThreadsInUseExceededException from a message, so the authentication layer raises
		/// that API exception. The returned credential is then cast to the API ICredentials, and
		/// the cast throws InvalidCastException if the object is not one.
		/// </summary>
		private ICredentials GetDefaultCredentials()
		{
			var credential = plugin.Authentication.GetDefaultCredentials(
				msg => new MaximumThreadsInUseExceededException(msg));
			return (ICredentials)credential;
		}

		ICredentials AuthenticateByPin(string pin)
		{
			var credential = plugin.Authentication.AuthenticateByPin(pin,
				msg => new MaximumThreadsInUseExceededException(msg));
			return (ICredentials)credential;
		}

		private ICredentials AuthenticateByUser(IUser user, Guid clientId)
		{
			var client = plugin.Authentication.AuthenticateByUser(user, clientId,
				msg => new MaximumThreadsInUseExceededException(msg));
			return (ICredentials)client;
		}

		IUser GetUser(ICredentials credentials)
		{
			// The user is looked up by credentials.Id, and the supplied factory builds
			// InvalidCredentialsException as the lookup's error.
			var user = plugin.Authentication.GetUser(credentials.Id, () => new InvalidCredentialsException());
			return user;
		}

		static Guid GetHostAgentId() => Services.Config.CashServerConfig.AgentId;

		static ITerminal GetHostTerminal() => Services.LocalDevices.LocalTerminal;

		static IHostTerminalSettings GetHostTerminalSettings()
		{
			// Culture and UICulture both take Localizer.Culture, so the host reports a single
			// culture for both.
			return new HostTerminalSettings(Services.LocalDevices.LocalTerminal.Id)
			{
				IsMainTerminal = Services.MainCash.IsMainCash,
				Culture = Localizer.Culture.ToApi(),
				UICulture = Localizer.Culture.ToApi()
			};
		}

		static IEnumerable<ITerminal> GetTerminals()
		{
			// Keeps non-deleted terminals with a non-empty AgentId, so a terminal with Guid.Empty
			// as its agent is left out.
			return Services.ServerEntities.GetAllNotDeleted<ITerminal>(x => x.AgentId != Guid.Empty);
		}

		static IGroup GetHostTerminalsGroup() => Services.Config.Group.Current;

		static IEnumerable<IPointOfSale> GetTerminalsGroupPointsOfSale(IGroup group)
		{
			// Points of sale are returned as the group holds them, with no deleted filter, unlike
			// the restaurant sections below.
			return group.PointsOfSale;
		}

		static IEnumerable<IRestaurantSection> GetTerminalsGroupRestaurantSections(IGroup group)
		{
			return group.RestaurantSections.Where(rs => !rs.Deleted);
		}

		/// <summary>
		/// Joins three sources: terminals whose agent runs a cash register of a group point of
		/// sale, terminals of the group's non-deleted restaurant sections, and the main terminal if
		/// one is set. For example, registers on agents A and B, a section holding T and main
		/// terminal M give the terminals of A and B plus T and M.
		/// </summary>
		static IEnumerable<ITerminal> GetTerminalsGroupTerminals(IGroup group)
		{
			// Points of sale without a cash register are skipped, and agent ids are compared with
			// GuidComparer.Default.
			var agentIds =
				GetTerminalsGroupPointsOfSale(group)
					.Select(pos => pos.CashRegister)
					.Where(cr => cr != null)
					.ToHashSet(cr => cr.AgentId, GuidComparer.Default);

			var groupTerminals = GetTerminals().Where(i => agentIds.Contains(i.AgentId)).ToHashSetImplicit();

			groupTerminals.AddRange(GetTerminalsGroupRestaurantSections(group).SelectMany(section => section.Terminals));

			if (group.MainTerminal != null)
				groupTerminals.Add(group.MainTerminal);

			return groupTerminals;
		}

		public string TryGetTerminalAddress(ITerminal terminal)
		{
			if (terminal == null)
				throw new ArgumentNullException(nameof(terminal));

			// Returns null when ServerEntities does not know the terminal's agent; otherwise it
			// returns the address Networking reports for that agent.
			var agent = ServiceFactory.Instance.ServerEntities.TryGet<IAgent>(terminal.AgentId);
			return agent != null
					   ? ServiceFactory.Instance.Networking.GetAgentAddress(agent)
					   : null;
		}

		static IFrontCorporatedProperties GetHostRestaurant() => Services.Config.CorporatedProps;

		static IDeliverySettings GetHostDeliverySettings() => Services.Config.DeliverySettings;

		static IEnumerable<IBaseOrderEntity> GetOrders(bool includeDeleted = false, bool excludeDeliveryOrders = false)
		{
			// There are three cases. With includeDeleted, it keeps all orders, or only
			// ICommonOrderEntity ones when excludeDeliveryOrders is set. Without includeDeleted
			// but with the exclusion, it keeps non-deleted ICommonOrderEntity orders. With neither
			// flag, it keeps non-deleted orders plus deleted delivery orders whose delivery is
			// Closed. So a deleted delivery order with a closed delivery passes only when both
			// flags are false.
			Func<IBaseOrderEntity, bool> orderFilter = order => includeDeleted
				? (!excludeDeliveryOrders || order is ICommonOrderEntity)
				: excludeDeliveryOrders
					? (order.Status != OrderStatus.DELETED && order is ICommonOrderEntity)
					: (order.Status != OrderStatus.DELETED ||
						((order as IDeliveryOrderEntity)?.Delivery.Status == DeliveryStatus.Closed));

			return Services.FrontEntities.GetAll(orderFilter);
		}

		static IEnumerable<IBaseOrderEntity> GetDeliveryOrders(bool includeDeleted = false)
		{
			// Same rule as GetOrders for delivery orders alone: unless includeDeleted is set, a
			// deleted order stays only when its delivery is Closed.
			Func<IDeliveryOrderEntity, bool> orderFilter = order => includeDeleted
				? true
				: order.Status != OrderStatus.DELETED || (order.Delivery.Status == DeliveryStatus.Closed);

			return Services.FrontEntities.GetAll(orderFilter);
		}

		static IEnumerable<IReserveEntity> GetReserves() => Services.FrontEntities.GetAll<IReserveEntity>();

		static ChangedEntitiesOfOrder GetChangedOrders(int revisionFrom, bool excludeDeliveryOrders = false)
		{
			List<(IxteMexApiV8::IxteMex.Api.Data.Common.ChangedEntity<IOrder>, int)> changedOrders;

			// Orders with SyncRevision above revisionFrom and a valid status become entries
			// holding a projected API order. Orders deleted since then become entries with a null
			// order and their deletion revision. An id found in both lists appears only as
			// deleted.
			IReadOnlyList<IBaseOrderEntity> changedOrdersEntities = excludeDeliveryOrders
				? Services.FrontEntities.GetAll<ICommonOrderEntity>(order => order.SyncRevision > revisionFrom && order.IsOrderStatusValid())
				: Services.FrontEntities.GetAll<IBaseOrderEntity>(order => order.SyncRevision > revisionFrom && order.IsOrderStatusValid());

			var deletedOrders = excludeDeliveryOrders
				? Services.FrontEntities.GetDeletedSynchronizedFrontEntities<ICommonOrderEntity>(revisionFrom)
				: Services.FrontEntities.GetDeletedSynchronizedFrontEntities<IBaseOrderEntity>(revisionFrom);

			// One Projector serves every order projected in this call.
			var projector = new Projector();

			changedOrders = changedOrdersEntities
				.Where(o => !deletedOrders.ContainsKey(o.Id))
				.Select(o => (new IxteMexApiV8::IxteMex.Api.Data.Common.ChangedEntity<IOrder>(o.Id, projector.CreateFrom(o)), o.SyncRevision))
				.Concat(deletedOrders.Select(o => (new IxteMexApiV8::IxteMex.Api.Data.Common.ChangedEntity<IOrder>(o.Key, null),
					o.Value))).ToList();

			// The returned revision is the highest among all entries. For revisionFrom 10, changes
			// at 12 and 15 and a deletion at 14 give three entries and revision 15. With no
			// changes, revisionFrom comes back unchanged, so the caller can repeat the same query.
			if (changedOrders.Count > 0)
				return new ChangedEntitiesOfOrder(changedOrders.Select(e => e.Item1).ToList(), changedOrders.Max(e => e.Item2));

			return new ChangedEntitiesOfOrder(new IxteMexApiV8::IxteMex.Api.Data.Common.ChangedEntity<IOrder>[0], revisionFrom);
		}

		/// <summary>
		/// Mirrors GetChangedOrders for delivery orders only, projecting each one to IDeliveryOrder
		/// and using the same deletion precedence and revision rules.
		/// </summary>
		static IxteMexApiV8::IxteMex.Api.Data.Common.ChangedEntities<IDeliveryOrder> GetChangedDeliveryOrders(int revisionFrom)
		{
			IReadOnlyList<IDeliveryOrderEntity> changedOrdersEntities = Services.FrontEntities.GetAll<IDeliveryOrderEntity>(order =>
				order.SyncRevision > revisionFrom && order.IsOrderStatusValid());
			var deletedOrders = Services.FrontEntities.GetDeletedSynchronizedFrontEntities<IDeliveryOrderEntity>(revisionFrom);

			var projector = new Projector();

			var changedOrders = changedOrdersEntities
				.Where(o => !deletedOrders.ContainsKey(o.Id))
				.Select(o => (new IxteMexApiV8::IxteMex.Api.Data.Common.ChangedEntity<IDeliveryOrder>(o.Id, projector.CreateFrom(o)), o.SyncRevision))
				.Concat(deletedOrders.Select(o => (new IxteMexApiV8::IxteMex.Api.Data.Common.ChangedEntity<IDeliveryOrder>(o.Key, null),
					o.Value))).ToList();

			if (changedOrders.Count > 0)
				return new IxteMexApiV8::IxteMex.Api.Data.Common.ChangedEntities<IDeliveryOrder>(changedOrders.Select(e => e.Item1).ToList(), changedOrders.Max(e => e.Item2));

			return new IxteMexApiV8::IxteMex.Api.Data.Common.ChangedEntities<IDeliveryOrder>(new IxteMexApiV8::IxteMex.Api.Data.Common.ChangedEntity<IDeliveryOrder>[0], revisionFrom);
		}

		#endregion
	}
}
