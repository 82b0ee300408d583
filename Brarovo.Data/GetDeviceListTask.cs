/*
 * Adds no fields to AgentConfigTask; the public constructor forwards success, id and deviceId
 * unchanged.
 */
using System;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
	[DataClass("GetDeviceListTask")]
	public class GetDeviceListTask : AgentConfigTask
	{
		protected GetDeviceListTask()
		{
		}

		public GetDeviceListTask(bool success, Guid? id, Guid? deviceId)
			: base(success, id, deviceId)
		{
		}
	}
}
