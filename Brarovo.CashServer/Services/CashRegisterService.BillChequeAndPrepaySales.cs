/*
 * Turns orders and prepayments into fiscal cheque lines (ChequeSale) and bill tasks for a cash
 * register, and decides whether an order needs a cheque with a payable sum. GetChequeSaleItem
 * builds one line for an order entry. It gathers marking codes, regional fiscal data, item
 * category and price, then returns either a per-unit line or a single "calculated" line whose name
 * carries the weight. When a marked unit split is requested through markIndex and
 * markedUnitIndices, the static helpers below narrow codes, mark and price to that single unit.
 * GetBillChequeTask computes prices, then discounts, then taxes, because each later step consumes
 * the earlier results, and then fills the bill. The prepay methods overwrite task.ResultSum and
 * append lines to task.Sales.
 */
using Brarovo.CashServer.Data.Entities.CashServerEntities.Discounts;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Discounts;
using Brarovo.CashServer.Services.Data.FrontAgentMessages;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.PriceList;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.CashServer.Services.Helpers;
using Brarovo.CashServer.Services.Licensing;
using ILicensingService = Brarovo.CashServer.Services.Licensing.ILicensingService;
using Brarovo.CashServer.UpgradeTool.Core.Extensions;
using Brarovo.Common;
using Brarovo.Data;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.Barcodes;
using Brarovo.Framework.Common.Currency;
using Brarovo.Framework.Ipc.Wcf;
using IxteMex.Api;
using IxteMex.Api.Attributes;
using IxteMex.Api.Exceptions;
using IxteMex.Api.UI;
using IxteMex.PrintTemplates;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using FrontApi = IxteMex.Api;
using ChequeLocalResources = IxteMex.Localization.Resources.ChequeLocalResources;
using CashServerLocalResources = IxteMex.Localization.Resources.CashServerLocalResources;
using ChequeTask = Brarovo.Data.ChequeTask;

namespace Brarovo.CashServer.Services
{
    internal sealed partial class CashRegisterService : ServiceBase, ICashRegisterService, IDisposable
    {
        /// <summary>
        /// Builds a discount line whose percent and sum are both negated. For an
        /// AppliedPaymentDiscountItem the percent base also includes excludedVatSum: with orderSum
        /// 200 and excludedVatSum 20 the base passed to CalculateDiscountPercent is 220. Every
        /// other applied item uses 200.
        /// </summary>
        private static ChequeTaskDiscountIncreaseItem ConvertSimpleDiscountItem(
            IAppliedDiscountItem appliedDiscountItem,
            IDiscountItem simpleDiscountItem,
            decimal orderSum,
            decimal excludedVatSum)
        {
            // Both items are checked before any member is read, so a null fails here and not
            // inside the percent calculation.
            if (appliedDiscountItem == null) throw new ArgumentNullException("appliedDiscountItem");
            if (simpleDiscountItem == null) throw new ArgumentNullException("simpleDiscountItem");

            var sumWithExclVat = appliedDiscountItem is AppliedPaymentDiscountItem ? orderSum + excludedVatSum : orderSum;
            var discountPercentsRoundedThreeChars = DiscountHelper.CalculateDiscountPercent(
                sumWithExclVat,
                appliedDiscountItem.GetDiscountSum(),
                true);

            // Negating the percent and the sum makes the printed item a decrease. The label comes
            // from the discount type's PrintableName, not from the applied item.
            return new ChequeTaskDiscountIncreaseItem(
                simpleDiscountItem.Type.PrintableName,
                -discountPercentsRoundedThreeChars,
                -appliedDiscountItem.GetDiscountSum());
        }

        /// <summary>
        /// Builds the cheque line for one order entry. When markIndex is set, the line covers only
        /// that marked unit. The fast path returns price × quantity. Otherwise the method falls
        /// back to one line of quantity 1 priced at the entry's total cost.
        /// </summary>
        private static ChequeSale GetChequeSaleItem(
            IDishOrderEntry orderEntry,
            IProductSize productSize,
            ICashRegister cashRegister,
            decimal nds,
            string taxId,
            int fiscalSection,
            IBaseOrderGuest guest,
            IOrderPrices orderPrices,
            IOrderTaxes orderTaxes,
            bool isTaxable,
            bool isCalculated,
            ICookingPlaceType cookingPlaceType,
            ChequeSale.ChequeTransferType transferType,
            ILicensingService licensingService,
            IConfigService configService,
            IMessageService messageService,
            IReadOnlyList<int> markedUnitIndices,
            int? markIndex = null)
        {
            // Used only by the fallback line, where the whole entry is sold as a single item at
            // its cost.
            var amount = 1;
            var isUkraineFiscalizationEnabled =
                licensingService.IsRegionalFeatureAllowed(RegionalFeatureId.ENFORCE_UKRAINE_FISCALIZATION);
            var uzRegulationSatisfied =
                licensingService.IsRegionalFeatureAllowed(RegionalFeatureId.UZ_CASH_REGISTER_REQUIREMENTS);
            // The guest is dereferenced only when the config asks for guest names in the cheque.
            // Otherwise GuestName stays null.
            var name = configService.CashServerConfig.SendGuestInCheque ? guest.Name : null;
            var orderEntryName = orderEntry.GetEntryLocalizedName();
            // A product size adds its name through the localized format. Without a size, the plain
            // entry name is used.
            var shortName = productSize == null
                ? orderEntryName
                : string.Format(ChequeLocalResources.ProductNameWithSizeFormat, orderEntryName, productSize.Name);
            var gtinCode = orderEntry.Dish.GetGtinCode();
            var taricCode = orderEntry.Dish.OuterEconomicActivityNomenclatureCode?.OuterEanCode;
        
            // With a markIndex these are the unit's own codes and mark. Without one they are the
            // entry's codes and CommodityMark barcode.
            var markingCodesAndMark = GetMarkingCodesAndMark(orderEntry, markIndex);
            var criptoSig = markingCodesAndMark.Item1;
            var mark = markingCodesAndMark.Item2;

            var commodityMark = GetCommodityMarkInfo(orderEntry, markedUnitIndices, markIndex);

            // FFD 1.2 data is produced only for registers reporting OFD version 1.2 or higher.
            // Older registers get null here and the line falls back as the inline comment says.
            var ffd12 = cashRegister.IsOfdVersion12OrHigher
                ? orderEntry.GetFfd12ChequeSaleData(commodityMark, false)
                : null;
        
            string itemArticle = null;
            // A commodity code is derived from the mark only for OFD or Webkassa registers below
            // FFD 1.2. On failure the method adds a warning under the register's name and logs a
            // debug hint, but it still builds the line with a null CommodityCode.
            if (!string.IsNullOrEmpty(mark))
            {
                if (cashRegister.IsOfdSupported || cashRegister.IsOfdVersionWebkassa)
                {
                    if (!cashRegister.IsOfdVersion12OrHigher)
                    {
                        itemArticle = orderEntry.TryConvertMarkToCommodityCode(commodityMark);
                        if (itemArticle == null)
                        {
                            messageService.AddWarningMessage(
                                string.Format(CashServerLocalResources.FailedToExtractCommodityCode, orderEntry.Dish),
                                cashRegister.Name);
                            LogFactory.Instance.GetLogger(orderEntry.GetType())
                                .Debug("Try configuring barcode scanner as COM-connected");
                        }
                    }
                }
            }
        
            var ukraineChequeSaleData = isUkraineFiscalizationEnabled
                    ? orderEntry.GetUkraineChequeSaleData((orderEntry as IProductOrderItem)?.Barcode)
                    : null;

            // Uzbek data is attached only when the regional feature is allowed and the dish has a
            // non-empty UzFiscalCode.
            var uzChequeSaleData =
                uzRegulationSatisfied && !orderEntry.Dish.UzFiscalCode.IsNullOrEmpty()
                    ? new UzChequeSaleData(orderEntry.Dish.UzFiscalCode)
                    : null;
        
            var kzChequeSaleData = cashRegister.IsOfdVersionWebkassa
                ? orderEntry.GetKzChequeSaleData()
                : null;

            var committent = cookingPlaceType.Committent;
            // The contractor is built only when the cooking place type has a committent. Otherwise
            // Contractor is null.
            var committentAndAgent = committent != null
                ? new Contractor(committent.Name, committent.TaxpayerIdNumber, committent.CellPhone, committent.FfdAgentType)
                : null;
        
            // True when any non-null unit group holds a code flagged FractionalAmount. Null unit
            // groups are skipped rather than dereferenced.
            var hasFracCodes = orderEntry.Codes != null &&
                               orderEntry.Codes.Any(unit => unit != null && unit.Any(code => code.Flags.HasFlag(IdentifierCodeFlags.FractionalAmount)));

            // A price of 1 is chosen only for FFD 1.2+ entries with fractional codes that are not
            // sold from balance and are not under Ukrainian fiscalization. This value feeds only
            // the isPriceFracAmount check below.
            var itemPrice = cashRegister.IsOfdVersion12OrHigher && hasFracCodes && !orderEntry.Dish.UseBalanceForSell  && !isUkraineFiscalizationEnabled
                ? 1m
                : orderPrices[orderEntry].PayableAmount;

            string itemCategoryId;
            // Prepay payments and refunds always take the configured prepay category. Other lines
            // take the dish category, and if that equals the payment category, the transfer type
            // becomes PAYMENT_CREDIT for CREDITPAY dishes or PAYMENT for everything else.
            if (transferType.In(ChequeSale.ChequeTransferType.PREPAY_PAYMENT, ChequeSale.ChequeTransferType.PREPAY_PAYMENT_REFUND))
            {
                itemCategoryId = configService.CafeSetup.Instance.PrepayItemCategory.Code;
            }
            else
            {
                itemCategoryId = orderEntry.Dish.ItemCategory?.Code;
                if (itemCategoryId == configService.CafeSetup.Instance.PaymentItemCategory.Code)
                {
                    transferType = orderEntry.Dish.TransferType != null && orderEntry.Dish.TransferType == ProductTransferType.CREDITPAY
                        ? ChequeSale.ChequeTransferType.PAYMENT_CREDIT
                        : ChequeSale.ChequeTransferType.PAYMENT;
                }
            }
        
            List<FiscalTag> fiscalTags = null;
            // Only when this licensing module is present are Kazakh fiscal tags read from the dish
            // barcodes. Webkassa registers then also take their product name from those barcodes.
            if (licensingService.IsModulePresent(21100502))
            {
                fiscalTags = KzChequeSaleHelper.GetKzFiscalTags(orderEntry.Dish.Barcodes)?.ToList();

                if (cashRegister.IsOfdVersionWebkassa)
                {
                    shortName = KzChequeSaleHelper.GetKzNGtinProductName(orderEntry.Dish.Barcodes, shortName);
                }
            }
            
            // Set when the FFD 1.2 data marks a fractional amount but the price above is not 1.
            // Such a line always goes to the fallback branch.
            var isPriceFracAmount = ffd12 is { IsFractionalAmount: true } && itemPrice != 1m;
            var pricePerAmount = CalculatePriceAndAmount(orderEntry, orderPrices, orderTaxes, markedUnitIndices,
                                markIndex);
            var pricePerUnit = pricePerAmount.Item1;
            var itemAmount = pricePerAmount.Item2;
            // The fast path is taken only when the register computes item sums, the quantity is
            // positive, and the rounded price × quantity exactly matches the expected sum. That
            // expected sum is the unit price for a split unit, or CostWithAllTaxes + DiscountSum
            // otherwise. Example: price 50 × 3 = 150 must equal cost 140 + discount 10. On any
            // mismatch, code falls through so the printed total is never off by rounding.
            if (CurrencyHelper.CalculateItemSumOnCashRegister && itemAmount > 0m)
            {
                if (CurrencyHelper.CurrencySpecificMoneyRound(pricePerUnit * itemAmount) ==
                    (markIndex != null
                        ? pricePerUnit
                        : orderTaxes[orderEntry].CostWithAllTaxes + orderTaxes[orderEntry].DiscountSum) && !isPriceFracAmount)
                {
                    return new ChequeSale(
                        shortName,
                        pricePerUnit,
                        itemAmount,
                        fiscalSection,
                        nds, 0, 0, 0)
                    {
                        Code = orderEntry.Dish.Num,
                        ProductId = orderEntry.Dish.Id,
                        GuestName = name,
                        IsTaxable = isTaxable,
                        IsCalculated = isCalculated,
                        TaxId = taxId,
                        GtinCode = gtinCode,
                        Contractor = committentAndAgent,
                        ItemCategory = itemCategoryId,
                        TransferType = transferType,
                        CommodityCode = itemArticle,
                        CommodityMark = mark,
                        TaricCode = taricCode,
                        //if no ffd12 data available, use ffd105
                        Ffd12 = ffd12,
                        KzChequeSaleData = kzChequeSaleData,
                        UkraineChequeSaleData = ukraineChequeSaleData,
                        UzChequeSaleData = uzChequeSaleData,
                        ProductCategoryName = orderEntry.Category?.Name,
                        MeasuringUnit = orderEntry.Dish.MeasuringUnit.ConvertToInfo(),
                        Codes = criptoSig,
                        OrderItemIds = new() { orderEntry.Id },
                        FiscalTags = fiscalTags
                    };
                }
            }

            // Fallback: one line with quantity 1 priced at the full cost. The weight and unit are
            // folded into the printed name, while NameInfo keeps name, weight and unit separate.
            var prices = CalculateDisplayValues(orderEntry, orderPrices, orderTaxes, pricePerUnit, markedUnitIndices,
                                markIndex);
            var weight = prices.Item1;
            var cost = prices.Item2;
            return new ChequeSale(
                string.Format(ChequeLocalResources.CalculatedChequeSaleFormat, shortName, PrintUtils.FormatAmount(weight),
                    orderEntry.Dish.MeasuringUnit.Name),
                cost,
                amount,
                fiscalSection,
                nds, 0, 0, 0)
            {
                Code = orderEntry.Dish.Num,
                ProductId = orderEntry.Dish.Id,
                GuestName = name,
                IsTaxable = isTaxable,
                IsCalculated = isCalculated,
                TaxId = taxId,
                NameInfo = new ChequeSaleNameInfo(shortName, weight, orderEntry.Dish.MeasuringUnit.Name),
                GtinCode = gtinCode,
                Contractor = committentAndAgent,
                ItemCategory = itemCategoryId,
                TransferType = transferType,
                CommodityCode = itemArticle,
                CommodityMark = mark,
                TaricCode = taricCode,
                //if no ffd12 data available, use ffd105
                Ffd12 = ffd12,
                KzChequeSaleData = kzChequeSaleData,
                UkraineChequeSaleData = ukraineChequeSaleData,
                UzChequeSaleData = uzChequeSaleData,
                OrderItemIds = new() { orderEntry.Id },
                Codes = criptoSig,
                FiscalTags = fiscalTags
            };
        }

        /// <summary>
        /// In whole-entry mode it returns all identifier codes and the entry's mark barcode. In
        /// unit mode the mark is the first code of the unit's first group, or the entry barcode
        /// when that unit has no codes.
        /// </summary>
        private static (IReadOnlyList<IReadOnlyList<ChequeSaleIdentifierCode>>? criptoSig, string mark)
            GetMarkingCodesAndMark(IDishOrderEntry orderEntry,
                int? markIndex)
        {
            if (markIndex == null)
            {
                var codes = orderEntry.GetChequeSaleIdentifierCodes();
                var barcode = orderEntry.CommodityMark?.MarkBarcode;
                return (codes, barcode);
            }

            var unitCodes = orderEntry.GetChequeSaleIdentifierCodes(markIndex.Value);
            var unitBarcode = unitCodes is { Count: > 0 } && unitCodes[0].Count > 0
                ? unitCodes[0][0].Code
                : orderEntry.CommodityMark?.MarkBarcode;
            return (unitCodes, unitBarcode);
        }

        /// <summary>
        /// Returns the entry's own mark unless a split is requested. In split mode it parses the
        /// first code of the selected unit, while keeping the entry's container and fractional
        /// amount. An index outside Codes or an empty unit falls back to the entry mark.
        /// </summary>
        private static ICommodityMarkInfo GetCommodityMarkInfo(IDishOrderEntry orderEntry,
            IReadOnlyList<int> markedUnitIndices, int? markIndex)
        {
            if (!IsMarkedUnitSplitRequested(markIndex, markedUnitIndices))
            {
                return orderEntry.CommodityMark;
            }

            if (markIndex!.Value >= 0 && markIndex.Value < orderEntry.Codes.Count)
            {
                var unitCodes = orderEntry.Codes[markIndex.Value];
                if (unitCodes is { Count: > 0 })
                {
                    return new CommodityMarkInfo(
                        BarcodeHelper.Parse(unitCodes[0].Code.Value),
                        orderEntry.CommodityMark?.Container,
                        orderEntry.CommodityMark?.FractionalAmount);
                }
            }

            return orderEntry.CommodityMark;
        }

        /// <summary>
        /// Adds each unit's share of DiscountSum back to PriceWithAllTaxes, so the line price is
        /// the price before discount. Example: PayableAmount 2, DiscountSum 10, price 45 gives 45 +
        /// 5 = 50 per unit with amount 2. A PayableAmount of 0 skips the division. In split mode
        /// the total price × Amount is handed to TryDistributeByMarkedUnits and the amount becomes
        /// 1.
        /// </summary>
        private static (decimal pricePerUnit, decimal amount) CalculatePriceAndAmount(IDishOrderEntry orderEntry,
            IOrderPrices orderPrices, IOrderTaxes orderTaxes, IReadOnlyList<int> markedUnitIndices, int? markIndex)
        {
            var baseAmount = orderPrices[orderEntry].PayableAmount;
            var discountPerItem = baseAmount == 0 ? 0 : orderTaxes[orderEntry].DiscountSum / baseAmount;
            var priceWithAllTaxes = orderTaxes[orderEntry].PriceWithAllTaxes + discountPerItem;
            if (!IsMarkedUnitSplitRequested(markIndex, markedUnitIndices))
            {
                return (priceWithAllTaxes, baseAmount);
            }

            return (TryDistributeByMarkedUnits(priceWithAllTaxes * orderEntry.Amount, markIndex, markedUnitIndices), 1);
        }

        /// <summary>
        /// Supplies the weight and cost printed by the fallback line. A split unit shows weight 1
        /// and its own unit price. Otherwise it shows the entry Amount and CostWithAllTaxes +
        /// DiscountSum, the same total the fast path compares against.
        /// </summary>
        private static (decimal pricePerUnit, decimal cost) CalculateDisplayValues(IDishOrderEntry orderEntry,
            IOrderPrices orderPrices, IOrderTaxes orderTaxes, decimal pricePerUnit, IReadOnlyList<int> markedUnitIndices,
            int? markIndex)
        {
            if (IsMarkedUnitSplitRequested(markIndex, markedUnitIndices))
            {
                return (1, pricePerUnit);
            }

            return (orderEntry.Amount,
                orderTaxes[orderEntry].CostWithAllTaxes + orderTaxes[orderEntry].DiscountSum);
        }
    
        /// <summary>
        /// Builds a bill (pre-cheque) task without payments. Prices come first, then discounts
        /// applied to those prices, then payment discounts, then taxes that depend on both.
        /// </summary>
        private BillTask GetBillChequeTask(
            ICashRegister cashRegister,
            IBaseOrder order,
            IUser? cashier,
            bool storno)
        {
            if (cashRegister == null) throw new ArgumentNullException("cashRegister");
            if (order == null) throw new ArgumentNullException("order");

            // ToList materializes the discounts once, so the payment discount and tax calculations
            // see the same applied set.
            var task = new Data.AgentTasks.BillTask(true, Guid.NewGuid(), cashRegister.Id, storno, false)
            {
                CashierName = cashier?.Name ?? string.Empty,
                PrintArticle = configService.Group.Current.PrintArticleOnCheque,
                OrderId = order.Id,
                PrintNds = cashRegister.PrintNds
            };

            FormatTableAndOrderNumber(task, order, cashRegister);

            var orderPrices = this.priceListService.CalculateOrGetFixedPriceInfos(order);
            var discounts = this.discountService.ApplyOrGetFixedDiscounts(order, orderPrices).ToList();

            var paymentDiscounts = order.GetPaymentDiscountsForOrder(
                p => p.IsDiscount(),
                discounts,
                orderPrices);

            var orderTaxes = this.priceListService.CalculateOrGetFixedTaxInfos(order, orderPrices, discounts);

            // An empty payment list is passed because a bill shows amounts only. Nothing is being
            // paid here.
            SetBillData(task,
                order,
                cashRegister,
                Array.Empty<IOrderPaymentCloseParameters>(),
                false,
                discounts,
                paymentDiscounts,
                orderPrices,
                orderTaxes,
                false);

            // Cashier id and taxpayer id are set on the converted DTO. Without a cashier they
            // become Guid.Empty and an empty string, as the name does above.
            var billTask = task.ConvertToDTO<BillTask>();
            billTask.CashierId = cashier?.Id ?? Guid.Empty;
            billTask.CashierTaxpayerId = cashier?.TaxpayerIdNumber ?? string.Empty;
            return billTask;
        }

        /// <summary>
        /// Adds one line for the whole prepayment, priced at resultSum with quantity 1, and sets
        /// ResultSum to match. VAT is applied and the line marked taxable only when the register
        /// prints VAT and a prepay tax category is configured; otherwise the rate is 0.
        /// </summary>
        private void AddSinglePrepayChequeSale(
            ICashRegister cashRegister,
            IBaseOrder order,
            ChequeTask task,
            decimal resultSum) // sum without fraction
        {
            task.ResultSum = resultSum;

            var prepayTaxCategoryId = configService.CafeSetup.Instance.PrepayTaxCategory;
            var fiscalSection = 1;
            var taxId = cashRegister.GetTaxId(prepayTaxCategoryId?.Id);
            var nds = cashRegister.PrintNds;
            var chequeSale = new ChequeSale(
                string.Format(ChequeLocalResources.PrepayForOrder, order.Number),
                resultSum,
                1,
                fiscalSection,
                nds && prepayTaxCategoryId != null ? prepayTaxCategoryId.VatPercent : 0,
                0,
                0,
                resultSum)
            {
                IsTaxable = nds && prepayTaxCategoryId != null,
                TaxId = taxId,
                IsCalculated = prepayTaxCategoryId?.IsCalculated ?? false,
                ItemCategory = configService.CafeSetup.Instance.PrepayItemCategory.Code,
                TransferType = ChequeSale.ChequeTransferType.PAYMENT,
                Ffd12 = GetFfd12Data(cashRegister, null ,true),
                OrderItemIds = null
            };
            task.Sales.Add(chequeSale);
        }

        /// <summary>
        /// Expands each guest root item into its main entries with the parent amount. Each entry is
        /// wrapped as a prepay ExtendedChequeSale, and its dish and modifier lines are added in
        /// order.
        /// </summary>
        private void AddDetailedGuestPrepayChequeSales(
            ICashRegister cashRegister,
            IBaseOrder order,
            ChequeTask task,
            decimal resultSum,
            IReadOnlyCollection<IRootOrderItemBuilder> guestOrderItems,
            IReadOnlyCollection<IAppliedDiscountItem> discounts,
            IReadOnlyCollection<IAppliedDiscountItem> categorizedDiscounts,
            IOrderPrices orderPrices,
            IOrderTaxes orderTaxes)
        {
            task.ResultSum = resultSum;

            var discountData = discounts.ToList();
            var categorizedDiscountData = categorizedDiscounts.ToList();
            foreach (var chequeSale in guestOrderItems
                .SelectMany(
                    rootOrderItem => rootOrderItem.GetMainOrderEntriesWithParentAmount(),
                    (rootOrderItem, dishWithAmount) => new ExtendedChequeSale(
                        dishWithAmount,
                        rootOrderItem,
                        cashRegister,
                        discountData,
                        categorizedDiscountData,
                        order,
                        orderPrices,
                        orderTaxes,
                        ChequeSale.ChequeTransferType.PREPAY_PAYMENT,
                        false,
                        this))
                .ToList()
                .SelectMany(extendedSale => extendedSale.DishAndModifiersChequeSale))
            {
                task.Sales.Add(chequeSale);
                // A sale with a comment is followed directly by a zero-priced, non-taxable comment
                // line in the same section, so the comment prints under its item.
                if (!string.IsNullOrEmpty(chequeSale.Comment))
                {
                    task.Sales.Add(new ChequeSale(chequeSale.Comment, 0, 1, chequeSale.Section, 0, 0, 0, 0)
                    {
                        IsTaxable = false,
                        IsCalculated = false,
                        IsComment = true,
                        Ffd12 = GetFfd12Data(cashRegister, null, false),
                        OrderItemIds = null
                    });
                }
            }
        }


        /// <summary>
        /// Returns false only when a cheque-printing payment of cash, card or credit is present and
        /// the order's result sum exceeds what is already covered. That cover is the prepayments on
        /// this register with cheque printing, plus external fiscalized non-prepay payments.
        /// Example: result 100 with 100 prepaid gives true. With no qualifying payment it is always
        /// true.
        /// </summary>
        private bool IsZeroChequeOrder(
            IBaseOrder order,
            IReadOnlyCollection<IOrderPaymentCloseParameters> paymentCloseParameters,
            ICashRegister cashRegister,
            IOrderPrices orderPrices,
            IReadOnlyCollection<IAppliedDiscountItem> discounts,
            IOrderTaxes orderTaxes)
        {
            if (paymentCloseParameters == null)
            {
                throw new ArgumentNullException(nameof(paymentCloseParameters));
            }

            var cashDebt = 0m;
            var cardDebt = 0m;
            // Only payment types that print a cheque count. Transaction types other than cash,
            // card and credit add to neither sum.
            foreach (var payment in paymentCloseParameters.Where(p => p.PaymentType.PrintCheque))
            {
                if (payment.TransactionType == TransactionType.CASH)
                {
                    cashDebt += payment.Sum;
                }

                if (payment.TransactionType.In(TransactionType.CARD, TransactionType.CREDIT))
                {
                    cardDebt += payment.Sum;
                }
            }

            var paySum = order.Payments
                .Where(p => p.Prepay && !p.IsDiscount() && p.CashRegister == cashRegister && p.Type.PrintCheque)
                .Sum(p => p.Sum);

            var externalPaySum = order.Payments.Where(p => p.IsFiscalizedExternally && !p.Prepay).Sum(p => p.Sum);

            var resultSum = orderService.GetResultSum(
                order, orderPrices, discounts, orderTaxes);

            return !((cashDebt > 0m || cardDebt > 0m) && resultSum > paySum + externalPaySum);
        }

        /// <summary>
        /// Returns null for registers below FFD 1.2. Otherwise the unit is taken from the product's
        /// measuring unit, or is the prepay unit or the default unit when no product is given.
        /// </summary>
        private static Ffd12ChequeSaleData? GetFfd12Data(ICashRegister cashRegister, IProduct product, bool isPrepay)
        {
            if (!cashRegister.IsOfdVersion12OrHigher)
            {
                return null;
            }

            return new Ffd12ChequeSaleData()
            {
                Unit = product != null
                    ? CommodityMarkExtensions.GetFfd12Unit(product.MeasuringUnit)
                    : isPrepay ? CommodityMarkExtensions.GetFfd12UnitForPrepay() : CommodityMarkExtensions.GetDefaultFfd12Unit()
            };
        }

        /// <summary>
        /// Change is subtracted only for a normal sale. Example: cash 500 with change 120 gives
        /// 380, but when printing change or for a storno the full 500 is returned.
        /// </summary>
        public decimal GetCashPaymentSum(IReadOnlyCollection<IOrderPaymentCloseParameters> chequePayments, decimal changeSum,
            bool printChange = false, bool storno = false)
        {
            if (chequePayments == null)
                throw new ArgumentNullException("chequePayments");

            return !(printChange || storno) ? GetCashPayments(chequePayments).Sum(p => p.Sum) - changeSum : GetCashPayments(chequePayments).Sum(p => p.Sum);
        }
    }
}
