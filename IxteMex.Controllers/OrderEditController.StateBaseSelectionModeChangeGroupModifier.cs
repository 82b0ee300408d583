/*
 * Edits an order item's group modifier through a popup and prints the order's unprinted items.
 * ChangeGroupModifier gives the popup a proxy of the modifier, with delayed printing and external
 * order edits suspended while it is open. On Ok it recomputes the price from the proxy's
 * selections, checks the client payment limit when the price grows and the stop list when amounts
 * grow. Only then does it apply the proxy to the real modifier. Print sends the chosen items to
 * the order operations controller and, on success, reloads the order from the stored entity.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using JetBrains.Annotations;
using Brarovo.Common.Ui.Keyboard;
using IxteMex.Common;
using IxteMex.Common.MessageBox;
using IxteMex.Common.Ui;
using IxteMex.Common.Ui.MvcFramework.Enums;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;
using IxteMex.Common.Ui.Views.MenuFactory;
using IxteMex.Controllers.Core;
using IxteMex.Controllers.Interfaces;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.FiscalPrinting;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Discounts;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.CashServer.Services.OrderPayments;
using Brarovo.CashServer.Services.PrintOptions;
using Brarovo.CashServer.Services.Settings;
using Brarovo.Framework.Common;
using Brarovo.Framework.Data;

namespace IxteMex.Controllers
{
    /// <summary>
    /// Контроллер для формы редактирования всего заказа.
    /// </summary>
    internal partial class OrderEditController : ControllerWithLocks, IOrderEditController, IKeyboardController
    {
        private abstract partial class StateBaseSelectionMode : StateOrderEditControllerBase
        {
            /// <summary>
            /// Добавляет или Изменяет групповой модификатор
            /// </summary>
            protected bool ChangeGroupModifier(IOrderItemGroupModifierModel groupModifier,
                decimal additionalSumAfterUpdatePrice = 0)
            {
                // A non-editable order returns false before any popup is shown, so nothing is
                // suspended or changed.
                if (!Order.IsEditable)
                {
                    return false;
                }

                DialogResult dialogResult;
                // The popup works on the proxy, not on the modifier, so Cancel or No leaves the
                // modifier as it was; edits reach it only through ApplyProxy below.
                using (var proxy = groupModifier.GetProxy(false))
                {
                    // Both suspensions cover only the popup: the using blocks end before the
                    // dialog result is handled, so the checks and the apply step run with them
                    // lifted.
                    using (Controller.SuspendDelayedPrinting(groupModifier.ParentProduct.CookingItem))
                    {
                        using (Controller.SuspendExternalOrderEdit())
                        {
                            dialogResult = ViewManager.ShowGroupModifierEditorPopup(proxy, barcodeProductSearchController);
                        }
                    }

                    // Any result other than Ok, Cancel or No throws ArgumentOutOfRangeException.
                    switch (dialogResult)
                    {
                        case DialogResult.Ok:
                            // An unchanged proxy returns false without price checks, stop-list
                            // checks or events.
                            if (!groupModifier.HasDifferencesWith(proxy))
                            {
                                return false;
                            }

                            //Сравниваем с ценой группового модификатора, т.к. в случае с обязательным МГ:
                            //1) Выбранные модификаторы пусты, т.к. цена изменяется при выборе позиции.
                            //2) Выбранные позиции - сумма элементов может быть больше цены МГ.
                            var electedOrderPricingTime = Order.Builder.PricingTime;
                            var oldPrice = groupModifier.Price;
                            // Each selection in the proxy is priced as its amount times the
                            // price-list price for the parent's product size. The price list
                            // document and fallback pricing time come from the existing modifier
                            // with the same dish; a new selection gets the document chosen for the
                            // order by schedule and no print time. The order's pricing time, when
                            // set, overrides both. Example: selections of amount 2 at 10 and
                            // amount 1 at 5 give newPrice 25.
                            var newPrice = proxy.Modifiers
                                .Select(availableModifier => new { availableModifier, modifier = groupModifier.Modifiers.FirstOrDefault(m => m.BaseOrderEntry.Dish.Equals(availableModifier.Product.BaseProduct)) })
                                .Select(a => new
                                {
                                    a,
                                    selectedPriceListDocumentId = a.modifier != null
                                        ? a.modifier.BaseOrderEntry.PriceListDocumentId
                                        : Services.PriceList.GetSelectedForOrderPriceListDocumentId(a.availableModifier.Product.BaseProduct, groupModifier.ParentProduct.ProductSize, Order.SelectedPriceListDocumentBySchedule, Order.UseBasePriceListDocument),
                                })
                                .Select(a => new
                                {
                                    a,
                                    printTime = electedOrderPricingTime ?? a.a.modifier?.PrintTime
                                })
                                .Select(a =>
                                    a.a.a.availableModifier.Amount * ServiceFactory.Instance.PriceList.GetPrice(
                                        product: a.a.a.availableModifier.Product.BaseProduct,
                                        productSize: groupModifier.ParentProduct.ProductSize,
                                        priceCategory: Order.Builder.GetPriceCategory(),
                                        priceListDocumentId: a.a.selectedPriceListDocumentId,
                                        pricingTime: a.printTime)).Sum();
                            // The limit is checked only when the new total, including
                            // additionalSumAfterUpdatePrice, exceeds the old price, and only for
                            // the difference. Example: oldPrice 20, newPrice 18, additional 5
                            // gives 23 > 20, so the limit is checked for 3.
                            if (oldPrice < newPrice + additionalSumAfterUpdatePrice)
                            {
                                if (!Controller.CheckClientPaymentsLimit(newPrice - oldPrice + additionalSumAfterUpdatePrice))
                                {
                                    return false;
                                }
                            }

                            //Проверяем стоп-лист
                            var additionalAmount = proxy.Modifiers
                                .Select(proxyChild => new {proxyChild, product = proxyChild.Product.BaseProduct})
                                .Select(a => new
                                {
                                    a,
                                    groupChild = groupModifier.Modifiers.Where(g => g.BaseOrderEntry.Dish.Equals(a.product)),
                                })
                                .Select(a => new
                                {
                                    a,
                                    currentAmount = a.groupChild.Any() ? a.groupChild.Sum(g => g.Amount) : decimal.Zero,
                                })
                                .Select(a => new
                                {
                                    a,
                                    amountDiff = a.a.a.proxyChild.Amount - a.currentAmount,
                                })
                                .Select(a => new
                                {
                                    a,
                                    //If AmountIndependentOfParentAmount is true, then amount does not multiply by parent amount, otherwise it does
                                    additionalAmount = a.a.a.a.proxyChild.AmountIndependentOfParentAmount
                                        ? a.amountDiff
                                        : a.amountDiff * groupModifier.Parent.Amount
                                })
                                .Where(a => a.additionalAmount > decimal.Zero)
                                .Select(a => new KeyValuePair<Pair<IProduct, IProductSize>, decimal>(
                                    new Pair<IProduct, IProductSize>(a.a.a.a.a.product, null),
                                    a.additionalAmount))
                                .ToDictionary(additionalAmount => additionalAmount.Key,
                                    additionalAmount => additionalAmount.Value);

                            // The dictionary holds only positive increases per product, with a
                            // null size in the key. Example: proxy amount 3, current amount 1,
                            // parent amount 2 and an amount that depends on the parent gives (3 -
                            // 1) * 2 = 4. The stop list is consulted only when something grew;
                            // reductions never block the change.
                            if (additionalAmount.Count > 0 && !CheckStopList(additionalAmount))
                            {
                                //Если стоп-лист запрещает добавление хотя бы одного из новых элементов, выходим из метода.
                                return false;
                            }

                            // The events are raised while the modifier still holds its old
                            // selection, with the proxy carrying the new one.
                            FireChangeGroupModifiresEvents(groupModifier, proxy);
                            // Applying the proxy and removing an emptied modifier both happen
                            // inside the scope of a calculator created for the parent product,
                            // which is disposed only after both steps.
                            using (GroupModifierChangeSelectedItemCalculator.Create(groupModifier.ParentProduct))
                            {
                                groupModifier.ApplyProxy(proxy);
                                // When the applied selection leaves nothing chosen, the group
                                // modifier is removed from its parent product.
                                if (groupModifier.IsEmpty)
                                {
                                    //Удаляем групповой модификатор (вверху чека горизонтального вида)
                                    groupModifier.ParentProduct.RemoveModifierOnAmountChange(groupModifier);
                                }
                            }

                            return true;

                        // Cancel and No discard the proxy and report no change.
                        case DialogResult.Cancel:
                        case DialogResult.No:
                            return false;

                        default:
                            throw new ArgumentOutOfRangeException();
                    }
                }
            }

            /// <summary>
            /// Попытаться провести печать.
            /// </summary>
            protected virtual bool Print([NotNull] ILockedObjectsToken token)
            {
                var items = Services.Orders.GetIncludedItems(Order.Builder).ToList();
                // Unprinted items are those without a print time. If any exist, only they are
                // printed; if every item has a print time, all included items are sent again.
                // Example: three items with one unprinted gives a list of one; three printed items
                // gives all three.
                var notPrintedItems = items.Any(orderItem => !orderItem.PrintTime.HasValue) ?
                    items.Where(orderItem => !orderItem.PrintTime.HasValue).ToList() :
                    items;

                // The list is empty only when the order has no included items, and nothing is
                // printed then.
                if (notPrintedItems.Count == 0)
                {
                    return false;
                }

                // The lock token, permission checker and background runner are passed through; on
                // a false result the order model is not reloaded.
                if (!OrderOperationsController.CheckAndPrint(Order.Builder, notPrintedItems, token,
                                                             ViewManager.PermissionChecker,
                                                             ViewManager.BackgroundRunner))
                {
                    return false;
                }

                // Reloading from the stored entity lets the model show the print state recorded by
                // the printing step before true is returned.
                Order.Update(Services.FrontEntities.Get<IBaseOrderEntity>(Order.Id));
                return true;
            }
        }
    }
}
