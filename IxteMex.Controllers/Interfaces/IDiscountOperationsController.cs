using System;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.CardParsers;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Discount;
using Brarovo.CashServer.Services.Data.Discounts;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.Framework.Common.CardProcessor;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.PriceCategories;

namespace IxteMex.Controllers.Interfaces
{
	/// <summary>
	/// Контроллер операций со скидками. Основной контроллер для их применения, для работы со всем заказом.
	/// </summary>
	public interface IDiscountOperationsController
	{
		/// <summary>
		/// Применение скидки или ценовой категории на основе карты клиента.
		/// </summary>
		/// <param name="orderModel">Заказ</param>
		/// <param name="cardInfo">Информация с карты</param>
		/// <param name="authCardInfo">Информация с карты авторизации</param>
		/// <param name="customer">Клиент, для которого произошло событие считывания карты</param>
		/// <param name="byCardRolling">true - если событие вызвано прокаткой карты</param>
		/// <returns>Была ли отменена привязка клиента</returns>
		bool TryFindAndApplyDiscountOrPriceCategoryByCard(IOrderModel orderModel, ICardInfo
cardInfo, ICardInfo authCardInfo, ICustomer customer, bool byCardRolling);

		/// <summary>
		/// Removes a discount item given as a UI model, unlike RemoveDiscountItemImpl, which takes
		/// the data item.
		/// </summary>
		void RemoveDiscountItem(IBaseOrderBuilder orderModel, IDiscountItemModel removingItem);

		/// <summary>
		/// Добавить скидку или ценовую категорию в заказ.
		/// </summary>
		/// <param name="orderModel">Заказ</param>
		/// <param name="discountItem">Добавляемая скидка</param>
		/// <param name="byCardRolling">Применяется ли данная скидка по прокатке карты</param>
		/// <param name="fireEvent">Вызывать ли события.
		/// Не используется в контроллере контроллером ниже (в нем нет таких событий).</param>
		/// <returns>Была ли произведена операция авторизации</returns>
		bool AddDiscountItemImpl(
			IBaseOrderBuilder orderModel,
			IDiscountItem
discountItem, bool byCardRolling, bool fireEvent = true);

		/// <summary>
		/// Удаление данной скидки из заказа.
		/// В конкретной реализации контроллера может быть так, что выполняется
		/// проверка на удаление скидок, привязанных к картам.
		/// </summary>
		/// <param name="orderBuilder">Заказ, из которого удаляется скидка.</param>
		/// <param name="removedItem">Скидка, которую надо удалить.</param>
		bool RemoveDiscountItemImpl(IBaseOrderBuilder orderBuilder, IDiscountItem removedItem);

		/// <summary>
		/// Назначить ценовую категорию для заказа.
		/// </summary>
		/// <param name="order">Заказ для ценовой категории</param>
		/// <param name="priceCategoryModel">Ценовая категория</param>
		/// <param name="assignWay">Способ доступа</param>
		/// <param name="cardInfo">Информация из считанной карты</param>
		/// <param name="authCard">Карта авторизации</param>
		/// <param name="customerId">Id гостя, по карте которого назначается ценовая категория.
		/// Выставляется контроллеру, ведущему заказ.</param>
		/// <returns>Была ли произведена операция авторизации</returns>
		bool AssignPriceCategory(IOrderModel order, IPriceCategoryModel
			priceCategoryModel, PriceCategoryAssignWay assignWay, IDiscountCardInfo
			cardInfo, AuthCard authCard, Guid? customerId);

		/// <summary>
		/// Выбран ли заказ, в котором есть
		/// выбранные позиции или хотя бы один гость,
		/// для которых будут выставляться скидки и цет. категории.
		/// Если это так, то скидки выставляются for selected items only.
		/// </summary>
		/// <param name="order">Заказ</param>
		/// <param name="discountItem">Скидка</param>
		/// <returns>true - если хоть одна позиция выбрана или гости выбраны или если found by card</returns>
		bool ShouldApplySelectively(
			IOrderModel order,
			IDiscountItem
			discountItem
		);

		/// <summary>
		/// Добавляет выбранные позиции в список позиций для текущей скидки.
		/// </summary>
		/// <param name="order">Текущий заказ</param>
		/// <param name="discountItem">Выбранная скидка</param>
		/// <param name="byCardRolling">Применяется ли данная скидка по прокатке карты</param>
		bool AddDiscountToSelectedItems(
			IOrderModel order,
			ISimpleDiscountItem discountItem,
			bool byCardRolling
		);

		/// <summary>
		/// Убрать скидку с выбранных позиций.
		/// </summary>
		/// <param name="order">Текущий заказ</param>
		/// <param name="discountItem">Выбранная скидка</param>
		bool RemoveDiscountForSelectedItems(
			IOrderModel
			order,
			ISimpleDiscountItem discountItem
		);

		/// <summary>
		/// Applies a simple discount to one guest of the order, found by guest id; byCardRolling
		/// marks a card swipe.
		/// </summary>
		bool AddDiscountToGuest(IOrderModel order, Guid guestId, ISimpleDiscountItem discountItem, bool byCardRolling);

		/// <summary>
		/// Removes a simple discount from one guest; this undoes AddDiscountToGuest.
		/// </summary>
		bool RemoveDiscountForGuest(IOrderModel order, Guid guestId, ISimpleDiscountItem discountItem);

		/// <summary>
		/// Определяет, можно ли применить скидку или ценовую категорию к заказу.
		/// </summary>
		/// <param name="customer">Клиент</param>
		/// <param name="discountCardInfo">Информация о дисконтной карте</param>
		/// <returns>Можно ли применить скидку или ценовую категорию к заказу</returns>
		/// <exception cref="ArgumentNullException">Если в качестве аргумента передали null</exception>
		bool CanApplyCustomerDiscountOrPriceCategoryToOrder(ICustomer
			customer, IDiscountCardInfo discountCardInfo);

		/// <summary>
		/// Попытаться получить дисконтную карту по информации о считанной карте.
		/// сложная логика, как определить, что именно привязывать к заказу
		/// ценовую категорию, скидку, тип оплаты, и т.д....
		/// </summary>
		/// <param name="customerWithDiscountCardInfo">Клиент и карта</param>
		/// <returns>Найденная карта или скидка по прокатке</returns>
		IDiscountCardInfo TryGetDiscountCard(CustomerWithDiscountCardInfo customerWithDiscountCardInfo);

		/// <summary>
		/// Запустить проверку прав для применения скидки.
		/// </summary>
		/// <param name="discountItem">Скидка, которую хотят применить</param>
		/// <param name="orderBuilder">Заказ, в котором применяют скидку</param>
		/// <param name="isDiscountRemoving">Удаляется ли скидка.</param>
		/// <param name="byCardRolling">Применяется ли скидка по прокатке карты.</param>
		/// <param name="isDynamicDiscount">Применение скидки затем отмена в рамках одного заказа.</param>
		/// <returns>Данные авторизации</returns>
		IAuthData CheckDiscountAuth(IDiscountItem discountItem, IBaseOrderBuilder
			orderBuilder, bool isDiscountRemoving, bool byCardRolling = false, bool isDynamicDiscount = false);
	}
}
