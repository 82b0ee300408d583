/*
 * Sets or clears a client's personal-data consent as one edit-session step and records a
 * consent-changed user event. PreCheckArguments rejects a missing Client. CheckEntityStubs
 * validates a client created earlier in the same session. WriteChanges resolves the client
 * builder, applies the value and registers the client as changed in the session cache. The action
 * locks no entities and asks for no permissions.
 */
extern alias IxteMexApiV7;
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.Data;
using IxteMexApiV7::IxteMex.Api.Data.Common;
using IxteMexApiV7::IxteMex.Api.Editors.Stubs;
using IxteMex.Api.Extensions;
using IxteMexApiV7::IxteMex.Api.Extensions;
using IxteMexApiV7::IxteMex.Api.Exceptions;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.EntityBuilders.Common;
using Brarovo.CashServer.Services.Data;

namespace IxteMex.Api.V7.Editors.Actions
{
	[Serializable]
	internal sealed class ChangeClientPersonalDataConsent: IEditActionBase
	{
		/// <summary>
		/// The event is built after the assignment, so it sees the client with the new consent
		/// already set.
		/// </summary>
		private static void Apply(bool? consent, ICustomerBuilder client, SessionContext context)
		{
			client.PersonalDataConsent = consent;
			context.UserEvents.Add(ServiceFactory.Instance.FrontEvents.CreateConsentChanged(client));
		}

		string IEditActionBase.Description { get { return GetType().Name; } }

		public bool? Consent  { get; set; }

		public IClientStub Client  { get; set; }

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
				throw new ArgumentNullException("ChangeClientPersonalDataConsent.Client");
			}
		}

		void IEditActionBase.WriteChanges(SessionContext context, IDictionary<int, object> createdEntities, IDictionary<int, IActionResult> actionNumbersToCreatedApiEntities, int i)
		{
			// Consent is nullable, so a null value clears the stored consent.
			bool? consent = Consent;
			ICustomerBuilder newClient = EditSessionWriter.GetClient(createdEntities, context.CachedEntities, Client);
			Apply(consent, newClient, context);
			// The builder is registered as changed only after Apply has modified it.
			context.CachedEntities.AddChangedClient(newClient);
		}

		void IEditActionBase.CheckEntityStubs(int sessionNumber, int actionIndex)
		{
			var newClientStub = Client as INewEntityStub;
			if (newClientStub != null)
			{
				EditSessionWriter.CheckNewEntityStub((NewEntityStub)newClientStub, sessionNumber, actionIndex);
			}
		}

		public override string ToString()
		{
			// A null Consent prints as an empty string, e.g. Consent="". Client prints its Id when
			// it is an IEntity, otherwise its own ToString, otherwise "null".
			return string.Format("{0}: Consent=\"{1}\", Client=\"{2}\"", GetType().Name, Consent, (Client as IEntity)?.Id.ToString() ?? (Client)?.ToString() ?? "null");
		}
	}
}
