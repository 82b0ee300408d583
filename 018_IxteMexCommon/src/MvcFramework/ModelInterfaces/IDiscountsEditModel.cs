/*
 * Declares a disposable contract for a discount editing model: sorted read-only lists of available
 * discounts and price categories, a list of selected discounts, and the order, delivery and
 * loyalty models it draws on. Most members are get-only flags that tell a view which buttons to
 * show. Only SelectedItem, IsCustomerReferrerSet and ShowPriceCategories can be set from outside.
 */
using System;
using IxteMex.Common.Core.Collections;
using IxteMex.Common.CustomControls;
using IxteMex.Common.MVCFramework.ModelInterfaces.Deliveries;
using IxteMex.Common.MVCFramework.ModelInterfaces.Discount;
using IxteMex.Common.MVCFramework.ModelInterfaces.LoyaltyActionsMenu;

namespace IxteMex.Common.MVCFramework.ModelInterfaces
{
	public interface IDiscountsEditModel : IDisposable
	{
		ReadOnlySortingObservableCollection<IDiscountItemModelBase> AvailableItems { get; }
		ReadOnlySortingObservableCollection<IPriceCategoryItemModel> AvailablePriceCategories { get; }
		/// <summary>
		/// Unlike the two available lists, this one is not typed as read-only, so callers can
		/// change the selection through it.
		/// </summary>
		ObservableCollectionEx<IDiscountItemModelBase> SelectedDiscounts { get; }
		IScrollProxyList DiscountProxyList { get; }
		IOrderModel Order { get; }
		IDeliveryModel Delivery { get; }
		ILoyaltyModel Loyalty { get; }
		void Update();
		bool AllowIdentificationByPhoto { get; }
		bool IsFromOrder { get; }
		bool IsForGuest { get; }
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
		decimal OrderEntriesSumWithoutDiscount { get; }
		decimal OrderEntriesSumWithDiscount { get; }
	}
}
