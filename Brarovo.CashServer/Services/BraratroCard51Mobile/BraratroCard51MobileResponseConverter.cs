/*
 * Converts the cash server's check-in result and order model into the mobile contract objects sent
 * to mobile clients. The check-in overload maps each loyalty program, each campaign payment wallet
 * and each refill wallet, and reads discounts from the order's fixed applied discounts. The order
 * overload builds one BraratroCard51CommonOrderConverter and passes it down to every item, so all
 * item sums and the order totals come from the same prices, taxes and discounts. Items are
 * flattened into a single list, where each product or compound item is followed by its components
 * and modifiers, and each child is linked to its parent by id. Two enum mappers translate
 * exception codes and program types, and they throw ArgumentOutOfRangeException for any value they
 * do not list.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using braratroCard5.Mobile.Contracts;
using braratroCard5.Mobile.Contracts.Data;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.CashServer.Services.BraratroCard51;
using Brarovo.Data;
using ArgumentOutOfRangeException = System.ArgumentOutOfRangeException;
using OrderItem = braratroCard5.Mobile.Contracts.Data.OrderItem;
using Product = braratroCard5.Mobile.Contracts.Data.Product;
using Discount = braratroCard5.Mobile.Contracts.Data.Discount;

namespace Brarovo.CashServer.Services.BraratroCard51Mobile {
    internal static class BraratroCard51MobileResponseConverter {
        /// <summary>
        /// Every program in the loyalty result produces one ProgramResult. A closed order still
        /// lists each program but gets empty upsale, free-product and manual-condition arrays.
        /// </summary>
        public static CheckinResult ToBizDto(Services.Data.BraratroCard51.Contracts.CheckinResult checkinResult,
            IBaseOrder order) {
            var programResults = new List<braratroCard5.Mobile.Contracts.Data.ProgramResult>();
            foreach (var program in checkinResult.LoyaltyResult.Programs) {
                Upsale[] upsales;
                FreeProduct[] freeProducts;
                ManualCondition[] manualConditions;

                // For a closed order, programs keep their id and name but carry no suggestions.
                if (order.Status == OrderStatus.CLOSED) {
                    upsales = Array.Empty<Upsale>();
                    freeProducts = Array.Empty<FreeProduct>();
                    manualConditions = Array.Empty<ManualCondition>();
                } else {
                    upsales = program.Upsales.Select(u =>
                        new Upsale(u.SuggestionText,
                            u.Products.Select(p => new Product(p.Name, p.Num)).ToArray())).ToArray();

                    // Free products are flattened across all free-product groups of a program, so
                    // two groups holding 2 and 3 products give 5 FreeProduct entries. Sizes become
                    // a list of names, or null when the source has no size list.
                    freeProducts = program.FreeProducts.SelectMany(fp => fp.Products)
                        .Select(p => new FreeProduct(new Product(p.Product.Name, p.Product.Num,
                            p.ProductSizes?.Select(s => s.Name).ToList()))).ToArray();

                    manualConditions = program.ManualConditions.Select(mc => new ManualCondition(mc.Id, mc.Name))
                        .ToArray();
                }

                var programResult =
                    new braratroCard5.Mobile.Contracts.Data.ProgramResult(program.ProgramId, program.Name, upsales,
                        freeProducts, manualConditions);
                programResults.Add(programResult);
            }

            var availablePayments = new List<AvailablePayment>();
            // Payments with an empty campaign id are skipped. Each wallet of a remaining payment
            // becomes one AvailablePayment tagged with that payment's campaign id.
            foreach (var payment in checkinResult.Payments.Where(p => p.MarketingCampaignId != Guid.Empty)) {
                availablePayments.AddRange(payment.PaymentWalletInfos.Select(wi =>
                    new AvailablePayment(wi.Id, wi.Name, wi.PaymentLimit, wi.ProgramType.ToBizDto(),
                        payment
                            .MarketingCampaignId)));
            }

            var futureRefills = new List<FutureRefill>();
            // Each refill wallet becomes one FutureRefill. A program type the private mapper does
            // not list throws here.
            foreach (var refill in checkinResult.Refills) {
                futureRefills.AddRange(refill.RefillWalletInfos.Select(wi =>
                    new FutureRefill(wi.Id, wi.Name, wi.Sum, wi.ProgramType.ToBizDto())));
            }

            // Produces one Discount for each order entry that has a non-zero sum under a fixed
            // applied discount, using the key and value pairs returned by
            // GetNonZeroDiscountSumsByOrderEntry. For example, one discount spread over three
            // entries yields three records that share the same printable type name.
            var discounts = order.Discounts.FixedAppliedDiscounts.SelectMany(
                    appliedDiscount => 
                        appliedDiscount.GetNonZeroDiscountSumsByOrderEntry().Select(
                    pair =>
                        new Discount(pair.Key, pair.Value, appliedDiscount.Discount.Type.PrintableName)))
                        .ToArray();

            return new CheckinResult(order.Id, availablePayments.ToArray(), programResults.ToArray(),
                futureRefills.ToArray(),
                discounts);
        }
        
        /// <summary>
        /// The converter is created once here, so Items, Sum and SumAfterDiscount all read the same
        /// price, tax and discount data. WaiterName and CloseTime are null when the order has no
        /// waiter or no close info.
        /// </summary>
        public static GetOrderResult ToBizDto(Services.Data.Orders.IBaseOrder order) {
            var converter = new BraratroCard51CommonOrderConverter(order);

            return new GetOrderResult {
                Number = order.Number,
                Items = ToBizDto(order, converter),
                OpenTime = order.OpenTime.ToString(Consts.DateTimeFormat),
                WaiterName = order.Waiter?.Name,
                CloseTime = order.CloseInfo?.CloseTime.ToString(Consts.DateTimeFormat),
                Sum = converter.GetSum(),
                SumAfterDiscount = converter.GetSumAfterDiscount()
            };
        }

        /// <summary>
        /// Maps each code to the member of the same name. Any code without a case throws, so a code
        /// added to the source enum also needs a case here.
        /// </summary>
        public static BraratroCard5MobileExceptionCode ToBizDto(this BraratroCard51MobileExceptionCode code) {
            switch (code) {
                case BraratroCard51MobileExceptionCode.ShortCodeIsRequired:
                    return BraratroCard5MobileExceptionCode.ShortCodeIsRequired;
                case BraratroCard51MobileExceptionCode.InvalidShortCodeFormat:
                    return BraratroCard5MobileExceptionCode.InvalidShortCodeFormat;
                case BraratroCard51MobileExceptionCode.CannotFindOrderById:
                    return BraratroCard5MobileExceptionCode.CannotFindOrderById;
                case BraratroCard51MobileExceptionCode.CannotFindOrderByCode:
                    return BraratroCard5MobileExceptionCode.CannotFindOrderByCode;
                case BraratroCard51MobileExceptionCode.AmbiguousOrderByCode:
                    return BraratroCard5MobileExceptionCode.AmbiguousOrderByCode;
                case BraratroCard51MobileExceptionCode.ExceptionWhileCallingToPos:
                    return BraratroCard5MobileExceptionCode.ExceptionWhileCallingToPos;
                case BraratroCard51MobileExceptionCode.CannotGetLockForOrder:
                    return BraratroCard5MobileExceptionCode.CannotGetLockForOrder;
                case BraratroCard51MobileExceptionCode.CannotDeterminePaymentType:
                    return BraratroCard5MobileExceptionCode.CannotDeterminePaymentType;
                case BraratroCard51MobileExceptionCode.PaymentTypeUnavailable:
                    return BraratroCard5MobileExceptionCode.PaymentTypeUnavailable;
                case BraratroCard51MobileExceptionCode.InvalidOrderStatusForUpdate:
                    return BraratroCard5MobileExceptionCode.InvalidOrderStatusForUpdate;
                case BraratroCard51MobileExceptionCode.PaymentAlreadyExist:
                    return BraratroCard5MobileExceptionCode.PaymentAlreadyExist;
                case BraratroCard51MobileExceptionCode.InvalidOrderStatusForCheckin:
                    return BraratroCard5MobileExceptionCode.InvalidOrderStatusForCheckin;
                default:
                    throw new ArgumentOutOfRangeException(nameof(code), code, null);
            }
        }

        /// <summary>
        /// Used for payment wallets and refill wallets. Money, Bonus, Product and Discount map by
        /// name, and anything else throws.
        /// </summary>
        private static braratroCard5.Mobile.Contracts.Data.ProgramType ToBizDto(
            this Services.Data.BraratroCard51.Contracts.ProgramType programType) {
            switch (programType) {
                case Services.Data.BraratroCard51.Contracts.ProgramType.Money:
                    return braratroCard5.Mobile.Contracts.Data.ProgramType.Money;
                case Services.Data.BraratroCard51.Contracts.ProgramType.Bonus:
                    return braratroCard5.Mobile.Contracts.Data.ProgramType.Bonus;
                case Services.Data.BraratroCard51.Contracts.ProgramType.Product:
                    return braratroCard5.Mobile.Contracts.Data.ProgramType.Product;
                case Services.Data.BraratroCard51.Contracts.ProgramType.Discount:
                    return braratroCard5.Mobile.Contracts.Data.ProgramType.Discount;
                default:
                    throw new ArgumentOutOfRangeException(nameof(programType), programType, null);
            }
        }

        /// <summary>
        /// Only non-deleted cooking items are converted, and other item kinds are dropped. Combo
        /// membership is looked up per item against the whole order.
        /// </summary>
        private static OrderItem[] ToBizDto(IBaseOrder order, BraratroCard51CommonOrderConverter orderConverter) {
            if (order == null) {
                throw new ArgumentNullException(nameof(order));
            }

            var result = new List<OrderItem>();
            foreach (var orderItem in order.Items.OfType<ICookingOrderItem>().Where(i => !i.IsDeleted())) {
                var combo = orderItem.TryGetCombo(order);
                result.AddRange(ToBizDto(orderItem, orderConverter, combo));
            }
            return result.ToArray();
        }

        /// <summary>
        /// This is a lazy iterator, so the combo lookup and any exception it raises happen when
        /// AddRange in the caller enumerates it. Cooking items that are neither product nor
        /// compound items yield nothing.
        /// </summary>
        private static IEnumerable<braratroCard5.Mobile.Contracts.Data.OrderItem> ToBizDto(Services.Data.Orders.ICookingOrderItem orderItem,
            BraratroCard51CommonOrderConverter orderConverter, IOrderCombo combo) {
            // Combo information is attached only to the main product entry and to compound
            // components. Modifiers always get null.
            ComboItemInformation comboInfo = null;
            if (combo != null) {
                // Single needs exactly one group whose root item is this item. No match, or more
                // than one, throws InvalidOperationException.
                var groupId = combo.OrderRootItemsByGroups.Single(p => p.Value == orderItem.Id).Key.GroupId;
                comboInfo = new ComboItemInformation(combo.Id, combo.SourceActionId, groupId);
            }

            switch (orderItem) {
                // The product itself is emitted with no parent and with its own size. Each choice
                // binding entry follows it as a Modifier whose parent is the product's id.
                case IProductOrderItem productOrderItem:
                    yield return ToBizDto(productOrderItem, null, orderConverter, OrderItemType.ProductItem, comboInfo,
                        productOrderItem.ProductSize);
                    foreach (var modifier in productOrderItem.ChoiceBindingEntries) {
                        yield return ToBizDto(modifier,
                            productOrderItem.Id, orderConverter, OrderItemType.Modifier, null);
                    }

                    break;
                // The primary component is parented to the compound item's id and takes the
                // compound item's size. Output order is the primary component, then common
                // modifiers, then primary modifiers, then the secondary component and its
                // modifiers.
                case ICompoundOrderItem compoundOrderItem:
                    yield return ToBizDto(compoundOrderItem.PrimaryComponent, compoundOrderItem.Id,
                        orderConverter, OrderItemType.CompoundComponent, comboInfo,
                        compoundOrderItem
                            .ProductSize);
                    // Common modifiers are parented to the primary component's id, not to the
                    // compound item's id.
                    foreach (var modifier in compoundOrderItem.CommonModifiers) {
                        yield return ToBizDto(modifier,
                            compoundOrderItem.PrimaryComponent.Id, orderConverter, OrderItemType.CommonModifier, null);
                    }

                    foreach (var modifier in compoundOrderItem.PrimaryComponent.Modifiers) {
                        yield return ToBizDto(modifier,
                            compoundOrderItem.PrimaryComponent.Id, orderConverter, OrderItemType.Modifier, null);
                    }

                    // The secondary component is optional. When present, it gets the same combo
                    // information and size as the primary component, and its modifiers point to
                    // the secondary component's id.
                    if (compoundOrderItem.SecondaryComponent != null) {
                        yield return ToBizDto(compoundOrderItem.SecondaryComponent,
                            compoundOrderItem.Id, orderConverter,
                            OrderItemType.CompoundComponent, comboInfo, compoundOrderItem.ProductSize);
                        foreach (var modifier in compoundOrderItem.SecondaryComponent.Modifiers) {
                            yield return ToBizDto(modifier,
                                compoundOrderItem.SecondaryComponent.Id, orderConverter, OrderItemType.Modifier, null);
                        }
                    }

                    break;
            }
        }

        /// <summary>
        /// Builds one contract item from a dish entry. Both sums come from
        /// BraratroCard51OrderItemConverter using the shared converter's prices, taxes, applied
        /// discounts and order, so they agree with the order totals. productSize defaults to null,
        /// which leaves the size name null, as happens for every modifier.
        /// </summary>
        private static braratroCard5.Mobile.Contracts.Data.OrderItem ToBizDto(Services.Data.Orders.IDishOrderEntry orderEntry,
            Guid? parentId,
            BraratroCard51CommonOrderConverter orderConverter, OrderItemType type,
            ComboItemInformation comboItemInformation, Services.Data.IProductSize productSize = null) {
            if (orderEntry == null) {
                throw new ArgumentNullException(nameof(orderEntry));
            }

            var itemSum = BraratroCard51OrderItemConverter.GetItemSum(
                orderEntry,
                orderConverter.OrderPrices,
                orderConverter.OrderTaxes,
                orderConverter.AppliedDiscounts,
                orderConverter.Order);

            var itemSumAfterDiscount = BraratroCard51OrderItemConverter.GetItemSumAfterDiscount(
                orderEntry,
                orderConverter.OrderPrices,
                orderConverter.OrderTaxes,
                orderConverter.AppliedDiscounts,
                orderConverter.Order);

            // Amount is passed unchanged, while the dish supplies the product number and name.
            // Type and parentId let the client rebuild the hierarchy from the flat list.
            return new braratroCard5.Mobile.Contracts.Data.OrderItem(orderEntry.Id, parentId, orderEntry.Dish.Num,
                orderEntry.Dish.Name, orderEntry.Amount, itemSum, itemSumAfterDiscount, productSize?.Name, type,
                comboItemInformation);
        }
    }
}
