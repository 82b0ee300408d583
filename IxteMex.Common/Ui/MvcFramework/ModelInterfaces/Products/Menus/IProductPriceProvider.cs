using System;
using System.Reactive;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.PriceList;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Products.Menus
{
	/// <summary>
	/// Источник цен для меню/кнопок/блюд
	/// </summary>
	public interface IProductPriceProvider : IDisposable
    {
		/// <summary>
		/// Текущая цена товара
		/// </summary>
		/// <param name="product">Товар</param>
		decimal GetPrice(IProduct product);

		/// <summary>
		/// Поток уведомлений об обновлении цен
		/// </summary>
		IObservable<Unit> PriceChangedObservable { get; }

		/// <summary>
		/// Сменить категорию цен
		/// </summary>
		/// <param name="priceCategory">Категория цен</param>
		void ChangePriceCategory(IClientPriceCategory priceCategory);

		/// <summary>
		/// Обновить динамический прайс по датам 
		/// </summary>
		void ChangePriceListDocument(bool newUseBasePriceListDocument, IPriceListDocument newSelectedPriceListDocumentBySchedule);

		/// <summary>
		/// Обновляет дату, на которую необходимо высчитывать цены
		/// </summary>
		/// <param name="deliveryDate">Дата (если null, то используется текущая)</param>
		void ChangePricingTime(DateTime? deliveryDate);
	}
}
