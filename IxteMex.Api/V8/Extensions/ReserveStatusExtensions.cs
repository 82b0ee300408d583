extern alias IxteMexApiV8;
using Brarovo.CashServer.Services.Data;
using IxteMexApiV8::IxteMex.Api.Data.Brd;
using System.Collections.Generic;
using IxteMexApiV8::IxteMex.Api.Exceptions;

namespace IxteMex.Api.V8.Extensions
{
	/// <summary>
	/// Расширения для <see cref="Brarovo.CashServer.Services.Data.ReserveStatus"/> API.
	/// </summary>
	/// <exclude/>
	internal static class ReserveStatusExtensions
	{
		/// <summary>
		/// Only NEW, STARTED and CLOSED have entries; any other status value makes the lookup below
		/// throw KeyNotFoundException.
		/// </summary>
		private static readonly Dictionary<Brarovo.CashServer.Services.Data.ReserveStatus, IxteMexApiV8::IxteMex.Api.Data.Brd.ReserveStatus> ServerOrderStatusToApiOrderStatus = new Dictionary<Brarovo.CashServer.Services.Data.ReserveStatus, IxteMexApiV8::IxteMex.Api.Data.Brd.ReserveStatus>
		{
			{ Brarovo.CashServer.Services.Data.ReserveStatus.New, IxteMexApiV8::IxteMex.Api.Data.Brd.ReserveStatus.New },
			{ Brarovo.CashServer.Services.Data.ReserveStatus.Eating, IxteMexApiV8::IxteMex.Api.Data.Brd.ReserveStatus.Started },
			{ Brarovo.CashServer.Services.Data.ReserveStatus.Closed, IxteMexApiV8::IxteMex.Api.Data.Brd.ReserveStatus.Closed },
		};

		/// <summary>
		/// Возвращает Api-представление статуса заказа.
		/// </summary>
		/// <param name="status">Статус заказа.</param>
		/// <returns>Api-представление статуса заказа.</returns>
		public static IxteMexApiV8::IxteMex.Api.Data.Brd.ReserveStatus ToApiReserveStatus(this Brarovo.CashServer.Services.Data.ReserveStatus status)
		{
			// The indexer throws rather than returning a default, so an unmapped status fails
			// loudly instead of turning into a wrong API status.
			return ServerOrderStatusToApiOrderStatus[status];
		}

		/// <summary>
		/// Converts an API cancel reason to the server cause. NOT_APPROVED becomes
		/// Rejected; every other mapped value keeps its name.
		/// </summary>
		internal static Brarovo.CashServer.Services.Data.ReserveCancelCause ConvertCancelCause(this ReserveCancelReason reason)
		{
			switch (reason)
			{
				case ReserveCancelReason.CAPACITY_EXCEEDED:
					return Brarovo.CashServer.Services.Data.ReserveCancelCause.CAPACITY_EXCEEDED;
				case ReserveCancelReason.NOT_APPROVED:
					return Brarovo.CashServer.Services.Data.ReserveCancelCause.Rejected;
				case ReserveCancelReason.OTHER:
					return Brarovo.CashServer.Services.Data.ReserveCancelCause.Other;
				default:
					// A value outside the three known reasons, for example an integer cast to the
					// enum, throws instead of being passed through.
					throw new System.ComponentModel.InvalidEnumArgumentException(nameof(reason), (int)reason, typeof(ReserveCancelReason));
			}
		}

		/// <summary>
		/// The reverse direction returns a nullable reason because the server has a None
		/// cause that the API has no value for.
		/// </summary>
		internal static ReserveCancelReason? ConvertCancelCause(this Brarovo.CashServer.Services.Data.ReserveCancelCause reason)
		{
			switch (reason)
			{
				case Brarovo.CashServer.Services.Data.ReserveCancelCause.CAPACITY_EXCEEDED:
					return ReserveCancelReason.CAPACITY_EXCEEDED;
				case Brarovo.CashServer.Services.Data.ReserveCancelCause.Rejected:
					return ReserveCancelReason.NOT_APPROVED;
				case Brarovo.CashServer.Services.Data.ReserveCancelCause.Other:
					return ReserveCancelReason.OTHER;
				case Brarovo.CashServer.Services.Data.ReserveCancelCause.None:
					// None becomes null, meaning no reason was given, rather than being
					// mapped to OTHER.
					return null;
				default:
					throw new System.ComponentModel.InvalidEnumArgumentException(nameof(reason), (int)reason, typeof(Brarovo.CashServer.Services.Data.ReserveCancelCause));
			}
		}
	}
}
