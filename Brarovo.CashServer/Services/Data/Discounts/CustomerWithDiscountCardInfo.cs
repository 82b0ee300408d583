using System;

namespace Brarovo.CashServer.Services.Data.Discounts
{
    /// <summary>
    /// Информация о госте и его дисконтной карте
    /// </summary>
    public sealed class CustomerWithDiscountCardInfo
    {
        /// <summary>
        /// Гость
        /// </summary>
        public ICustomerEntity Customer { get; private set; }
        
        /// <summary>
        /// Скидочная карта
        /// </summary>
        public IDiscountCardInfo DiscountCard { get; private set; }

        /// <summary>
        /// Тип скидки на карте
        /// </summary>
        public ICardDiscountType CardDiscountType { get; private set; }
        
        /// <summary>
        /// Ценовая группа карты или гостя
        /// </summary>
        public IClientPriceCategory PriceCategory { get; private set; }

        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="customer">Гость</param>
        /// <param name="discountCard">Дисконтная карта</param>
        /// <param name="cardDiscountType">Тип скидки на карте</param>
        /// <param name="priceCategory">Ценовая категория карты или гостя</param>
        /// <exception cref="ArgumentNullException"><paramref name="customer"/> <see langword="null"/></exception>
        public CustomerWithDiscountCardInfo(ICustomerEntity customer, IDiscountCardInfo discountCard, ICardDiscountType cardDiscountType, IClientPriceCategory priceCategory)
        {
            // Customer is required, but the card, discount type and price category may each be
            // null.
            if (customer == null)
            {
                throw new ArgumentNullException("customer");
            }
            Customer = customer;
            DiscountCard = discountCard;
            CardDiscountType = cardDiscountType;
            PriceCategory = priceCategory;
        }
    }
}
