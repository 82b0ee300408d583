extern alias IxteMexApiV7;
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.CardParsers;
using Brarovo.CashServer.Services.Data.Discounts;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.PreliminaryOrders;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.Data;
using Brarovo.Framework.Common;
using Brarovo.Framework.Data;
using IxteMex.Api.V7.Editors;
using IxteMex.Api.Extensions;
using IxteMexApiV7::IxteMex.Api.Extensions;

using EntityNotFoundException = IxteMexApiV7::IxteMex.Api.Exceptions.EntityNotFoundException;
using ConstraintViolationException = IxteMexApiV7::IxteMex.Api.Exceptions.ConstraintViolationException;
using EntityUsingException = IxteMexApiV7::IxteMex.Api.Exceptions.EntityUsingException;
using PreliminaryOrderEditTemporaryUnavailableException = IxteMexApiV7::IxteMex.Api.Exceptions.PreliminaryOrderEditTemporaryUnavailableException;
using CashServerRemoteCallException = Brarovo.CashServer.Services.Exceptions.PreliminaryOrders.RemoteCallException;
using ProductNotFoundException = Brarovo.CashServer.Services.Exceptions.PreliminaryOrders.ProductNotFoundException;
using Brarovo.CashServer.Services.Exceptions.PreliminaryOrders;
using Brarovo.CashServer.Services.Extensions;

namespace IxteMex.Api.V7
{
    using IxteMexApiV7::IxteMex.Api;
    /// <summary>
    /// Класс с общими методами.
    /// </summary>
    internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal
    {
        #region Предварительные заказы

#if REPEAT_OF_OperationServiceInternal
        // a repeat: the built copy stands in OperationServiceInternal.ReservesAndPreliminaryOrders.cs
        /// <summary>
        /// Серверная часть метода редактирования предварительного заказа.
        /// </summary>
        /// <param name="orderId">Предварительный заказ.</param>
        /// <param name="newNumber">Новый номер заказа.</param>
        /// <param name="newOriginName">Новый источник заказа.</param>
        /// <param name="newProducts">Новый состав заказа.</param>
        private void ChangePreliminaryOrder(
            Guid orderId,
            string newNumber,
            string newOriginName,
            IReadOnlyList<IxteMexApiV7::IxteMex.Api.Data.DataTransferObjects.PreliminaryOrderItemProduct> newProducts)
        {
            var order = Services.FrontEntities.TryGet<Brarovo.CashServer.Services.Data.PreliminaryOrders.IPreliminaryOrder>(orderId);
            // A soft-deleted pre-order is reported the same way as one that does not exist.
            if (order == null || order.Deleted)
            {
                //Подразумевается, что предварительного заказа больше не существует.
                throw new EntityNotFoundException(orderId, typeof(IxteMexApiV7::IxteMex.Api.Data.PreliminaryOrders.IPreliminaryOrder));
            }

            // Number and origin are checked before items are converted, so a bad header fails
            // before any product lookups.
            CheckPreliminaryOrderNumber(newNumber);
            CheckPreliminaryOrderOriginName(newOriginName);

            // Every item is validated and converted up front, so a bad item fails before the order
            // is changed.
            var productItems = ConvertPreliminaryOrderItems(newProducts);
            try
            {
                Services.PreliminaryOrders.ChangeOrder(order, newNumber, newOriginName, productItems);
            }
            // если заказ был удален или непроведен, то к моменту редактирования, т.к. на редактирование
            // заетрачиваются значимые усилия
            catch (OrderWasDeletedException)
            {
                // The order can be deleted or unposted while the edit is in progress; this is
                // reported as not found, like a missing order.
                throw new EntityNotFoundException(order.Id, typeof(IxteMexApiV7::IxteMex.Api.Data.PreliminaryOrders.IPreliminaryOrder));
            }
            catch (ProductNotFoundException e)
            {
                // A product missing on the cash server and a failed remote call both mean the edit
                // may succeed later, so both become a temporary-unavailable error.
                throw new PreliminaryOrderEditTemporaryUnavailableException(e.Message);
            }
            catch (CashServerRemoteCallException e)
            {
                throw new PreliminaryOrderEditTemporaryUnavailableException(e.Message);
            }
        }
#endif

        /// <summary>
        /// Получение источника заказа.
        /// </summary>
        /// <param name="order">Предварительный заказ.</param>
        /// <returns>Источник заказа.</returns>
#if REPEAT_OF_OperationServiceInternal
        // a repeat: the built copy stands in OperationServiceInternal.ReservesAndPreliminaryOrders.cs
        private static Guid GetPreliminaryOrderSource(IxteMexApiV7::IxteMex.Api.Data.PreliminaryOrders.IPreliminaryOrder order)
        {
            // The order's own Id serves as its source.
            return order.Id;
        }
#endif

        /// <summary>
        /// Проверяет что номер предварительного заказа валиден.
        /// </summary>
        /// <param name="number">Номер.</param>
        /// <exception cref="ConstraintViolationException">Номер невалиден.</exception>
#if REPEAT_OF_OperationServiceInternal
        // a repeat: the built copy stands in OperationServiceInternal.ReservesAndPreliminaryOrders.cs
        private static void CheckPreliminaryOrderNumber(string number)
        {
            // A null number passes: the null-conditional comparison is false. The limit is 50
            // characters.
            if (number?.Length > 50)
            {
                throw new ConstraintViolationException(
                    "Maximum allowed preliminary order number length is {0}, but length of “{1}” is {2}.",
                    50,
                    number,
                    number.Length);
            }
        }
#endif

        /// <summary>
        /// Проверка источника ресторанов на валидность.
        /// </summary>
        /// <param name="originName">Источник ресторана.</param>
        /// <exception cref="ConstraintViolationException">Выбрасывается, если имя источника невалидно.</exception>
#if REPEAT_OF_OperationServiceInternal
        // a repeat: the built copy stands in OperationServiceInternal.ReservesAndPreliminaryOrders.cs
        private static void CheckPreliminaryOrderOriginName(string originName)
        {
            // null НЕ является ошибкой
            if (originName == null)
            {
                return;
            }

            // A non-null origin must have a non-space character; "" and "   " are rejected, while
            // null is accepted above.
            if (String.IsNullOrWhiteSpace(originName))
            {
                throw new ConstraintViolationException("Origin name must be non-empty string.");
            }

            // IxteMex.Api.V7.Editors.EditSessionWriter.CheckStringLength() не пройдет проверку, потому что
            // применяется Trim. Поэтому проверяем без Trim.
            if (originName.Length > 20)
            {
                throw new ConstraintViolationException(
                    "Maximum allowed origin name length is {0}, but length of “{1}” is {2}.",
                    20,
                    originName,
                    originName.Length);
            }
        }
#endif

#if REPEAT_OF_OperationServiceInternal
        // a repeat: the built copy stands in OperationServiceInternal.ReservesAndPreliminaryOrders.cs
        /// <summary>
        /// Преобразование коллекции позиций для редактирования в позиции бэка.
        /// </summary>
        private PreliminaryOrderProductItem[] ConvertPreliminaryOrderItems(
            IReadOnlyList<IxteMexApiV7::IxteMex.Api.Data.DataTransferObjects.PreliminaryOrderItemProduct> productsItems)
        {
            // The item list may be empty and gives an empty array; only null is rejected.
            if (productsItems == null) throw new ArgumentNullException(nameof(productsItems));

            var result = new PreliminaryOrderProductItem[productsItems.Count];
            for (int index = 0; index < productsItems.Count; index++)
            {
                result[index] = ConvertPreliminaryOrderProductItem(productsItems[index]);
            }

            return result;
        }
#endif

        /// <summary>
        /// Преобразование позции для редактирования в позиции бэка.
        /// </summary>
        private PreliminaryOrderProductItem ConvertPreliminaryOrderProductItem(
            IxteMexApiV7::IxteMex.Api.Data.DataTransferObjects.PreliminaryOrderItemProduct productItem)
        {
            if (productItem == null) throw new ArgumentNullException(nameof(productItem));

            #region Проверка количества позиции

            // Allowed item amount is 0.001–999.999 inclusive, with at most three decimals; zero
            // and negatives fail here.
            if (productItem.Amount < 0.001m)
            {
                throw new ConstraintViolationException(
                    "Product item amount {0} is too small, it cannot be less than {1}.",
                    productItem.Amount, 0.001m);
            }

            if (productItem.Amount > 999.999m)
            {
                throw new ConstraintViolationException(
                    "Product item amount {0} is to large, it cannot be greater than {1}.",
                    productItem.Amount, 999.999m);
            }

            // Rejects amounts with more than three decimals: 1.2345 rounds to 1.234, leaving
            // 0.0005, so it fails; 1.234 leaves zero and passes. Runs after the range checks, so
            // only values in 0.001–999.999 get here.
            if (productItem.Amount - decimal.Round(productItem.Amount, 3) != decimal.Zero)
            {
                throw new ConstraintViolationException(
                    "Product item amount {0} has more than 3 decimal places.",
                    productItem.Amount);
            }

            #endregion

            //Тип продукта в позиции

            // Редактировать на данном этапе можно ТОЛЬКО НЕКОТОРЫЕ типы блюд.
            // Фиксирую, что это не только ограничение API, но и бэка.
            if (productItem.Dish.Type.NotIn(
                IxteMexApiV7::IxteMex.Api.Data.Assortment.ProductType.GOODS,
                IxteMexApiV7::IxteMex.Api.Data.Assortment.ProductType.MODIFIER,
                IxteMexApiV7::IxteMex.Api.Data.Assortment.ProductType.DISH))
            {
                throw new ConstraintViolationException(
                    "Unsupported product type '{0}' of product item's dish. Only '{1}', '{2}' and '{3}' product types allowed.",
                    productItem.Dish.Type, IxteMexApiV7::IxteMex.Api.Data.Assortment.ProductType.GOODS, IxteMexApiV7::IxteMex.Api.Data.Assortment.ProductType.MODIFIER,
                    IxteMexApiV7::IxteMex.Api.Data.Assortment.ProductType.DISH);
            }

            // Проверки на совместимость блюда и размера мы можем либо писать долго и нудно сами,
            // либо воспользоваться уже готовой проверкой, но для этого необходимо получить
            // экземпляр продукта.
            // Я выбрал второй путь, связанный с кэшем. Если что-то пойдет не так, то мы
            // будем об этом знать по явному вылету API, что хуже, чем необходимость
            // компенсировать потерю производительности.

            var product = GetProductSource(productItem.Dish);
            // A size is looked up only when given; its presence is then checked against the
            // product's scale.
            var productSize = productItem.ProductSize != null
                ? GetProductSizeSource(productItem.ProductSize)
                : null;

            //Т.к. вычислительно дёшево, могу прямо тут и проверить совместимость блюда и размера!
            if (product.Scale != null && productSize == null)
            {
                throw new ConstraintViolationException(
                    "Product “{0}” ({1}) has scale, so the product size must be specified.",
                    product.Name, product.Id);
            }

            if (product.Scale == null && productSize != null)
            {
                throw new ConstraintViolationException(
                    "Product “{0}” ({1}) hasn't scale, so specifying the product size is meaningless.",
                    product.Name, product.Id);
            }

            if (productSize != null)
            {
                if (productSize.Scale != product.Scale)
                {
                    throw new ConstraintViolationException(
                        "Size “{0}” ({1} of the product “{2}” ({3}) doesn't correspond to it's scale.",
                        productSize.Name, productSize.Id, product.Name, product.Id);
                }

                // A size can belong to the right scale and still be disabled for this product.
                if (product.DisabledSizes.Contains(productSize))
                {
                    throw new ConstraintViolationException(
                        "Size “{0}” ({1} is disabled for the product “{2}” ({3}).",
                        productSize.Name, productSize.Id, product.Name, product.Id);
                }
            }

            // Проверка и преобразование модификаторов.

            if (productItem.Modifiers == null)
            {
                // Modifiers may be empty but not null.
                throw new ArgumentException("Product item modifiers collection cannot be null.", nameof(productItem));
            }

            var modifiersItems = new PreliminaryOrderModifierItem[productItem.Modifiers.Count];
            // Duplicates are tracked separately for simple and child modifiers, so one dish may
            // appear once as each kind, but not twice as the same kind.
            var simpleModifiersDishes = new HashSet<IProduct>();
            var childModifiersDishes = new HashSet<IProduct>();

            for (var index = 0; index < productItem.Modifiers.Count; index++)
            {
                var convertedModifierItem = ConvertPreliminaryOrderModifierItem(productItem.Modifiers[index]);

                if (convertedModifierItem.IsChildModifier)
                {
                    if (!childModifiersDishes.Add(convertedModifierItem.Dish))
                    {
                        throw new ConstraintViolationException("Product item modifiers collection contains more than one child modifier items with same dish.");
                    }
                }
                else if (!simpleModifiersDishes.Add(convertedModifierItem.Dish))
                {
                    throw new ConstraintViolationException("Product item modifiers collection contains more than one simple modifier items with same dish.");
                }

                modifiersItems[index] = convertedModifierItem;
            }

            return new PreliminaryOrderProductItem(product, productItem.Amount, productSize, modifiersItems);
        }

        /// <summary>
        /// Преобразует позицию-модификатор в позицию для редактирования.
        /// </summary>
        private PreliminaryOrderModifierItem ConvertPreliminaryOrderModifierItem(
            IxteMexApiV7::IxteMex.Api.Data.DataTransferObjects.PreliminaryOrderItemModifier modifierItem)
        {
            if (modifierItem == null) throw new ArgumentNullException(nameof(modifierItem));

            // Modifier amount is a whole count from 1 to 99 inclusive.
            if (modifierItem.Amount < 1)
            {
                throw new ConstraintViolationException(
                    "Modifier item amount {0} is too small, it must be greater than zero.",
                    modifierItem.Amount);
            }

            if (modifierItem.Amount > 99)
            {
                throw new ConstraintViolationException(
                    "Modifier item amount {0} is too large, it cannot be greater than {1}.",
                    modifierItem.Amount, 99);
            }

            // Типы продуктов задаются на уровне системы.
            // Какие типы продуктов предусмотренны для типов модификаторов в системе?
            // Простой модификатор (не дочерний модификатор) - это блюда, товары или доп. секции.
            // Дочерний модификатор - это модификатор типа блюдо (дочерний). Все остальные попытки
            // добавить дочерний модификатор с другим типом элемента номенклатуры признаются ошибками.
            if (modifierItem.IsChildModifier)
            {
                // A child modifier must use a dish of type Modifier; simple modifiers also allow
                // Goods and Dish.
                if (modifierItem.Dish.Type != IxteMexApiV7::IxteMex.Api.Data.Assortment.ProductType.MODIFIER)
                {
                    throw new ConstraintViolationException("Unsupported product type '{0}' of child modifier item's dish. Only '{1}' product type allowed.",
                        modifierItem.Dish.Type,
                        IxteMexApiV7::IxteMex.Api.Data.Assortment.ProductType.MODIFIER);
                }
            }
            // В противном случае тип блюда модификатора не может быть дочерним модификатором,
            // а всё прочее, по идее, допустимо.
            else if (modifierItem.Dish.Type.NotIn(
                IxteMexApiV7::IxteMex.Api.Data.Assortment.ProductType.GOODS,
                IxteMexApiV7::IxteMex.Api.Data.Assortment.ProductType.MODIFIER,
                IxteMexApiV7::IxteMex.Api.Data.Assortment.ProductType.DISH))
            {
                throw new ConstraintViolationException(
                    "Unsupported product type '{0}' of simple modifier item's dish. Only '{1}', '{2}' and '{3}' product types allowed.",
                    modifierItem.Dish.Type,
                    IxteMexApiV7::IxteMex.Api.Data.Assortment.ProductType.GOODS,
                    IxteMexApiV7::IxteMex.Api.Data.Assortment.ProductType.MODIFIER,
                    IxteMexApiV7::IxteMex.Api.Data.Assortment.ProductType.DISH);
            }

            return new PreliminaryOrderModifierItem(
                GetProductSource(modifierItem.Dish),
                modifierItem.Amount,
                modifierItem.IsChildModifier);
        }

        #endregion

        /// <summary>
        /// Включить окно редактирования предварительных заказов.
        /// </summary>
        private static void EnablePreliminaryOrdersScreen()
        {
            Services.PreliminaryOrders.EnablePreliminaryOrdersScreen();
        }

        #region Discount cards

        /// <summary>
        /// Найти дисконтную карту по номеру
        /// </summary>
        private static IDiscountCard SearchDiscountCardByNumber(string cardNumber)
        {
            // A card whose info is not an IDiscountCard gives null, the same as a number that is
            // not found.
            var card = Services.Discounts.GetCardInfo(cardNumber);
            return card as IDiscountCard;
        }

        /// <summary>
        /// Создать дисконтную карту
        /// </summary>
        private static IDiscountCard CreateDiscountCard(string cardNumber, string ownerName, IClientPriceCategory priceCategory, IBaseDiscountType cardDiscountType)
        {
            if (cardNumber == null) throw new ArgumentNullException(nameof(cardNumber));
            if (ownerName == null) throw new ArgumentNullException(nameof(ownerName));
            // Exactly one of price category and discount type must be given; both or neither is
            // rejected before any lookup or write.
            if (priceCategory != null && cardDiscountType != null) throw new InvalidOperationException("Discount card can have either a discount type or price category.");
            if (priceCategory == null && cardDiscountType == null) throw new InvalidOperationException("Discount card must have either a discount type or price category.");
            // The card number must be non-empty and at most 60 characters before the existence
            // check runs.
            EditSessionWriter.PrecheckStringPropertyConstraints(cardNumber, nameof(cardNumber), checkForNullEmptyAndWhitespaces: true, maxLength: 60);
            EditSessionWriter.CheckCardNumber(cardNumber);
            IDiscountCard discountCard = Services.Discounts.GetCardInfo(cardNumber) as IDiscountCard;
            // A card is unique by number, so creating one for a number that already resolves to a
            // discount card fails instead of making a duplicate.
            if (discountCard != null) throw new InvalidOperationException($"Discount card with number {cardNumber} already exists: {discountCard.Id}");
            // A discount type that is not an ICardDiscountType reaches the factory as null, even
            // though the check above saw a non-null type.
            var discountCardToAdd = Services.DataFactory.CreateDiscountCard(cardNumber, ownerName, priceCategory, cardDiscountType as ICardDiscountType);
            SendDiscountCardToServer(discountCardToAdd);
            return discountCardToAdd;
        }

        private static IDiscountCard UpdateDiscountCard(Guid id, string ownerName, IClientPriceCategory priceCategory, IBaseDiscountType cardDiscountType)
        {
            if (ownerName == null) throw new ArgumentNullException(nameof(ownerName));
            if (priceCategory != null && cardDiscountType != null) throw new InvalidOperationException("Discount card can have either a discount type or price category.");
            if (priceCategory == null && cardDiscountType == null) throw new InvalidOperationException("Discount card must have either a discount type or price category.");
            var discountCard = Services.ServerEntities.TryGet<IDiscountCard>(id);
            // Update needs an existing card; unlike create, the number is not checked again.
            if (discountCard == null)
                throw new ArgumentException($"Discount card with id {id} doesn't exist.", nameof(id));
            discountCard.Update(ownerName, cardDiscountType as ICardDiscountType, priceCategory);
            SendDiscountCardToServer(discountCard);
            return discountCard;
        }

        private static void SendDiscountCardToServer(IDiscountCard discountCard)
        {
            // Every save is queued with a fresh Guid as the task id, so two sends of the same card
            // are two separate queue entries keyed by the same card Id.
            Services.CashServer.UpdateTasksQueueManager.AddEntityToUpdateQueue(new ByValueSaveOrUpdateEntity(Guid.NewGuid(),
                ObjectType.DiscountCard, discountCard.Id, new ByValue<PersistedEntity>(discountCard.ConvertTo())));
        }

        /// <summary>
        /// Назначение категории цен заказу
        /// </summary>
        private static void AssignPriceCategory(IBaseOrderBuilder orderBuilder, IClientPriceCategory priceCategory, IDiscountCardInfo discountCard, AuthCard authCard, Guid clientId)
        {
            if (orderBuilder == null) throw new ArgumentNullException(nameof(orderBuilder));
            var appliedPriceCategory = priceCategory == null
                ? null
                : Services.DataFactory.GetAppliedPriceCategory(priceCategory, discountCard, authCard, clientId);
            Services.Orders.AssignPriceCategory(orderBuilder, appliedPriceCategory);
        }

        #endregion

        #region Order client

        /// <summary>
        /// Добавление клиента к заказу
        /// </summary>
        private bool AddClientToOrder(IUser user, IBaseOrderEntity order, ICustomer client)
        {
            using (var lockHolder = GetLockSilent(order))
            {
                CheckLock(lockHolder);
                // Deleted or blacklisted clients are rejected after the lock is taken, before any
                // change to the order.
                if(client.IsDeleted)
                    throw new EntityUsingException(client.Id, "Client is deleted.");
                if(client.InBlackList)
                    throw new EntityUsingException(client.Id, "Client in blacklist.");
                
                var authData = Services.DataFactory.CreateAuthData(user);
                
                // IBaseDiscountType can be a WalletDiscountType, which cannot be applied by the card number!
                var discountDataApplyByCard = !string.IsNullOrWhiteSpace(client.CardNumber)
                    ? Services.Discounts.GetCardInfo(client.CardNumber) as IDiscountCard
                    : null;

                var orderBuilder = order.CreateBuilder();

                EditSessionWriter.CheckBillCancelledWithoutConfirmation(order, user, null);
                // Card discounts and price categories are applied here only when the BraratroCard51
                // integration is off; with it on, the client is bound without any card effects.
                if (discountDataApplyByCard != null && !Services.BraratroCard51.IsEnabled)
                {
                    // A card with a discount type gets its discount; the price category branch
                    // runs only when the type is null, so a card never applies both.
                    if (discountDataApplyByCard.Type != null)
                    {
                        EditSessionWriter.CheckAddDiscountPermission(user);
                        
                        if (discountDataApplyByCard.Type == null)
                        {
                            throw new EntityUsingException(discountDataApplyByCard.Id, "discountCard.Type is null.");
                        }
                        
                        // Wallet-style discount types are excluded here because they cannot be
                        // applied by card number.
                        if (!discountDataApplyByCard.Type.IsCard
                            || !discountDataApplyByCard.Type.CanApplyByCardNumber)
                        {
                            throw new EntityUsingException(
                                discountDataApplyByCard.Id,
                                "discountCard.Type (Id = {0}, Name = {1}) cannot be applied by card number",
                                discountDataApplyByCard.Type.Id, discountDataApplyByCard.Type.Name);
                        }

                        EditSessionWriter.CheckDiscountIsActiveAndApplicable(discountDataApplyByCard.Type, order);
                        EditSessionWriter.AddDiscountItem(orderBuilder, discountDataApplyByCard.CreateDiscountItem(DiscountSource.Card, authData, client.Id));
                    }
                    else if (discountDataApplyByCard.PriceCategory != null)
                    {
                        EditSessionWriter.CheckAssignPriceCategoryByCardPermission(user);
                        
                        // Assigning the same price category the order already has is rejected
                        // rather than silently reapplied.
                        if (orderBuilder.AppliedPriceCategory != null &&
                            discountDataApplyByCard.PriceCategory == orderBuilder.AppliedPriceCategory.PriceCategory)
                        {
                            throw new EntityUsingException(
                                discountDataApplyByCard.PriceCategory.Id,
                                "Price category already assigned the order.");
                        }
                        AssignPriceCategory(orderBuilder, discountDataApplyByCard.PriceCategory, discountDataApplyByCard, null, client.Id);
                    }
                }

                // Customers that carry discounts may be removed from the order before the new
                // client is bound.
                EditSessionWriter.DeleteCustomersWithDiscountsIfRequired(orderBuilder, authData);
                // .Result blocks on the binding task while the order lock is held, so the order
                // cannot change between binding and saving.
                var result = Services.CustomerToOrderBinding.AddCustomerToOrder(orderBuilder, client).Result;
                // An order with a bill cancelled without confirmation must have its confirmed sums
                // recomputed after a change, or they stay stale.
                if (order.BillCancelledWithoutConfirmation)
                {
                    Services.Orders.RecalculateConfirmedResultSums(orderBuilder);
                }
                // Saving with the objects held by the lock keeps the whole change under the same
                // lock it was made in.
                orderBuilder.ToBaseOrder().Save(lockHolder.LockedObjects);

                return result;
            }
        }

        /// <summary>
        /// Удаление клиента из заказа
        /// </summary>
        private bool RemoveOrderClient(IUser user, IBaseOrderEntity order, ICustomer customer)
        {
            using (var lockHolder = GetLockSilent(order))
            {
                CheckLock(lockHolder);

                EditSessionWriter.CheckBillCancelledWithoutConfirmation(order, user, null);
                var orderBuilder = order.CreateBuilder();

                // If the customer was not bound to the order, nothing is changed or saved and
                // false is returned.
                if (!Services.CustomerToOrderBinding.RemoveCustomerFromOrder(orderBuilder, customer).Result)
                    return false;

                // Дисконтная карта может быть типа IWalletDiscountType, который невозможно применить по номеру карты!
                var cardDiscountItem =
                    orderBuilder.Discounts.Items.OfType<ICardDiscountItem>()
                        .FirstOrDefault(dc => dc.CustomerId.HasValue && dc.CustomerId == customer.Id);

                if (cardDiscountItem != null)
                    Services.Discounts.RemoveOrderDiscountItem(orderBuilder, cardDiscountItem, user);

                var categoryByDiscountCard = orderBuilder.AppliedPriceCategory as IPriceCategoryByDiscountCard;
                if (categoryByDiscountCard != null)
                {
                    // The price category is cleared only if it came from this customer's discount
                    // card; a category set another way stays.
                    if (categoryByDiscountCard.CustomerId.HasValue && categoryByDiscountCard.CustomerId.Value == customer.Id)
                        Services.Orders.AssignPriceCategory(orderBuilder, null);
                }

                if (order.BillCancelledWithoutConfirmation)
                {
                    Services.Orders.RecalculateConfirmedResultSums(orderBuilder);
                }
                orderBuilder.ToBaseOrder().Save(lockHolder.LockedObjects);
                
                return true;
            }
        }

        private void AddBraratroCardReferrerToOrder(IBaseOrderEntity order, Guid referrerId)
        {
            // Without BraratroCard51 authorization data on the order, no referrer is sent.
            if (order.BraratroCard51Info.AuthorizationData != null)
            {
                try
                {
                    // Setting the referrer is best effort: any failure, including one wrapped by
                    // Wait, is swallowed and the order is left as is.
                    Services.BraratroCard51.SetCustomerReferrer(order.BraratroCard51Info.AuthorizationData, referrerId).Wait();
                }
                catch (Exception)
                {
                }
            }
        }

        #endregion
        
        #region LoyaltyPayment

        private static IEnumerable<IPaymentType> GetActivePaymentTypes(string paymentSystemKey)
        {
            if(paymentSystemKey == null)
                throw new ArgumentNullException(nameof(paymentSystemKey));

            return Services.ServerEntities
                .GetAllNotDeleted<IExternalPaymentType>()
                .Where(pt => pt.PaymentSystem != null && pt.PaymentSystem.Name.Equals(paymentSystemKey))
                .Where(pt => Services.Payment.IsEnabled(pt));
        }

        #endregion
    }
}
