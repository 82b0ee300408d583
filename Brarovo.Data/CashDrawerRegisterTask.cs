using System;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
	/// <summary>
	/// Base class for cash drawer tasks
	/// </summary>
	[DataClass("CashDrawerRegisterTask")]
	public class CashDrawerRegisterTask : AgentTask
	{
		/// <summary>
		/// Constructor to be used by RPC code ONLY!
		/// </summary>
		protected CashDrawerRegisterTask()
		{
			// do nothing
		}

		/// <summary>
		/// Constructor
		/// </summary>
		public CashDrawerRegisterTask(
			bool success,
			Guid? id,
			Guid? deviceId) : base(success, id, deviceId)
		{
		}
	}
}
