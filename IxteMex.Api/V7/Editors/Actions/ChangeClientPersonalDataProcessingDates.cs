/*
 * Replaces both personal-data processing dates of a client in an edit session and emits an event
 * carrying the previous values. PreCheckArguments rejects a missing Client, and CheckEntityStubs
 * validates a client stub created in the same session. WriteChanges resolves the client builder,
 * passes both dates to Apply and registers the client as changed in the session cache. No entities
 * are locked and no permissions are required.
 */
extern alias IxteMexApiV7;
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.Data;
using IxteMexApiV7::IxteMex.Api.Data.Common;
using IxteMexApiV7::IxteMex.Api.Editors.Stubs;
using IxteMex.Api.Extensions;
using IxteMexApiV7::IxteMex.Api.Extensions;
using IxteMexApiV7::IxteMex.Api.Exceptions;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.EntityBuilders.Common;
using Brarovo.CashServer.Services.Data;

namespace IxteMex.Api.V7.Editors.Actions
{
	[Serializable]
	internal sealed class ChangeClientPersonalDataProcessingDates: IEditActionBase
	{
		/// <summary>
		/// The old dates are read before the assignments. If they were read afterwards, the event
		/// would receive the new dates as the before values.
		/// </summary>
		private static void Apply(DateTime? processingFrom, DateTime? processingTo, ICustomerBuilder client, SessionContext context)
		{
			var processingFromBefore = client.ProcessingDateFrom;
			var processingToBefore = client.ProcessingDateTo;
			// Both dates are always overwritten together. For example, ProcessingFrom set and
			// ProcessingTo null sets the from date and clears the to date, whatever was stored
			// before.
			client.ProcessingDateFrom = processingFrom;
			client.ProcessingDateTo = processingTo;
			context.UserEvents.Add(ServiceFactory.Instance.FrontEvents.CreateProcessingDatesChanged(client, processingFromBefore, processingToBefore));
		}

		string IEditActionBase.Description { get { return GetType().Name; } }

		public DateTime? ProcessingFrom  { get; set; }

		public DateTime? ProcessingTo  { get; set; }

		public IClientStub Client  { get; set; }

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
			if (Client == null)
			{
				throw new ArgumentNullException("ChangeClientPersonalDataProcessingDates.Client");
			}
		}

		void IEditActionBase.WriteChanges(SessionContext context, IDictionary<int, object> createdEntities, IDictionary<int, IActionResult> actionNumbersToCreatedApiEntities, int i)
		{
			DateTime? processingFrom = ProcessingFrom;
			DateTime? processingTo = ProcessingTo;
			// GetClient gets Client without a null check of its own. PreCheckArguments is where a
			// null Client is rejected.
			ICustomerBuilder newClient = EditSessionWriter.GetClient(createdEntities, context.CachedEntities, Client);
			Apply(processingFrom, processingTo, newClient, context);
			context.CachedEntities.AddChangedClient(newClient);
		}

		void IEditActionBase.CheckEntityStubs(int sessionNumber, int actionIndex)
		{
			var newClientStub = Client as INewEntityStub;
			if (newClientStub != null)
			{
				EditSessionWriter.CheckNewEntityStub((NewEntityStub)newClientStub, sessionNumber, actionIndex);
			}
		}

		public override string ToString()
		{
			// Null dates print as empty strings inside the quotes. Client uses its Id when it is
			// an IEntity, falling back to ToString and then to "null".
			return string.Format("{0}: ProcessingFrom=\"{1}\", ProcessingTo=\"{2}\", Client=\"{3}\"", GetType().Name, ProcessingFrom, ProcessingTo, (Client as IEntity)?.Id.ToString() ?? (Client)?.ToString() ?? "null");
		}
	}
}
