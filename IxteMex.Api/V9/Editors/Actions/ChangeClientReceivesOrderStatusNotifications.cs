/*
 * Sets whether a client receives order-status notifications, as one action in an edit session. The
 * value flows from the property into WriteChanges, which resolves the client builder from the
 * stub. Apply then assigns the flag and queues an order-status-notification front event built from
 * the updated builder. Finally the client is registered in the session cache as changed.
 */
extern alias IxteMexApiV9;
using System;
using System.Collections.Generic;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.EntityBuilders.Common;
using Brarovo.Data;
using IxteMexApiV9::IxteMex.Api.Data.Common;
using IxteMexApiV9::IxteMex.Api.Editors.Stubs;
using IxteMex.Api.Extensions;

namespace IxteMex.Api.V9.Editors.Actions
{
	[Serializable]
	internal sealed class ChangeClientReceivesOrderStatusNotifications : IEditActionBase
	{
		public bool ReceivesOrderStatusNotifications { get; set; }

		public IClientStub Client { get; set; }

		private static void Apply(bool receivesOrderStatusNotifications, ICustomerBuilder client, SessionContext context)
		{
			// The flag is assigned before the event is created, so the event is built from a
			// builder that already carries the new value.
			client.ReceivesOrderStatusNotifications = receivesOrderStatusNotifications;
			context.UserEvents.Add(ServiceFactory.Instance.FrontEvents.CreateOrderStatusNotificationChanged(client));
		}

		string IEditActionBase.Description => GetType().Name;

		IEnumerable<Guid> IEditActionBase.GetLockableEntitiesIds()
		{
			// An iterator with only yield break returns an empty sequence, so no entities are
			// locked for this action.
			yield break;
		}

		IEnumerable<Permission> IEditActionBase.GetRequiredPermissions()
		{
			return Array.Empty<Permission>();
		}

		void IEditActionBase.PreCheckArguments(SessionContext context)
		{
			if (Client == null)
			{
				throw new ArgumentNullException(nameof(ChangeClientReceivesOrderStatusNotifications) + "." + nameof(Client));
			}
		}

		void IEditActionBase.WriteChanges(SessionContext context, IDictionary<int, object> createdEntities, IDictionary<int, IActionResult> actionNumbersToCreatedApiEntities, int i)
		{
			bool receivesOrderStatusNotifications = ReceivesOrderStatusNotifications;
			ICustomerBuilder client = EditSessionWriter.GetClient(createdEntities, context.CachedEntities, Client);

			Apply(receivesOrderStatusNotifications, client, context);
			context.CachedEntities.AddChangedClient(client);
		}

		void IEditActionBase.CheckEntityStubs(int sessionNumber, int actionIndex)
		{
			if (Client is INewEntityStub)
			{
				EditSessionWriter.CheckNewEntityStub((NewEntityStub)Client, sessionNumber, actionIndex);
			}
		}

		public override string ToString()
		{
			// For an entity the Id is shown; a stub that is not an IEntity falls back to its own
			// ToString, and a missing client prints null.
			return $"{GetType().Name}: {nameof(ReceivesOrderStatusNotifications)}=\"{ReceivesOrderStatusNotifications}\", {nameof(Client)}=\"{(Client as IEntity)?.Id.ToString() ?? Client?.ToString() ?? "null"}\"";
		}
	}
}
