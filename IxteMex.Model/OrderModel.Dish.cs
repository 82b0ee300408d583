/*
 * Creates new entries in the order: guests, products, compounds and copies of existing products.
 * Each method checks the lock token, builds the item through Services.Orders, sets guest, waiter
 * and course, adds it to Builder and then runs the caller's callback, which can keep the item or
 * reject it. Kept items are wrapped in a model, added to this model's tree, repriced and saved
 * with the token. Guests are chosen the same way throughout: the first guest in course view mode,
 * otherwise the current guest. Courses are set only for non-fast-food orders, from the current
 * course or the dish's default.
 */
using System;
using System.Linq;
using Brarovo.CashServer.Services;
using System.Collections.Generic;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.Extensions;
using IxteMex.Common.Ui.Extensions;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Entities.Orders;
using Brarovo.Framework.Common;
using Brarovo.Framework.Data;

namespace IxteMex.Model
{
    partial class OrderModel {

        public IOrderItemGuestModel CreateGuest(ILockedObjectsToken token) {
            // Throws through the token unless this order is locked by it, as does each create
            // method here.
            token.VerifyLock(this);
            IBaseOrderGuest newGuest = Services.Orders.AddGuest(Builder, Builder.GenerateNewGuestName());
            // The new guest records the number of this order as the first it belonged to.
            newGuest.FirstOrderNumber = Number;
            var result = new OrderItemGuestModel(newGuest.Id, this);
            result.Update(newGuest);
            // An empty section map is passed, so the guest is added with no product-to-section
            // entries.
            AddGuest(result, token, new Dictionary<IProduct, (IRestaurantSection section, IReadOnlyList<IRestaurantSection> neighbours)>());
            Save(token);
            return result;
        }

        /// <summary>
        /// Создаёт новое блюдо в заказе.
        /// </summary>
        /// <param name="dish">Блюдо.</param>
        /// <param name="additionalAction">Действие, вызываемое после создания блюда. Результат определяет, что будет с данным блюдом.</param>
        /// <param name="amount">Количество блюд.</param>
        /// <param name="productSize">Выбранный размер блюда</param>
        /// <param name="priceCategory">Выбранная ценовая категория (для блюда или размера)</param>
        /// <param name="barcodeInfo">Если блюдо было выбрано сканированием штриход-кода - информация из штрих-кода</param>
        /// <param name="token">LockedObjectToken</param>
        /// <param name="mark">Идентификационный код товара</param>
        /// <param name="gtin">Штриход-код, по которому добавили блюдо</param>
        /// <returns>Новое блюдо. Если блюдо не добавлено, возвращает <code>null</code>.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="dish" /> равен <code>null</code>.</exception>
        /// <exception cref="ArgumentOutOfRangeException">Неизвестное значение <paramref name="additionalAction" />.</exception>
        public IOrderItemWithChildrenModelBase CreateProduct(
            IProduct dish, Func<IOrderItemWithChildrenModelBase, CreateProductAddedAdditionalActionsResult> additionalAction,
            decimal amount, IProductSize productSize, IClientPriceCategory priceCategory, string barcodeInfo, ILockedObjectsToken token, ICommodityMarkInfo mark = null, string gtin = null) {
            if (dish == null) throw new ArgumentNullException("dish");

            token.VerifyLock(this);

            OrderItemWithChildrenModelBase result;

            // A dish with a rate schedule becomes a time-paid service item; amount, size, mark and
            // course are not set for it, and its price list is chosen with no size.
            if (dish.RateSchedule != null) {
                var timePayServiceOrderItem = Services.Orders.GetNewTimePayServiceOrderItem(Guid.NewGuid(), dish, dish.RateSchedule, Builder.RestaurantSection);

                timePayServiceOrderItem.Waiter = CurrentUser;
                // In course view mode every new item goes to the first guest, not the current one.
                timePayServiceOrderItem.GuestId = IsCourseViewMode
                    ? guests.First().Id
                    : CurrentGuest.BaseOrderGuest.Id;

                timePayServiceOrderItem.PriceListDocumentId = Services.PriceList.GetSelectedForOrderPriceListDocumentId(timePayServiceOrderItem.Dish, null, SelectedPriceListDocumentBySchedule, UseBasePriceListDocument);

                Services.Orders.AddItem(Builder, timePayServiceOrderItem);

                var model = new OrderItemTimePayServiceModel(timePayServiceOrderItem.Id, timePayServiceOrderItem, this);
                model.Update(timePayServiceOrderItem, Builder.Status);
                result = model;
            }
            else {
                IProductOrderItemBuilder productOrderItem =
                    Services.Orders.GetNewProductOrderItem(Guid.NewGuid(), dish, Builder.RestaurantSection, priceCategory,
                                                           SelectedPriceListDocumentBySchedule,
                                                           UseBasePriceListDocument,
                                                           barcodeInfo);
                productOrderItem.Waiter = CurrentUser;
                productOrderItem.GuestId = IsCourseViewMode
                    ? guests.First().Id
                    : CurrentGuest.BaseOrderGuest.Id;
                productOrderItem.Amount = amount;
                productOrderItem.SetMark(mark);
                // The scanned barcode is stored only when no commodity mark was given; a mark
                // takes precedence.
                if (mark == null && gtin != null)
                    productOrderItem.SetGtinCode(gtin);
                productOrderItem.ProductSize = productSize;
                if (!IsFastFoodOrder) {
                    // The current course is used only in course view, for a dish without a default
                    // course, and when it does not exceed MaxCourseNumber; e.g. with maximum 4 and
                    // current course 5 the dish's default course is used.
                    productOrderItem.Course = IsCourseViewMode && !productOrderItem.Dish.DefaultCourse.HasValue
                                                  && CurrentCourse <= Services.Config.Group.Current.MaxCourseNumber
                                                      ? CurrentCourse
                                                      : Services.Products.GetDefaultCourseFor(dish, Builder);
                }
                productOrderItem.PriceListDocumentId = Services.PriceList.GetSelectedForOrderPriceListDocumentId(
                    productOrderItem.Dish,
                    productOrderItem.ProductSize,
                    SelectedPriceListDocumentBySchedule,
                    UseBasePriceListDocument);

                Services.Orders.AddItem(Builder, productOrderItem);

                var model = new OrderItemProductModel(productOrderItem.Id, productOrderItem, this);
                model.Update(productOrderItem, Builder.Status);
                result = model;
            }

            // The callback sees the finished model after its item is already in Builder; its
            // result decides whether the item stays.
            switch (additionalAction(result)) {
                case CreateProductAddedAdditionalActionsResult.CancelPrevious:
                // CancelPrevious and False dispose only the model and leave the item added; only
                // CancelAll removes it from the order.
                case CreateProductAddedAdditionalActionsResult.False:
                    result.Dispose();
                    return null;
                case CreateProductAddedAdditionalActionsResult.CancelAll:
                    // false here is passed through to RemoveItem unchanged.
                    Services.Orders.RemoveItem(Builder, result.BaseOrderItem, false);
                    result.Dispose();
                    return null;
                // Only here is the model added to the tree, priced and saved.
                case CreateProductAddedAdditionalActionsResult.True:
                    var product = (result as IOrderItemProductModel);
                    // The auto-service print delay is started only for product models and only
                    // when the current user is not in Builder's ExitNoPrintUsers.
                    if (product != null && !Builder.ExitNoPrintUsers.Contains(CurrentUser.Id))
                        product.ProductOrderItem.AutoServicePrintDelayStart = GetAutoServicePrintDelayStart(product);
                    AddProduct(result, token);
                    result.UpdatePredefinedPriceIfNeed();
                    // Predefined price is applied before the sale price is recalculated.
                    result.UpdateSalePrice(null);
                    Save(token);
                    return result;
                default:
                    // Any other result throws after the item was already added to Builder.
                    throw new ArgumentOutOfRangeException("additionalAction");
            }
        }

        /// <summary>
        /// Takes a ready compound builder; unlike CreateProduct, the callback receives the builder
        /// and answers with a bool, and it runs before any model exists.
        /// </summary>
        public IOrderItemCompoundModel CreateCompound(ICompoundOrderItemBuilder compoundOrderItem,
            Func<ICompoundOrderItemBuilder, bool> additionalAction, ILockedObjectsToken token) {
            if (compoundOrderItem == null) throw new ArgumentNullException("compoundOrderItem");

            token.VerifyLock(this);

            compoundOrderItem.GuestId = IsCourseViewMode
                ? guests.First().Id
                : CurrentGuest.BaseOrderGuest.Id;
            compoundOrderItem.Waiter = CurrentUser;
            if (!IsFastFoodOrder) {
                // The course comes from the primary component's dish, with the same rule as for
                // single products.
                compoundOrderItem.Course = IsCourseViewMode && !compoundOrderItem.PrimaryComponent.Dish.DefaultCourse.HasValue
                                               && CurrentCourse <= Services.Config.Group.Current.MaxCourseNumber
                                                   ? CurrentCourse
                                                   : Services.Products.GetDefaultCourseFor(
                                                       compoundOrderItem.PrimaryComponent.Dish, Builder);
            }

            Services.Orders.AddItem(Builder, compoundOrderItem);
            if (!additionalAction(compoundOrderItem)) {
                // A rejected compound is removed again and no model is created.
                Services.Orders.RemoveItem(Builder, compoundOrderItem, false);
                return null;
            }

            var compoundModel = new OrderItemCompoundModel(compoundOrderItem.Id, compoundOrderItem, this);
            // OrderPrices is passed to Update for compounds only.
            compoundModel.Update(compoundOrderItem, Builder.Status, OrderPrices);
            // The print delay start is set for every kept compound, with no user check.
            compoundModel.CompoundOrderItem.AutoServicePrintDelayStart = GetAutoServicePrintDelayStart(compoundModel);
            AddCompound(compoundModel, token);
            compoundModel.UpdatePredefinedPriceIfNeed();
            compoundModel.UpdateSalePrice(null);
            Save(token);

            return compoundModel;
        }

        public IOrderItemProductModel CreateItemCopy(IOrderItemProductModel oldItem, decimal amount,
            bool skipCopyMarkingCode, bool clearCommodityMark, ILockedObjectsToken token,
            Func<IProductOrderItemBuilder, bool> actionBeforeAdd = null, bool copySelectedOnly = false, OrderStatus? orderStatus = null, Guid selectedGuestId = default(Guid)) {

            token.VerifyLock(this);

            IProductOrderItemBuilder productOrderItem;

            // copySelectedOnly copies only modifiers marked in multiple selection and resets
            // cooking parameters.
            if (copySelectedOnly) {
                productOrderItem =
                    Services.Orders.GetCopyOfSelectedOrderItem(oldItem.ProductOrderItem.ToProductOrderItem(),
                        oldItem.LinearChildrenWithDish.Where(modifier => modifier.InMultipleSelection).Select(modifier => modifier.Id), resetCookingParameters: true,
                        resetComment: oldItem.Comment?.InMultipleSelection == false);
                var mix = oldItem.Mix;
                if (mix != null && !mix.InMultipleSelection) {
                    // An existing but unselected mix is left out of the copy.
                    productOrderItem.HasMix = false;
                }
            }
            else
                productOrderItem = Services.Orders.GetCopyOfOrderItem(oldItem.ProductOrderItem.ToProductOrderItem(), orderStatus == OrderStatus.NEW);

            // The default Guid means keep the guest taken from the copied item.
            if (selectedGuestId != default(Guid))
                productOrderItem.GuestId = selectedGuestId;
            if (skipCopyMarkingCode) productOrderItem.IsCommodityMarkScanningSkipped = true;
            // Skipping the marking code also clears the mark, so the mark goes when either flag is
            // true.
            if (clearCommodityMark | skipCopyMarkingCode) productOrderItem.SetMark(null);
            // The amount is changed on the builder before it joins the order.
            Services.Orders.ChangeCookingItemAmount(productOrderItem, amount);
            Services.Orders.AddItem(Builder, productOrderItem);

            // A null actionBeforeAdd counts as approval; the action runs after AddItem, and false
            // removes the item and returns null.
            if (!(actionBeforeAdd?.Invoke(productOrderItem) ?? true)) {
                Services.Orders.RemoveItem(Builder, productOrderItem, false);
                return null;
            }

            var result = new OrderItemProductModel(productOrderItem.Id, productOrderItem, this);
            // An explicit orderStatus overrides Builder's status for the model's first update.
            result.Update(productOrderItem, orderStatus ?? Builder.Status);
            AddProduct(result, token);

            // Discounts applied only to selected items are copied over, scaled against the old
            // item's amount.
            Services.Orders.CopySelectivelyAppliedDiscounts(Builder, productOrderItem, oldItem.Amount);

            if (!productOrderItem.PrintTime.HasValue)
                productOrderItem.ResetCopiedFromIds();

            // A course change event is fired only when the copy's course is not 1.
            if (productOrderItem.Course != 1)
                Services.FrontEvents.FireChangedItemCourse(Builder, Either<IRootOrderItem, IDishOrderEntry>.CreateLeft(productOrderItem),
                    productOrderItem.Course);

            return result;
        }
    }
}
