using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services.Data.Discounts;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Extensions;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Discount;
using IxteMex.Common.Ui.MVCFramework.ModelInterfaces.Discount;
using IxteMex.Localization.Resources;

namespace IxteMex.Model.DiscountItem
{
    /// <summary>
    /// The BraratroCard 5.1 row of the discounts window: the card's applied discount with the
    /// order's coupons, or, while no card discount is applied, the coupons alone.
    /// </summary>
    internal sealed class BraratroCardItemModel : ModelBase<BraratroCardItemModel>, IBraratroCardItemModel
    {
        /// <summary>The applied card discount; its sums are shown as DiscountItemModel shows them.</summary>
        public BraratroCardItemModel(IAppliedDiscountItem appliedDiscountItem, Guid? customerId, decimal orderEntriesSum,
            string ownerInformation, bool isActive, bool isReadOnly, bool canDelete, decimal? guestSum,
            IReadOnlyCollection<ICard51CouponInfo> coupons)
            : this(coupons)
        {
            AppliedDiscountItem = appliedDiscountItem ?? throw new ArgumentNullException(nameof(appliedDiscountItem));
            CustomerId = customerId;
            Name = appliedDiscountItem.GetDiscountDisplayName();
            DiscountSum = (guestSum ?? appliedDiscountItem.GetDiscountSum()) * (-1);
            DiscountPercent = DiscountHelper.CalculateDiscountPercent(orderEntriesSum, DiscountSum, true);
            OwnerInformation = ownerInformation;
            IsActive = isActive;
            IsReadOnly = isReadOnly;
            CanDelete = canDelete;
        }

        /// <summary>
        /// The coupons alone (no card discount applied yet): the row is named after the card
        /// module, inactive, with no sum.
        /// </summary>
        public BraratroCardItemModel(IReadOnlyCollection<ICard51CouponInfo> coupons)
        {
            if (coupons == null)
                throw new ArgumentNullException(nameof(coupons));

            Name = BrarovoCard5LocalResources.BraratroCard5Module;
            CouponsDetails = coupons
                .Select(coupon => (ICard51CouponInfoModel)new Card51CouponInfoModel(coupon.Series, coupon.Number))
                .ToList();
        }

        public IAppliedDiscountItem AppliedDiscountItem { get; }

        public Guid? CustomerId { get; }

        public string Name { get; }

        public decimal DiscountSum { get; }

        public decimal DiscountPercent { get; }

        public bool IsActive { get; }

        public string OwnerInformation { get; }

        /// <summary>As DiscountItemModel: a simple discount limited to some entries.</summary>
        public bool IsSelectivelyApplied =>
            (AppliedDiscountItem?.Discount as ISimpleDiscountItem)?.ApplicableEntryIds != null;

        public bool CanDelete { get; }

        public bool IsReadOnly { get; }

        public IReadOnlyCollection<ICard51CouponInfoModel> CouponsDetails { get; }
    }
}
