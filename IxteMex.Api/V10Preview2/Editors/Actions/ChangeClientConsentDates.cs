extern alias IxteMexApiV10;
using System;
using System.Collections.Generic;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.EntityBuilders.Common;
using Brarovo.Data;

namespace IxteMex.Api.V10Preview2.Editors.Actions
{
    using IxteMexApiV10::IxteMex.Api;
    /// <summary>
    /// Sets a client's consent period and records a user event that carries the previous dates.
    /// </summary>
    [Serializable]
    internal sealed class ChangeClientConsentDates : IEditActionBase
    {
        public DateTime? ConsentFrom { get; set; }

        public DateTime? ConsentTo { get; set; }

        public IxteMexApiV10::IxteMex.Api.Editors.Stubs.IClientStub Client { get; set; }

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
                throw new ArgumentNullException($"{nameof(ChangeClientConsentDates)}.{nameof(Client)}");
            }
        }

        /// <summary>
        /// Neither date is range-checked or compared with the other, so From may be later than To,
        /// and either may be null.
        /// </summary>
        private static void Apply(DateTime? consentFrom, DateTime? consentTo, ICustomerBuilder client, SessionContext context)
        {
            // The old values must be captured before they are overwritten, because the event
            // reports the previous dates.
            var oldConsentFrom = client.ConsentDateFrom;
            var oldConsentTo = client.ConsentDateTo;
            client.ConsentDateFrom = consentFrom;
            client.ConsentDateTo = consentTo;
            // An event is added even when the new dates equal the old ones.
            context.UserEvents.Add(ServiceFactory.Instance.FrontEvents.CreateConsentDatesChanged(client, oldConsentFrom, oldConsentTo));
        }

        void IEditActionBase.WriteChanges(SessionContext context, IDictionary<int, object> createdEntities, IDictionary<int, IActionResult> actionNumbersToCreatedApiEntities, int i)
        {
            var consentFrom = ConsentFrom;
            var consentTo = ConsentTo;
            var client = EditSessionWriter.GetClient(createdEntities, context.CachedEntities, Client);
            Apply(consentFrom, consentTo, client, context);
            context.CachedEntities.AddChangedClient(client);
        }

        void IEditActionBase.CheckEntityStubs(int sessionNumber, int actionIndex)
        {
            if (Client is IxteMexApiV10::IxteMex.Api.Editors.Stubs.INewEntityStub newClientStub)
            {
                EditSessionWriter.CheckNewEntityStub((IxteMexApiV10::IxteMex.Api.Editors.Stubs.NewEntityStub)newClientStub, sessionNumber, actionIndex);
            }
        }

        public override string ToString()
        {
            return $"{GetType().Name}: {nameof(ConsentFrom)}=\"{ConsentFrom}\", {nameof(ConsentTo)}=\"{ConsentTo}\", {nameof(Client)}=\"{(Client as IxteMexApiV10::IxteMex.Api.Data.Common.IEntity)?.Id.ToString() ?? Client?.ToString() ?? "null"}\"";
        }
    }
}
