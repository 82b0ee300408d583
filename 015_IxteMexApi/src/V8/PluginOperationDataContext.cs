/*
 * Stores and reads a plugin's custom string for one long-running operation, keyed by the operation
 * id given at creation. Each access resolves the operations helper from the dependency container.
 */
extern alias IxteMexApiV8;
using System;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data.LongRunningOperations;
using Brarovo.CashServer.Services.Extensions;
using IxteMexApiV8::IxteMex.Api.Devices;
using IxteMex.Api.Extensions;
using IxteMexApiV8::IxteMex.Api.Extensions;
using Brarovo.Framework.Common.DependencyInjection;

namespace IxteMex.Api.V8
{
    // ReSharper disable once InconsistentNaming
    internal sealed partial class PluginOperationDataContext : DisconnectableMarshalByRefObject, IOperationDataContext
    {
        [Obsolete("Не поддерживается в .NET")]
        public static PluginOperationDataContext CreateInObsoleteWay(Guid operationId)
        {
            return new PluginOperationDataContext(operationId);
        }

        /// <summary>
        /// The constructor is private, so instances come only from the factory method above.
        /// </summary>
        private PluginOperationDataContext(Guid operationId)
        {
            brarovoOperationId = operationId;
        }

        /// <summary>
        /// The helper is resolved again on every use rather than cached.
        /// </summary>
        private static ILongRunningOperationsHelper LongRunningOperationsHelper => DiHelper.Container.Resolve<ILongRunningOperationsHelper>();

        public string GetCustomData()
        {
            // Returns null when the operation has no stored custom data.
            var data = LongRunningOperationsHelper.TryGetCustomData(brarovoOperationId);
            return data?.CustomData;
        }

        public void SetCustomData(string value)
        {
            // Creates the record if it is missing, then assigns the value and saves it.
            var data = LongRunningOperationsHelper.GetOrCreateCustomData(brarovoOperationId);
            data.CustomData = value;
            data.Save();
        }
    }
}
