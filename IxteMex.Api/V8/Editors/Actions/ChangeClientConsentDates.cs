extern alias IxteMexApiV8;
using System;
using System.Linq;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.EntityBuilders.Common;
using IxteMexApiV8::IxteMex.Api.Data.Common;
using IxteMexApiV8::IxteMex.Api.Editors;
using IxteMexApiV8::IxteMex.Api.Editors.Stubs;
using IxteMexApiV8::IxteMex.Api.Exceptions;
using IxteMex.Api.Extensions;
using IxteMexApiV8::IxteMex.Api.Extensions;
using IxteMex.Api.V8.Editors;

namespace IxteMex.Api.V8.Editors.Actions
{
    /// <summary>
    /// Action that sets the client's consent period and raises an event recording the previous
    /// dates.
    /// </summary>
    [Serializable]
    internal sealed class ChangeClientConsentDates : IEditActionBase
    {
        private static void Apply(DateTime? consentFrom, DateTime? consentTo, ICustomerBuilder client, SessionContext context)
        {
            // The old values are captured before they are overwritten, so the event can report
            // what the period changed from.
            var oldConsentFrom = client.ConsentDateFrom;
            var oldConsentTo = client.ConsentDateTo;
            client.ConsentDateFrom = consentFrom;
            client.ConsentDateTo = consentTo;

            // notify about change in client consent dates
            context.UserEvents.Add(ServiceFactory.Instance.FrontEvents.CreateConsentDatesChanged(client, oldConsentFrom, oldConsentTo));
        }

        /// <summary>
        /// The start of client consent period.
        /// </summary>
        public DateTime? ConsentFrom { get; set; }

        /// <summary>
        /// The end of client consent period. Can be <c>null</c> in case of open-ended consent.
        /// </summary>
        public DateTime? ConsentTo { get; set; }

        /// <summary>
        /// IxteMex client to modify.
        /// </summary>
        public IClientStub Client { get; set; }

        /// <summary>Gets action description.</summary>
        string IEditActionBase.Description { get { return GetType().Name; } }

        /// <summary>
        /// No entities are locked for this action.
        /// </summary>
        System.Collections.Generic.IEnumerable<Guid> IEditActionBase.GetLockableEntitiesIds()
        {
            yield break;
        }

        /// <summary>
        /// Returns a list of permissions that are required to apply the action.
        /// </summary>
        System.Collections.Generic.IEnumerable<Brarovo.Data.Permission> IEditActionBase.GetRequiredPermissions()
        {
            return Enumerable.Empty<Brarovo.Data.Permission>();
        }

        /// <summary>
        /// Checks that all data provided in an action object is correct, and action can be safely applied to a session.
        /// <para />
        /// Use <see cref="EditSessionWriter"/> checks to perform precondition checks of argument values, to ensure they are
        /// compatible with server constraints. Calls to these methods will throw <see cref="ConstraintViolationException"/>
        /// with a user-friendly error description is case some constraint is violated.
        /// </summary>
        void IEditActionBase.PreCheckArguments(SessionContext context)
        {
            // Only the client is checked. The dates get no SQL-range or ordering check, so
            // ConsentTo earlier than ConsentFrom is accepted, and either date may be null.
            if (Client == null)
            {
                throw new ArgumentNullException("ChangeClientConsentDates.Client");
            }
        }

        /// <summary>
        /// Writes all changes to builders in <paramref name="context"/> based on this action fields.
        /// </summary>
        void IEditActionBase.WriteChanges(SessionContext context, System.Collections.Generic.IDictionary<int,object> createdEntities, System.Collections.Generic.IDictionary<int,IActionResult> actionNumbersToCreatedApiEntities, int i)
        {
            var consentFrom = ConsentFrom;
            var consentTo = ConsentTo;
            var client = EditSessionWriter.GetClient(createdEntities, context.CachedEntities, Client);
            // Apply both writes the dates and queues the user event, so the change and its
            // notification stay paired.
            Apply(consentFrom, consentTo, client, context);

            context.CachedEntities.AddChangedClient(client);
        }

        void IEditActionBase.CheckEntityStubs(int sessionNumber, int actionIndex)
        {
            if (Client is INewEntityStub)
            {
                EditSessionWriter.CheckNewEntityStub((NewEntityStub) Client, sessionNumber, actionIndex);
            }
        }

        public override string ToString()
        {
            return string.Format("{0}: ConsentFrom=\"{1}\", ConsentTo=\"{2}\", Client=\"{3}\"",
                                GetType().Name,
                                ConsentFrom,
                                ConsentTo,
                                (Client as IEntity)?.Id.ToString() ?? Client?.ToString() ?? "null");
        }
    }
}
