/*
 * Adds a product to the order being edited. It either merges the amount into a matching line
 * already in the order or creates a new line, then reports the result through front events and
 * selects the line. TryAddProduct first runs its refusal checks: the order must be editable,
 * delivery orders need the CAN_EDIT_DELIVERY permission, the product and its separately cooked
 * modifiers must pass the cooking-place check, and the commodity mark must not already be in the
 * order. It then chooses the merge target, and for print-on-add products that choice depends on
 * the auto-print delay and exit-no-print mode. AddNewProductInstance builds either a compound
 * line, through the compound editor popup, or a simple line, and then hands it to
 * TryPrintOnAddIfRequired. That method prints it, starts it as a time-paid service, or only fills
 * the order type. CreateCompoundAdditionalActions is the callback that Order.CreateCompound runs
 * before a compound line is added.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using System.Windows;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Aggregators.HttpRequests;
using Brarovo.CashServer.Services.Data.Agreements;
using Brarovo.CashServer.Services.Data.Agreements.Payments;
using Brarovo.CashServer.Services.Data.AggregatorsProcessing;
using Brarovo.CashServer.Services.Data.Guests;
using Brarovo.CashServer.Services.Data.Kitchen;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.CashServer.Services.Data.Operations;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.Payments;
using Brarovo.CashServer.Services.Data.PriceList;
using Brarovo.CashServer.Services.EntityBuilders;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.EntityBuilders.Repository;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Common;
using Brarovo.Data;
using Brarovo.Framework;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.Exceptions;
using IxteMex.Common;
using IxteMex.Common.Ui;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Extensions;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.CompoundOrderItems;
using IxteMex.Controllers.Core;
using IxteMex.Controllers.Interfaces;
using IxteMex.Localization.Resources;
using Brarovo.CashServer.Data.Users;
using Brarovo.Deployment;
using Brarovo.Framework.Common.OperationManager;
using OrderTypeFillRequirements = Brarovo.CashServer.Services.Data.OrderTypeFillRequirements;

namespace IxteMex.Controllers
{
    internal partial class OrderEditController
    {
        /// <summary>
        /// Пользователь выделил продукт и хочет с ним что-то сделать или хочет добавить продукт к заказу.
        /// </summary>
        private abstract partial class StateBaseSelectionMode : StateOrderEditControllerBase
        {
            /// <summary>
            /// Returns true only when the product ended up on a line that is now selected and shown
            /// on the customer display; every refusal or cancellation returns false, and a null
            /// product throws. amount is the quantity to add, but in the merge branch a
            /// multi-quantity mark scan can replace it.
            /// </summary>
            protected bool TryAddProduct(IProduct product,
                IProductSize productSize,
                decimal amount,
                bool hasBarcodeWithWeight,
                string barcode,
                ILockedObjectsToken token,
                IReadOnlyCollection<IProductSize> allowedSizes = null,
                ICommodityMarkInfo mark = null,
                bool isChangeAmount = false,
                bool isCommodityMarkScanningSkipped = false,
                string gtin = null)
            {
                if (product == null)
                {
                    throw new ArgumentNullException(nameof(product));
                }

                // A non-editable order is the only refusal here that shows a message box; the
                // delivery-permission refusal below returns false without a message of its own.
                if (!Order.IsEditable)
                {
                    MessageBox.ShowError(CommonUILocalResources.CantAddProductsToOrder, null);
                    return false;
                }

                if (Order.IsDeliveryOrder && !CurrentUser.Allowed(Permission.CAN_EDIT_DELIVERY))
                {
                    return false;
                }

                // The product's own cooking place is checked against the order's restaurant
                // section before any modifier is looked at.
                if (!OrderOperationsController.CheckProductCookingPlace(product, Order.Section.RestaurantSection))
                {
                    return false;
                }

                // Checks only simple modifiers that are not deleted and are not cooked with the
                // main dish. If any one of them fails the cooking-place check for this section,
                // the add is refused.
                if (product.SimpleModifiers.Where(modifier => !modifier.Product.Deleted && !modifier.Product.CookWithMainDish).Any(
                    modifier => !OrderOperationsController.CheckProductCookingPlace(modifier.Product, Order.Section.RestaurantSection)))
                {
                    return false;
                }

                // Applies the same rule to group modifiers. The children of each modifier group
                // are loaded from the products service, and deleted children and children cooked
                // with the main dish are skipped.
                if (product.GroupModifiers.Any(modifierGroup =>
                    Brarovo.CashServer.Services.ServiceFactory.Instance.Products
                        .GetChildProducts(modifierGroup.ProductGroup)
                        .Where(modifier => !modifier.Deleted && !modifier.CookWithMainDish)
                            .Any(modifier => !OrderOperationsController.CheckProductCookingPlace(modifier,
                                Order.Section.RestaurantSection))))
                {
                    return false;
                }

                // A mark that is already on the order is refused with a warning that is removed
                // after CommonConstants.RemoveWarningMessagesInterval.
                if (OrderHasExistingMark(mark))
                {
                    Services.Messages.AddWarningMessage(OrderScreenLocalResources.MarkAlreadyRead,
                        "velvoBex",
                        CommonConstants.RemoveWarningMessagesInterval);
                    return false;
                }

                // The price list document is resolved once, from the product, size, schedule
                // document and base-price flag. It feeds both the merge filter below and the
                // new-line path.
                var selectedPriceListDocument = Services.PriceList.GetSelectedForOrderPriceListDocument(product, productSize,
                    Order.SelectedPriceListDocumentBySchedule, Order.UseBasePriceListDocument);
                var priceCategory = Order.Builder.GetPriceCategory();

                // Only lines the added product may join are candidates, both for the plain merge
                // and for the line that absorbs the amount under an auto-print delay.
                var existingProductsForAdd = Order.GetAddedProducts().OfType<IOrderItemProductModel>()
                    .Where(p => p.Dish.Id == product.Id &&
                       Controller.CanChangeProductAmountByProductClick(p,product, amount, productSize, selectedPriceListDocument,
                            Order.SelectedPriceListDocumentBySchedule, Order.UseBasePriceListDocument,
                            priceCategory, barcode, mark, isChangeAmount)).ToList();

                //пытаемся найти уже имеющийся товар чтобы просто увеличить его количество
                var existingItem = existingProductsForAdd.FirstOrDefault();

                // When mark scanning was skipped for a product that can carry a mark, merging is
                // ruled out, so the product always gets a new line.
                if (isCommodityMarkScanningSkipped &&  product.CanSetMark())
                {
                    existingItem = null;
                }

                //если не нашли уже имеющийся товар то остаётся только добавлять новый
                var printOnAdd = false;
                IOrderItemProductModel duplicateForAutoPrint = null;
                // The print-on-add decision is only needed when a merge candidate exists; if there
                // is none, the product gets a new line anyway.
                if (existingItem != null && product.PrintOnAdd)
                {
                    // Exit-no-print mode reverses which line counts as the merge target in the
                    // delay case, and whether a new line is printed in the no-delay case.
                    var isExitNoPrint = IsExitNoPrint();
                    if (Services.Config.CafeSetup.Instance.AutoServicePrintDelay > TimeSpan.Zero) //не факт, что эта задержка включена
                    {
                        // In exit-no-print mode the target is an unprinted line whose delay timer
                        // has not started; otherwise it is a line whose delay timer is already
                        // running. For example, with a 30-second delay and a line whose timer is
                        // running, the amount joins that line and nothing new is printed.
                        duplicateForAutoPrint = isExitNoPrint
                            ? existingProductsForAdd.FirstOrDefault(x =>
                                !x.CookingItem.AutoServicePrintDelayStart.HasValue && !x.IsPrinted)
                            : existingProductsForAdd.FirstOrDefault(x =>
                                x.CookingItem.AutoServicePrintDelayStart.HasValue);

                        // When no line fits the delay rule, printOnAdd becomes true and a separate
                        // new line is created.
                        printOnAdd = duplicateForAutoPrint == null;
                    }
                    else
                    {
                        // With no delay, a print-on-add product normally gets a new line so that
                        // it prints alone; in exit-no-print mode it merges into existingItem
                        // instead.
                        printOnAdd = !isExitNoPrint;
                    }
                }


                IOrderItemModel addedItem;
                // A new line is created when there is no merge target or when printing is
                // requested; the two else branches below only increase the amount on an existing
                // line.
                if (existingItem == null || printOnAdd)
                {
                    // 0 - До добавления
                    // 1 - После добавления
                    // Если в скидку включается дополнительное блюдо, то almostPriceLeft1 будет равно всей сумме заказа, а almostPriceLeft2 c вычетом скидки.
                    var almostPriceLeft1 = Order.OrderPrices.GetCostSum();
                    using (Controller.SuspendUpdatesByTimer()) // Выполняется асинхронно и может «пересечься» с добавлением нового товара
                    using (Controller.SuspendExternalOrderEdit()) // Предотвращает попадание неотправленных блюд в печать с кассы
                    {
                        // Any refusal or cancellation inside AddNewProductInstance comes back as
                        // null. The positional isChangeAmount argument fills its markAlreadyChosen
                        // parameter.
                        addedItem = AddNewProductInstance(product, productSize,
                            priceCategory,
                            hasBarcodeWithWeight,
                            barcode,
                            amount,
                            selectedPriceListDocument,
                            token, allowedSizes, mark,
                            isChangeAmount,
                            isCommodityMarkScanningSkipped: isCommodityMarkScanningSkipped,
                            gtin: gtin);
                    }

                    if (addedItem == null)
                    {
                        return false;
                    }

                    // 0 - До добавления
                    // 1 - После добавления
                    // Если в скидку включается дополнительное блюдо, то almostPriceLeft1 будет равно всей сумме заказа, а almostPriceLeft2 c вычетом скидки.
                    var almostPriceLeft2 = Order.OrderPrices.GetCostSum();

                    // The event receives the change in cost sum as the price effect; for example,
                    // a sum of 1000 before and 1150 after gives 150. Compound lines report their
                    // CompoundOrderItem and other lines their BaseOrderItem.
                    if (addedItem is IOrderItemCompoundModel compoundModel)
                    {
                        Services.FrontEvents.FireNewItemAddedToOrder(Order.Builder, Either<IRootOrderItem, IDishOrderEntry>.CreateLeft(compoundModel.CompoundOrderItem), compoundModel.Amount, almostPriceLeft2 - almostPriceLeft1);
                    }
                    else
                    {
                        // The cast holds for what AddNewProductInstance returns, because its
                        // non-compound result is always an IOrderItemWithChildrenModelBase.
                        var singleItemModel = ((IOrderItemWithChildrenModelBase)addedItem);
                        Services.FrontEvents.FireNewItemAddedToOrder(Order.Builder, Either<IRootOrderItem, IDishOrderEntry>.CreateLeft(singleItemModel.BaseOrderItem),
                            singleItemModel.Amount, almostPriceLeft2 - almostPriceLeft1);
                    }
                }
                else if (duplicateForAutoPrint != null)
                {
                    // The client payment limit is checked with a unit price derived from the line.
                    // For example, a line priced 300 for amount 2 gives 150 per unit, so adding 1
                    // checks 150.
                    if (!Controller.CheckClientPaymentsLimit(duplicateForAutoPrint.PriceWithChildren / duplicateForAutoPrint.Amount *
                        amount))
                    {
                        return false;
                    }

                    // The stop list is checked against the product-dependent amounts that the line
                    // would have with the added amount, before anything changes.
                    if (!CheckStopList(GetProductDependentAmounts(duplicateForAutoPrint, amount)))
                    {
                        return false;
                    }

                    // The amount is changed first and the order is saved under the locked-objects
                    // token afterwards. The same order is used in the plain merge branch below.
                    ChangeOrderItemProductAmount(duplicateForAutoPrint, amount);
                    Order.Save(token);
                    addedItem = duplicateForAutoPrint;
                }
                else
                {
                    // This is the plain merge into existingItem. quantity starts as amount but can
                    // be replaced by the number of scanned codes.
                    var quantity = amount;
                    OrderItemIdentifierCode[] newIdentifierCodes = null;
                    // Marks are requested here only for products that support multi-quantity
                    // marks, when no mark was supplied, scanning was not skipped, and the section
                    // does not delay mark scanning.
                    if (product.SupportsMultiQtyMarks() &&
                        mark == null &&
                        !isCommodityMarkScanningSkipped &&
                        !Order.Builder.RestaurantSection.CommodityMarkDelayedScan)
                    {
                        // The mark prompt runs for the existing line's product item; only the
                        // state and the scanned code list are used.
                        var (receivedMark, _, gsToNoDigits) = Controller.OrderOperationsController.GetCommodityMarkForDish(Order, existingItem.ProductOrderItem, null);

                        // If the operator cancels the mark prompt, the add is abandoned and
                        // nothing in the order changes.
                        if (receivedMark == CommodityMarkState.Canceled)
                        {
                            return false;
                        }

                        if (gsToNoDigits != null && gsToNoDigits.Count > 0)
                        {
                            // Each scanned code becomes an identifier code with a new Guid and the
                            // Edited, Scanned and MarkingCode flags. For example, three scanned
                            // codes make quantity 3 whatever amount was passed.
                            newIdentifierCodes = gsToNoDigits
                                .Select(codeValue => new OrderItemIdentifierCode(Guid.NewGuid(), new IdentifierCode(codeValue),
                                    IdentifierCodeFlags.Edited | IdentifierCodeFlags.Scanned | IdentifierCodeFlags.MarkingCode)).ToArray();
                            quantity = newIdentifierCodes.Length;
                        }
                        else
                        {
                            // A prompt that returns no codes is treated like a cancellation and
                            // refuses the add.
                            return false;
                        }
                    }
                    
                    // The limit check uses the same per-unit price derivation as the auto-print
                    // branch, but with the possibly code-derived quantity.
                    if (!Controller.CheckClientPaymentsLimit(existingItem.PriceWithChildren / existingItem.Amount * quantity))
                    {
                        return false;
                    }

                    if (!CheckStopList(GetProductDependentAmounts(existingItem, quantity)))
                    {
                        return false;
                    }

                    // Codes are attached only after the limit and stop-list checks, so a rejected
                    // add leaves the line's marks untouched.
                    if (newIdentifierCodes != null)
                    {
                        existingItem.ProductOrderItem.AddIdentifierCodesToUnit(newIdentifierCodes);
                    }

                    // After the codes are attached, the line amount grows by quantity and the
                    // order is saved.
                    ChangeOrderItemProductAmount(existingItem, quantity);
                    Order.Save(token);
                    addedItem = existingItem;
                }

                // Time-paid service lines never raise a course-change event from here.
                if (!(addedItem is IOrderItemTimePayServiceModel))
                {
                    // The event is raised only when the line's course is not 1, and it can be
                    // raised only for root item models.
                    var course = addedItem.GetCourse();
                    if (course != 1)
                    {
                        if (addedItem is IOrderItemRootModel addedRootItemModel)
                        {
                            Services.FrontEvents.FireChangedItemCourse(Order.Builder, Either<IRootOrderItem, IDishOrderEntry>.CreateLeft(addedRootItemModel.BaseOrderItem), course);
                        }
                        else
                        {
                            // A line that is not a root model still counts as added, but its
                            // course change is only logged.
                            Log.Warn("This product's existingOrAddedItem does not implement the IOrderItemRootModel interface and cannot be added to the journal");
                        }
                    }
                }

                // Adding or merging can invalidate a printed bill, so the printed-bill flag is
                // reset when the controller finds it necessary.
                Controller.ResetIsPrintedBillActualIfNeeded();
                Order.SelectedItem = addedItem;

                ShowOrderItemOnCustomerDisplay(addedItem, false);
                return true;
            }

            /// <returns>Созданный продукт</returns>
            private IOrderItemModel AddNewProductInstance(
                IProduct product,
                IProductSize productSize,
                IClientPriceCategory priceCategory,
                bool hasBarcodeWithWeight,
                string barcodeInfo,
                decimal amount,
                IPriceListDocument selectedPriceListDocument,
                ILockedObjectsToken token,
                IReadOnlyCollection<IProductSize> allowedSizes,
                ICommodityMarkInfo mark = null,
                bool markAlreadyChosen = false,
                bool isCommodityMarkScanningSkipped = false,
                string gtin = null)
            {
                // Collects the names of required choice bindings that are invalid for this size,
                // price category and price list: simple modifiers by product name, then modifier
                // groups by group name. Only the first name found is reported.
                var invalidModifier = product.GetRequiredInvalidSimpleChoiceBindings(productSize, priceCategory,
                    Order.SelectedPriceListDocumentBySchedule, Order.UseBasePriceListDocument)
                    .Select(cb => cb.Product.Name)
                    .Concat(product.GetRequiredInvalidGroupChoiceBindings(productSize, priceCategory,
                        Order.SelectedPriceListDocumentBySchedule, Order.UseBasePriceListDocument)
                        .Select(cb => cb.ProductGroup.Name)).FirstOrDefault();

                if (invalidModifier != null)
                {
                    MessageBox.ShowInfo(
                        string.Format(OrderScreenLocalResources.CantAddProductWithRequiredInvalidModifierMessageTemplate,
                            product.Name, invalidModifier), null);
                    return null;
                }

                // A product with a modifier schema is built as a compound line through the editor
                // popup; any other product takes the simple path further down.
                if (product.ModifierSchema != null)
                {
                    // The size's scale takes precedence over the schema's scale; when the scale is
                    // null, the size check is skipped.
                    var scale = productSize != null ? productSize.Scale : product.ModifierSchema.Scale;
                    if (scale != null)
                    {
                        // If the product's disabled sizes leave no available size on the scale,
                        // the add is refused with an error that names the product and the scale.
                        if (!scale.GetAvailableSizes(product.DisabledSizes).Any())
                        {
                            var errorMessage =
                                string.Format(
                                    OrderScreenLocalResources.CannotAddScaledProductWithoutCompatibleSizesMessageFormat,
                                    product.Name, scale.Name);

                            MessageBox.ShowError(errorMessage);

                            return null;
                        }
                    }

                    // The price list document id is resolved separately here because the compound
                    // create parameters need it alongside the document itself.
                    var priceListId = Services.PriceList.GetSelectedForOrderPriceListDocumentId(product, productSize, Order.SelectedPriceListDocumentBySchedule,
                            Order.UseBasePriceListDocument);
                    var createProductParams = new CompoundItemCreateParams(product, amount, Order.Section.RestaurantSection,
                        product.ModifierSchema, selectedPriceListDocument, Order.UseBasePriceListDocument,
                        priceListId, Order.CurrentGuest.Id);

                    // The popup edits new create parameters for the current guest, filtered by the
                    // menu's dynamic region. A null result ends the add with null.
                    var createdOrderItem = ViewManager.ShowCompoundOrderItemEditPopup(
                        Either<ICompoundOrderItem, CompoundItemCreateParams>.CreateRight(createProductParams),
                        Controller.Menu.DynamicRegion.Filter,
                        Order.Builder.ToBaseOrder());


                    if (createdOrderItem == null)
                    {
                        return null;
                    }

                    var createdOrderItemBuilder = Services.DataFactory.CreateBuilder(createdOrderItem);

                    IOrderItemCompoundModel addedCompound = null;

                    // addedCompound stays null unless Order.CreateCompound runs inside the wrapper
                    // and returns a model.
                    TryToExecuteAddItemOrSugestCreateNewOrder(() =>
                        {
                            addedCompound = Order.CreateCompound(createdOrderItemBuilder, CreateCompoundAdditionalActions,
                                token);
                        }
                    );

                    if (addedCompound == null)
                    {
                        // With the multi-quantity marks license active, the order is still saved
                        // before null is returned.
                        if (Services.License.IsMultiQtyMarksActive)
                        {
                            Order.Save(token);
                        }
                        return null;
                    }

                    // On this compound path the print result is ignored and the created compound
                    // is returned even if printing fails.
                    TryPrintOnAddIfRequired(addedCompound, token);
                    return addedCompound;
                }

                IOrderItemWithChildrenModelBase addedItem = null;

                TryToExecuteAddItemOrSugestCreateNewOrder(
                    () =>
                        {
                            // CreateProductAdditionalActions receives the weight-barcode flag,
                            // allowed sizes and mark flags while the order creates the product
                            // line.
                            addedItem = Order.CreateProduct(
                                product,
                                // ReSharper disable once ImplicitlyCapturedClosure
                                p => CreateProductAdditionalActions(p, hasBarcodeWithWeight, allowedSizes, markAlreadyChosen,
                                    isCommodityMarkScanningSkipped),
                                amount,
                                productSize,
                                priceCategory,
                                barcodeInfo,
                                token,
                                mark,
                                gtin);
                        }
                );

                // The empty result is handled as on the compound path: the order is saved when the
                // multi-quantity marks license is active, and null is returned.
                if (addedItem == null)
                {
                    if (Services.License.IsMultiQtyMarksActive)
                    {
                        Order.Save(token);
                    }
                    return null;
                }

                // Unlike the compound path, a false print result makes this method return null
                // even though the line was already created.
                if (!TryPrintOnAddIfRequired(addedItem, token))
                {
                    return null;
                }

                // When a specific price list document was selected, an event records its name next
                // to the active document for this dish and size. If no active document is found
                // for them, ActivePriceListDocument is used instead.
                if (selectedPriceListDocument != null)
                {
                    var actualPriceListDocument = Services.PriceList.GetActivePriceListDocument(addedItem.Dish,
                        addedItem.BaseOrderItem.TryGetOrderItemSize());
                    var activePriceListDocument = actualPriceListDocument ?? ActivePriceListDocument;

                    Services.FrontEvents.FireInactivePriceListDocumentApplied(
                        Order.Builder,
                        CurrentUser,
                        addedItem.BaseOrderEntry,
                        addedItem.Dish.SalePrice,
                        selectedPriceListDocument.Name,
                        activePriceListDocument.Name,
                        Order.OrderPrices);
                }
                return addedItem;
            }

            /// <summary>
            /// Returns false only when a time-paid service line that prints on add cannot be
            /// started; null arguments throw, and every other path returns true.
            /// </summary>
            protected bool TryPrintOnAddIfRequired(IOrderItemModel addedItem, ILockedObjectsToken token)
            {
                if (addedItem == null)
                {
                    throw new ArgumentNullException(nameof(addedItem));
                }

                if (token == null)
                {
                    throw new ArgumentNullException(nameof(token));
                }

                // Delivery orders are never printed or started from here.
                if (Order.IsDeliveryOrder)
                {
                    return true;
                }

                if (IsExitNoPrint())
                {
                    // The item is looked up again in Order.Products to learn whether its cooking
                    // place is a kitchen; if it is not found, false is passed to
                    // ShouldExitNoPrint.
                    var item = Order.Products.FirstOrDefault(x => x.Id == addedItem.Id);
                    if (ShouldExitNoPrint(item?.BaseOrderItem.CookingPlace.IsKitchen ?? false))
                    {
                        return true;
                    }
                }

                switch (addedItem)
                {
                    // A time-paid service that prints on add is started, the order is saved, and
                    // only then is the auto-start event raised.
                    case IOrderItemTimePayServiceModel timePayServiceModel:
                        if (!timePayServiceModel.Dish.PrintOnAdd)
                        {
                            return true;
                        }
                        if (!timePayServiceModel.CanStartTimePayService)
                        {
                            return false;
                        }
                        Services.Orders.StartTimePayService(timePayServiceModel.TimePayServiceOrderItem, Order.Builder);
                        Order.Save(token);
                        Services.FrontEvents.FireServiceAutoStarted(Order.Builder, timePayServiceModel.TimePayServiceOrderItem);
                        return true;
                    case IOrderItemCookingModel cookingModel:
                        if (cookingModel.CookingItem.NeedsToBePrintedOnAdd())
                        {
                            using (Controller.SuspendUpdatesByTimer()) // Выполняется асинхронно и может «пересечься» с печатью
                            using (Controller.SuspendExternalOrderEdit())
                            {
                                // A line whose auto-print delay has started only gets its common
                                // order type filled, leaving printing to the delay. Otherwise the
                                // single cooking item is checked and printed at once.
                                var isOperationSuccessful = cookingModel.CookingItem.AutoServicePrintDelayStart.HasValue
                                    ? OrderOperationsController.TryFillCommonOrderTypeIfRequired(Order.Builder, OrderTypeFillRequirements.FillOnOrderCreate, token, false)
                                    : OrderOperationsController.CheckAndPrint(Order.Builder, new List<IRootOrderItemBuilder>()
                                    {
                                        cookingModel.CookingItem
                                    }, token, ViewManager.PermissionChecker, ViewManager.BackgroundRunner);
                                // The order model is refreshed from the stored entity only when
                                // the operation succeeded. A failed print still returns true.
                                if (isOperationSuccessful)
                                {
                                    Order.Update(Services.FrontEntities.Get<IBaseOrderEntity>(Order.Builder.Id));
                                }
                            }
                            return true;
                        }
                        return true;
                }

                return true;
            }

            protected bool CreateCompoundAdditionalActions(ICompoundOrderItemBuilder compoundOrderItem)
            {
                // Passes the compound's own id first, followed by the ids of its included
                // children, to ActionOnBeforeAddOrderItem. Its result tells Order.CreateCompound
                // whether to go on.
                return ActionOnBeforeAddOrderItem(Order.Builder, compoundOrderItem.WithIncludedChildren().Select(i => i.Id).StartWith(compoundOrderItem.Id).ToList(), CurrentUser);
            }
        }
    }
}
