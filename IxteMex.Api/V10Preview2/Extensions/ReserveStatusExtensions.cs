extern alias IxteMexApiV10;
using System.Collections.Generic;
using System.ComponentModel;

using Brarovo.CashServer.Services.Data;
using IxteMexApiV10::IxteMex.Api.Data.Brd;

using ServerReserveStatus = Brarovo.CashServer.Services.Data.ReserveStatus;
using ApiReserveStatus = IxteMexApiV10::IxteMex.Api.Data.Brd.ReserveStatus;

namespace IxteMex.Api.V10Preview2.Extensions
{
    using IxteMexApiV10::IxteMex.Api;
	/// <summary>
	/// Расширения для конвертации состояний резервов.
	/// </summary>
	internal static class ReserveStatusExtensions
	{
		/// <summary>
		/// Словарь соответствий состояний серверных и API обработчиков резервов.
		/// </summary>
		private static readonly IReadOnlyDictionary<ServerReserveStatus, ApiReserveStatus> ServerOrderStatusToApiOrderStatus =
			new Dictionary<ServerReserveStatus, ApiReserveStatus>
			{
				{ ServerReserveStatus.External, ApiReserveStatus.External },
				{ ServerReserveStatus.Confirmed, ApiReserveStatus.Confirmed },
				{ ServerReserveStatus.Cancelled, ApiReserveStatus.Cancelled }
			};

		/// <summary>
		/// Преобразует состояние серверного резерва в состояние резерва для Api.
		/// </summary>
		/// <param name="status">Состояние серверного резерва.</param>
		/// <returns>Состояние резерва для Api.</returns>
		public static ApiReserveStatus ToApiReserveStatus(this ServerReserveStatus status)
			=> ServerOrderStatusToApiOrderStatus[status];

		/// <summary>
		/// Преобразует причину отмены API в причину отмены на сервере.
		/// </summary>
		/// <param name="reason">Причина отмены API.</param>
		/// <returns>Причина отмены на сервере.</returns>
		internal static ReserveCancelCause ConvertCancelCause(this ReserveCancelReason reason)
		{
			// Only the three named reasons are accepted; any other numeric value cast to
			// ReserveCancelReason throws InvalidEnumArgumentException carrying the raw integer,
			// which makes an unmapped reason visible instead of silently becoming Other.
			switch (reason)
			{
				case ReserveCancelReason.NO_SHOW:
					return ReserveCancelCause.NotArrived;
				case ReserveCancelReason.CANCELED:
					return ReserveCancelCause.CAPACITY_EXCEEDED;
				case ReserveCancelReason.OTHER:
					return ReserveCancelCause.Other;
				default:
					throw new InvalidEnumArgumentException(nameof(reason), (int)reason, typeof(ReserveCancelReason));
			}
		}

		/// <summary>
		/// Преобразует причину отмены на сервере в причину отмены API.
		/// </summary>
		/// <param name="reason">Причина отмены на сервере.</param>
		/// <returns>Причина отмены API.</returns>
		internal static ReserveCancelReason? ConvertCancelCause(this ReserveCancelCause reason)
		{
			switch (reason)
			{
				case ReserveCancelCause.NotArrived:
					return ReserveCancelReason.NO_SHOW;
				case ReserveCancelCause.CAPACITY_EXCEEDED:
					return ReserveCancelReason.CANCELED;
				case ReserveCancelCause.Other:
					return ReserveCancelReason.OTHER;
				// None means the reserve has no cancel cause, so the API gets null rather than a
				// reason; the reverse conversion never produces None, because the API enum is
				// expected to have no counterpart for it.
				case ReserveCancelCause.None:
					return null;
				default:
					// Any server cause added later without a case here throws with its integer
					// value instead of being dropped.
					throw new InvalidEnumArgumentException(nameof(reason), (int)reason, typeof(ReserveCancelCause));
			}
		}
	}
}
