using System;
using System.Collections.Generic;

namespace IxteMex.Common.MVCFramework.ModelInterfaces.Deliveries
{
	/// <summary>
	/// Информация о фильтрации проблемной доставки
	/// (Для получения проблемной доставки - например, статусы новых заказов, заказов, начавших готовиться,... - т.е. почти все статусы).
	/// </summary>
	public sealed class ProblemDeliveriesFilterInfo
	{
		/// <summary>
		/// Holds the time window and the set of statuses used to query problem deliveries. The
		/// bounds are stored as given: nothing checks their order, and the status collection is
		/// kept by reference without copying or null checks.
		/// </summary>
		public ProblemDeliveriesFilterInfo(DateTime maxDateTime,
			DateTime minDateTime,
			IReadOnlyCollection<DeliveryOrderStatus> statuses)
		{
			this.maxDateTime = maxDateTime;
			this.minDateTime = minDateTime;
			this.statuses = statuses;
		}

		public DateTime MaxDateTime
		{
			get { return maxDateTime; }
		}

		public DateTime MinDateTime
		{
			get { return minDateTime; }
		}

		public IReadOnlyCollection<DeliveryOrderStatus> Statuses
		{
			get { return statuses; }
		}

		private readonly DateTime maxDateTime;
		private readonly DateTime minDateTime;
		private readonly IReadOnlyCollection<DeliveryOrderStatus> statuses;
	}
}
