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
    /// Edit action that sets the start and end of the client's personal-data processing period, and
    /// records an event with the old and new dates.
    /// </summary>
    [Serializable]
    internal sealed class ChangeClientPersonalDataProcessingDates : IEditActionBase
    {
        /// <summary>
        /// Either date may be null, and null is written as is. No ordering between the two dates is
        /// checked here.
        /// </summary>
        public DateTime? ProcessingFrom { get; set; }

        public DateTime? ProcessingTo { get; set; }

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
                throw new ArgumentNullException("ChangeClientPersonalDataProcessingDates.Client");
            }
        }

        void IEditActionBase.WriteChanges(SessionContext context, IDictionary<int, object> createdEntities, IDictionary<int, IActionResult> actionNumbersToCreatedApiEntities, int i)
        {
            var processingFrom = ProcessingFrom;
            var processingTo = ProcessingTo;
            var client = EditSessionWriter.GetClient(createdEntities, context.CachedEntities, Client);
            Apply(processingFrom, processingTo, client, context);
            context.CachedEntities.AddChangedClient(client);
        }

        private static void Apply(DateTime? processingFrom, DateTime? processingTo, ICustomerBuilder client, SessionContext context)
        {
            // The old dates must be read before they are overwritten, because the event reports
            // both old and new values.
            var wasSpecifiedProcessingFrom = client.ProcessingDateFrom;
            var wasSpecifiedProcessingTo = client.ProcessingDateTo;

            client.ProcessingDateFrom = processingFrom;
            client.ProcessingDateTo = processingTo;
            // The client passed here already holds the new dates, and the old ones travel as
            // separate arguments.
            context.UserEvents.Add(ServiceFactory.Instance.FrontEvents.CreateProcessingDatesChanged(client, wasSpecifiedProcessingFrom, wasSpecifiedProcessingTo));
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
            // Dates use the default DateTime text format of the current culture.
            return $"{GetType().Name}: ProcessingFrom=\"{ProcessingFrom}\", ProcessingTo=\"{ProcessingTo}\", Client=\"{(Client as IxteMexApiV10Preview1::IxteMex.Api.Data.Common.IEntity)?.Id.ToString() ?? Client?.ToString() ?? "null"}\"";
        }
    }
}
