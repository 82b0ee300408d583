/*
 * Replaces both dates of a client's personal-data processing period as one step of an edit
 * session. PreCheckArguments and CheckEntityStubs validate the Client stub. WriteChanges turns the
 * stub into a customer builder, and Apply overwrites both dates and queues a
 * processing-dates-changed front event. The builder is then recorded as a changed client in the
 * session cache.
 */
extern alias IxteMexApiV8;
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.EntityBuilders.Common;
using Brarovo.Data;
using IxteMexApiV8::IxteMex.Api.Data.Common;
using IxteMexApiV8::IxteMex.Api.Editors.Stubs;

namespace IxteMex.Api.V8.Editors.Actions
{
//-:cnd:noEmit
    [Serializable]
    internal sealed class ChangeClientPersonalDataProcessingDates: IEditActionBase
    {
		/// <summary>
		/// The old dates are captured before the overwrite so the event carries both versions: if
		/// the client had From=A, To=null and the action sets From=B, To=C, the event gets A and
		/// null as old values while the builder already holds B and C. Both dates are replaced
		/// together, and a null input clears that date.
		/// </summary>
		private static void Apply(DateTime? processingFrom, DateTime? processingTo, ICustomerBuilder client, SessionContext context)
		{
			DateTime? oldProcessingFrom = client.ProcessingDateFrom;
			DateTime? oldProcessingTo = client.ProcessingDateTo;
			client.ProcessingDateFrom = processingFrom;
			client.ProcessingDateTo = processingTo;
			context.UserEvents.Add(ServiceFactory.Instance.FrontEvents.CreateProcessingDatesChanged(client, oldProcessingFrom, oldProcessingTo));
		}
		public DateTime? ProcessingFrom { get; set; }
        public DateTime? ProcessingTo { get; set; }
        public IClientStub Client { get; set; }
        string IEditActionBase.Description
        {
            get { return GetType().Name; }
        }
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
            if (Client == null) throw new ArgumentNullException("ChangeClientPersonalDataProcessingDates.Client");
        }
		void IEditActionBase.WriteChanges(SessionContext context, IDictionary<int, object> createdEntities, IDictionary<int, IActionResult> actionNumbersToCreatedApiEntities, int i)
		{
			DateTime? processingFrom = ProcessingFrom;
			DateTime? processingTo = ProcessingTo;
			// GetClient is given both the entities created earlier in the session and the cached
			// entities, so the stub may name a client that is new in this session or one that
			// already exists.
			var client = EditSessionWriter.GetClient(createdEntities, context.CachedEntities, Client);
			Apply(processingFrom, processingTo, client, context);
			context.CachedEntities.AddChangedClient(client);
		}
        void IEditActionBase.CheckEntityStubs(int sessionNumber, int actionIndex)
        {
            if (Client is INewEntityStub)
                EditSessionWriter.CheckNewEntityStub((NewEntityStub) Client, sessionNumber, actionIndex);
        }
        /// <summary>
        /// Null dates print as empty quotes, because string.Format renders null arguments as empty
        /// text.
        /// </summary>
        public override string ToString()
        {
			return string.Format("{0}: ProcessingFrom=\"{1}\", ProcessingTo=\"{2}\", Client=\"{3}\"", GetType().Name, ProcessingFrom, ProcessingTo, (Client as IEntity)?.Id.ToString() ?? ((object) Client)?.ToString() ?? "null");
        }
    }
//+:cnd:noEmit
}
