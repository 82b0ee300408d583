/*
 * Turns a client's order-status notifications on or off as one step of an edit session.
 * PreCheckArguments and CheckEntityStubs validate the Client stub. WriteChanges turns the stub
 * into a customer builder, and Apply writes the flag and queues an
 * order-status-notification-changed front event. The builder is then recorded as a changed client
 * in the session cache.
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
    internal sealed class ChangeClientReceivesOrderStatusNotifications: IEditActionBase
    {
		/// <summary>
		/// The flag is set before the event is created, so CreateOrderStatusNotificationChanged
		/// sees the builder with the new value; the previous value is not captured.
		/// </summary>
		private static void Apply(bool receivesOrderStatusNotifications, ICustomerBuilder client, SessionContext context)
		{
			client.ReceivesOrderStatusNotifications = receivesOrderStatusNotifications;
			context.UserEvents.Add(ServiceFactory.Instance.FrontEvents.CreateOrderStatusNotificationChanged(client));
		}
		public bool ReceivesOrderStatusNotifications { get; set; }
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
            if (Client == null) throw new ArgumentNullException("ChangeClientReceivesOrderStatusNotifications.Client");
        }
		void IEditActionBase.WriteChanges(SessionContext context, IDictionary<int, object> createdEntities, IDictionary<int, IActionResult> actionNumbersToCreatedApiEntities, int i)
		{
			bool receivesOrderStatusNotifications = ReceivesOrderStatusNotifications;
			var client = EditSessionWriter.GetClient(createdEntities, context.CachedEntities, Client);
			Apply(receivesOrderStatusNotifications, client, context);
			// This runs after Apply, so the builder is registered with its new flag already set.
			context.CachedEntities.AddChangedClient(client);
		}
        void IEditActionBase.CheckEntityStubs(int sessionNumber, int actionIndex)
        {
            if (Client is INewEntityStub)
                EditSessionWriter.CheckNewEntityStub((NewEntityStub) Client, sessionNumber, actionIndex);
        }
        public override string ToString()
        {
			// The output reads like ReceivesOrderStatusNotifications="True", because a bool
			// formats as True or False; the client part falls back from Id to ToString to "null".
			return string.Format("{0}: ReceivesOrderStatusNotifications=\"{1}\", Client=\"{2}\"", GetType().Name, ReceivesOrderStatusNotifications, (Client as IEntity)?.Id.ToString() ?? ((object) Client)?.ToString() ?? "null");
        }
    }
//+:cnd:noEmit
}
