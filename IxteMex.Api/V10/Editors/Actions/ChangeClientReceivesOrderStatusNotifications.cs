/*
 * Builds an edit action that switches a client's notifications about their own orders on or off.
 * PreCheckArguments demands a client. WriteChanges resolves the client builder and runs Apply,
 * which stores the flag and queues an order-status-notification user event. Afterwards the client
 * is added to the session's changed clients.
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
    ///     Изменяет информацию о подписке клиента на уведомления от ресторана, которые связанны с его заказом.
    /// </summary>
    [Serializable]
    internal sealed class ChangeClientReceivesOrderStatusNotifications : IEditActionBase
    {
        /// <summary>
        /// Writes the flag before building the event, so the event sees the new value.
        /// </summary>
        private static void Apply(bool receivesOrderStatusNotifications, ICustomerBuilder client, SessionContext context)
        {
            client.ReceivesOrderStatusNotifications = receivesOrderStatusNotifications;
            // The event is queued unconditionally, whether or not the flag actually changed.
            context.UserEvents.Add(ServiceFactory.Instance.FrontEvents.CreateOrderStatusNotificationChanged(client));
        }

        /// <summary>
        ///     Подписан ли клиент на уведомления от ресторана, которые связанны с его заказом.
        /// </summary>
        public bool ReceivesOrderStatusNotifications { get; set; }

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
        /// The flag needs no validation, so only a missing client is rejected.
        /// </summary>
        void IEditActionBase.PreCheckArguments(SessionContext context)
        {
            if (Client == null)
            {
                throw new ArgumentNullException(nameof(ChangeClientReceivesOrderStatusNotifications) + "." + nameof(Client));
            }
        }

        void IEditActionBase.WriteChanges(SessionContext context, IDictionary<int, object> createdEntities, IDictionary<int, IActionResult> actionNumbersToCreatedApiEntities, int i)
        {
            var receivesOrderStatusNotifications = ReceivesOrderStatusNotifications;
            // The client comes from this session's newly created entities or from the context's
            // cached entities.
            var client = EditSessionWriter.GetClient(createdEntities, context.CachedEntities, Client);
            Apply(receivesOrderStatusNotifications, client, context);
            // The client is marked changed only after Apply has written the flag.
            context.CachedEntities.AddChangedClient(client);
        }

        /// <summary>
        /// Only clients created within this session go through the stub check.
        /// </summary>
        void IEditActionBase.CheckEntityStubs(int sessionNumber, int actionIndex)
        {
            if (Client is INewEntityStub)
                EditSessionWriter.CheckNewEntityStub((NewEntityStub)Client, sessionNumber, actionIndex);
        }

        public override string ToString()
        {
            // The Client part shows the entity Id when there is one and falls back to ToString or
            // "null".
            return string.Format("{0}: ReceivesOrderStatusNotifications=\"{1}\", Client=\"{2}\"", GetType().Name, ReceivesOrderStatusNotifications, ((Client as IEntity)?.Id.ToString()) ?? Client?.ToString() ?? "null");
        }
    }
}
