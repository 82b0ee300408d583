/*
 * Exposes a plugin scale to the server. Each operation runs through DeviceWrapper's SafeExecute,
 * so it holds the device lock and reports a not-started device as the wrapper exception. Results
 * are converted back with this wrapper's device id. Settings search and configuration are refused.
 */
extern alias IxteMexApiV10Preview1;
using System;
using Brarovo.Data;
using IxteMexApiV10Preview1::IxteMex.Api.Devices;
using IxteMex.Api.Ipc;
using IxteMex.Api.V10Preview1.Extensions;
using Brarovo.CashServer.Services.Data.Device;
using AgentTasksExtensions = IxteMex.Api.V10Preview1.Extensions.AgentTasksExtensions;

namespace IxteMex.Api.V10Preview1.Device {
	using IxteMexApiV10Preview1::IxteMex.Api;
	internal sealed partial class ScaleWrapper : DeviceWrapper, IxteMex.Api.Devices.IScaleWrapper
	{
		private readonly IScale scale;

		public ScaleWrapper(IScale scale, Guid deviceId, string factoryCode) : base(scale, deviceId, factoryCode)
		{
			if (scale == null) throw new ArgumentNullException("scale");
			this.scale = scale;
		}

		public ScaleWeightResult MeasureWeight()
		{
			// The method group is called inside SafeExecute, and only the result is converted
			// outside the lock.
			return SafeExecute(scale.MeasureWeight).ConvertToBrarovo(DeviceId);
		}

		public bool ClearPlu()
		{
			// The plugin's result is reduced to its Success flag, and any other detail is dropped.
			return SafeExecute(scale.ClearPlu).Success;
		}

		public SendPluResult SendPlu(SendPluTask task)
		{
			if (task == null) throw new ArgumentNullException("task");
			// The task is converted inside the lambda, so the conversion also runs under the lock.
			return SafeExecute(() => scale.SendPlu(task.ConvertToApi())).ConvertToBrarovo(DeviceId);
		}

		/// <summary>
		/// A plug-in scale has no settings search in this API (only the cash register is an
		/// autosearch device), so both settings operations are refused as V10's are.
		/// </summary>
		public override AgentPostResult SearchSettings(AgentTask task)
		{
			// Throws on every call, so callers must not route scales to settings search.
			throw new NotSupportedException("Interface IAutosearchDevice not supported");
		}

		public override AgentPostResult ConfigureSettings(AgentTask task)
		{
			// Throws on every call, like SearchSettings.
			throw new NotSupportedException("Interface IAutosearchDevice not supported");
		}
	}
}
