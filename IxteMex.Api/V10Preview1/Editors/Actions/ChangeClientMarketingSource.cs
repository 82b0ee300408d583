extern alias IxteMexApiV10Preview1;
namespace IxteMex.Api.V10Preview1.Editors.Actions
{
	using IxteMexApiV10Preview1::IxteMex.Api;
    using System;
    using System.Collections.Generic;
    using Brarovo.CashServer.Services.Data;
    using Brarovo.CashServer.Services.EntityBuilders.Common;
    using Brarovo.Data;
    using IxteMexApiV10Preview1::IxteMex.Api.Data.Brd;
    using IxteMexApiV10Preview1::IxteMex.Api.Editors;
    using IxteMexApiV10Preview1::IxteMex.Api.Editors.Stubs;
    using IxteMexApiV10Preview1::IxteMex.Api.Data.Common;
    using IMarketingSource = IxteMexApiV10Preview1::IxteMex.Api.Data.Brd.IMarketingSource;

    /// <summary>
    /// Represents Action to change Client marketing source
    /// </summary>
    [Serializable]
    internal sealed class ChangeClientMarketingSource : IEditActionBase
    {
        /// <summary>
        /// Applying action to client
        /// </summary>
        /// <param name="marketingSource">MarketingSource to set</param>
        /// <param name="client">Client to change</param>
        /// <param name="context">Session context</param>
        private static void Apply(IMarketingSource marketingSource, ICustomerBuilder client, SessionContext context)
        {
            // Null clears the source; otherwise the API object is resolved to the internal entity
            // before being assigned.
            client.MarketingSource = marketingSource != null ? EditSessionWriter.GetMarketingSource(marketingSource) : null;
        }

        /// <summary>
        /// Marketing source
        /// </summary>
        public IMarketingSource MarketingSource { get; set; }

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
            // A null marketing source is allowed and clears the field; only Client is required.
            if (Client == null)
            {
                throw new ArgumentNullException("ChangeClientMarketingSource.Client");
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
            IMarketingSource param_MarketingSource = MarketingSource;
            ICustomerBuilder entity = EditSessionWriter.GetClient(createdEntities, context.CachedEntities, Client);
            // Apply performs the resolution of the marketing source, so WriteChanges passes the
            // API object as it is.
            Apply(param_MarketingSource, entity, context);
            context.CachedEntities.AddChangedClient(entity);
        }
        
        void IEditActionBase.CheckEntityStubs(int sessionNumber, int actionIndex)
        {
            if (Client is INewEntityStub)
            {
                // Only stubs for entities created in this session need checking against the
                // session and action position.
                EditSessionWriter.CheckNewEntityStub((NewEntityStub) Client, sessionNumber, actionIndex);
            }
        }
        
        /// <returns>
        /// A <see cref="string"/> that represents the current <see cref="object"/>.
        /// </returns>        
        public override string ToString()
        {
            // If the source is null or not an IEntity, the quoted value is empty rather than
            // "null".
            return $"{GetType().Name}: MarketingSource=\"{(MarketingSource as IEntity)?.Id}\", Client=\"{(Client as IEntity)?.Id.ToString() ?? Client?.ToString() ?? "null"}\"";
        }
    }
}
