/*
 * Sets or clears a client's marketing source, as one action in an edit session. PreCheckArguments
 * requires a client but allows a null source, and CheckEntityStubs validates the client only when
 * it is a new-entity stub. WriteChanges resolves the client's builder through
 * EditSessionWriter.GetClient and passes the source to Apply. Apply converts the source with
 * EditSessionWriter.GetMarketingSource before storing it. The changed client is then recorded in
 * the session cache. No locks or permissions are requested.
 */
extern alias IxteMexApiV9;
using System;
using System.Collections.Generic;
using System.ComponentModel;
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
	/// Изменить рекламный источник клиента.
	/// </summary>
	[Serializable]
	internal sealed class ChangeClientMarketingSource : IEditActionBase
	{
        private static void Apply(IxteMexApiV9::IxteMex.Api.Data.Brd.IMarketingSource marketingSource, ICustomerBuilder client, SessionContext context)
		{
			// A null source clears the client's marketing source and skips the conversion, so
			// GetMarketingSource only ever receives a non-null value.
			client.MarketingSource = marketingSource != null ? EditSessionWriter.GetMarketingSource(marketingSource) : null;
		}

        /// <summary>
		/// Рекламный источник, устанавливаемый клиенту.
		/// </summary>
        public IxteMexApiV9::IxteMex.Api.Data.Brd.IMarketingSource MarketingSource { get; set; }

		/// <summary>
		/// Клиент, которому устанавливается рекламный источник.
		/// </summary>
		public IClientStub Client { get; set; }

		string IEditActionBase.Description { get { return GetType().Name; } }

        IEnumerable<Guid> IEditActionBase.GetLockableEntitiesIds()
        {
            // Yields an empty sequence, so this action locks no entities.
            yield break;
        }

		IEnumerable<Permission> IEditActionBase.GetRequiredPermissions()
		{
			return Array.Empty<Permission>();
		}

		void IEditActionBase.PreCheckArguments(SessionContext context)
		{
			// Only the client is required; MarketingSource may be null, which means "remove the
			// source".
			if (Client == null)
			{
				throw new ArgumentNullException("ChangeClientMarketingSource.Client");
			}
		}
		
	    void IEditActionBase.WriteChanges(SessionContext context, IDictionary<int, object> createdEntities, IDictionary<int, IActionResult> actionNumbersToCreatedApiEntities, int i)
		{
            var marketingSource = MarketingSource;
            // The builder is looked up using both the entities created earlier in this session and
            // the session's cached entities.
            var client = EditSessionWriter.GetClient(createdEntities, context.CachedEntities, Client);

			Apply(
                marketingSource,
				client,
				context
			);

			// Adds the modified builder to the session cache's changed clients after the source is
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
            // The source prints as its Id only when it implements IEntity; otherwise, and when it
            // is null, the slot is left empty.
            return String.Format("{0}: MarketingSource=\"{1}\", Client=\"{2}\"", GetType().Name, (MarketingSource as IEntity)?.Id, (Client as IEntity)?.Id.ToString() ?? (Client as object)?.ToString() ?? "null");
        }

	}
}
