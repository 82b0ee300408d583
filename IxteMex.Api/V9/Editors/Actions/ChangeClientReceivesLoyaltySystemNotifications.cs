/*
 * Switches a client's loyalty-system notification setting on or off as one edit-session action.
 * WriteChanges obtains the client builder for the stub through EditSessionWriter.GetClient, using
 * the entities created so far and the session cache. Apply assigns the flag and queues a matching
 * front event, and the client is then added to the cached changed clients.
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
	internal sealed class ChangeClientReceivesLoyaltySystemNotifications : IEditActionBase
	{
		/// <summary>
		/// Non-nullable; an instance where it was never set carries false, which is written like
		/// any explicit value.
		/// </summary>
		public bool ReceivesLoyaltySystemNotifications { get; set; }

		public IClientStub Client { get; set; }

		private static void Apply(bool receivesLoyaltySystemNotifications, ICustomerBuilder client, SessionContext context)
		{
			client.ReceivesLoyaltySystemNotifications = receivesLoyaltySystemNotifications;
			context.UserEvents.Add(ServiceFactory.Instance.FrontEvents.CreateLoyaltySystemNotificationChanged(client));
		}

		/// <summary>
		/// Uses the runtime class name, here ChangeClientReceivesLoyaltySystemNotifications.
		/// </summary>
		string IEditActionBase.Description => GetType().Name;

		IEnumerable<Guid> IEditActionBase.GetLockableEntitiesIds()
		{
			yield break;
		}

		/// <summary>
		/// An empty array: this action lists no permissions of its own.
		/// </summary>
		IEnumerable<Permission> IEditActionBase.GetRequiredPermissions()
		{
			return Array.Empty<Permission>();
		}

		void IEditActionBase.PreCheckArguments(SessionContext context)
		{
			// Checked before writing, since WriteChanges passes Client to GetClient without a null
			// test.
			if (Client == null)
			{
				throw new ArgumentNullException(nameof(ChangeClientReceivesLoyaltySystemNotifications) + "." + nameof(Client));
			}
		}

		void IEditActionBase.WriteChanges(SessionContext context, IDictionary<int, object> createdEntities, IDictionary<int, IActionResult> actionNumbersToCreatedApiEntities, int i)
		{
			bool receivesLoyaltySystemNotifications = ReceivesLoyaltySystemNotifications;
			ICustomerBuilder client = EditSessionWriter.GetClient(createdEntities, context.CachedEntities, Client);

			Apply(receivesLoyaltySystemNotifications, client, context);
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
			return $"{GetType().Name}: {nameof(ReceivesLoyaltySystemNotifications)}=\"{ReceivesLoyaltySystemNotifications}\", {nameof(Client)}=\"{(Client as IEntity)?.Id.ToString() ?? Client?.ToString() ?? "null"}\"";
		}
	}
}
