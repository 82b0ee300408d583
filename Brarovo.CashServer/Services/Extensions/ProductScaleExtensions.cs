using System;
using System.Collections.Generic;
using System.Linq;

using Brarovo.CashServer.Services.Data;

namespace Brarovo.CashServer.Services.Extensions
{
	/// <summary>
	/// Extensions for <see cref="IProductScale"/>.
	/// </summary>
	public static class ProductScaleExtensions
	{
		/// <summary>
		/// Обращается к <see cref="IServerEntities.GetAllNotDeleted"/> получить все неудалённые весовые порции, указанной весовой шкалы, кроме указанных запрещённых.
		/// </summary>
		/// <param name="scale">Весовая шкала.</param>
		/// <param name="disabledSizes">Коллекция запрещённых весовых порций.</param>
		/// <exception cref="ArgumentNullException"><paramref name="disabledSizes"/> является <c>null</c>.</exception>
		/// <exception cref="ArgumentNullException"><paramref name="scale"/> является <c>null</c>.</exception>
		public static IReadOnlyCollection<IProductSize> GetAvailableSizes(this IProductScale scale, IReadOnlyCollection<IProductSize> disabledSizes)
		{
			// Both arguments are checked up front because the filter below only runs later, inside
			// the entity query.
			if (scale == null)
				throw new ArgumentNullException(nameof(scale));
			if (disabledSizes == null)
				throw new ArgumentNullException(nameof(disabledSizes));
			// Sizes are matched by reference equality with this scale, and disabled sizes are
			// excluded by the collection's Contains.
			return ServiceFactory.Instance.ServerEntities.GetAllNotDeleted<IProductSize>(
				size => size.Scale == scale && !disabledSizes.Contains(size));
		}

		/// <summary>
		/// Обращается к <see cref="GetAvailableSizes(IProductScale,IReadOnlyCollection{IProductSize})"/> для получения весовых порций, указанной весовой шкалы, кроме запрещённых.
		/// И отдельным запросом выполняет проверку добавлены ли данные весовые порции в меню с учётом даты и времени прайс-листа и вернет результирующую коллекцию.
		/// </summary>
		/// <param name="scale">Весовая шкала.</param>
		/// <param name="product">Блюдо.</param>
		/// <param name="restaurantSection">Зал.</param>
		/// <param name="priceCategory">Платёжный статус.</param>
		/// <param name="priceListDocumentId">идентификатор прайслиста.</param>
		/// <param name="pricingTime">текущее дата и время.</param>
		/// <exception cref="ArgumentNullException"><paramref name="product"/> является <c>null</c>.</exception>
		/// <exception cref="ArgumentNullException"><paramref name="restaurantSection"/> является <c>null</c>.</exception>
		/// <exception cref="ArgumentNullException"><paramref name="scale"/> является <c>null</c></exception>
		public static IReadOnlyCollection<IProductSize> GetAvailableSizes(
			this IProductScale scale, IProduct product, IRestaurantSection restaurantSection, IClientPriceCategory priceCategory, Guid? priceListDocumentId, DateTime? pricingTime)
		{
			// priceCategory, priceListDocumentId and pricingTime may be null. They are passed
			// unchanged to the menu check.
			if (scale == null)
				throw new ArgumentNullException(nameof(scale));
			if (product == null)
				throw new ArgumentNullException(nameof(product));
			if (restaurantSection == null)
				throw new ArgumentNullException(nameof(restaurantSection));
			// Each remaining size needs its own menu lookup in the price list, so the cost grows
			// with the number of sizes. ToList runs the query right away, and the result does not
			// change later.
			return GetAvailableSizes(scale, product.DisabledSizes).Where(size => ServiceFactory.Instance.PriceList.GetIncludedInMenu(product, size, restaurantSection, priceCategory, priceListDocumentId, pricingTime)).ToList();
		}

		/// <summary>
		/// Возвращает весовую порцию по умолчанию указанной весовой шкалы, если она не входит в запрещённые.
		/// Иначе возвращает <c>null</c>.
		/// </summary>
		/// <param name="scale">Весовая шкала.</param>
		/// <param name="disabledSizes">Коллекция запрещённых весовых порций.</param>
		/// <exception cref="ArgumentNullException"><paramref name="disabledSizes"/> является <c>null</c>.</exception>
		/// <exception cref="ArgumentNullException"><paramref name="scale"/> является <c>null</c>.</exception>
		public static IProductSize GetAvailableDefaultSize(this IProductScale scale, IReadOnlyCollection<IProductSize> disabledSizes)
		{
			if (scale == null)
				throw new ArgumentNullException(nameof(scale));
			if (disabledSizes == null)
				throw new ArgumentNullException(nameof(disabledSizes));

			// A scale without a default size gives null, the same as a disabled default.
			var defaultSize = scale.DefaultSize;
			if (defaultSize != null && !disabledSizes.Contains(defaultSize))
				return defaultSize;

			return null;
		}

		/// <summary>
		/// Обращается к <see cref="GetAvailableDefaultSize(IProductScale,IReadOnlyCollection{IProductSize})"/> для получения весовых порции по умолчанию.
		/// И выполняет проверку добавлена ли весовая порция в меню с учётом даты и времени прайс-листа и возвращает результат проверки.
		/// Если добавлена возвращает весовую порцию по умолчанию. Если не добавлена, возвращает <c>null</c>.
		/// </summary>
		/// <param name="scale">Весовая шкала.</param>
		/// <param name="product">Блюдо.</param>
		/// <param name="restaurantSection">Зал.</param>
		/// <param name="priceCategory">Платёжный статус.</param>
		/// <param name="priceListDocumentId">идентификатор прайслиста.</param>
		/// <param name="pricingTime">текущее дата и время.</param>
		/// <exception cref="ArgumentNullException"><paramref name="product"/> является <c>null</c>.</exception>
		/// <exception cref="ArgumentNullException"><paramref name="restaurantSection"/> является <c>null</c>.</exception>
		/// <exception cref="ArgumentNullException"><paramref name="scale"/> является <c>null</c>.</exception>
		public static IProductSize GetAvailableDefaultSize(this IProductScale scale, IProduct product, IRestaurantSection restaurantSection, IClientPriceCategory priceCategory, Guid? priceListDocumentId, DateTime? pricingTime)
		{
			if (scale == null)
				throw new ArgumentNullException(nameof(scale));
			if (product == null)
				throw new ArgumentNullException(nameof(product));
			if (restaurantSection == null)
				throw new ArgumentNullException(nameof(restaurantSection));
			// The disabled-size check runs before the menu lookup, so a disabled default never
			// reaches the price list.
			var defaultSize = scale.GetAvailableDefaultSize(product.DisabledSizes);
			// Null is returned both when there is no usable default and when the default is not in
			// the menu, and callers cannot tell which.
			return defaultSize != null && ServiceFactory.Instance.PriceList.GetIncludedInMenu(product, defaultSize, restaurantSection, priceCategory, priceListDocumentId, pricingTime) ? defaultSize : null;
		}

	}
}
