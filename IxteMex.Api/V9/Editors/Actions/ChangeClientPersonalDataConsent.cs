/*
 * Sets or clears a client's personal-data consent flag as one action of an edit session.
 * WriteChanges resolves the client builder for the stub, then writes the nullable value through
 * Apply, which also queues a consent-changed front event on the session context. The client is
 * then recorded as changed in the session cache.
 */
extern alias IxteMexApiV9;
using System;
using System.Collections.Generic;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.EntityBuilders.Common;
using Brarovo.Data;
using IxteMexApiV9::IxteMex.Api.Data.Common;
using IxteMexApiV9::IxteMex.Api.Editors.Stubs;
using IxteMex.Api.Extensions;

namespace IxteMex.Api.V9.Editors.Actions
{
	[Serializable]
	internal sealed class ChangeClientPersonalDataConsent : IEditActionBase
	{
		/// <summary>
		/// Nullable, so a null value is written through unchanged rather than rejected.
		/// </summary>
		public bool? Consent { get; set; }

		public IClientStub Client { get; set; }

		private static void Apply(bool? consent, ICustomerBuilder client, SessionContext context)
		{
			client.PersonalDataConsent = consent;
			context.UserEvents.Add(ServiceFactory.Instance.FrontEvents.CreateConsentChanged(client));
		}

		string IEditActionBase.Description => GetType().Name;

		IEnumerable<Guid> IEditActionBase.GetLockableEntitiesIds()
		{
			yield break;
		}

		IEnumerable<Permission> IEditActionBase.GetRequiredPermissions()
		{
			return Array.Empty<Permission>();
		}

		void IEditActionBase.PreCheckArguments(SessionContext context)
		{
			// Only the stub reference is checked here; Consent may be null.
			if (Client == null)
			{
				throw new ArgumentNullException(nameof(ChangeClientPersonalDataConsent) + "." + nameof(Client));
			}
		}

		void IEditActionBase.WriteChanges(SessionContext context, IDictionary<int, object> createdEntities, IDictionary<int, IActionResult> actionNumbersToCreatedApiEntities, int i)
		{
			bool? consent = Consent;
			ICustomerBuilder client = EditSessionWriter.GetClient(createdEntities, context.CachedEntities, Client);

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

		public override string ToString()
		{
			// A null Consent renders as an empty string, giving Consent=""; for the client, the
			// entity Id is preferred, then the stub's own text, then the literal null.
			return $"{GetType().Name}: {nameof(Consent)}=\"{Consent}\", {nameof(Client)}=\"{(Client as IEntity)?.Id.ToString() ?? Client?.ToString() ?? "null"}\"";
		}
	}
}
