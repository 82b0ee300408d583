using System;
using System.Reactive;
using Brarovo.Common.Services.DeliveryServices.Restrictions;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Deliveries
{
	/// <summary>
	/// Модель, объединяющая данные об адресе и приближённым расположением доставки.
	/// </summary>
	/// <remarks>
	/// Обновляемость адреса и расположения заказа независимы.
	/// При обработке результатов с учетом одного из свойств возможно оказаться с устаревшей версиий другого.
	/// </remarks>
	public interface IDeliveryAddressLocationInfoModel : IDisposable
	{
		/// <summary>
		/// Текущий адрес незакрытого заказа.
		/// </summary>
		IAddressModel Address { get; }

		/// <summary>
		/// Текущее расположение доставки.
		/// </summary>
		OrderLocation Location { get; }

		/// <summary>
		/// Обновляет адрес доставки в модели.
		/// Перезапускает таймер для отложенного обновления расположения доставки.
		/// Обновляет расположение доставки сразу, если модель впервые инициализируется адресом доставки.
		/// </summary>
		void UpdateAddress(IAddressModel address);

		/// <summary>
		/// Обновляет расположение доставки в модели.
		/// Несмотря на публичность этого метода, в нём нет необходимости при нормальной работе терминала,
		/// модель сама подгружает необходимые данные и обновляет расположение,
		/// поэтому этот метод должен использоваться для синхронизации между разными экземплярами этой модели.
		/// </summary>
		void UpdateLocation(OrderLocation location);
	}
}
