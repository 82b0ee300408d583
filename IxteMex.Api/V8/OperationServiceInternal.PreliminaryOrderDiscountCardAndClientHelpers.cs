extern alias IxteMexApiV8;
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Framework.Common;
using Brarovo.Framework.Localization;
using IxteMex.Api.Common;
using IxteMexApiV8::IxteMex.Api.Data.Orders;
using IxteMexApiV8::IxteMex.Api.Exceptions;
using IxteMex.Api.Extensions;
using IxteMexApiV8::IxteMex.Api.Extensions;
using IxteMex.Api.V8.Editors;
using DataTransferObjects = IxteMexApiV8::IxteMex.Api.Data.DataTransferObjects;
using ProductType = IxteMexApiV8::IxteMex.Api.Data.Assortment.ProductType;
using IProduct = Brarovo.CashServer.Services.Data.IProduct;
using LockInfo = Brarovo.CashServer.Services.Data.LockInfo;
using CashServerPreliminaryOrders = Brarovo.CashServer.Services.Data.PreliminaryOrders;
using CashServerDiscounts = Brarovo.CashServer.Services.Data;
using CashServerCardDiscountTypes = Brarovo.CashServer.Services.Data;
using CashServerCardDiscounts = Brarovo.CashServer.Services.Data.Discounts;
using CashServerClientPriceCategory = Brarovo.CashServer.Services.Data.IClientPriceCategory;
using CashServerOrders = Brarovo.CashServer.Services.Data.Orders;
using CashServerPriceCategories = Brarovo.CashServer.Services.Data;
using CashServerCardParsers = Brarovo.CashServer.Services.Data.CardParsers;
using CashServerUsers = Brarovo.CashServer.Services.Data;
using CashServerCustomer = Brarovo.CashServer.Services.Data.ICustomer;
using CashServerCustomerEntity = Brarovo.CashServer.Services.Data.ICustomerEntity;
using CashServerPayment = Brarovo.CashServer.Services.Data;
using ObjectType = Brarovo.Data.ObjectType;
using Permission = Brarovo.Data.Permission;
using PersistedEntity = Brarovo.Framework.Data.PersistedEntity;

namespace IxteMex.Api.V8
{
	using IxteMexApiV8::IxteMex.Api;
	sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal
 	{
        #region V8 internal

        private CashServerPreliminaryOrders.PreliminaryOrderProductItem ConvertPreliminaryOrderProductItem(
            DataTransferObjects.PreliminaryOrderItemProduct productItem)
        {
            if (productItem == null)
            {
                throw new ArgumentNullException(nameof(productItem));
            }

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
            // Math.Round with 3 digits leaves the value unchanged only when it has at most three
            // decimals, so 1.2345 fails here while 1.234 passes. Together with the two bounds
            // above, the allowed amounts are 0.001 to 999.999 in steps of 0.001.
            if ((productItem.Amount - Math.Round(productItem.Amount, 3)) != 0)
            {
                throw new ConstraintViolationException(
                    "Product item amount {0} has more than 3 decimal places.", productItem.Amount);
            }

            if (productItem.Dish.Type.NotIn(ProductType.Goods, ProductType.Modifier, ProductType.Dish))
            {
                throw new ConstraintViolationException(
                    "Unsupported product type '{0}' of product item's dish. Only '{1}', '{2}' and '{3}' product types allowed.",
                    productItem.Dish.Type, ProductType.Goods, ProductType.Modifier, ProductType.Dish);
            }

            var productSource = this.GetProductSource(productItem.Dish);
            var productSizeSource = productItem.ProductSize != null ? this.GetProductSizeSource(productItem.ProductSize) : null;

            // A product with a scale needs exactly one size and a product without a scale takes
            // none. These two checks make that rule hold both ways before the size itself is
            // checked.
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
                // The size must come from the product's own scale and must not be in its disabled
                // list, otherwise the item would carry a size the product does not offer.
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

            // The null check on the modifiers comes after the product checks, so a bad amount,
            // type or size is reported before a missing modifier collection.
            if (productItem.Modifiers == null)
            {
                throw new ArgumentException("Product item modifiers collection cannot be null.", nameof(productItem));
            }

            // The array keeps the input order of the modifiers, index for index. The two sets only
            // catch duplicates: a dish may appear once as a child modifier and once as a simple
            // modifier, but not twice in the same group. The first duplicate throws and discards
            // any modifiers already converted.
            var modifierItems = new CashServerPreliminaryOrders.PreliminaryOrderModifierItem[productItem.Modifiers.Count];
            var childModifiers = new HashSet<IProduct>();
            var simpleModifiers = new HashSet<IProduct>();
            for (var i = 0; i < productItem.Modifiers.Count; i++)
            {
                var modifierItem = this.ConvertPreliminaryOrderModifierItem(productItem.Modifiers[i]);
                if (modifierItem.IsChildModifier)
                {
                    if (!childModifiers.Add(modifierItem.Dish))
                    {
                        throw new ConstraintViolationException("Product item modifiers collection contains more than one child modifier items with same dish.");
                    }
                }
                else
                {
                    if (!simpleModifiers.Add(modifierItem.Dish))
                    {
                        throw new ConstraintViolationException("Product item modifiers collection contains more than one simple modifier items with same dish.");
                    }
                }
                modifierItems[i] = modifierItem;
            }

            return new CashServerPreliminaryOrders.PreliminaryOrderProductItem(productSource, productItem.Amount,
                productSizeSource, modifierItems);
        }

        private CashServerPreliminaryOrders.PreliminaryOrderModifierItem ConvertPreliminaryOrderModifierItem(
            DataTransferObjects.PreliminaryOrderItemModifier modifierItem)
        {
            if (modifierItem == null)
            {
                throw new ArgumentNullException(nameof(modifierItem));
            }

            // Modifier amounts are checked against 1..99 rather than the fractional range used for
            // product items, so a modifier amount of 0 is rejected.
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

            // A child modifier must be of type Modifier. A simple modifier may be goods, a
            // modifier or a dish, the same types allowed for a product item.
            if (modifierItem.IsChildModifier)
            {
                if (modifierItem.Dish.Type != ProductType.Modifier)
                {
                    throw new ConstraintViolationException(
                        "Unsupported product type '{0}' of child modifier item's dish. Only '{1}' product type allowed.",
                        modifierItem.Dish.Type, ProductType.Modifier);
                }
            }
            else
            {
                if (modifierItem.Dish.Type.NotIn(ProductType.Goods, ProductType.Modifier, ProductType.Dish))
                {
                    throw new ConstraintViolationException(
                        "Unsupported product type '{0}' of simple modifier item's dish. Only '{1}', '{2}' and '{3}' product types allowed.",
                        modifierItem.Dish.Type, ProductType.Goods, ProductType.Modifier, ProductType.Dish);
                }
            }

            return new CashServerPreliminaryOrders.PreliminaryOrderModifierItem(this.GetProductSource(modifierItem.Dish), modifierItem.Amount,
                    modifierItem.IsChildModifier);
        }

        private static void EnablePreliminaryOrdersScreen()
        {
            Services.PreliminaryOrders.EnablePreliminaryOrdersScreen();
        }

        private static CashServerDiscounts.IDiscountCard SearchDiscountCardByNumber(string cardNumber)
        {
            return Services.Discounts.GetCardInfo(cardNumber) as CashServerDiscounts.IDiscountCard;
        }

        /// <summary>
        /// A card carries exactly one of a discount type or a price category. Passing both, or
        /// neither, throws before the card number is checked.
        /// </summary>
        private static CashServerDiscounts.IDiscountCard CreateDiscountCard(
            string cardNumber,
            string ownerName,
            CashServerClientPriceCategory priceCategory,
            CashServerCardDiscountTypes.IBaseDiscountType cardDiscountType
        )
        {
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

            // The number is checked for length (at most 60) and format before the lookup, so an
            // invalid number never reaches the duplicate check.
            EditSessionWriter.PrecheckStringPropertyConstraints(cardNumber, nameof(cardNumber), true, 60);
            EditSessionWriter.CheckCardNumber(cardNumber);

            // A card with an existing number is never overwritten. The duplicate is reported with
            // the Id of the card that already exists.
            var discountCard = Services.Discounts.GetCardInfo(cardNumber) as CashServerDiscounts.IDiscountCard;
            if (discountCard != null)
            {
                throw new InvalidOperationException($"Discount card with number {cardNumber} already exists: {discountCard.Id}");
            }

            // The discount type is narrowed to ICardDiscountType by an 'as' cast, so a base
            // discount type of another kind is passed on as null.
            var newDiscountCard = Services.DataFactory.CreateDiscountCard(cardNumber, ownerName, priceCategory,
                cardDiscountType as CashServerCardDiscountTypes.ICardDiscountType);

            // The new card is only queued for the server here and is returned without waiting for
            // the server to store it.
            SendDiscountCardToServer(newDiscountCard);

            return newDiscountCard;
        }

        /// <summary>
        /// This method follows the same either-discount-type-or-price-category rule as
        /// CreateDiscountCard, but the card number is never changed. The card is found by Id and an
        /// unknown Id throws ArgumentException.
        /// </summary>
        private static CashServerDiscounts.IDiscountCard UpdateDiscountCard(
            Guid id,
            string ownerName,
            CashServerClientPriceCategory priceCategory,
            CashServerCardDiscountTypes.IBaseDiscountType cardDiscountType
        )
        {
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

            var discountCard = Services.ServerEntities.TryGet<CashServerDiscounts.IDiscountCard>(id);
            if (discountCard == null)
            {
                throw new ArgumentException($"Discount card with id {id} doesn't exist.", nameof(id));
            }

            discountCard.Update(ownerName, cardDiscountType as CashServerCardDiscountTypes.ICardDiscountType, priceCategory);

            SendDiscountCardToServer(discountCard);

            return discountCard;
        }

        private static void SendDiscountCardToServer(CashServerDiscounts.IDiscountCard discountCard)
        {
            // Each send gets a new request Id, so calling this twice for the same card queues two
            // separate save-or-update requests carrying the card's current state.
            Services.CashServer.UpdateTasksQueueManager.AddEntityToUpdateQueue(
                new Brarovo.Data.ByValueSaveOrUpdateEntity(
                    Guid.NewGuid(),
                    ObjectType.DiscountCard,
                    discountCard.Id,
                    new Brarovo.Framework.Data.ByValue<PersistedEntity>(discountCard.ConvertTo())
                )
            );
        }

        private static void AssignPriceCategory(
            IBaseOrderBuilder orderBuilder,
            CashServerClientPriceCategory priceCategory,
            CashServerDiscounts.IDiscountCardInfo discountCard,
            CashServerCardParsers.AuthCard authCard,
            Guid clientId)
        {
            if (orderBuilder == null)
            {
                throw new ArgumentNullException(nameof(orderBuilder));
            }

            // When priceCategory is null, null is passed on to AssignPriceCategory, which removes
            // any price category from the order. RemoveOrderClient relies on the same null
            // assignment.
            CashServerPriceCategories.IAppliedPriceCategory appliedPriceCategory = priceCategory != null
                ? Services.DataFactory.GetAppliedPriceCategory(priceCategory, discountCard, authCard, clientId)
                : null;

            Services.Orders.AssignPriceCategory(orderBuilder, appliedPriceCategory);
        }

#if REPEAT_OF_OperationServiceInternal_AddClientToOrder // a repeat: OperationServiceInternal.AddClientToOrder is built in OperationServiceInternal.PreliminaryOrdersAndClients.cs
        /// <summary>
        /// All changes happen under the order lock and are saved with the locked objects at the
        /// end. Any check that throws first leaves the order unsaved.
        /// </summary>
        private bool AddClientToOrder(CashServerUsers.IUser user, CashServerOrders.IBaseOrderEntity order, CashServerCustomer client)
        {
            using (LockInfo.ILockHolder lockHolder = GetLockSilent(order))
            {
                CheckLock(lockHolder);
                if (client.IsDeleted)
                {
                    throw new EntityUsingException(client.Id, "Client is deleted.");
                }
                if (client.InBlackList)
                {
                    throw new EntityUsingException(client.Id, "Client in blacklist.");
                }

                var authData = Services.DataFactory.CreateAuthData(user);

                // A client with a blank card number gets no card lookup, and a card without a
                // discount type or price category adds nothing to the order.
                var discountCard = !string.IsNullOrWhiteSpace(client.CardNumber) ? Services.Discounts.GetCardInfo(client.CardNumber) as CashServerDiscounts.IDiscountCard : null;

                IBaseOrderBuilder orderBuilder = order.CreateBuilder();

                EditSessionWriter.CheckBillCancelledWithoutConfirmation(order, user);

                // Card discounts and price categories from the client's card are applied only
                // while BraratroCard51 is not enabled. When a card has both, its discount type is
                // used and its price category is ignored.
                if (discountCard != null && !Services.BraratroCard51.IsEnabled)
                {
                    if (discountCard.Type != null)
                    {
                        EditSessionWriter.CheckAddDiscountPermission(user);
                        if (discountCard.Type == null)
                        {
                            throw new EntityUsingException(discountCard.Id, "discountCard.Type is null.");
                        }
                        if (!(discountCard.Type.IsCard && discountCard.Type.CanApplyByCardNumber))
                        {
                            throw new EntityUsingException(discountCard.Id,
                                "discountCard.Type (Id = {0}, Name = {1}) cannot be applied by card number", discountCard.Type.Id, discountCard.Type.Name);
                        }

                        EditSessionWriter.CheckDiscountIsActiveAndApplicable(discountCard.Type, order);

                        EditSessionWriter.AddDiscountItem(orderBuilder,
                            discountCard.CreateDiscountItem(CashServerCardDiscounts.DiscountSource.Imported, authData, client.Id));
                    }
                    else if (discountCard.PriceCategory != null)
                    {
                        EditSessionWriter.CheckAssignPriceCategoryByCardPermission(user);
                        // Assigning the same price category a second time is refused. A different
                        // category replaces the one already applied to the order.
                        if (orderBuilder.AppliedPriceCategory != null
                            && discountCard.PriceCategory == orderBuilder.AppliedPriceCategory.PriceCategory)
                        {
                            throw new EntityUsingException(discountCard.PriceCategory.Id,
                                "Price category already assigned the order.");
                        }

                        AssignPriceCategory(orderBuilder,
                            discountCard.PriceCategory,
                            discountCard,
                            null,
                            client.Id);
                    }
                }

                // Customers with discounts are cleaned up before the new customer is bound to the
                // order. The binding result becomes the return value.
                EditSessionWriter.DeleteCustomersWithDiscountsIfRequired(orderBuilder, authData, null);

                var result = Services.CustomerToOrderBinding.AddCustomerToOrder(orderBuilder, client, false).Result;

                // When the bill was cancelled without confirmation, the confirmed result sums are
                // recalculated, because the discount or price category change would otherwise
                // leave them out of date.
                if (order.BillCancelledWithoutConfirmation)
                {
                    Services.Orders.RecalculateConfirmedResultSums(orderBuilder);
                }

                orderBuilder.ToBaseOrder().Save(lockHolder.LockedObjects);

                return result;
            }
        }
#endif

#if REPEAT_OF_OperationServiceInternal_RemoveOrderClient // a repeat: OperationServiceInternal.RemoveOrderClient is built in OperationServiceInternal.PreliminaryOrdersAndClients.cs
        private bool RemoveOrderClient(CashServerUsers.IUser user, CashServerOrders.IBaseOrderEntity order, CashServerCustomer customer)
        {
            using (LockInfo.ILockHolder lockHolder = GetLockSilent(order))
            {
                CheckLock(lockHolder);

                EditSessionWriter.CheckBillCancelledWithoutConfirmation(order, user);

                IBaseOrderBuilder builder = order.CreateBuilder();
                // If the customer was not bound to the order, nothing is saved and false is
                // returned, so the order's discounts and price category stay as they are.
                if (!Services.CustomerToOrderBinding.RemoveCustomerFromOrder(builder, customer).Result)
                {
                    return false;
                }

                // Only the first card discount tied to this customer is removed. The price
                // category is reset only when it came from this customer's card, so a category set
                // by another means stays.
                CashServerCardDiscounts.ICardDiscountItem customerDiscount = builder.Discounts.Items
                    .OfType<CashServerCardDiscounts.ICardDiscountItem>().FirstOrDefault(dc => dc.CustomerId == customer.Id);
                if (customerDiscount != null)
                {
                    Services.Discounts.RemoveOrderDiscountItem(builder, customerDiscount, user);
                }

                if (builder.AppliedPriceCategory is CashServerPriceCategories.IPriceCategoryByDiscountCard priceCategory
                    && priceCategory.CustomerId == customer.Id)
                {
                    Services.Orders.AssignPriceCategory(builder, null);
                }

                if (order.BillCancelledWithoutConfirmation)
                {
                    Services.Orders.RecalculateConfirmedResultSums(builder);
                }

                builder.ToBaseOrder().Save(lockHolder.LockedObjects);
                return true;
            }
        }
#endif

#if REPEAT_OF_OperationServiceInternal_AddBraratroCardReferrerToOrder // a repeat: OperationServiceInternal.AddBraratroCardReferrerToOrder is built in OperationServiceInternal.PreliminaryOrdersAndClients.cs
        private void AddBraratroCardReferrerToOrder(CashServerOrders.IBaseOrderEntity order, Guid referrerId)
        {
            // Setting the referrer is best effort. Any failure, including one raised through Wait,
            // is swallowed, and nothing is done when the order has no BraratroCard51 authorization.
            if (order.BraratroCard51Info.AuthorizationData != null)
            {
                try
                {
                    Services.BraratroCard51.SetCustomerReferrer(order.BraratroCard51Info.AuthorizationData, referrerId).Wait();
                }
                catch (Exception)
                {
                    // ignore ex;
                }
            }
        }
#endif

#if REPEAT_OF_OperationServiceInternal_GetActivePaymentTypes // a repeat: OperationServiceInternal.GetActivePaymentTypes is built in OperationServiceInternal.PreliminaryOrdersAndClients.cs
        private static IEnumerable<CashServerPayment.IPaymentType> GetActivePaymentTypes(string paymentSystemKey)
        {
            if (paymentSystemKey == null) throw new ArgumentNullException(nameof(paymentSystemKey));
            // The payment system name is compared with ordinal, case-sensitive equality. The
            // result is lazy, so IsEnabled is evaluated each time the sequence is enumerated.
            return Services
                .ServerEntities
                .GetAllNotDeleted<CashServerPayment.IExternalPaymentType>()
                .Where(pt => pt.PaymentSystem != null && pt.PaymentSystem.Name.Equals(paymentSystemKey))
                .Where(pt => Services.Payment.IsEnabled(pt));

        }
#endif

#if REPEAT_OF_OperationServiceInternal_GetSelectiveDiscountItemSettings // a repeat: OperationServiceInternal.GetSelectiveDiscountItemSettings is built in OperationServiceInternal.PreliminaryOrdersAndClients.cs
        private static ISelectiveDiscountItemSettings GetSelectiveDiscountItemSettings(CashServerOrders.IBaseOrderEntity order, IDiscountItem apiDiscountItem)
        {
            if (order == null) throw new ArgumentNullException(nameof(order));
            if (apiDiscountItem == null) throw new ArgumentNullException(nameof(apiDiscountItem));

            var apiDiscountType = apiDiscountItem.DiscountType;

            // SingleOrDefault throws if the order holds more than one discount item of the same
            // type. Having none throws ArgumentException with the order number and type.
            var serverDiscountItem = order.Discounts.Items.SingleOrDefault(i => i.Type.Id == apiDiscountType.Id);
            if (serverDiscountItem == null)
            {
                throw new ArgumentException($"Order №{order.Number} ({order.Id}) doesn't contain discount item of type “{apiDiscountType.Name}” ({apiDiscountType.Id})");
            }

            var simpleDiscountItem = serverDiscountItem as CashServerCardDiscounts.ISimpleDiscountItem;
            // Only a simple discount item with an explicit ApplicableEntryIds map is selective.
            // For any other discount, null means it applies to the whole order.
            if (simpleDiscountItem?.ApplicableEntryIds == null)
            {
                return null;
            }

            var projector = new Data.Projector();

            // Order items, modifiers and compound item components are each joined to the
            // applicable Ids separately, so an Id appears in whichever list matches its entry
            // type. The joins are lazy and run when the settings are enumerated.
            var applicableItems = order.Items
                .OfType<CashServerOrders.IProductOrderItem>()
                .Join(simpleDiscountItem.ApplicableEntryIds.Keys,
                    item => item.Id,
                    itemId => itemId,
                    (item, _) => projector.CreateFrom(item, order, projector.OrdersPrices[order],
                        projector.OrdersDiscounts[order], projector.OrdersTaxes[order]));

            var applicableModifiers = order.Items
                .WithIncludedChildren().OfType<CashServerOrders.IChoiceBindingEntry>()
                .Join(simpleDiscountItem.ApplicableEntryIds.Keys,
                    modifier => modifier.Id,
                    modifierId => modifierId,
                    (modifier, _) => projector.CreateFrom(modifier, order, projector.OrdersPrices[order],
                        projector.OrdersDiscounts[order], projector.OrdersTaxes[order]));

            var applicableComponents = order.Items
                .WithIncludedChildren()
                .OfType<CashServerOrders.ICompoundItemComponent>()
                .Join(simpleDiscountItem.ApplicableEntryIds.Keys,
                    component => component.Id,
                    id => id,
                    (component, _) => projector.CreateFrom(component, order, projector.OrdersPrices[order],
                        projector.OrdersDiscounts[order], projector.OrdersTaxes[order]));

            return new Api.V8.Data.Orders.SelectiveDiscountItemSettings(
                applicableItems,
                applicableModifiers,
                applicableComponents);
        }
#endif

#if REPEAT_OF_OperationServiceInternal_TryGetClientByPhone // a repeat: OperationServiceInternal.TryGetClientByPhone is built in OperationServiceInternal.PreliminaryOrdersAndClients.cs
        private static CashServerCustomerEntity TryGetClientByPhone(CashServerUsers.IUser user, string phone)
        {
            if (phone == null) throw new ArgumentNullException(nameof(phone));
            EditSessionWriter.CheckPermission(user, "search clients", Permission.CAN_ACCESS_GUEST);
            // A phone number that is empty or all whitespace returns null after the permission
            // check, without a search.
            if (phone.Trim() == string.Empty)
            {
                return null;
            }
            // If normalization fails for the current culture, the raw input is searched instead.
            // The search takes at most one customer, so SingleOrDefault never sees two.
            var normalizedPhone = Framework.Common.Phone.PhoneUtils.TryNormalize(phone, Localizer.Culture.Name) ?? phone;
            return Services.Search.SearchCustomersByPhone(normalizedPhone, 1).SingleOrDefault();
        }
#endif

#if REPEAT_OF_OperationServiceInternal_RegisterExternalOperation // a repeat: OperationServiceInternal.RegisterExternalOperation is built in OperationServiceInternal.PrintersAndPastOrders.cs
        private IDisposable RegisterExternalOperation(
            string serviceName,
            string operationName,
            Func<(byte[] serviceKey, string operationName, int moduleHandleId, Guid operationId), byte[]> operation)
        {
            // Disposing the returned object is how the caller ends the registration. The plugin's
            // module Id and name are attached to every registration.
            return ServiceProviderFactory.ExternalOperations.Register(this.plugin.ModuleId, serviceName, operationName, operation, this.plugin.Name);
        }
#endif
        #endregion
    }
}
