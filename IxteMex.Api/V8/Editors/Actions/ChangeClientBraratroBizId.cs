/*
 * Sets one Guid field on a single client inside an edit session. PreCheckArguments rejects a
 * missing client stub, and CheckEntityStubs validates the stub when it is a new-entity stub.
 * WriteChanges then resolves the stub to a customer builder through EditSessionWriter, assigns the
 * Guid and records the builder as changed in the session's cached entities. The action requests no
 * locks and no permissions.
 */
extern alias IxteMexApiV8;
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.EntityBuilders.Common;
using Brarovo.Data;
using IxteMexApiV8::IxteMex.Api.Data.Common;
using IxteMexApiV8::IxteMex.Api.Editors.Stubs;

namespace IxteMex.Api.V8.Editors.Actions
{
    /// <summary>
    /// Edit action that sets the BraratroBizId of one client.
    /// </summary>
    [Serializable]
    sealed class ChangeClientBraratroBizId : IEditActionBase
    {
        static void Apply(Guid braratroBizId, ICustomerBuilder client, SessionContext context)
        {
            client.BraratroBizId = braratroBizId;
        }
        
        public Guid BraratroBizId { get; set; }
        
        public IClientStub Client { get; set; }

        string IEditActionBase.Description
        {
            get { return this.GetType().Name; }
        }

        /// <summary>
        /// Yields nothing, so this action adds no entity ids to lock, not even the client it edits.
        /// </summary>
        IEnumerable<Guid> IEditActionBase.GetLockableEntitiesIds()
        {
            yield break;
        }

        IEnumerable<Permission> IEditActionBase.GetRequiredPermissions()
        {
            return Enumerable.Empty<Permission>();
        }

        void IEditActionBase.PreCheckArguments(SessionContext context)
        {
            // WriteChanges hands Client to GetClient with no null check of its own, so this is the
            // only guard on that property.
            if (Client == null)
                throw new ArgumentNullException(nameof(ChangeClientBraratroBizId) + "." + nameof(Client));
        }

        void IEditActionBase.WriteChanges(SessionContext context, IDictionary<int, object> createdEntities, IDictionary<int, IActionResult> actionNumbersToCreatedApiEntities, int i)
        {
            var braratroBizId = BraratroBizId;
            // Both the session's created entities and the cached entities are passed, so GetClient
            // can resolve the stub against either source.
            var client = EditSessionWriter.GetClient(createdEntities, context.CachedEntities, Client);
            Apply(braratroBizId, client,context);
            context.CachedEntities.AddChangedClient(client);
        }

        void IEditActionBase.CheckEntityStubs(int sessionNumber, int actionIndex)
        {
            if (Client is INewEntityStub)
                EditSessionWriter.CheckNewEntityStub((NewEntityStub)Client, sessionNumber, actionIndex);
        }

        public override string ToString()
        {
            // The client prints as its Id when it implements IEntity, otherwise as its own
            // ToString text, and as null when absent.
            return $"{GetType().Name}: BraratroBizId=\"{BraratroBizId}\", Client=\"{(Client as IEntity)?.Id.ToString() ?? Client?.ToString() ?? "null"}\"";
        }
    }
}
