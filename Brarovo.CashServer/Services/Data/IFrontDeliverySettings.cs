using System;
using Brarovo.CashServer.Services.Data.LockInfo;

namespace Brarovo.CashServer.Services.Data {

	/// <summary>
	/// Операции с бд Front относящиеся к настройкам доставки.
	/// </summary>
	public interface IFrontDeliverySettings : ISynchronizedFrontEntity, ILockable {
		/// <summary>
		/// Время выполнения доставки курьером, которое устанавливается по умолчанию.
		/// </summary>
		TimeSpan? CourierDeliveryDuration { get; set; }

		/// <summary>
		/// Время выполнения доставки в режиме самовывоза, которое устанавливается по умолчанию.
		/// </summary>
		TimeSpan? SelfServiceDeliveryDuration { get; set; }
	}
}
