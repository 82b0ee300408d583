using System;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
	/// <summary>
	/// Base class for common cash drawer results
	/// </summary>
	[DataClass("CashDrawerResult")]
	public class CashDrawerResult : AgentOkDeviceResult
	{
		/// <summary>
		/// Constructor to be used by RPC code ONLY!
		/// </summary>
		protected CashDrawerResult()
		{
			// do nothing
		}

		/// <summary>
		/// Constructor
		/// </summary>
		public CashDrawerResult(Guid? agentId, long localTime,
			string name, Guid? taskId, bool success, string message, bool warnings,
			Guid? deviceId, bool health, bool isOpened)
			: base(agentId, localTime, name, taskId, success, message, warnings, deviceId)
		{
			// Health and the open state come from the same check, so a caller should read IsOpened
			// only when Health is true.
			this.health = health;
			this.isOpened = isOpened;
		}

		private bool health;
		/// <summary>
		/// Is health
		/// </summary>
		public bool Health
		{
			get { return health; }
			set { health = value; }
		}

		private bool isOpened;
		/// <summary>
		/// Is opened
		/// </summary>
		public bool IsOpened
		{
			get { return isOpened; }
			set { isOpened = value; }
		}
	}
}
