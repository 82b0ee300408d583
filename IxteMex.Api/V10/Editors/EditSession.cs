/*
 * Collects requested edits of orders, deliveries, clients, streets and reserves as an ordered list
 * of action objects, and applies none of them itself. Each public editing member checks that the
 * session is not disposed, fills one action object from its arguments and appends it. Members that
 * create an entity go through Record, which also returns a stub holding the session number and the
 * action's position in the list. Later calls pass such a stub back to name an entity that does not
 * exist yet, so the list order links a creating action to the actions that use its result. Code in
 * the same assembly reads the list through Actions, and each action carries the IEditActionBase
 * steps that turn it into real changes; after Dispose nothing is recorded and reading Actions or
 * HasChanges throws.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

using IxteMex.Api.Data.Assortment;
using IxteMex.Api.Data.Brd;
using IxteMex.Api.Data.Common;
using IxteMex.Api.Data.Orders;
using IxteMex.Api.Data.Payments;
using IxteMex.Api.Data.Organization;
using IxteMex.Api.Data.Organization.Sections;
using IxteMex.Api.Data.Security;
using IxteMex.Api.Editors;
using IxteMex.Api.Editors.Stubs;
using IxteMex.Api.V10.Editors.Actions;

using IOrderType = IxteMex.Api.Data.Organization.IOrderType;

namespace IxteMex.Api.V10.Editors
{
    /// <summary>
    /// Edit session.
    /// </summary>
    [DataContract, Serializable]
    public sealed partial class EditSession : IEditSession, IDisposable
    {
        /// <summary>
        /// The recorded actions in call order; the session's number goes into every stub it hands
        /// out; once disposed, it records and shows nothing.
        /// </summary>
        private readonly List<IEditActionBase> editActions;
        /// <summary>
        /// Set once in the constructor and never changed, so every stub from one session carries
        /// the same value. For example, every stub from new EditSession(7) has SessionNumber 7.
        /// </summary>
        private readonly int number;
        /// <summary>
        /// Starts false and only Dispose sets it. Nothing resets it, so a disposed session stays
        /// unusable for good.
        /// </summary>
        private bool disposed;

        /// <summary>
        /// Indicates whether the current edit session has any changes.
        /// </summary>
        public bool HasChanges => Actions.Any();

        /// <inheritdoc />
        public void SetJournalEventAttribute(String attributeName, String value, INewJournalEventStub journalEvent)
        {
            // Every recording member starts with this check, before it builds its action. A
            // disposed session therefore throws ObjectDisposedException with the list left at its
            // old length, and no action object is created.
            if (disposed) throw new ObjectDisposedException("Edit session");
            // The journal event argument is a new-entity stub, so it normally refers to an action
            // recorded earlier in this session. This method does not check that link; per
            // IEditActionBase, stubs are checked later against the session and the actions before
            // the one that names them.
            var a = new SetJournalEventAttribute
            {
                AttributeName = attributeName,
                Value = value,
                JournalEvent = journalEvent
            };

            // No stub is returned, but the action still takes the next index. Any action recorded
            // after it therefore gets an ActionNumber one higher than it would without this call.
            editActions.Add(a);
        }

        /// <inheritdoc />
        public void AttachToJournalEvent(IOrderStub order, INewJournalEventStub journalEvent)
        {
            // The order comes first and the event second here, the reverse of
            // SetJournalEventAttribute. Neither reference is checked for null at recording time.
            if (disposed) throw new ObjectDisposedException("Edit session");
            var a = new AttachOrderToJournalEvent
            {
                Order = order,
                JournalEvent = journalEvent
            };

            // The list keeps calls in exactly the order they are made. Attaching to an event
            // created in this session only makes sense once the creating call has already been
            // recorded.
            editActions.Add(a);
        }

        /// <summary>
        /// Ctor.
        /// </summary>
        public EditSession(int number)
        {
            // The list starts empty, so HasChanges is false until the first recording call.
            editActions = new List<IEditActionBase>();
            // The number is stored as given with no range check, so zero or a negative value goes
            // into every stub unchanged.
            this.number = number;
        }

        /// <summary>
        /// Frees an edit session.
        /// </summary>
        public void Dispose()
        {
            // Only the flag changes. The recorded actions stay in the list but can no longer be
            // reached through Actions. A second call has no further effect.
            disposed = true;
        }

        /// <summary>
        /// Number of the current edit session.
        /// </summary>
        public int Number => number;

        /// <summary>
        /// Readable only inside the assembly. It hands out the same list object typed as read-only,
        /// so a reader holding it sees actions appended afterwards.
        /// </summary>
        internal IReadOnlyList<IEditActionBase> Actions
        {
            get
            {
                // Once disposed this throws, and HasChanges reads through this property, so
                // HasChanges also throws after Dispose instead of returning false.
                if (disposed) throw new ObjectDisposedException("Edit session");
                return editActions;
            }
        }

        /// <inheritdoc />
        public void AddDeliveryAutoAddition(IDeliveryOrderStub order)
        {
            // Takes only the delivery order and sets no other field. Repeated calls append
            // separate, identical actions; this class merges nothing.
            if (disposed) throw new ObjectDisposedException("Edit session");
            var a = new AddDeliveryAutoAddition
            {
                Order = order
            };

            editActions.Add(a);
        }

        /// <inheritdoc />
        public void ChangeDeliveryLastVerifiedRestrictionsHash(string lastVerifiedDeliveryRestrictionsHash, IDeliveryOrderStub order)
        {
            // The hash string is stored exactly as passed. Nothing here computes or compares
            // hashes, and a null or empty string is not rejected.
            if (disposed) throw new ObjectDisposedException("Edit session");
            var a = new ChangeDeliveryLastVerifiedRestrictionsHash
            {
                LastVerifiedDeliveryRestrictionsHash = lastVerifiedDeliveryRestrictionsHash,
                Order = order
            };

            editActions.Add(a);
        }

        /// <inheritdoc />
        public void ChangeDeliveryExpectedDuration(TimeSpan? expectedDeliveryDuration, IDeliveryOrderStub order)
        {
            // The duration is nullable, so a null value is accepted and passed on. How null is
            // treated is left to the action when it is applied.
            if (disposed) throw new ObjectDisposedException("Edit session");
            var a = new ChangeDeliveryExpectedDuration
            {
                ExpectedDeliveryDuration = expectedDeliveryDuration,
                Order = order
            };

            editActions.Add(a);
        }

        /// <inheritdoc />
        public void ChangeDeliveryZone(string zone, IDeliveryOrderStub order)
        {
            // The zone is a plain string. It is not looked up against any known zones when
            // recorded.
            if (disposed) throw new ObjectDisposedException("Edit session");
            var a = new ChangeDeliveryZone
            {
                Zone = zone,
                Order = order
            };

            editActions.Add(a);
        }

        /// <inheritdoc />
        public void ChangeDeliveryFixedRestrictions(bool fixedRestrictions, IDeliveryOrderStub order)
        {
            // The flag value itself is recorded, so a call with false is a real change request,
            // not something to skip.
            if (disposed) throw new ObjectDisposedException("Edit session");
            var a = new ChangeDeliveryFixedRestrictions
            {
                FixedRestrictions = fixedRestrictions,
                Order = order
            };

            editActions.Add(a);
        }

        /// <inheritdoc />
        public void ConvertToTableServiceOrder(IOrderStub order)
        {
            // Accepts any order stub, including one created earlier in this session. The order's
            // current kind is not checked here.
            if (disposed) throw new ObjectDisposedException("Edit session");
            var a = new ConvertToTableServiceOrder
            {
                Order = order
            };

            editActions.Add(a);
        }

        /// <inheritdoc />
        public void SetOrderType(IOrderType type, IOrderStub order)
        {
            // IOrderType is the organization-level type chosen by the using alias at the top of
            // the file, not another type with the same name.
            if (disposed) throw new ObjectDisposedException("Edit session");
            var a = new SetOrderType
            {
                Type = type,
                Order = order
            };

            editActions.Add(a);
        }

        /// <inheritdoc />
        public void ChangeOrderPricingTime(DateTime? pricingTime, IOrderStub order)
        {
            // The pricing time is nullable, so setting a time and clearing it (null) go through
            // the same action class.
            if (disposed) throw new ObjectDisposedException("Edit session");
            var a = new ChangeOrderPricingTime
            {
                PricingTime = pricingTime,
                Order = order
            };

            editActions.Add(a);
        }

        /// <inheritdoc />
        public void ChangeOrderBraratroCard5Coupons(List<String> braratroCard5Coupons, IOrderStub order)
        {
            // The caller's list is assigned directly. Unlike AddOrderCombo, this method makes no
            // copy of it, and an empty or null list is not rejected here.
            if (disposed) throw new ObjectDisposedException("Edit session");
            var a = new ChangeOrderBraratroCard5Coupons
            {
                BraratroCard5Coupons = braratroCard5Coupons,
                Order = order
            };

            editActions.Add(a);
        }

        /// <inheritdoc />
        public void ChangeEstimatedOrderGuestsCount(Int32 estimatedGuestsCount, IOrderStub order)
        {
            // Any Int32 is recorded, including zero and negative counts. Range checks, if there
            // are any, belong to the action's own argument checks.
            if (disposed) throw new ObjectDisposedException("Edit session");
            var a = new ChangeEstimatedOrderGuestsCount
            {
                EstimatedGuestsCount = estimatedGuestsCount,
                Order = order
            };

            editActions.Add(a);
        }

        /// <inheritdoc />
        public void AddOrderExternalData(String key, ExternalDataItem externalDataItem, IOrderStub order)
        {
            // Key and item are recorded together in one action. Adding the same key twice appends
            // two separate actions in call order.
            if (disposed) throw new ObjectDisposedException("Edit session");
            var a = new AddOrderExternalData
            {
                Key = key,
                ExternalDataItem = externalDataItem,
                Order = order
            };

            editActions.Add(a);
        }

        /// <inheritdoc />
        public void DeleteOrderExternalData(String key, IOrderStub order)
        {
            // A delete is recorded even when no earlier call in this session added that key.
            // Whether the key exists is not checked here.
            if (disposed) throw new ObjectDisposedException("Edit session");
            var a = new DeleteOrderExternalData
            {
                Key = key,
                Order = order
            };

            editActions.Add(a);
        }

        /// <inheritdoc />
        public void ChangeOrderCookingItemAmount(Decimal amount, IOrderCookingItemStub cookingItem, IOrderStub order)
        {
            // The decimal amount is neither rounded nor range-checked. For example, 0.5 is stored
            // as 0.5 and 0 is stored as 0.
            if (disposed) throw new ObjectDisposedException("Edit session");
            var a = new ChangeOrderCookingItemAmount
            {
                Amount = amount,
                CookingItem = cookingItem,
                Order = order
            };

            editActions.Add(a);
        }

        /// <inheritdoc />
        public void ChangeOrderCookingItemCourse(OrderItemCourse course, IOrderCookingItem cookingItem, IOrderStub order)
        {
            // The item is typed IOrderCookingItem, not the IOrderCookingItemStub that the amount
            // change above takes, so the caller must pass an object of that interface.
            if (disposed) throw new ObjectDisposedException("Edit session");
            var a = new ChangeOrderCookingItemCourse
            {
                Course = course,
                CookingItem = cookingItem,
                Order = order
            };

            editActions.Add(a);
        }

        /// <inheritdoc />
        public void ChangeOrderCookingItemSize(IProductSize size, IOrderCookingItem cookingItem, IOrderStub order)
        {
            // Same item type as the course change. A null size is not rejected at recording time.
            if (disposed) throw new ObjectDisposedException("Edit session");
            var a = new ChangeOrderCookingItemSize
            {
                Size = size,
                CookingItem = cookingItem,
                Order = order
            };

            editActions.Add(a);
        }

        /// <inheritdoc />
        public void MoveOrderItemToAnotherGuest(IOrderRootItemStub product, IOrderGuestItemStub destinationGuest, IOrderStub order)
        {
            // Moves one root item. The list variant below records a single action for all of its
            // items instead of one action per item.
            if (disposed) throw new ObjectDisposedException("Edit session");
            var a = new MoveOrderItemToAnotherGuest
            {
                Product = product,
                DestinationGuest = destinationGuest,
                Order = order
            };

            editActions.Add(a);
        }

        /// <inheritdoc />
        public void MoveOrderItemsToAnotherGuest(IReadOnlyList<IOrderRootItemStub> products, IOrderGuestItemStub destinationGuest, IOrderStub order)
        {
            // One action holds the whole list, so the move takes one index no matter how long the
            // list is, and an empty list is still recorded.
            if (disposed) throw new ObjectDisposedException("Edit session");
            var a = new MoveOrderItemsToAnotherGuest
            {
                Products = products,
                DestinationGuest = destinationGuest,
                Order = order
            };

            editActions.Add(a);
        }

        /// <inheritdoc />
        public void ChangeOrderModifierItemAmount(Int32 amount, IOrderStub order, IOrderProductItemStub orderItem, IOrderModifierItemStub modifier, Int32? payableAmount=null)
        {
            // Three overloads share this name, and the compiler picks one by the static type of
            // the orderItem argument. An IOrderProductItemStub records
            // ChangeOrderModifierItemAmount, an IOrderCompoundItemStub records
            // ChangeCompoundCommonModifierAmount, and an IOrderCompoundItemComponentStub records
            // ChangeCompoundComponentModifierAmount. A bare null for that argument fits all three
            // and does not compile.
            if (disposed) throw new ObjectDisposedException("Edit session");
            // If payableAmount is omitted it defaults to null. A call such as (3, order, item,
            // modifier) therefore records Amount 3 and PayableAmount null, not 3.
            var a = new ChangeOrderModifierItemAmount
            {
                Amount = amount,
                PayableAmount = payableAmount,
                Order = order,
                OrderItem = orderItem,
                Modifier = modifier
            };

            editActions.Add(a);
        }

        /// <inheritdoc />
        public void ChangeOrderModifierItemAmount(Int32 amount, IOrderStub order, IOrderCompoundItemStub orderItem, IOrderModifierItemStub modifier, Int32? payableAmount=null)
        {
            if (disposed) throw new ObjectDisposedException("Edit session");
            // The compound-item overload. It has the same fields as the product case but a
            // different action class, so the kind of target is fixed at compile time.
            var a = new ChangeCompoundCommonModifierAmount
            {
                Amount = amount,
                PayableAmount = payableAmount,
                Order = order,
                OrderItem = orderItem,
                Modifier = modifier
            };

            editActions.Add(a);
        }

        /// <inheritdoc />
        public void ChangeOrderModifierItemAmount(Int32 amount, IOrderStub order, IOrderCompoundItemComponentStub compoundComponent, IOrderModifierItemStub modifier, Int32? payableAmount=null)
        {
            if (disposed) throw new ObjectDisposedException("Edit session");
            // The component overload stores its target under CompoundComponent, not OrderItem.
            var a = new ChangeCompoundComponentModifierAmount
            {
                Amount = amount,
                PayableAmount = payableAmount,
                Order = order,
                CompoundComponent = compoundComponent,
                Modifier = modifier
            };

            editActions.Add(a);
        }

        /// <inheritdoc />
        public void ServeOrderCookingItem(IOrderCookingItemStub cookingItem, IOrderStub order)
        {
            // Serving and unserving are separate action classes with the same two fields. Calling
            // both records two actions, in call order.
            if (disposed) throw new ObjectDisposedException("Edit session");
            var a = new ServeOrderCookingItem
            {
                CookingItem = cookingItem,
                Order = order
            };

            editActions.Add(a);
        }

        /// <inheritdoc />
        public void UnserveOrderCookingItem(IOrderCookingItemStub cookingItem, IOrderStub order)
        {
            // Recorded even if the item was never served; the item's state is not looked at when
            // recording.
            if (disposed) throw new ObjectDisposedException("Edit session");
            var a = new UnserveOrderCookingItem
            {
                CookingItem = cookingItem,
                Order = order
            };

            editActions.Add(a);
        }

        /// <inheritdoc />
        public void GroupOrderCookingItems(IReadOnlyList<IOrderCookingItemStub> cookingItems, IOrderStub order)
        {
            // The list is handed to the action as is. An empty list is not rejected here.
            if (disposed) throw new ObjectDisposedException("Edit session");
            var a = new GroupOrderCookingItems
            {
                CookingItems = cookingItems,
                Order = order
            };

            editActions.Add(a);
        }

        /// <inheritdoc />
        public void UngroupOrderCookingItems(IReadOnlyList<IOrderCookingItemStub> cookingItems, IOrderStub order)
        {
            // Takes the same arguments as grouping; only the action class differs.
            if (disposed) throw new ObjectDisposedException("Edit session");
            var a = new UngroupOrderCookingItems
            {
                CookingItems = cookingItems,
                Order = order
            };

            editActions.Add(a);
        }

        /// <inheritdoc />
        public void DeleteOrderGuest(IOrderStub order, IOrderGuestItem guest)
        {
            // The guest is typed IOrderGuestItem, not the stub interface used by the add and move
            // members.
            if (disposed) throw new ObjectDisposedException("Edit session");
            var a = new DeleteOrderGuest
            {
                Order = order,
                Guest = guest
            };

            editActions.Add(a);
        }

        /// <inheritdoc />
        public void RenameOrderGuest(Guid id, string newName, IOrderStub order)
        {
            // The guest is named by its Guid, not by an object. The id is not matched against the
            // order at recording time.
            if (disposed) throw new ObjectDisposedException("Edit session");
            var a = new RenameOrderGuest
            {
                Id = id,
                NewName = newName,
                Order = order
            };

            editActions.Add(a);
        }

        /// <inheritdoc />
        public void DeleteOrderItem(IOrderStub order, IOrderRootItem orderItem)
        {
            // Takes one IOrderRootItem. The printed variant below takes a list of stubs plus a
            // comment and write-off options.
            if (disposed) throw new ObjectDisposedException("Edit session");
            var a = new DeleteOrderItem
            {
                Order = order,
                OrderItem = orderItem
            };

            editActions.Add(a);
        }

        /// <inheritdoc />
        public void DeleteOrderModifierItem(IOrderStub order, IOrderProductItemStub orderItem, IOrderModifierItem modifier)
        {
            // As with the amount change, three overloads choose the action class from the static
            // type of orderItem: a product item, a compound item or a compound component.
            if (disposed) throw new ObjectDisposedException("Edit session");
            var a = new DeleteOrderModifierItem
            {
                Order = order,
                OrderItem = orderItem,
                Modifier = modifier
            };

            editActions.Add(a);
        }

        /// <inheritdoc />
        public void DeleteOrderModifierItem(IOrderStub order, IOrderCompoundItemStub orderItem, IOrderModifierItem modifier)
        {
            if (disposed) throw new ObjectDisposedException("Edit session");
            // For a compound item the recorded class is DeleteOrderModifierItemFromCompoundItem.
            var a = new DeleteOrderModifierItemFromCompoundItem
            {
                Order = order,
                OrderItem = orderItem,
                Modifier = modifier
            };

            editActions.Add(a);
        }

        /// <inheritdoc />
        public void DeleteOrderModifierItem(IOrderStub order, IOrderCompoundItemComponentStub orderItem, IOrderModifierItem modifier)
        {
            if (disposed) throw new ObjectDisposedException("Edit session");
            // This component overload stores the component under OrderItem. The amount and
            // custom-name component overloads store it under CompoundComponent instead.
            var a = new DeleteOrderModifierItemFromCompoundItemComponent
            {
                Order = order,
                OrderItem = orderItem,
                Modifier = modifier
            };

            editActions.Add(a);
        }

        /// <inheritdoc />
        public void DeletePrintedOrderItems(String comment, WriteoffOptions writeoffOptions, IOrderStub order, IReadOnlyList<IOrderRootItemStub> orderItems)
        {
            // The comment and write-off options are recorded with the whole list, so one action
            // covers every listed item.
            if (disposed) throw new ObjectDisposedException("Edit session");
            var a = new DeletePrintedOrderItems
            {
                Comment = comment,
                WriteoffOptions = writeoffOptions,
                Order = order,
                OrderItems = orderItems
            };

            editActions.Add(a);
        }

        /// <inheritdoc />
        public void DeletePrintedOrderModifierItem(String comment, WriteoffOptions writeoffOptions, IOrderStub order, IOrderProductItemStub orderItemProduct, IOrderModifierItemStub orderModifierItem)
        {
            // Deletes a single modifier of a single product item. It has the same comment and
            // write-off fields as the list variant above.
            if (disposed) throw new ObjectDisposedException("Edit session");
            var a = new DeletePrintedOrderModifierItem
            {
                Comment = comment,
                WriteoffOptions = writeoffOptions,
                Order = order,
                OrderItemProduct = orderItemProduct,
                OrderModifierItem = orderModifierItem
            };

            editActions.Add(a);
        }

        /// <inheritdoc />
        public void ChangeOrderItemComment(String comment, IOrderStub order, IOrderCookingItemStub cookingItem)
        {
            // Changing and deleting a comment are separate actions. Passing null or an empty
            // string here still records ChangeOrderItemComment, not a delete.
            if (disposed) throw new ObjectDisposedException("Edit session");
            var a = new ChangeOrderItemComment
            {
                Comment = comment,
                Order = order,
                CookingItem = cookingItem
            };

            editActions.Add(a);
        }

        /// <inheritdoc />
        public void DeleteOrderItemComment(IOrderStub order, IOrderCookingItemStub cookingItem)
        {
            // There is no text argument; the action carries only the order and the item.
            if (disposed) throw new ObjectDisposedException("Edit session");
            var a = new DeleteOrderItemComment
            {
                Order = order,
                CookingItem = cookingItem
            };

            editActions.Add(a);
        }

        /// <inheritdoc />
        public void DeletePrintedOrderItemComment(IOrderStub order, IOrderCookingItemStub cookingItem)
        {
            // Has the same fields as the plain delete above; only the action class differs.
            if (disposed) throw new ObjectDisposedException("Edit session");
            var a = new DeletePrintedOrderItemComment
            {
                Order = order,
                CookingItem = cookingItem
            };

            editActions.Add(a);
        }

        /// <inheritdoc />
        public void ChangeOrderItemWaiter(IOrderStub order, IOrderRootItemStub orderItem, IUser waiter)
        {
            // Changes the waiter of one root item. The order-wide change below takes no item.
            if (disposed) throw new ObjectDisposedException("Edit session");
            var a = new ChangeOrderItemWaiter
            {
                Order = order,
                OrderItem = orderItem,
                Waiter = waiter
            };

            editActions.Add(a);
        }

        /// <inheritdoc />
        public void ChangeOrderWaiter(IOrderStub order, IUser waiter)
        {
            // The user is stored as given. A null waiter is not rejected here.
            if (disposed) throw new ObjectDisposedException("Edit session");
            var a = new ChangeOrderWaiter
            {
                Order = order,
                Waiter = waiter
            };

            editActions.Add(a);
        }

        /// <inheritdoc />
        public void AddDiscount(IDiscountType discount, IOrderStub order)
        {
            // Adds a discount by its type alone. The variants below add a flexible sum, a card
            // number, or both.
            if (disposed) throw new ObjectDisposedException("Edit session");
            var a = new AddDiscount
            {
                Discount = discount,
                Order = order
            };

            editActions.Add(a);
        }

        /// <inheritdoc />
        public void AddFlexibleSumDiscount(decimal sum, IDiscountType discount, IOrderStub order)
        {
            // The sum is stored without checks; for example, 150.00m goes into Sum unchanged, and
            // so does a negative value.
            if (disposed) throw new ObjectDisposedException("Edit session");
            var a = new AddFlexibleSumDiscount
            {
                Sum = sum,
                Discount = discount,
                Order = order
            };

            editActions.Add(a);
        }

        /// <inheritdoc />
        public void AddDiscountByCardNumber(String cardNumber, IOrderStub order, IDiscountCard discountCard)
        {
            // Both the card number text and the card object are recorded. Nothing here checks that
            // they match.
            if (disposed) throw new ObjectDisposedException("Edit session");
            var a = new AddDiscountByCardNumber
            {
                CardNumber = cardNumber,
                Order = order,
                DiscountCard = discountCard
            };

            editActions.Add(a);
        }

        /// <inheritdoc />
        public void AddFlexibleSumDiscountByCardNumber(String cardNumber, Decimal sum, IOrderStub order, IDiscountCard discountCard)
        {
            // Combines the card and flexible-sum variants into one action with four fields.
            if (disposed) throw new ObjectDisposedException("Edit session");
            var a = new AddFlexibleSumDiscountByCardNumber
            {
                CardNumber = cardNumber,
                Sum = sum,
                Order = order,
                DiscountCard = discountCard
            };

            editActions.Add(a);
        }

        /// <inheritdoc />
        public void AddCardLoyaltyDiscounts(IReadOnlyCollection<CardLoyaltyDiscount> discounts, IOrderStub order)
        {
            // The collection is stored as given and may be empty. One action covers all the
            // discounts in it.
            if (disposed) throw new ObjectDisposedException("Edit session");
            var a = new AddCardLoyaltyDiscounts
            {
                Discounts = discounts,
                Order = order
            };

            editActions.Add(a);
        }

        /// <inheritdoc />
        public void ChangeSelectiveDiscount(IOrderStub order, IDiscountType discountType, IReadOnlyList<IOrderProductItemStub> products, IReadOnlyList<IOrderModifierItemStub> modifiers, IReadOnlyList<IOrderCompoundItemComponentStub> components)
        {
            // This overload names the items by object, in three separate lists for products,
            // modifiers and components. The overload below names them by Guid, each with its own
            // sum.
            if (disposed) throw new ObjectDisposedException("Edit session");
            var a = new ChangeSelectiveDiscount
            {
                Order = order,
                DiscountType = discountType,
                Products = products,
                Modifiers = modifiers,
                Components = components
            };

            editActions.Add(a);
        }

        /// <inheritdoc />
        public void ChangeSelectiveDiscount(IReadOnlyList<(Guid itemId, decimal sum)> itemsIdWithSum, IOrderStub order, IDiscountType discountType)
        {
            if (disposed) throw new ObjectDisposedException("Edit session");
            // Records ChangeSelectiveDiscountWithSeparateSums. Each tuple pairs an item id with
            // its own sum, so a list of (idA, 25m) and (idB, 10m) asks for two different sums in
            // one action.
            var a = new ChangeSelectiveDiscountWithSeparateSums
            {
                ItemsIdWithSum = itemsIdWithSum,
                Order = order,
                DiscountType = discountType
            };

            editActions.Add(a);
        }

        /// <inheritdoc />
        public void DeleteDiscount(IDiscountItem discountItem, IOrderStub order)
        {
            // Takes the discount item already on the order, not the discount type used when
            // adding.
            if (disposed) throw new ObjectDisposedException("Edit session");
            var a = new DeleteDiscount
            {
                DiscountItem = discountItem,
                Order = order
            };

            editActions.Add(a);
        }

        /// <inheritdoc />
        public void ChangePaymentItemSum(Decimal paymentSum, Decimal? minPaymentSum, Decimal? maxPaymentSum, IPaymentItemStub paymentItem, IOrderStub order)
        {
            // The min and max bounds are nullable and recorded beside the sum. This method does
            // not check that the sum lies between them, so (500, 100, 200) is recorded unchanged.
            if (disposed) throw new ObjectDisposedException("Edit session");
            var a = new ChangePaymentItemSum
            {
                PaymentSum = paymentSum,
                MinPaymentSum = minPaymentSum,
                MaxPaymentSum = maxPaymentSum,
                PaymentItem = paymentItem,
                Order = order
            };

            editActions.Add(a);
        }

        /// <inheritdoc />
        public void ChangePreliminaryPaymentItemSum(Decimal paymentSum, IPaymentItemStub paymentItem, IOrderStub order)
        {
            if (disposed) throw new ObjectDisposedException("Edit session");
            // The preliminary variant carries no min or max bounds, only the sum.
            var a = new ChangePreliminaryPaymentItemSum
            {
                PaymentSum = paymentSum,
                PaymentItem = paymentItem,
                Order = order
            };

            editActions.Add(a);
        }

        /// <inheritdoc />
        public void ChangePaymentItemCustomData(string customData, IPaymentItemStub paymentItem, IOrderStub order)
        {
            // The custom data string is stored as text and not parsed here.
            if (disposed) throw new ObjectDisposedException("Edit session");
            var a = new ChangePaymentItemCustomData
            {
                CustomData = customData,
                PaymentItem = paymentItem,
                Order = order
            };

            editActions.Add(a);
        }

        /// <inheritdoc />
        public void ChangePreliminaryPaymentItemCustomData(string customData, IPaymentItemStub paymentItem, IOrderStub order)
        {
            if (disposed) throw new ObjectDisposedException("Edit session");
            // One of three custom-data changes (plain, preliminary, external) that have identical
            // fields; only the action class differs.
            var a = new ChangePreliminaryPaymentItemCustomData
            {
                CustomData = customData,
                PaymentItem = paymentItem,
                Order = order
            };

            editActions.Add(a);
        }

        /// <inheritdoc />
        public void ChangeExternalPaymentItemCustomData(String customData, IPaymentItemStub paymentItem, IOrderStub order)
        {
            if (disposed) throw new ObjectDisposedException("Edit session");
            // The external variant. Its string parameter type is the same as the others, written
            // as String.
            var a = new ChangeExternalPaymentItemCustomData
            {
                CustomData = customData,
                PaymentItem = paymentItem,
                Order = order
            };

            editActions.Add(a);
        }

        /// <inheritdoc />
        public void DeletePaymentItem(IPaymentItem paymentItem, IOrderStub order)
        {
            // The delete variants take IPaymentItem, not the IPaymentItemStub that the change
            // members take.
            if (disposed) throw new ObjectDisposedException("Edit session");
            var a = new DeletePaymentItem
            {
                PaymentItem = paymentItem,
                Order = order
            };

            editActions.Add(a);
        }

        /// <inheritdoc />
        public void DeletePreliminaryPaymentItem(IPaymentItem paymentItem, IDeliveryOrderStub order)
        {
            // The only payment delete here that requires a delivery order stub rather than a
            // general order stub.
            if (disposed) throw new ObjectDisposedException("Edit session");
            var a = new DeletePreliminaryPaymentItem
            {
                PaymentItem = paymentItem,
                Order = order
            };

            editActions.Add(a);
        }

        /// <inheritdoc />
        public void DeleteExternalPaymentItem(IPaymentItem paymentItem, IOrderStub order)
        {
            if (disposed) throw new ObjectDisposedException("Edit session");
            // External payments have their own delete action with the same two fields as the plain
            // delete.
            var a = new DeleteExternalPaymentItem
            {
                PaymentItem = paymentItem,
                Order = order
            };

            editActions.Add(a);
        }

        /// <inheritdoc />
        public void DeleteExternalFiscalizedPaymentItem(IPaymentItem paymentItem, IOrderStub order)
        {
            if (disposed) throw new ObjectDisposedException("Edit session");
            // A separate class for fiscalized external payments; its arguments have the same
            // shape.
            var a = new DeleteExternalFiscalizedPaymentItem
            {
                PaymentItem = paymentItem,
                Order = order
            };

            editActions.Add(a);
        }

        /// <inheritdoc />
        public void ChangeStreetName(String name, IStreetStub street)
        {
            // The name is not checked when recorded; an empty or null name is passed on as is.
            if (disposed) throw new ObjectDisposedException("Edit session");
            var a = new ChangeStreetName
            {
                Name = name,
                Street = street
            };

            editActions.Add(a);
        }

        /// <inheritdoc />
        public void DeleteOrRestoreStreet(Boolean delete, IStreetStub street)
        {
            // One action covers both directions: Delete true records a deletion request and false
            // records a restore.
            if (disposed) throw new ObjectDisposedException("Edit session");
            var a = new DeleteOrRestoreStreet
            {
                Delete = delete,
                Street = street
            };

            editActions.Add(a);
        }

        /// <inheritdoc />
        public void ChangeClientLinkedCounteragent(IClientStub client, IUser linkedCounteragent)
        {
            // The counteragent is an IUser. A null value is not rejected here.
            if (disposed) throw new ObjectDisposedException("Edit session");
            var a = new ChangeClientLinkedCounteragent
            {
                Client = client,
                LinkedCounteragent = linkedCounteragent
            };

            editActions.Add(a);
        }

        /// <inheritdoc />
        public void ChangeClientOrganizationDetailsInfo(String name, String code, String accountingReasonCode, String address, String counteragentRecipientCode, String publicOrganizationProjectCode, String publicOrganizationTenderCode, String fullAddressPostCode, String fullAddressCountry, String fullAddressRegion, String fullAddressCity, String fullAddressStreet, String fullAddressHouse, String financiallyResponsiblePerson, IClientStub client)
        {
            // Fourteen string parameters and the client are copied one-to-one into same-named
            // properties. Callers that pass arguments by position must keep this exact order,
            // because the compiler cannot catch two adjacent strings that have been swapped.
            if (disposed) throw new ObjectDisposedException("Edit session");
            var a = new ChangeClientOrganizationDetailsInfo
            {
                Name = name,
                Code = code,
                AccountingReasonCode = accountingReasonCode,
                Address = address,
                CounteragentRecipientCode = counteragentRecipientCode,
                PublicOrganizationProjectCode = publicOrganizationProjectCode,
                PublicOrganizationTenderCode = publicOrganizationTenderCode,
                FullAddressPostCode = fullAddressPostCode,
                FullAddressCountry = fullAddressCountry,
                FullAddressRegion = fullAddressRegion,
                FullAddressCity = fullAddressCity,
                FullAddressStreet = fullAddressStreet,
                FullAddressHouse = fullAddressHouse,
                FinanciallyResponsiblePerson = financiallyResponsiblePerson,
                Client = client
            };

            editActions.Add(a);
        }

        /// <inheritdoc />
        public void ChangeClientName(String name, IClientStub client)
        {
            // Name, surname and nick each have their own action, so changing all three records
            // three entries.
            if (disposed) throw new ObjectDisposedException("Edit session");
            var a = new ChangeClientName
            {
                Name = name,
                Client = client
            };

            editActions.Add(a);
        }

        /// <inheritdoc />
        public void ChangeClientSurname(String surname, IClientStub client)
        {
            // Surname only; the other name fields are not touched by this action.
            if (disposed) throw new ObjectDisposedException("Edit session");
            var a = new ChangeClientSurname
            {
                Surname = surname,
                Client = client
            };

            editActions.Add(a);
        }

        /// <inheritdoc />
        public void ChangeClientNick(String nick, IClientStub client)
        {
            // Nick only, stored as given.
            if (disposed) throw new ObjectDisposedException("Edit session");
            var a = new ChangeClientNick
            {
                Nick = nick,
                Client = client
            };

            editActions.Add(a);
        }

        /// <inheritdoc />
        public void ChangeClientCardNumber(String cardNumber, IClientStub client)
        {
            // The card number is a string and is not checked for format here.
            if (disposed) throw new ObjectDisposedException("Edit session");
            var a = new ChangeClientCardNumber
            {
                CardNumber = cardNumber,
                Client = client
            };

            editActions.Add(a);
        }

        /// <inheritdoc />
        public void ChangeClientComment(String comment, IClientStub client)
        {
            // The client comment is stored as given; null is not turned into an empty string.
            if (disposed) throw new ObjectDisposedException("Edit session");
            var a = new ChangeClientComment
            {
                Comment = comment,
                Client = client
            };

            editActions.Add(a);
        }

        /// <inheritdoc />
        public void ChangeClientPhones(List<PhoneDto> phones, IClientStub client)
        {
            // The phone list is assigned directly, with no copy made in this method.
            if (disposed) throw new ObjectDisposedException("Edit session");
            var a = new ChangeClientPhones
            {
                Phones = phones,
                Client = client
            };

            editActions.Add(a);
        }

        /// <inheritdoc />
        public void ChangeClientEmails(List<EmailDto> emails, IClientStub client)
        {
            // The email list is assigned directly, like the phone list.
            if (disposed) throw new ObjectDisposedException("Edit session");
            var a = new ChangeClientEmails
            {
                Emails = emails,
                Client = client
            };

            editActions.Add(a);
        }

        /// <inheritdoc />
        public void ChangeClientAddresses(List<AddressDto> addresses, Int32? mainAddressIndex, IClientStub client)
        {
            if (disposed) throw new ObjectDisposedException("Edit session");
            // The address list and main index are recorded together. The index is not checked
            // against the list's length, so index 3 with a two-item list is still recorded.
            var a = new ChangeClientAddresses
            {
                Addresses = addresses,
                MainAddressIndex = mainAddressIndex,
                Client = client
            };

            editActions.Add(a);
        }

        /// <inheritdoc />
        public void ChangeClientMainAddressIndex(Int32 mainAddressIndex, IClientStub client)
        {
            // Changes only the main index. Here it is a non-nullable Int32, unlike the nullable
            // index in ChangeClientAddresses.
            if (disposed) throw new ObjectDisposedException("Edit session");
            var a = new ChangeClientMainAddressIndex
            {
                MainAddressIndex = mainAddressIndex,
                Client = client
            };

            editActions.Add(a);
        }

        /// <inheritdoc />
        public void ChangeClientBlacklistInfo(Boolean isInBlacklist, String reason, IClientStub client)
        {
            if (disposed) throw new ObjectDisposedException("Edit session");
            // The flag and the reason go into one action; a reason passed together with false is
            // still recorded.
            var a = new ChangeClientBlacklistInfo
            {
                IsInBlacklist = isInBlacklist,
                Reason = reason,
                Client = client
            };

            editActions.Add(a);
        }

        /// <inheritdoc />
        public void ChangeClientBraratroBizId(Guid braratroBizId, IClientStub client)
        {
            // A Guid.Empty id is not rejected here; the value is stored as passed.
            if (disposed) throw new ObjectDisposedException("Edit session");
            var a = new ChangeClientBraratroBizId
            {
                BraratroBizId = braratroBizId,
                Client = client
            };

            editActions.Add(a);
        }

        /// <inheritdoc />
        public void ChangeClientMarketingSource(IMarketingSource marketingSource, IClientStub client)
        {
            // The marketing source object is stored as given.
            if (disposed) throw new ObjectDisposedException("Edit session");
            var a = new ChangeClientMarketingSource
            {
                MarketingSource = marketingSource,
                Client = client
            };

            editActions.Add(a);
        }

        /// <inheritdoc />
        public void ChangeClientBirthDate(DateTime? birthDate, IClientStub client)
        {
            // The birth date is nullable, so passing null records a request to clear it.
            if (disposed) throw new ObjectDisposedException("Edit session");
            var a = new ChangeClientBirthDate
            {
                BirthDate = birthDate,
                Client = client
            };

            editActions.Add(a);
        }

        /// <inheritdoc />
        public void ChangeClientLastOrderDate(DateTime lastOrderDate, IClientStub client)
        {
            // Unlike the birth date, this DateTime is not nullable, so this member cannot clear
            // the value.
            if (disposed) throw new ObjectDisposedException("Edit session");
            var a = new ChangeClientLastOrderDate
            {
                LastOrderDate = lastOrderDate,
                Client = client
            };

            editActions.Add(a);
        }

        /// <inheritdoc />
        public void ChangeClientGender(Gender gender, IClientStub client)
        {
            // The enum value is stored as given, and out-of-range enum values are not checked
            // here.
            if (disposed) throw new ObjectDisposedException("Edit session");
            var a = new ChangeClientGender
            {
                Gender = gender,
                Client = client
            };

            editActions.Add(a);
        }

        /// <inheritdoc />
        public void ChangeClientReceivesOrderStatusNotifications(Boolean receivesOrderStatusNotifications, IClientStub client)
        {
            // Each of the three notification flags has its own member, so changing all three
            // records three actions.
            if (disposed) throw new ObjectDisposedException("Edit session");
            var a = new ChangeClientReceivesOrderStatusNotifications
            {
                ReceivesOrderStatusNotifications = receivesOrderStatusNotifications,
                Client = client
            };

            editActions.Add(a);
        }

        /// <inheritdoc />
        public void ChangeClientReceivesLoyaltySystemNotifications(Boolean receivesLoyaltySystemNotifications, IClientStub client)
        {
            // The loyalty-system flag; it has the same shape as the other two notification
            // changes.
            if (disposed) throw new ObjectDisposedException("Edit session");
            var a = new ChangeClientReceivesLoyaltySystemNotifications
            {
                ReceivesLoyaltySystemNotifications = receivesLoyaltySystemNotifications,
                Client = client
            };

            editActions.Add(a);
        }

        /// <inheritdoc />
        public void ChangeClientReceivesPromotionalNotifications(Boolean receivesPromotionalNotifications, IClientStub client)
        {
            // The promotional flag, stored as a Boolean.
            if (disposed) throw new ObjectDisposedException("Edit session");
            var a = new ChangeClientReceivesPromotionalNotifications
            {
                ReceivesPromotionalNotifications = receivesPromotionalNotifications,
                Client = client
            };

            editActions.Add(a);
        }

        /// <inheritdoc />
        public void ChangeClientPersonalDataConsent(bool? consent, IClientStub client)
        {
            // Nullable bool, so three distinct values can be recorded: true, false or null.
            if (disposed) throw new ObjectDisposedException("Edit session");
            var a = new ChangeClientPersonalDataConsent
            {
                Consent = consent,
                Client = client
            };

            editActions.Add(a);
        }

        /// <inheritdoc />
        public void ChangeDeliveryProblemStatus(bool hasProblem, IDeliveryOrderStub order)
        {
            // The problem flag and the problem comment are separate actions; setting both takes
            // two calls.
            if (disposed) throw new ObjectDisposedException("Edit session");
            var a = new ChangeDeliveryProblemStatus
            {
                HasProblem = hasProblem,
                Order = order
            };

            editActions.Add(a);
        }

        /// <inheritdoc />
        public void ChangeDeliveryProblemComment(String comment, IDeliveryOrderStub order)
        {
            // The problem comment on its own; the problem flag is left as it is.
            if (disposed) throw new ObjectDisposedException("Edit session");
            var a = new ChangeDeliveryProblemComment
            {
                Comment = comment,
                Order = order
            };

            editActions.Add(a);
        }

        /// <inheritdoc />
        public void ChangeDeliveryPhone(String phone, IDeliveryOrderStub order)
        {
            // The phone is stored as a plain string, without any format check.
            if (disposed) throw new ObjectDisposedException("Edit session");
            var a = new ChangeDeliveryPhone
            {
                Phone = phone,
                Order = order
            };

            editActions.Add(a);
        }

        /// <inheritdoc />
        public void ChangeDeliveryEmail(String email, IDeliveryOrderStub order)
        {
            // The email is stored as a plain string, without any format check.
            if (disposed) throw new ObjectDisposedException("Edit session");
            var a = new ChangeDeliveryEmail
            {
                Email = email,
                Order = order
            };

            editActions.Add(a);
        }

        /// <inheritdoc />
        public void ChangeDeliveryCustomApiData(String customApiData, IDeliveryOrderStub order)
        {
            // The string is stored as passed and not parsed here.
            if (disposed) throw new ObjectDisposedException("Edit session");
            var a = new ChangeDeliveryCustomApiData
            {
                CustomApiData = customApiData,
                Order = order
            };

            editActions.Add(a);
        }

        /// <inheritdoc />
        public void ChangeDeliveryClientName(String clientName, IDeliveryOrderStub order)
        {
            // This is the delivery's client name, separate from ChangeClientName, which edits the
            // client entity.
            if (disposed) throw new ObjectDisposedException("Edit session");
            var a = new ChangeDeliveryClientName
            {
                ClientName = clientName,
                Order = order
            };

            editActions.Add(a);
        }

        /// <inheritdoc />
        public void ChangeDeliveryComment(String comment, IDeliveryOrderStub order)
        {
            // The delivery comment, separate from the order comment set by ChangeOrderComment.
            if (disposed) throw new ObjectDisposedException("Edit session");
            var a = new ChangeDeliveryComment
            {
                Comment = comment,
                Order = order
            };

            editActions.Add(a);
        }

        /// <inheritdoc />
        public void ChangeDeliveryExpectedDeliverTime(DateTime expectedDeliverTime, IDeliveryOrderStub order)
        {
            // Not nullable, so this member cannot clear the expected time.
            if (disposed) throw new ObjectDisposedException("Edit session");
            var a = new ChangeDeliveryExpectedDeliverTime
            {
                ExpectedDeliverTime = expectedDeliverTime,
                Order = order
            };

            editActions.Add(a);
        }

        /// <inheritdoc />
        public void ChangeDeliveryOrderPredictedCookingCompleteTime(DateTime? predictedCookingCompleteTime, IDeliveryOrderStub order)
        {
            // Nullable, so null can be recorded to clear the prediction.
            if (disposed) throw new ObjectDisposedException("Edit session");
            var a = new ChangeDeliveryOrderPredictedCookingCompleteTime
            {
                PredictedCookingCompleteTime = predictedCookingCompleteTime,
                Order = order
            };

            editActions.Add(a);
        }

        /// <inheritdoc />
        public void ChangeDeliveryPredictedDeliveryTime(DateTime? predictedDeliveryTime, IDeliveryOrderStub order)
        {
            // Nullable, like the other predicted times.
            if (disposed) throw new ObjectDisposedException("Edit session");
            var a = new ChangeDeliveryPredictedDeliveryTime
            {
                PredictedDeliveryTime = predictedDeliveryTime,
                Order = order
            };

            editActions.Add(a);
        }

        /// <inheritdoc />
        public void ChangeDeliveryEstimatedTimeOfArrival(DateTime? estimatedTimeOfArrival, IDeliveryOrderStub order)
        {
            // Nullable; a null arrival time is passed through unchanged.
            if (disposed) throw new ObjectDisposedException("Edit session");
            var a = new ChangeDeliveryEstimatedTimeOfArrival
            {
                EstimatedTimeOfArrival = estimatedTimeOfArrival,
                Order = order
            };

            editActions.Add(a);
        }

        /// <inheritdoc />
        public void ChangeDeliveryAddress(AddressDto address, IDeliveryOrderStub order)
        {
            // The whole address object is replaced by one action; there are no per-field address
            // changes here.
            if (disposed) throw new ObjectDisposedException("Edit session");
            var a = new ChangeDeliveryAddress
            {
                Address = address,
                Order = order
            };

            editActions.Add(a);
        }

        /// <inheritdoc />
        public void ChangeDeliveryCourier(bool isCourierSelectedManually, IDeliveryOrderStub order, IUser courier)
        {
            // The manual-selection flag is recorded next to the courier. A null courier is not
            // rejected here.
            if (disposed) throw new ObjectDisposedException("Edit session");
            var a = new ChangeDeliveryCourier
            {
                IsCourierSelectedManually = isCourierSelectedManually,
                Order = order,
                Courier = courier
            };

            editActions.Add(a);
        }

        /// <inheritdoc />
        public void ChangeDeliveryExternalCourierService(Guid serviceId, String serviceName, IDeliveryOrderStub order)
        {
            // Both the service id and its name are recorded, and nothing here checks that they
            // match each other.
            if (disposed) throw new ObjectDisposedException("Edit session");
            var a = new ChangeDeliveryExternalCourierService
            {
                ServiceId = serviceId,
                ServiceName = serviceName,
                Order = order
            };

            editActions.Add(a);
        }

        /// <inheritdoc />
        public void ChangeDeliveryConfirmTime(DateTime? confirmTime, IDeliveryOrderStub order)
        {
            // Nullable, so a confirm time can be set or cleared.
            if (disposed) throw new ObjectDisposedException("Edit session");
            var a = new ChangeDeliveryConfirmTime
            {
                ConfirmTime = confirmTime,
                Order = order
            };

            editActions.Add(a);
        }

        /// <inheritdoc />
        public void SetDeliveryUndelivered(IDeliveryOrderStub order)
        {
            // Undelivered and delivered are separate actions with no extra fields; calling both
            // keeps both, in call order.
            if (disposed) throw new ObjectDisposedException("Edit session");
            var a = new SetDeliveryUndelivered
            {
                Order = order
            };

            editActions.Add(a);
        }

        /// <inheritdoc />
        public void SetDeliveryDelivered(IDeliveryOrderStub order)
        {
            // Takes only the order; any time values come from the separate time members.
            if (disposed) throw new ObjectDisposedException("Edit session");
            var a = new SetDeliveryDelivered
            {
                Order = order
            };

            editActions.Add(a);
        }

        /// <inheritdoc />
        public void ChangeDeliveryActualDeliverTime(DateTime? actualDeliverTime, IDeliveryOrderStub order)
        {
            // Nullable, so the actual delivery time can be cleared.
            if (disposed) throw new ObjectDisposedException("Edit session");
            var a = new ChangeDeliveryActualDeliverTime
            {
                ActualDeliverTime = actualDeliverTime,
                Order = order
            };

            editActions.Add(a);
        }

        /// <inheritdoc />
        public void SetDeliveryCloseTime(DateTime? closeTime, IDeliveryOrderStub order)
        {
            // Nullable close time, stored as passed.
            if (disposed) throw new ObjectDisposedException("Edit session");
            var a = new SetDeliveryCloseTime
            {
                CloseTime = closeTime,
                Order = order
            };

            editActions.Add(a);
        }

        /// <inheritdoc />
        public void ChangeDeliveryDuration(TimeSpan duration, IDeliveryOrderStub order)
        {
            // A non-nullable TimeSpan, unlike ChangeDeliveryExpectedDuration, which takes
            // TimeSpan?.
            if (disposed) throw new ObjectDisposedException("Edit session");
            var a = new ChangeDeliveryDuration
            {
                Duration = duration,
                Order = order
            };

            editActions.Add(a);
        }

        /// <inheritdoc />
        public void ChangeDeliveryOperator(IDeliveryOrderStub order, IUser deliveryOperator)
        {
            // The order comes first and the operator second here, the reverse of most delivery
            // members.
            if (disposed) throw new ObjectDisposedException("Edit session");
            var a = new ChangeDeliveryOperator
            {
                Order = order,
                DeliveryOperator = deliveryOperator
            };

            editActions.Add(a);
        }

        /// <inheritdoc />
        public void ChangeDeliverySplitBetweenPersons(bool splitBetweenPersons, IDeliveryOrderStub order)
        {
            // The flag value is recorded even when it is false.
            if (disposed) throw new ObjectDisposedException("Edit session");
            var a = new ChangeDeliverySplitBetweenPersons
            {
                SplitBetweenPersons = splitBetweenPersons,
                Order = order
            };

            editActions.Add(a);
        }

        /// <inheritdoc />
        public void SetDeliveryCustomerAuthorizedInBraratroBiz(IDeliveryOrderStub order)
        {
            // Takes only the order and carries no other value.
            if (disposed) throw new ObjectDisposedException("Edit session");
            var a = new SetDeliveryCustomerAuthorizedInBraratroBiz
            {
                Order = order
            };

            editActions.Add(a);
        }

        /// <inheritdoc />
        public void ChangeDeliveryMarketingSource(IDeliveryOrderStub order, IMarketingSource marketingSource)
        {
            // The order comes before the marketing source in this member's argument list.
            if (disposed) throw new ObjectDisposedException("Edit session");
            var a = new ChangeDeliveryMarketingSource
            {
                Order = order,
                MarketingSource = marketingSource
            };

            editActions.Add(a);
        }

        /// <inheritdoc />
        public void ChangeDeliveryLocation(Double? latitude, Double? longitude, IDeliveryOrderStub order)
        {
            // Latitude and longitude are separate nullables, so one can be null while the other
            // has a value. No range check such as -90 to 90 is made here.
            if (disposed) throw new ObjectDisposedException("Edit session");
            var a = new ChangeDeliveryLocation
            {
                Latitude = latitude,
                Longitude = longitude,
                Order = order
            };

            editActions.Add(a);
        }

        /// <inheritdoc />
        public void ChangeDeliveryMoveIds(Guid? movedToDeliveryId, Guid? movedToTerminalGroupId, Guid? movedFromDeliveryId, Guid? movedFromTerminalGroupId, IDeliveryOrderStub order)
        {
            // Four nullable ids, two for where the delivery moved to and two for where it came
            // from, recorded together in one action.
            if (disposed) throw new ObjectDisposedException("Edit session");
            var a = new ChangeDeliveryMoveIds
            {
                MovedToDeliveryId = movedToDeliveryId,
                MovedToTerminalGroupId = movedToTerminalGroupId,
                MovedFromDeliveryId = movedFromDeliveryId,
                MovedFromTerminalGroupId = movedFromTerminalGroupId,
                Order = order
            };

            editActions.Add(a);
        }

        /// <inheritdoc />
        public void ChangeReserveComment(String comment, IReserveStub reserve)
        {
            // The reserve comment is stored as given.
            if (disposed) throw new ObjectDisposedException("Edit session");
            var a = new ChangeReserveComment
            {
                Comment = comment,
                Reserve = reserve
            };

            editActions.Add(a);
        }

        /// <inheritdoc />
        public void ChangeReserveDuration(TimeSpan duration, IReserveStub reserve)
        {
            // The duration is not checked here; zero or a negative TimeSpan is recorded unchanged.
            if (disposed) throw new ObjectDisposedException("Edit session");
            var a = new ChangeReserveDuration
            {
                Duration = duration,
                Reserve = reserve
            };

            editActions.Add(a);
        }

        /// <inheritdoc />
        public void ChangeReserveEstimatedStartTime(DateTime estimatedStartTime, IReserveStub reserve)
        {
            // A non-nullable start time, so it cannot be cleared through this member.
            if (disposed) throw new ObjectDisposedException("Edit session");
            var a = new ChangeReserveEstimatedStartTime
            {
                EstimatedStartTime = estimatedStartTime,
                Reserve = reserve
            };

            editActions.Add(a);
        }

        /// <inheritdoc />
        public void ChangeReserveGuestsCount(Int32 guestsCount, IReserveStub reserve)
        {
            // Any Int32 count is recorded, including zero.
            if (disposed) throw new ObjectDisposedException("Edit session");
            var a = new ChangeReserveGuestsCount
            {
                GuestsCount = guestsCount,
                Reserve = reserve
            };

            editActions.Add(a);
        }

        /// <inheritdoc />
        public void ChangeReserveTables(IReadOnlyList<ITable> tables, IReserveStub reserve)
        {
            // The table list is stored as given and may be empty.
            if (disposed) throw new ObjectDisposedException("Edit session");
            var a = new ChangeReserveTables
            {
                Tables = tables,
                Reserve = reserve
            };

            editActions.Add(a);
        }

        /// <inheritdoc />
        public void ChangeReserveReminder(bool shouldRemind, IReserveStub reserve)
        {
            // The reminder flag is recorded even when false.
            if (disposed) throw new ObjectDisposedException("Edit session");
            var a = new ChangeReserveReminder
            {
                ShouldRemind = shouldRemind,
                Reserve = reserve
            };

            editActions.Add(a);
        }

        /// <inheritdoc />
        public void BindReserveToOrder(IReserveStub reserve, IOrderStub order)
        {
            // The reserve comes first and the order second, and neither is checked for null here.
            if (disposed) throw new ObjectDisposedException("Edit session");
            var a = new BindReserveToOrder
            {
                Reserve = reserve,
                Order = order
            };

            editActions.Add(a);
        }

        /// <inheritdoc />
        public void ReopenReserve(IReserveStub reserve)
        {
            // Takes only the reserve.
            if (disposed) throw new ObjectDisposedException("Edit session");
            var a = new ReopenReserve
            {
                Reserve = reserve
            };

            editActions.Add(a);
        }

        /// <inheritdoc />
        public void StartBanquet(IReserve reserve, IUser waiter)
        {
            // Takes IReserve, not IReserveStub, so a reserve created earlier in this session
            // cannot be passed in as a stub here.
            if (disposed) throw new ObjectDisposedException("Edit session");
            var a = new StartBanquet
            {
                Reserve = reserve,
                Waiter = waiter
            };

            editActions.Add(a);
        }

        /// <inheritdoc />
        public void ChangeOrderOriginName(string originName, IOrderStub order)
        {
            // The origin name is stored as given.
            if (disposed) throw new ObjectDisposedException("Edit session");
            var a = new ChangeOrderOriginName
            {
                OriginName = originName,
                Order = order
            };

            editActions.Add(a);
        }

        /// <inheritdoc />
        public void ChangeOrderComment(string comment, IOrderStub order)
        {
            // The order comment, separate from the delivery comment above.
            if (disposed) throw new ObjectDisposedException("Edit session");
            var a = new ChangeOrderComment
            {
                Comment = comment,
                Order = order
            };

            editActions.Add(a);
        }

        /// <inheritdoc />
        public void MoveOrderItemToAnotherOrder(IOrderRootItemStub orderItem, IOrderStub sourceOrder, IOrderGuestItemStub destinationGuest, IOrderStub destinationOrder)
        {
            // Names both orders and the destination guest. This is the single-item variant.
            if (disposed) throw new ObjectDisposedException("Edit session");
            var a = new MoveOrderItemToAnotherOrder
            {
                OrderItem = orderItem,
                SourceOrder = sourceOrder,
                DestinationGuest = destinationGuest,
                DestinationOrder = destinationOrder
            };

            editActions.Add(a);
        }

        /// <inheritdoc />
        public void MoveOrderItemsToAnotherOrder(IReadOnlyList<IOrderRootItemStub> orderItems, IOrderStub sourceOrder, IOrderGuestItemStub destinationGuest, IOrderStub destinationOrder)
        {
            // The list variant records one action for all the items.
            if (disposed) throw new ObjectDisposedException("Edit session");
            var a = new MoveOrderItemsToAnotherOrder
            {
                OrderItems = orderItems,
                SourceOrder = sourceOrder,
                DestinationGuest = destinationGuest,
                DestinationOrder = destinationOrder
            };

            editActions.Add(a);
        }

        /// <inheritdoc />
        public void ResetIsPrintedDeliveryBillActual(IDeliveryOrderStub order)
        {
            // Takes only the delivery order and no other value.
            if (disposed) throw new ObjectDisposedException("Edit session");
            var a = new ResetIsPrintedDeliveryBillActual()
            {
                Order = order,
            };

            editActions.Add(a);
        }

        /// <inheritdoc />
        public void DeleteOrderCombo(IOrderComboStub combo, IOrderStub order)
        {
            // Deletes the whole combo named by the stub.
            if (disposed) throw new ObjectDisposedException("Edit session");
            var a = new DeleteOrderCombo
            {
                Combo = combo,
                Order = order
            };

            editActions.Add(a);
        }

        /// <inheritdoc />
        public void ChangeComboAmount(int amount, IOrderComboStub combo, IOrderStub order)
        {
            // The amount is any int and is not checked here.
            if (disposed) throw new ObjectDisposedException("Edit session");
            var a = new ChangeComboAmount
            {
                Amount = amount,
                Combo = combo,
                Order = order
            };

            editActions.Add(a);
        }

        /// <inheritdoc />
        public void DecreasePrintedComboAmount(int newAmount, WriteoffOptions writeoffOptions, IOrderComboStub combo, IOrderStub order)
        {
            // Carries write-off options along with the new amount; the plain change above has
            // none.
            if (disposed) throw new ObjectDisposedException("Edit session");
            var a = new DecreasePrintedComboAmount
            {
                NewAmount = newAmount,
                WriteoffOptions = writeoffOptions,
                Combo = combo,
                Order = order
            };

            editActions.Add(a);
        }

        /// <inheritdoc />
        public void ChangeComboPrice(decimal price, IOrderComboStub combo, IOrderStub order)
        {
            // The price is a decimal and is not range-checked.
            if (disposed) throw new ObjectDisposedException("Edit session");
            var a = new ChangeComboPrice
            {
                Price = price,
                Combo = combo,
                Order = order
            };

            editActions.Add(a);
        }

        /// <inheritdoc />
        public void ChangeComboSize(IProductSize size, IOrderComboStub combo, IOrderStub order)
        {
            // A null size is not rejected here.
            if (disposed) throw new ObjectDisposedException("Edit session");
            var a = new ChangeComboSize
            {
                Size = size,
                Combo = combo,
                Order = order
            };

            editActions.Add(a);
        }

        /// <inheritdoc />
        public void ChangeOrderAppliedBraratroCard5ManualConditions(List<Guid> appliedManualConditions, IOrderStub order)
        {
            if (disposed) throw new ObjectDisposedException("Edit session");
            // The list of condition ids is assigned directly inside a single-line initializer.
            var a = new ChangeOrderAppliedBraratroCard5ManualConditions { AppliedManualConditions = appliedManualConditions, Order = order };

            editActions.Add(a);
        }

        /// <inheritdoc />
        public void ChangeOrderLoyaltyDynamicDiscounts(IDictionary<Guid, decimal> dynamicDiscounts, IOrderStub order)
        {
            // The dictionary is assigned as given; unlike AddOrderCombo, this method makes no copy
            // of it.
            if (disposed) throw new ObjectDisposedException("Edit session");
            var a = new ChangeOrderLoyaltyDynamicDiscounts
            {
                DynamicDiscounts = dynamicDiscounts,
                Order = order
            };

            editActions.Add(a);
        }

        /// <inheritdoc />
        public void ChangeCookingPriority(Int32 customPriority, Boolean isTopPriority, IOrderStub order)
        {
            // The custom priority and the top-priority flag are recorded together in one action.
            if (disposed) throw new ObjectDisposedException("Edit session");
            var a = new ChangeCookingPriority
            {
                CustomPriority = customPriority,
                IsTopPriority = isTopPriority,
                Order = order
            };

            editActions.Add(a);
        }

        /// <inheritdoc />
        public void SetOpenPrice(decimal openPrice, IOrderProductItemStub productOrderItem, IOrderStub sourceOrder)
        {
            if (disposed) throw new ObjectDisposedException("Edit session");
            // The order is stored under SourceOrder here, not under Order as in most actions.
            var a = new SetOpenPrice { OpenPrice = openPrice, ProductOrderItem = productOrderItem, SourceOrder = sourceOrder };

            editActions.Add(a);
        }

        /// <inheritdoc />
        public void ChangePriceCategory(IPriceCategory priceCategory, IOrderStub order)
        {
            // A null category is not rejected here. Clearing a category has its own member,
            // ResetPriceCategory.
            if (disposed) throw new ObjectDisposedException("Edit session");
            var a = new ChangePriceCategory
            {
                PriceCategory = priceCategory,
                Order = order
            };

            editActions.Add(a);
        }

        /// <inheritdoc />
        public void ResetPriceCategory(IOrderStub order)
        {
            // Takes only the order and clears by its action class alone.
            if (disposed) throw new ObjectDisposedException("Edit session");
            var a = new ResetPriceCategory
            {
                Order = order
            };

            editActions.Add(a);
        }

        /// <inheritdoc />
        public void ChangeClientConsentDates(DateTime? consentFrom, DateTime? consentTo, IClientStub client)
        {
            // The from and to dates are not compared, so a from date later than the to date is
            // still recorded.
            if (disposed) throw new ObjectDisposedException("Edit session");
            var a = new ChangeClientConsentDates
            {
                ConsentFrom = consentFrom,
                ConsentTo = consentTo,
                Client = client
            };

            editActions.Add(a);
        }

        /// <inheritdoc />
        public void ChangeClientPersonalDataProcessingDates(DateTime? processingFrom, DateTime? processingTo, IClientStub client)
        {
            // Same shape as the consent dates, with no order check between the two.
            if (disposed) throw new ObjectDisposedException("Edit session");
            var a = new ChangeClientPersonalDataProcessingDates
            {
                ProcessingFrom = processingFrom,
                ProcessingTo = processingTo,
                Client = client
            };

            editActions.Add(a);
        }

        /// <inheritdoc />
        public void ChangeOrderTables(IOrderStub order, IReadOnlyList<ITable> tables)
        {
            // Here the order comes before the tables, the reverse of ChangeReserveTables.
            if (disposed) throw new ObjectDisposedException("Edit session");
            var a = new ChangeOrderTables
            {
                Order = order,
                Tables = tables
            };

            editActions.Add(a);
        }

        /// <inheritdoc />
        public void MarkOrderAsTab(String tabName, IOrderStub order)
        {
            // The tab name is stored as given.
            if (disposed) throw new ObjectDisposedException("Edit session");
            var a = new MarkOrderAsTab
            {
                TabName = tabName,
                Order = order
            };

            editActions.Add(a);
        }

        /// <inheritdoc />
        public void SetProductItemCustomName(string customName, IOrderStub order, IOrderProductItemStub orderItem)
        {
            // Sets the custom name of a product item. Components, services, modifiers and periods
            // each have their own member below.
            if (disposed) throw new ObjectDisposedException("Edit session");
            var a = new SetProductItemCustomName
            {
                CustomName = customName,
                Order = order,
                OrderItem = orderItem
            };

            editActions.Add(a);
        }

        /// <inheritdoc />
        public void SetCompoundItemComponentCustomName(string customName, IOrderStub order,
            IOrderCompoundItemComponentStub compoundComponent)
        {
            // Stores the component under CompoundComponent.
            if (disposed) throw new ObjectDisposedException("Edit session");
            var a = new SetCompoundItemComponentCustomName
            {
                CustomName = customName,
                Order = order,
                CompoundComponent = compoundComponent
            };

            editActions.Add(a);
        }

        /// <inheritdoc />
        public void SetServiceItemCustomName(string customName, IOrderStub order, IOrderServiceItemStub orderItem)
        {
            // For service items; it takes an IOrderServiceItemStub.
            if (disposed) throw new ObjectDisposedException("Edit session");
            var a = new SetServiceItemCustomName
            {
                CustomName = customName,
                Order = order,
                OrderItem = orderItem
            };

            editActions.Add(a);
        }

        /// <inheritdoc />
        public void SetOrderModifierItemCustomName(string customName, IOrderStub order,
            IOrderProductItemStub orderItem, IOrderModifierItemStub modifier)
        {
            // Three overloads of this member choose the action class from the static type of the
            // item argument, as the amount and delete members do. This one takes a product item
            // and records SetOrderModifierItemCustomName.
            if (disposed) throw new ObjectDisposedException("Edit session");
            var a = new SetOrderModifierItemCustomName
            {
                CustomName = customName,
                Order = order,
                OrderItem = orderItem,
                Modifier = modifier
            };

            editActions.Add(a);
        }

        /// <inheritdoc />
        public void SetOrderModifierItemCustomName(string customName, IOrderStub order,
            IOrderCompoundItemStub orderItem, IOrderModifierItemStub modifier)
        {
            // The compound-item overload records SetCompoundItemCommonModifierCustomName.
            if (disposed) throw new ObjectDisposedException("Edit session");
            var a = new SetCompoundItemCommonModifierCustomName
            {
                CustomName = customName,
                Order = order,
                OrderItem = orderItem,
                Modifier = modifier
            };

            editActions.Add(a);
        }

        /// <inheritdoc />
        public void SetOrderModifierItemCustomName(string customName, IOrderStub order,
            IOrderCompoundItemComponentStub compoundComponent, IOrderModifierItemStub modifier)
        {
            // The component overload records SetCompoundItemComponentModifierCustomName and stores
            // the component under CompoundComponent.
            if (disposed) throw new ObjectDisposedException("Edit session");
            var a = new SetCompoundItemComponentModifierCustomName
            {
                CustomName = customName,
                Order = order,
                CompoundComponent = compoundComponent,
                Modifier = modifier
            };

            editActions.Add(a);
        }

        /// <inheritdoc />
        public void SetServiceItemPeriodCustomName(string customName, IOrderStub order, IOrderServiceItemStub orderItem,
            IOrderServiceItemPeriodStub period)
        {
            // Names both the service item and its period.
            if (disposed) throw new ObjectDisposedException("Edit session");
            var a = new SetServiceItemPeriodCustomName
            {
                CustomName = customName,
                Order = order,
                OrderItem = orderItem,
                Period = period
            };

            editActions.Add(a);
        }

        /// <inheritdoc />
        public void OverrideVatInclusionForOrder(IOrderStub order, bool? isVatIncluded = null)
        {
            // If isVatIncluded is omitted it defaults to null, so a call with only the order
            // records a null override.
            if (disposed) throw new ObjectDisposedException("Edit session");
            var a = new OverrideVatInclusionForOrder
            {
                IsVatIncluded = isVatIncluded,
                Order = order
            };

            editActions.Add(a);
        }

        /// <inheritdoc />
        public void ResetOderLastChangeTimeByWaiter(IOrderStub order)
        {
            // Takes only the order.
            if (disposed) throw new ObjectDisposedException("Edit session");
            var a = new ResetOderLastChangeTimeByWaiter
            {
                Order = order
            };

            editActions.Add(a);
        }

        /// <inheritdoc />
        public void ChangeOrderExternalNumber(string externalNumber, IOrderStub order)
        {
            // The external number is stored as given.
            if (disposed) throw new ObjectDisposedException("Edit session");
            var a = new ChangeOrderExternalNumber
            {
                ExternalNumber = externalNumber,
                Order = order
            };

            editActions.Add(a);
        }

        /// <inheritdoc />
        public void ChangeOrderItemsCookingPlace(IRestaurantSection newCookingPlace, IOrderStub order,
            IReadOnlyList<IOrderCookingItemStub> cookingItems)
        {
            // One action holds the new place and the whole list of items.
            if (disposed) throw new ObjectDisposedException("Edit session");
            var a = new ChangeOrderItemsCookingPlace
            {
                NewCookingPlace = newCookingPlace,
                Order = order,
                CookingItems = cookingItems
            };

            editActions.Add(a);
        }

        /// <inheritdoc />
        public void MarkOrderAsAdditional(IOrderStub current, IOrderStub parent)
        {
            // The current order comes first and the parent second; swapping them records the
            // opposite link.
            if (disposed) throw new ObjectDisposedException("Edit session");
            var a = new MarkOrderAsAdditional
            {
                Current = current,
                Parent = parent
            };

            editActions.Add(a);
        }

        /// <summary>
        /// The info object is stored as given.
        /// </summary>
        public void SetChequeAdditionalInfo(ChequeAdditionalInfo chequeAdditionalInfo, IOrderStub order)
        {
            if (disposed) throw new ObjectDisposedException("Edit session");
            var a = new SetChequeAdditionalInfo
            {
                ChequeAdditionalInfo = chequeAdditionalInfo,
                Order = order
            };

            editActions.Add(a);
        }

        /// <summary>
        /// The flag is recorded even when false.
        /// </summary>
        public void SetOrderHasFixedBraratroCardDiscounts(bool hasFixedBraratroCardDiscounts, IOrderStub order)
        {
            if (disposed) throw new ObjectDisposedException("Edit session");
            var a = new SetOrderHasFixedBraratroCardDiscounts
            {
                HasFixedBraratroCardDiscounts = hasFixedBraratroCardDiscounts,
                Order = order
            };

            editActions.Add(a);
        }

        /// <summary>
        /// Stores the marking code of a product item; modifiers use the next member.
        /// </summary>
        public void ChangeOrderItemMarkingCode(string markingCode, IOrderStub order, IOrderProductItemStub orderItem)
        {
            if (disposed) throw new ObjectDisposedException("Edit session");
            var a = new ChangeOrderItemMarkingCode
            {
                MarkingCode = markingCode,
                Order = order,
                OrderItem = orderItem
            };

            editActions.Add(a);
        }

        /// <summary>
        /// The modifier variant stores its target under ModifierItem.
        /// </summary>
        public void ChangeOrderModifierItemMarkingCode(string markingCode, IOrderStub order, IOrderModifierItemStub modifierItem)
        {
            if (disposed) throw new ObjectDisposedException("Edit session");
            var a = new ChangeOrderModifierItemMarkingCode
            {
                MarkingCode = markingCode,
                Order = order,
                ModifierItem = modifierItem
            };

            editActions.Add(a);
        }

        /// <summary>
        /// Takes no code value, only the targets.
        /// </summary>
        public void SkipScanningOrderItemMarkingCode(IOrderStub order, IOrderProductItemStub orderItem)
        {
            if (disposed) throw new ObjectDisposedException("Edit session");
            var a = new SkipScanningOrderItemMarkingCode
            {
                Order = order,
                OrderItem = orderItem
            };

            editActions.Add(a);
        }

        /// <summary>
        /// The modifier variant of skipping the scan.
        /// </summary>
        public void SkipScanningOrderModifierItemMarkingCode(IOrderStub order, IOrderModifierItemStub modifierItem)
        {
            if (disposed) throw new ObjectDisposedException("Edit session");
            var a = new SkipScanningOrderModifierItemMarkingCode
            {
                Order = order,
                ModifierItem = modifierItem
            };

            editActions.Add(a);
        }

        /// <summary>
        /// The list of codes is assigned directly, for a product item.
        /// </summary>
        public void AddIdentifierCodesToOrderItemUnit(List<OrderItemIdentifierCode> codes, IOrderStub order, IOrderProductItemStub orderItem)
        {
            if (disposed) throw new ObjectDisposedException("Edit session");
            var a = new AddIdentifierCodesToOrderItemUnit
            {
                Codes = codes,
                Order = order,
                OrderItem = orderItem
            };

            editActions.Add(a);
        }

        /// <summary>
        /// The modifier variant, with the same shape.
        /// </summary>
        public void AddIdentifierCodesToModifierItemUnit(List<OrderItemIdentifierCode> codes, IOrderStub order, IOrderModifierItemStub modifierItem)
        {
            if (disposed) throw new ObjectDisposedException("Edit session");
            var a = new AddIdentifierCodesToModifierItemUnit
            {
                Codes = codes,
                Order = order,
                ModifierItem = modifierItem
            };

            editActions.Add(a);
        }

        /// <summary>
        /// Codes are named by their Guid ids.
        /// </summary>
        public void DeleteOrderItemIdentifierCodes(List<Guid> identifierCodeIds, IOrderStub order, IOrderProductItemStub orderItem)
        {
            if (disposed) throw new ObjectDisposedException("Edit session");
            var a = new DeleteOrderItemIdentifierCodes
            {
                IdentifierCodeIds = identifierCodeIds,
                Order = order,
                OrderItem = orderItem
            };
            editActions.Add(a);
        }

        /// <summary>
        /// The modifier variant of deleting codes by id.
        /// </summary>
        public void DeleteModifierItemIdentifierCodes(List<Guid> identifierCodeIds, IOrderStub order, IOrderModifierItemStub modifierItem)
        {
            if (disposed) throw new ObjectDisposedException("Edit session");
            var a = new DeleteModifierItemIdentifierCodes
            {
                IdentifierCodeIds = identifierCodeIds,
                Order = order,
                ModifierItem = modifierItem
            };

            editActions.Add(a);
        }

        /// <summary>
        /// The verification result is stored per code id and source key.
        /// </summary>
        public void ChangeOrderItemVerificationResult(Guid identifierCodeId, string sourceKey, CodeVerificationResult verificationResult, IOrderStub order, IOrderProductItemStub orderItem)
        {
            if (disposed) throw new ObjectDisposedException("Edit session");
            var a = new ChangeOrderItemVerificationResult
            {
                IdentifierCodeId = identifierCodeId,
                SourceKey = sourceKey,
                VerificationResult = verificationResult,
                Order = order,
                OrderItem = orderItem
            };

            editActions.Add(a);
        }

        /// <summary>
        /// The modifier variant, with the same fields.
        /// </summary>
        public void ChangeModifierItemVerificationResult(Guid identifierCodeId, string sourceKey, CodeVerificationResult verificationResult, IOrderStub order, IOrderModifierItemStub modifierItem)
        {
            if (disposed) throw new ObjectDisposedException("Edit session");
            var a = new ChangeModifierItemVerificationResult
            {
                IdentifierCodeId = identifierCodeId,
                SourceKey = sourceKey,
                VerificationResult = verificationResult,
                Order = order,
                ModifierItem = modifierItem
            };

            editActions.Add(a);
        }

        /// <inheritdoc />
        public INewStreetStub CreateStreet(Guid id, string name, ICity city)
        {
            // Unlike the void members, this returns a stub built by Record, so a later call in the
            // same session can name the new street before it exists.
            return Record<NewStreetStub>(new CreateStreetWithPredefinedId { Id = id, Name = name, City = city });
        }

        /// <inheritdoc />
        public INewClientStub CreateClient(Guid id, string name, List<PhoneDto> phones, string cardNumber, DateTime? dateCreated)
        {
            // The phone list is assigned directly, and dateCreated may be null.
            return Record<NewClientStub>(new CreateClient { Id = id, Name = name, Phones = phones, CardNumber = cardNumber, DateCreated = dateCreated });
        }

        /// <inheritdoc />
        public INewClientStub CreateClientWithOrganizationDetails(Guid id, string name, string counteragentName, string counteragentCode,
            string counteragentAccountingReasonCode, string counteragentAddress, string counteragentRecipientCode,
            string publicOrganizationProjectCode, string publicOrganizationTenderCode, string fullAddressPostCode,
            string fullAddressCountry, string fullAddressRegion, string fullAddressCity, string fullAddressStreet,
            string fullAddressHouse, string financiallyResponsiblePerson, DateTime? dateCreated)
        {
            // The arguments map one-to-one into same-named properties. Callers that pass them by
            // position must keep this order, because swapped strings compile without error.
            return Record<NewClientStub>(new CreateClientWithOrganizationDetails
            {
                Id = id,
                Name = name,
                CounteragentName = counteragentName,
                CounteragentCode = counteragentCode,
                CounteragentAccountingReasonCode = counteragentAccountingReasonCode,
                CounteragentAddress = counteragentAddress,
                CounteragentRecipientCode = counteragentRecipientCode,
                PublicOrganizationProjectCode = publicOrganizationProjectCode,
                PublicOrganizationTenderCode = publicOrganizationTenderCode,
                FullAddressPostCode = fullAddressPostCode,
                FullAddressCountry = fullAddressCountry,
                FullAddressRegion = fullAddressRegion,
                FullAddressCity = fullAddressCity,
                FullAddressStreet = fullAddressStreet,
                FullAddressHouse = fullAddressHouse,
                FinanciallyResponsiblePerson = financiallyResponsiblePerson,
                DateCreated = dateCreated
            });
        }

        /// <inheritdoc />
        public INewDeliveryOrderStub CreateDeliveryOrder(Guid id, Guid deliveryId, int? number, DateTime creationTime, string phone,
            AddressDto address, DateTime? expectedDeliverTime, IOrderType type, IClientStub client, IUser deliveryOperator,
            TimeSpan? duration, string zone, bool fixedRestrictions, bool hasFixedBraratroCardDiscounts, string phoneExtension)
        {
            // number is the order's number; the stub takes the session's (this.number).
            return Record<NewDeliveryOrderStub>(new CreateDeliveryOrderWithPredefinedId
            {
                Id = id,
                DeliveryId = deliveryId,
                Number = number,
                CreationTime = creationTime,
                Phone = phone,
                Address = address,
                ExpectedDeliverTime = expectedDeliverTime,
                Type = type,
                Client = client,
                DeliveryOperator = deliveryOperator,
                Duration = duration,
                Zone = zone,
                FixedRestrictions = fixedRestrictions,
                HasFixedBraratroCardDiscounts = hasFixedBraratroCardDiscounts,
                PhoneExtension = phoneExtension
            });
        }

        /// <inheritdoc />
        public INewOrderGuestItemStub AddOrderGuest(string name, IOrderStub order)
        {
            // This overload takes no id; the overload below records AddOrderGuestWithId with a
            // caller-chosen id.
            return Record<NewOrderGuestItemStub>(new AddOrderGuest { Name = name, Order = order });
        }

        /// <inheritdoc />
        public INewOrderGuestItemStub AddOrderGuest(Guid id, string name, IOrderStub order)
        {
            // Takes a caller-supplied Guid, so the guest's id is known before the action is
            // applied.
            return Record<NewOrderGuestItemStub>(new AddOrderGuestWithId { Id = id, Name = name, Order = order });
        }

        /// <inheritdoc />
        public INewOrderProductItemStub AddOrderProductItem(Guid id, decimal amount, IProduct product, IOrderStub order,
            IOrderGuestItemStub guest, IProductSize size, OrderItemCourse course, decimal? predefinedPrice = null)
        {
            // predefinedPrice defaults to null when omitted.
            return Record<NewOrderProductItemStub>(new AddOrderProductItemWithPredefinedId
            {
                Id = id, Amount = amount, Product = product, Order = order, Guest = guest, Size = size, Course = course, PredefinedPrice = predefinedPrice
            });
        }

        /// <inheritdoc />
        public INewOrderCompoundItemStub AddOrderCompoundItem(Guid id, IProduct product, IOrderStub order, IOrderGuestItemStub guest,
            IProductSize size, OrderItemCourse course)
        {
            // Takes no amount, unlike the product item.
            return Record<NewOrderCompoundItemStub>(new AddOrderCompoundItemWithPredefinedId
            {
                Id = id, Product = product, Order = order, Guest = guest, Size = size, Course = course
            });
        }

        /// <inheritdoc />
        public INewOrderCompoundItemComponentStub AddPrimaryComponent(Guid id, IProduct product, IOrderStub order,
            IOrderCompoundItemStub compoundItem, decimal? predefinedPrice = null)
        {
            // Primary and secondary components differ only in their action class.
            return Record<NewOrderCompoundItemComponentStub>(new AddPrimaryComponentWithPredefinedId
            {
                Id = id, Product = product, Order = order, CompoundItem = compoundItem, PredefinedPrice = predefinedPrice
            });
        }

        /// <inheritdoc />
        public INewOrderCompoundItemComponentStub AddSecondaryComponent(Guid id, IProduct product, IOrderStub order,
            IOrderCompoundItemStub compoundItem, decimal? predefinedPrice = null)
        {
            // Secondary component; its fields are the same as the primary's.
            return Record<NewOrderCompoundItemComponentStub>(new AddSecondaryComponentWithPredefinedId
            {
                Id = id, Product = product, Order = order, CompoundItem = compoundItem, PredefinedPrice = predefinedPrice
            });
        }

        /// <inheritdoc />
        public INewOrderModifierItemStub AddOrderModifierItem(Guid id, int amount, IProduct modifier, IProductGroup parentGroup,
            IOrderStub order, IOrderProductItemStub productItem, int? payableAmount = null, decimal? predefinedPrice = null)
        {
            // Three overloads choose the action class from the static type of the parent item: a
            // product item, a compound item or a compound component.
            return Record<NewOrderModifierItemStub>(new AddOrderModifierItemWithPredefinedId
            {
                Id = id, Amount = amount, Modifier = modifier, ParentGroup = parentGroup, Order = order, ProductItem = productItem,
                PayableAmount = payableAmount, PredefinedPrice = predefinedPrice
            });
        }

        /// <inheritdoc />
        public INewOrderModifierItemStub AddOrderModifierItem(Guid id, int amount, IProduct modifier, IProductGroup parentGroup,
            IOrderStub order, IOrderCompoundItemStub compoundItem, int? payableAmount = null, decimal? predefinedPrice = null)
        {
            // The compound-item overload stores its parent under CompoundItem.
            return Record<NewOrderModifierItemStub>(new AddOrderModifierItemToCompoundItemWithPredefinedId
            {
                Id = id, Amount = amount, Modifier = modifier, ParentGroup = parentGroup, Order = order, CompoundItem = compoundItem,
                PayableAmount = payableAmount, PredefinedPrice = predefinedPrice
            });
        }

        /// <inheritdoc />
        public INewOrderModifierItemStub AddOrderModifierItem(Guid id, int amount, IProduct modifier, IProductGroup parentGroup,
            IOrderStub order, IOrderCompoundItemComponentStub compoundItemComponent, int? payableAmount = null,
            decimal? predefinedPrice = null)
        {
            // The component overload stores its parent under Component.
            return Record<NewOrderModifierItemStub>(new AddOrderModifierItemToCompoundItemComponentWithPredefinedId
            {
                Id = id, Amount = amount, Modifier = modifier, ParentGroup = parentGroup, Order = order, Component = compoundItemComponent,
                PayableAmount = payableAmount, PredefinedPrice = predefinedPrice
            });
        }

        /// <inheritdoc />
        public INewOrderComboStub AddOrderCombo(Guid id, string name, int amount, decimal price, Guid sourceActionId, Guid programId,
            IDictionary<ComboGroupIdAndName, IOrderCookingItemStub> items, IOrderStub order, IOrderGuestItemStub guest,
            IProductSize size)
        {
            // The action keeps a read-only view of the items, copied here so that later changes of
            // the caller's dictionary don't reach the recorded action.
            return Record<NewOrderComboStub>(new AddOrderCombo
            {
                Id = id, Name = name, Amount = amount, Price = price, SourceActionId = sourceActionId, ProgramId = programId,
                ComboItems = items == null ? null : new Dictionary<ComboGroupIdAndName, IOrderCookingItemStub>(items),
                Order = order, Guest = guest, Size = size
            });
        }

        /// <inheritdoc />
        public INewPaymentItemStub AddPreliminaryPaymentItem(Guid id, decimal paymentSum, IPaymentItemAdditionalData additionalData,
            IPaymentType paymentType, IDeliveryOrderStub order, IOrderGuestItemStub guest)
        {
            // Takes a delivery order stub, like DeletePreliminaryPaymentItem.
            return Record<NewPaymentItemStub>(new AddPreliminaryPaymentItemWithPredefinedId
            {
                Id = id, PaymentSum = paymentSum, AdditionalData = additionalData, PaymentType = paymentType, Order = order, Guest = guest
            });
        }

        /// <inheritdoc />
        public INewPaymentItemStub AddExternalPaymentItem(Guid id, decimal paymentSum, bool isProcessed,
            IPaymentItemAdditionalData additionalData, OrganizationDetailsInfo organizationDetailsInfo, IPaymentType paymentType,
            IOrderStub order, IOrderGuestItemStub guest, IAdditionalCurrency currency)
        {
            // Records the processed flag and the organization details along with the currency.
            return Record<NewPaymentItemStub>(new AddExternalPaymentItemWithPredefinedId
            {
                Id = id, PaymentSum = paymentSum, IsProcessed = isProcessed, AdditionalData = additionalData,
                OrganizationDetailsInfo = organizationDetailsInfo, PaymentType = paymentType, Order = order, Guest = guest, Currency = currency
            });
        }

        /// <inheritdoc />
        public INewPaymentItemStub AddExternalFiscalizedPaymentItem(Guid id, decimal paymentSum, IPaymentItemAdditionalData additionalData,
            IPaymentType paymentType, IOrderStub order, IOrderGuestItemStub guest, IAdditionalCurrency currency)
        {
            // Has no processed flag and no organization details, unlike the external variant.
            return Record<NewPaymentItemStub>(new AddExternalFiscalizedPaymentItemWithPredefinedId
            {
                Id = id, PaymentSum = paymentSum, AdditionalData = additionalData, PaymentType = paymentType, Order = order, Guest = guest,
                Currency = currency
            });
        }

        /// <summary>
        /// Appends the action, as every recording member does (a disposed session gains none), and
        /// returns the stub of what it creates: this session's number and the action's index.
        /// </summary>
        private TStub Record<TStub>(IEditActionBase action) where TStub : NewEntityStub, new()
        {
            // Checked before the append. A disposed session throws after the caller has built the
            // action object, but before that object joins the list.
            if (disposed) throw new ObjectDisposedException("Edit session");
            editActions.Add(action);
            // Count - 1 is the new action's own index. In a session numbered 7 that already holds
            // two actions, this one lands at index 2 and the stub gets SessionNumber 7,
            // ActionNumber 2. Void recording calls also take indexes, so they shift the numbers of
            // later stubs.
            return new TStub { SessionNumber = number, ActionNumber = editActions.Count - 1 };
        }
    }

    /// <summary>
    /// An edit action the session records: the host checks its arguments, locks what it names,
    /// asks for its permissions, checks its stubs, then writes its changes (the order of the
    /// explicit members every action class implements).
    /// </summary>
    internal interface IEditActionBase
    {
        /// <summary>The action's name in logs and errors.</summary>
        string Description { get; }

        /// <summary>Ids of the existing entities the action edits (they are locked first).</summary>
        IEnumerable<Guid> GetLockableEntitiesIds();

        /// <summary>The permissions the action needs.</summary>
        IEnumerable<Brarovo.Data.Permission> GetRequiredPermissions();

        /// <summary>Checks the arguments before any entity is locked or resolved; throws when one is wrong.</summary>
        void PreCheckArguments(SessionContext context);

        /// <summary>Checks the stubs the action names against the session and the actions before it.</summary>
        void CheckEntityStubs(int sessionNumber, int actionIndex);

        /// <summary>
        /// Applies the changes: entities created by earlier actions by their index, and the
        /// results by action number.
        /// </summary>
        void WriteChanges(SessionContext context, IDictionary<int, object> createdEntities, IDictionary<int, IActionResult> actionNumbersToCreatedApiEntities, int actionIndex);
    }
}
