/*
 * Validates plugin requests and turns them into cash-server actions: building preliminary-order
 * items, binding and unbinding clients on orders, reading discount and payment data, finding
 * customers, and running edit sessions. Preliminary-order product items are converted after their
 * amount, type and size are checked, and each modifier goes through the modifier converter. Client
 * binding and unbinding each lock the order with the shared lockedObjectsToken, change a builder
 * made from the order, and save it with the locked objects. SubmitChanges passes an edit session
 * through an EditSessionWriter in a fixed order of check, lock, write and submit steps.
 * PreventDisposing uses disposingLock and the disposed flag so that work does not start on a
 * disposed service.
 */
extern alias IxteMexApiV5;
using IxteMexApiV5::IxteMex.Api.V5;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.CardParsers;
using Brarovo.CashServer.Services.Data.Discounts;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.PreliminaryOrders;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.CashServer.Services.Search;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.Phone;
using Brarovo.Framework.Localization;
using IxteMexApiV5::IxteMex.Api.V5.Data.DataTransferObjects;
using IxteMex.Api.V5.Editors;
using IxteMexApiV5::IxteMex.Api.V5.Editors;
using IxteMexApiV5::IxteMex.Api.V5.Exceptions;
using IxteMex.Api.V5.Extensions;
using ProductType = IxteMexApiV5::IxteMex.Api.V5.Data.Assortment.ProductType;
using IDiscountItem = IxteMexApiV5::IxteMex.Api.V5.Data.Orders.IDiscountItem;
using ISelectiveDiscountItemSettings = IxteMexApiV5::IxteMex.Api.V5.Data.Orders.ISelectiveDiscountItemSettings;
using SelectiveDiscountItemSettings = IxteMex.Api.V5.Data.Orders.SelectiveDiscountItemSettings;
using Projector = IxteMex.Api.V5.Data.Projector;
using SearchType = IxteMexApiV5::IxteMex.Api.V5.Data.Search.SearchType;
using ClientFields = IxteMexApiV5::IxteMex.Api.V5.Data.Search.ClientFields;

namespace IxteMex.Api.V5
{
    using IOperationService = IxteMexApiV5::IxteMex.Api.V5.IOperationService;
    /// <summary>
    /// This class provides API service methods for plugins: reading data from the server and modifying it.
    /// This class implements infrastructure API interface IOperationService.
    /// </summary>
    internal sealed partial class OperationService : MarshalByRefObject, IOperationService, IDisposable
    {
        /// <summary>
        /// Returns a PreliminaryOrderProductItem whose modifiers stay in the same order as the
        /// input list. It throws ConstraintViolationException on the first rule that fails, so
        /// nothing is built from partly valid input.
        /// </summary>
        private PreliminaryOrderProductItem ConvertPreliminaryOrderProductItem(PreliminaryOrderItemProduct productItem)
        {
            if (productItem == null)
                throw new ArgumentNullException("productItem");

            // Проверяем, что количество в пределах разумного.
            if (productItem.Amount < 0.001m)
            {
                // Amounts from 0.001 through 999.999 inclusive are accepted, and both bounds
                // themselves pass.
                throw new ConstraintViolationException(
                    "Product item amount {0} is too small, it cannot be less than {1}.",
                    productItem.Amount,
                    0.001m);
            }
            else if (productItem.Amount > 999.999m)
            {
                throw new ConstraintViolationException(
                    "Product item amount {0} is to large, it cannot be greater than {1}.",
                    productItem.Amount,
                    999.999m);
            }
            else if (decimal.Subtract(productItem.Amount, decimal.Round(productItem.Amount, 3)) != decimal.Zero)
            {
                // A value rounded to three places equals itself only when it has no significant
                // fourth decimal. For example, 1.2345 rounds to 1.234 and leaves 0.0005, so it
                // throws; 1.2500 rounds to 1.250 and leaves zero, so it passes.
                throw new ConstraintViolationException(
                    "Product item amount {0} has more than 3 decimal places.", productItem.Amount);
            }

            // В предварительный заказ можно добавлять только простые продукты.
            if (productItem.Dish.Type.NotIn(ProductType.Dish, ProductType.Modifier, ProductType.Goods))
            {
                // Product types other than the three listed, such as composite products, are
                // rejected before any product lookup happens.
                throw new ConstraintViolationException(
                    "Unsupported product type '{0}' of product item's dish."
                        + " Only '{1}', '{2}' and '{3}' product types allowed.",
                    productItem.Dish.Type,
                    ProductType.Dish,
                    ProductType.Modifier,
                    ProductType.Goods);
            }

            // IProduct и ProductSize

            var productSource = GetProductSource(productItem.Dish);

            // A null size stays null and is not looked up, so the scale checks below decide
            // whether a missing size is allowed.
            var productSizeSource = productItem.ProductSize == null ? null : GetProductSizeSource(productItem.ProductSize);

            // The scale and the size must match: a product with a scale needs a size, and a
            // product without one must not get a size.
            if (productSource.Scale != null && productSizeSource == null)
            {
                throw new ConstraintViolationException(
                    "Product “{0}” ({1}) has scale, so the product size must be specified.",
                    productSource.Name,
                    productSource.Id);
            }
            else if (productSource.Scale == null && productSizeSource != null)
            {
                // Сизов у продукта нет. Сизы заданы, но не должны быть заданы.
                throw new ConstraintViolationException(
                    "Product “{0}” ({1}) hasn't scale, so specifying the product size is meaningless.",
                    productSource.Name,
                    productSource.Id);
            }
            else if (productSizeSource != null)
            {
                // Размер должен относиться к шкале продукта.
                if (productSizeSource.Scale != productSource.Scale)
                {
                    // The size must belong to the same scale object as the product, compared by
                    // reference.
                    throw new ConstraintViolationException("Size “{0}” ({1} of the product “{2}” ({3}) doesn't"
                        + " correspond to it's scale.",
                        productSizeSource.Name,
                        productSizeSource.Id,
                        productSource.Name,
                        productSource.Id);
                }
                // Размер не должен быть выключен для продукта.
                if (productSource.DisabledSizes.Contains(productSizeSource))
                {
                    // The size is rejected even when it belongs to the right scale if the product
                    // lists it among its disabled sizes.
                    throw new ConstraintViolationException(
                        "Size “{0}” ({1} is disabled for the product “{2}” ({3}).",
                        productSizeSource.Name,
                        productSizeSource.Id,
                        productSource.Name,
                        productSource.Id);
                }
            }

            // Теперь разберём модификаторы.
            if (productItem.Modifiers == null)
            {
                // A null modifiers list is rejected, while an empty list is allowed and gives a
                // product item with no modifiers.
                throw new ArgumentException(
                    "Product item modifiers collection cannot be null.",
                    "productItem");
            }

            // Массив с результатами чтения модификаторов.
            var modifiers = new PreliminaryOrderModifierItem[productItem.Modifiers.Count];

            // Гарантом уникальности простых модификаторов будет коллекция с их продуктами.
            var modifierParents = new HashSet<IProduct>();

            // Гарантом уникальности дочерних модификаторов будет коллекция с их продуктами.
            var modifierGroups = new HashSet<IProduct>();

            // А теперь непосредственно чтение модификаторов.
            for (int i = 0; i < productItem.Modifiers.Count; i++)
            {
                // Each modifier is validated on its own first, and its Dish is already the server
                // product from GetProductSource, so the sets below compare server products.
                var modifierItem = ConvertPreliminaryOrderModifierItem(productItem.Modifiers[i]);
                // Child and simple modifiers are checked for duplicates in separate sets. The same
                // dish may appear once as a child modifier and once as a simple one, but not twice
                // in the same role.
                if (modifierItem.IsChildModifier)
                {
                    // HashSet.Add returns false when the product is already present, which marks a
                    // second child modifier with the same dish.
                    if (!modifierGroups.Add(modifierItem.Dish))
                    {
                        throw new ConstraintViolationException("Product item modifiers collection contains more"
                            + " than one child modifier items with same dish.");
                    }
                }
                else
                {
                    // This is the same duplicate check for simple modifiers, kept separate from
                    // the child modifier set.
                    if (!modifierParents.Add(modifierItem.Dish))
                    {
                        throw new ConstraintViolationException("Product item modifiers collection contains more"
                            + " than one simple modifier items with same dish.");
                    }
                }
                // Writing by index keeps each modifier at its input position in the result array.
                modifiers[i] = modifierItem;
            }

            // The amount is passed unchanged, and it has already been checked to have at most
            // three decimals.
            return new PreliminaryOrderProductItem(productSource, productItem.Amount, productSizeSource, modifiers);
        }

        /// <summary>
        /// Checks one modifier entry and wraps its server product with its amount and its child
        /// flag. It is called only from the product conversion, which then checks for duplicates.
        /// </summary>
        private PreliminaryOrderModifierItem ConvertPreliminaryOrderModifierItem(PreliminaryOrderItemModifier modifierItem)
        {
            if (modifierItem == null)
                throw new ArgumentNullException("modifierItem");

            // Проверяем, что количество в пределах разумного.
            if (modifierItem.Amount < 1)
            {
                // Modifier amounts below 1 are rejected, so the accepted range is 1 through 99.
                throw new ConstraintViolationException(
                    "Modifier item amount {0} is too small, it must be greater than zero.", modifierItem.Amount);
            }
            else if (modifierItem.Amount > 99)
            {
                throw new ConstraintViolationException(
                    "Modifier item amount {0} is too large, it cannot be greater than {1}.",
                    modifierItem.Amount,
                    99);
            }

            // А теперь проверим тип продукта.
            if (modifierItem.IsChildModifier)
            {
                // A child modifier must be a Modifier product, while a simple modifier may also be
                // a Dish or Goods.
                if (modifierItem.Dish.Type != ProductType.Modifier)
                {
                    throw new ConstraintViolationException(
                        "Unsupported product type '{0}' of child modifier item's dish. Only '{1}' product type allowed.",
                        modifierItem.Dish.Type,
                        ProductType.Modifier);
                }
            }
            else
            {
                if (modifierItem.Dish.Type.NotIn(ProductType.Dish, ProductType.Modifier, ProductType.Goods))
                {
                    throw new ConstraintViolationException(
                        "Unsupported product type '{0}' of simple modifier item's dish."
                            + " Only '{1}', '{2}' and '{3}' product types allowed.",
                        modifierItem.Dish.Type,
                        ProductType.Dish,
                        ProductType.Modifier,
                        ProductType.Goods);
                }
            }

            // The dish is resolved to its server product only after all checks pass.
            return new PreliminaryOrderModifierItem(
                GetProductSource(modifierItem.Dish), modifierItem.Amount, modifierItem.IsChildModifier);
        }
        
        private static void EnablePreliminaryOrdersScreen()
        {
            // Delegates directly to the preliminary orders service and has no state of its own.
            Services.PreliminaryOrders.EnablePreliminaryOrdersScreen();
        }

        /// <summary>
        /// Requires a non-null number and owner name, and exactly one of a price category or a
        /// discount type. For example, passing both throws, and passing neither throws too.
        /// </summary>
        private static IDiscountCard CreateOrUpdateDiscountCard(string cardNumber, string ownerName, 
         IClientPriceCategory priceCategory, IBaseDiscountType cardDiscountType)
        {
            if (cardNumber == null)
                throw new ArgumentNullException("cardNumber");
            if (ownerName == null)
                throw new ArgumentNullException("ownerName");
            if (priceCategory != null && cardDiscountType != null)
                throw new InvalidOperationException("Discount card can have either a discount type or price category.");
            if (priceCategory == null && cardDiscountType == null)
                throw new InvalidOperationException("Discount card must have either a discount type or price category.");
                        
            // The card number is checked against the string property rules used by edit sessions,
            // with a maximum length of 60, before the discounts service is called.
            EditSessionWriter.PrecheckStringPropertyConstraints(cardNumber, "cardNumber", true, 60);
            
            // The discount type goes through an 'as' cast, so a type that does not implement
            // ICardDiscountType reaches the service as null.
            return Services.Discounts.CreateOrUpdateDiscountCard(cardNumber, ownerName, priceCategory,
                                                                  cardDiscountType as ICardDiscountType);
        }

        /// <summary>
        /// Assigns the price category to the builder after resolving it against the card, the auth
        /// card and the client. A null category assigns null, which clears the applied category.
        /// </summary>
        private static void AssignPriceCategory(IBaseOrderBuilder orderBuilder, IClientPriceCategory priceCategory, 
            IDiscountCardInfo discountCard, AuthCard authCard, Guid clientId)
        {
            if (orderBuilder == null)
                throw new ArgumentNullException("orderBuilder");

            // The applied form carries the card and client it came from, so RemoveOrderClient can
            // later match it by CustomerId.
            var appliedPriceCategory = priceCategory != null
                ? Services.DataFactory.GetAppliedPriceCategory(priceCategory, discountCard, authCard, clientId)
                : null;
            // This assignment runs even when priceCategory is null.
            Services.Orders.AssignPriceCategory(orderBuilder, appliedPriceCategory);
        }

        /// <summary>
        /// Binds a client to an order while the order lock is held, and can first apply the
        /// client's card discount or card price category. It returns the result of the binding
        /// service.
        /// </summary>
        private bool AddClientToOrder(IUser user, IBaseOrderEntity order, ICustomer client)
        {
            // GetLockSilent is used with the shared token. Failure is reported through
            // IsSuccessLock, and the check below turns it into an exception before any change is
            // made.
            using (var orderLockHolder = order.GetLockSilent(lockedObjectsToken))
            {
                if (!orderLockHolder.IsSuccessLock)
                    throw new EntityAlreadyInUseException("One or more objects used in edit session are already in use.");
                
                // Deleted and blacklisted clients are rejected before any card lookup or order
                // change.
                if (client.IsDeleted)
                    throw new EntityUsingException(client.Id, "Client is deleted.");
                if (client.InBlackList)
                    throw new EntityUsingException(client.Id, "Client in blacklist.");
                
                IAuthData authData = Services.DataFactory.CreateAuthData(user);
                // The card is looked up only when the client has a non-blank card number. A result
                // that is not an IDiscountCard becomes null and is ignored.
                IDiscountCard card = !string.IsNullOrWhiteSpace(client.CardNumber) 
                    ? Services.Discounts.GetCardInfo(client.CardNumber) as IDiscountCard 
                    : null;
                // All later changes go into this builder and reach the order only through the Save
                // at the end.
                var editOrder = order.CreateBuilder();
                
                // Whether an order whose bill was cancelled without confirmation may be edited is
                // checked before any change to the builder.
                EditSessionWriter.CheckBillCancelledWithoutConfirmation(order, user, null);

                // Card handling is skipped when the BraratroCard51 service is enabled, and the
                // client is then bound without a card discount or card price category.
                if (card != null && !Services.BraratroCard51.IsEnabled)
                {
                    if (card.Type != null)
                    {
                        // карта с типом скидки
                        EditSessionWriter.CheckAddDiscountPermission(user);
                        if (card.Type == null)
                            throw new EntityUsingException(card.Id, "discountCard.Type is null.");
                        // The card's discount type must be a card type that can be applied by card
                        // number.
                        if (!card.Type.IsCard || !card.Type.CanApplyByCardNumber)
                        {
                            throw new EntityUsingException(card.Id,
                                "discountCard.Type (Id = {0}, Name = {1}) cannot be applied by card number", 
                                card.Type.Id, card.Type.Name);
                        }

                        // The discount must be active and applicable to this order before the
                        // discount item is added.
                        EditSessionWriter.CheckDiscountIsActiveAndApplicable(card.Type, order);

                        // Добавляем скидку по карте в заказ.
                        EditSessionWriter.AddDiscountItem(editOrder, card.CreateDiscountItem(DiscountSource.Card, authData, client.Id));
                    }
                    else if (card.PriceCategory != null)
                    {
                        // карта с ценовой категорией
                        EditSessionWriter.CheckAssignPriceCategoryByCardPermission(user);

                        // Applying the same card price category again is an error rather than
                        // doing nothing.
                        if (editOrder.AppliedPriceCategory != null && 
                            card.PriceCategory == editOrder.AppliedPriceCategory.PriceCategory)
                        {
                            throw new EntityUsingException(card.PriceCategory.Id, "Price category already assigned the order.");
                        }

                        // No auth card is passed, so the applied category is tied only to the
                        // discount card and the client.
                        AssignPriceCategory(editOrder, card.PriceCategory, card, null, client.Id);
                    }
                }

                // Customers that carry discounts are removed if required before the new client is
                // bound.
                EditSessionWriter.DeleteCustomersWithDiscountsIfRequired(editOrder, authData);                
                // The binding task is waited on synchronously through Result while the order lock
                // is still held.
                var result = Services.CustomerToOrderBinding.AddCustomerToOrder(editOrder, client, false).Result;

                // For an order whose bill was cancelled without confirmation, the confirmed result
                // sums are recalculated after the change.
                if (order.BillCancelledWithoutConfirmation)
                {
                    ServiceFactory.Instance.Orders.RecalculateConfirmedResultSums(editOrder);
                }
                
                // The order is saved with the objects locked above and before the lock is released
                // at the end of the using block.
                editOrder.ToBaseOrder().Save(orderLockHolder.LockedObjects);
                // The returned value is the binding service's result, not a sign that the order
                // was saved.
                return result;
            }
        }

        /// <summary>
        /// Unbinds a customer from the order and removes the card discount and card price category
        /// tied to that customer. It returns false without saving when the customer was not bound.
        /// </summary>
        private bool RemoveOrderClient(IUser user, IBaseOrderEntity order, ICustomer customer)
        {
            using (var orderLockHolder = order.GetLockSilent(lockedObjectsToken))
            {
                if (!orderLockHolder.IsSuccessLock)
                    throw new EntityAlreadyInUseException("One or more objects used in edit session are already in use.");
                
                // This check runs before the builder is created, so a refusal leaves the order
                // untouched.
                EditSessionWriter.CheckBillCancelledWithoutConfirmation(order, user, null);

                var editOrder = order.CreateBuilder();

                // Отвязываем клиента от заказа.
                var removed = Services.CustomerToOrderBinding.RemoveCustomerFromOrder(editOrder, customer).Result;

                // Returning here discards the builder, so nothing is saved.
                if (!removed)
                    return false;

                // Only the first card discount item whose CustomerId matches is removed.
                var discountItem = editOrder.Discounts.Items.OfType<ICardDiscountItem>().FirstOrDefault(
                    dc => dc.CustomerId != null && dc.CustomerId == customer.Id);
                if (discountItem != null)
                    Services.Discounts.RemoveOrderDiscountItem(editOrder, discountItem, user);

                // The applied price category is cleared only when it came from a discount card of
                // this customer. A price category set in another way stays on the order.
                var cardPriceCategory = editOrder.AppliedPriceCategory as IPriceCategoryByDiscountCard;
                if (cardPriceCategory != null && cardPriceCategory.CustomerId == customer.Id)
                    Services.Orders.AssignPriceCategory(editOrder, null);

                // The confirmed sums are recalculated after the discount and price category have
                // been removed, so the sums include those changes.
                if (order.BillCancelledWithoutConfirmation)
                {
                    ServiceFactory.Instance.Orders.RecalculateConfirmedResultSums(editOrder);
                }
                
                // The save happens while the lock is still held, and it is reached only when the
                // customer was actually removed.
                editOrder.ToBaseOrder().Save(orderLockHolder.LockedObjects);

                return true;
            }
        }

        /// <summary>
        /// Возвращает активные типы оплаты, принимаемые через указанный эквайринг.
        /// </summary>
        /// <param name="processor">Способ проведения платежа.</param>
        /// <returns>Перечисление активных типов оплаты.</returns>
        private static IEnumerable<IPaymentType> GetActivePaymentTypes(IExternalPaymentProcessor processor)
        {
            // The null check runs as soon as the method is called, because the method is not an
            // iterator; the filters below run only when the result is enumerated.
            if (processor == null)
                throw new ArgumentNullException("processor");

            // The payment system name is matched to PaymentSystemKey with string.Equals, which is
            // case-sensitive, and then only types the payment service reports as enabled are kept.
            return Services.ServerEntities.GetAllNotDeleted<IExternalPaymentType>()
                .Where(pt => pt.PaymentSystem != null && pt.PaymentSystem.Name.Equals(processor.PaymentSystemKey))
                .Where(pt => Services.Payment.IsEnabled(pt, false));
        }

        #region discount helpers

        /// <summary>
        /// Возвращает элемент отбора по позициям и модификаторам для скидки на выбор.
        /// </summary>
        /// <param name="order">Заказ со скидкой на выбор.</param>
        /// <param name="apiDiscountItem">Скидка на выбор.</param>
        /// <returns>Элемент отбора по позициям и модификаторам.</returns>
        private static ISelectiveDiscountItemSettings GetSelectiveDiscountItemSettings(IBaseOrderEntity order, IDiscountItem apiDiscountItem)
        {
            // Returns null both for discounts that are not selective and for selective discounts
            // that apply to the whole order. It returns settings only when the discount names
            // specific entries.
            if (order == null)
                throw new ArgumentNullException("order");
            if (apiDiscountItem == null)
                throw new ArgumentNullException("apiDiscountItem");

            // Получаем скидку заказа того же типа.
            var discountType = apiDiscountItem.DiscountType;
            // The discount is matched by type id, so SingleOrDefault throws if the order holds two
            // items of the same type.
            var discountItem = order.Discounts.Items.SingleOrDefault(i => i.Type.Id == discountType.Id);

            // Скидки указанного типа в заказе нет.
            if (discountItem == null)
            {
                // A discount type missing from the order is an argument error, not a null result.
                throw new ArgumentException(string.Format(
                    "Order №{0} ({1}) doesn't contain discount item of type “{2}” ({3})",
                    order.Number, order.Id, discountType.Name, discountType.Id));
            }

            // A discount item that is not an ISimpleDiscountItem is not treated as selective.
            var selectiveDiscountItem = discountItem as ISimpleDiscountItem;
            if (selectiveDiscountItem == null)
            {
                // Наша скидка не выборочная.
                return null;
            }

            if (selectiveDiscountItem.ApplicableEntryIds == null)
                return null; // применяется ко всему заказу

            // One projector is shared by both queries, so items and modifiers are projected with
            // the same order prices and discounts maps.
            var projector = new Projector();

            // Top-level product items whose ids are keys in ApplicableEntryIds are selected. The
            // query is lazy, so projection runs only when it is enumerated.
            var apiApplicableItems = from item in order.Items.OfType<IProductOrderItem>()
                join itemId in selectiveDiscountItem.ApplicableEntryIds.Keys on item.Id equals itemId
                select projector.CreateFrom(item, order, projector.OrdersPrices[order], projector.OrdersDiscounts[order]);

            // Modifiers are searched with their nested children included, so a modifier under
            // another item can still be matched by id.
            var apiApplicableModifiers = from modifier in order.Items.WithIncludedChildren().OfType<IChoiceBindingEntry>()
                join modifierId in selectiveDiscountItem.ApplicableEntryIds.Keys on modifier.Id equals modifierId
                select projector.CreateFrom(modifier, order, projector.OrdersPrices[order], projector.OrdersDiscounts[order]);

            return new SelectiveDiscountItemSettings(apiApplicableItems, apiApplicableModifiers);
        }

        /// <summary>
        /// Возвращает список примененных скидок в виде, удобном для сохранения в заказ.
        /// </summary>
        /// <param name="order">Заказ, для которого нужно рассчитать скидки.</param>
        private IEnumerable<IAppliedDiscountItem> GetOrderAppliedDiscounts(IBaseOrder order)
        {
            // Gets the discounts that the discounts service applies to the order or reports as
            // fixed.
            if (order == null)
                throw new ArgumentNullException("order");

            var fixedDiscountItems = Services.Discounts
                .ApplyOrGetFixedDiscounts(order);
            // ToList runs the service's result once, so later enumeration does not call the
            // discounts service again.
            return fixedDiscountItems.ToList();
        }

        /// <summary>
        /// Возвращает первый попавшийся клиент с указанным телефоном, или <see langword="null"/> если таковой отсутствует.
        /// </summary>
        /// <param name="phone">Номер телефона.</param>
        /// <returns>Клиент с указанным телефоном.</returns>
        private static ICustomerEntity TryGetClientByPhone(string phone)
        {
            // A null phone is an error, while an empty or whitespace phone simply returns null
            // without a search.
            if (phone == null)
                throw new ArgumentNullException("phone");

            if (phone.Trim() == string.Empty)
                return null;

            // The phone is normalized for the current culture, and the raw string is used when
            // normalization returns null.
            string normalizedPhone = PhoneUtils.TryNormalize(phone, Localizer.Culture.Name) ?? phone;
            // The search is limited to one result, so SingleOrDefault returns that customer or
            // null.
            return Services.Search.SearchCustomersByPhone(normalizedPhone, 1).SingleOrDefault();
        }
        #endregion

        /// <summary>Creates new edit session.</summary>
        /// <returns>New edit session.</returns>
        public IEditSession CreateEditSession()
        {
            // Interlocked.Increment gives each session a unique number even when sessions are
            // created at the same time. The first session gets the starting counter value plus
            // one.
            return new EditSession(Interlocked.Increment(ref editSessionCounter));
        }

        /// <summary>
        /// Отправляет изменения сессии редактирования на сервер.
        /// </summary>
        /// <param name="editSession">Сессия.</param>
        /// <returns>Внесённые изменения.</returns>
        internal ISubmittedEntities SubmitChanges(IUser user, IEditSession editSession)
        {
            if (user == null)
                throw new ArgumentNullException("user");
            if (editSession == null)
                throw new ArgumentNullException("editSession");

            // The session must be the EditSession type created by CreateEditSession, otherwise the
            // cast throws InvalidCastException.
            var session = (EditSession) editSession;
            Log.DebugFormat("Submitting edit session #{0} for plugin “{1}” with {2} actions: {3}",
                session.Number, pluginName, session.Actions.Count,
                session.Actions.Select(a => a.GetType().Name).Join(", "));

            // The writer uses the user's rights, the allowed operations and the shared lock token.
            // Disposing it at the end of the using block covers both success and failure.
            using (var writer = new EditSessionWriter(user, session, allowedOperations, lockedObjectsToken))
            {
                // The steps must run in this order: the pre-check runs before any locking,
                // entities are locked before the full check, and post-checks and automatic changes
                // follow the write.
                try
                {
                    // Предварительная проверка сессии.
                    writer.PreCheckEditSession();

                    // Лочим то, что нужно
                    writer.LockEntities();

                    // Проверяем сессию.
                    writer.CheckEditSession();

                    // Вносим изменения.
                    writer.WriteChanges();

                    // Дополнительная проверка изменений.
                    writer.PostCheckEditSession();

                    // Автоматические сопутствующие изменения.
                    writer.ApplyAutoChanges();
                }
                catch (Exception e)
                {
                    // Any failure from these steps is logged as a cancelled session and rethrown
                    // with throw, which keeps the original stack trace.
                    Log.DebugFormat("Cancelled submitting edit session #{0} for plugin “{1}”: {2}",
                        session.Number, pluginName, e);
                    // Nothing from the session is submitted after a failure, because Submit is
                    // called only after the try block completes.
                    throw;
                }

                // Отправляем все сделанные правки на сервер.
                var submitted = writer.Submit();

                // A failure inside Submit is not caught here, so it is not logged as a cancelled
                // session.
                Log.DebugFormat("Submitted edit session #{0} for plugin “{1}”", session.Number, pluginName);
                return submitted;
            }
        }

        /// <summary>
        /// Предотвращает Dispose в момент исполнения кода.
        /// </summary>
        /// <returns>Объект, который по окончании использования нужно Dispose.</returns>
        /// <exception cref="ObjectDisposedException">Объект уже освобожден.</exception>
        private ReaderWriterLockSlimExtensions.ReadLock PreventDisposing()
        {
            // The read lock is taken before disposed is read, so the check and the caller's work
            // that follows both run while the lock is held.
            var readLock = disposingLock.GetReadLock();
            if (disposed)
            {
                // The read lock is released before the throw, because the caller never receives it
                // to dispose.
                readLock.Dispose();
                // The message gives the runtime type name and the extension point, so the log
                // shows which service instance was already disposed.
                throw new ObjectDisposedException(string.Format("{0} ({1})", GetType().Name, extensionPoint));
            }

            // The caller must dispose the returned lock once its work is done.
            return readLock;
        }
        
        private IReadOnlyCollection<ICustomerEntity> SearchCustomers(string query, SearchType searchType, ClientFields fields)
        {
            // Queries longer than 200 characters are rejected before the search service is called.
            if (query.Length > 200)
                throw new ArgumentOutOfRangeException("query", string.Format("Value must be between {0} and {1} inclusive", 1, 200));
            // Only the low five bits are allowed. For example, a fields value of 32 gives 32 | 31
            // = 63, which is not 31, so it throws.
            if (((int)fields | 31) != 31)
                throw new ArgumentOutOfRangeException("fields", string.Format("\"{0}\" is not valid value of enum ClientFields", (int)fields));

            // Root searches match by prefix, and all other search types need an exact match.
            var searchMode = searchType == SearchType.Root ? SearchMode.Prefix : SearchMode.Equals;

            // The number of results is capped by the server's configured MaxSearchResults, and all
            // customer types are searched.
            return Services.Search.SearchCustomers(
                query,
                searchMode,
                fields.ToSearchCustomerFields(),
                Services.Config.CashServerConfig.MaxSearchResults,
                SearchCustomersType.All);
        }

        /// <summary>
        /// Удаление этого метода зависит от решения задачи RMS-48735.
        /// </summary>
        [Obsolete("RMS-48735: сохранение заказа в epitome")]
        internal void SaveOrderObsolete(IBaseOrderBuilder builder) =>
            builder.ToBaseOrder().Save(lockedObjectsToken);

    }
}
