/*
 * Records a request to set a client's BraratroBizId and applies it during an edit session.
 * PreCheckArguments rejects a missing Client, and CheckEntityStubs validates a Client that is a
 * new-entity stub. WriteChanges resolves the client from the created entities or the cache,
 * assigns the id and marks the client as changed.
 */
extern alias IxteMexApiV4;
using IxteMexApiV4::IxteMex.Api.V4;
using IxteMexApiV4::IxteMex.Api.V4.Editors;
using System;
using System.Collections.Generic;

using Brarovo.CashServer.Services.EntityBuilders.Common;
using IxteMex.Api.Extensions;
using IxteMexApiV4::IxteMex.Api.V4.Editors.Stubs;

namespace IxteMex.Api.V4.Editors.Actions
{
	/// <summary>
	/// Edit action that sets a client's BraratroBizId.
	/// </summary>
	[Serializable]
	internal sealed class ChangeClientBraratroBizId : IEditActionBase
	{
		private static void Apply(Guid braratroBizId,
			ICustomerBuilder client, SessionContext context)
		{
			client.BraratroBizId = braratroBizId;
		}

		public Guid BraratroBizId { get; set; }

		public IClientStub Client { get; set; }

		#region IEditActionBase implementation

		IEnumerable<Guid> IEditActionBase.GetLockableEntitiesIds()
		{
			// Returns an empty sequence, so this action asks for no entity locks.
			yield break;
		}

		void IEditActionBase.PreCheckArguments(SessionContext context)
		{
			if (Client == null) throw new ArgumentNullException("ChangeClientBraratroBizId.Client");
		}

		void IEditActionBase.WriteChanges(SessionContext context, IDictionary<int, object> createdEntities,
			IDictionary<int, ICreatedCashServerEntityToApiEntityConverter> actionNumbersToCreatedApiEntities, int i)
		{
			var braratroBizId = BraratroBizId;
			// Both createdEntities and the cache are passed, so Client can be resolved through
			// either of them.
			var client = EditSessionWriter.GetClient(createdEntities, context.CachedEntities, Client);
			Apply(braratroBizId, client, context);
			context.CachedEntities.AddChangedClient(client);
		}

		void IEditActionBase.CheckEntityStubs(int sessionNumber, int actionIndex)
		{
			// Only NewEntityStub clients are checked here; other stubs pass unchecked.
			if (Client is NewEntityStub)
			{
				EditSessionWriter.CheckNewEntityStub((NewEntityStub) Client, sessionNumber, actionIndex);
			}
		}

		#endregion
	}
}
