/*
 * Builds an edit action that turns a client's subscription to loyalty-programme notifications on
 * or off in an edit session. PreCheckArguments requires a client. WriteChanges resolves the client
 * builder, then Apply writes the flag and queues a notification-changed user event. The client is
 * then marked as changed in the session cache.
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
    ///     Изменяет информацию о подписке клиента на уведомления от ресторана.
    /// </summary>
    [Serializable]
    internal sealed class ChangeClientReceivesLoyaltySystemNotifications : IEditActionBase
    {
        /// <summary>
        /// The flag is written first so the event below is built from the updated client.
        /// </summary>
        private static void Apply(bool receivesLoyaltySystemNotifications, ICustomerBuilder client, SessionContext context)
        {
            client.ReceivesLoyaltySystemNotifications = receivesLoyaltySystemNotifications;
            // An event is added on every call, even when the flag already had this value.
            context.UserEvents.Add(ServiceFactory.Instance.FrontEvents.CreateLoyaltySystemNotificationChanged(client));
        }

        /// <summary>
        ///     Подписан ли клиент на уведомления от ресторана, связанные с бонусной программой в системе IxteMex.
        /// </summary>
        public bool ReceivesLoyaltySystemNotifications { get; set; }

        /// <summary>
        ///     Клиент, для которого нужно изменить информацию о подписке на уведомления.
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
        /// Only the client reference is validated; the flag has no invalid value.
        /// </summary>
        void IEditActionBase.PreCheckArguments(SessionContext context)
        {
            if (Client == null)
            {
                throw new ArgumentNullException(nameof(ChangeClientReceivesLoyaltySystemNotifications) + "." + nameof(Client));
            }
        }

        void IEditActionBase.WriteChanges(SessionContext context, IDictionary<int, object> createdEntities, IDictionary<int, IActionResult> actionNumbersToCreatedApiEntities, int i)
        {
            var receivesLoyaltySystemNotifications = ReceivesLoyaltySystemNotifications;
            // The client is looked up among entities created earlier in this session and in the
            // context's cached entities.
            var client = EditSessionWriter.GetClient(createdEntities, context.CachedEntities, Client);
            Apply(receivesLoyaltySystemNotifications, client, context);
            // Registered after Apply, so the changed flag is included with the client.
            context.CachedEntities.AddChangedClient(client);
        }

        /// <summary>
        /// Existing clients pass without checks; only stubs for clients created in this session are
        /// verified.
        /// </summary>
        void IEditActionBase.CheckEntityStubs(int sessionNumber, int actionIndex)
        {
            if (Client is INewEntityStub)
                EditSessionWriter.CheckNewEntityStub((NewEntityStub)Client, sessionNumber, actionIndex);
        }

        public override string ToString()
        {
            // The flag prints as True or False, and the client as its Id, its ToString, or "null".
            return string.Format("{0}: ReceivesLoyaltySystemNotifications=\"{1}\", Client=\"{2}\"", GetType().Name, ReceivesLoyaltySystemNotifications, ((Client as IEntity)?.Id.ToString()) ?? Client?.ToString() ?? "null");
        }
    }
}
