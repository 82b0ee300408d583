/*
 * Sets or clears a client's marketing source as one step of an edit session. A missing Client
 * fails in PreCheckArguments. WriteChanges resolves the Client stub to a customer builder, applies
 * the source and registers the client as changed in the session cache. No lockable entities or
 * permissions are reported.
 */
extern alias IxteMexApiV7;
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services.EntityBuilders.Common;
using IxteMexApiV7::IxteMex.Api.Data.Brd;
using IxteMexApiV7::IxteMex.Api.Data.Common;
using IxteMexApiV7::IxteMex.Api.Editors.Stubs;
using Brarovo.Data;

namespace IxteMex.Api.V7.Editors.Actions
{
	[Serializable]
internal sealed class ChangeClientMarketingSource : IEditActionBase
	{
		private static void Apply(IMarketingSource marketingSource, ICustomerBuilder client, SessionContext context)
		{
			// A null MarketingSource clears the client's source. Any other value goes through
			// EditSessionWriter.GetMarketingSource before it is assigned.
			client.MarketingSource = marketingSource != null ? EditSessionWriter.GetMarketingSource(marketingSource) : null;
		}
public IMarketingSource MarketingSource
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
				throw new ArgumentNullException("ChangeClientMarketingSource.Client");
			}
		}

		void IEditActionBase.WriteChanges(SessionContext context, IDictionary<int, object> createdEntities, IDictionary<int, IActionResult> actionNumbersToCreatedApiEntities, int i)
		{
			var marketingSource = MarketingSource;

			// The stub is resolved using both the entities created earlier in this session and the
			// cached entities.
			var client = EditSessionWriter.GetClient(createdEntities, context.CachedEntities, Client);

			Apply(marketingSource, client, context);
			// The client is registered as changed only after the source has been applied to it.
			context.CachedEntities.AddChangedClient(client);
		}

		void IEditActionBase.CheckEntityStubs(int sessionNumber, int actionIndex)
		{
			// Only stubs for entities not yet created are validated, against the session number
			// and action index.
			if (Client is INewEntityStub)
				EditSessionWriter.CheckNewEntityStub((NewEntityStub)Client, sessionNumber, actionIndex);
		}
		
		public override string ToString()
		{
			// When MarketingSource is null, ?. yields a null Id, and String.Format writes that as
			// empty text between the quotes.
			return String.Format("{0}: MarketingSource=\"{1}\", Client=\"{2}\"",
				GetType().Name,
				((IEntity)MarketingSource)?.Id,
				Client is IEntity ? Client.Id.ToString() : (Client == null ? "null" : Client.ToString()));
		}
	}
}
