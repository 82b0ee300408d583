/*
 * Sets or clears a client's personal-data consent as one step of an edit session.
 * PreCheckArguments and CheckEntityStubs validate the Client stub. WriteChanges turns the stub
 * into a customer builder, and Apply writes Consent and queues a consent-changed front event. The
 * builder is then recorded as a changed client in the session cache.
 */
extern alias IxteMexApiV8;
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.EntityBuilders.Common;
using Brarovo.Data;
using IxteMexApiV8::IxteMex.Api.Data.Common;
using IxteMexApiV8::IxteMex.Api.Editors.Stubs;

namespace IxteMex.Api.V8.Editors.Actions
{
//-:cnd:noEmit
    [Serializable]
    internal sealed class ChangeClientPersonalDataConsent: IEditActionBase
    {
		/// <summary>
		/// The consent is written before the event is created, so CreateConsentChanged receives a
		/// builder that already holds the new value; a null consent is stored as null, not turned
		/// into false.
		/// </summary>
		private static void Apply(bool? consent, ICustomerBuilder client, SessionContext context)
		{
			client.PersonalDataConsent = consent;
			context.UserEvents.Add(ServiceFactory.Instance.FrontEvents.CreateConsentChanged(client));
		}
		public bool? Consent { get; set; }
        public IClientStub Client { get; set; }
        string IEditActionBase.Description
        {
            get { return GetType().Name; }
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
            // Consent is not checked here because null is a value Apply can store.
            if (Client == null) throw new ArgumentNullException("ChangeClientPersonalDataConsent.Client");
        }
		void IEditActionBase.WriteChanges(SessionContext context, IDictionary<int, object> createdEntities, IDictionary<int, IActionResult> actionNumbersToCreatedApiEntities, int i)
		{
			bool? consent = Consent;
			var client = EditSessionWriter.GetClient(createdEntities, context.CachedEntities, Client);
			Apply(consent, client, context);
			context.CachedEntities.AddChangedClient(client);
		}
        void IEditActionBase.CheckEntityStubs(int sessionNumber, int actionIndex)
        {
            if (Client is INewEntityStub)
                EditSessionWriter.CheckNewEntityStub((NewEntityStub) Client, sessionNumber, actionIndex);
        }
        public override string ToString()
        {
			// A client that is an IEntity prints its Id, otherwise its own ToString, otherwise
			// "null"; a null Consent prints as Consent="" because string.Format renders null
			// arguments as empty text.
			return string.Format("{0}: Consent=\"{1}\", Client=\"{2}\"", GetType().Name, Consent, (Client as IEntity)?.Id.ToString() ?? ((object) Client)?.ToString() ?? "null");
        }
    }
//+:cnd:noEmit
}
