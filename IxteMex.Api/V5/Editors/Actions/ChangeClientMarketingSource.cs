/*
 * Edit action that sets or clears a client's marketing source, declaring no lockable entities and
 * no required permissions. PreCheckArguments demands a client. WriteChanges resolves that client
 * from entities created earlier in the session or from the session cache, applies the change and
 * records the client as changed. CheckEntityStubs validates the client only when it refers to a
 * newly created entity.
 */
extern alias IxteMexApiV5;
using IxteMexApiV5::IxteMex.Api.V5;
using IxteMexApiV5::IxteMex.Api.V5.Editors;
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.Data;
using IxteMexApiV5::IxteMex.Api.V5.Editors.Stubs;
using IxteMex.Api.V5.Data.Brd;
using IxteMexApiV5::IxteMex.Api.V5.Data.Brd;
using Brarovo.CashServer.Services.EntityBuilders.Common;

namespace IxteMex.Api.V5.Editors.Actions
{
	[Serializable]
	internal sealed class ChangeClientMarketingSource : IEditActionBase
	{
		private static void Apply(IMarketingSource marketingSource, ICustomerBuilder client, SessionContext context)
		{
			// A null source clears the client's marketing source rather than being converted.
			client.MarketingSource = marketingSource != null ? EditSessionWriter.GetMarketingSource(marketingSource) : null;
		}

		public IMarketingSource MarketingSource { get; set; }

		public IClientStub Client { get; set; }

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
				throw new ArgumentNullException("ChangeClientMarketingSource.Client");
		}

		void IEditActionBase.WriteChanges(SessionContext context, IDictionary<int, object> createdEntities, IDictionary<int, IActionResult> actionNumbersToCreatedApiEntities, int i)
		{
			var marketingSource = MarketingSource;
			var client = EditSessionWriter.GetClient(createdEntities, context.CachedEntities, Client);

			Apply(marketingSource, client, context);

			context.CachedEntities.AddChangedClient(client);
		}

		void IEditActionBase.CheckEntityStubs(int sessionNumber, int actionIndex)
		{
			// Only stubs for new entities are checked, against the session number and action
			// index.
			if (Client is INewEntityStub)
				EditSessionWriter.CheckNewEntityStub((NewEntityStub)Client, sessionNumber, actionIndex);
		}
	}
}
