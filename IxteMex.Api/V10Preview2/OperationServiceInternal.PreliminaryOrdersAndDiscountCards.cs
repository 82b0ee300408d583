/*
 * Validates and converts incoming preliminary order edits, manages discount cards, and binds
 * clients to orders for the operation service. A preliminary order change first confirms the order
 * exists, then checks the number and origin name. It converts every product item and its modifiers
 * into internal items before handing them to the preliminary orders service, and maps that
 * service's failures to API exceptions. Discount cards are created or updated locally and then
 * queued for the cash server as by-value save entities. Adding or removing an order client takes
 * the order lock, edits a builder, applies or removes card discounts and price categories, and
 * saves the builder with the locked objects.
 */
extern alias IxteMexApiV10;
extern alias IxteMexApiV10Preview2;
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.CardParsers;
using Brarovo.CashServer.Services.Data.Discounts;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.PreliminaryOrders;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.Exceptions.PreliminaryOrders;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Framework.Common;
using Brarovo.Framework.Data;
using IxteMexApiV10::IxteMex.Api.Data.DataTransferObjects;
using IxteMexApiV10::IxteMex.Api.Exceptions;
using IxteMex.Api.Extensions;
using IxteMex.Api.V10Preview2.Editors;
using ByValueSaveOrUpdateEntity = Brarovo.Data.ByValueSaveOrUpdateEntity;
using ObjectType = Brarovo.Data.ObjectType;
using ProductType = IxteMexApiV10::IxteMex.Api.Data.Assortment.ProductType;

namespace IxteMex.Api.V10Preview2
{
    using IxteMexApiV10::IxteMex.Api;
    using IxteMexApiV10Preview2::IxteMex.Api.V10Preview2;

    internal sealed partial class OperationServiceInternal: DisconnectableMarshalByRefObject, IOperationServiceInternal
    {
        #region PreliminaryOrders

        /// <summary>
        /// All validation and conversion happen before ChangeOrder is called, so a bad argument
        /// throws ConstraintViolationException, ArgumentException or ArgumentNullException and
        /// leaves the order untouched.
        /// </summary>
        private void ChangePreliminaryOrder(Guid orderId, string? newNumber, string? newOriginName, IReadOnlyList<PreliminaryOrderItemProduct> newProducts)
        {
            // A deleted order is reported the same way as a missing one: as
            // EntityNotFoundException typed with the API preliminary order interface, not the
            // internal one.
            var order = Services.FrontEntities.TryGet<IPreliminaryOrder>(orderId);
            if (order == null || order.Deleted)
                throw new EntityNotFoundException(orderId, typeof(IxteMexApiV10::IxteMex.Api.Data.PreliminaryOrders.IPreliminaryOrder));

            CheckPreliminaryOrderNumber(newNumber);
            CheckPreliminaryOrderOriginName(newOriginName);
            var newEntities = ConvertPreliminaryOrderItems(newProducts);

            try
            {
                Services.PreliminaryOrders.ChangeOrder(order, newNumber, newOriginName, newEntities);
            }
            catch (OrderWasDeletedException)
            {
                // The order can be deleted between the lookup and the change; that case gets the
                // same not-found error as the earlier check.
                throw new EntityNotFoundException(order.Id, typeof(IxteMexApiV10::IxteMex.Api.Data.PreliminaryOrders.IPreliminaryOrder));
            }
            catch (ProductNotFoundException e)
            {
                // A missing product and a failed remote call are both reported as the edit being
                // temporarily unavailable, and each keeps the original message.
                throw new PreliminaryOrderEditTemporaryUnavailableException(e.Message);
            }
            catch (RemoteCallException e)
            {
                throw new PreliminaryOrderEditTemporaryUnavailableException(e.Message);
            }
        }

        /// <summary>
        /// The source of an API preliminary order is simply its Id.
        /// </summary>
        private static Guid GetPreliminaryOrderSource(IxteMexApiV10::IxteMex.Api.Data.PreliminaryOrders.IPreliminaryOrder order)
        {
            return order.Id;
        }

        private static void CheckPreliminaryOrderNumber(string? number)
        {
            // A null number passes, because a lifted comparison with null is false. A 50-character
            // number is accepted and a 51-character one is rejected.
            if (number?.Length > 50)
                throw new ConstraintViolationException("Maximum allowed preliminary order number length is {0}, but length of “{1}” is {2}.", 50, number, number.Length);
        }

        private static void CheckPreliminaryOrderOriginName(string? originName)
        {
            // Null means no origin name is given and is accepted. A name that is present must have
            // a non-whitespace character and at most 20 characters, so "   " and any 21-character
            // name are rejected.
            if (originName == null)
                return;

            if (string.IsNullOrWhiteSpace(originName))
                throw new ConstraintViolationException("Origin name must be non-empty string.");

            if (originName.Length > 20)
                throw new ConstraintViolationException("Maximum allowed origin name length is {0}, but length of “{1}” is {2}.", 20, originName, originName.Length);
        }

        private PreliminaryOrderProductItem[] ConvertPreliminaryOrderItems(IReadOnlyList<PreliminaryOrderItemProduct> productsItems)
        {
            if (productsItems == null)
                throw new ArgumentNullException(nameof(productsItems));

            // The result has the same length and order as the input, and an empty list gives an
            // empty array. The first invalid item throws, so no partly filled array is returned.
            var entities = new PreliminaryOrderProductItem[productsItems.Count];
            for (int i = 0; i < productsItems.Count; i++)
                entities[i] = ConvertPreliminaryOrderProductItem(productsItems[i]);

            return entities;
        }

        private PreliminaryOrderProductItem ConvertPreliminaryOrderProductItem(PreliminaryOrderItemProduct productItem)
        {
            if (productItem == null)
                throw new ArgumentNullException(nameof(productItem));
            // The amount must lie in the inclusive range 0.001 to 999.999 and have at most three
            // decimal places.
            if (productItem.Amount < 0.001m)
                throw new ConstraintViolationException("Product item amount {0} is too small, it cannot be less than {1}.", productItem.Amount, 0.001m);
            if (productItem.Amount > 999.999m)
                throw new ConstraintViolationException("Product item amount {0} is to large, it cannot be greater than {1}.", productItem.Amount, 999.999m);
            // The three-decimal check compares the amount with its value rounded to three places.
            // For 1.2345 the rounded value differs, so it is rejected. For 1.250 the difference is
            // zero, so trailing zeros are fine.
            if (productItem.Amount - Math.Round(productItem.Amount, 3) != decimal.Zero)
                throw new ConstraintViolationException("Product item amount {0} has more than 3 decimal places.", productItem.Amount);

            if (productItem.Dish.Type.NotIn(ProductType.Dish, ProductType.Modifier, ProductType.Goods))
                throw new ConstraintViolationException("Unsupported product type '{0}' of product item's dish. Only '{1}', '{2}' and '{3}' product types allowed.", productItem.Dish.Type, ProductType.Dish, ProductType.Modifier, ProductType.Goods);
            // A size is resolved only when one is given. Scale and size must agree: a product with
            // a scale needs a size, and a product without a scale must not have one.
            var dishSource = GetProductSource(productItem.Dish);
            var sizeSource = productItem.ProductSize != null ? GetProductSizeSource(productItem.ProductSize) : null;
            if (dishSource.Scale != null && sizeSource == null)
                throw new ConstraintViolationException("Product “{0}” ({1}) has scale, so the product size must be specified.", dishSource.Name, dishSource.Id);

            if (dishSource.Scale == null && sizeSource != null)
                throw new ConstraintViolationException("Product “{0}” ({1}) hasn't scale, so specifying the product size is meaningless.", dishSource.Name, dishSource.Id);

            if (sizeSource != null)
            {
                // A given size must belong to the same scale as the product and must not be in the
                // product's disabled sizes.
                if (sizeSource.Scale != dishSource.Scale)
                    throw new ConstraintViolationException("Size “{0}” ({1} of the product “{2}” ({3}) doesn't correspond to it's scale.", sizeSource.Name, sizeSource.Id, dishSource.Name, dishSource.Id);

                if (dishSource.DisabledSizes.Contains(sizeSource))
                    throw new ConstraintViolationException("Size “{0}” ({1} is disabled for the product “{2}” ({3}).", sizeSource.Name, sizeSource.Id, dishSource.Name, dishSource.Id);
            }

            // A null modifiers collection is rejected, but an empty one is allowed and gives an
            // item with no modifiers.
            if (productItem.Modifiers == null)
                throw new ArgumentException("Product item modifiers collection cannot be null.", nameof(productItem));

            var modifiers = new PreliminaryOrderModifierItem[productItem.Modifiers.Count];
            // Simple and child modifiers are tracked in separate sets. The same dish may therefore
            // appear once as a simple and once as a child modifier, but a second occurrence within
            // either kind throws.
            var simpleModifiersDishesHash = new HashSet<IProduct>();
            var childModifiersDishesHash = new HashSet<IProduct>();
            for (int i = 0; i < productItem.Modifiers.Count; i++)
            {
                // Each modifier is fully validated before the duplicate check, so an invalid
                // modifier fails with its own error first.
                var modifierItem = ConvertPreliminaryOrderModifierItem(productItem.Modifiers[i]);
                if (modifierItem.IsChildModifier)
                {
                    if (!childModifiersDishesHash.Add(modifierItem.Dish))
                        throw new ConstraintViolationException("Product item modifiers collection contains more than one child modifier items with same dish.");
                }
                else
                {
                    if (!simpleModifiersDishesHash.Add(modifierItem.Dish))
                        throw new ConstraintViolationException("Product item modifiers collection contains more than one simple modifier items with same dish.");
                }
                modifiers[i] = modifierItem;
            }

            return new PreliminaryOrderProductItem(dishSource, productItem.Amount, sizeSource, modifiers);
        }

        private PreliminaryOrderModifierItem ConvertPreliminaryOrderModifierItem(PreliminaryOrderItemModifier modifierItem)
        {
            if (modifierItem == null)
                throw new ArgumentNullException(nameof(modifierItem));

            // The modifier amount must lie between 1 and 99 inclusive.
            if (modifierItem.Amount < 1)
                throw new ConstraintViolationException("Modifier item amount {0} is too small, it must be greater than zero.", modifierItem.Amount);

            if (modifierItem.Amount > 99)
                throw new ConstraintViolationException("Modifier item amount {0} is too large, it cannot be greater than {1}.", modifierItem.Amount, 99);

            // Child modifiers must be Modifier products. Simple modifiers accept Dish, Modifier or
            // Goods, like the product item itself.
            if (modifierItem.IsChildModifier)
            {
                if (modifierItem.Dish.Type != ProductType.Modifier)
                    throw new ConstraintViolationException("Unsupported product type '{0}' of child modifier item's dish. Only '{1}' product type allowed.", modifierItem.Dish.Type, ProductType.Modifier);
            }
            else
            {
                if (modifierItem.Dish.Type.NotIn(ProductType.Dish, ProductType.Modifier, ProductType.Goods))
                    throw new ConstraintViolationException("Unsupported product type '{0}' of simple modifier item's dish. Only '{1}', '{2}' and '{3}' product types allowed.", modifierItem.Dish.Type, ProductType.Dish, ProductType.Modifier, ProductType.Goods);
            }

            return new PreliminaryOrderModifierItem(GetProductSource(modifierItem.Dish), modifierItem.Amount, modifierItem.IsChildModifier);
        }

        private static void EnablePreliminaryOrdersScreen()
        {
            Services.PreliminaryOrders.EnablePreliminaryOrdersScreen();
        }

        #endregion

        /// <summary>
        /// Returns null when no card info is found for the number or when the info found is not an
        /// IDiscountCard.
        /// </summary>
        private static IDiscountCard? SearchDiscountCardByNumber(string cardNumber) =>
            Services.Discounts.GetCardInfo(cardNumber) as IDiscountCard;

        private static IDiscountCard CreateDiscountCard(string cardNumber, string ownerName,
            IClientPriceCategory? priceCategory, IBaseDiscountType? cardDiscountType)
        {
            if (cardNumber == null)
                throw new ArgumentNullException(nameof(cardNumber));

            if (ownerName == null)
                throw new ArgumentNullException(nameof(ownerName));

            // Exactly one of price category and discount type must be given. Both or neither
            // throws InvalidOperationException.
            if (priceCategory != null && cardDiscountType != null)
                throw new InvalidOperationException("Discount card can have either a discount type or price category.");

            if (priceCategory == null && cardDiscountType == null)
                throw new InvalidOperationException("Discount card must have either a discount type or price category.");

            // The number is checked against a 60-character limit and passed to CheckCardNumber
            // before the duplicate lookup, so a malformed number fails without a service query.
            EditSessionWriter.PrecheckStringPropertyConstraints(cardNumber, nameof(cardNumber), true,
                60);
            EditSessionWriter.CheckCardNumber(cardNumber);

            // If a card with the same number already exists, creation fails and the message
            // carries the existing card's Id.
            var replacementCard = Services.Discounts.GetCardInfo(cardNumber) as IDiscountCard;
            if (replacementCard != null)
            {
                throw new InvalidOperationException(
                    $"Discount card with number {cardNumber} already exists: {replacementCard.Id}");
            }

            // The discount type is passed through an as-cast to ICardDiscountType, so a base
            // discount type of another kind arrives as null.
            var newDiscountCard = Services.DataFactory.CreateDiscountCard(
                cardNumber,
                ownerName,
                priceCategory,
                cardDiscountType as ICardDiscountType);

            // The card is created locally and only queued for the server. The returned card does
            // not wait for the server to store it.
            SendDiscountCardToServer(newDiscountCard);

            return newDiscountCard;
        }

        private static IDiscountCard UpdateDiscountCard(Guid id, string ownerName, IClientPriceCategory? priceCategory, IBaseDiscountType? cardDiscountType)
        {
            if (ownerName == null)
                throw new ArgumentNullException(nameof(ownerName));

            if (priceCategory != null && cardDiscountType != null)
                throw new InvalidOperationException("Discount card can have either a discount type or price category.");

            if (priceCategory == null && cardDiscountType == null)
                throw new InvalidOperationException("Discount card must have either a discount type or price category.");

            // The card is looked up among server entities. An unknown id throws ArgumentException,
            // and a found card is changed in place and then queued again.
            var discountCardInfo = Services.ServerEntities.TryGet<IDiscountCard>(id);
            if (discountCardInfo == null)
                throw new ArgumentException($"Discount card with id {id} doesn't exist.", nameof(id));

            discountCardInfo.Update(ownerName, cardDiscountType as ICardDiscountType, priceCategory);

            SendDiscountCardToServer(discountCardInfo);

            return discountCardInfo;
        }

        private static void SendDiscountCardToServer(IDiscountCard discountCard)
        {
            // Each call enqueues a new by-value save-or-update entity with a fresh Guid, object
            // type DiscountCard, the card's Id and the card converted to a PersistedEntity. Two
            // calls for one card therefore give two queue entries.
            Services.CashServer.UpdateTasksQueueManager.AddEntityToUpdateQueue(
                new ByValueSaveOrUpdateEntity(
                    Guid.NewGuid(),
                    ObjectType.DiscountCard,
                    discountCard.Id,
                    new ByValue<PersistedEntity>(discountCard.ConvertTo())));
        }

        private static void AssignPriceCategory(IBaseOrderBuilder orderBuilder,
            IClientPriceCategory? priceCategory, IDiscountCardInfo? discountCard,
            AuthCard? authCard, Guid clientId)
        {
            if (orderBuilder == null)
                throw new ArgumentNullException(nameof(orderBuilder));

            // A null price category clears the order's applied category. Otherwise an applied
            // category is built from the category, card, auth card and client Id.
            IAppliedPriceCategory? appliedPriceCategory = priceCategory != null
                ? Services.DataFactory.GetAppliedPriceCategory(priceCategory, discountCard, authCard, clientId)
                : null;

            Services.Orders.AssignPriceCategory(orderBuilder, appliedPriceCategory);
        }

        private bool AddClientToOrder(IUser user, IBaseOrderEntity order, ICustomer client)
        {
            // The using declaration disposes the lock holder on every exit, including exceptions.
            // The lock is checked before any client validation or order change.
            using var lockHolder = GetLockSilent(order);

            CheckLock(lockHolder);
            // A deleted or blacklisted client is rejected with EntityUsingException before the
            // order is touched.
            if (client.IsDeleted)
                throw new EntityUsingException(client.Id, "Client is deleted.");

            if (client.InBlackList)
                throw new EntityUsingException(client.Id, "Client in blacklist.");

            var authData = Services.DataFactory.CreateAuthData(user);

            // A card is looked up only when the client has a non-blank card number; otherwise no
            // card handling takes place.
            IDiscountCard? cardInfo = !string.IsNullOrWhiteSpace(client.CardNumber)
                ? Services.Discounts.GetCardInfo(client.CardNumber!) as IDiscountCard
                : null;

            var orderBuilder = order.CreateBuilder();

            EditSessionWriter.CheckBillCancelledWithoutConfirmation(order, user, null);

            // The client card's discount or price category is applied only when BraratroCard51 is
            // not enabled. A card with a type takes the discount branch, even if it also has a
            // price category.
            if (cardInfo != null && !Services.BraratroCard51.IsEnabled)
            {
                if (cardInfo.Type != null)
                {
                    // The add-discount permission is checked before the card type is examined, so
                    // a user without permission fails even if the type is unusable.
                    EditSessionWriter.CheckAddDiscountPermission(user);

                    if (cardInfo.Type == null)
                        throw new EntityUsingException(cardInfo.Id, "discountCard.Type is null.");

                    // The card type must be a card type that can be applied by card number and
                    // must be active and applicable to this order. Only then is a discount item,
                    // sourced from Card and tagged with the client Id, added.
                    if (!cardInfo.Type.IsCard || !cardInfo.Type.CanApplyByCardNumber)
                        throw new EntityUsingException(cardInfo.Id, "discountCard.Type (Id = {0}, Name = {1}) cannot be applied by card number", cardInfo.Type.Id, cardInfo.Type.Name);

                    EditSessionWriter.CheckDiscountIsActiveAndApplicable(cardInfo.Type, order);

                    EditSessionWriter.AddDiscountItem(
                        orderBuilder,
                        cardInfo.CreateDiscountItem(DiscountSource.Card, authData, client.Id));
                }
                else if (cardInfo.PriceCategory != null)
                {
                    EditSessionWriter.CheckAssignPriceCategoryByCardPermission(user);

                    // Assigning the price category the order already has throws. A different
                    // category replaces the current one.
                    if (orderBuilder.AppliedPriceCategory != null)
                    {
                        if (cardInfo.PriceCategory == orderBuilder.AppliedPriceCategory.PriceCategory)
                            throw new EntityUsingException(cardInfo.PriceCategory.Id, "Price category already assigned the order.");
                    }

                    AssignPriceCategory(orderBuilder, cardInfo.PriceCategory, cardInfo, null, client.Id);
                }
            }

            // Runs after any card handling and before the customer is bound, whether or not a card
            // was applied.
            EditSessionWriter.DeleteCustomersWithDiscountsIfRequired(orderBuilder, authData, null);

            // Result blocks until the binding task completes. Its boolean becomes the method's
            // return value, after the order has been saved.
            var result = Services.CustomerToOrderBinding.AddCustomerToOrder(orderBuilder, client).Result;

            // For a bill cancelled without confirmation, the confirmed result sums are
            // recalculated after all edits and before saving.
            if (order.BillCancelledWithoutConfirmation)
            {
                Services.Orders.RecalculateConfirmedResultSums(orderBuilder);
            }

            // The builder is saved with the objects locked by this method's lock holder.
            orderBuilder.ToBaseOrder().Save(lockHolder.LockedObjects);

            return result;
        }

        private bool RemoveOrderClient(IUser user, IBaseOrderEntity order, ICustomer customer)
        {
            using var lockHolder = GetLockSilent(order);

            CheckLock(lockHolder);

            EditSessionWriter.CheckBillCancelledWithoutConfirmation(order, user, null);

            var orderBuilder = order.CreateBuilder();
            // When the customer cannot be removed, the method returns false without saving, so the
            // card discount and price category stay as they were.
            if (!Services.CustomerToOrderBinding.RemoveCustomerFromOrder(orderBuilder, customer).Result)
            {
                return false;
            }

            // Only the first card discount item tied to this customer is removed. Items belonging
            // to other customers stay.
            var discount = orderBuilder.Discounts.Items.OfType<ICardDiscountItem>()
                .FirstOrDefault(dc => dc.CustomerId == customer.Id);
            if (discount != null)
                Services.Discounts.RemoveOrderDiscountItem(orderBuilder, discount, user);


            // The price category is cleared only when it came from a discount card of this same
            // customer.
            var priceCategoryByDiscountCard = orderBuilder.AppliedPriceCategory as IPriceCategoryByDiscountCard;
            if (priceCategoryByDiscountCard != null && priceCategoryByDiscountCard.CustomerId == customer.Id)
                Services.Orders.AssignPriceCategory(orderBuilder, null);

            if (order.BillCancelledWithoutConfirmation)
            {
                Services.Orders.RecalculateConfirmedResultSums(orderBuilder);
            }

            orderBuilder.ToBaseOrder().Save(lockHolder.LockedObjects);

            return true;
        }

        private void AddBraratroCardReferrerToOrder(IBaseOrderEntity order, Guid referrerId)
        {
            // Only orders with BraratroCard51 authorization data set a referrer. Wait blocks until
            // the call ends, and any exception from it is caught and ignored, so this method does
            // not throw from that call.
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

        private static IEnumerable<IPaymentType> GetActivePaymentTypes(string paymentSystemKey)
        {
            if (paymentSystemKey == null)
                throw new ArgumentNullException(nameof(paymentSystemKey));

            // Returns a deferred LINQ query, so both filters run again on every enumeration. The
            // system name is compared with string.Equals, which is ordinal and case-sensitive, and
            // payment types without a payment system are excluded.
            return Services.ServerEntities
                .GetAllNotDeleted<IExternalPaymentType>()
                .Where(pt => pt.PaymentSystem != null && pt.PaymentSystem.Name.Equals(paymentSystemKey))
                .Where(pt => Services.Payment.IsEnabled(pt));
        }
    }
}
