/*
 * Sets a client's consent start and end dates as one action in an edit session. PreCheckArguments
 * and CheckEntityStubs validate the client reference. WriteChanges then resolves the client stub
 * to a customer builder through EditSessionWriter.GetClient, using the session's created and
 * cached entities. Apply stores the previous dates in a user event and overwrites both values.
 * Finally the client is marked as changed in the session cache. The action locks no entities and
 * requires no permissions.
 */
extern alias IxteMexApiV9;
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.EntityBuilders.Reserves;
using Brarovo.CashServer.Services.EntityBuilders.Common;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.Data.Customers;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.Reserves;
using IxteMexApiV9::IxteMex.Api.Data.Common;
using IxteMexApiV9::IxteMex.Api.Exceptions;
using IxteMex.Api.Common;
using IxteMexApiV9::IxteMex.Api.Editors;
using IxteMexApiV9::IxteMex.Api.Editors.Stubs;
using IxteMex.Api.Attributes;
using IxteMex.Api.Attributes.JetBrains;
using IxteMex.Api.Extensions;

namespace IxteMex.Api.V9.Editors.Actions
{
    // Generated code.
#pragma warning disable
    
    [Serializable]
    internal sealed class ChangeClientConsentDates : IEditActionBase
    {
        private static void Apply(
            Nullable<DateTime> consentFrom,
            Nullable<DateTime> consentTo,
            ICustomerBuilder client,
            SessionContext context)
        {
            // The old values are read before the assignments below so that the event carries the
            // dates as they were. Either value may be null.
            var from = client.ConsentDateFrom;
            var to = client.ConsentDateTo;

            // Both dates are overwritten exactly as given, so a null clears that date. Nothing
            // checks that the start date falls before the end date.
            client.ConsentDateFrom = consentFrom;
            client.ConsentDateTo = consentTo;

            context.UserEvents.Add(ServiceFactory.Instance.FrontEvents.CreateConsentDatesChanged(client, from, to));
        }

        public Nullable<DateTime> ConsentFrom { get; set; }

        public Nullable<DateTime> ConsentTo { get; set; }

        public IClientStub Client { get; set; }

        string IEditActionBase.Description => GetType().Name;

        IEnumerable<Guid> IEditActionBase.GetLockableEntitiesIds()
        {
            // This yields an empty sequence, so the action requests no entity locks.
            yield break;
        }

        IEnumerable<Brarovo.Data.Permission> IEditActionBase.GetRequiredPermissions()
        {
            return Array.Empty<Brarovo.Data.Permission>();
        }

        void IEditActionBase.PreCheckArguments(SessionContext context)
        {
            if (Client == null)
            {
                // The name is qualified with the class name, so the message reads
                // "ChangeClientConsentDates.Client".
                throw new ArgumentNullException($"{nameof(ChangeClientConsentDates)}.{nameof(Client)}");
            }
        }

        void IEditActionBase.WriteChanges(
            SessionContext context,
            IDictionary<Int32, Object> createdEntities,
            IDictionary<Int32, IActionResult> actionNumbersToCreatedApiEntities,
            Int32 i)
        {
            var consentFrom = ConsentFrom;
            var consentTo = ConsentTo;
            var client = EditSessionWriter.GetClient(createdEntities, context.CachedEntities, Client);

            Apply(consentFrom, consentTo, client, context);

            // This runs even when the new dates equal the old ones, because Apply does not compare
            // them.
            context.CachedEntities.AddChangedClient(client);
        }

        void IEditActionBase.CheckEntityStubs(int sessionNumber, Int32 actionIndex)
        {
            // Only stubs for entities created in this session are checked against the session and
            // action index. Stubs for existing entities are not checked here.
            if (Client is INewEntityStub)
            {
                EditSessionWriter.CheckNewEntityStub((NewEntityStub)Client, sessionNumber, actionIndex);
            }
        }

        public override string ToString()
        {
            return string.Format(
                "{0}: ConsentFrom=\"{1}\", ConsentTo=\"{2}\", Client=\"{3}\"",
                GetType().Name,
                ConsentFrom,
                ConsentTo,
                Client is IEntity ? ((IEntity)Client).Id.ToString() : Client?.ToString() ?? "null");
        }
    }
}
