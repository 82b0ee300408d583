/*
 * Sets a client's BraratroBizId as one step of an edit session. PreCheckArguments rejects a
 * missing Client. WriteChanges then resolves the Client stub to a customer builder, assigns the
 * stored Guid and registers the client as changed in the session cache. No lockable entities or
 * permissions are reported.
 */
extern alias IxteMexApiV7;
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services.EntityBuilders.Common;
using IxteMexApiV7::IxteMex.Api.Data.Common;
using IxteMexApiV7::IxteMex.Api.Editors.Stubs;
using Brarovo.Data;

namespace IxteMex.Api.V7.Editors.Actions
{
	/// <summary>
	/// Sets the client's BraratroBizId; any Guid is accepted, including Guid.Empty.
	/// </summary>
	[Serializable]
internal sealed class ChangeClientBraratroBizId : IEditActionBase
	{
		private static void Apply(Guid braratroBizId, ICustomerBuilder client, SessionContext context)
		{
			client.BraratroBizId = braratroBizId;
		}
public Guid BraratroBizId
        {
            get;
			set;
		}
		
public IClientStub Client
        {
            get;
			set;
		}

		string IEditActionBase.Description
		{
			get
			{
				return GetType().Name;
			}
		}

		IEnumerable<Guid> IEditActionBase.GetLockableEntitiesIds()
		{
			// Returns an empty sequence, so this action offers no entity ids for locking.
			yield break;
		}

		IEnumerable<Permission> IEditActionBase.GetRequiredPermissions()
		{
			return Enumerable.Empty<Permission>();
		}

		void IEditActionBase.PreCheckArguments(SessionContext context)
		{
			if (Client == null)
			{
				throw new ArgumentNullException("ChangeClientBraratroBizId.Client");
			}
		}

		void IEditActionBase.WriteChanges(SessionContext context, IDictionary<int, object> createdEntities, IDictionary<int, IActionResult> actionNumbersToCreatedApiEntities, int i)
		{
			var braratroBizId = BraratroBizId;

			// The stub is resolved using both the entities created earlier in this session and the
			// cached entities.
			var client = EditSessionWriter.GetClient(createdEntities, context.CachedEntities, Client);

			Apply(braratroBizId, client, context);
			// The client is registered as changed only after the new value has been applied to it.
			context.CachedEntities.AddChangedClient(client);
		}

		void IEditActionBase.CheckEntityStubs(int sessionNumber, int actionIndex)
		{
			// Only stubs for entities not yet created are validated, using the session number and
			// action index.
			if (Client is INewEntityStub)
				EditSessionWriter.CheckNewEntityStub((NewEntityStub)Client, sessionNumber, actionIndex);
		}
		
		public override string ToString()
		{
			// Entity clients are shown by their Id, other stubs by their own ToString, and a
			// missing Client as "null".
			return String.Format("{0}: BraratroBizId=\"{1}\", Client=\"{2}\"",
				GetType().Name,
				BraratroBizId,
				Client is IEntity ? Client.Id.ToString() : (Client == null ? "null" : Client.ToString()));
		}
	}
}
