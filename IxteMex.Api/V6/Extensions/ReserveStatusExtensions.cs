extern alias IxteMexApiV6;
using System;
using System.Collections.Generic;
using Brarovo.CashServer.Services.Data;
using ReserveStatus = Brarovo.CashServer.Services.Data.ReserveStatus;
using ApiReserveStatus = IxteMexApiV6::IxteMex.Api.Data.Brd.ReserveStatus;
using ApiReserveCancelReason = IxteMexApiV6::IxteMex.Api.Data.Brd.ReserveCancelReason;

namespace IxteMex.Api.V6.Extensions
{
	/// <summary>
	/// The server's reserve status as V6's, as V7's converter does it (guests seated: Arrived, the
	/// closed reserve: Cancelled), and V6's cancel reason as the server's, as V4's EditSessionWriter
	/// converts the same reasons.
	/// </summary>
	internal static class ReserveStatusExtensions
	{
		private static readonly Dictionary<ReserveStatus, ApiReserveStatus> ServerToApiReserveStatus = new Dictionary<ReserveStatus, ApiReserveStatus>
		{
			{ ReserveStatus.New, ApiReserveStatus.New },
			{ ReserveStatus.Eating, ApiReserveStatus.Arrived },
			{ ReserveStatus.Closed, ApiReserveStatus.Cancelled },
		};

		/// <summary>
		/// Any other server status throws KeyNotFoundException.
		/// </summary>
		public static ApiReserveStatus ToApiReserveStatus(this ReserveStatus status)
		{
			return ServerToApiReserveStatus[status];
		}

		internal static ReserveCancelCause ConvertCancelCause(this ApiReserveCancelReason reason)
		{
			switch (reason)
			{
				case ApiReserveCancelReason.DidNotCome:
					return ReserveCancelCause.NotArrived;
				case ApiReserveCancelReason.NoTable:
					return ReserveCancelCause.NoSeatingAvailable;
				case ApiReserveCancelReason.Other:
					return ReserveCancelCause.Other;
				default:
					throw new ArgumentOutOfRangeException(nameof(reason));
			}
		}
	}
}
