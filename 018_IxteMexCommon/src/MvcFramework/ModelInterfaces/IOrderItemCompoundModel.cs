/*
 * A compound order item built from components and modifiers on top of a compound order item
 * builder. It does not inherit IOrderItemWithDishModelBase, so it declares its own copies of
 * amount, state, price, print and cooking-time members. It also carries the guest, course, combo,
 * mix, discount and display flags that product items have. Code that handles products and
 * compounds together must therefore read these members through each interface separately.
 */
using System;
using System.Collections.Generic;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Discounts;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using IxteMex.Common.Core.Collections;

namespace IxteMex.Common.MVCFramework.ModelInterfaces
{
    public interface IOrderItemCompoundModel
        : IOrderItemCookingModel
        , IOrderItemRootModel
        , ITreeItem<IOrderItemModel>
        , IHasAllergenGroups
    {
        /// <summary>
        /// Read-only here; ChangeAmount from IOrderItemCookingModel is how the amount is changed.
        /// </summary>
        decimal Amount { get; }

		OrderProductState State { get; }

		bool IsPrinted { get; }

		ICommodityMarkInfo CommodityMark { get; }

		/// <summary>
		/// PrintTime, CookingStartTime and CookingFinishTime are nullable, so callers must handle a
		/// missing time before formatting or comparing it.
		/// </summary>
		DateTime? PrintTime { get; }

		DateTime? CookingStartTime { get; }

		DateTime? CookingFinishTime { get; }

        /// <summary>
        /// Its name sets it apart from the predefined price that UpdatePredefinedPrice on
        /// IOrderItemModel refreshes.
        /// </summary>
        decimal GetSalePriceIgnoringPredefinedPrice();

        IOrderItemCompoundCommentModel Comment { get; }

        /// <summary>
        /// Modifiers is a plain IEnumerable, while Components is an IReadOnlyCollection with a
        /// Count. Counting modifiers therefore means enumerating them.
        /// </summary>
        IEnumerable<IOrderItemCompoundModifierModel> Modifiers { get; }

        IReadOnlyCollection<IOrderItemComponentModel> Components { get; }
        
        /// <summary>
        /// Скидка.
        /// </summary>
        IFlyerDiscountItem Discount { get; set; }

		ICompoundOrderItemBuilder CompoundOrderItem { get; }

        /// <summary>
        /// Гость.
        /// </summary>
        IOrderItemGuestModel Guest { get; set; }

        /// <summary>
        /// The amount is also offered as two separate strings, an integer part and a fractional
        /// part, next to the decimal Amount.
        /// </summary>
        string IntegerAmountPart { get; }

        string FractionalAmountPart { get; }

		/// <summary>
		/// Цена
		/// </summary>
		decimal Price { get; }

        decimal PriceWithChildren { get; }

        string PriceListDocumentName { get; }

        string SelectivelyAppliedDiscounts { get; }

        /// <summary>
        /// Указывает, показывать ли рамку со ценой
        /// </summary>
        bool ShowPriceBorder { get; }

        bool ShowCourseButton { get; }

        bool ShowGuestButton { get; }

        bool ShowCookingTimerBorder { get; }

        bool ShowUnserveBorder { get; }

        /// <summary>
        /// Nullable like the other cooking times.
        /// </summary>
        DateTime? CookingServeTime { get; }

        /// <summary>
		/// -1 - номер курса по умолчанию.
        /// </summary>
		int Course { get; set; }

		/// <summary>
		/// Смесь.
		/// </summary>
		IOrderItemMixModel Mix { get; }
        
        /// <summary>
        /// Порция.
        /// </summary>
        IProductSize ProductSize { get; }

        /// <summary>
        /// Комбо.
        /// </summary>
        IOrderItemComboModel Combo { get; set; }

        /// <summary>
        /// ProductNameWithSize and PrimaryComponentNameWithSize are separate getters, so the
        /// compound's display name and its primary component's name can differ.
        /// </summary>
        string ProductNameWithSize { get; }

        string PrimaryComponentNameWithSize { get; }
    }
}
