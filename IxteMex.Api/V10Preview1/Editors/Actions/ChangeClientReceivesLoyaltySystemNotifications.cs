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
    /// Edit action that sets whether the client receives loyalty-system notifications, and records
    /// a user event.
    /// </summary>
    [Serializable]
    internal sealed class ChangeClientReceivesLoyaltySystemNotifications : IEditActionBase
    {
        /// <summary>
        /// A plain bool, so a missing value arrives as false and switches notifications off.
        /// </summary>
        public bool ReceivesLoyaltySystemNotifications { get; set; }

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
                throw new ArgumentNullException("ChangeClientReceivesLoyaltySystemNotifications.Client");
            }
        }

        void IEditActionBase.WriteChanges(SessionContext context, IDictionary<int, object> createdEntities, IDictionary<int, IActionResult> actionNumbersToCreatedApiEntities, int i)
        {
            var receivesLoyaltySystemNotifications = ReceivesLoyaltySystemNotifications;
            var client = EditSessionWriter.GetClient(createdEntities, context.CachedEntities, Client);
            Apply(receivesLoyaltySystemNotifications, client, context);
            // Registered as changed so the new flag is saved with the session.
            context.CachedEntities.AddChangedClient(client);
        }

        private static void Apply(bool receivesLoyaltySystemNotifications, ICustomerBuilder client, SessionContext context)
        {
            client.ReceivesLoyaltySystemNotifications = receivesLoyaltySystemNotifications;
            // The event is created after the flag is set, so it reflects the new value.
            context.UserEvents.Add(ServiceFactory.Instance.FrontEvents.CreateLoyaltySystemNotificationChanged(client));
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
            return $"{GetType().Name}: ReceivesLoyaltySystemNotifications=\"{ReceivesLoyaltySystemNotifications}\", Client=\"{(Client as IxteMexApiV10Preview1::IxteMex.Api.Data.Common.IEntity)?.Id.ToString() ?? Client?.ToString() ?? "null"}\"";
        }
    }
}
