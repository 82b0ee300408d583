/*
 * Removes dishes, compounds, combos and modifiers from the order being edited, and can offer to
 * delete the whole order. DeleteProducts and DeleteModifiers both ask TryToDeleteProducts for
 * approval. They then hand the items to DeleteProductItems with a service-cheque print callback
 * and a per-item delete action. DeleteProducts first breaks selected combos into their children so
 * those are deleted as ordinary items. SuggestForOrderDeletionAndDeleteOrderIfRequired checks the
 * routine and order type, asks the user, and then either cancels a delivery or deletes the order
 * and navigates back. The same locked-objects token is passed through every deletion call.
 */
using JetBrains.Annotations;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Core;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Deliveries;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.Extensions;
using IxteMex.Common;
using IxteMex.Common.Ui.Core.Collections;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Extensions;
using IxteMex.Common.Ui.MvcFramework.ViewInterfaces;
using IxteMex.Controllers.Core;
using IxteMex.Controllers.Interfaces;
using Brarovo.Framework;
using Brarovo.Framework.Common;
using Brarovo.Framework.Configuration;
using Brarovo.Telemetry;
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Extensions.Hosting;
using IxteMex.Common.Categories;
using IxteMex.Common.FormPrinters;
using IxteMex.Common.Ui.MvcFramework.Interfaces;
using IxteMex.Common.Ui.MvcFramework.Interfaces.Application.Context;
using IxteMex.Common.Ui.MvcFramework.Notifications;
using IxteMex.Localization.Resources;
using Brarovo.CashServer.Services.Data.Notifications;
using Brarovo.CashServer.Services.Data.Receipts;
using Brarovo.CashServer.Services.Data.Results;
using Brarovo.CashServer.Services.EntityBuilders;
using Brarovo.CashServer.Services.Licensing;
using IxteMex.Common.Access;
using IxteMex.Common.Exceptions;
using IxteMex.Common.LoyaltySystems;
using IxteMex.Common.LoyaltySystems.Extensions;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.PaymentSystems;
using IxteMex.Common.Ui.MvcFramework.ViewInterfaces.Touch;
using Brarovo.Common;
using Brarovo.Common.Services.ExecutionResults;
using Brarovo.CashServer.Services.Data.Orders.Enums;
using Brarovo.CashServer.Services.Extensions.ExecutionResults;
using Brarovo.CashServer.Services.Orders;
using IxteMex.Common.Categories.DataHelpers;
using IxteMex.Common.Ui.MvcFramework.Extensions;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Extensions.Products;
using IxteMex.Common.Ui.MvcFramework.ViewInterfaces.Sanitise;
using IBaseOrder = Brarovo.CashServer.Services.Data.Orders.IBaseOrder;
using IOrderItemChildWithDishModelBase = IxteMex.Common.Ui.MvcFramework.ModelInterfaces.IOrderItemChildWithDishModelBase;
using IOrderItemCompoundModel = IxteMex.Common.Ui.MvcFramework.ModelInterfaces.IOrderItemCompoundModel;
using IOrderItemLeafModifierModel = IxteMex.Common.Ui.MvcFramework.ModelInterfaces.IOrderItemLeafModifierModel;
using IOrderItemRootModel = IxteMex.Common.Ui.MvcFramework.ModelInterfaces.IOrderItemRootModel;
using IOrderItemWithChildrenModelBase = IxteMex.Common.Ui.MvcFramework.ModelInterfaces.IOrderItemWithChildrenModelBase;
#pragma warning disable 1591

namespace IxteMex.Controllers
{
    internal partial class OrderEditController
    {
        #region Nested Types

        private abstract partial class StateBaseSelectionMode : StateOrderEditControllerBase
        {
            /// <summary>
            /// Returns the approval flag plus canReserve; an early refusal of the discount-reset
            /// prompt yields (false, false) and nothing is touched.
            /// </summary>
            protected ProductDeletionResult DeleteProducts(IList<IOrderItemModel> products, ILockedObjectsToken token)
            {
                var isDeliveryOrBanquetOrder = BaseOrderExtensions.IsDeliveryOrBanquetOrder(Order.Builder);

                // Delivery and banquet orders skip both the discount-reset prompt here and the
                // reset after deletion.
                if (!isDeliveryOrBanquetOrder)
                {
                    // Counts every item GetProductWithChildren yields across the selection, not
                    // just the selected entries, so the prompt can tell whether the last product
                    // is going.
                    var totalDeletedProductsCount = products.SelectMany(p => p.GetProductWithChildren()).Count();

                    if (!Controller.AskIsOkToResetAllCustomersDiscountsAndPriceCategoriesIfRequiredOnLastProductDeleting(totalDeletedProductsCount))
                    {
                        return new ProductDeletionResult(false, false);
                    }
                }

                // First is the approval; Second is handed unchanged to DeleteProductItems.
                var tryToDeleteProductsResult = TryToDeleteProducts(products);

                var canReserve = false;

                if (tryToDeleteProductsResult.First)
                {
                    var exitNoPrint = false;

                    if (IsExitNoPrint())
                    {
                        // Ids are matched against Order.Products, so selected items without a
                        // match there add nothing to the kitchen and printed checks.
                        var productIds = products.Select(p => p.Id).ToHashSet();

                        var deletedProducts = Order.Products.Where(p => productIds.Contains(p.Id)).ToList();

                        // The two flags are whether any matched product cooks in a kitchen and
                        // whether any was already printed.
                        exitNoPrint = ShouldExitNoPrint(
                            deletedProducts.Any(p => p.BaseOrderItem.CookingPlace.IsKitchen),
                            deletedProducts.Any(p => p.IsPrinted));
                    }

                    // Combo children are detached first and then deleted together with the
                    // selected dishes and compounds in one DeleteProductItems call.
                    var comboModels = DeleteCombos(products.OfType<IOrderItemComboModel>().ToList());
                    // When exitNoPrint is true the print callback is null, so no deleted-products
                    // service cheque is printed.
                    DeleteProductItems(comboModels
                                        .Concat(products
                                                    .OfType<IOrderItemWithChildrenModelBase>()
                                                    .Concat<IOrderItemModel>(products.OfType<IOrderItemCompoundModel>()))
                                        .ToList(),
                        null,
                        tryToDeleteProductsResult.Second,
                        !exitNoPrint
                                    ? (items, reason) => PrintManager.PrintProductsDeletedServiceCheque(Order.Builder,
                                        items.OfType<IOrderItemCookingModel>().Select(i => i.CookingItem).ToList(), reason, Services.Orders.CreatePrinterCounter(Order.Builder))
                                    : null,
                        m => DeleteProduct(m, token),
                        token,
                        exitNoPrint);

                    // canReserve is set only when the order has items and every product and
                    // compound is both printed and deleted; an empty order leaves it false.
                    if (!Order.ProductsWithCompounds.IsEmpty() &&
                        Order.Products.All(p => p.IsPrinted && p.Deleted) &&
                        Order.ProductsWithCompounds.OfType<IOrderItemCompoundModel>().All(p => p.IsPrinted && p.Deleted))
                    {
                        canReserve = true;
                    }

                    if (!isDeliveryOrBanquetOrder)
                    {
                        // The reset runs after deletion so it sees the reduced order; the prompt
                        // at the top already covered this case.
                        OrderOperationsController.ResetAllCustomersDiscountsAndPriceCategoriesIfRequired(Order.Builder, false, token);
                    }
                }

                return new ProductDeletionResult(tryToDeleteProductsResult.First, canReserve);
            }

            /// <summary>
            /// A model that matches both interfaces is deleted both ways; a model matching neither
            /// is left alone.
            /// </summary>
            private void DeleteProduct([NotNull] IOrderItemModel model, ILockedObjectsToken token)
            {
                var child = model as IOrderItemWithChildrenModelBase;
                if (child != null)
                {
                    Order.DeleteProduct(child, token);
                }

                var compound = model as IOrderItemCompoundModel;
                if (compound != null)
                {
                    Order.DeleteCompound(compound, token);
                }
            }

            /// <summary>
            /// Returns the detached combo children so the caller can delete them as ordinary items.
            /// </summary>
            private IEnumerable<IOrderItemModel> DeleteCombos([NotNull] IEnumerable<IOrderItemComboModel> combos)
            {
                var dishesAndModifiersInCombo = new List<IOrderItemModel>();

                foreach (var combo in combos)
                {
                    // Children is copied with ToList before RemoveFromCombo runs on each item, and
                    // AddRange enumerates at once, so removal happens inside this loop; null
                    // results are dropped.
                    dishesAndModifiersInCombo.AddRange(combo.Children.ToList().Select(i => Order.RemoveFromCombo(i)).Where(i => i != null));

                    // Single throws unless the builder holds exactly one combo with this id.
                    var orderCombo = Order.Builder.Combos.Single(c => c.Id == combo.Id);
                    Order.Builder.Combos.Remove(orderCombo);
                }

                return dishesAndModifiersInCombo;
            }

            /// <summary>
            /// Returns silently at each guard; only a confirmed, permitted deletion changes
            /// anything.
            /// </summary>
            protected void SuggestForOrderDeletionAndDeleteOrderIfRequired(ILockedObjectsToken token)
            {
                if (!Order.CanDelete)
                {
                    return;
                }

                // Only table-service orders that are not fast food, or delivery orders, get the
                // suggestion.
                if (!((Routine == CashServerRoutine.TableService && !Order.IsFastFoodOrder) || Order.IsDeliveryOrder))
                {
                    return;
                }

                // Banquet orders go ahead without asking.
                if (!Order.IsBanquetOrder && !MessageBox.ShowYesNo(OrderScreenLocalResources.OrderDeleteSuggestion, OrderScreenLocalResources.OrderDeleteSuggestionTitle))
                {
                    return;
                }

                if (Order.IsDeliveryOrder)
                {
                    // Deliveries are cancelled through the event rather than deleted here.
                    Events.OnDeliveryCancelWithoutConfirm(null);
                    return;
                }

                ICashRegister cashRegister = null;
                // An order fiscalized before payment needs a cash register for the return cheque;
                // if none is given, deletion is abandoned.
                if (BaseOrderExtensions.IsFiscalizedBeforePayment(Order.Builder))
                {
                    cashRegister = OrderOperationsController.GetCashRegisterForReturnFiscalChequeBeforePayment(Order.Builder, true);
                    if (cashRegister == null)
                    {
                        return;
                    }
                }

                var orderEntity = Services.FrontEntities.Get<IBaseOrderEntity>(Order.Id);

                // Navigation back happens only when DeleteOrder reports success.
                if (OrderOperationsController.DeleteOrder(orderEntity, false, null, token, cashRegister))
                {
                    ViewManager.NavigateBackSafe();
                }
            }

            /// <summary>
            /// Requires a non-null list whose modifiers all share the first one's ParentProduct;
            /// returns whether deletion was approved.
            /// </summary>
            protected bool DeleteModifiers(IList<IOrderItemLeafModifierModel> modifiers, ILockedObjectsToken token)
            {
                if (modifiers == null)
                {
                    throw new ArgumentNullException(nameof(modifiers));
                }

                // Compares each later modifier with the first, so a one-element list always
                // passes.
                if (modifiers.Skip(1).Any(m => m.ParentProduct != modifiers[0].ParentProduct))
                {
                    throw new ArgumentException("Modifiers collection contains modifiers of different products", nameof(modifiers));
                }

                // The && short-circuits, so ShouldExitNoPrint runs only when IsExitNoPrint is
                // true; here the flags are computed before approval is asked.
                var exitNoPrint = IsExitNoPrint()
                                  && ShouldExitNoPrint(modifiers.Any(m => m.ParentProduct.ProductOrderItem.CookingPlace.IsKitchen),
                                                       modifiers.Any(x => x.IsPrinted));

                var deleteModifiers = TryToDeleteProducts(modifiers);

                if (deleteModifiers.First)
                {
                    // Unlike the product path, the parent product's order item is passed, and the
                    // print callback is always supplied, with exitNoPrint passed separately.
                    DeleteProductItems(
                        modifiers.ToList(),
                        modifiers[0].ParentProduct.ProductOrderItem,
                        deleteModifiers.Second,
                        (items, reason) => PrintManager.PrintModifiersDeletedServiceCheque(Order.Builder,
                                                                                           items.Select(i => i.ChoiceBindingEntry).ToList<IChoiceBindingEntry>(), reason, Services.Orders.CreatePrinterCounter(Order.Builder)),
                        m => Order.DeleteModifier(m, token),
                        token,
                        exitNoPrint);
                }

                return deleteModifiers.First;
            }
        }

        #endregion Nested Types
    }
}
