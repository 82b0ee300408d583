/*
 * Replaces a client's personal-data processing date range as one edit action. PreCheckArguments
 * checks that Client is set, and CheckEntityStubs validates Client only when it is a new-entity
 * stub. WriteChanges copies both dates, resolves the client builder with
 * EditSessionWriter.GetClient, and calls Apply, which overwrites both bounds and queues a user
 * event. The client is then added to the session cache's changed clients. No entity ids are
 * offered for locking, and no permissions are required.
 */
extern alias IxteMexApiV10;
using System;
using System.Collections.Generic;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.EntityBuilders;
using Brarovo.CashServer.Services.EntityBuilders.Common;
using Brarovo.Data;
using IxteMexApiV10::IxteMex.Api.Data.Brd;
using IxteMexApiV10::IxteMex.Api.Data.Common;
using IxteMexApiV10::IxteMex.Api.Editors.Stubs;
using IxteMexApiV10::IxteMex.Api.Exceptions;
using IxteMexApiV10::IxteMex.Api.UI;
using Brarovo.Telemetry;

namespace IxteMex.Api.V10Preview2.Editors.Actions
{
    using IxteMexApiV10::IxteMex.Api;
    [Serializable]
    internal sealed class ChangeClientPersonalDataProcessingDates : IEditActionBase
    {
        private static void Apply(
			DateTime? processingFrom,
			DateTime? processingTo,
			ICustomerBuilder client,
			SessionContext context)
		{
			// The old dates are read before the assignments below because the event needs both the
			// previous and the new range. Reading them afterwards would pass the new values twice.
			var oldProcessingFrom = client.ProcessingDateFrom;
			var oldProcessingTo = client.ProcessingDateTo;

			client.ProcessingDateFrom = processingFrom;
			client.ProcessingDateTo = processingTo;

			context.UserEvents.Add(ServiceFactory.Instance.FrontEvents.CreateProcessingDatesChanged(client, oldProcessingFrom, oldProcessingTo));
		}

		/// <summary>
		/// Either bound may be null, and this action does not check the order of From and To.
		/// </summary>
		public DateTime? ProcessingFrom { get; set; }
		public DateTime? ProcessingTo { get; set; }
		public IClientStub Client { get; set; }

		string IEditActionBase.Description { get { return GetType().Name; } }
		IEnumerable<Guid> IEditActionBase.GetLockableEntitiesIds() { yield break; }
		IEnumerable<Permission> IEditActionBase.GetRequiredPermissions() { return Array.Empty<Permission>(); }

		void IEditActionBase.PreCheckArguments(SessionContext context)
		{
			if (Client == null) throw new ArgumentNullException("ChangeClientPersonalDataProcessingDates.Client");
		}

		void IEditActionBase.WriteChanges(SessionContext context, IDictionary<int, object> createdEntities, IDictionary<int, IActionResult> actionNumbersToCreatedApiEntities, int i)
		{
			var processingFrom = ProcessingFrom;
			var processingTo = ProcessingTo;
			var client = EditSessionWriter.GetClient(createdEntities, context.CachedEntities, Client);

			Apply(processingFrom, processingTo, client, context);

			context.CachedEntities.AddChangedClient(client);
		}

		void IEditActionBase.CheckEntityStubs(int sessionNumber, int actionIndex)
		{
			if (Client is INewEntityStub)
			{
				EditSessionWriter.CheckNewEntityStub((NewEntityStub)Client, sessionNumber, actionIndex);
			}
		}

		/// <summary>
		/// Client prints as its Id when it is an IEntity, otherwise through its own ToString, and
		/// as "null" when it is unset. A null date prints as an empty string between the quotes.
		/// </summary>
		public override string ToString() { return $"{GetType().Name}: ProcessingFrom=\"{ProcessingFrom}\", ProcessingTo=\"{ProcessingTo}\", Client=\"{ (Client as IEntity)?.Id.ToString() ?? (Client)?.ToString() ?? "null" }\""; }
    }
}
