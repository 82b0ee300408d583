/*
 * Turns a client's loyalty-system notifications on or off as one step of an edit session.
 * PreCheckArguments and CheckEntityStubs validate the Client stub. WriteChanges turns the stub
 * into a customer builder, and Apply writes the flag and queues a loyalty-notification-changed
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
    internal sealed class ChangeClientReceivesLoyaltySystemNotifications: IEditActionBase
    {
		/// <summary>
		/// The value is a plain bool, so every run stores an explicit true or false and there is no
		/// cleared state; the event is built after the write and sees the new value.
		/// </summary>
		private static void Apply(bool receivesLoyaltySystemNotifications, ICustomerBuilder client, SessionContext context)
		{
			client.ReceivesLoyaltySystemNotifications = receivesLoyaltySystemNotifications;
			context.UserEvents.Add(ServiceFactory.Instance.FrontEvents.CreateLoyaltySystemNotificationChanged(client));
		}
		public bool ReceivesLoyaltySystemNotifications { get; set; }
        public IClientStub Client { get; set; }
        string IEditActionBase.Description
        {
            get { return GetType().Name; }
        }
        IEnumerable<Guid> IEditActionBase.GetLockableEntitiesIds()
        {
            yield break;
        }
        /// <summary>
        /// The sequence is empty, so this action adds no permission of its own to what the session
        /// requires.
        /// </summary>
        IEnumerable<Permission> IEditActionBase.GetRequiredPermissions()
        {
            return Enumerable.Empty<Permission>();
        }
        void IEditActionBase.PreCheckArguments(SessionContext context)
        {
            if (Client == null) throw new ArgumentNullException("ChangeClientReceivesLoyaltySystemNotifications.Client");
        }
		void IEditActionBase.WriteChanges(SessionContext context, IDictionary<int, object> createdEntities, IDictionary<int, IActionResult> actionNumbersToCreatedApiEntities, int i)
		{
			bool receivesLoyaltySystemNotifications = ReceivesLoyaltySystemNotifications;
			var client = EditSessionWriter.GetClient(createdEntities, context.CachedEntities, Client);
			Apply(receivesLoyaltySystemNotifications, client, context);
			context.CachedEntities.AddChangedClient(client);
		}
        void IEditActionBase.CheckEntityStubs(int sessionNumber, int actionIndex)
        {
            // Only a stub for a client created earlier in the session is checked, using this
            // action's session number and index; stubs for existing clients pass unchecked here.
            if (Client is INewEntityStub)
                EditSessionWriter.CheckNewEntityStub((NewEntityStub) Client, sessionNumber, actionIndex);
        }
        public override string ToString()
        {
			return string.Format("{0}: ReceivesLoyaltySystemNotifications=\"{1}\", Client=\"{2}\"", GetType().Name, ReceivesLoyaltySystemNotifications, (Client as IEntity)?.Id.ToString() ?? ((object) Client)?.ToString() ?? "null");
        }
    }
//+:cnd:noEmit
}
