extern alias IxteMexApiV7;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Brarovo.CashServer.Services.Data.PreliminaryOrders;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Data;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.Phone;
using Brarovo.Framework.Data;
using Brarovo.Framework.Localization;
using IxteMex.Api.Common;
using IxteMexApiV7::IxteMex.Api.Data.DataTransferObjects;
using IxteMexApiV7::IxteMex.Api.Exceptions;
using IxteMex.Api.Extensions;
using IxteMexApiV7::IxteMex.Api.Extensions;
using IxteMex.Api.V7.Data;
using IxteMex.Api.V7.Editors;
using ProductType = IxteMexApiV7::IxteMex.Api.Data.Assortment.ProductType;

namespace IxteMex.Api.V7
{
    using IxteMexApiV7::IxteMex.Api;
    internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal
    {
        #region Utility methods

#if REPEAT_OF_OperationServiceInternal
        // a repeat: the built copy stands in OperationServiceInternal.PreliminaryOrdersAndDiscountCards.cs
        private Brarovo.CashServer.Services.Data.PreliminaryOrders.PreliminaryOrderProductItem ConvertPreliminaryOrderProductItem(PreliminaryOrderItemProduct productItem)
        {
            if (productItem == null)
                throw new ArgumentNullException("productItem");

            // Product amounts must lie in 0.001..999.999 inclusive with at most three decimals, so
            // zero and negative amounts are refused here.
            if (productItem.Amount < 0.001m)
                throw new ConstraintViolationException("Product item amount {0} is too small, it cannot be less than {1}.", productItem.Amount, 0.001m);

            if (productItem.Amount > 999.999m)
                throw new ConstraintViolationException("Product item amount {0} is to large, it cannot be greater than {1}.", productItem.Amount, 999.999m);

            // Amounts with more than three decimal places are rejected rather than rounded; for
            // example 1.2345 differs from its rounding 1.235 by -0.0005, so it throws, while 1.235
            // passes.
            if (productItem.Amount - decimal.Round(productItem.Amount, 3) != 0)
                throw new ConstraintViolationException("Product item amount {0} has more than 3 decimal places.", productItem.Amount);

            if (productItem.Dish.Type.NotIn(ProductType.DISH, ProductType.MODIFIER, ProductType.Set))
            {
                throw new ConstraintViolationException("Unsupported product type '{0}' of product item's dish. Only '{1}', '{2}' and '{3}' product types allowed.",
                    productItem.Dish.Type, ProductType.DISH, ProductType.MODIFIER, ProductType.Set);
            }

            var dish = GetProductSource(productItem.Dish);
            var productSize = productItem.ProductSize != null ? GetProductSizeSource(productItem.ProductSize) : null;

            // A dish with a scale requires a size, and a dish without a scale must not get one;
            // both mismatches throw before any size-specific check runs.
            if (dish.Scale != null && productSize == null)
                throw new ConstraintViolationException("Product “{0}” ({1}) has scale, so the product size must be specified.", dish.Name, dish.Id);
            if (dish.Scale == null && productSize != null)
                throw new ConstraintViolationException("Product “{0}” ({1}) hasn't scale, so specifying the product size is meaningless.", dish.Name, dish.Id);

            if (productSize != null)
            {
                // The size must belong to the same scale as the dish and must not be one of the
                // dish's disabled sizes.
                if (productSize.Scale != dish.Scale)
                    throw new ConstraintViolationException(
                        "Size “{0}” ({1} of the product “{2}” ({3}) doesn't correspond to it's scale.",
                        productSize.Name, productSize.Id, dish.Name, dish.Id);
                if (dish.DisabledSizes.Contains(productSize))
                    throw new ConstraintViolationException(
                        "Size “{0}” ({1} is disabled for the product “{2}” ({3}).",
                        productSize.Name, productSize.Id, dish.Name, dish.Id);
            }

            // A null modifiers collection is an error, while an empty one yields a product item
            // with no modifiers.
            if (productItem.Modifiers == null) throw new ArgumentException("Product item modifiers collection cannot be null.", "productItem");
            var modifiers = new PreliminaryOrderModifierItem[productItem.Modifiers.Count];
            // Child and simple modifiers are checked for duplicate dishes separately, so the same
            // dish may appear once as a child modifier and once as a simple modifier, but not
            // twice in either group.
            HashSet<Brarovo.CashServer.Services.Data.IProduct> uniqueModifiers = new HashSet<Brarovo.CashServer.Services.Data.IProduct>();
            HashSet<Brarovo.CashServer.Services.Data.IProduct> uniqueChildModifiers = new HashSet<Brarovo.CashServer.Services.Data.IProduct>();
            for (var i = 0; i < productItem.Modifiers.Count; i++)
            {
                // Each modifier is fully validated and converted before its duplicate check, so a
                // bad amount or type throws before a duplicate is reported.
                var modifierItem = ConvertPreliminaryOrderModifierItem(productItem.Modifiers[i]);
                if (modifierItem.IsChildModifier)
                { 
                    if (!uniqueChildModifiers.Add(modifierItem.Dish))
                        throw new ConstraintViolationException("Product item modifiers collection contains more than one child modifier items with same dish.");
                }
                else
                {
                    if (!uniqueModifiers.Add(modifierItem.Dish))
                        throw new ConstraintViolationException("Product item modifiers collection contains more than one simple modifier items with same dish.");
                }
                modifiers[i] = modifierItem;
            }

            return new Brarovo.CashServer.Services.Data.PreliminaryOrders.PreliminaryOrderProductItem(dish, productItem.Amount, productSize, modifiers);
        }

        private Brarovo.CashServer.Services.Data.PreliminaryOrders.PreliminaryOrderModifierItem ConvertPreliminaryOrderModifierItem(PreliminaryOrderItemModifier modifierItem)
        {
            if (modifierItem == null)
                throw new ArgumentNullException("modifierItem");

            // Modifier amounts are whole counts limited to 1..99 inclusive, unlike product
            // amounts.
            if (modifierItem.Amount < 1)
                throw new ConstraintViolationException("Modifier item amount {0} is too small, it must be greater than zero.", modifierItem.Amount);

            if (modifierItem.Amount > 99)
                throw new ConstraintViolationException("Modifier item amount {0} is too large, it cannot be greater than {1}.", modifierItem.Amount, 99);

            // Child modifiers accept only the Modifier product type, while simple modifiers also
            // accept Dish and Set.
            if (modifierItem.IsChildModifier)
            {
                if (modifierItem.Dish.Type != ProductType.MODIFIER)
                {
                    throw new ConstraintViolationException("Unsupported product type '{0}' of child modifier item's dish. Only '{1}' product type allowed.",
                        modifierItem.Dish.Type, ProductType.MODIFIER);
                }
            }
            else
            {
                if (modifierItem.Dish.Type.NotIn(ProductType.DISH, ProductType.MODIFIER, ProductType.Set))
                {
                    throw new ConstraintViolationException("Unsupported product type '{0}' of simple modifier item's dish. Only '{1}', '{2}' and '{3}' product types allowed.",
                        modifierItem.Dish.Type, ProductType.DISH, ProductType.MODIFIER, ProductType.Set);
                }
            }

            var dish = GetProductSource(modifierItem.Dish);

            return new Brarovo.CashServer.Services.Data.PreliminaryOrders.PreliminaryOrderModifierItem(dish, modifierItem.Amount, modifierItem.IsChildModifier);
        }
#endif

        #endregion

#if REPEAT_OF_OperationServiceInternal
        // a repeat: the built copy stands in OperationServiceInternal.PreliminaryOrdersAndDiscountCards.cs
        private static void EnablePreliminaryOrdersScreen()
        {
            Services.PreliminaryOrders.EnablePreliminaryOrdersScreen();
        }

        private static Brarovo.CashServer.Services.Data.IDiscountCard SearchDiscountCardByNumber(string cardNumber)
        {
            return Services.Discounts.GetCardInfo(cardNumber) as Brarovo.CashServer.Services.Data.IDiscountCard;
        }
        
        private static Brarovo.CashServer.Services.Data.IDiscountCard CreateDiscountCard(
            string cardNumber,
            string ownerName,
            Brarovo.CashServer.Services.Data.IClientPriceCategory priceCategory,
            Brarovo.CashServer.Services.Data.IBaseDiscountType cardDiscountType)
        {
            if (cardNumber == null) throw new ArgumentNullException("cardNumber");
            if (ownerName == null) throw new ArgumentNullException("ownerName");
            // A card carries exactly one of a discount type or a price category; passing both or
            // neither throws.
            if (priceCategory != null && cardDiscountType != null) throw new InvalidOperationException("Discount card can have either a discount type or price category.");
            if (priceCategory == null && cardDiscountType == null) throw new InvalidOperationException("Discount card must have either a discount type or price category.");

            // The number is checked for length (up to 60) and format before the existence lookup.
            EditSessionWriter.PrecheckStringPropertyConstraints(cardNumber, "cardNumber", true, 60);
            EditSessionWriter.CheckCardNumber(cardNumber);

            // Card numbers must be unique, so an existing card with this number makes creation
            // fail and reports its id.
            var existCard = Services.Discounts.GetCardInfo(cardNumber) as Brarovo.CashServer.Services.Data.IDiscountCard;
            if (existCard != null)
                throw new InvalidOperationException(String.Format("Discount card with number {0} already exists: {1}", cardNumber, existCard.Id));
            
            var card = Services.DataFactory.CreateDiscountCard(cardNumber, ownerName, priceCategory, cardDiscountType as Brarovo.CashServer.Services.Data.ICardDiscountType);
            // The new card is queued for the server as a full by-value entity with a fresh task
            // id.
            SendDiscountCardToServer(card);
            return card;
        }
        
        private static Brarovo.CashServer.Services.Data.IDiscountCard UpdateDiscountCard(
            Guid id,
            string ownerName,
            Brarovo.CashServer.Services.Data.IClientPriceCategory priceCategory,
            Brarovo.CashServer.Services.Data.IBaseDiscountType cardDiscountType)
        {
            if (ownerName == null) throw new ArgumentNullException("ownerName");
            if (priceCategory != null && cardDiscountType != null) throw new InvalidOperationException("Discount card can have either a discount type or price category.");
            if (priceCategory == null && cardDiscountType == null) throw new InvalidOperationException("Discount card must have either a discount type or price category.");

            var card = Services.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IDiscountCard>(id);
            if (card == null)
                throw new ArgumentException(String.Format("Discount card with id {0} doesn't exist.", id), "id");
            
            // The card is changed in place and then re-queued, so the server receives the whole
            // updated card.
            card.Update(ownerName, cardDiscountType as Brarovo.CashServer.Services.Data.ICardDiscountType, priceCategory);   
            SendDiscountCardToServer(card);
            return card;
        }

        private static void SendDiscountCardToServer(Brarovo.CashServer.Services.Data.IDiscountCard discountCard)
        {
            Services.CashServer.UpdateTasksQueueManager.AddEntityToUpdateQueue(
                new ByValueSaveOrUpdateEntity(Guid.NewGuid(), ObjectType.DiscountCard, discountCard.Id, new ByValue<PersistedEntity>((PersistedEntity)discountCard.ConvertTo())));
        }

        private static void AssignPriceCategory(Brarovo.CashServer.Services.EntityBuilders.Orders.IBaseOrderBuilder orderBuilder, Brarovo.CashServer.Services.Data.IClientPriceCategory priceCategory, Brarovo.CashServer.Services.Data.IDiscountCardInfo discountCard, Brarovo.CashServer.Services.Data.CardParsers.AuthCard authCard, Guid clientId)
        {
            if (orderBuilder == null) throw new ArgumentNullException("orderBuilder");

            var appliedCategory = priceCategory != null
                ? Services.DataFactory.GetAppliedPriceCategory(priceCategory, discountCard, authCard, clientId)
                : null;
            
            Services.Orders.AssignPriceCategory(orderBuilder, appliedCategory);
        }
#endif

        /// <summary>
        /// The order lock is held for the whole edit, from the checks through saving with the
        /// locked objects.
        /// </summary>
#if REPEAT_OF_OperationServiceInternal
        // a repeat: the built copy stands in OperationServiceInternal.PreliminaryOrdersAndDiscountCards.cs
        private bool AddClientToOrder(Brarovo.CashServer.Services.Data.IUser user, Brarovo.CashServer.Services.Data.Orders.IBaseOrderEntity order, Brarovo.CashServer.Services.Data.ICustomer client)
        {
            using (
                var lockHolder = GetLockSilent(order))
            {
                CheckLock(lockHolder);

                // Deleted or blacklisted guests are refused before any discount or price category
                // is applied.
                if (client.IsDeleted)
                    throw new EntityUsingException(client.Id, "Client is deleted.");

                if (client.InBlackList)
                {
                    throw new EntityUsingException(client.Id, "Client in blacklist.");
                }

                var authData = Services.DataFactory.CreateAuthData(user);
                var discountCard = string.IsNullOrWhiteSpace(client.CardNumber)
                    ? null
                    : Services.Discounts.GetCardInfo(client.CardNumber) as Brarovo.CashServer.Services.Data.IDiscountCard;
                var builder = order.CreateBuilder();
                EditSessionWriter.CheckBillCancelledWithoutConfirmation(order, user);
                // The card's discount or price category is applied only when the card is found and
                // the BraratroCard51 service is disabled; otherwise the guest is bound without
                // them.
                if (discountCard != null && !Services.BraratroCard51.IsEnabled)
                {
                    if (discountCard.Type != null)
                    {
                        EditSessionWriter.CheckAddDiscountPermission(user);

                        if (discountCard.Type == null)
                            throw new EntityUsingException(discountCard.Id, "discountCard.Type is null.");
                        // Only card discount types that may be applied by card number are accepted
                        // here.
                        if (!discountCard.Type.IsCard || !discountCard.Type.CanApplyByCardNumber)
                            throw new EntityUsingException(discountCard.Id, "discountCard.Type (Id = {0}, Name = {1}) cannot be applied by card number", discountCard.Type.Id, discountCard.Type.Name);

                        EditSessionWriter.CheckDiscountIsActiveAndApplicable(discountCard.Type, order);
                        EditSessionWriter.AddDiscountItem(builder, discountCard.CreateDiscountItem(Brarovo.CashServer.Services.Data.Discounts.DiscountSource.User, authData, client.Id));
                    }
                    else if (discountCard.PriceCategory != null)
                    {
                        EditSessionWriter.CheckAssignPriceCategoryByCardPermission(user);

                        // Assigning the same price category that is already on the order throws
                        // instead of being ignored.
                        if (builder.AppliedPriceCategory != null && discountCard.PriceCategory == builder.AppliedPriceCategory.PriceCategory)
                            throw new EntityUsingException(discountCard.PriceCategory.Id, "Price category already assigned the order.");

                        AssignPriceCategory(builder, discountCard.PriceCategory, discountCard, null, client.Id);
                    }
                }
                // This runs before binding the guest, whether or not a discount was added above.
                EditSessionWriter.DeleteCustomersWithDiscountsIfRequired(builder, authData);
                // The binding call is waited on synchronously while the lock is held.
                var customerHadAdded = Services.CustomerToOrderBinding.AddCustomerToOrder(builder, client).Result;
                // For a bill cancelled without confirmation, confirmed sums are recalculated so
                // they reflect the changed guest and discounts.
                if (order.BillCancelledWithoutConfirmation)
                {
                    Services.Orders.RecalculateConfirmedResultSums(builder);
                }
                builder.ToBaseOrder().Save(lockHolder.LockedObjects);

                return customerHadAdded;
            }
        }

        private bool RemoveOrderClient(Brarovo.CashServer.Services.Data.IUser user, Brarovo.CashServer.Services.Data.Orders.IBaseOrderEntity order,
            Brarovo.CashServer.Services.Data.ICustomer customer)
        {
            using (
                var lockHolder = GetLockSilent(order))
            {
                CheckLock(lockHolder);
                EditSessionWriter.CheckBillCancelledWithoutConfirmation(order, user);
                var builder = order.CreateBuilder();
                // When the guest is not bound to the order, nothing is saved and false is
                // returned.
                if (!Services.CustomerToOrderBinding.RemoveCustomerFromOrder(builder, customer).Result)
                    return false;

                // Only the first card discount matching the guest's card number is removed.
                var discount = builder.Discounts.Items.OfType<Brarovo.CashServer.Services.Data.Discounts.ICardDiscountItem>()
                    .FirstOrDefault(i => i.CardNumber == customer.CardNumber);
                if (discount != null)
                {
                    Services.Discounts.RemoveOrderDiscountItem(builder, discount, user);
                }

                // The price category is cleared only when it was applied by a discount card for
                // this same guest.
                if (builder.AppliedPriceCategory is Brarovo.CashServer.Services.Data.IPriceCategoryByDiscountCard appliedPriceCategory &&
                    appliedPriceCategory.CustomerId == customer.Id)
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

        private void AddBraratroCardReferrerToOrder(Brarovo.CashServer.Services.Data.Orders.IBaseOrderEntity order, Guid referrerId)
        {
            // Setting the referrer is skipped without authorization data, and any failure is
            // swallowed, so the order flow never fails here.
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
            if (paymentSystemKey == null) throw new ArgumentNullException("paymentSystemKey");
            // Payment system names are compared with ordinal, case-sensitive equality; types
            // without a payment system are skipped.
            return Services.ServerEntities.GetAllNotDeleted<Brarovo.CashServer.Services.Data.IExternalPaymentType>()
                .Where(pt => pt.PaymentSystem != null && pt.PaymentSystem.Name.Equals(paymentSystemKey))
                .Where(pt => Services.Payment.IsEnabled(pt));
        }
#endif

        private static IxteMexApiV7::IxteMex.Api.Data.Orders.ISelectiveDiscountItemSettings GetSelectiveDiscountItemSettings(
            Brarovo.CashServer.Services.Data.Orders.IBaseOrderEntity order,
            IxteMexApiV7::IxteMex.Api.Data.Orders.IDiscountItem apiDiscountItem)
        {
            if (order == null)
                throw new ArgumentNullException("order");
            if (apiDiscountItem == null)
                throw new ArgumentNullException("apiDiscountItem");

            var apiDiscountType = apiDiscountItem.DiscountType;
            // At most one discount item per discount type is expected; a second one makes
            // SingleOrDefault throw.
            var discountItem = order.Discounts.Items.SingleOrDefault(i => i.Type.Id == apiDiscountType.Id);
            if (discountItem == null)
                throw new ArgumentException(string.Format(
                    "Order №{0} ({1}) doesn't contain discount item of type “{2}” ({3})",
                    order.Number, order.Id, apiDiscountType.Name, apiDiscountType.Id));

            var simpleItem = discountItem as Brarovo.CashServer.Services.Data.Discounts.ISimpleDiscountItem;
            // Null means the discount is not selective: it is not a simple item or has no
            // applicable-entry list.
            if (simpleItem?.ApplicableEntryIds == null) return null;

            var projector = new Projector();

            // Order items, nested modifiers and set components are matched against the applicable
            // entry ids separately and returned as three groups.
            var positions =
                from item in order.Items.OfType<Brarovo.CashServer.Services.Data.Orders.IProductOrderItem>()
                join itemId in simpleItem.ApplicableEntryIds.Keys on item.Id equals itemId
                select projector.CreateFrom(item, order, projector.OrdersPrices[order], projector.OrdersDiscounts[order], projector.OrdersTaxes[order]);

            var modifierPositions =
                from modifier in order.Items.WithIncludedChildren().OfType<Brarovo.CashServer.Services.Data.Orders.IChoiceBindingEntry>()
                join modifierId in simpleItem.ApplicableEntryIds.Keys on modifier.Id equals modifierId
                select projector.CreateFrom(modifier, order, projector.OrdersPrices[order], projector.OrdersDiscounts[order], projector.OrdersTaxes[order]);

            var compoundItemComponentPositions =
                from component in order.Items.WithIncludedChildren().OfType<Brarovo.CashServer.Services.Data.Orders.ICompoundItemComponent>()
                join id in simpleItem.ApplicableEntryIds.Keys on component.Id equals id
                select projector.CreateFrom(component, order, projector.OrdersPrices[order], projector.OrdersDiscounts[order], projector.OrdersTaxes[order]);

            return new Data.Orders.SelectiveDiscountItemSettings(positions, modifierPositions, compoundItemComponentPositions);
        }

        private static Brarovo.CashServer.Services.Data.ICustomerEntity TryGetClientByPhone(Brarovo.CashServer.Services.Data.IUser user,
            string phone)
        {
            if (phone == null) throw new ArgumentNullException("phone");

            EditSessionWriter.CheckPermission(user, "search clients", Permission.CAN_ACCESS_GUEST);

            // A blank or whitespace-only phone finds no guest, but only after the permission check
            // has passed.
            if (phone.Trim() == string.Empty)
                return null;

            // When the phone cannot be normalized for the current culture, the raw input is
            // searched instead.
            var normalizedPhone = PhoneUtils.TryNormalize(phone, Localizer.Culture.Name) ?? phone;

            // The search is limited to one result, so at most one guest is returned.
            return Services.Search.SearchCustomersByPhone(normalizedPhone, 1).SingleOrDefault();
        }

#if REPEAT_OF_OperationServiceInternal
        // a repeat: the built copy stands in OperationServiceInternal.ExternalOperationsAndEditing.cs
        private IDisposable RegisterExternalOperation(string serviceName, string operationName,
            Func<(byte[] request, string pluginUniqueName, int pluginModuleId, Guid terminalDeviceId), byte[]> operation)
        {
            return ServiceProviderFactory.ExternalOperations.Register(plugin.ModuleId, serviceName, operationName, operation,
                plugin.Name);
        }
#endif

        private byte[] CallExternalOperation(int pluginModuleId, string serviceName, string operationName, byte[] request,
            Brarovo.CashServer.Services.Data.ITerminal terminal)
        {
            return ServiceProviderFactory.ExternalOperations.Call(
                pluginModuleId,
                serviceName,
                operationName,
                terminal,
                request,
                plugin.Name,
                plugin.ModuleId,
                Services.LocalDevices.LocalTerminal.Id,
                (moduleId, uniqueName) => new InvalidOperationException(
                    $"Модуль {moduleId} “{uniqueName}” не предоставляет сервис"));
        }

        private IReadOnlyList<(int pluginModuleId, string serviceName, string operationName)> GetExternalOperations()
        {
            return ServiceProviderFactory.ExternalOperations.GetOperationNames();
        }
        
        public IxteMexApiV7::IxteMex.Api.Editors.IEditSession CreateEditSession()
        {
            // Each session gets a unique number even across threads, because the shared counter is
            // incremented atomically.
            return new EditSession(Interlocked.Increment(ref editSessionCounter));
        }
    }
}
