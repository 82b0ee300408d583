extern alias IxteMexApiV6;
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.EntityBuilders.Deliveries;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Data;
using Brarovo.Framework.Common;
using IxteMexApiV6::IxteMex.Api.Exceptions;
using ISubmittedEntities = IxteMexApiV6::IxteMex.Api.Editors.ISubmittedEntities;

namespace IxteMex.Api.V6.Editors
{
	/// <summary>
	/// The submit pipeline OperationService.SubmitChanges runs, after V7's (V5's for the lock
	/// token the constructor takes). V6's actions change orders and delivery orders only (clients
	/// are read, never marked changed), so only front entities are saved.
	/// </summary>
	internal sealed partial class EditSessionWriter
	{
		private readonly Dictionary<int, IActionResult> actionNumbersToCreatedApiEntities = new Dictionary<int, IActionResult>();

		internal static void CheckSearchQuery(string query)
		{
			// A query is limited to 200 characters. The third argument is passed as false.
			PrecheckStringPropertyConstraints(query, "query", false, 200);
		}

		public void PreCheckEditSession()
		{
			// An empty session is rejected before the action and permission prechecks run.
			if (session.Actions.Count == 0)
			{
				throw new InvalidOperationException("Edit session is empty. At least one action must be executed in session to submit.");
			}

			foreach (var action in session.Actions)
			{
				action.PreCheckArguments(context);
			}
			// Actions are grouped by permission, so each permission is checked once against every
			// action that needs it.
			session.Actions.SelectMany(action => action.GetRequiredPermissions(), (action, permission) => new { action, permission })
				.GroupBy(a => a.permission, a => a.action)
				.ForEach(CheckPermissionForGroup);
		}

		private void CheckPermissionForGroup(IGrouping<Permission, IEditActionBase> permissionActions)
		{
			if (!context.User.Allowed(permissionActions.Key))
			{
				throw new PermissionDeniedException(
					$"User {context.User.Name} ({context.User.Id}) require permission {permissionActions.Key.LocalName} to perform actions {string.Join(", ", permissionActions.Select(a => a.GetType().Name).ToArray())}.");
			}
		}

		public void LockEntities()
		{
			// Every entity an action names is locked (V5's and V7's entities to create or update
			// are none); a missing one fails here through Get.
			var lockableEntities = session.Actions.SelectMany(a => a.GetLockableEntitiesIds()).Distinct()
				.Select(id => Services.FrontEntities.Get<IFrontEntity>(id))
				.Cast<ILockable>()
				.ToArray();

			if (lockableEntities.Length == 0)
				return; // nothing to lock

			var holderForLock = Services.Locks.GetDetailedLock(lockedObjectsToken, lockableEntities);

			if (!holderForLock.LockHolder.IsSuccessLock)
			{
				// When the blocking lock has no user, the exception carries a null user and only
				// the terminal name.
				var lockedUser = holderForLock.LockedUser != null
					? new Data.Projector().CreateFrom(holderForLock.LockedUser)
					: null;

				throw new EntityAlreadyInUseException("One or more objects used in edit session are already in use.", holderForLock.LockedTerminalName, lockedUser);
			}

			context.LocksOnEntities.Add(holderForLock.LockHolder);
		}

		public void CheckEditSession()
		{
			// The action index is passed along so a failed check can point to the action in the
			// session that caused it.
			for (int i = 0; i < session.Actions.Count; i++)
			{
				session.Actions[i].CheckEntityStubs(session.Number, i);
			}
		}

		public void WriteChanges()
		{
			var createdEntities = new Dictionary<int, object>();
			// Actions run in session order and receive their index. Later actions can therefore
			// see entities that earlier ones put into createdEntities, and the index keys
			// actionNumbersToCreatedApiEntities.
			for (var i = 0; i < session.Actions.Count; ++i)
			{
				session.Actions[i].WriteChanges(context, createdEntities, actionNumbersToCreatedApiEntities, i);
			}
		}

		/// <summary>
		/// V7's checks of what V6's actions can change: compound items and modifiers of the changed
		/// orders, and address and order type of the changed deliveries (V6 has no guest, table,
		/// order type, reserve or delivery status action).
		/// </summary>
		public void PostCheckEditSession()
		{
			CheckCompoundItemsHavePrimaryComponents();
			CheckModifiers();
			context.CachedEntities.ChangedDeliveryOrders.ForEach(CheckDeliveryPropertyAndOrderType);
		}

		public void ApplyAutoChanges()
		{
			ApplyBraratroCardDiscounts();
		}

		/// <summary>
		/// Pushes the changed orders and their queued clients to braratroCard. It does nothing when
		/// the service is disabled or nothing is queued.
		/// </summary>
		private void ApplyBraratroCardDiscounts()
		{
			if (!Services.BraratroCard51.IsEnabled)
			{
				return;
			}

			if (context.CachedEntities.OrderWithClientsToUpdateInBraratroCard.Count == 0)
			{
				return;
			}

			var orders = context.CachedEntities.ChangedDeliveryOrders.Concat<IBaseOrderBuilder>(context.CachedEntities.ChangedOrders)
				.Where(o => context.CachedEntities.OrderWithClientsToUpdateInBraratroCard.ContainsKey(o.Id)).ToList();

			// Every order with clients to push must be among the changed orders; otherwise the
			// whole batch is refused before any remote call is made.
			if (orders.Count != context.CachedEntities.OrderWithClientsToUpdateInBraratroCard.Count)
			{
				throw new InvalidOperationException(
					"Changed orders don't match orders that need to be updated in braratroCard.");
			}

			// Ids are looked up with TryGetByIds, which yields only orders already stored, so the
			// result tells stored orders apart from ones created in this session.
			var existingOrderIds = Services.FrontEntities.TryGetByIds<IBaseOrderEntity>(context.CachedEntities.OrderWithClientsToUpdateInBraratroCard.Keys.ToList())
				.Select(o => o.Id).ToHashSetImplicit();

			var logger = LogFactory.Instance.GetLogger<EditSessionWriter>();

			logger.Debug("Updating orders: " +
			             orders.Select(o => o.ToLogString()).Join(", ") +
			             " in braratroCard.");

			// Orders whose update in braratroCard returns null are logged and skipped, so none of
			// their clients are bound and no success message is logged for them.
			foreach (var (order, ordeExists) in orders.Select(o => (o, !existingOrderIds.Contains(o.Id))))
			{
				if (ordeExists)
				{
					if (ServiceFactory.Instance.BraratroCard51DiscountsCaching.UpdateOrderSilent(order).Result == null)
					{
						logger.Warn($"Couldn't update order {order.ToLogString()} in braratroCard.");
						continue;
					}
				}

				// A client cached in this session is taken from its builder; otherwise the stored
				// customer is used, and an unknown id aborts the remaining updates.
				foreach (var clientId in context.CachedEntities.OrderWithClientsToUpdateInBraratroCard[order.Id])
				{
					var client = context.CachedEntities.Clients.ContainsKey(clientId)
						             ? context.CachedEntities.Clients[clientId].ToCustomer() :
						             Services.CommonEntities.TryGet<ICustomerEntity>(clientId) ??
						             throw new InvalidOperationException(
							             $"Client with id {clientId} not found.");

					ServiceFactory.Instance.CustomerToOrderBinding.AddCustomerToOrder(order, client, false).Wait();
				}

				logger.Debug($"Updated order {order.ToLogString()} in braratroCard.");
			}
		}

		public ISubmittedEntities Submit()
		{
			IReadOnlyCollection<IFrontEntity> changedFrontEntities = context.CachedEntities.ChangedOrders
				.Concat<IBaseOrderBuilder>(context.CachedEntities.ChangedDeliveryOrders)
				.Select(order => (IFrontEntity)order.ToBaseOrder())
				.ToList();
			if (changedFrontEntities.Count > 0)
			{
				// The save goes through the tokens of every lock this writer holds.
				var locksToken = context.LocksOnEntities.Select(l => l.LockedObjects).Concat();
				Services.FrontEntities.Save(true, locksToken, changedFrontEntities);
			}

			var projector = new Data.Projector();
			var noCommonEntities = new ICommonEntity[0];
			var createdEntities = actionNumbersToCreatedApiEntities
				.Select(kvp => new { ActionNumber = kvp.Key, Entity = kvp.Value.GetResult(projector, changedFrontEntities, noCommonEntities) })
				.Where(kvp => kvp.Entity != null)
				.ToDictionary(kvp => kvp.ActionNumber, kvp => kvp.Entity);
			var changedEntityRevisions = changedFrontEntities
				.OfType<ISynchronizedFrontEntity>()
				.ToDictionary(entity => entity.Id, entity => entity.SyncRevision);

			return new SubmittedEntities(createdEntities, session.Number, changedEntityRevisions);
		}

		public void GenerateUserEvents()
		{
			foreach (var delivery in context.CachedEntities.ChangedDeliveryOrders)
			{
				var courier = delivery.Delivery.GetCustomer();
				// The edit event for each changed delivery passes context.User in both user
				// positions.
				context.UserEvents.Add(Services.FrontEvents.CreateDeliveryEdited(delivery, context.User, courier, context.User));
			}
		}

		public void SaveUserEvents()
		{
			foreach (var userEvent in context.UserEvents)
			{
				userEvent.SaveEvent();
			}
		}

		public IReadOnlyCollection<ILockHolder> ExtractLocks()
		{
			// The locks are copied before the list is cleared, so Dispose no longer releases them.
			// The caller then owns the returned holders.
			var locks = context.LocksOnEntities.ToList();
			context.LocksOnEntities.Clear();
			return locks;
		}
	}
}
