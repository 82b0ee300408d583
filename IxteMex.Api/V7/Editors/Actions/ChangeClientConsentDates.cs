/*
 * Edit action that overwrites a client's consent start and end dates. PreCheckArguments rejects a
 * missing Client, and CheckEntityStubs validates Client when it is a new-entity stub. WriteChanges
 * resolves the client builder from the session's created entities or cached entities, then assigns
 * both dates. It also records a user event carrying the previous dates and marks the client as
 * changed in the cache.
 */
extern alias IxteMexApiV7;
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services.EntityBuilders.Common;
using Brarovo.Data;
using IxteMexApiV7::IxteMex.Api.Data.Common;
using IxteMexApiV7::IxteMex.Api.Editors.Stubs;
using IxteMexApiV7::IxteMex.Api.Exceptions;
using Brarovo.Framework.Common;


namespace IxteMex.Api.V7.Editors.Actions
{
	[Serializable]
	internal sealed class ChangeClientConsentDates : IEditActionBase
	{
		/// <summary>
		/// The previous dates are read before assigning so the event can report them; a null
		/// argument is stored as given, clearing that date.
		/// </summary>
		private static void Apply(DateTime? consentFrom, DateTime? consentTo, ICustomerBuilder client, SessionContext context)
		{
			DateTime? oldConsentFrom = client.ConsentDateFrom;
			DateTime? oldConsentTo = client.ConsentDateTo;

			client.ConsentDateFrom = consentFrom;
			client.ConsentDateTo = consentTo;

			context.UserEvents.Add(Brarovo.CashServer.Services.ServiceFactory.Instance.FrontEvents.CreateConsentDatesChanged(client, oldConsentFrom, oldConsentTo));
		}

		public DateTime? ConsentFrom { get; set; }

		public DateTime? ConsentTo { get; set; }

		public IClientStub Client { get; set; }

		string IEditActionBase.Description => GetType().Name;

		IEnumerable<Guid> IEditActionBase.GetLockableEntitiesIds()
		{
			// No entity ids are reported for locking.
			yield break;
		}

		IEnumerable<Permission> IEditActionBase.GetRequiredPermissions()
		{
			// This action demands no permissions.
			return Enumerable.Empty<Permission>();
		}

		void IEditActionBase.PreCheckArguments(SessionContext context)
		{
			if (Client == null)
				throw new ArgumentNullException("ChangeClientConsentDates.Client");
		}

		void IEditActionBase.WriteChanges(SessionContext context, IDictionary<int, object> createdEntities, IDictionary<int, IActionResult> actionNumbersToCreatedApiEntities, int i)
		{
			var consentFrom = ConsentFrom;
			var consentTo = ConsentTo;
			// GetClient receives createdEntities as well as the cache, so Client can refer to an
			// entity created within the same session.
			var client = EditSessionWriter.GetClient(createdEntities, context.CachedEntities, Client);
			Apply(consentFrom, consentTo, client, context);
			// Registered only after Apply, so the cache records the client with its new dates.
			context.CachedEntities.AddChangedClient(client);
		}

		void IEditActionBase.CheckEntityStubs(int sessionNumber, int actionIndex)
		{
			if (Client is INewEntityStub)
				EditSessionWriter.CheckNewEntityStub((NewEntityStub)Client, sessionNumber, actionIndex);
		}

		public override string ToString()
		{
			// Uses the entity id when Client is an IEntity, otherwise Client's own text, and
			// "null" when Client is missing.
			var clientText = (Client as IEntity)?.Id.ToString() ?? Client?.ToString() ?? "null";
			return string.Format("{0}: ConsentFrom=\"{1}\", ConsentTo=\"{2}\", Client=\"{3}\"",
				GetType().Name, ConsentFrom, ConsentTo, clientText);
		}
	}
}
