/*
 * Validates preliminary-order edits and turns them into service-layer order items, then hands them
 * to the preliminary orders service and translates its exceptions into API exceptions. It also
 * creates and updates discount cards and queues them for the server, attaches clients to orders
 * and detaches them, records a referrer and lists active payment types. Order edits follow one
 * path: the request is checked, then converted product by product and modifier by modifier, and
 * the service call is made only after every item has passed. The two client methods work under a
 * lock on the order, change a builder created from it, and save that builder with the locked
 * objects.
 */
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Data;
using IxteMex.Api.Data.DataTransferObjects;
using IxteMex.Api.Exceptions;
using IxteMex.Api.Extensions;
using IxteMex.Api.V10.Editors;
using Brarovo.Framework.Common;
using Brarovo.Framework.Data;
using System;
using System.Collections.Generic;
using System.Linq;
using ProductType = IxteMex.Api.Data.Assortment.ProductType;

namespace IxteMex.Api.V10
{
    internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal
    {
        /// <summary>
        /// The order is looked up in the front entities first. The number, the origin name and
        /// every item are then checked before ChangeOrder is reached, so any constraint failure
        /// throws before the service is asked to change anything.
        /// </summary>
        private void ChangePreliminaryOrder(
            Guid orderId,
            string newNumber,
            string newOriginName,
            IReadOnlyList<PreliminaryOrderItemProduct> newProducts)
        {
            var order = Services.FrontEntities.TryGet<Brarovo.CashServer.Services.Data.PreliminaryOrders.IPreliminaryOrder>(orderId);
            // A deleted order is reported the same way as one that does not exist.
            if (order == null || order.Deleted)
            {
                throw new EntityNotFoundException(orderId, typeof(Api.Data.PreliminaryOrders.IPreliminaryOrder));
            }

            CheckPreliminaryOrderNumber(newNumber);
            CheckPreliminaryOrderOriginName(newOriginName);

            // Conversion also resolves every dish and size through the source lookups, so a bad
            // item anywhere in the list aborts the whole edit.
            var newOrderItems = ConvertPreliminaryOrderItems(newProducts);

            try
            {
                Services.PreliminaryOrders.ChangeOrder(order, newNumber, newOriginName, newOrderItems);
            }
            catch (Brarovo.CashServer.Services.Exceptions.PreliminaryOrders.OrderWasDeletedException)
            {
                // The service can still report the order as deleted after the check above, and
                // that case is mapped to the same not-found exception.
                throw new EntityNotFoundException(order.Id, typeof(Api.Data.PreliminaryOrders.IPreliminaryOrder));
            }
            catch (Brarovo.CashServer.Services.Exceptions.PreliminaryOrders.ProductNotFoundException ex)
            {
                // A missing product and a failed remote call both reach the caller as a
                // temporary-unavailable error that carries the original message.
                throw new PreliminaryOrderEditTemporaryUnavailableException(ex.Message);
            }
            catch (Brarovo.CashServer.Services.Exceptions.PreliminaryOrders.RemoteCallException ex)
            {
                throw new PreliminaryOrderEditTemporaryUnavailableException(ex.Message);
            }
        }

        private static Guid GetPreliminaryOrderSource(Api.Data.PreliminaryOrders.IPreliminaryOrder order)
        {
            // The order's own Id is used as its source.
            return order.Id;
        }

        private static void CheckPreliminaryOrderNumber(string number)
        {
            // A null number passes because the null-conditional gives null and the comparison is
            // false. A 51-character number throws, and one of exactly 50 characters is accepted.
            if (number?.Length > 50)
            {
                throw new ConstraintViolationException(
                    "Maximum allowed preliminary order number length is {0}, but length of “{1}” is {2}.",
                    50, number, number.Length);
            }
        }

        private static void CheckPreliminaryOrderOriginName(string originName)
        {
            // Null means no origin name was given, so no check applies. A value that is given must
            // have a non-whitespace character and at most 20 characters: "  " throws, and "Web"
            // passes.
            if (originName == null)
            {
                return;
            }

            if (String.IsNullOrWhiteSpace(originName))
            {
                throw new ConstraintViolationException(
                    "Origin name must be non-empty string.");
            }

            if (originName.Length > 20)
            {
                throw new ConstraintViolationException(
                    "Maximum allowed origin name length is {0}, but length of “{1}” is {2}.",
                    20, originName,
                    originName.Length);
            }
        }

        private Brarovo.CashServer.Services.Data.PreliminaryOrders.PreliminaryOrderProductItem[] ConvertPreliminaryOrderItems(
            IReadOnlyList<PreliminaryOrderItemProduct> productsItems)
        {
            // A null list throws. An empty list yields an empty array. Output items keep the input
            // order index by index, and the first invalid item stops the conversion with its
            // exception.
            if (productsItems == null)
            {
                throw new ArgumentNullException(nameof(productsItems));
            }

            var newItems = new Brarovo.CashServer.Services.Data.PreliminaryOrders.PreliminaryOrderProductItem
                [productsItems.Count];
            for (var i = 0; i < productsItems.Count; ++i)
            {
                newItems[i] = ConvertPreliminaryOrderProductItem(productsItems[i]);
            }
            return newItems;
        }

        private Brarovo.CashServer.Services.Data.PreliminaryOrders.PreliminaryOrderProductItem
            ConvertPreliminaryOrderProductItem(PreliminaryOrderItemProduct productItem)
        {
            if (productItem == null)
            {
                throw new ArgumentNullException(nameof(productItem));
            }

            // The amount must lie between 0.001 and 999.999 inclusive. For example, 0.0005 fails
            // here and 1000 fails the next check.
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

            // This rejects more than three decimals. For 1.2345, Math.Round gives 1.234 because
            // midpoints round to even, the difference is 0.0005, and the amount throws. 1.250
            // passes, because decimal equality ignores trailing zeros.
            if ((productItem.Amount - Math.Round(productItem.Amount, 3)) != 0.0m)
            {
                throw new ConstraintViolationException(
                    "Product item amount {0} has more than 3 decimal places.",
                    productItem.Amount);
            }

            // Only Dish, Modifier and Goods types may be ordered as product items.
            if (productItem.Dish.Type.NotIn(ProductType.Dish, ProductType.Modifier, ProductType.Goods))
            {
                throw new ConstraintViolationException(
                    "Unsupported product type '{0}' of product item's dish. " +
                    "Only '{1}', '{2}' and '{3}' product types allowed.",
                    productItem.Dish.Type, ProductType.Dish, ProductType.Modifier, ProductType.Goods);
            }

            var productSource = GetProductSource(productItem.Dish);
            // The size source stays null when the request gives no size, and the scale checks
            // below rely on that.
            var productSizeSource = productItem.ProductSize != null ? GetProductSizeSource(productItem.ProductSize) : null;

            // The size must match the scale exactly. A product with a scale needs a size, and a
            // product without one must not have one.
            if (productSource.Scale != null && productSizeSource == null)
            {
                throw new ConstraintViolationException(
                    "Product “{0}” ({1}) has scale, so the product size must be specified.",
                    productSource.Name, productSource.Id);
            }

            if (productSource.Scale == null && productSizeSource != null)
            {
                throw new ConstraintViolationException(
                    "Product “{0}” ({1}) hasn't scale, so specifying the product size is meaningless.",
                    productSource.Name, productSource.Id);
            }

            if (productSizeSource != null)
            {
                // The size must belong to the product's own scale and must not be listed in the
                // product's DisabledSizes.
                if (productSizeSource.Scale != productSource.Scale)
                {
                    throw new ConstraintViolationException(
                        "Size “{0}” ({1} of the product “{2}” ({3}) doesn't correspond to it's scale.",
                        productSizeSource.Name, productSizeSource.Id, productSource.Name, productSource.Id);
                }
                if (productSource.DisabledSizes.Contains(productSizeSource))
                {
                    throw new ConstraintViolationException(
                        "Size “{0}” ({1} is disabled for the product “{2}” ({3}).",
                        productSizeSource.Name, productSizeSource.Id, productSource.Name, productSource.Id);
                }
            }

            // A null modifier list is rejected, but an empty one is valid and produces an item
            // with no modifiers.
            if (productItem.Modifiers == null)
            {
                throw new ArgumentException("Product item modifiers collection cannot be null.", nameof(productItem));
            }

            var modifiers = new Brarovo.CashServer.Services.Data.PreliminaryOrders.PreliminaryOrderModifierItem
                [productItem.Modifiers.Count];
            // Duplicates are tracked separately for child and simple modifiers, so the same dish
            // may appear once as a child modifier and once as a simple one, but not twice in
            // either group. The sets compare the resolved products using IProduct equality.
            var simpleModifierProductSet = new HashSet<Brarovo.CashServer.Services.Data.IProduct>();
            var childModifierProductSet = new HashSet<Brarovo.CashServer.Services.Data.IProduct>();
            for (var i = 0; i < productItem.Modifiers.Count; ++i)
            {
                var modifier = ConvertPreliminaryOrderModifierItem(productItem.Modifiers[i]);
                if (modifier.IsChildModifier)
                {
                    if (!childModifierProductSet.Add(modifier.Dish))
                    {
                        throw new ConstraintViolationException(
                            "Product item modifiers collection contains " +
                            "more than one child modifier items with same dish.");
                    }
                }
                else
                {
                    if (!simpleModifierProductSet.Add(modifier.Dish))
                    {
                        throw new ConstraintViolationException(
                            "Product item modifiers collection contains " +
                            "more than one simple modifier items with same dish.");
                    }
                }
                modifiers[i] = modifier;
            }

            // The service item holds the resolved product, the original amount, the size (null
            // when the product has no scale) and the modifiers in input order.
            return new Brarovo.CashServer.Services.Data.PreliminaryOrders.PreliminaryOrderProductItem(
                productSource,
                productItem.Amount,
                productSizeSource,
                modifiers);
        }

        private Brarovo.CashServer.Services.Data.PreliminaryOrders.PreliminaryOrderModifierItem
            ConvertPreliminaryOrderModifierItem(PreliminaryOrderItemModifier modifierItem)
        {
            if (modifierItem == null)
            {
                throw new ArgumentNullException(nameof(modifierItem));
            }

            // Modifier amounts are limited to 1 through 99 inclusive. For example, 0 and 100 both
            // throw.
            if (modifierItem.Amount < 1)
            {
                throw new ConstraintViolationException(
                    "Modifier item amount {0} is too small, it must be greater than zero.", modifierItem.Amount);
            }

            if (modifierItem.Amount > 99)
            {
                throw new ConstraintViolationException(
                    "Modifier item amount {0} is too large, it cannot be greater than {1}.", modifierItem.Amount,
                    99);
            }

            // A child modifier must be of type Modifier. A simple modifier accepts the same three
            // types as a product item.
            if (modifierItem.IsChildModifier)
            {
                if (modifierItem.Dish.Type != ProductType.Modifier)
                {
                    throw new ConstraintViolationException(
                        "Unsupported product type '{0}' of child modifier item's dish. " +
                        "Only '{1}' product type allowed.",
                        modifierItem.Dish.Type, ProductType.Modifier);
                }
            }
            else
            {
                if (modifierItem.Dish.Type.NotIn(ProductType.Dish, ProductType.Modifier, ProductType.Goods))
                {
                    throw new ConstraintViolationException(
                        "Unsupported product type '{0}' of simple modifier item's dish. " +
                        "Only '{1}', '{2}' and '{3}' product types allowed.",
                        modifierItem.Dish.Type, ProductType.Dish, ProductType.Modifier, ProductType.Goods);
                }
            }

            return new Brarovo.CashServer.Services.Data.PreliminaryOrders.PreliminaryOrderModifierItem(
                GetProductSource(modifierItem.Dish),
                modifierItem.Amount,
                modifierItem.IsChildModifier);
        }

        private static void EnablePreliminaryOrdersScreen()
        {
            // This call is passed straight to the preliminary orders service.
            Services.PreliminaryOrders.EnablePreliminaryOrdersScreen();
        }

        private static Brarovo.CashServer.Services.Data.IDiscountCard SearchDiscountCardByNumber(string cardNumber)
        {
            // The result is null when no card info is found or when the info found is not an
            // IDiscountCard.
            return Services.Discounts.GetCardInfo(cardNumber) as Brarovo.CashServer.Services.Data.IDiscountCard;
        }

        private static Brarovo.CashServer.Services.Data.IDiscountCard CreateDiscountCard(
            string cardNumber,
            string ownerName,
            Brarovo.CashServer.Services.Data.IClientPriceCategory priceCategory,
            Brarovo.CashServer.Services.Data.IBaseDiscountType cardDiscountType)
        {
            // Both the number and the owner name are required, and exactly one of the price
            // category and the discount type must be given. Supplying both throws, and so does
            // supplying neither.
            if (cardNumber == null)
            {
                throw new ArgumentNullException(nameof(cardNumber));
            }

            if (ownerName == null)
            {
                throw new ArgumentNullException(nameof(ownerName));
            }

            if (priceCategory != null && cardDiscountType != null)
            {
                throw new InvalidOperationException("Discount card can have either a discount type or price category.");
            }

            if (priceCategory == null && cardDiscountType == null)
            {
                throw new InvalidOperationException("Discount card must have either a discount type or price category.");
            }

            // The number is checked for length, with a limit of 60, and then for format, before
            // the duplicate lookup runs.
            EditSessionWriter.PrecheckStringPropertyConstraints(cardNumber, nameof(cardNumber), true, 60);
            EditSessionWriter.CheckCardNumber(cardNumber);

            // Card numbers must be unique, and the error message includes the Id of the card that
            // already holds the number.
            var existingCard = Services.Discounts.GetCardInfo(cardNumber) as Brarovo.CashServer.Services.Data.IDiscountCard;
            if (existingCard != null)
            {
                throw new InvalidOperationException(
                    $"Discount card with number {cardNumber} already exists: {existingCard.Id}");
            }

            var discountCard = Services.DataFactory.CreateDiscountCard(
                cardNumber,
                ownerName,
                priceCategory,
                cardDiscountType as Brarovo.CashServer.Services.Data.ICardDiscountType);

            // The new card is queued for sending to the server before it is returned to the
            // caller.
            SendDiscountCardToServer(discountCard);
            return discountCard;
        }

        private static Brarovo.CashServer.Services.Data.IDiscountCard UpdateDiscountCard(
            Guid id,
            string ownerName,
            Brarovo.CashServer.Services.Data.IClientPriceCategory priceCategory,
            Brarovo.CashServer.Services.Data.IBaseDiscountType cardDiscountType)
        {
            // The exclusivity rule matches CreateDiscountCard. The card number itself is not part
            // of an update.
            if (ownerName == null)
            {
                throw new ArgumentNullException(nameof(ownerName));
            }

            if (priceCategory != null && cardDiscountType != null)
            {
                throw new InvalidOperationException("Discount card can have either a discount type or price category.");
            }

            if (priceCategory == null && cardDiscountType == null)
            {
                throw new InvalidOperationException("Discount card must have either a discount type or price category.");
            }

            // The card is looked up among the server entities, and an unknown id throws
            // ArgumentException naming id.
            var discountCard = Services.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IDiscountCard>(id);
            if (discountCard == null)
            {
                throw new ArgumentException($"Discount card with id {id} doesn't exist.", nameof(id));
            }

            discountCard.Update(
                ownerName,
                cardDiscountType as Brarovo.CashServer.Services.Data.ICardDiscountType,
                priceCategory);

            SendDiscountCardToServer(discountCard);
            return discountCard;
        }

        private static void SendDiscountCardToServer(Brarovo.CashServer.Services.Data.IDiscountCard discountCard)
        {
            // The card is converted to a persisted entity and added to the update queue as a
            // save-or-update task of type DiscountCard, keyed by the card's Id, with a new Guid as
            // the task's own identifier.
            Services.CashServer.UpdateTasksQueueManager.AddEntityToUpdateQueue(
                new ByValueSaveOrUpdateEntity(
                    Guid.NewGuid(),
                    ObjectType.DiscountCard,
                    discountCard.Id,
                    new ByValue<PersistedEntity>((discountCard.ConvertTo()))));
        }

        private static void AssignPriceCategory(
            Brarovo.CashServer.Services.EntityBuilders.Orders.IBaseOrderBuilder orderBuilder, 
            Brarovo.CashServer.Services.Data.IClientPriceCategory priceCategory, 
            Brarovo.CashServer.Services.Data.IDiscountCardInfo discountCard, 
            Brarovo.CashServer.Services.Data.CardParsers.AuthCard authCard, 
            Guid clientId)
        {
            // A null price category passes a null applied category to the orders service. A
            // non-null one is first wrapped together with the card, the auth card and the client
            // id.
            if (orderBuilder == null)
            {
                throw new ArgumentNullException(nameof(orderBuilder));
            }
            Brarovo.CashServer.Services.Data.IAppliedPriceCategory appliedPriceCategory = (priceCategory != null) ? Services.DataFactory.GetAppliedPriceCategory(priceCategory, discountCard, authCard, clientId) : null;
            Services.Orders.AssignPriceCategory(orderBuilder, appliedPriceCategory);
        }

        private bool AddClientToOrder(Brarovo.CashServer.Services.Data.IUser user, Brarovo.CashServer.Services.Data.Orders.IBaseOrderEntity order, Brarovo.CashServer.Services.Data.ICustomer client)
        {
            // The lock taken by GetLockSilent is checked by CheckLock before anything is read or
            // changed, and it is released when the using block ends, including when an exception
            // is thrown.
            using (var lockHolder = GetLockSilent(order))
            {
                CheckLock(lockHolder);

                // Deleted and blacklisted clients are refused before the builder is touched.
                if (client.IsDeleted)
                    throw new EntityUsingException(client.Id, "Client is deleted.");

                if (client.InBlackList)
                    throw new EntityUsingException(client.Id, "Client in blacklist.");

                var authData = Services.DataFactory.CreateAuthData(user);
                // A card is looked up only when the client has a non-blank card number.
                var discountCard = string.IsNullOrWhiteSpace(client.CardNumber)
                    ? null
                    : Services.Discounts.GetCardInfo(client.CardNumber) as Brarovo.CashServer.Services.Data.IDiscountCard;
                var builder = order.CreateBuilder();

                EditSessionWriter.CheckBillCancelledWithoutConfirmation(order, user);

                // Card discounts and card price categories are applied only when BraratroCard51 is
                // not enabled; otherwise the client is attached without touching discounts or
                // price category.
                if (discountCard != null && !Services.BraratroCard51.IsEnabled)
                {
                    // A card's discount type takes precedence over its price category, so the
                    // price category is used only when the card has no discount type.
                    if (discountCard.Type != null)
                    {
                        EditSessionWriter.CheckAddDiscountPermission(user);

                        if (discountCard.Type == null)
                            throw new EntityUsingException(discountCard.Id, "discountCard.Type is null.");

                        // The discount type must be a card discount that can be applied by card
                        // number, and it must also be active and applicable to this order.
                        if (!discountCard.Type.IsCard || !discountCard.Type.CanApplyByCardNumber)
                            throw new EntityUsingException(discountCard.Id, "discountCard.Type (Id = {0}, Name = {1}) cannot be applied by card number", discountCard.Type.Id, discountCard.Type.Name);

                        EditSessionWriter.CheckDiscountIsActiveAndApplicable(discountCard.Type, order);
                        EditSessionWriter.AddDiscountItem(builder, discountCard.CreateDiscountItem(
                            Brarovo.CashServer.Services.Data.Discounts.DiscountSource.Plugin,
                            authData,
                            client.Id));
                    }
                    else if (discountCard.PriceCategory != null)
                    {
                        EditSessionWriter.CheckAssignPriceCategoryByCardPermission(user);

                        // Assigning the price category the order already has is rejected, not
                        // silently repeated.
                        if (builder.AppliedPriceCategory != null && discountCard.PriceCategory == builder.AppliedPriceCategory.PriceCategory)
                            throw new EntityUsingException(discountCard.PriceCategory.Id, "Price category already assigned the order.");

                        // No auth card is passed, so the applied category is tied only to the card
                        // and the client id.
                        AssignPriceCategory(builder, discountCard.PriceCategory, discountCard, null, client.Id);
                    }
                }

                EditSessionWriter.DeleteCustomersWithDiscountsIfRequired(builder, authData, null);
                // The call blocks on the task's Result, and the boolean it returns becomes this
                // method's result. The order is saved whatever that value is.
                var result = Services.CustomerToOrderBinding.AddCustomerToOrder(builder, client, false).Result;

                // When the bill was cancelled without confirmation, the confirmed result sums are
                // recalculated before saving so that they include the client changes.
                if (order.BillCancelledWithoutConfirmation)
                    Services.Orders.RecalculateConfirmedResultSums(builder);

                // The save uses the objects held by this lock, so it takes place inside the locked
                // section.
                builder.ToBaseOrder().Save(lockHolder.LockedObjects);

                return result;
            }
        }

        private bool RemoveOrderClient(Brarovo.CashServer.Services.Data.IUser user, Brarovo.CashServer.Services.Data.Orders.IBaseOrderEntity order, Brarovo.CashServer.Services.Data.ICustomer customer)
        {
            using (var lockHolder = GetLockSilent(order))
            {
                // The lock is checked first, as in AddClientToOrder.
                CheckLock(lockHolder);

                EditSessionWriter.CheckBillCancelledWithoutConfirmation(order, user);

                var builder = order.CreateBuilder();

                // If the binding service reports that nothing was removed, the method returns
                // false and nothing is saved.
                if (!Services.CustomerToOrderBinding.RemoveCustomerFromOrder(builder, customer).Result)
                    return false;

                // Only the first card discount item tied to this customer is removed.
                var discountItem = builder.Discounts.Items
                    .OfType<Brarovo.CashServer.Services.Data.Discounts.ICardDiscountItem>()
                    .FirstOrDefault(dc => dc.CustomerId == customer.Id);
                if (discountItem != null)
                    Services.Discounts.RemoveOrderDiscountItem(builder, discountItem, user);

                // The price category is cleared only when it came from a discount card and belongs
                // to this customer, so a category assigned some other way stays on the order.
                if (builder.AppliedPriceCategory is Brarovo.CashServer.Services.Data.IPriceCategoryByDiscountCard priceCategory
                    && priceCategory.CustomerId == customer.Id)
                    Services.Orders.AssignPriceCategory(builder, null);

                if (order.BillCancelledWithoutConfirmation)
                    Services.Orders.RecalculateConfirmedResultSums(builder);

                // The order is saved with the locked objects, and then true is returned.
                builder.ToBaseOrder().Save(lockHolder.LockedObjects);

                return true;
            }
        }

        private void AddBraratroCardReferrerToOrder(Brarovo.CashServer.Services.Data.Orders.IBaseOrderEntity order, Guid referrerId)
        {
            // The referrer is recorded only when the order already has BraratroCard51 authorization
            // data.
            if (order.BraratroCard51Info.AuthorizationData != null)
            {
                try
                {
                    Services.BraratroCard51.SetCustomerReferrer(order.BraratroCard51Info.AuthorizationData, referrerId).Wait();
                }
                catch (Exception)
                {
                }
            }
        }

        private static IEnumerable<Brarovo.CashServer.Services.Data.IPaymentType> GetActivePaymentTypes(string paymentSystemKey)
        {
            // A null key throws at once, when the method is called, not later when the result is
            // enumerated.
            if (paymentSystemKey == null)
                throw new ArgumentNullException(nameof(paymentSystemKey));
            
            // The not-deleted types are fetched immediately, but the filters run only when the
            // result is enumerated, so IsEnabled is evaluated at that point. Types without a
            // payment system are left out, and names are compared with string.Equals, which is
            // ordinal and case-sensitive.
            return Services.ServerEntities.GetAllNotDeleted<Brarovo.CashServer.Services.Data.IExternalPaymentType>()
                .Where(pt => pt.PaymentSystem?.Name.Equals(paymentSystemKey) == true)
                .Where(pt => Services.Payment.IsEnabled(pt));
        }
    }
}
