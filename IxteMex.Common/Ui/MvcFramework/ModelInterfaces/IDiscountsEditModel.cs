/*
 * Declares the state behind the discount editing screen: read-only sorted lists of available
 * discounts and price categories, an editable list of selected discounts, and links to the order,
 * delivery and loyalty models. Boolean Show and Can members gate individual buttons, and the
 * search string is writable beside them.
 */
using System;
using IxteMex.Common.Ui.CustomControls;
using IxteMex.Common.Ui.Core.Collections;
using Brarovo.CashServer.Services.Data;
using Brarovo.Data;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Deliveries;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Discount;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.LoyaltyActionsMenu;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces {

    public interface IDiscountsEditModel : IDisposable {
        ReadOnlySortingObservableCollection<IDiscountItemModelBase> AvailableItems { get; }
        ReadOnlySortingObservableCollection<IPriceCategoryItemModel> AvailablePriceCategories { get; }
        /// <summary>
        /// Unlike the two available lists, this is a mutable ObservableCollectionEx, not a
        /// read-only sorting collection.
        /// </summary>
        ObservableCollectionEx<IDiscountItemModelBase> SelectedDiscounts { get; }
        IScrollProxyList DiscountProxyList { get; }
        IOrderModel Order { get; }
        IDeliveryModel Delivery { get; }
        ILoyaltyModel Loyalty { get; }

        /// <summary>
        /// Takes no arguments, so any refresh draws only on state the model already holds.
        /// </summary>
        void Update();

        bool AllowIdentificationByPhoto { get; }
        bool IsFromOrder { get; }
        bool IsForGuest { get;  }
        Guid? GuestId { get; }

        IDiscountItemModelBase SelectedItem { get; set; }

        bool ShowInputCardNumberButton { get; }
        bool ShowSearchCustomerButton { get; }
        bool ShowNewCustomerButton { get; }
        bool ShowAddDeliveryDefaultGuestButton { get; }
        bool ShowCustomerInfoButton { get; }
        bool IsCustomerReferrerSet { get; set; }
        bool CanEditCustomerReferrer { get; }

        bool ShowPriceCategories { get; set; }
        bool ShowAddCouponButton { get; }

        // 0 skip discount and price categories
        decimal OrderEntriesSumWithoutDiscount { get; }
        decimal OrderEntriesSumWithDiscount  { get; }

        string SearchString { get; set; }
    }

}
