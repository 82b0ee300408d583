/*
 * Reads and writes a custom text value tied to one long-running operation id, using the operations
 * helper on every access; reads return null when nothing is stored, and writes create the record
 * if needed before saving it.
 */
extern alias IxteMexApiV8;
using System;

using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data.LongRunningOperations;
using Brarovo.CashServer.Services.Extensions;

using Brarovo.Framework.Common.DependencyInjection;

using IxteMexApiV8::IxteMex.Api.Devices;
using IxteMex.Api.Extensions;
using IxteMexApiV8::IxteMex.Api.Extensions;

namespace IxteMex.Api.V8
{
    internal sealed partial class PluginOperationDataContext : DisconnectableMarshalByRefObject, Brarovo.CashServer.Services.IOperationDataContext
    {
        /// <summary>
        /// Resolved from the container each time the property is read, not kept in a field.
        /// </summary>
        private static ILongRunningOperationsHelper LongRunningOperationsHelper => DiHelper.Container.Resolve<ILongRunningOperationsHelper>();

        [Obsolete("Не поддерживается в .NET")]
        public static PluginOperationDataContext CreateInObsoleteWay(System.Guid operationId) { return new PluginOperationDataContext(operationId); }

        private readonly Guid brarovoOperationId;

        private PluginOperationDataContext(Guid operationId)
        {
            this.brarovoOperationId = operationId;
        }

        public string GetCustomData()
        {
            var customData = LongRunningOperationsHelper.TryGetCustomData(this.brarovoOperationId);
            // Null when the helper finds no record for this operation.
            return customData?.CustomData;
        }

        public void SetCustomData(string value)
        {
            // Creating the record when missing lets a write succeed before any read.
            var customData = LongRunningOperationsHelper.GetOrCreateCustomData(this.brarovoOperationId);
            customData.CustomData = value;
            customData.Save();
        }
    }
}
