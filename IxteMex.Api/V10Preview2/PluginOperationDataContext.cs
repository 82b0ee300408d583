/*
 * Stores and reads a plugin's free-form string data for one long-running operation, keyed by the
 * operation id captured at construction. Both accessors go through the long-running operations
 * helper, which is resolved from the DI container on every access. Reading never creates data.
 * Writing creates the record if it is missing, then saves it.
 */
extern alias IxteMexApiV10;
using System;
using Brarovo.CashServer.Services.Data.LongRunningOperations;
using Brarovo.CashServer.Services.LongRunningOperations;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.CashServer.Services;
using Brarovo.Framework.Common.DependencyInjection;
using IxteMexApiV10::IxteMex.Api.Devices;
using Brarovo.Framework.Common;
using IxteMex.Api.Extensions;
using IOperationDataContext = Brarovo.CashServer.Services.IOperationDataContext;

namespace IxteMex.Api.V10Preview2 {
    using IxteMexApiV10::IxteMex.Api;
    internal sealed class PluginOperationDataContext : DisconnectableMarshalByRefObject, IOperationDataContext {
        private readonly Guid brarovoOperationId;

        /// <summary>
        /// Resolved on every access rather than cached, so each call uses whatever the container
        /// currently provides.
        /// </summary>
        private static ILongRunningOperationsHelper LongRunningOperationsHelper => 
            DiHelper.Container.Resolve<ILongRunningOperationsHelper>();

        [Obsolete("Не поддерживается в .NET")]
        public static PluginOperationDataContext CreateInObsoleteWay(Guid operationId) {
            return new PluginOperationDataContext(operationId);
        }

        private PluginOperationDataContext(Guid operationId) {
            brarovoOperationId = operationId;
        }

        public string GetCustomData() {
            // When no custom data exists for the operation, the wrapper is null and so is the
            // result.
            var wrapper = LongRunningOperationsHelper.TryGetCustomData(brarovoOperationId);
            return wrapper?.CustomData;
        }

        public void SetCustomData(string value) {
            // Get-or-create means the first write for an operation creates the record. Save is
            // needed to persist the change.
            IFiscalDocumentCustomData wrapper = LongRunningOperationsHelper.GetOrCreateCustomData(brarovoOperationId);
            wrapper.CustomData = value;
            wrapper.Save();
        }
    }
}
