/*
 * Validates API input and passes it to the cash server's Services facade, for preliminary orders,
 * discount cards, the customers bound to orders, a referrer call and a payment type lookup. For
 * preliminary orders, the number and origin name are checked first. Each product item and its
 * modifiers are then converted into server items, and server exceptions are mapped to API
 * exceptions. Discount cards need exactly one of a price category or a discount type, and each
 * save is queued to the server. Customer changes lock the order, edit it through a builder, save
 * with the locked objects and release the lock in a finally block.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.CardParsers;
using Brarovo.CashServer.Services.Data.Discounts;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.PreliminaryOrders;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Data;
using Brarovo.Framework.Common;
using Brarovo.Framework.Data;
using IxteMex.Api.Attributes.JetBrains;
using IxteMex.Api.Data.DataTransferObjects;
using IxteMex.Api.Exceptions;
using IxteMex.Api.Extensions;
using IxteMex.Api.V9Preview7.Editors;
using ProductType = IxteMex.Api.Data.Assortment.ProductType;

namespace IxteMex.Api.V9Preview7
{
    // Implementations of internal methods to be used by implementations of public interfaces
    internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal
    {
        /// <summary>
        /// Number and origin name are checked before any item is converted, so their errors come
        /// first. All items are converted before the service is called, so one invalid item means
        /// no order is created.
        /// </summary>
        private IPreliminaryOrder CreatePreliminaryOrder(string number,
            string originName,
            IReadOnlyList<PreliminaryOrderItemProduct> products)
        {
            CheckPreliminaryOrderNumber(number);
            CheckPreliminaryOrderOriginName(originName);

            var items = ConvertPreliminaryOrderItems(products);

            return Services.PreliminaryOrders.CreateOrder(number, originName, items);
        }

        /// <summary>
        /// Deleting is idempotent: an unknown or already deleted order returns silently.
        /// ChangePreliminaryOrder throws EntityNotFoundException for the same case.
        /// </summary>
        private static void DeletePreliminaryOrder(Guid orderId)
        {
            var order = Services.FrontEntities.TryGet<IPreliminaryOrder>(orderId);

            if (order == null || order.Deleted)
            {
                return;
            }

            Services.PreliminaryOrders.DeleteOrder(order);
        }

        /// <summary>
        /// The order must exist and not be deleted, and all new values are validated and converted,
        /// before ChangeOrder is called.
        /// </summary>
        private void ChangePreliminaryOrder(Guid orderId, string newNumber, string newOriginName, IReadOnlyList<PreliminaryOrderItemProduct> newProducts)
        {
            var order = Services.FrontEntities.TryGet<IPreliminaryOrder>(orderId);

            if (order == null || order.Deleted)
            {
                throw new EntityNotFoundException(orderId, typeof (Data.PreliminaryOrders.IPreliminaryOrder));
            }

            CheckPreliminaryOrderNumber(newNumber);
            CheckPreliminaryOrderOriginName(newOriginName);

            var items = ConvertPreliminaryOrderItems(newProducts);

            // A deletion reported by the service becomes the same EntityNotFoundException as the
            // pre-check. A missing product and a failed remote call both become
            // PreliminaryOrderEditTemporaryUnavailableException, keeping the service's message.
            try
            {
                Services.PreliminaryOrders.ChangeOrder(order, newNumber, newOriginName, items);
            }
            catch (CashServer.Services.Exceptions.PreliminaryOrders.OrderWasDeletedException)
            {
                throw new EntityNotFoundException(order.Id, typeof(Data.PreliminaryOrders.IPreliminaryOrder));
            }
            catch (CashServer.Services.Exceptions.PreliminaryOrders.ProductNotFoundException exception)
            {
                throw new PreliminaryOrderEditTemporaryUnavailableException(exception.Message);
            }
            catch (CashServer.Services.Exceptions.PreliminaryOrders.RemoteCallException exception)
            {
                throw new PreliminaryOrderEditTemporaryUnavailableException(exception.Message);
            }
        }

        private static Guid GetPreliminaryOrderSource(Data.PreliminaryOrders.IPreliminaryOrder order)
        {
            return order.Id;
        }

        /// <summary>
        /// Null passes, because null?.Length &gt; 50 is a lifted comparison that evaluates to
        /// false. A length of 50 is accepted and 51 is rejected.
        /// </summary>
        private static void CheckPreliminaryOrderNumber(string number)
        {
            if (number?.Length > 50)
            {
                throw new ConstraintViolationException(
                    "Maximum allowed preliminary order number length is {0}, but length of “{1}” is {2}.",
                    50,
                    number, number.Length);
            }
        }

        /// <summary>
        /// Null means no origin name and is accepted. Empty or whitespace-only strings are
        /// rejected, so "   " throws. More than 20 characters also throws: 20 passes and 21 fails.
        /// </summary>
        private static void CheckPreliminaryOrderOriginName(string originName)
        {
            if (originName == null)
            {
                return;
            }

            if (string.IsNullOrWhiteSpace(originName))
            {
                throw new ConstraintViolationException("Origin name must be non-empty string.");
            }

            if (originName.Length > 20)
            {
                throw new ConstraintViolationException(
                    "Maximum allowed origin name length is {0}, but length of “{1}” is {2}.",
                    20,
                    originName, originName.Length);
            }
        }

        /// <summary>
        /// A null list throws, and an empty list yields an empty array. Output positions match
        /// input positions, and the first invalid item throws and stops the conversion.
        /// </summary>
        private PreliminaryOrderProductItem[] ConvertPreliminaryOrderItems(IReadOnlyList<PreliminaryOrderItemProduct> productsItems)
        {
            if (productsItems == null)
            {
                throw new ArgumentNullException("productsItems");
            }

            var products = new PreliminaryOrderProductItem[productsItems.Count];
            for (var i = 0; i < productsItems.Count; i++)
            {
                products[i] = ConvertPreliminaryOrderProductItem(productsItems[i]);
            }

            return products;
        }

        private PreliminaryOrderProductItem ConvertPreliminaryOrderProductItem(PreliminaryOrderItemProduct productItem)
        {
            if (productItem == null)
            {
                throw new ArgumentNullException("productItem");
            }

            // Accepted amounts are 0.001 to 999.999 inclusive, so zero and negative amounts fail
            // here.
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

            // Detects more than three decimal places. For 1.2345, decimal.Round(1.2345, 3) gives
            // 1.234, the difference 0.0005 is not zero, and it throws. For 1.250, rounding returns
            // the same value and it passes.
            if (productItem.Amount - decimal.Round(productItem.Amount, 3) != 0)
            {
                throw new ConstraintViolationException(
                    "Product item amount {0} has more than 3 decimal places.",
                    productItem.Amount);
            }

            // The type is checked on the API product before GetProductSource resolves it to a
            // server product.
            if (productItem.Dish.Type.NotIn(ProductType.Dish, ProductType.Modifier, ProductType.Goods))
            {
                throw new ConstraintViolationException(
                    "Unsupported product type '{0}' of product item's dish. Only '{1}', '{2}' and '{3}' product types allowed.",
                    productItem.Dish.Type, ProductType.Dish, ProductType.Modifier, ProductType.Goods);
            }

            // The product size is resolved only when one is given. The checks below require a size
            // exactly when the dish has a scale.
            var dish = GetProductSource(productItem.Dish);
            var productSize = productItem.ProductSize != null ? GetProductSizeSource(productItem.ProductSize) : null;
            if (dish.Scale != null && productSize == null)
            {
                throw new ConstraintViolationException(
                    "Product “{0}” ({1}) has scale, so the product size must be specified.",
                    dish.Name, dish.Id);
            }
            if (dish.Scale == null && productSize != null)
            {
                throw new ConstraintViolationException(
                    "Product “{0}” ({1}) hasn't scale, so specifying the product size is meaningless.",
                    dish.Name, dish.Id);
            }
            // A given size must belong to the dish's own scale and must not be among the dish's
            // DisabledSizes.
            if (productSize != null)
            {
                if (productSize.Scale != dish.Scale)
                {
                    throw new ConstraintViolationException(
                        "Size “{0}” ({1} of the product “{2}” ({3}) doesn't correspond to it's scale.",
                        productSize.Name, productSize.Id, dish.Name, dish.Id);
                }
                if (dish.DisabledSizes.Contains(productSize))
                {
                    throw new ConstraintViolationException(
                        "Size “{0}” ({1} is disabled for the product “{2}” ({3}).",
                        productSize.Name, productSize.Id, dish.Name, dish.Id);
                }
            }

            // Null modifiers fail, but an empty modifier list is allowed.
            var modifiers = productItem.Modifiers;
            if (modifiers == null)
            {
                throw new ArgumentException("Product item modifiers collection cannot be null.", "productItem");
            }

            var modifiersItems = new PreliminaryOrderModifierItem[modifiers.Count];
            // Child and simple modifiers are tracked in separate sets. Example: [A simple, A
            // child] passes, while [A simple, A simple] throws when the second A fails to be
            // added.
            var modifierDishes = new HashSet<IProduct>();
            var childModifierDishes = new HashSet<IProduct>();
            for (var i = 0; i < modifiers.Count; i++)
            {
                // Each modifier is fully validated by conversion before the duplicate check, so a
                // range or type error is reported ahead of a duplicate.
                var modifier = ConvertPreliminaryOrderModifierItem(modifiers[i]);

                if (modifier.IsChildModifier && !childModifierDishes.Add(modifier.Dish))
                {
                    throw new ConstraintViolationException("Product item modifiers collection contains more than one child modifier items with same dish.");
                }

                if (!modifier.IsChildModifier && !modifierDishes.Add(modifier.Dish))
                {
                    throw new ConstraintViolationException("Product item modifiers collection contains more than one simple modifier items with same dish.");
                }

                modifiersItems[i] = modifier;
            }

            return new PreliminaryOrderProductItem(dish, productItem.Amount, productSize, modifiersItems);
        }

        private PreliminaryOrderModifierItem ConvertPreliminaryOrderModifierItem(PreliminaryOrderItemModifier modifierItem)
        {
            if (modifierItem == null)
            {
                throw new ArgumentNullException("modifierItem");
            }

            // Modifier amounts must fall within 1 to 99 inclusive.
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

            // Child modifiers accept only the Modifier product type. Simple modifiers accept Dish,
            // Modifier or Goods, the same set as product items.
            if (modifierItem.IsChildModifier)
            {
                if (modifierItem.Dish.Type != ProductType.Modifier)
                {
                    throw new ConstraintViolationException(
                        "Unsupported product type '{0}' of child modifier item's dish. Only '{1}' product type allowed.",
                        modifierItem.Dish.Type, ProductType.Modifier);
                }
            }
            else if (modifierItem.Dish.Type.NotIn(ProductType.Dish, ProductType.Modifier, ProductType.Goods))
            {
                throw new ConstraintViolationException(
                    "Unsupported product type '{0}' of simple modifier item's dish. Only '{1}', '{2}' and '{3}' product types allowed.",
                    modifierItem.Dish.Type, ProductType.Dish, ProductType.Modifier, ProductType.Goods);
            }

            return new PreliminaryOrderModifierItem(GetProductSource(modifierItem.Dish), modifierItem.Amount,
                modifierItem.IsChildModifier);
        }

        private static void EnablePreliminaryOrdersScreen()
        {
            Services.PreliminaryOrders.EnablePreliminaryOrdersScreen();
        }

        #region Discount cards

        /// <summary>
        /// Returns null when the card info found is not an IDiscountCard, or when the lookup yields
        /// null.
        /// </summary>
        private static IDiscountCard SearchDiscountCardByNumber(string cardNumber)
        {
            return Services.Discounts.GetCardInfo(cardNumber) as IDiscountCard;
        }

        /// <summary>
        /// Requires non-null number and owner name, and exactly one of priceCategory and
        /// cardDiscountType. Supplying both or neither throws InvalidOperationException.
        /// </summary>
        private static IDiscountCard CreateDiscountCard(string cardNumber, string ownerName,
            [CanBeNull] IClientPriceCategory priceCategory, [CanBeNull] IBaseDiscountType cardDiscountType)
        {
            if (cardNumber == null)
            {
                throw new ArgumentNullException("cardNumber");
            }

            if (ownerName == null)
            {
                throw new ArgumentNullException("ownerName");
            }

            if (priceCategory != null && cardDiscountType != null)
            {
                throw new InvalidOperationException("Discount card can have either a discount type or price category.");
            }

            if (priceCategory == null && cardDiscountType == null)
            {
                throw new InvalidOperationException("Discount card must have either a discount type or price category.");
            }

            // The card number is limited to 60 characters and is then checked by CheckCardNumber.
            // Only after that is it used for the duplicate lookup.
            EditSessionWriter.PrecheckStringPropertyConstraints(cardNumber, "cardNumber", true, 60);

            EditSessionWriter.CheckCardNumber(cardNumber);

            // Creation refuses any number that already resolves to a discount card, and the error
            // names the existing card's Id.
            var existingCard = Services.Discounts.GetCardInfo(cardNumber) as IDiscountCard;
            if (existingCard != null)
            {
                throw new InvalidOperationException("Discount card with number {0} already exists: {1}"
                    .FormatWith(cardNumber, existingCard.Id));
            }

            var card = Services.DataFactory.CreateDiscountCard(cardNumber, ownerName, priceCategory,
                cardDiscountType as ICardDiscountType);

            // The new card is queued for the server and returned at once. This method does not
            // wait for the queued save to complete.
            SendDiscountCardToServer(card);

            return card;
        }

        /// <summary>
        /// Unlike creation, there is no card number check, and the card is found by id among server
        /// entities. An unknown id throws ArgumentException.
        /// </summary>
        private static IDiscountCard UpdateDiscountCard(Guid id, string ownerName, IClientPriceCategory priceCategory,
            IBaseDiscountType cardDiscountType)
        {
            if (ownerName == null)
            {
                throw new ArgumentNullException("ownerName");
            }

            if (priceCategory != null && cardDiscountType != null)
            {
                throw new InvalidOperationException("Discount card can have either a discount type or price category.");
            }

            if (priceCategory == null && cardDiscountType == null)
            {
                throw new InvalidOperationException("Discount card must have either a discount type or price category.");
            }

            var card = Services.ServerEntities.TryGet<IDiscountCard>(id);
            if (card == null)
            {
                throw new ArgumentException("Discount card with id {0} doesn't exist.".FormatWith(id), "id");
            }

            card.Update(ownerName, cardDiscountType as ICardDiscountType, priceCategory);

            SendDiscountCardToServer(card);

            return card;
        }

        /// <summary>
        /// Each call queues one save-or-update task with a freshly generated Guid as its id. The
        /// task carries the card's ConvertTo result wrapped in ByValue, tagged as
        /// ObjectType.DiscountCard with the card's Id.
        /// </summary>
        private static void SendDiscountCardToServer(IDiscountCard discountCard)
        {
            Services.CashServer.UpdateTasksQueueManager.AddEntityToUpdateQueue(
                new ByValueSaveOrUpdateEntity(
                    Guid.NewGuid(),
                    ObjectType.DiscountCard,
                    discountCard.Id,
                    new ByValue<PersistedEntity>(discountCard.ConvertTo())));
        }

        /// <summary>
        /// A null priceCategory passes null to Services.Orders.AssignPriceCategory. Otherwise the
        /// applied category is built from the category, card, auth card and client id.
        /// </summary>
        private static void AssignPriceCategory(IBaseOrderBuilder orderBuilder, IClientPriceCategory priceCategory,
            IDiscountCardInfo discountCard, AuthCard authCard, Guid clientId)
        {
            if (orderBuilder == null)
            {
                throw new ArgumentNullException("orderBuilder");
            }

            var appliedPriceCategory = priceCategory != null
                ? Services.DataFactory.GetAppliedPriceCategory(priceCategory, discountCard, authCard, clientId)
                : null;

            Services.Orders.AssignPriceCategory(orderBuilder, appliedPriceCategory);
        }

        /// <summary>
        /// The order lock is taken before any check and disposed in finally, even when a check
        /// throws. CheckLock runs before the order is read or edited.
        /// </summary>
        private bool AddClientToOrder(IUser user, IBaseOrderEntity order, ICustomer client)
        {
            var orderLock = GetLockSilent(new ILockable[] {order});
            IAuthData authData;
            IDiscountCard discountCard;
            IBaseOrderBuilder orderBuilder;

            try
            {
                CheckLock(orderLock);

                // Deleted and blacklisted clients are rejected before any builder is created, so
                // the order is left untouched.
                if (client.IsDeleted)
                {
                    throw new EntityUsingException(client.Id, "Client is deleted.");
                }

                if (client.InBlackList)
                {
                    throw new EntityUsingException(client.Id, "Client in blacklist.");
                }

                authData = Services.DataFactory.CreateAuthData(user);
                // The card is looked up only for a non-blank card number. A result that is not an
                // IDiscountCard counts as no card.
                discountCard = string.IsNullOrWhiteSpace(client.CardNumber)
                    ? null
                    : Services.Discounts.GetCardInfo(client.CardNumber) as IDiscountCard;
                orderBuilder = order.CreateBuilder();

                EditSessionWriter.CheckBillCancelledWithoutConfirmation(order, user, null);

                // Card discounts and card price categories are applied here only when
                // BraratroCard51 is disabled; when it is enabled the card lookup result is left
                // unused.
                if (discountCard != null && !Services.BraratroCard51.IsEnabled)
                {
                    // A card with a discount type adds a discount item, and its price category is
                    // then ignored. The price category branch is reached only when Type is null.
                    if (discountCard.Type != null)
                    {
                        EditSessionWriter.CheckAddDiscountPermission(user);

                        // The type must be a card discount that can be applied by card number.
                        // Permission is checked first, then this, then whether the discount is
                        // active and applicable to the order.
                        if (!discountCard.Type.IsCard || !discountCard.Type.CanApplyByCardNumber)
                        {
                            throw new EntityUsingException(discountCard.Id,
                                @"discountCard.Type (Id = {0}, Name = {1}) cannot be applied by card number",
                                discountCard.Type.Id, discountCard.Type.Name);
                        }
                        EditSessionWriter.CheckDiscountIsActiveAndApplicable(discountCard.Type, order);

                        EditSessionWriter.AddDiscountItem(orderBuilder,
                            discountCard.CreateDiscountItem(DiscountSource.Manually, authData, client.Id));
                    }
                    else if (discountCard.PriceCategory != null)
                    {
                        EditSessionWriter.CheckAssignPriceCategoryByCardPermission(user);
                        // Re-assigning the category the order already has is rejected rather than
                        // silently repeated.
                        if (orderBuilder.AppliedPriceCategory != null &&
                            discountCard.PriceCategory == orderBuilder.AppliedPriceCategory.PriceCategory)
                        {
                            throw new EntityUsingException(discountCard.PriceCategory.Id,
                                "Price category already assigned the order.");
                        }

                        AssignPriceCategory(orderBuilder, discountCard.PriceCategory, discountCard, null, client.Id);
                    }
                }

                // Customers with discounts are removed if required before the new client is bound.
                // This runs whether or not the card branch applied anything.
                EditSessionWriter.DeleteCustomersWithDiscountsIfRequired(orderBuilder, authData, null);

                // .Result blocks on the binding task, and its Boolean becomes this method's return
                // value.
                var recalculateOrder = Services.CustomerToOrderBinding.AddCustomerToOrder(orderBuilder, client, false).Result;

                // For a bill cancelled without confirmation, confirmed result sums are
                // recalculated after all edits and before saving.
                if (order.BillCancelledWithoutConfirmation)
                {
                    Services.Orders.RecalculateConfirmedResultSums(orderBuilder);
                }

                // The save passes the lock's LockedObjects and happens inside try, before the
                // finally block disposes the lock.
                orderBuilder.ToBaseOrder().Save(orderLock.LockedObjects);

                return recalculateOrder;
            }
            finally
            {
                if (orderLock != null)
                {
                    orderLock.Dispose();
                }
            }
        }

        /// <summary>
        /// Uses the same lock, check and finally pattern as AddClientToOrder. If the binding
        /// reports no removal, it returns false and the builder is dropped without saving.
        /// </summary>
        private bool RemoveOrderClient(IUser user, IBaseOrderEntity order, ICustomer customer)
        {
            var orderLock = GetLockSilent(new ILockable[] { order });
            bool result;

            try
            {
                CheckLock(orderLock);

                EditSessionWriter.CheckBillCancelledWithoutConfirmation(order, user, null);

                var orderBuilder = order.CreateBuilder();
                if (!Services.CustomerToOrderBinding.RemoveCustomerFromOrder(orderBuilder, customer).Result)
                {
                    return false;
                }

                // Only the first card discount item whose CardInfo.Id equals the customer's Id is
                // removed. Any other card discounts stay.
                var cancelClientDiscount = orderBuilder.Discounts.Items.OfType<ICardDiscountItem>().FirstOrDefault(lbl => lbl.CardInfo.Id == customer.Id);
                if (cancelClientDiscount != null)
                {
                    Services.Discounts.RemoveOrderDiscountItem(orderBuilder, cancelClientDiscount, user);
                }

                // The applied price category is cleared only when it came from a discount card and
                // its CustomerId matches this customer.
                var priceCategoryByDiscountCard = orderBuilder.AppliedPriceCategory as IPriceCategoryByDiscountCard;
                if (priceCategoryByDiscountCard != null && priceCategoryByDiscountCard.CustomerId == customer.Id)
                {
                    Services.Orders.AssignPriceCategory(orderBuilder, null);
                }

                if (order.BillCancelledWithoutConfirmation)
                {
                    Services.Orders.RecalculateConfirmedResultSums(orderBuilder);
                }

                orderBuilder.ToBaseOrder().Save(orderLock.LockedObjects);

                // Result is set only after a successful save. Every failure path throws instead of
                // returning.
                result = true;
            }
            finally
            {
                if (orderLock != null)
                {
                    orderLock.Dispose();
                }
            }

            return result;
        }

        #endregion

        #region braratroCard5.1

        /// <summary>
        /// Does nothing when the order has no BraratroCard51 authorization data. Otherwise it
        /// blocks on SetCustomerReferrer with Wait, and any exception, including the
        /// AggregateException from Wait, is swallowed, so the caller never learns of a failure.
        /// </summary>
        private void AddBraratroCardReferrerToOrder(IBaseOrderEntity order, Guid referrerId)
        {
            if (order.BraratroCard51Info.AuthorizationData != null)
            {
                try
                {
                    Services.BraratroCard51.SetCustomerReferrer(order.BraratroCard51Info.AuthorizationData, referrerId).Wait();
                }
                catch (Exception)
                {
                    // ignore
                }
            }
        }

        #endregion

        /// <summary>
        /// A null key throws immediately. Names are compared with string.Equals, which is ordinal
        /// and case-sensitive, and types without a PaymentSystem are skipped. Both Where filters,
        /// including the IsEnabled check, run only when the result is enumerated.
        /// </summary>
        private static IEnumerable<IPaymentType> GetActivePaymentTypes(string paymentSystemKey)
        {
            if (paymentSystemKey == null)
            {
                throw new ArgumentNullException("paymentSystemKey");
            }

            return Services.ServerEntities.GetAllNotDeleted<IExternalPaymentType>()
                .Where(pt => pt.PaymentSystem != null && pt.PaymentSystem.Name.Equals(paymentSystemKey))
                .Where(pt => Services.Payment.IsEnabled(pt, false));
        }
    }
}
