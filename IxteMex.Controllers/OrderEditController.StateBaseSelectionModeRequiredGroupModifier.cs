/*
 * Adds a required group modifier to a product that has just been put into the order, and decides
 * whether the current user may leave the order without printing. TryChooseRequiredGroupModifier
 * reuses or creates the modifier and fills in its default children. It opens the editor popup when
 * the defaults fall short of the minimum, then attaches a new modifier and checks the stop list,
 * reporting the outcome through its out result. FireRequiredGroupModifierAdditionCancelled reports
 * a rejected popup as front events. IsExitNoPrint and ShouldExitNoPrint make the
 * exit-without-print decision, and the latter explains each refusal with a message box.
 */
using System;
using System.Linq;
using IxteMex.Api;
using IxteMex.Api.Attributes;
using IxteMex.Api.Attributes.JetBrains;
using IxteMex.Controllers.Core;
using IxteMex.Controllers.Interfaces;
using Brarovo.Common.Logging;
using IxteMex.Api.Data.Kitchen;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;
using Brarovo.CashServer.Services.Data.Entities;
using Brarovo.Framework.Common;
using Brarovo.Framework.Localization;
using IxteMex.Common.Ui.MvcFramework.Templates;
using Brarovo.CashServer.Services.Data.Orders;
using IxteMex.Common;
using IxteMex.Common.MessageBox;
using Brarovo.CashServer.Services.Data;
using IxteMex.Common.FiscalPrompt.Commands;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Api.Exceptions;
using IxteMex.Localization.Resources;
using IAvailableGroupModifierModel = IxteMex.Common.Ui.MvcFramework.ModelInterfaces.IAvailableGroupModifierModel;

namespace IxteMex.Controllers
{
    partial class OrderEditController : ControllerWithLocks, IOrderEditController,
                                        IKeyboardController,
                                        IDisposable
    {
        private abstract partial class StateBaseSelectionMode : StateOrderEditControllerBase
        {
            /// <summary>
            /// The outcome is True on success, CancelPrevious when the popup is cancelled and
            /// CancelAll otherwise. Once a stop-list check sets permissionForced, later calls that
            /// get the same flag skip the check.
            /// </summary>
            private Boolean TryChooseRequiredGroupModifier(IOrderItemProductModel product,
                IAvailableGroupModifierModel availableGroupModifier, ref Boolean permissionForced,
                out CreateProductAddedAdditionalActionsResult result)
            {
                // A match on the tree node id means the product already holds this group, so it is
                // reused instead of being added twice.
                var modifierAlreadyExists = product.Modifiers
                    .OfType<IOrderItemGroupModifierModel>()
                    .Any(m => m.Id == availableGroupModifier.ProductTreeNode.Id);
                var newGroupModifier = modifierAlreadyExists
                    ? product.GetModifierFor(availableGroupModifier)
                    : product.CreateModifierFor(availableGroupModifier);

                // Default children that need a commodity mark ask for it through the order
                // operations controller with fixed extra arguments true, 0 and 0. If any child
                // fails, the whole addition is cancelled.
                var success = newGroupModifier.TryCreateChildrenForModifiersWithDefaultAmount(
                    (order, dish, parentOrderItem, forceMarking, intermediateMarkBarcodes) =>
                        OrderOperationsController.GetCommodityMarkForDish(order, dish, parentOrderItem, forceMarking, intermediateMarkBarcodes, true, 0, 0));
                if (!success)
                {
                    result = CreateProductAddedAdditionalActionsResult.CancelAll;
                    return false;
                }

                // The popup is needed only when the defaults cannot reach the minimum. For
                // example, a minimum of 2 with defaults summing to 1 opens it, while defaults
                // summing to 2 skip it.
                if (availableGroupModifier.MinimumAmount > availableGroupModifier.AvailableModifiers.Sum(m => m.DefaultAmount))
                {
                    // Edits are made on the proxy, and only Ok copies them back. Alternative and
                    // Cancel leave the modifier as it was.
                    using (var proxy = newGroupModifier.GetProxy(true))
                    {
                        switch (ViewManager.ShowGroupModifierEditorPopup(proxy, barcodeProductSearchController))
                        {
                            case DialogResult.Ok:
                                newGroupModifier.ApplyProxy(proxy);
                                break;
                            case DialogResult.Alternative:
                                // Only a modifier created here is disposed, because an existing
                                // one still belongs to the product.
                                if (!modifierAlreadyExists)
                                    newGroupModifier.Dispose();
                                // The user who authorised the cancellation is taken from the proxy
                                // and passed to the deletion event.
                                FireRequiredGroupModifierAdditionCancelled(product, proxy.GroupModifiersAdditionCancelAuthUser);
                                result = CreateProductAddedAdditionalActionsResult.CancelAll;
                                return false;
                            case DialogResult.Cancel:
                                if (!modifierAlreadyExists)
                                    newGroupModifier.Dispose();
                                result = CreateProductAddedAdditionalActionsResult.CancelPrevious;
                                return false;
                            default:
                                // Any other dialog result is treated as out of range.
                                throw new ArgumentOutOfRangeException();
                        }
                    }
                }

                // Применяем изменения
                if (!modifierAlreadyExists)
                {
                    product.AddModifier(newGroupModifier);
                    // The stop list is checked against every amount in the product's order item,
                    // and only when a new modifier was attached and no earlier check has already
                    // forced permission.
                    if (!permissionForced && !CheckStopList(GetAllProductAmounts(product.ProductOrderItem), out permissionForced))
                    {
                        result = CreateProductAddedAdditionalActionsResult.CancelAll;
                        return false;
                    }
                }

                result = CreateProductAddedAdditionalActionsResult.True;
                return true;
            }

            private void FireRequiredGroupModifierAdditionCancelled(IOrderItemProductModel product, IUser authUser)
            {
                // The addition event is fired first, so the deletion event that follows it refers
                // to an item that has already been reported.
                Services.FrontEvents.FireNewItemAddedToOrder(Order.Builder, Either<IRootOrderItem, IDishOrderEntry>.CreateLeft(product.BaseOrderItem), product.Amount, 0);
                Services.FrontEvents.FireDeletedNewItems(Order.Builder, Either<IRootOrderItem, IDishOrderEntry>.CreateLeft(product.BaseOrderItem), product.Amount,
                    0, authUser);
            }

            private bool IsExitNoPrint()
            {
                // This holds only when the current user is listed in the builder's
                // ExitNoPrintUsers and the order is not a delivery order.
                return Order.Builder.ExitNoPrintUsers.Contains(CurrentUser.Id) && !Order.IsDeliveryOrder;
            }


            private bool ShouldExitNoPrint(bool isKitchen, bool isPrinted = false)
            {
                // The kitchen check comes first, so its message wins when both flags are true. The
                // log entry is written only when the exit is allowed.
                if (isKitchen)
                {
                    ViewManager.MessageBox.ShowOk(OrderScreenLocalResources.KitchenProductSelected, OrderScreenLocalResources.ExitNoPrintRejected);
                    return false;
                }

                if (isPrinted)
                {
                    ViewManager.MessageBox.ShowOk(OrderScreenLocalResources.PrintedProductSelected, OrderScreenLocalResources.ExitNoPrintRejected);
                    return false;
                }

                Log.Info($"Выход без печати. Заказ: {Order.Id}, пользователь: {CurrentUser.Id}.");
                return true;
            }
        }
    }
}
