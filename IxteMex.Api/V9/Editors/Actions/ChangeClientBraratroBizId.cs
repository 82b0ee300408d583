/*
 * Sets the Guid that identifies a client to external systems, as one action in an edit session.
 * PreCheckArguments rejects a missing client, and CheckEntityStubs validates the client only when
 * it is a new-entity stub. WriteChanges resolves the client's builder through
 * EditSessionWriter.GetClient, assigns the Guid via Apply, and then records the client as changed
 * in the session cache. The action asks for no locks and no permissions.
 */
extern alias IxteMexApiV9;
using System;
using System.Collections.Generic;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.EntityBuilders.Common;
using Brarovo.Data;
using Brarovo.Framework.Attributes.JetBrains;
using IxteMexApiV9::IxteMex.Api.Editors.Stubs;
using IxteMexApiV9::IxteMex.Api.Exceptions;
using IxteMex.Api.Extensions;
using IxteMexApiV9::IxteMex.Api.Data.Brd;
using IxteMexApiV9::IxteMex.Api.Data.Common;

namespace IxteMex.Api.V9.Editors.Actions
{
	/// <summary>
	/// Изменить идентификатор клиента для внешних систем.
	/// </summary>
	[Serializable]
	internal sealed class ChangeClientBraratroBizId : IEditActionBase
	{
		/// <summary>
		/// Assigns the Guid to the builder as given; Guid.Empty is not rejected.
		/// </summary>
		static void Apply([NotNull] Guid braratroBizId, [NotNull] ICustomerBuilder client, SessionContext context)
		{
			client.BraratroBizId = braratroBizId;
		}

		public Guid BraratroBizId { get; set; }

		/// <summary>
		/// Клиент, которому устанавливается идентификатор для внешних систем.
		/// </summary>
		public IClientStub Client { get; set; }

		string IEditActionBase.Description { get { return GetType().Name; } }

        /// <summary>
        /// Yields an empty sequence, so this action locks no entities.
        /// </summary>
        IEnumerable<Guid> IEditActionBase.GetLockableEntitiesIds()
        {
            yield break;
        }

		IEnumerable<Permission> IEditActionBase.GetRequiredPermissions()
		{
			// No permissions are demanded for this action.
			return Array.Empty<Permission>();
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
            // The builder is looked up using both the entities created earlier in this session and
            // the session's cached entities.
            var client = EditSessionWriter.GetClient(createdEntities, context.CachedEntities, Client);

			Apply(
				braratroBizId,
				client,
				context
			);

			// Adds the modified builder to the session cache's changed clients after the value is
			// set.
			context.CachedEntities.AddChangedClient(client);
		}

        void IEditActionBase.CheckEntityStubs(int sessionNumber, int actionIndex)
        {
            if (Client is INewEntityStub)
            {
                // The cast assumes any INewEntityStub passed as Client is a NewEntityStub.
                EditSessionWriter.CheckNewEntityStub((NewEntityStub)Client, sessionNumber, actionIndex);
            }
        }


        public override string ToString()
        {
            // Client prints as its Id when it is an IEntity, otherwise by its own ToString, and as
            // "null" when absent.
            return String.Format("{0}: BraratroBizId=\"{1}\", Client=\"{2}\"", GetType().Name, BraratroBizId, (Client as IEntity)?.Id.ToString() ?? (Client as object)?.ToString() ?? "null");
        }

	}
}
