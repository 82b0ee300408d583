/*
 * Records a change to one client's personal-data consent as an edit action. The caller sets
 * Consent and Client. PreCheckArguments rejects a missing Client, and CheckEntityStubs validates a
 * client that is a new-entity stub. WriteChanges resolves the client builder from the session's
 * created and cached entities, passes it to Apply, and then marks the client as changed in the
 * session cache. The action declares no lockable entities and no required permissions.
 */
extern alias IxteMexApiV10;
using System;
using System.Collections.Generic;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.EntityBuilders;
using Brarovo.CashServer.Services.EntityBuilders.Common;
using Brarovo.Data;
using IxteMexApiV10::IxteMex.Api.Data.Brd;
using IxteMexApiV10::IxteMex.Api.Data.Common;
using IxteMexApiV10::IxteMex.Api.Editors.Stubs;
using IxteMexApiV10::IxteMex.Api.Exceptions;
using IxteMexApiV10::IxteMex.Api.UI;
using Brarovo.Telemetry;

namespace IxteMex.Api.V10Preview2.Editors.Actions
{
    using IxteMexApiV10::IxteMex.Api;
    [Serializable]
    internal sealed class ChangeClientPersonalDataConsent : IEditActionBase
    {
        /// <summary>
        /// The value is assigned before the event is built, so the consent-changed event reads the
        /// new value from the builder.
        /// </summary>
        private static void Apply(
			bool? consent,
			ICustomerBuilder client,
			SessionContext context)
		{
			client.PersonalDataConsent = consent;
			context.UserEvents.Add(ServiceFactory.Instance.FrontEvents.CreateConsentChanged(client));
		}

		/// <summary>
		/// Null is accepted and written to the client unchanged, because PreCheckArguments checks
		/// only Client.
		/// </summary>
		public bool? Consent { get; set; }
		public IClientStub Client { get; set; }

		string IEditActionBase.Description { get { return GetType().Name; } }
		IEnumerable<Guid> IEditActionBase.GetLockableEntitiesIds() { yield break; }
		IEnumerable<Permission> IEditActionBase.GetRequiredPermissions() { return Array.Empty<Permission>(); }

		void IEditActionBase.PreCheckArguments(SessionContext context)
		{
			if (Client == null) throw new ArgumentNullException("ChangeClientPersonalDataConsent.Client");
		}

		void IEditActionBase.WriteChanges(SessionContext context, IDictionary<int, object> createdEntities, IDictionary<int, IActionResult> actionNumbersToCreatedApiEntities, int i)
		{
			var consent = Consent;
			var client = EditSessionWriter.GetClient(createdEntities, context.CachedEntities, Client);

			Apply(consent, client, context);

			context.CachedEntities.AddChangedClient(client);
		}

		void IEditActionBase.CheckEntityStubs(int sessionNumber, int actionIndex)
		{
			if (Client is INewEntityStub)
			{
				EditSessionWriter.CheckNewEntityStub((NewEntityStub)Client, sessionNumber, actionIndex);
			}
		}

		/// <summary>
		/// A null Consent prints as Consent="" because interpolating null gives an empty string.
		/// </summary>
		public override string ToString() { return $"{GetType().Name}: Consent=\"{Consent}\", Client=\"{ (Client as IEntity)?.Id.ToString() ?? (Client)?.ToString() ?? "null" }\""; }
    }
}
