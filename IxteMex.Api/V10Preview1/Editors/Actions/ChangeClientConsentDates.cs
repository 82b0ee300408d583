/*
 * Sets a client's consent start and end dates as one action in an edit session. Arguments are
 * checked first: the client reference must not be null, and a reference to a client created in
 * this session is checked with the session and action numbers. When changes are written, the
 * client builder is resolved from the session's created entities and cache, both dates are
 * overwritten, an event carrying the previous dates is queued, and the client is recorded as
 * changed.
 */
extern alias IxteMexApiV10Preview1;
namespace IxteMex.Api.V10Preview1.Editors.Actions
{
	using IxteMexApiV10Preview1::IxteMex.Api;
    using System;
    using System.Collections.Generic;

    using Brarovo.CashServer.Services;
    using Brarovo.CashServer.Services.EntityBuilders.Common;
    using Brarovo.Data;
    using IxteMexApiV10Preview1::IxteMex.Api.Data.Common;
    using IxteMexApiV10Preview1::IxteMex.Api.Editors;
    using IxteMexApiV10Preview1::IxteMex.Api.Editors.Stubs;
    using IxteMex.Api.Extensions;

    using static EditSessionWriter;

    #region Session Actions

    [Serializable]
    internal sealed class ChangeClientConsentDates : IEditActionBase
    {
        #region IEditActionBase Members

        string IEditActionBase.Description => GetType().Name;

        /// <summary>
        /// Yields no ids, so this action requests no entity locks.
        /// </summary>
        IEnumerable<Guid> IEditActionBase.GetLockableEntitiesIds()
        {
            yield break;
        }

        IEnumerable<Permission> IEditActionBase.GetRequiredPermissions() => Array.Empty<Permission>();

        void IEditActionBase.PreCheckArguments(SessionContext context)
        {
            // Only the client is required; either date may be null.
            if (Client is null)
            {
                throw new ArgumentNullException($"{nameof(ChangeClientConsentDates)}.{nameof(Client)}");
            }
        }

        void IEditActionBase.WriteChanges(
            SessionContext context,
            IDictionary<int, object> createdEntities,
            IDictionary<int, IActionResult> actionNumbersToCreatedApiEntities,
            int i)
        {
            var consentFrom = ConsentFrom;
            var consentTo = ConsentTo;
            // The client may be one created earlier in this session or an existing one held in the
            // cache.
            var client = GetClient(createdEntities, context.CachedEntities, Client);

            Apply(consentFrom, consentTo, client, context);

            context.CachedEntities.AddChangedClient(client);
        }

        void IEditActionBase.CheckEntityStubs(int sessionNumber, int actionIndex)
        {
            // Existing-client references need no stub check; only references to new entities are
            // validated.
            if (Client is INewEntityStub newClient)
            {
                CheckNewEntityStub((NewEntityStub)newClient, sessionNumber, actionIndex);
            }
        }
        #endregion IEditActionBase Members

        private static void Apply(DateTime? consentFrom, DateTime? consentTo, ICustomerBuilder client, SessionContext context)
        {
            // The old dates are read before the overwrite so the event can report both old and new
            // values.
            var oldValue = client.ConsentDateFrom;
            var oldValueTo = client.ConsentDateTo;

            // A null argument is written as is and clears that date.
            client.ConsentDateFrom = consentFrom;
            client.ConsentDateTo = consentTo;

            context.UserEvents.Add(ServiceFactory.Instance.FrontEvents.CreateConsentDatesChanged(client, oldValue, oldValueTo));
        }

        public DateTime? ConsentFrom { get; set; }

        public DateTime? ConsentTo { get; set; }

        public IClientStub Client { get; set; }

        /// <summary>
        /// The client is shown by its entity Id when it implements IEntity, otherwise by its own
        /// text, or "null".
        /// </summary>
        public override string ToString() =>
            $"{GetType().Name}: {nameof(ConsentFrom)}=\"{ConsentFrom}\", {nameof(ConsentTo)}=\"{ConsentTo}\", {nameof(Client)}=\"{(Client as IEntity)?.Id.ToString() ?? Client?.ToString() ?? "null"}\"";
    }
    #endregion Session Actions
}
