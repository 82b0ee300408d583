/*
 * Collects error messages for a delivery order DTO by running registered validators over the order
 * and the objects it references. Validators are registered per type through AddValidator and
 * picked for each visited object by the type it is visited as, including any registered base type
 * or interface. Validate walks a fixed set of references: the root first, then the address, the
 * users, the customer, the items with their modifiers and products, the discounts, the payments
 * and the problem. All steps share one context, one message buffer and one visited set, so each
 * non-null object is checked only once per run even when several paths reach it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Brarovo.Data;
using Wintellect.PowerCollections;

namespace IxteMex.Api.Delivery.Validation
{
    internal sealed class Validator
    {
        /// <summary>
        /// Keyed by the type a validator was registered for. The false argument makes the
        /// PowerCollections MultiDictionary keep a given validator only once per key. This is
        /// instance state, read by every Validate call on the same Validator.
        /// </summary>
        private readonly MultiDictionary<Type, IValidator<DeliveryOrderDtoValidationContext>> validators = new MultiDictionary<Type, IValidator<DeliveryOrderDtoValidationContext>>(false);

        /// <summary>
        /// Matches on the static type T, not on the runtime type of the object. A validator
        /// registered for T, a base class of T or an interface of T is included; one registered for
        /// a subclass of T is not. A validator registered under two matching keys is returned once
        /// for each key.
        /// </summary>
        private IEnumerable<IValidator<DeliveryOrderDtoValidationContext>> GetAvailableValidators<T>()
        {
            return from k in validators.Keys
                   where k.IsAssignableFrom(typeof(T))
                   from validator in validators[k]
                   select validator;
        }

        /// <summary>
        /// Registration uses the exact type as the key; matching against base types and interfaces
        /// happens later, in GetAvailableValidators.
        /// </summary>
        public void AddValidator<T>(IValidator<DeliveryOrderDtoValidationContext> validator)
        {
            if(validator == null)
                throw new ArgumentNullException("validator");
            validators[typeof(T)].Add(validator);
        }

        /// <summary>
        /// Runs every validator matching T on one object and appends each returned message as it
        /// is, with no separator between messages. HashSet.Add returns false for an object already
        /// present (by its own equality), so a second visit returns before any validator runs. The
        /// T used on the first visit therefore decides which validators ever see that object.
        /// </summary>
        private void ValidateImpl<T>(DeliveryOrderDtoValidationContext context, T objectToValidate, StringBuilder errorsBuilder, HashSet<object> visitedObjects)
        {
            // A null object is never recorded as visited, so every null reached in a run goes to
            // the validators of its static type.
            if(objectToValidate != null && !visitedObjects.Add(objectToValidate))
                return;
            // StringBuilder.Append with a null string appends nothing, so a validator that returns
            // null adds no text.
            GetAvailableValidators<T>().ForEach(validator => errorsBuilder.Append(validator.Validate(context, objectToValidate)));
        }

        /// <summary>
        /// Throws ArgumentNullException for either null argument. Otherwise returns null when no
        /// validator produced any text, and the concatenated messages when at least one did.
        /// Exceptions thrown by validators propagate to the caller.
        /// </summary>
        public string Validate(DeliveryOrderDto deliveryOrderDto, IOperationService operationService)
        {
            if(deliveryOrderDto == null)
                throw new ArgumentNullException("deliveryOrderDto");
            if(operationService == null)
                throw new ArgumentNullException("operationService");
            // A new proxy around the service is built on every call and reaches each validator
            // through the context, so anything it holds does not last beyond this run.
            var context = new DeliveryOrderDtoValidationContext(deliveryOrderDto, new CachingOperationServiceProxy(operationService));
            var errorsBuilder = new StringBuilder();
            var visitedObjects = new HashSet<object>();
            // The root goes first, so its own validators run before any child is visited, and the
            // root is already in the visited set during the rest of the walk.
            ValidateImpl(context, deliveryOrderDto, errorsBuilder, visitedObjects);

            // Children are read back from context.RootObject. The calls below decide which
            // references are validated at all; a reference that is not passed here is never
            // checked.
            ValidateDeliveryAddress(context, context.RootObject.Address, errorsBuilder, visitedObjects);
            ValidateCourier(context, context.RootObject.Courier, errorsBuilder, visitedObjects);
            ValidateMarketingSource(context, context.RootObject.MarketingSource, errorsBuilder, visitedObjects);
            ValidateOrderType(context, context.RootObject.OrderType, errorsBuilder, visitedObjects);
            ValidateDeliveryOperator(context, context.RootObject.DeliveryOperator, errorsBuilder, visitedObjects);
            ValidateCustomer(context, context.RootObject.Customer, errorsBuilder, visitedObjects);
            ValidateCancelCause(context, context.RootObject.DeliveryCancelCause, errorsBuilder, visitedObjects);
            // The item, discount and payment collections are enumerated without a null check, so
            // each must be non-null (an empty collection is fine); a null one ends the run with a
            // NullReferenceException.
            ValidateOrderItems(context, context.RootObject.DeliveryOrderItems, errorsBuilder, visitedObjects);
            ValidateDiscount(context, context.RootObject.Discounts, errorsBuilder, visitedObjects);
            ValidatePaymentItems(context, context.RootObject.PaymentItems, errorsBuilder, visitedObjects);
            ValidateProblem(context, context.RootObject.Problem, errorsBuilder, visitedObjects);

            return errorsBuilder.Length > 0 ? errorsBuilder.ToString() : null;
        }

        private void ValidateProblem(DeliveryOrderDtoValidationContext context, DeliveryProblemDto problem, StringBuilder errorsBuilder, HashSet<object> visitedObjects)
        {
            ValidateImpl(context, problem, errorsBuilder, visitedObjects);
        }

        private void ValidatePaymentItems(DeliveryOrderDtoValidationContext context, IEnumerable<DeliveryPaymentItemDto> paymentItems, StringBuilder errorsBuilder, HashSet<object> visitedObjects)
        {
            // Each payment item must be non-null, because its PaymentType is read right after the
            // item itself is checked.
            foreach(var paymentItem in paymentItems)
            {
                ValidateImpl(context, paymentItem, errorsBuilder, visitedObjects);
                ValidatePaymentType(context, paymentItem.PaymentType, errorsBuilder, visitedObjects);
            }
        }

        private void ValidatePaymentType(DeliveryOrderDtoValidationContext context, PaymentTypeDto paymentType, StringBuilder errorsBuilder, HashSet<object> visitedObjects)
        {
            ValidateImpl(context, paymentType, errorsBuilder, visitedObjects);
        }

        private void ValidateDiscount(DeliveryOrderDtoValidationContext context, IEnumerable<DeliveryDiscountDto> discounts, StringBuilder errorsBuilder, HashSet<object> visitedObjects)
        {
            foreach(var discount in discounts)
            {
                ValidateImpl(context, discount, errorsBuilder, visitedObjects);
                ValidateDiscountType(context, discount.DiscountCardType, errorsBuilder, visitedObjects);
            }
        }

        private void ValidateDiscountType(DeliveryOrderDtoValidationContext context, DiscountCardTypeDto discountCardType, StringBuilder errorsBuilder, HashSet<object> visitedObjects)
        {
            ValidateImpl(context, discountCardType, errorsBuilder, visitedObjects);
        }

        private void ValidateOrderItems(DeliveryOrderDtoValidationContext context, IEnumerable<DeliveryOrderItemDto> deliveryOrderItems, StringBuilder errorsBuilder, HashSet<object> visitedObjects)
        {
            // Each item and its Modifiers collection must be non-null. A ProductDto or UserDto
            // instance shared by several items, or by an item and a modifier, is validated only on
            // its first visit.
            foreach(var orderItem in deliveryOrderItems)
            {
                ValidateImpl(context, orderItem, errorsBuilder, visitedObjects);
                ValidateDeletionMethod(context, orderItem.DeletionMethod, errorsBuilder, visitedObjects);
                ValidateModifiers(context, orderItem.Modifiers, errorsBuilder, visitedObjects);
                ValidateProduct(context, orderItem.Product, errorsBuilder, visitedObjects);
                ValidateProductSize(context, orderItem.Size, errorsBuilder, visitedObjects);
                ValidateWaiter(context, orderItem.Waiter, errorsBuilder, visitedObjects);
            }
        }

        private void ValidateProduct(DeliveryOrderDtoValidationContext context, ProductDto product, StringBuilder errorsBuilder, HashSet<object> visitedObject)
        {
            ValidateImpl(context, product, errorsBuilder, visitedObject);
        }

        private void ValidateModifiers(DeliveryOrderDtoValidationContext context, IEnumerable<DeliveryOrderItemModifierDto> modifiers, StringBuilder errorsBuilder, HashSet<object> visitedObjects)
        {
            foreach(var modifier in modifiers)
            {
                ValidateImpl(context, modifier, errorsBuilder, visitedObjects);
                ValidateProduct(context, modifier.Product, errorsBuilder, visitedObjects);
                ValidateProductGroup(context, modifier.ModifierGroup, errorsBuilder, visitedObjects);
                ValidateProductSize(context, modifier.Size, errorsBuilder, visitedObjects);
                ValidateModifierItem(context, modifier, errorsBuilder, visitedObjects);
            }
        }

        private void ValidateModifierItem(DeliveryOrderDtoValidationContext context, DeliveryOrderItemModifierDto deliveryOrderItemModifierDto, StringBuilder errorsBuilder, HashSet<object> visitedObjects)
        {
            ValidateImpl(context, deliveryOrderItemModifierDto, errorsBuilder, visitedObjects);
        }

        private void ValidateProductGroup(DeliveryOrderDtoValidationContext context, ProductGroupDto modifierGroup, StringBuilder errorsBuilder, HashSet<object> visitedObjects)
        {
            ValidateImpl(context, modifierGroup, errorsBuilder, visitedObjects);
        }

        private void ValidateProductSize(DeliveryOrderDtoValidationContext context, ProductSizeDto productSize, StringBuilder errorsBuilder, HashSet<object> visitedObjects)
        {
            ValidateImpl(context, productSize, errorsBuilder, visitedObjects);
        }

        private void ValidateDeletionMethod(DeliveryOrderDtoValidationContext context, DeletionMethodDto deletionMethod, StringBuilder errorsBuilder, HashSet<object> visitedObjects)
        {
            ValidateImpl(context, deletionMethod, errorsBuilder, visitedObjects);
            // The guard keeps a null deletion method from being dereferenced. A null RemovalType
            // is still passed on and goes to the validators as a null.
            if(deletionMethod != null)
                ValidateRemovalType(context, deletionMethod.RemovalType, errorsBuilder, visitedObjects);
        }

        private void ValidateRemovalType(DeliveryOrderDtoValidationContext context, RemovalTypeDto removalType, StringBuilder errorsBuilder, HashSet<object> visitedObjects)
        {
            ValidateImpl(context, removalType, errorsBuilder, visitedObjects);
        }

        private void ValidateCancelCause(DeliveryOrderDtoValidationContext context, DeliveryCancelCauseDto deliveryCancelCause, StringBuilder errorsBuilder, HashSet<object> visitedObjects)
        {
            ValidateImpl(context, deliveryCancelCause, errorsBuilder, visitedObjects);
        }

        private void ValidateCustomer(DeliveryOrderDtoValidationContext context, CustomerDto customer, StringBuilder errorsBuilder, HashSet<object> visitedObjects)
        {
            ValidateImpl(context, customer, errorsBuilder, visitedObjects);
            // A null customer has already gone through its validators above; only the nested parts
            // need a non-null customer. Its Addresses, Emails and Phones collections must each be
            // non-null.
            if(customer != null)
            {
                foreach(var address in customer.Addresses)
                    ValidateCustomerAddress(context, address, errorsBuilder, visitedObjects);
                foreach(var email in customer.Emails)
                    ValidateEmail(context, email, errorsBuilder, visitedObjects);
                foreach(var phone in customer.Phones)
                    ValidatePhone(context, phone, errorsBuilder, visitedObjects);
                ValidateLinkedCounteragent(context, customer.LinkedCounteragent, errorsBuilder, visitedObjects);
                // A marketing source instance shared with the order was already visited from the
                // root and is skipped here. A discount card type shared with a discount is first
                // visited here instead, because discounts are walked after the customer.
                ValidateMarketingSource(context, customer.MarketingSource, errorsBuilder, visitedObjects);
                ValidateDiscountType(context, customer.DiscountCardType, errorsBuilder, visitedObjects);
            }
        }

        private void ValidatePhone(DeliveryOrderDtoValidationContext context, CustomerPhoneDto phone, StringBuilder errorsBuilder, HashSet<object> visitedObjects)
        {
            ValidateImpl(context, phone, errorsBuilder, visitedObjects);
        }

        private void ValidateEmail(DeliveryOrderDtoValidationContext context, CustomerEmailDto email, StringBuilder errorsBuilder, HashSet<object> visitedObjects)
        {
            ValidateImpl(context, email, errorsBuilder, visitedObjects);
        }

        private void ValidateCustomerAddress(DeliveryOrderDtoValidationContext context, AddressDto address, StringBuilder errorsBuilder, HashSet<object> visitedObjects)
        {
            // There is no null check here: each customer address must be non-null, because its
            // Street is read.
            ValidateImpl(context, address, errorsBuilder, visitedObjects);
            ValidateStreet(context, address.Street, errorsBuilder, visitedObjects);
        }

        private void ValidateCourier(DeliveryOrderDtoValidationContext context, UserDto courier, StringBuilder errorsBuilder, HashSet<object> visitedObjects)
        {
            ValidateImpl(context, courier, errorsBuilder, visitedObjects);
        }

        private void ValidateMarketingSource(DeliveryOrderDtoValidationContext context, MarketingSourceDto marketingSource, StringBuilder errorsBuilder, HashSet<object> visitedObjects)
        {
            ValidateImpl(context, marketingSource, errorsBuilder, visitedObjects);
        }

        private void ValidateOrderType(DeliveryOrderDtoValidationContext context, OrderTypeDto orderType, StringBuilder errorsBuilder, HashSet<object> visitedObjects)
        {
            ValidateImpl(context, orderType, errorsBuilder, visitedObjects);
        }

        private void ValidateDeliveryOperator(DeliveryOrderDtoValidationContext context, UserDto deliveryOperator, StringBuilder errorsBuilder, HashSet<object> visitedObjects)
        {
            ValidateImpl(context, deliveryOperator, errorsBuilder, visitedObjects);
        }

        private void ValidateWaiter(DeliveryOrderDtoValidationContext context, UserDto waiter, StringBuilder errorsBuilder, HashSet<object> visitedObjects)
        {
            ValidateImpl(context, waiter, errorsBuilder, visitedObjects);
        }

        private void ValidateDeliveryAddress(DeliveryOrderDtoValidationContext context, DeliveryAddressDto address, StringBuilder errorsBuilder, HashSet<object> visitedObjects)
        {
            ValidateImpl(context, address, errorsBuilder, visitedObjects);
            // The delivery address may be null; its street is visited only when the address
            // exists.
            if(address != null)
                ValidateStreet(context, address.Street, errorsBuilder, visitedObjects);
        }

        private void ValidateStreet(DeliveryOrderDtoValidationContext context, StreetDto street, StringBuilder errorsBuilder, HashSet<object> visitedObjects)
        {
            ValidateImpl(context, street, errorsBuilder, visitedObjects);
        }

        private void ValidateLinkedCounteragent(DeliveryOrderDtoValidationContext context, UserDto linkedCounteragent, StringBuilder errorsBuilder, HashSet<object> visitedObjects)
        {
            ValidateImpl(context, linkedCounteragent, errorsBuilder, visitedObjects);
        }
    }
}
