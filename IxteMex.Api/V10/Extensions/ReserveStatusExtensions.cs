/*
 * Converts reserve data between the cash server's types and the API's. Status converts one way
 * through a lookup table, while cancel causes convert both ways through switches. A status missing
 * from the table throws KeyNotFoundException, and an unknown cancel value throws
 * InvalidEnumArgumentException.
 */
using System.Collections.Generic;
using System.ComponentModel;
using IxteMex.Api.Data.Brd;

namespace IxteMex.Api.V10.Extensions
{
	// ReSharper disable once InconsistentNaming
	internal static class ReserveStatusExtensions
	{
		/// <summary>
		/// Server status 1 maps to API status 0, 2 maps to 1 and 4 maps to 2; server status 3 has
		/// no entry, so converting it throws.
		/// </summary>
		private static readonly Dictionary<Brarovo.CashServer.Services.Data.ReserveStatus, ReserveStatus> ServerOrderStatusToApiOrderStatus = new Dictionary<Brarovo.CashServer.Services.Data.ReserveStatus, ReserveStatus>
		{
			{ (Brarovo.CashServer.Services.Data.ReserveStatus)1, 0 },
			{ (Brarovo.CashServer.Services.Data.ReserveStatus)2, (ReserveStatus)1 },
			{ (Brarovo.CashServer.Services.Data.ReserveStatus)4, (ReserveStatus)2 },
		};

		public static ReserveStatus ToApiReserveStatus(this Brarovo.CashServer.Services.Data.ReserveStatus status)
		{
			return ServerOrderStatusToApiOrderStatus[status];
		}

		/// <summary>
		/// Every API reason maps to a cause other than None, so this direction never produces None.
		/// </summary>
		internal static Brarovo.CashServer.Services.Data.ReserveCancelCause ConvertCancelCause(this ReserveCancelReason reason)
		{
			switch (reason)
			{
				case ReserveCancelReason.CANCELED:
					return Brarovo.CashServer.Services.Data.ReserveCancelCause.Refused;
				case ReserveCancelReason.NO_SHOW:
					return Brarovo.CashServer.Services.Data.ReserveCancelCause.NotArrived;
				case ReserveCancelReason.OTHER:
					return Brarovo.CashServer.Services.Data.ReserveCancelCause.Other;
				default:
					throw new InvalidEnumArgumentException(nameof(reason), (int)reason, typeof(ReserveCancelReason));
			}
		}

		/// <summary>
		/// Reverses the other overload, so CANCELED, NO_SHOW and OTHER round-trip unchanged. None
		/// has no API counterpart and yields null, meaning no cancel reason.
		/// </summary>
		internal static ReserveCancelReason? ConvertCancelCause(this Brarovo.CashServer.Services.Data.ReserveCancelCause reason)
		{
			switch (reason)
			{
				case Brarovo.CashServer.Services.Data.ReserveCancelCause.Refused:
					return ReserveCancelReason.CANCELED;
				case Brarovo.CashServer.Services.Data.ReserveCancelCause.NotArrived:
					return ReserveCancelReason.NO_SHOW;
				case Brarovo.CashServer.Services.Data.ReserveCancelCause.Other:
					return ReserveCancelReason.OTHER;
				case Brarovo.CashServer.Services.Data.ReserveCancelCause.None:
					return null;
				default:
					throw new InvalidEnumArgumentException(nameof(reason), (int)reason, typeof(Brarovo.CashServer.Services.Data.ReserveCancelCause));
			}
		}
	}
}
