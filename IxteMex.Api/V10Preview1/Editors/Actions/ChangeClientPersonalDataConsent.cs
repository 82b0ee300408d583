extern alias IxteMexApiV10Preview1;
using System;
using System.Collections.Generic;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.EntityBuilders.Common;
using Brarovo.Data;
using Stubs = IxteMexApiV10Preview1::IxteMex.Api.Editors.Stubs;

namespace IxteMex.Api.V10Preview1.Editors.Actions
{
	using IxteMexApiV10Preview1::IxteMex.Api;
    /// <summary>
    /// Edit action that sets the client's personal-data consent and records a user event for the
    /// change.
    /// </summary>
    [Serializable]
    internal sealed class ChangeClientPersonalDataConsent : IEditActionBase
    {
        /// <summary>
        /// Null is a valid value and is written as is, so it leaves consent unspecified rather than
        /// false.
        /// </summary>
        public bool? Consent { get; set; }

        public IxteMexApiV10Preview1::IxteMex.Api.Editors.Stubs.IClientStub Client { get; set; }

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
            if (Client == null)
            {
                throw new ArgumentNullException("ChangeClientPersonalDataConsent.Client");
            }
        }

        void IEditActionBase.WriteChanges(SessionContext context, IDictionary<int, object> createdEntities, IDictionary<int, IActionResult> actionNumbersToCreatedApiEntities, int i)
        {
            var consent = Consent;
            var client = EditSessionWriter.GetClient(createdEntities, context.CachedEntities, Client);
            // Apply both sets the value and queues the user event, so the event is recorded only
            // when changes are written.
            Apply(consent, client, context);
            context.CachedEntities.AddChangedClient(client);
        }

        private static void Apply(bool? consent, ICustomerBuilder client, SessionContext context)
        {
            client.PersonalDataConsent = consent;
            // The event is created after the assignment, so it sees the new consent value on the
            // client.
            context.UserEvents.Add(ServiceFactory.Instance.FrontEvents.CreateConsentChanged(client));
        }

        void IEditActionBase.CheckEntityStubs(int sessionNumber, int actionIndex)
        {
            if (Client is Stubs.INewEntityStub)
            {
                EditSessionWriter.CheckNewEntityStub((Stubs.NewEntityStub) Client, sessionNumber, actionIndex);
            }
        }

        public override string ToString()
        {
            // Client is logged by Id when available, else by its own text.
            return $"{GetType().Name}: Consent=\"{Consent}\", Client=\"{(Client as IxteMexApiV10Preview1::IxteMex.Api.Data.Common.IEntity)?.Id.ToString() ?? Client?.ToString() ?? "null"}\"";
        }
    }
}
