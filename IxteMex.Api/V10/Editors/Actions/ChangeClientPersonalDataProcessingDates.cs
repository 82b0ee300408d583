/*
 * Builds an edit action that sets the start and end of a client's personal-data processing period.
 * After PreCheckArguments confirms a client is given, WriteChanges resolves the client builder and
 * calls Apply. Apply stores both dates and queues a user event carrying the previous dates. The
 * client is then registered as changed in the session cache.
 */
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.EntityBuilders.Common;
using Brarovo.Data;
using IxteMex.Api.Data.Common;
using IxteMex.Api.Editors.Stubs;
using System;
using System.Collections.Generic;

namespace IxteMex.Api.V10.Editors.Actions
{
    /// <summary>
    ///     Изменяет срок действия разрешения на использование и распространение персональных данных.
    /// </summary>
    [Serializable]
    internal sealed class ChangeClientPersonalDataProcessingDates : IEditActionBase
    {
        /// <summary>
        /// Both dates are always overwritten together; passing null for one clears it.
        /// </summary>
        private static void Apply(DateTime? processingFrom, DateTime? processingTo, ICustomerBuilder client, SessionContext context)
        {
            // The old values are read before the assignments below. Moving these reads after them
            // would hand the new dates to the event as the "original" ones.
            var origProcessingFrom = client.ProcessingDateFrom;
            var origProcessingTo = client.ProcessingDateTo;
            // The dates are stored as given, without comparing them, so a From later than To is
            // kept as is.
            client.ProcessingDateFrom = processingFrom;
            client.ProcessingDateTo = processingTo;
            // The event receives the builder, already holding the new dates, plus the saved
            // originals, so it can report both.
            context.UserEvents.Add(ServiceFactory.Instance.FrontEvents.CreateProcessingDatesChanged(client, origProcessingFrom, origProcessingTo));
        }

        /// <summary>
        ///     Начало разрешенного периода. Null если не задано.
        /// </summary>
        public DateTime? ProcessingFrom { get; set; }

        /// <summary>
        ///     Окончание разрешенного периода. Null если не задано.
        /// </summary>
        public DateTime? ProcessingTo { get; set; }

        /// <summary>
        ///     Клиент, для которого нужно изменить данные о разрешении на использование и распространение персональных данных.
        /// </summary>
        public IClientStub Client { get; set; }

        string IEditActionBase.Description => GetType().Name;

        IEnumerable<Guid> IEditActionBase.GetLockableEntitiesIds()
        {
            yield break;
        }

        IEnumerable<Permission> IEditActionBase.GetRequiredPermissions()
        {
            return Array.Empty<Permission>();
        }

        /// <summary>
        /// Neither date is checked here; only the client must be present.
        /// </summary>
        void IEditActionBase.PreCheckArguments(SessionContext context)
        {
            if (Client == null)
            {
                throw new ArgumentNullException(nameof(ChangeClientPersonalDataProcessingDates) + "." + nameof(Client));
            }
        }

        void IEditActionBase.WriteChanges(SessionContext context, IDictionary<int, object> createdEntities, IDictionary<int, IActionResult> actionNumbersToCreatedApiEntities, int i)
        {
            var processingFrom = ProcessingFrom;
            var processingTo = ProcessingTo;
            // Resolves the stub against entities created earlier in the session and the context's
            // cached entities.
            var client = EditSessionWriter.GetClient(createdEntities, context.CachedEntities, Client);
            Apply(processingFrom, processingTo, client, context);
            // The client joins the session's changed set after both dates are written.
            context.CachedEntities.AddChangedClient(client);
        }

        /// <summary>
        /// Only new-entity stubs are validated, using the session number and this action's index.
        /// </summary>
        void IEditActionBase.CheckEntityStubs(int sessionNumber, int actionIndex)
        {
            if (Client is INewEntityStub)
                EditSessionWriter.CheckNewEntityStub((NewEntityStub)Client, sessionNumber, actionIndex);
        }

        public override string ToString()
        {
            // Dates are formatted with the current culture, and an unset date prints as an empty
            // string.
            return string.Format("{0}: ProcessingFrom=\"{1}\", ProcessingTo=\"{2}\", Client=\"{3}\"", GetType().Name, ProcessingFrom, ProcessingTo, ((Client as IEntity)?.Id.ToString()) ?? Client?.ToString() ?? "null");
        }
    }
}
