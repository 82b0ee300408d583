/*
 * Switches a client's promotional notifications on or off in an edit session and queues a
 * promotional-notification-changed event. PreCheckArguments refuses a null Client.
 * CheckEntityStubs validates Client when it stands for a client created in the same session.
 * WriteChanges resolves the builder, sets the flag, adds the event and marks the client as changed
 * in the session cache. The action needs no locks and no permissions.
 */
extern alias IxteMexApiV7;
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.Data;
using IxteMexApiV7::IxteMex.Api.Data.Common;
using IxteMexApiV7::IxteMex.Api.Editors.Stubs;
using IxteMex.Api.Extensions;
using IxteMexApiV7::IxteMex.Api.Extensions;
using IxteMexApiV7::IxteMex.Api.Exceptions;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.EntityBuilders.Common;
using Brarovo.CashServer.Services.Data;

namespace IxteMex.Api.V7.Editors.Actions
{
	[Serializable]
	internal sealed class ChangeClientReceivesPromotionalNotifications: IEditActionBase
	{
		/// <summary>
		/// The flag is written before the event is built, so the event sees the new value.
		/// </summary>
		private static void Apply(bool receivesPromotionalNotifications, ICustomerBuilder client, SessionContext context)
		{
			client.ReceivesPromotionalNotifications = receivesPromotionalNotifications;
			context.UserEvents.Add(ServiceFactory.Instance.FrontEvents.CreatePromotionalNotificationChanged(client));
		}

		string IEditActionBase.Description { get { return GetType().Name; } }

		public bool ReceivesPromotionalNotifications  { get; set; }

		public IClientStub Client  { get; set; }

		IEnumerable<Guid> IEditActionBase.GetLockableEntitiesIds()
		{
			yield break;
		}

		IEnumerable<Permission> IEditActionBase.GetRequiredPermissions()
		{
			// An empty permission list means any session that reaches this action may apply it.
			return Enumerable.Empty<Permission>();
		}

		void IEditActionBase.PreCheckArguments(SessionContext context)
		{
			if (Client == null)
			{
				throw new ArgumentNullException("ChangeClientReceivesPromotionalNotifications.Client");
			}
		}

		void IEditActionBase.WriteChanges(SessionContext context, IDictionary<int, object> createdEntities, IDictionary<int, IActionResult> actionNumbersToCreatedApiEntities, int i)
		{
			// The value is copied into a local and then handed to the static Apply, which works
			// only on its arguments.
			bool receivesPromotionalNotifications = ReceivesPromotionalNotifications;
			ICustomerBuilder newClient = EditSessionWriter.GetClient(createdEntities, context.CachedEntities, Client);
			Apply(receivesPromotionalNotifications, newClient, context);
			// The changed client is recorded after it is modified, so the cache receives the final
			// state.
			context.CachedEntities.AddChangedClient(newClient);
		}

		void IEditActionBase.CheckEntityStubs(int sessionNumber, int actionIndex)
		{
			var newClientStub = Client as INewEntityStub;
			if (newClientStub != null)
			{
				// The session number and action index go to the stub check, which ties the new
				// client to its place in the session.
				EditSessionWriter.CheckNewEntityStub((NewEntityStub)newClientStub, sessionNumber, actionIndex);
			}
		}

		public override string ToString()
		{
			// Client falls back from Id to ToString to the literal "null".
			return string.Format("{0}: ReceivesPromotionalNotifications=\"{1}\", Client=\"{2}\"", GetType().Name, ReceivesPromotionalNotifications, (Client as IEntity)?.Id.ToString() ?? (Client)?.ToString() ?? "null");
		}
	}
}
