/*
 * Sets whether a client receives loyalty-system notifications, as one edit action. The flow
 * follows its sibling client actions. PreCheckArguments rejects a null Client, and
 * CheckEntityStubs validates a new-entity stub. WriteChanges resolves the client builder, lets
 * Apply assign the flag and queue a loyalty-notification-changed user event, and then registers
 * the client with the session cache as changed.
 */
extern alias IxteMexApiV10;
using System;
using System.Collections.Generic;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.EntityBuilders;
using Brarovo.CashServer.Services.EntityBuilders.Common;
using Brarovo.Data;
using IxteMexApiV10::IxteMex.Api.Data.Brd;
using IxteMexApiV10::IxteMex.Api.Data.Common;
using IxteMexApiV10::IxteMex.Api.Editors.Stubs;
using IxteMexApiV10::IxteMex.Api.Exceptions;
using IxteMexApiV10::IxteMex.Api.UI;
using Brarovo.Telemetry;

namespace IxteMex.Api.V10Preview2.Editors.Actions
{
    using IxteMexApiV10::IxteMex.Api;
    [Serializable]
    internal sealed class ChangeClientReceivesLoyaltySystemNotifications : IEditActionBase
    {
        private static void Apply(
			bool receivesLoyaltySystemNotifications,
			ICustomerBuilder client,
			SessionContext context)
		{
			client.ReceivesLoyaltySystemNotifications = receivesLoyaltySystemNotifications;
			context.UserEvents.Add(ServiceFactory.Instance.FrontEvents.CreateLoyaltySystemNotificationChanged(client));
		}

		/// <summary>
		/// The property is not nullable, so an action whose value was never set writes false.
		/// </summary>
		public bool ReceivesLoyaltySystemNotifications { get; set; }
		public IClientStub Client { get; set; }

		string IEditActionBase.Description { get { return GetType().Name; } }
		IEnumerable<Guid> IEditActionBase.GetLockableEntitiesIds() { yield break; }
		IEnumerable<Permission> IEditActionBase.GetRequiredPermissions() { return Array.Empty<Permission>(); }

		void IEditActionBase.PreCheckArguments(SessionContext context)
		{
			if (Client == null) throw new ArgumentNullException("ChangeClientReceivesLoyaltySystemNotifications.Client");
		}

		void IEditActionBase.WriteChanges(SessionContext context, IDictionary<int, object> createdEntities, IDictionary<int, IActionResult> actionNumbersToCreatedApiEntities, int i)
		{
			var receivesLoyaltySystemNotifications = ReceivesLoyaltySystemNotifications;
			var client = EditSessionWriter.GetClient(createdEntities, context.CachedEntities, Client);

			Apply(receivesLoyaltySystemNotifications, client, context);

			// The client is registered on every write, even when the new flag equals the old one,
			// because no comparison is made.
			context.CachedEntities.AddChangedClient(client);
		}

		void IEditActionBase.CheckEntityStubs(int sessionNumber, int actionIndex)
		{
			// Only a new-entity stub is checked, using the session number and action index. Any
			// other stub skips this step.
			if (Client is INewEntityStub)
			{
				EditSessionWriter.CheckNewEntityStub((NewEntityStub)Client, sessionNumber, actionIndex);
			}
		}

		public override string ToString() { return $"{GetType().Name}: ReceivesLoyaltySystemNotifications=\"{ReceivesLoyaltySystemNotifications}\", Client=\"{ (Client as IEntity)?.Id.ToString() ?? (Client)?.ToString() ?? "null" }\""; }
    }
}
