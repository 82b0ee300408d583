/*
 * Binds a plug-in operation to a server long-running operation id and reads or writes that
 * operation's custom data string through the helper. Instances come only from CreateInObsoleteWay,
 * because the constructor is private.
 */
using System;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data.LongRunningOperations;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Framework.Common.DependencyInjection;
using IxteMex.Api.Extensions;

namespace IxteMex.Api.V10 {
	internal sealed class PluginOperationDataContext : DisconnectableMarshalByRefObject, Devices.IOperationDataContext {
		/// <summary>
		/// Resolved from the container on every access rather than cached.
		/// </summary>
		private static ILongRunningOperationsHelper LongRunningOperationsHelper =>
			DiHelper.Container.Resolve<ILongRunningOperationsHelper>();

		
		[Obsolete("Не поддерживается в .NET")]
		public static PluginOperationDataContext CreateInObsoleteWay(Guid operationId) {
			return new PluginOperationDataContext(operationId);
		}
		
		// server operation data scope id
		readonly Guid brarovoOperationId;
		
		PluginOperationDataContext(Guid operationId) {
			brarovoOperationId = operationId;
		}

		public string GetCustomData() {
			// When no data exists for the operation, null is returned instead of throwing.
			var soOperationData = LongRunningOperationsHelper.TryGetCustomData(brarovoOperationId);
			
			return soOperationData?.CustomData;
		}

		public void SetCustomData(string value) {
			// The first write creates the record, and Save persists the new value.
			var soOperationData = LongRunningOperationsHelper.GetOrCreateCustomData(brarovoOperationId);
			soOperationData.CustomData = value;
			
			soOperationData.Save();
		}
	}
}
