using System.Collections.Generic;
using JetBrains.Annotations;
using Brarovo.CashServer.Services.Core;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Deliveries;
using DeliveryZoneAddressBinding = Brarovo.CashServer.Data.Entities.CashServerEntities.DeliveryZoneAddressBinding;

namespace Brarovo.CashServer.Services
{
	/// <summary>
	/// Сервис получения ограничений доставки.
	/// </summary>
	public interface IDeliveryRestrictionsService
	{
		/// <summary>
		/// Получить ограничения доставки.
		/// </summary>
		/// <returns>Ограничения доставки.</returns>
		[CanBeNull]
		IDeliveryRestrictions TryGetDeliveryRestrictions();

		/// <summary>
		/// Получить объекты, реализующие IDeliveryZoneAddressBinding для текущих ограничений.
		/// </summary>
		/// <returns>Доступные по текущим ограничениям объекты, реализующие IDeliveryZoneAddressBinding.</returns>
		[NotNull]
		IEnumerable<DeliveryZoneAddressBinding> GetAvailableAddressBindings([CanBeNull] IDeliveryRestrictions deliveryRestrictions);

		/// <summary>
		/// Поиск объектов, реализующих IDeliveryZoneAddressBinding для текущих ограничений.
		/// </summary>
		/// <param name="deliveryRestrictions">Огранчиения доставки.</param>
		/// <param name="street">Улица.</param>
		/// <param name="house">Дом.</param>
		/// <param name="index">Индекс.</param>
		/// <returns>Доступные по текущим ограничениям объекты, реализующие IDeliveryZoneAddressBinding.</returns>
		DeliveryZoneAddressBinding TryToFindZoneAddressBindingByAddress(
			[CanBeNull] IDeliveryRestrictions deliveryRestrictions,
			[CanBeNull] IStreet street,
			[CanBeNull] string house,
			[CanBeNull] string index);

		/// <summary>
		/// Проверка адреса на принадлежность зоне доставки
		/// </summary>
		/// <param name="deliveryRestrictions">Огранчиения доставки.</param>
		/// <param name="street">Улица.</param>
		/// <param name="house">Дом.</param>
		/// <param name="binding">Зона доставки.</param>
		/// <returns>Содержится ли адрес в зоне доставки.</returns>
		bool IsValidAddressForZoneBinding(
			[CanBeNull] IDeliveryRestrictions deliveryRestrictions,
			[CanBeNull] IStreet street,
			[CanBeNull] string house,
			[CanBeNull] DeliveryZoneAddressBinding binding);
	}
}
