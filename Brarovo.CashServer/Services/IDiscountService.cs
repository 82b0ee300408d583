/*
 * Declares the discount contract for orders. It covers adding and removing discount and correction
 * items, validating orders, resetting on payment, storno or return, and calculating applied
 * discounts, rounding discounts and fixed discounts. It also covers per-entry and per-guest
 * discount amounts, flyers, discount cards and service fees. Methods that change an order take an
 * IBaseOrderBuilder. Methods that calculate take the built IBaseOrder and return sequences of
 * IAppliedDiscountItem without receiving a builder.
 */
using System;
using System.Collections.Generic;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Discounts;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.CashServer.Services.Data.Marketing;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.PriceList;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.Framework.Common.CardProcessor;

namespace Brarovo.CashServer.Services
{
    public interface IDiscountService
    {
        void RemoveCorrectionDiscountItemsIfNeed(IBaseOrderBuilder orderBuilder);
        void AddCorrectionDiscountItem(IBaseOrderBuilder orderBuilder, decimal correctionValue);
        /// <summary>
        /// fireEvent defaults to true here and in AddOrderDiscountItem, so callers must pass false
        /// explicitly to suppress the event.
        /// </summary>
        void AddOrderDiscountItemIfNotExists(IBaseOrderBuilder orderBuilder, IDiscountItem discountItem,
            bool fireEvent = true);
        void ValidateOrder(IBaseOrder order);
        /// <summary>
        /// Receives the order's applied discounts and a payment type, and returns an incompatible
        /// discount type or, judging by the Try prefix, possibly none.
        /// </summary>
        IBaseDiscountType TryGetIncompatibleDiscountType(IEnumerable<IAppliedDiscountItem> orderDiscounts,
            IPaymentType paymentType);
        /// <summary>
        /// The only discount operation that also takes a locked-objects token.
        /// </summary>
        void OrderPayment(IBaseOrderBuilder orderBuilder, ILockedObjectsToken token);
        void OrderStorno(IBaseOrderBuilder orderBuilder);
        void RemoveOrderDiscountItem(IBaseOrderBuilder orderBuilder, IDiscountItem discountItem, IUser authUser);
        /// <summary>
        /// isReturnPayment defaults to false.
        /// </summary>
        void ResetOrder(IBaseOrderBuilder orderBuilder, bool isReturnPayment = false);
        void ResetHasFixedDiscounts(IBaseOrderBuilder orderBuilder);
        /// <summary>
        /// Returns the card and reports a problem through the out error string.
        /// </summary>
        ILuckyTicketCard GetLuckyTicketCard(MagnetTrackData trackData, out string error);
        void AddOrderDiscountItem(IBaseOrderBuilder orderBuilder, IDiscountItem discountItem, bool fireEvent = true);

        /// <summary>
        /// Builds discounts caused by one payment item from the order's root items, regular
        /// discounts, prices and taxes. applySilently is a required flag.
        /// </summary>
        IEnumerable<IAppliedDiscountItem> CreatePaymentDiscountItems(IPaymentItem paymentItem,
            IReadOnlyCollection<IRootOrderItem> orderItems, IBaseOrder order,
            IReadOnlyCollection<IAppliedDiscountItem> regularDiscounts, IOrderPrices orderPrices,
            IOrderTaxes orderTaxes, bool applySilently);

        /// <summary>
        /// selectedItemsGuids is optional and defaults to null.
        /// </summary>
        IEnumerable<IAppliedDiscountItem> GetAvailableAppliedDiscountItems(IBaseOrder order,
            IEnumerable<IAppliedDiscountItem> appliedDiscounts, IReadOnlyCollection<Guid> selectedItemsGuids = null);

        IAppliedDiscountItem ApplyDiscount(IBaseOrder order, IDiscountItem discountItem);
        /// <summary>
        /// orderPrices is optional here and in the two fixed-discount methods below.
        /// </summary>
        IEnumerable<IAppliedDiscountItem> ApplyDiscounts(IBaseOrder order, IOrderPrices orderPrices = null);
        IEnumerable<IAppliedDiscountItem> ApplyDiscountsExcludeAutoAdditionItems(IBaseOrder order, IReadOnlyCollection<IRootOrderItem> orderItems);
        IEnumerable<IAppliedDiscountItem> ApplyOrGetFixedDiscounts(IBaseOrder order, IOrderPrices orderPrices = null);
        /// <summary>
        /// Variant of ApplyOrGetFixedDiscounts whose name says zero-value discounts are kept in the
        /// result.
        /// </summary>
        IEnumerable<IAppliedDiscountItem> ApplyOrGetFixedDiscountsIncludingZeros(IBaseOrder order,
            IOrderPrices orderPrices = null);
        /// <summary>
        /// Rebuilds rounding discounts from already applied discounts and explicit order prices.
        /// The next method is the variant that may return fixed discounts instead.
        /// </summary>
        IEnumerable<IAppliedDiscountItem> RebuildRoundDiscounts(IBaseOrder order,
            IReadOnlyCollection<IAppliedDiscountItem> orderDiscounts, IOrderPrices orderPrices);
        IEnumerable<IAppliedDiscountItem> RebuildRoundsOrGetFixedDiscounts(IBaseOrder order,
            IReadOnlyCollection<IAppliedDiscountItem> orderDiscounts, IOrderPrices orderPrices);

        IOrderDeletionMethod GetFlyerDeletionMethod(IBaseOrder order, IDishOrderEntry orderEntry);
        void ResetFlyers(IBaseOrderBuilder orderBuilder);

        void ResetApplicableEntries(IBaseOrderBuilder orderBuilder, ISimpleDiscountItem discountItem);
        /// <summary>
        /// Takes only entry ids, while UpdateApplicableEntries below takes each entry id paired
        /// with a decimal amount.
        /// </summary>
        void UpdateApplicableEntriesWithUserSum(IBaseOrderBuilder orderBuilder, ISimpleDiscountItem discountItem,
            IEnumerable<Guid> orderEntryIds);
        void UpdateApplicableEntries(IBaseOrderBuilder orderBuilder, ISimpleDiscountItem discountItem,
            IEnumerable<KeyValuePair<Guid, decimal>> orderEntryAndDiscounts);

        void RemoveApplicableEntries(IBaseOrderBuilder orderBuilder,
            IReadOnlyCollection<Guid> orderEntryIdsToRemove);

        /// <summary>
        /// Guest ids are paired with a decimal amount each, like the entry form above.
        /// </summary>
        void UpdateApplicableGuests(IBaseOrderBuilder orderBuilder, ISimpleDiscountItem discountItem,
            IEnumerable<KeyValuePair<Guid, decimal>> guestIdsAndDiscounts);

        void RemoveApplicableGuests(IBaseOrderBuilder orderBuilder, IReadOnlyCollection<Guid> guestIdsToRemoveDiscounts);
        
        IEnumerable<IDiscountCardProvider> GetDiscountCardProviders();
        IDiscountCardInfo GetCardInfo(string cardNumber);
        /// <summary>
        /// Overload that uses the caller's own list of card providers instead of the providers
        /// chosen by the service.
        /// </summary>
        IDiscountCardInfo GetCardInfo(IList<IDiscountCardProvider> cardProviders, string cardNumber);
        IDiscountCard CreateOrUpdateDiscountCard(string cardNumber, string ownerName,
            IClientPriceCategory clientPriceCategory, ICardDiscountType cardDiscountType);

        IServiceFee TryGetRoundingDownServiceFee();
        /// <summary>
        /// serviceFeeCache is optional and defaults to null.
        /// </summary>
        IServiceFee TryGetServiceChargeServiceFee(IBaseDiscountType discountType,
            IReadOnlyCollection<IServiceFee> serviceFeeCache = null);
        IServiceFee TryGetRoundingPricePerUnitServiceFee();
        /// <summary>
        /// Receives per-item discounts, selective amounts and marketing campaign texts as
        /// dictionaries keyed by Guid, along with the discount source.
        /// </summary>
        IBraratroCardDiscountItem CreateBraratroCardDiscountItem(ICardDiscountType discountType,
            Dictionary<Guid, decimal> itemsDiscount, Dictionary<Guid, decimal> selectiveAmounts,
            Dictionary<Guid, string> marketingCampaigns, DiscountSource source);

        /// <summary>
        /// Takes the payments and the result sum and returns a decimal rounding sum.
        /// </summary>
        decimal GetNondiscountRoundingSum(IEnumerable<IPaymentItem> payments, decimal resultSum);
    }
}
