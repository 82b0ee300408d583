/*
 * Splits an order item, either a single product or a compound of two components, into parts the
 * user picks in a popup, and checks added amounts against stop-list limits. SplitProduct and
 * SplitCompound follow the same path. They check that the order is editable, take a snapshot of
 * the popup arguments and show the popup. They then take the snapshot again and compare it, so
 * that changes made while the popup was open cancel the split. After that they run the stop-list
 * check and, when needed, a bill-cancel permission check, before calling Order.SplitItem. The
 * three CheckStopList overloads all lead to the private one, which checks limits first per product
 * and size and then per product across all sizes.
 */
namespace IxteMex.Controllers
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Reactive;
    using System.Reactive.Concurrency;
    using System.Reactive.Disposables;
    using System.Reactive.Linq;
    using System.Windows;

    using JetBrains.Annotations;

    using Brarovo.CashServer.Services;
    using Brarovo.CashServer.Services.Data;
    using Brarovo.CashServer.Services.Data.Discounts;
    using Brarovo.CashServer.Services.Data.LockInfo;
    using Brarovo.CashServer.Services.Data.Orders;
    using Brarovo.CashServer.Services.Data.PrintTemplates;
    using Brarovo.CashServer.Services.Data.Reporting;
    using Brarovo.CashServer.Services.EntityBuilders;
    using Brarovo.CashServer.Services.EntityBuilders.Orders;
    using Brarovo.CashServer.Services.EntityBuilders.Suppliers;
    using Brarovo.CashServer.Services.ExceptionInterfaces;
    using Brarovo.CashServer.Services.ExternalOrders;
    using Brarovo.CashServer.Services.Extensions;
    using Brarovo.Data;
    using IxteMex.Common.Shuffle;
    using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;
    using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Extensions;
    using IxteMex.Controllers.Core;
    using IxteMex.Localization.Resources;
    using Brarovo.Framework.Common;

    using IBaseOrder = Brarovo.CashServer.Services.Data.Orders.IBaseOrder;

    // ReSharper disable PossibleInvalidOperationException
    // ReSharper disable AccessToModifiedClosure
    internal partial class OrderEditController
    {
        private abstract partial class StateBaseSelectionMode : StateOrderEditControllerBase
        {
            /// <summary>
            /// The caller's lock token is passed unchanged to Order.SplitItem. An order that is not
            /// editable only shows an error, but a failing CanSplitProduct throws, because it is
            /// treated as a caller error rather than a user situation.
            /// </summary>
            protected virtual void SplitProduct([NotNull] IOrderItemProductModel product, ILockedObjectsToken token)
            {
                if (!this.Order.IsEditable)
                {
                    MessageBox.ShowError(CommonUILocalResources.CantSplitProdurt);
                    return;
                }

                if (!CanSplitProduct(product))
                {
                    throw new InvalidOperationException();
                }

                // The arguments are kept so the same computation can be repeated after the popup
                // closes and compared field by field.
                var popupArguments = this.GetSplitPopupArguments(product.Amount, product.BaseOrderEntry);

                var result = ViewManager.ShowSplitProductPopup(
                    popupArguments.Amount,
                    popupArguments.GuestsCount,
                    popupArguments.DisplayGuests,
                    popupArguments.FractionalAmountForbidden);
                // A null result means the popup was dismissed, and a single part means there is
                // nothing to split, so the order is left untouched.
                if (result == null || result.Parts.Length == 1)
                {
                    return;
                }

                // User might opened the popup but in the mean time the item was changed (for example
                // by Google Assistant if the user used it to edit the order). So we show user a message
                // and don't change the order if something has been changed since the popup
                // was opened.
                if (product.IsDisposed
                    || !this.Order.IsEditable
                    || !product.CanSplitItem()
                    || !popupArguments.Equals(
                        this.GetSplitPopupArguments(product.Amount, product.BaseOrderEntry)))
                {
                    // Translation: Operation cancelled due to unexpected changes in the order.
                    MessageBox.ShowInfo(OrderScreenLocalResources.OperationCanceledDueToConflictingChanges);
                    return;
                }

                // The item's own product amounts are passed as additional amounts, so they are
                // counted on top of the amounts already in the order's added products. A false
                // result silently aborts the split.
                if (!this.CheckStopList(GetAllProductAmounts(product.ProductOrderItem)))
                {
                    return;
                }

                // When the bill was cancelled without confirmation, each entry flagged that way
                // gets its result sum recomputed from fresh prices, discounts and taxes. If any of
                // these sums differs from the confirmed sum, the user must pass a CAN_CANCEL_BILL
                // permission check.
                if (this.Order.Builder.BillCancelledWithoutConfirmation)
                {
                    var orderPrices = Services.PriceList.CalculateOrGetFixedPriceInfos(this.Order.Builder);
                    var discounts = Services.Discounts.ApplyOrGetFixedDiscounts(this.Order.Builder, orderPrices).ToList();
                    var orderTaxes = Services.PriceList.CalculateOrGetFixedTaxInfos(this.Order.Builder, orderPrices, discounts);
                    foreach (var entry in Services.Orders.GetIncludedEntries(this.Order.Builder).Where(e => e.BillCancelledWithoutConfirmation()))
                    {
                        // Round discounts are filtered out before the per-entry result sum is
                        // computed, while the tax computation above still received the full
                        // discount list.
                        var resultSum = Services.Orders.GetOrderEntryResultSum(
                            entry,
                            this.Order.Builder,
                            orderPrices,
                            discounts.Where(d => !d.IsRoundDiscount()).ToList(),
                            orderTaxes);
                        if (entry.ConfirmedResultSum != resultSum)
                        {
                            // A null answer from the permission dialog is taken as refusal and
                            // aborts the split.
                            if (ViewManager.MessageBox.ShowCheckPermission(
                                    Permission.CAN_CANCEL_BILL,
                                    true) == null)
                            {
                                return;
                            }

                            // One granted permission covers every remaining flagged entry, so the
                            // loop stops at the first mismatch.
                            break;
                        }
                    }
                }

                this.Order.SplitItem(product, result.Parts, result.SplitAmongGuests, token);
            }

            /// <summary>
            /// Mirrors SplitProduct, but the popup arguments, the conflict check and the stop-list
            /// amounts come from the compound item and both of its components.
            /// </summary>
            protected virtual void SplitCompound([NotNull] IOrderItemCompoundModel compound, ILockedObjectsToken token)
            {
                if (!this.Order.IsEditable)
                {
                    MessageBox.ShowError(CommonUILocalResources.CantSplitProdurt);
                    return;
                }

                if (!CanSplitCompound(compound))
                {
                    throw new InvalidOperationException();
                }

                var product = compound.CompoundOrderItem;
                // Passing the secondary component means fractional amounts are forbidden only when
                // both components forbid them.
                var popupArguments =
                    this.GetSplitPopupArguments(compound.Amount, product.PrimaryComponent, product.SecondaryComponent);
                var result = ViewManager.ShowSplitProductPopup(
                    popupArguments.Amount,
                    popupArguments.GuestsCount,
                    popupArguments.DisplayGuests,
                    popupArguments.FractionalAmountForbidden);
                if (result == null || result.Parts.Length == 1)
                {
                    return;
                }

                // User might opened the popup but in the mean time the item was changed (for example
                // by Google Assistant if the user used it to edit the order). So we show user a message
                // and don't change the order if something has been changed since the popup
                // was opened.
                if (compound.IsDisposed
                    || !this.Order.IsEditable
                    || !compound.CanSplitItem()
                    || !popupArguments.Equals(this.GetSplitPopupArguments(
                        compound.Amount, 
                        product.PrimaryComponent,
                        product.SecondaryComponent)))
                {
                    // Translation: Operation cancelled due to unexpected changes in the order.
                    MessageBox.ShowInfo(OrderScreenLocalResources.OperationCanceledDueToConflictingChanges);
                    return;
                }

                // The stop-list amounts come from the whole compound item, so both components are
                // counted.
                if (!this.CheckStopList(GetAllProductAmounts(product)))
                {
                    return;
                }

                if (this.Order.Builder.BillCancelledWithoutConfirmation)
                {
                    var orderPrices = Services.PriceList.CalculateOrGetFixedPriceInfos(this.Order.Builder);
                    var discounts = Services.Discounts.ApplyOrGetFixedDiscounts(this.Order.Builder, orderPrices).ToList();
                    var orderTaxes = Services.PriceList.CalculateOrGetFixedTaxInfos(this.Order.Builder, orderPrices, discounts);
                    foreach (var entry in Services.Orders.GetIncludedEntries(this.Order.Builder).Where(e => e.BillCancelledWithoutConfirmation()))
                    {
                        var resultSum = Services.Orders.GetOrderEntryResultSum(
                            entry,
                            this.Order.Builder,
                            orderPrices,
                            discounts.Where(d => !d.IsRoundDiscount()).ToList(),
                            orderTaxes);
                        if (entry.ConfirmedResultSum != resultSum)
                        {
                            if (ViewManager.MessageBox.ShowCheckPermission(
                                    Permission.CAN_CANCEL_BILL,
                                    true) == null)
                            {
                                return;
                            }

                            break;
                        }
                    }
                }

                // The split uses the parts and the guest flag from the popup, under the caller's
                // lock token.
                this.Order.SplitItem(compound, result.Parts, result.SplitAmongGuests, token);
            }

            // Note that we return also the amount which we passed in the arguments, so that
            // the client code can check if the original arguments of the popup exactly match
            // the current arguments and can detect order changes which could have taken place
            // exactly pursuant the popup is open to avoid some weird behaviour.
            private (
                decimal Amount,
                int GuestsCount,
                bool DisplayGuests,
                bool FractionalAmountForbidden) GetSplitPopupArguments(
                    decimal amount,
                    // We suppose that the order item wouldn't be disposed between the method call
                    // and the check for equality of popup arguments (which we do to detect and
                    // handle potentially order changes during the popup). So we don't worry about
                    // disposables here. But anyway hypothetically, if the item is disposed
                    // in the meantime the new popup arguments surely will be different from
                    // the old because the popup arguments rely on the item itself, so we'll detect
                    // the conflicting changes.
                    IDishOrderEntry primaryProduct,
                    IDishOrderEntry secondaryProduct = null)
            {
                // Tuple equality compares all four fields, so a change in amount, guest count,
                // guest display or fraction rule counts as a conflict. Example: if the primary
                // component forbids fractions and the secondary allows them, the flag is false.
                // With no secondary component, only the primary decides.
                return (amount,
                    Order.Guests.Count(),
                    Order.DisplayGuests,
                    primaryProduct.Dish.FractionAmountForbidden(CurrentUser)
                    && (secondaryProduct == null || secondaryProduct.Dish.FractionAmountForbidden(CurrentUser)));
            }

            /// <summary>
            /// Wraps one product and size with its amount in a one-entry dictionary and discards
            /// whether permission was forced.
            /// </summary>
            protected bool CheckStopList(IProduct product, IProductSize productSize, decimal additionalAmount)
            {
                bool permissionForced;
                return this.CheckStopList(new Dictionary<Pair<IProduct, IProductSize>, decimal>
                {
                    { new Pair<IProduct, IProductSize>(product, productSize), additionalAmount }
                }, out permissionForced);
            }

            // product, productSize => additionalAmount
            protected bool CheckStopList(Dictionary<Pair<IProduct, IProductSize>, decimal> additionalAmounts)
            {
                // Same check for many product and size pairs at once; the forced-permission flag
                // is discarded.
                bool permissionForced;
                return this.CheckStopList(additionalAmounts, out permissionForced);
            }

            private bool CheckStopList(Dictionary<Pair<IProduct, IProductSize>, decimal> additionalAmounts,
                out bool permissionForced)
            {
                // A null dictionary throws, while an empty one passes every loop and returns true.
                if (additionalAmounts == null)
                {
                    throw new ArgumentNullException("additionalAmounts");
                }
                // Zero counts as invalid too. The exception reports the first non-positive pair.
                if (additionalAmounts.Any(x => x.Value <= Decimal.Zero))
                {
                    throw new ArgumentOutOfRangeException("additionalAmounts", additionalAmounts.FirstOrDefault(x => x.Value <= Decimal.Zero), "additionalAmounts must be positive");
                }

                permissionForced = false;

                // A stop list that is not strict never blocks, and no prompt is shown.
                if (!Services.Config.StopListIsStrict)
                {
                    return true;
                }

                // Users who already hold CAN_SELL_STOP_LIST pass without a prompt, so
                // permissionForced stays false.
                if (CurrentUser.Allowed(Permission.CAN_SELL_STOP_LIST))
                {
                    return true;
                }

                // Only product models among the added products are counted here; any other item
                // types are excluded by the OfType filter.
                var orderProductAmounts =
                    Order.GetAddedProducts().OfType<IOrderItemProductModel>().SelectMany(product =>
                            GetAllProductAmounts(product.ProductOrderItem)).ToList();

                // Sums amounts per exact product and size pair, so duplicate pairs from different
                // items add up.
                var orderAmounts = orderProductAmounts
                    .GroupBy(productAmount => productAmount.Key)
                    .ToDictionary(productGroup => productGroup.Key, productGroup => productGroup.Sum(productAmount => productAmount.Value));

                // First pass, per exact size. Entries with a null size are skipped here, and a
                // missing stop-list amount means no limit. Example: the order holds 3, the request
                // adds 2 and the limit is 4; 3 + 2 = 5 is more than 4, so the user is prompted.
                foreach (var i in additionalAmounts)
                {
                    if (i.Key.Second == null)
                    {
                        continue;
                    }
                    var amount = Services.StopList.GetAmount(i.Key.First, i.Key.Second);
                    if (!amount.HasValue)
                    {
                        continue;
                    }
                    if (orderAmounts.GetOrDefault(i.Key, 0m) + i.Value <= amount.Value)
                    {
                        continue;
                    }

                    // The first exceeded limit decides the result. If the prompt is granted, the
                    // remaining pairs and the per-product pass are not checked. The outcome is
                    // both stored in permissionForced and returned.
                    return permissionForced = MessageBox.ShowCheckPermission(Permission.CAN_SELL_STOP_LIST) != null;
                }

                // Second pass, per product. Additional amounts for all sizes of a product are
                // summed and checked against the limit stored with a null size.
                var grouppedProductAdditionalAmounts =
                    additionalAmounts.GroupBy(productAmount => productAmount.Key.First).ToList();

                // размер в null заменяем на null, суммируем количества
                var orderProductFullAmounts =
                    orderProductAmounts.GroupBy(productAmount => productAmount.Key.First).ToDictionary(
                        productGroup => productGroup.Key,
                        productGroup => productGroup.Sum(productAmount => productAmount.Value));

                // Example: the request adds 1 of one size and 2 of another, which is 3 in total.
                // The order already holds 2 of the product in any size and the limit is 4; 2 + 3 =
                // 5 is more than 4, so the user is prompted.
                foreach (var i in grouppedProductAdditionalAmounts)
                {
                    var product = i.Key;
                    var productAdditionalAmount = i.Sum(g => g.Value);
                    var productAmount = Services.StopList.GetAmount(product, null);
                    if (!productAmount.HasValue)
                    {
                        continue;
                    }
                    if (orderProductFullAmounts.GetOrDefault(product, 0m) + productAdditionalAmount <= productAmount.Value)
                    {
                        continue;
                    }

                    // As in the first pass, the prompt's answer is final and nothing after it is
                    // checked.
                    return permissionForced = MessageBox.ShowCheckPermission(Permission.CAN_SELL_STOP_LIST) != null;
                }

                // No limit was exceeded in either pass, and permissionForced stays false.
                return true;
            }
        }
    }
}
