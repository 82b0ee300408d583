/*
 * Turns a client's promotional notifications on or off as one step of an edit session.
 * PreCheckArguments and CheckEntityStubs validate the Client stub. WriteChanges turns the stub
 * into a customer builder, and Apply writes the flag and queues a promotional-notification-changed
 * front event. The builder is then recorded as a changed client in the session cache.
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
    internal sealed class ChangeClientReceivesPromotionalNotifications: IEditActionBase
    {
		/// <summary>
		/// The flag is written first so the event built from the builder reflects the new setting.
		/// </summary>
		private static void Apply(bool receivesPromotionalNotifications, ICustomerBuilder client, SessionContext context)
		{
			client.ReceivesPromotionalNotifications = receivesPromotionalNotifications;
			context.UserEvents.Add(ServiceFactory.Instance.FrontEvents.CreatePromotionalNotificationChanged(client));
		}
		public bool ReceivesPromotionalNotifications { get; set; }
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
            // Only Client can be missing; the flag is a non-nullable bool and stays false when it
            // is never assigned.
            if (Client == null) throw new ArgumentNullException("ChangeClientReceivesPromotionalNotifications.Client");
        }
		void IEditActionBase.WriteChanges(SessionContext context, IDictionary<int, object> createdEntities, IDictionary<int, IActionResult> actionNumbersToCreatedApiEntities, int i)
		{
			bool receivesPromotionalNotifications = ReceivesPromotionalNotifications;
			// GetClient receives the entities created earlier in the session as well as the cache,
			// so a client created by an earlier action in the same session can be the target.
			var client = EditSessionWriter.GetClient(createdEntities, context.CachedEntities, Client);
			Apply(receivesPromotionalNotifications, client, context);
			context.CachedEntities.AddChangedClient(client);
		}
        void IEditActionBase.CheckEntityStubs(int sessionNumber, int actionIndex)
        {
            if (Client is INewEntityStub)
                EditSessionWriter.CheckNewEntityStub((NewEntityStub) Client, sessionNumber, actionIndex);
        }
        public override string ToString()
        {
			// A client that is an IEntity prints its Id, otherwise its own ToString, otherwise
			// "null".
			return string.Format("{0}: ReceivesPromotionalNotifications=\"{1}\", Client=\"{2}\"", GetType().Name, ReceivesPromotionalNotifications, (Client as IEntity)?.Id.ToString() ?? ((object) Client)?.ToString() ?? "null");
        }
    }
//+:cnd:noEmit
}
