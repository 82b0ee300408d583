/*
 * Describes a voucher payment type and works out how much of an order its vouchers may cover.
 * CheckSum, GetSpecialExactSum and GetMaxPrepaySum each require a VoucherPaymentItem. The first
 * two defer to the base class when HasNominal is false and otherwise cap the sum with
 * GetMaxPaymentSum, while GetMaxPrepaySum applies its own cap without that check. IsAmountNominal
 * switches Nominal from money per voucher to units of a product per voucher. The product and group
 * set loaded by ConvertFrom narrows which order entries count, and the Create*Transaction methods
 * copy the voucher count and Nominal into the transactions they build.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Data;
using Brarovo.CashServer.Data.Entities;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Discounts;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.PriceList;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.Currency;
using Brarovo.Framework.Common.XmlSerialization.DeserializationContexts;
using Wintellect.PowerCollections;

namespace Brarovo.CashServer.PaymentSystem {
    public sealed class VoucherPaymentType : NonCashPaymentType, IVoucherPaymentType, IRmsAssignable<Brarovo.Data.VoucherPaymentType> {
        /// <summary>
        /// Filled only by ConvertFrom and holds both Product and ProductGroup server entities;
        /// under amount nominal only the first Product found in it is used.
        /// </summary>
        private readonly Set<ProductTreeEntity> productsAndGroups = new Set<ProductTreeEntity>();
        private bool applyToSelectedProductsAndGroupsOnly;

        public bool IsAmountNominal { get; private set; }

        public override IPaymentItem GetPaymentItem(Guid? guestId) {
            // Each call creates an item with a fresh id, tied to this type and the given guest.
            return ServerEntity.Services.DataFactory.CreateVoucherPaymentItem(Guid.NewGuid(), this, guestId);
        }

        void IRmsAssignable<Brarovo.Data.VoucherPaymentType>.ConvertFrom(Brarovo.Data.VoucherPaymentType source, IDeserializationContext cache) {
            base.ConvertFrom(source, cache);

            applyToSelectedProductsAndGroupsOnly = source.ApplyToSelectedProductsAndGroupsOnly;
            IsAmountNominal = source.IsAmountNominal;

            // Cleared before refilling, so a repeated conversion replaces the set rather than
            // merging into it. Any item that is not a Brarovo.Data.Product is cast to
            // ProductGroup, so any other type throws InvalidCastException.
            productsAndGroups.Clear();
            foreach (var item in source.ProductsAndGroups) {
                var product = item as Brarovo.Data.Product;
                if (product != null) {
                    productsAndGroups.Add(cache.GetServerEntityForIfNotNull<Product, Brarovo.Data.Product>(product));
                } else {
                    productsAndGroups.Add(cache.GetServerEntityForIfNotNull<ProductGroup, Brarovo.Data.ProductGroup>((Brarovo.Data.ProductGroup)item));
                }
            }
        }

        public override Brarovo.Data.PaymentType GetRmsPaymentType() {
            // Unlike CreatePaymentType, this path does not set IsAmountNominal itself.
            return this.CreatePersistedEntityWithCommonFields<Brarovo.Data.VoucherPaymentType>();
        }

        public override decimal CheckSum(decimal value, IPaymentItem paymentItem, IBaseOrder order, IReadOnlyCollection<IAppliedDiscountItem> discounts, IOrderPrices orderPrices, IOrderTaxes orderTaxes) {
            var voucherItem = paymentItem as VoucherPaymentItem;
            if (voucherItem == null) {
                throw new BrarovoException("Wrong payment type");
            }
            // Without a nominal, the base NonCashPaymentType rules decide the accepted sum.
            if (!HasNominal) {
                return base.CheckSum(value, paymentItem, order, discounts, orderPrices, orderTaxes);
            }

            // Caps the requested value: with a maximum of 1000, a value of 1200 returns 1000 and a
            // value of 800 stays 800.
            return Math.Min(value, GetMaxPaymentSum(voucherItem, order, orderPrices, discounts, orderTaxes));
        }

        private decimal GetMaxPaymentSum(IVoucherPaymentItem voucherItem, IBaseOrder order, IOrderPrices orderPrices, IReadOnlyCollection<IAppliedDiscountItem> discounts, IOrderTaxes orderTaxes) {
            if (orderPrices == null) {
                throw new ArgumentNullException(nameof(orderPrices));
            }
            if (discounts == null) {
                throw new ArgumentNullException(nameof(discounts));
            }
            if (orderTaxes == null) {
                throw new ArgumentNullException(nameof(orderTaxes));
            }
            // Under amount nominal each voucher covers Nominal units of one product, so the cap is
            // the price of those units rather than a money total. If no Product is selected, zero
            // is returned.
            if (IsAmountNominal) {
                if (applyToSelectedProductsAndGroupsOnly && productsAndGroups.Any(p => p is Product)) {
                    var product = (Product)productsAndGroups.First(p => p is Product);
                    // fullCount sums the PayableAmount of every matching entry, included children
                    // among them, whose Dish is the product.
                    var fullCount = order.Items.WithIncludedChildren().Where(i => i.Dish == product).Sum(i => orderPrices[i].PayableAmount);
                    return GetMaxAmountVoucherPrice(order, product, fullCount, voucherItem, orderPrices);
                }
                return decimal.Zero;
            }
            // Money nominal: for example, Nominal 500 and Count 2 give 1000.
            var result = Nominal * voucherItem.Count;
            // When restricted, the cap also cannot exceed what the eligible entries cost. An entry
            // counts if its dish or that dish's parent is in the set, and its cost is Cost plus
            // excluded tax minus applied discounts. With Cost 700, tax 0 and discount 50, the
            // total is 650, and min(650, 1000) gives 650.
            if (applyToSelectedProductsAndGroupsOnly) {
                var appliedDiscounts = discounts.ToList();
                result =
                    Math.Min(
                        order.Items.WithIncludedChildren().Where(e =>
                            productsAndGroups.Contains((ProductTreeEntity)e.Dish) || productsAndGroups.Contains((ProductTreeEntity)e.Dish.Parent)).Sum(
                                e =>
                                    orderPrices[e].Cost + ServiceFactory.Instance.Orders.GetExcludedTaxSumForOrderEntry(e, order, orderPrices, orderTaxes, true) -
                                    appliedDiscounts.GetDiscountSumFor(e)),
                        result);
            }
            return result;
        }

        private decimal GetMaxAmountVoucherPrice(IBaseOrder order, Product product, decimal fullCount, IVoucherPaymentItem voucherItem, IOrderPrices orderPrices) {
            // A zero quantity gives a zero cap, and a positive fullCount means at least one entry
            // matched, so the First call below finds one.
            if (fullCount > decimal.Zero) {
                var firstOrderEntry = order.Items.WithIncludedChildren().First(entry => entry.Dish == product);
                // The unit price comes from the first matching entry only, so every entry of this
                // product is valued at that price.
                var productPrice = orderPrices[firstOrderEntry].Price;
                // Units paid are capped by both the order quantity and the vouchers' units. With
                // fullCount 3, Nominal 1 and Count 2 this gives 2 units, and at price 150 that is
                // 300 before currency rounding.
                var countForCalc = Math.Min(fullCount, Nominal * voucherItem.Count);
                return CurrencyHelper.CurrencySpecificMoneyRound(countForCalc * productPrice, false);
            }
            return decimal.Zero;
        }

        public override decimal GetSpecialExactSum(decimal currentSum, decimal maxNonCashSum, IPaymentItem paymentItem, IBaseOrder order, IReadOnlyCollection<IAppliedDiscountItem> discounts, IOrderPrices orderPrices, IOrderTaxes orderTaxes) {
            var voucherItem = paymentItem as VoucherPaymentItem;
            if (voucherItem == null) {
                throw new BrarovoException("Wrong payment type");
            }

            if (!HasNominal) {
                return base.GetSpecialExactSum(currentSum, maxNonCashSum, paymentItem, order, discounts, orderPrices, orderTaxes);
            }

            // The exact sum is the voucher maximum, further limited by the non-cash ceiling passed
            // in; currentSum is not used on this path.
            return Math.Min(GetMaxPaymentSum(voucherItem, order, orderPrices, discounts, orderTaxes), maxNonCashSum);
        }

        public override decimal GetMaxPrepaySum(IBaseOrder order, IPaymentItem paymentItem, IOrderPrices orderPrices) {
            var voucherItem = paymentItem as VoucherPaymentItem;
            if (voucherItem == null) {
                throw new BrarovoException("Wrong payment type");
            }

            // Follows the same amount-nominal rule as GetMaxPaymentSum, but fullCount is the
            // entries' Amount rather than their PayableAmount, and no discounts or taxes are
            // involved.
            if (IsAmountNominal) {
                if (applyToSelectedProductsAndGroupsOnly && productsAndGroups.Any(p => p is Product)) {
                    var product = productsAndGroups.OfType<Product>().First();
                    var fullCount = order.Items.WithIncludedChildren().Where(i => i.Dish == product).Sum(i => i.Amount);
                    return GetMaxAmountVoucherPrice(order, product, fullCount, voucherItem, orderPrices);
                }
                return decimal.Zero;
            }
            // Otherwise the prepay cap is just Nominal times the voucher count, with no product
            // restriction.
            return Nominal * voucherItem.Count;
        }

        public override IOrderPaymentTransaction CreatePaymentTransaction(IBaseOrderBuilder orderBuilder, IOrderCloseParameters closeParameters, IPaymentItem paymentItem) {
            // The direct cast throws InvalidCastException for a non-voucher item. These creation
            // methods, unlike the sum methods, raise no BrarovoException.
            var voucherItem = (VoucherPaymentItem)paymentItem;
            // Looks up which register id and non-cash default flag the event's cash register
            // assigns to this payment's base type.
            var cashRegister = closeParameters.PaymentEvent.CashRegister.GetPaymentTypeToRegisterIdMapping(paymentItem.BaseType);

            return new VoucherOrderTransaction(
                    this,
                    paymentItem.Sum,
                    closeParameters.BuildPaymentEvent(orderBuilder),
                    TransactionType,
                    cashRegister.RegisterId,
                    cashRegister.IsDefaultNonCash,
                    closeParameters.ExternalCashDrawer,
                    paymentItem.IsPurchase(),
                    paymentItem.IsWaiterDebt) {
                        PaymentComment = paymentItem.Comment,
                        VouchersNum = voucherItem.Count,
                        Nominal = Nominal,
                        NullableIsHiddenOnCashRegister = closeParameters.NeedHideOnCashRegister,
                        IsFiscalizedExternally = paymentItem.IsFiscalizedExternally
                    };
        }

        public override IOrderPrepayTransaction CreatePrepayTransaction(IOrderPrepayInfo evt, IPaymentItem prepayItem, ICashRegister cashRegister) {
            var voucherItem = (VoucherPaymentItem)prepayItem;
            var cashRegisterMapping = cashRegister.GetPaymentTypeToRegisterIdMapping(prepayItem.BaseType);
            return new VoucherOrderPrepayTransaction(
                    evt,
                    cashRegisterMapping.RegisterId,
                    cashRegisterMapping.IsDefaultNonCash,
                    prepayItem.IsPurchase(),
                    prepayItem.IsWaiterDebt) {
                        PaymentComment = prepayItem.Comment,
                        VouchersNum = voucherItem.Count,
                        Nominal = Nominal,
                        IsFiscalizedExternally = prepayItem.IsFiscalizedExternally,
                        IsProcessedAsDiscount = prepayItem.IsProcessedAsDiscount,
                        IsFiscalizedAsDiscount = prepayItem.IsFiscalizedAsDiscount,
                    };
        }

        public override IOrderPrepayClosedTransaction CreatePrepayClosedTransaction(IPaymentItem prepayItem, IUser cashier, ICafeSession cafeSession, Guid orderId, ICashRegister cashRegister, ICashDrawer externalCashDrawer) {
            var voucherItem = (VoucherPaymentItem)prepayItem;
            var cashRegisterMapping = cashRegister.GetPaymentTypeToRegisterIdMapping(prepayItem.BaseType);
            return new VoucherOrderPrepayClosedTransaction(
                    this,
                    prepayItem.Sum,
                    cafeSession,
                    orderId,
                    cashier,
                    cashRegisterMapping.RegisterId,
                    cashRegisterMapping.IsDefaultNonCash,
                    externalCashDrawer,
                    prepayItem.IsPurchase(),
                    prepayItem.IsWaiterDebt) {
                        PaymentComment = prepayItem.Comment,
                        VouchersNum = voucherItem.Count,
                        Nominal = Nominal,
                        IsFiscalizedExternally = prepayItem.IsFiscalizedExternally,
                        IsProcessedAsDiscount = prepayItem.IsProcessedAsDiscount,
                        IsFiscalizedAsDiscount = prepayItem.IsFiscalizedAsDiscount
                    };
        }

        protected override Brarovo.Data.PaymentType CreatePaymentType() {
            var rmsEntity = new Brarovo.Data.VoucherPaymentType(Id, new Brarovo.Data.LocalizableValue(Name), PaymentGroup);
            WriteFields(rmsEntity);
            // IsAmountNominal is set after WriteFields, so the data entity carries this value
            // whatever WriteFields wrote.
            rmsEntity.IsAmountNominal = IsAmountNominal;
            return rmsEntity;
        }

    }
}
