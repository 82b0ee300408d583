/*
 * Gives access to the custom data string of one long-running operation, named by the Guid set at
 * construction. Each get or set looks the operation up again through LongRunningOperationsHelper,
 * and a set saves the operation right away.
 */
using System;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Extensions;
using IxteMex.Api.Devices;
using IxteMex.Api.Extensions;

namespace IxteMex.Api.V8Preview5
{

    internal sealed partial class PluginOperationDataContext : DisconnectableMarshalByRefObject, IOperationDataContext
    {
        [Obsolete("Не поддерживается в .NET")]
        public static PluginOperationDataContext CreateInObsoleteWay(Guid operationId)
        {
            return new PluginOperationDataContext(operationId);
        }

        private PluginOperationDataContext(Guid operationId)
        {
            brarovoOperationId = operationId;
        }

        public string GetCustomData()
        {
            return LongRunningOperationsHelper.Get(brarovoOperationId).CustomData;
        }

        public void SetCustomData(string value)
        {
            var operation = LongRunningOperationsHelper.Get(brarovoOperationId);
            // The operation's CustomData is changed and then saved as a front entity, so the new
            // value is stored at once.
            operation.CustomData = value;
            ((IFrontEntity)operation).Save();
        }
    }
}
