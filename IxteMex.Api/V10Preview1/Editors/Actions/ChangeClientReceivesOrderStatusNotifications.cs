extern alias IxteMexApiV10Preview1;
using System;
using System.Collections.Generic;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.EntityBuilders.Common;
using Brarovo.Data;
using Stubs = IxteMexApiV10Preview1::IxteMex.Api.Editors.Stubs;

namespace IxteMex.Api.V10Preview1.Editors.Actions
{
	using IxteMexApiV10Preview1::IxteMex.Api;
    /// <summary>
    /// Edit action that sets whether the client receives order-status notifications, and records a
    /// user event.
    /// </summary>
    [Serializable]
    internal sealed class ChangeClientReceivesOrderStatusNotifications : IEditActionBase
    {
        /// <summary>
        /// A plain bool, so an omitted value becomes false and turns notifications off.
        /// </summary>
        public bool ReceivesOrderStatusNotifications { get; set; }

        public IxteMexApiV10Preview1::IxteMex.Api.Editors.Stubs.IClientStub Client { get; set; }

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
        /// Only the client is checked. Any bool value is accepted.
        /// </summary>
        void IEditActionBase.PreCheckArguments(SessionContext context)
        {
            if (Client == null)
            {
                throw new ArgumentNullException("ChangeClientReceivesOrderStatusNotifications.Client");
            }
        }

        void IEditActionBase.WriteChanges(SessionContext context, IDictionary<int, object> createdEntities, IDictionary<int, IActionResult> actionNumbersToCreatedApiEntities, int i)
        {
            var receivesOrderStatusNotifications = ReceivesOrderStatusNotifications;
            var client = EditSessionWriter.GetClient(createdEntities, context.CachedEntities, Client);
            Apply(receivesOrderStatusNotifications, client, context);
            // Registered as changed so the new flag is saved with the session.
            context.CachedEntities.AddChangedClient(client);
        }

        private static void Apply(bool receivesOrderStatusNotifications, ICustomerBuilder client, SessionContext context)
        {
            client.ReceivesOrderStatusNotifications = receivesOrderStatusNotifications;
            // The event is created after the assignment and so carries the new setting.
            context.UserEvents.Add(ServiceFactory.Instance.FrontEvents.CreateOrderStatusNotificationChanged(client));
        }

        void IEditActionBase.CheckEntityStubs(int sessionNumber, int actionIndex)
        {
            if (Client is Stubs.INewEntityStub)
            {
                EditSessionWriter.CheckNewEntityStub((Stubs.NewEntityStub) Client, sessionNumber, actionIndex);
            }
        }

        public override string ToString()
        {
            // Client is logged by Id when available, else by its own text.
            return $"{GetType().Name}: ReceivesOrderStatusNotifications=\"{ReceivesOrderStatusNotifications}\", Client=\"{(Client as IxteMexApiV10Preview1::IxteMex.Api.Data.Common.IEntity)?.Id.ToString() ?? Client?.ToString() ?? "null"}\"";
        }
    }
}
