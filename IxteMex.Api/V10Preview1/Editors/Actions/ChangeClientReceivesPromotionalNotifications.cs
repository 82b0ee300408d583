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
    /// Edit action that sets whether the client receives promotional notifications, and records a
    /// user event.
    /// </summary>
    [Serializable]
    internal sealed class ChangeClientReceivesPromotionalNotifications : IEditActionBase
    {
        /// <summary>
        /// A plain bool, so an omitted value becomes false and disables promotional notifications.
        /// </summary>
        public bool ReceivesPromotionalNotifications { get; set; }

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
                throw new ArgumentNullException("ChangeClientReceivesPromotionalNotifications.Client");
            }
        }

        void IEditActionBase.WriteChanges(SessionContext context, IDictionary<int, object> createdEntities, IDictionary<int, IActionResult> actionNumbersToCreatedApiEntities, int i)
        {
            var receivesPromotionalNotifications = ReceivesPromotionalNotifications;
            var client = EditSessionWriter.GetClient(createdEntities, context.CachedEntities, Client);
            Apply(receivesPromotionalNotifications, client, context);
            // Registered as changed so the new flag is saved with the session.
            context.CachedEntities.AddChangedClient(client);
        }

        private static void Apply(bool receivesPromotionalNotifications, ICustomerBuilder client, SessionContext context)
        {
            client.ReceivesPromotionalNotifications = receivesPromotionalNotifications;
            // The event is built after the assignment and so reports the new setting.
            context.UserEvents.Add(ServiceFactory.Instance.FrontEvents.CreatePromotionalNotificationChanged(client));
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
            return $"{GetType().Name}: ReceivesPromotionalNotifications=\"{ReceivesPromotionalNotifications}\", Client=\"{(Client as IxteMexApiV10Preview1::IxteMex.Api.Data.Common.IEntity)?.Id.ToString() ?? Client?.ToString() ?? "null"}\"";
        }
    }
}
