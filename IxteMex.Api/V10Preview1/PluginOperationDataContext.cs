/*
 * Lets a plugin read and write a custom data string attached to one long-running operation,
 * identified by the id given at creation. Storage goes through the long-running operations helper,
 * which is resolved from the DI container on every access.
 */
extern alias IxteMexApiV10Preview1;
using System;
using Brarovo.CashServer.Services.Data.LongRunningOperations;
using Brarovo.CashServer.Services.Extensions;
using IxteMexApiV10Preview1::IxteMex.Api.Devices;
using IxteMex.Api.Extensions;

namespace IxteMex.Api.V10Preview1 {
	using IxteMexApiV10Preview1::IxteMex.Api;
    internal sealed class PluginOperationDataContext : DisconnectableMarshalByRefObject, IOperationDataContext {
        static Brarovo.CashServer.Services.ILongRunningOperationsHelper LongRunningOperationsHelper => Brarovo.Framework.Common.DependencyInjection.DiHelper.Container.Resolve<Brarovo.CashServer.Services.ILongRunningOperationsHelper>();

        readonly Guid brarovoOperationId;

        [Obsolete("Не поддерживается в .NET")]
        public static PluginOperationDataContext CreateInObsoleteWay(Guid operationId) {
            return new PluginOperationDataContext(operationId);
        }

        PluginOperationDataContext(Guid operationId) {
            brarovoOperationId = operationId;
        }

        public string GetCustomData() {
            IFiscalDocumentCustomData data = LongRunningOperationsHelper.TryGetCustomData(brarovoOperationId);

            // Returns null when the operation has no custom data record yet.
            return data?.CustomData;
        }

        public void SetCustomData(string value) {
            // Creates the record on the first write, so a later GetCustomData sees the value once
            // Save has run.
            IFiscalDocumentCustomData data = LongRunningOperationsHelper.GetOrCreateCustomData(brarovoOperationId);
            data.CustomData = value;
            data.Save();
        }
    }
}
