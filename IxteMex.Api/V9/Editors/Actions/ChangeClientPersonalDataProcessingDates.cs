/*
 * Replaces both personal-data processing dates of a client within an edit session. WriteChanges
 * resolves the client builder from the stub. Apply captures the current dates, overwrites both and
 * queues a processing-dates-changed front event carrying the old values. The client is then
 * recorded as changed in the session cache. Both dates are written as given, so a null clears that
 * date.
 */
extern alias IxteMexApiV9;
using System;
using System.Collections.Generic;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.EntityBuilders.Common;
using Brarovo.Data;
using IxteMexApiV9::IxteMex.Api.Data.Common;
using IxteMexApiV9::IxteMex.Api.Editors.Stubs;
using IxteMex.Api.Extensions;

namespace IxteMex.Api.V9.Editors.Actions
{
	[Serializable]
	internal sealed class ChangeClientPersonalDataProcessingDates : IEditActionBase
	{
		public DateTime? ProcessingFrom { get; set; }

		public DateTime? ProcessingTo { get; set; }

		public IClientStub Client { get; set; }

		private static void Apply(DateTime? processingFrom, DateTime? processingTo, ICustomerBuilder client, SessionContext context)
		{
			// The old values must be read before the assignments below, otherwise the event would
			// receive the new dates instead of the previous ones.
			DateTime? oldProcessingFrom = client.ProcessingDateFrom;
			DateTime? oldProcessingTo = client.ProcessingDateTo;

			client.ProcessingDateFrom = processingFrom;
			client.ProcessingDateTo = processingTo;

			context.UserEvents.Add(ServiceFactory.Instance.FrontEvents.CreateProcessingDatesChanged(client, oldProcessingFrom, oldProcessingTo));
		}

		string IEditActionBase.Description => GetType().Name;

		/// <summary>
		/// Yields no ids, so this action asks for no entity locks.
		/// </summary>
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
				throw new ArgumentNullException(nameof(ChangeClientPersonalDataProcessingDates) + "." + nameof(Client));
			}
		}

		void IEditActionBase.WriteChanges(SessionContext context, IDictionary<int, object> createdEntities, IDictionary<int, IActionResult> actionNumbersToCreatedApiEntities, int i)
		{
			DateTime? processingFrom = ProcessingFrom;
			DateTime? processingTo = ProcessingTo;
			ICustomerBuilder client = EditSessionWriter.GetClient(createdEntities, context.CachedEntities, Client);

			Apply(processingFrom, processingTo, client, context);
			context.CachedEntities.AddChangedClient(client);
		}

		/// <summary>
		/// Only stubs for clients new to the session are validated; references to existing clients
		/// pass without a check.
		/// </summary>
		void IEditActionBase.CheckEntityStubs(int sessionNumber, int actionIndex)
		{
			if (Client is INewEntityStub)
			{
				EditSessionWriter.CheckNewEntityStub((NewEntityStub)Client, sessionNumber, actionIndex);
			}
		}

		public override string ToString()
		{
			return $"{GetType().Name}: {nameof(ProcessingFrom)}=\"{ProcessingFrom}\", {nameof(ProcessingTo)}=\"{ProcessingTo}\", {nameof(Client)}=\"{(Client as IEntity)?.Id.ToString() ?? Client?.ToString() ?? "null"}\"";
		}
	}
}
