/*
 * No data of its own; the constructor hands success, id and deviceId to AgentConfigTask as given.
 */
using System;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    [DataClass("GetFontsListTask")]
	public class GetFontsListTask : AgentConfigTask
	{
		protected GetFontsListTask()
		{
		}

		public GetFontsListTask(bool success, Guid? id, Guid? deviceId)
			: base(success, id, deviceId)
		{
		}
	}
}
