using System;
using Quarimex.Pos.Contracts.Exceptions;

namespace Brarovo.CashServer.Services.BraratroCard51
{
	/// <summary>
	/// Ошибки, случившиеся на этапе общения с сервером лояльности BraratroCard5.
	/// </summary>
	internal sealed class BraratroCard51CallerException : Exception {
		/// <summary>
		/// Set only through the constructor. It defaults to None when the caller gives no specific
		/// reason.
		/// </summary>
		public QuarimexFaultReason FaultReason { get; private set; }

		public BraratroCard51CallerException(string message, QuarimexFaultReason faultReason = QuarimexFaultReason.None)
			: base(message) {
			FaultReason = faultReason;
		}
	}
}
