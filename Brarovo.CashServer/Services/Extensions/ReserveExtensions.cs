using System;
using System.Linq;

using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.Extensions;

namespace Brarovo.CashServer.Services.Extensions
{
	/// <summary>
	/// Extensions for <see cref="IReserve"/>.
	/// </summary>
	public static class ReserveExtensions
	{
		/// <summary>
		/// Gets the reserve date and duration interval.
		/// </summary>
		/// <param name="reserve">Desired reserve.</param>
		/// <exception cref="ArgumentNullException"><paramref name="reserve"/> is <c>null</c>.</exception>
		public static Interval<DateTime> GetInterval(this IReserve reserve)
		{
			if (reserve == null)
				throw new ArgumentNullException(nameof(reserve));

			// The end is DateTime plus Duration. A negative duration would give an end before the
			// start.
			return new Interval<DateTime>(
				reserve.DateTime,
				reserve.DateTime.Add(reserve.Duration));
		}

		/// <summary>
		/// Checks if the reserve intersects an interval.
		/// Touching intervals are considered not intersecting.
		/// </summary>
		/// <param name="reserve">Desired reserve.</param>
		/// <param name="interval">Desired interval.</param>
		/// <exception cref="ArgumentNullException"><paramref name="reserve"/> is <c>null</c>.</exception>
		/// <returns><c>true</c> if the reserve intersects the interval, otherwise, <c>false</c>.</returns>
		public static bool IntersectsWith(this IReserve reserve, Interval<DateTime> interval)
		{
			if (reserve == null)
				throw new ArgumentNullException(nameof(reserve));

			// Whether touching intervals count as intersecting depends on Interval.Intersects. The
			// summary says they do not.
			return interval.Intersects(
				reserve.DateTime,
				reserve.DateTime.Add(reserve.Duration));
		}

		/// <summary>
		/// Checks if the reserve could be doubtful.
		/// </summary>
		/// <param name="reserve">Desired reserve.</param>
		/// <exception cref="ArgumentNullException"><paramref name="reserve"/> is <c>null</c>.</exception>
		/// <returns><c>true</c> if the reserve could be doubtful, otherwise, <c>false</c>.</returns>
		public static bool IsProblematic(this IReserve reserve)
		{
			if (reserve == null)
				throw new ArgumentNullException(nameof(reserve));
			// A missing order means no problem. A prepayment or any printed item that is not
			// deleted marks the reserve as problematic.
			var order = ServiceFactory.Instance.FrontEntities.TryGet<IBaseOrderEntity>(reserve.OrderId);
			return order != null && (order.GetPrepaySum() > 0 || order.Items.Any(oi => oi.PrintTime != null && !oi.IsDeleted()));
		}

		/// <summary>
		/// Gets order of <paramref name="reserve"/>, or
		/// <c>null</c> if reserve doesn't have an order or the
		/// order status is <see cref="Brarovo.CashServer.Services.Data.OrderStatus.DELETED"/>.
		/// </summary>
		/// <param name="reserve">Desired reserve.</param>
		/// <exception cref="ArgumentNullException"><paramref name="reserve"/> is <c>null</c>.</exception>
		public static IBaseOrderEntity TryGetOrder(this IReserve reserve)
		{
			if (reserve == null)
				throw new ArgumentNullException(nameof(reserve));
			var order = ServiceFactory.Instance.FrontEntities.TryGet<IBaseOrderEntity>(reserve.OrderId);
			// A missing order and a deleted order both give null.
			return order?.Status != OrderStatus.DELETED ? order : null;
		}

		/// <summary>
		/// Gets customer of <paramref name="reserve"/>.
		/// </summary>
		/// <param name="reserve">Desired reserve.</param>
		/// <exception cref="ArgumentNullException"><paramref name="reserve"/> is <c>null</c>.</exception>
		[Obsolete]
		public static ICustomerEntity GetCustomer(this IReserve reserve)
		{
			if (reserve == null)
				throw new ArgumentNullException(nameof(reserve));
			// Get is used here instead of TryGet, unlike the order lookups.
			return ServiceFactory.Instance.CommonEntities.Get<ICustomerEntity>(reserve.CustomerId);
		}

		/// <summary>
		/// Проверяет, повреждена ли банкетная бронь очисткой кассы.
		/// </summary>
		/// <param name="reserve">Бронирование.</param>
		/// <exception cref="ArgumentNullException"><paramref name="reserve"/> is <c>null</c>.</exception>
		/// <returns><c>true</c> если банкетное бронирование повреждено очисткой кассы, иначе - <c>false</c>.</returns>
		public static bool IsCorruptedByCashCleaning(this IReserve reserve)
		{
			if (reserve == null)
				throw new ArgumentNullException(nameof(reserve));

			// Only new or eating banquets that have an order are checked. A missing order (a
			// TryGet that gives null, compared with != false) counts as corrupted, the same as a
			// closing or closed order.
			return reserve.IsBanquet
				&& reserve.Status.In(ReserveStatus.New, ReserveStatus.Eating)
				&& reserve.OrderId != Guid.Empty
				&& ServiceFactory.Instance.FrontEntities.TryGet<IBaseOrderEntity>(reserve.OrderId)?.Status.In(OrderStatus.CLOSING, OrderStatus.CLOSED) != false;
		}
	}
}
