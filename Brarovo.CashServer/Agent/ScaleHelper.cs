/*
 * Extension methods that weigh on a scale, clear its PLU table and send it a PLU list, turning
 * each failure into a ScaleException. All three have the same shape: the null and null-driver
 * checks run outside the lock, then, under one static lock, either the Devices service handles an
 * external scale or an agent task handles the rest through ExecuteWithStartIfRequired. Error text
 * is built from the result's message and, when there are any, its details through
 * ScaleErrorFormat.
 */
using System;

using JetBrains.Annotations;

using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.FrontAgentMessages;
using Brarovo.CashServer.Services.Exceptions;
using Brarovo.Data;
using Brarovo.Framework.Common;
using IxteMex.Localization.Resources;
using SendPluTask = Brarovo.Data.SendPluTask;
using GetWeightTask = Brarovo.Data.GetWeightTask;
using ClearPluTask = Brarovo.Data.ClearPluTask;

namespace Brarovo.CashServer.Agent
{
	/// <summary>
	/// <see cref="IScaleDevice"/> helper class.
	/// </summary>
	internal static class ScaleHelper
	{
		/// <summary>
		/// Object to synchronize re-entering in ScaleHelper methods (<see cref="MeasureWeight"/>, <see cref="ClearPlu"/>, <see cref="SendPlu"/>).
		/// </summary>
		private static readonly object ReenterSyncObject = new object();


		/// <summary>
		/// Measures the weight from the scale.
		/// </summary>
		/// <param name="scale">Scale device.</param>
		/// <returns>Measured weight.</returns>
		/// <exception cref="ArgumentNullException"><paramref name="scale"/> is <c>null</c>.</exception>
		/// <exception cref="ScaleException">Cannot get weight from the scale.</exception>
		public static decimal MeasureWeight([NotNull] this IScaleDevice scale)
		{
			if (scale == null)
				throw new ArgumentNullException(nameof(scale));
			
			// A null-driver scale is rejected before the lock is taken, so it never waits behind
			// other scale calls.
			if (scale.IsNullDriver)
				throw new ScaleException(
					string.Format(CommonLocalResources.ScaleErrorFormat,
						CommonLocalResources.NullDriverDeviceNeedSetupTitle,
						CommonLocalResources.NullDriverDeviceNeedSetupMessage));

			// The lock is static and shared by all three methods and all scales, so weighing on
			// one scale waits for a PLU upload on another.
			lock (ReenterSyncObject)
			{
				if (scale.IsExternal)
				{
					var scaleResult = ServiceFactory.Instance.Devices.MeasureWeight(scale.Id);
					// Only a ScaleWeightResult counts as success. A missing weight becomes 0
					// through GetValueOrDefault before WeightRound is applied.
					if (scaleResult is ScaleWeightResult scaleWeightResult)
						return scaleWeightResult.Weight.GetValueOrDefault().WeightRound();

					throw new ScaleException(
						string.Format(CommonLocalResources.ScaleErrorFormat, scaleResult.Message, scaleResult.Message));
				}

				// The agent call is wrapped in a delegate and handed to
				// ExecuteWithStartIfRequired, whose return value is checked below. A new
				// GetWeightTask with a fresh Guid is built on each call.
				var result = scale.ExecuteWithStartIfRequired(() =>
					ServiceFactory.Instance.Agent.ExecuteTask(new GetWeightTask(true, Guid.NewGuid(), scale.Id)));

				if (result is ScaleWeightResult weightResult)
					return weightResult.Weight.GetValueOrDefault().WeightRound();

				// The message is chosen as follows: an AgentErrorResult with empty details gives
				// its Message alone, and one with details puts both through ScaleErrorFormat. Any
				// other result type gives "Invalid result type".
				var errorResult = result as AgentErrorResult;
				throw new ScaleException(errorResult != null
					? errorResult.Details.IsNullOrEmpty()
						? errorResult.Message
						: string.Format(CommonLocalResources.ScaleErrorFormat, errorResult.Message, errorResult.Details)
					: "Invalid result type"); // unable to get WeightResult from ExecuteTask
			}
		}

		/// <summary>
		/// Clears the scale PLU table.
		/// </summary>
		/// <param name="scale">Scale device.</param>
		/// <exception cref="ArgumentNullException"><paramref name="scale"/> is <c>null</c>.</exception>
		/// <exception cref="ScaleException">Cannot clear PLU table.</exception>
		public static void ClearPlu([NotNull] this IScaleDevice scale)
		{
			if (scale == null)
				throw new ArgumentNullException(nameof(scale));
			
			if (scale.IsNullDriver)
				throw new ScaleException(
					string.Format(CommonLocalResources.ScaleErrorFormat,
						CommonLocalResources.NullDriverDeviceNeedSetupTitle,
						CommonLocalResources.NullDriverDeviceNeedSetupMessage));

			lock (ReenterSyncObject)
			{
				if (scale.IsExternal)
				{
					var clearPluResult = ServiceFactory.Instance.Devices.ClearPlu(scale.Id);

					if (!clearPluResult.Success)
					{
						// The Message fills both format slots, and the second slot falls back to
						// an empty string when it is null.
						throw new ScaleException(string.Format(CommonLocalResources.ScaleErrorFormat,
							clearPluResult.Message, clearPluResult.Message ?? string.Empty));
					}
				}
				else
				{
					var result = scale.ExecuteWithStartIfRequired(() =>
						ServiceFactory.Instance.Agent.ExecuteTask(new ClearPluTask(true, Guid.NewGuid(), scale.Id)));
					// Only an AgentErrorResult fails here. Any other result, or null, ends the
					// call without an error.
					if (result is AgentErrorResult errorResult)
					{
						throw new ScaleException(errorResult.Details.IsNullOrEmpty()
							? errorResult.Message
							: string.Format(CommonLocalResources.ScaleErrorFormat, errorResult.Message, errorResult.Details));
					}
				}
			}
		}

		/// <summary>
		/// Sends the Plu list.
		/// </summary>
		/// <param name="scale">Scale device.</param>
		/// <param name="task">Send task.</param>
		/// <exception cref="ArgumentNullException"><paramref name="scale"/> is <c>null</c>.</exception>
		/// <exception cref="ArgumentNullException"><paramref name="task"/> is <c>null</c>.</exception>
		/// <exception cref="ScaleException">Cannot send Plu list.</exception>
		public static void SendPlu([NotNull] this IScaleDevice scale, [NotNull] SendPluTask task)
		{
			if (scale == null)
				throw new ArgumentNullException(nameof(scale));
			if (task == null)
				throw new ArgumentNullException(nameof(task));

			if (scale.IsNullDriver)
				throw new ScaleException(
					string.Format(CommonLocalResources.ScaleErrorFormat,
						CommonLocalResources.NullDriverDeviceNeedSetupTitle,
						CommonLocalResources.NullDriverDeviceNeedSetupMessage));

			lock (ReenterSyncObject)
			{
				if (scale.IsExternal)
				{
					var sendPluResult = ServiceFactory.Instance.Devices.SendPlu(scale.Id, task);
					if (!sendPluResult.Success)
					{
						throw new ScaleException(string.Format(CommonLocalResources.ScaleErrorFormat,
							sendPluResult.Message, sendPluResult.Message ?? string.Empty));
					}
				}
				else
				{
					// Unlike the other two methods, this sends the caller's task as it is rather
					// than building a new task with a fresh Guid.
					var result = scale.ExecuteWithStartIfRequired(() =>
						ServiceFactory.Instance.Agent.ExecuteTask(task));
					if (result is AgentErrorResult errorResult)
					{
						throw new ScaleException(errorResult.Details.IsNullOrEmpty()
							? errorResult.Message
							: string.Format(CommonLocalResources.ScaleErrorFormat, errorResult.Message, errorResult.Details));
					}
				}
			}
		}
	}
}
