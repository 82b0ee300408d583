using System;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
	/// <summary>
	/// Cash drawer open result
	/// </summary>
	[DataClass("OpenDrawerResult")]
	public class OpenDrawerResult : AgentOkDeviceResult
	{
		/// <summary>
		/// Constructor to be used by RPC code ONLY!
		/// </summary>
		protected OpenDrawerResult()
		{
			// do nothing
		}

		/// <summary>
		/// Constructor
		/// </summary>
		public OpenDrawerResult(Guid? agentId, long localTime,
			string name, Guid? taskId, bool success, string message, bool warnings,
			Guid? deviceId, bool result)
			: base(agentId, localTime, name, taskId, success, message, warnings, deviceId)
		{
			// Result reports whether the drawer opened, separately from the task's Success flag.
			this.result = result;
		}

		private bool result;
		/// <summary>
		/// Cash drawer open result
		/// </summary>
		public bool Result
		{
			get { return result; }
			set { result = value; }
		}
	}
}
