extern alias IxteMexApiV10Preview1;
namespace IxteMex.Api.V10Preview1.Editors.Actions
{
	using IxteMexApiV10Preview1::IxteMex.Api;
    using System;
    using System.Collections.Generic;
    using Brarovo.CashServer.Services.Data;
    using Brarovo.CashServer.Services.EntityBuilders.Common;
    using Brarovo.Data;
    using IxteMexApiV10Preview1::IxteMex.Api.Editors;
    using IxteMexApiV10Preview1::IxteMex.Api.Editors.Stubs;
    using IxteMexApiV10Preview1::IxteMex.Api.Data.Common;

    /// <summary>
    /// Represents Action to change Client braratro biz Id
    /// </summary>
    [Serializable]
    internal sealed class ChangeClientBraratroBizId : IEditActionBase
    {
        /// <summary>
        /// Applying action to client
        /// </summary>
        /// <param name="braratroBizId">braratro biz Id to set</param>
        /// <param name="client">Client to change</param>
        /// <param name="context">Session context</param>
        private static void Apply(Guid braratroBizId, ICustomerBuilder client, SessionContext context)
        {
            // The value is assigned as given, including an empty Guid; no check is made on it.
            client.BraratroBizId = braratroBizId;
        }

        /// <summary>
        /// braratro biz Id
        /// </summary>
        public Guid BraratroBizId { get; set; }

        /// <summary>
        /// Client to change
        /// </summary>
        public IClientStub Client { get; set; }

        /// <summary>
        /// The log description is the class name, so renaming the class changes what the session
        /// records.
        /// </summary>
        string IEditActionBase.Description => GetType().Name;

        /// <summary>
        /// Ids of entities, that should be locked at the time of performing
        /// </summary>
        /// <returns>Ids of required for locking entities</returns>
        IEnumerable<Guid> IEditActionBase.GetLockableEntitiesIds()
        {
            // Nothing is locked: the action only edits the client builder taken from the session.
            yield break;
        }
        
        IEnumerable<Permission> IEditActionBase.GetRequiredPermissions() => Array.Empty<Permission>();
        
        void IEditActionBase.PreCheckArguments(SessionContext context)
        {
            // Client is the only argument checked; the Guid itself is never validated.
            if (Client == null)
            {
                throw new ArgumentNullException("ChangeClientBraratroBizId.Client");
            }
        }

        /// <summary>
        /// Executes action, performing all needed changes inside SessionContext.
        /// </summary>
        /// <param name="context">SessionContext to write changes to.</param>
        /// <param name="createdEntities">Dictionary, containing created entities by action numbers.</param>
        /// <param name="actionNumbersToCreatedApiEntities">
        /// Shows which api-stub entity have been created by action with given number. This dictionary should be completed as each new created entity`s stub is generated.
        /// </param>
        /// <param name="i">Number of current action.</param>
        /// <exception cref="InvalidOperationException"> When Execution of session is running without write-lock</exception>
        void IEditActionBase.WriteChanges(
            SessionContext context,
            IDictionary<int, object> createdEntities,
            IDictionary<int, IActionResult> actionNumbersToCreatedApiEntities,
            int i)
        {
            Guid param_BraratroBizId = BraratroBizId;
            ICustomerBuilder entity = EditSessionWriter.GetClient(createdEntities, context.CachedEntities, Client);
            // The id is set on the resolved builder, which is then registered as changed.
            Apply(param_BraratroBizId, entity, context);
            context.CachedEntities.AddChangedClient(entity);
        }
        
        void IEditActionBase.CheckEntityStubs(int sessionNumber, int actionIndex)
        {
            // Only stubs for entities created in this session need checking against the session
            // and action position.
            if (Client is INewEntityStub)
            {
                EditSessionWriter.CheckNewEntityStub((NewEntityStub) Client, sessionNumber, actionIndex);
            }
        }
        
        /// <returns>
        /// A <see cref="string"/> that represents the current <see cref="object"/>.
        /// </returns>        
        public override string ToString()
        {
            // The Guid is logged in full, with the client id when the stub exposes one.
            return $"{GetType().Name}: BraratroBizId=\"{BraratroBizId}\", Client=\"{(Client as IEntity)?.Id.ToString() ?? Client?.ToString() ?? "null"}\"";
        }
    }
}
