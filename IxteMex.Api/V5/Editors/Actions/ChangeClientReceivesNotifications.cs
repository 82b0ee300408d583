/*
 * Sets whether a client receives order status notifications, as one action in an edit session.
 * PreCheckArguments rejects a missing client, CheckEntityStubs validates a stub for a client
 * created in the same session, and WriteChanges resolves the client, sets the flag and records the
 * client as changed. The action locks no entities and requires no permissions.
 */
extern alias IxteMexApiV5;
using IxteMexApiV5::IxteMex.Api.V5;
using IxteMexApiV5::IxteMex.Api.V5.Editors;
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services.EntityBuilders.Common;
using Brarovo.Data;
using IxteMexApiV5::IxteMex.Api.V5.Data.Common;
using IxteMex.Api.V5.Data.Orders;
using IxteMexApiV5::IxteMex.Api.V5.Data.Orders;
using IxteMexApiV5::IxteMex.Api.V5.Editors.Stubs;
using Brarovo.Framework.Services;

namespace IxteMex.Api.V5.Editors.Actions
{
    [Serializable]
    internal sealed class ChangeClientReceivesNotifications : IEditActionBase
    {
        private static void Apply(bool receivesNotifications, ICustomerBuilder client, SessionContext context)
        {
            client.ReceivesOrderStatusNotifications = receivesNotifications;
        }

        public bool ReceivesNotifications { get; set; }

        public IClientStub Client { get; set; }
        
        #region IEditActionBase Members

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
            if (Client == null)
                throw new ArgumentNullException("ChangeClientReceivesNotifications.Client");
        }
        
        void IEditActionBase.WriteChanges(SessionContext context, IDictionary<int, object> createdEntities, IDictionary<int, IActionResult> actionNumbersToCreatedApiEntities, int i)
        {

            var param0 = ReceivesNotifications;
            // The client is looked up among the entities created earlier in this session and in
            // the session cache, so the stub may refer to either.
            var param1 = EditSessionWriter.GetClient(createdEntities, context.CachedEntities, Client);

            Apply(param0, param1, context);
            // The client is recorded as changed only after the flag is set, so the cache holds the
            // new value.
            context.CachedEntities.AddChangedClient(param1);
        }

        void IEditActionBase.CheckEntityStubs(int sessionNumber, int actionIndex)
        {
            // Only stubs for clients created in this session are checked; stubs for existing
            // clients skip this step.
            if (Client is INewEntityStub)
                EditSessionWriter.CheckNewEntityStub((NewEntityStub)Client, sessionNumber, actionIndex);
        }

        #endregion
    }
}
