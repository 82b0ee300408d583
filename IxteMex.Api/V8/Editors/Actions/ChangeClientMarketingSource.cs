/*
 * Replaces the marketing source of a single client inside an edit session, or clears it when none
 * is given. A null client stub is rejected up front, and a new-entity stub is validated against
 * its session number and action index. WriteChanges resolves the stub to a customer builder,
 * applies the converted source and records the builder as changed in the session's cached
 * entities. No locks or permissions are requested.
 */
extern alias IxteMexApiV8;
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.EntityBuilders.Common;
using Brarovo.Data;
using IxteMexApiV8::IxteMex.Api.Data.Brd;
using IxteMexApiV8::IxteMex.Api.Data.Common;
using IxteMexApiV8::IxteMex.Api.Editors.Stubs;

namespace IxteMex.Api.V8.Editors.Actions
{
    [Serializable]
    sealed class ChangeClientMarketingSource : IEditActionBase
    {
        static void Apply(IxteMexApiV8::IxteMex.Api.Data.Brd.IMarketingSource marketingSource, ICustomerBuilder client, SessionContext context)
        {
            // A null MarketingSource clears the client's source. Any other value is converted
            // through EditSessionWriter.GetMarketingSource before it is assigned to the builder.
            client.MarketingSource = marketingSource != null ? EditSessionWriter.GetMarketingSource(marketingSource) : null;
        }
        
        public IxteMexApiV8::IxteMex.Api.Data.Brd.IMarketingSource MarketingSource { get; set; }
        
        public IClientStub Client { get; set; }

        string IEditActionBase.Description
        {
            get { return this.GetType().Name; }
        }

        /// <summary>
        /// No entity ids are yielded, so nothing is locked for this action, including the client.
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
            if (Client == null)
                throw new ArgumentNullException(nameof(ChangeClientMarketingSource) + "." + nameof(Client));
        }

        void IEditActionBase.WriteChanges(SessionContext context, IDictionary<int, object> createdEntities, IDictionary<int, IActionResult> actionNumbersToCreatedApiEntities, int i)
        {
            var marketingSource = MarketingSource;
            // GetClient receives both the created entities and the cached ones, so the stub can be
            // resolved against either.
            var client = EditSessionWriter.GetClient(createdEntities, context.CachedEntities, Client);
            Apply(marketingSource, client,context);
            context.CachedEntities.AddChangedClient(client);
        }

        void IEditActionBase.CheckEntityStubs(int sessionNumber, int actionIndex)
        {
            // Only stubs that implement INewEntityStub are checked. Any other stub passes without
            // a check here.
            if (Client is INewEntityStub)
                EditSessionWriter.CheckNewEntityStub((NewEntityStub)Client, sessionNumber, actionIndex);
        }

        public override string ToString()
        {
            // When MarketingSource is null or not an IEntity, the Id part is null, and
            // interpolation prints it as empty quotes: MarketingSource="".
            return $"{GetType().Name}: MarketingSource=\"{(MarketingSource as IEntity)?.Id}\", Client=\"{(Client as IEntity)?.Id.ToString() ?? Client?.ToString() ?? "null"}\"";
        }
    }
}
