using System;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.CardParsers;
using Brarovo.CashServer.Services.Data.BraratroCard51;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.Framework.Common.CardProcessor;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Deliveries;

namespace IxteMex.Controllers.Interfaces
{
	public interface ICustomerToOrderBindingController
	{
		/// <summary>
		/// Finds a customer by credential within the given scope and binds it to the order;
		/// byCardRolling marks a lookup started by a card swipe.
		/// </summary>
		bool TryFindAndAddCustomerToOrder(IBaseOrderBuilder
			orderBuilder, string credential, SearchScope searchScope, bool byCardRolling);

		/// <summary>
		/// Same lookup as the binding method, but returns the customer without touching any order.
		/// </summary>
		ICustomerEntity TryFindCustomer(string credential, SearchScope
			searchScope);

		/// <summary>
		/// Пытается привязать данного клиента к заказу.
		/// </summary>
		/// <param name="orderBuilder">Заказ, к которому происходит привязка</param>
		/// <param name="customer">Клиент, который привязывается</param>
		/// <param name="checkRightToBypassCardRolling">Проверять ли право обхода прокатки карты?</param>
		/// <param name="canAddCustomerHasBeenChecked">Был ли уже вызван customerBindingController.CanAddCustomer</param>
		/// <returns>true - если не нужно отменять привязывание. Авторизация считается успешной</returns>
		bool TryAddCustomerToOrder(IBaseOrderBuilder orderBuilder, ICustomer
			customer, bool checkRightToBypassCardRolling = true, bool canAddCustomerHasBeenChecked = false);

		/// <summary>
		/// Простое добавление нового клиента в заказ, без учета кэширования.
		/// Нужно для использования, когда клиента полноценно нашли.
		/// </summary>
		/// <param name="deliveryModel">Модель доставки, в которую производится добавление нового клиента.</param>
		/// <param name="customer">Добавляемый новый клиент.</param>
		void AddCustomerToDelivery(IDeliveryModel deliveryModel, ICustomerEntity
			customer);

		/// <summary>
		/// Binds a customer to the order and applies the discounts and price categories tied to the
		/// card; the card number defaults to an empty string.
		/// </summary>
		bool TryFindAndAddCustomerWithApplyRmsDiscountsAndCategories(IOrderModel orderModel,
																	 ICardInfo cardInfo,
																	 ICustomerEntity customer,
																	 ICardInfo authCardInfo,
																	 bool byCardRolling,
																	 string deliveryCustomerCardNumber = "");

		/// <summary>
		/// Delivery variant of the method above; it also takes the delivery model the customer is
		/// bound to.
		/// </summary>
		bool TryFindAndAddCustomerInDeliveryWithApplyRmsDiscountsAndCategories(IOrderModel orderModel,
																			   IDeliveryModel deliveryModel,
																			   ICardInfo cardInfo,
																			   ICustomerEntity customer,
																			   ICardInfo authCardInfo,
																			   bool byCardRolling,
																			   string deliveryCustomerCardNumber = "");

		/// <summary>
		/// Удаляет клиента из заказа.
		/// </summary>
		/// <param name="orderBuilder">Заказ</param>
		/// <param name="customerId">Клиент</param>
		/// <returns>Была ли успешная попытка удалить клиента, были ли найдены для удаления скидки и убрано не было</returns>
		bool RemoveCustomerFromOrder(IBaseOrderBuilder orderBuilder, Guid customerId);

		/// <summary>
		/// Checks a phone number against the guest of the given order and returns whether it
		/// matched.
		/// </summary>
		bool TryVerifyGuestPhoneNumber(Brarovo.CashServer.Services.Data.Orders.IBaseOrder order, string phoneNumber);
	}
}
