/*
 * Builds an edit action that enables or disables a client's notifications that are not tied to
 * their orders. PreCheckArguments checks that a client is given. WriteChanges resolves the client
 * builder and calls Apply, which sets the flag and queues a promotional-notification user event.
 * The client is then recorded as changed in the session cache.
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
    ///     Изменяет информацию о подписке клиента на уведомления от ресторана, не связанные с его заказом.
    /// </summary>
    [Serializable]
    internal sealed class ChangeClientReceivesPromotionalNotifications : IEditActionBase
    {
        /// <summary>
        /// The order matters here: the flag is assigned before the event is created from the
        /// client.
        /// </summary>
        private static void Apply(bool receivesPromotionalNotifications, ICustomerBuilder client, SessionContext context)
        {
            client.ReceivesPromotionalNotifications = receivesPromotionalNotifications;
            // One event is added per call, including calls that leave the flag unchanged.
            context.UserEvents.Add(ServiceFactory.Instance.FrontEvents.CreatePromotionalNotificationChanged(client));
        }

        /// <summary>
        ///     Подписан ли клиент на уведомления от ресторана, которые не связанны с его заказом.
        /// </summary>
        public bool ReceivesPromotionalNotifications { get; set; }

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
        /// Any flag value is valid; the only rejection is a null client.
        /// </summary>
        void IEditActionBase.PreCheckArguments(SessionContext context)
        {
            if (Client == null)
            {
                throw new ArgumentNullException(nameof(ChangeClientReceivesPromotionalNotifications) + "." + nameof(Client));
            }
        }

        void IEditActionBase.WriteChanges(SessionContext context, IDictionary<int, object> createdEntities, IDictionary<int, IActionResult> actionNumbersToCreatedApiEntities, int i)
        {
            var receivesPromotionalNotifications = ReceivesPromotionalNotifications;
            // Looks the client up among entities created earlier in this session, then in the
            // context's cache.
            var client = EditSessionWriter.GetClient(createdEntities, context.CachedEntities, Client);
            Apply(receivesPromotionalNotifications, client, context);
            // Adds the client to the changed set after the new flag is in place.
            context.CachedEntities.AddChangedClient(client);
        }

        /// <summary>
        /// Only stubs for clients that are new in this session are checked against the session
        /// number and action index.
        /// </summary>
        void IEditActionBase.CheckEntityStubs(int sessionNumber, int actionIndex)
        {
            if (Client is INewEntityStub)
                EditSessionWriter.CheckNewEntityStub((NewEntityStub)Client, sessionNumber, actionIndex);
        }

        public override string ToString()
        {
            // The flag prints as True or False; the Client value falls back from Id to ToString to
            // "null".
            return string.Format("{0}: ReceivesPromotionalNotifications=\"{1}\", Client=\"{2}\"", GetType().Name, ReceivesPromotionalNotifications, ((Client as IEntity)?.Id.ToString()) ?? Client?.ToString() ?? "null");
        }
    }
}
