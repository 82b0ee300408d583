using Brarovo.CashServer.Services.Data;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces {
    /// <summary>
    /// Contains a set of customer properties required for work with a discount in orders.
    /// </summary>
    public interface ICustomerWithDiscountInfoModel : ICustomerBaseInfoModel {

        /// <summary>
        /// Summary validity of the card, the discount type and the price category taken together.
        /// </summary>
        bool IsValidInput { get; }

        /// <summary>
        /// <c>true</c> if the customer has a valid discount card number.
        /// <see cref="ICustomerBaseInfoModel.CardNumber"/>
        /// </summary>
        bool IsValidCardNumber { get; }

        /// <summary>
        /// <c>true</c> if the customer has a valid discount type or a valid client price category.
        /// <see cref="ICardDiscountType"/>
        /// <see cref="IClientPriceCategory"/>
        /// </summary>
        bool IsValidDiscountOrPriceCategory { get; }

        /// <summary>
        /// <c>true</c> if field <see cref="Type"/> should be enabled.
        /// </summary>
        bool IsEnabledDiscount { get; }

        /// <summary>
        /// <c>true</c> if field <see cref="PriceCategory"/> should be enabled.
        /// </summary>
        bool IsEnabledPriceCategory { get; }

        /// <summary>
        /// Type of discount associated with a customer.
        /// </summary>
        ICardDiscountType Type { get; set; }

        /// <summary>
        /// Price category.
        /// </summary>
        IClientPriceCategory PriceCategory { get; set; }
    }
}
