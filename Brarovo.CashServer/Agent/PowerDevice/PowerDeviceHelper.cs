using System;

using JetBrains.Annotations;

using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Exceptions;
using Brarovo.Data;
using Brarovo.Framework.Common;
using SetChannelStateTask = Brarovo.Data.SetChannelStateTask;

namespace Brarovo.CashServer.Agent.PowerDevice
{
	/// <summary>
	/// <see cref="IPowerDevice"/> helper class.
	/// </summary>
	internal static class PowerDeviceHelper
	{
		/// <summary>
		/// Turns the power channel that feeds the table on or off through the agent.
		/// </summary>
		/// <exception cref="DeviceException">The agent did not switch the channel.</exception>
		public static void Switch([NotNull] IPowerDevice device, [NotNull] ITable table, bool on)
		{
			if (device == null)
				throw new ArgumentNullException(nameof(device));
			if (table == null)
				throw new ArgumentNullException(nameof(table));

			var channel = device.TableChannelMap[table];
			var result = device.ExecuteWithStartIfRequired(() =>
				ServiceFactory.Instance.Agent.ExecuteTask(new SetChannelStateTask(true, Guid.NewGuid(), device.Id, channel, on)));
			if (result.Success)
				return;

			var errorResult = result as AgentErrorResult;
			var message = errorResult == null || errorResult.Details.IsNullOrEmpty()
				? result.Message
				: errorResult.Message + ": " + errorResult.Details;
			throw new DeviceException(message.IsNullOrWhiteSpace() ? "Power channel " + channel + " was not switched" : message);
		}
	}
}
