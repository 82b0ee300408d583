/*
 * Binds a plugin operation to a server long-running operation id and reads or writes a custom data
 * string stored against that id. The helper that stores the data is resolved from the DI container
 * on each access.
 */
extern alias IxteMexApiV9;
using System;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Framework.Common.DependencyInjection;
using IxteMexApiV9::IxteMex.Api.Devices;
using IxteMex.Api.Extensions;

namespace IxteMex.Api.V9
{
	/// <inheritdoc cref="IOperationDataContext"/>
	internal sealed partial class PluginOperationDataContext : DisconnectableMarshalByRefObject, IOperationDataContext
	{
		/// <summary>
		/// A new Resolve call happens on every use, so the container's registration decides which
		/// helper instance is returned.
		/// </summary>
		private static ILongRunningOperationsHelper LongRunningOperationsHelper => DiHelper.Container.Resolve<ILongRunningOperationsHelper>();

		[Obsolete("Не поддерживается в .NET")]
		public static PluginOperationDataContext CreateInObsoleteWay(System.Guid operationId)
		{
			return new PluginOperationDataContext(operationId);
		}

		private PluginOperationDataContext(System.Guid operationId)
		{
			this.brarovoOperationId = operationId;
		}

		// server operation data scope id
		readonly Guid brarovoOperationId;

		#region IOperationDataContext

		/// <inheritdoc cref="IOperationDataContext.GetCustomData"/>
		public string GetCustomData()
		{
			var customDataEntity = LongRunningOperationsHelper.TryGetCustomData(this.brarovoOperationId);
			// This returns null when no custom data entity exists for the operation.
			return customDataEntity?.CustomData;
		}

		/// <inheritdoc cref="IOperationDataContext.SetCustomData"/>
		public void SetCustomData(string value)
		{
			// The entity is created if it is absent. Save then persists the value at once, so a
			// later GetCustomData call on the same operation id sees it.
			var customDataEntity = LongRunningOperationsHelper.GetOrCreateCustomData(this.brarovoOperationId);
			customDataEntity.CustomData = value;
			customDataEntity.Save();
		}

		#endregion
	}
}
