/*
 * Builds one payment summary per cash register for an order whose dish entries are split across
 * registers. Each summary holds the entries' cost with VAT, the prepayments, the entry count and a
 * point-of-sale label. Prices, non-round discounts and taxes are computed once for the whole
 * order. Entries grouped by register are then joined with the order's prepayments, whose remote
 * registers are mapped to local ones. Empty registers are dropped, the rest sorted by label, and a
 * main label chosen.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.PriceList;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Common.Ui;
using Brarovo.Framework.Common;
using IxteMex.Common.MvcFramework.ModelInterfaces;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Localization.Resources;

namespace IxteMex.Model 
{
	sealed class MultiCashRegistersPaymentModeSelectionModel : DisposableModelBase<MultiCashRegistersPaymentModeSelectionModel>, IMultiCashRegistersPaymentModeSelectionModel
    {
        /// <summary>
        /// Immutable per-register result; only the point-of-sale name is null-checked, so the
        /// register may be null.
        /// </summary>
        private sealed class CashRegisterPaymentInfoModel : ICashRegisterPaymentInfoModel
        {
            public CashRegisterPaymentInfoModel(ICashRegister cashRegister, decimal paymentSum, decimal prepaymentsSum, int itemsCount, string pointOfSaleName, bool isPointOfSaleDefault)
            {
                if (pointOfSaleName == null) throw new ArgumentNullException("pointOfSaleName");
                CashRegister = cashRegister;
                PaymentSum = paymentSum;
				PrepaymentsSum = prepaymentsSum;
				ItemsCount = itemsCount;
                PointOfSaleName = pointOfSaleName;
                IsPointOfSaleDefault = isPointOfSaleDefault;
            }

            public string PointOfSaleName { get; }

            public bool IsPointOfSaleDefault { get; }

            public ICashRegister CashRegister { get; }

            public decimal PaymentSum { get; }

            public decimal PrepaymentsSum { get; }

            public int ItemsCount { get; }
        }

        public IReadOnlyList<ICashRegisterPaymentInfoModel> PaymentInfos { get; }

        public string MainPointOfSaleName { get; }

        public MultiCashRegistersPaymentModeSelectionModel(IGroup currentGroup,
		                                                   IEnumerable<Pair<ICashRegister, IDishOrderEntry>> cashRegisterWithEntry,
		                                                   IBaseOrder order)
        {
            // Points of sale without a register are skipped because they cannot be keys. When
            // several share a register, the default one wins, then the smallest name, then the
            // smallest Id. For example, two non-default points "Hall" and "Bar" on one register
            // map to "Bar".
            var cashRegisterToPointOfSale = currentGroup.PointsOfSale
                                                        .Where(pos => pos.CashRegister != null)
                                                        .GroupBy(pos => pos.CashRegister)
                                                        .ToDictionary(g => g.Key, 
                                                                      g => g.OrderByDescending(i => i.IsDefault).ThenBy(i => i.Name).ThenBy(i => i.Id).First());

            // Taxes need both the prices and the applied discounts, so these three calls must run
            // in this order.
            IOrderPrices orderPrices = ServiceFactory.Instance.PriceList.CalculateOrGetFixedPriceInfos(order);
            // Round discounts are filtered out before the tax calculation, so they do not affect
            // the per-entry costs used below.
            var appliedDiscounts = ServiceFactory.Instance.Discounts.ApplyOrGetFixedDiscounts(order, orderPrices)
                                                 .Where(discount => !discount.IsRoundDiscount()).ToList();
            IOrderTaxes orderTaxes = ServiceFactory.Instance.PriceList.CalculateOrGetFixedTaxInfos(order, orderPrices, appliedDiscounts);

            // Entries with a null register are dropped before grouping. Registers that have
            // prepayments but no entries still come through the join.
            var paymentInfos = cashRegisterWithEntry
                .Where(pair => pair.First != null)
                .GroupBy(pair => pair.First, pair => pair.Second)
                .FullOuterJoin(order.GetPrepayDictionary(),
                               crWithEntries => crWithEntries.Key,
                               crWithPrepays => currentGroup.GetLocalCashRegisterForRemoteCashRegister(crWithPrepays.Key))
                .Select(e =>
                {
                    decimal paymentSum = 0;
                    decimal prepayments = 0;
                    var itemsCount = 0;
                    // At least one side of the join is present, so the register comes from
                    // whichever side exists; a prepayment's register is mapped to the local one,
                    // as in the join key.
                    var cashRegister = e.First.HasValue ? e.First.Value.Key : currentGroup.GetLocalCashRegisterForRemoteCashRegister(e.Second.Value.Key);

                    var pointOfSale = cashRegisterToPointOfSale.GetOrDefault(cashRegister);
                    if (e.First.HasValue)
                    {
                        // Negative entry costs count as zero: entries costing 120 and -30 give a
                        // payment sum of 120.
                        paymentSum = e.First.Value.Sum(pair => Math.Max(orderTaxes[pair].CostWithVat, 0));
                        // Counts order entries in the group, not item quantities.
                        itemsCount = e.First.Value.Count();
                    }
                    if (e.Second.HasValue)
                    {
                        // Adds up every prepayment item recorded against this register.
                        prepayments = e.Second.Value.Value.Sum(prepayItem => prepayItem.Sum);
                    }

                    if (pointOfSale != null)
                    {
                        return new CashRegisterPaymentInfoModel(cashRegister, paymentSum, prepayments, itemsCount, pointOfSale.Name, pointOfSale.IsDefault);
                    }
                    // A register with no point of sale in the current group gets a label formatted
                    // from its friendly name and is never marked default.
                    return new CashRegisterPaymentInfoModel(cashRegister, paymentSum, prepayments, itemsCount,
                        string.Format(MultiCashRegistersPaymentModeSelectionLocalResources.PointOfSaleDeletedFormat, cashRegister.FriendlyName), false);
                })
                .Where(pos => pos.ItemsCount > 0 || pos.PrepaymentsSum != 0)
                .OrderBy(kvp => kvp.PointOfSaleName)
                .ToList();
            PaymentInfos = paymentInfos;
            // Takes the first default point of sale in the sorted list, otherwise the first entry.
            // An empty list yields an empty string rather than null.
            MainPointOfSaleName = (paymentInfos.FirstOrDefault(x => x.IsPointOfSaleDefault) ?? paymentInfos.FirstOrDefault())?.PointOfSaleName ?? string.Empty;
        }
    }
}
