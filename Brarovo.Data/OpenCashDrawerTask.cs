using System;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
	/// <summary>
	/// Opens cash drawer
	/// </summary>
	[DataClass("OpenCashDrawerTask")]
	public class OpenCashDrawerTask : CashDrawerRegisterTask
	{
		/// <summary>
		/// Constructor to be used by RPC code ONLY!
		/// </summary>
		protected OpenCashDrawerTask()
		{
			// do nothing
		}

		/// <summary>
		/// Constructor
		/// </summary>
		public OpenCashDrawerTask(
			bool success,
			Guid? id,
			Guid? deviceId)
			: base(success, id, deviceId)
		{
		}
	}
}
