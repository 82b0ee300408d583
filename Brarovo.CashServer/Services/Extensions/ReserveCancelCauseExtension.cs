using System;

using Brarovo.CashServer.Services.Data;

namespace Brarovo.CashServer.Services.Extensions
{
	/// <summary>
	/// Расширение для причины отмены резерва.
	/// </summary>
	public static class ReserveCancelCauseExtension
	{
		/// <summary>
		/// Преобразует причину отмены резерва <see cref="Brarovo.Data.ReserveCancelCause"/> в <see cref="Data.ReserveCancelCause"/>.
		/// </summary>
		/// <param name="cancelCause"><see cref="Brarovo.Data.ReserveCancelCause"/>.</param>

		public static ReserveCancelCause ToModelCancelCause(this Brarovo.Data.ReserveCancelCause cancelCause)
		{
			// Each value maps to the value with the same name. Any value not listed throws, so a
			// new cause has to be added to both methods.
			switch(cancelCause) {
				case Brarovo.Data.ReserveCancelCause.Left:
					return ReserveCancelCause.Left;
				case Brarovo.Data.ReserveCancelCause.NotArrived:
					return ReserveCancelCause.NotArrived;
				case Brarovo.Data.ReserveCancelCause.Refused:
					return ReserveCancelCause.Refused;
				case Brarovo.Data.ReserveCancelCause.Other:
					return ReserveCancelCause.Other;
				default:
					throw new ArgumentOutOfRangeException(nameof(cancelCause), cancelCause, null);
			}
		}

		/// <summary>
		/// Преобразует причину отмены резерва <see cref="Data.ReserveCancelCause"/> в <see cref="Brarovo.Data.ReserveCancelCause"/>.
		/// </summary>
		/// <param name="cancelCause"><see cref="Data.ReserveCancelCause"/>.</param>
		public static Brarovo.Data.ReserveCancelCause ToServerCancelCause(this Data.ReserveCancelCause cancelCause) {
			// This must stay the exact inverse of ToModelCancelCause so that a round trip keeps
			// the value.
			switch(cancelCause) {
				case ReserveCancelCause.Left:
					return Brarovo.Data.ReserveCancelCause.Left;
				case ReserveCancelCause.NotArrived:
					return Brarovo.Data.ReserveCancelCause.NotArrived;
				case ReserveCancelCause.Refused:
					return Brarovo.Data.ReserveCancelCause.Refused;
				case ReserveCancelCause.Other:
					return Brarovo.Data.ReserveCancelCause.Other;
				default:
					throw new ArgumentOutOfRangeException(nameof(cancelCause), cancelCause, null);
			}
		}
	}
}
