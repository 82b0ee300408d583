using System;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
	/// <summary>
	/// Checks cash drawer for opened state or execution failure
	/// </summary>
	[DataClass("CheckCashDrawerTask")]
	public class CheckCashDrawerTask : CashDrawerRegisterTask
	{
		/// <summary>
		/// Constructor to be used by RPC code ONLY!
		/// </summary>
		protected CheckCashDrawerTask()
		{
			// do nothing
		}

		/// <summary>
		/// Constructor
		/// </summary>
		public CheckCashDrawerTask(
			bool success,
			Guid? id,
			Guid? deviceId) : base(success, id, deviceId)
		{
		}
	}
}
