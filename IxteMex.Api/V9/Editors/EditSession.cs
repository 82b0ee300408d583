/*
 * Collects order, delivery, client, street, reserve and journal-event edits as a list of action
 * objects, without applying any of them. Each public recording method first checks the disposed
 * flag, then builds one action from its arguments and appends it to editActions, so the list holds
 * actions in call order. The recorded actions are read back through Actions as IEditActionBase
 * items, whose members take a SessionContext, a session number and an action index. Dispose only
 * sets a flag; after it, each recording method, Actions and HasChanges throw
 * ObjectDisposedException, while Number still answers. Types come from the assembly bound to the
 * IxteMexApiV9 extern alias, and IEditSession names that assembly's interface rather than any
 * local one.
 */
extern alias IxteMexApiV9;
#pragma warning disable 1591
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

using IxteMexApiV9::IxteMex.Api.Data.Assortment;
using IxteMex.Api.Attributes.JetBrains;
using IxteMexApiV9::IxteMex.Api.Data.Common;
using IxteMexApiV9::IxteMex.Api.Data.Organization;
using IxteMexApiV9::IxteMex.Api.Editors.Stubs;
using IxteMexApiV9::IxteMex.Api.Data.Orders;
using IxteMexApiV9::IxteMex.Api.Data.Brd;
using IxteMexApiV9::IxteMex.Api.Data.Organization.Sections;
using IxteMexApiV9::IxteMex.Api.Data.Payments;
using IxteMexApiV9::IxteMex.Api.Data.Security;
using IEditSession = IxteMexApiV9::IxteMex.Api.Editors.IEditSession;
using IxteMex.Api.V9.Editors.Actions;

namespace IxteMex.Api.V9.Editors
{
    [Serializable]
    [DataContract]
    public sealed partial class EditSession : IEditSession, IDisposable
    {
        /// <summary>
        /// The recorded actions in call order; the session's number goes into every stub it hands
        /// out; once disposed, it records and shows nothing (the fields V8's and V10's session declare).
        /// </summary>
        private readonly List<IEditActionBase> editActions;
        /// <summary>
        /// Set once by the constructor and returned by Number. Nothing else in this class reads it,
        /// and it stays readable after Dispose.
        /// </summary>
        private readonly int number;
        /// <summary>
        /// Starts false, and only Dispose sets it. Nothing resets it, so once set, the session can
        /// no longer record or list actions.
        /// </summary>
        private bool disposed;

        #region IEditSession Members
        /// <summary>
        /// True as soon as one action is recorded, whether or not that action changes anything:
        /// setting the same zone twice still counts, and so does a rename to the current name. It
        /// reads through Actions rather than the field, so after Dispose it throws instead of
        /// answering false.
        /// </summary>
        public bool HasChanges
        {
            get { return Actions.Any(); }
        }

        /// <summary>
        /// Stores the attribute name, value and journal event stub as given. A null or empty name
        /// is not rejected, and setting the same attribute twice leaves two actions, in call order.
        /// </summary>
        public void SetJournalEventAttribute(string attributeName, string value, INewJournalEventStub journalEvent)
        {
            // The same guard opens each recording method. Because it runs before the action is
            // built, a disposed session neither allocates nor appends, and the caller gets
            // ObjectDisposedException with "Edit session" as the object name.
            if (disposed)
            {
                throw new ObjectDisposedException("Edit session");
            }

            var action = new SetJournalEventAttribute
                         {
                             AttributeName = attributeName,
                             Value = value,
                             JournalEvent = journalEvent
                         };
            // Appends to the end, so position in the list equals call order. The list is never
            // sorted, merged or deduplicated, and nothing here limits its length.
            editActions.Add(action);
        }

        /// <summary>
        /// Records a link between an order stub and a new journal event stub. The session does not
        /// check that either stub belongs to it or refers to anything that exists yet.
        /// </summary>
        public void AttachToJournalEvent(IOrderStub order, INewJournalEventStub journalEvent)
        {
            if (disposed)
            {
                throw new ObjectDisposedException("Edit session");
            }

            var action = new AttachOrderToJournalEvent
                         {
                             Order = order,
                             JournalEvent = journalEvent
                         };
            editActions.Add(action);
        }
        #endregion

        #region Internal
        /// <summary>
        /// Accepts any int, including zero or a negative value. Nothing compares it with other
        /// sessions, so two sessions built with the same number are indistinguishable by Number.
        /// </summary>
        public EditSession(int number)
        {
            // The list starts empty, so HasChanges is false until the first recording call
            // succeeds.
            editActions = new List<IEditActionBase>();
            this.number = number;
        }

        /// <summary>
        /// Only raises the flag. The recorded actions stay in the list but can no longer be reached
        /// through Actions. A second call is harmless because it just sets true again.
        /// </summary>
        public void Dispose()
        {
            disposed = true;
        }

        /// <summary>
        /// Still answers after Dispose, unlike Actions and HasChanges, because it reads the field
        /// directly and skips the flag check.
        /// </summary>
        public int Number
        {
            get { return number; }
        }

        /// <summary>
        /// Returns the live list typed as read-only rather than a snapshot, so a reference taken
        /// earlier also shows actions added later. The property is internal, so code outside the
        /// assembly cannot read the recorded actions this way.
        /// </summary>
        internal IReadOnlyList<IEditActionBase> Actions
        {
            get
            {
                // Throwing here, rather than returning an empty list, keeps a disposed session
                // from looking like a session with no changes.
                if (disposed)
                    throw new ObjectDisposedException("Edit session");
                return editActions;
            }
        }
        #endregion

        /// <summary>
        /// Only the delivery order stub is stored; the session supplies nothing about what is
        /// added. Two calls record two separate actions.
        /// </summary>
        public void AddDeliveryAutoAddition(IDeliveryOrderStub order)
        {
            if (disposed)
            {
                throw new ObjectDisposedException("Edit session");
            }

            var action = new AddDeliveryAutoAddition { Order = order };
            
            editActions.Add(action);
        }

        /// <summary>
        /// The hash string is stored as passed. Null, empty or repeated values are not rejected,
        /// and the session computes nothing from it.
        /// </summary>
        public void ChangeDeliveryLastVerifiedRestrictionsHash(string lastVerifiedDeliveryRestrictionsHash, IDeliveryOrderStub order)
        {
            if (disposed)
            {
                throw new ObjectDisposedException("Edit session");
            }

            var action = new ChangeDeliveryLastVerifiedRestrictionsHash
                         {
                             LastVerifiedDeliveryRestrictionsHash = lastVerifiedDeliveryRestrictionsHash,
                             Order = order
                         };

            editActions.Add(action);
        }

        /// <summary>
        /// The duration is nullable, so passing null records an action carrying no duration.
        /// Negative spans are not rejected here.
        /// </summary>
        public void ChangeDeliveryExpectedDuration(TimeSpan? expectedDeliveryDuration, IDeliveryOrderStub order)
        {
            if (disposed)
            {
                throw new ObjectDisposedException("Edit session");
            }

            var action = new ChangeDeliveryExpectedDuration { ExpectedDeliveryDuration = expectedDeliveryDuration, Order = order, };

            editActions.Add(action);
        }

        /// <summary>
        /// The zone may be null, as the annotation allows. Null is stored like any other value, and
        /// an empty string is not treated as null.
        /// </summary>
        public void ChangeDeliveryZone([CanBeNull] string zone, IDeliveryOrderStub order)
        {
            if (disposed)
            {
                throw new ObjectDisposedException("Edit session");
            }

            var action = new ChangeDeliveryZone { Zone = zone, Order = order };

            editActions.Add(action);
        }

        /// <summary>
        /// Stores the flag and the order together. Recording true and then false leaves both
        /// actions, and the later one comes after the earlier one in Actions.
        /// </summary>
        public void ChangeDeliveryFixedRestrictions(bool fixedRestrictions, IDeliveryOrderStub order)
        {
            if (disposed)
            {
                throw new ObjectDisposedException("Edit session");
            }

            var action = new ChangeDeliveryFixedRestrictions { FixedRestrictions = fixedRestrictions, Order = order };

            editActions.Add(action);
        }

        /// <summary>
        /// Records only the order stub. Calling it for an order that is already of that kind is not
        /// detected by the session.
        /// </summary>
        public void ConvertToTableServiceOrder(IOrderStub order)
        {
            if (disposed)
            {
                throw new ObjectDisposedException("Edit session");
            }

            var action = new ConvertToTableServiceOrder { Order = order };

            editActions.Add(action);
        }

        /// <summary>
        /// Stores the order type object and the order stub. A null type is not rejected by the
        /// session.
        /// </summary>
        public void SetOrderType(IOrderType type, IOrderStub order)
        {
            if (disposed)
            {
                throw new ObjectDisposedException("Edit session");
            }

            var action = new SetOrderType { Type = type, Order = order };

            editActions.Add(action);
        }

        /// <summary>
        /// The pricing time is nullable, so a null value is stored as an action without a time.
        /// Nothing is compared with the order's creation or the current clock.
        /// </summary>
        public void ChangeOrderPricingTime(DateTime? pricingTime, IOrderStub order)
        {
            if (disposed)
            {
                throw new ObjectDisposedException("Edit session");
            }

            var action = new ChangeOrderPricingTime() { PricingTime = pricingTime, Order = order };

            editActions.Add(action);
        }

        /// <summary>
        /// The coupon list may be null. A null list and an empty list are both stored as given, so
        /// they stay distinguishable in the action.
        /// </summary>
        public void ChangeOrderBraratroCard5Coupons([CanBeNull] List<string> braratroCard5Coupons, IOrderStub order)
        {
            if (disposed)
            {
                throw new ObjectDisposedException("Edit session");
            }

            var action = new ChangeOrderBraratroCard5Coupons() { BraratroCard5Coupons = braratroCard5Coupons, Order = order };

            editActions.Add(action);
        }

        /// <summary>
        /// The count is stored unchecked: zero, negative or very large values all produce an
        /// action. For example, passing -1 records EstimatedGuestsCount -1.
        /// </summary>
        public void ChangeEstimatedOrderGuestsCount(int estimatedGuestsCount, IOrderStub order)
        {
            if (disposed)
            {
                throw new ObjectDisposedException("Edit session");
            }

            var action = new ChangeEstimatedOrderGuestsCount { EstimatedGuestsCount = estimatedGuestsCount, Order = order };

            editActions.Add(action);
        }

        /// <summary>
        /// Stores the key, the item and the order. Adding the same key twice records two actions;
        /// the session does not compare keys.
        /// </summary>
        public void AddOrderExternalData(string key, ExternalDataItem externalDataItem, IOrderStub order)
        {
            if (disposed)
            {
                throw new ObjectDisposedException("Edit session");
            }

            var action = new AddOrderExternalData { Key = key, ExternalDataItem = externalDataItem, Order = order };

            editActions.Add(action);
        }

        /// <summary>
        /// Records deletion by key alone. If an add and a delete for the same key are recorded,
        /// their order in Actions is the order of the calls.
        /// </summary>
        public void DeleteOrderExternalData(string key, IOrderStub order)
        {
            if (disposed)
            {
                throw new ObjectDisposedException("Edit session");
            }

            var action = new DeleteOrderExternalData { Key = key, Order = order };

            editActions.Add(action);
        }

        /// <summary>
        /// The amount is a decimal and is not checked for sign or zero, so 0 or -1.5 are stored as
        /// given.
        /// </summary>
        public void ChangeOrderCookingItemAmount(decimal amount, IOrderCookingItemStub cookingItem, IOrderStub order)
        {
            if (disposed)
            {
                throw new ObjectDisposedException("Edit session");
            }

            var action = new ChangeOrderCookingItemAmount {Amount = amount, CookingItem = cookingItem, Order = order};

            editActions.Add(action);
        }

        /// <summary>
        /// Stores course, cooking item and order. The session does not check that the cooking item
        /// belongs to the order.
        /// </summary>
        public void ChangeOrderCookingItemCourse(OrderItemCourse course, IOrderCookingItem cookingItem, IOrderStub order)
        {
            if (disposed)
            {
                throw new ObjectDisposedException("Edit session");
            }

            var action = new ChangeOrderCookingItemCourse { Course = course, CookingItem = cookingItem, Order = order };

            editActions.Add(action);
        }

        /// <summary>
        /// Stores size, cooking item and order. A null size is not rejected here.
        /// </summary>
        public void ChangeOrderCookingItemSize(IProductSize size, IOrderCookingItem cookingItem, IOrderStub order)
        {
            if (disposed)
            {
                throw new ObjectDisposedException("Edit session");
            }

            var action = new ChangeOrderCookingItemSize { Size = size, CookingItem = cookingItem, Order = order };

            editActions.Add(action);
        }

        /// <summary>
        /// Stores the product, destination guest and order. Moving an item to the guest it already
        /// has is not detected by the session.
        /// </summary>
        public void MoveOrderItemToAnotherGuest(IOrderRootItemStub product, IOrderGuestItemStub destinationGuest, IOrderStub order)
        {
            if (disposed)
            {
                throw new ObjectDisposedException("Edit session");
            }

            var action = new MoveOrderItemToAnotherGuest { Product = product, DestinationGuest = destinationGuest, Order = order };

            editActions.Add(action);
        }

        /// <summary>
        /// This overload and the next two share a name and the first five parameter positions; the
        /// compiler picks one from the static type of the third argument. A product item stub gives
        /// ChangeOrderModifierItemAmount, a compound item stub gives
        /// ChangeCompoundCommonModifierAmount, and a compound component stub gives
        /// ChangeCompoundComponentModifierAmount.
        /// </summary>
        public void ChangeOrderModifierItemAmount(int amount, IOrderStub order, IOrderProductItemStub orderItem,
            IOrderModifierItemStub modifier, int? payableAmount = null)
        {
            if (disposed)
            {
                throw new ObjectDisposedException("Edit session");
            }

            // Amount and PayableAmount are stored unchanged. If payableAmount is omitted, the
            // action carries null: a call with amount 3 only records Amount 3 and PayableAmount
            // null.
            var action = new ChangeOrderModifierItemAmount()
                {
                    Amount = amount,
                    PayableAmount = payableAmount,
                    Order = order,
                    OrderItem = orderItem,
                    Modifier = modifier
                };

            editActions.Add(action);
        }

        /// <summary>
        /// The compound-item overload stores the stub in OrderItem, like the product overload, but
        /// builds a different action type. This makes the static argument type the only thing
        /// separating the two cases.
        /// </summary>
        public void ChangeOrderModifierItemAmount(int amount, IOrderStub order, IOrderCompoundItemStub orderItem,
            IOrderModifierItemStub modifier, int? payableAmount = null)
        {
            if (disposed)
            {
                throw new ObjectDisposedException("Edit session");
            }

            var action = new ChangeCompoundCommonModifierAmount()
                {
                    Amount = amount,
                    PayableAmount = payableAmount,
                    Order = order,
                    OrderItem = orderItem,
                    Modifier = modifier
                };

            editActions.Add(action);
        }

        /// <summary>
        /// The component overload stores its stub in CompoundComponent rather than OrderItem.
        /// Otherwise it carries the same amount, payable amount, order and modifier.
        /// </summary>
        public void ChangeOrderModifierItemAmount(int amount, IOrderStub order,
            IOrderCompoundItemComponentStub compoundComponent, IOrderModifierItemStub modifier, int? payableAmount = null)
        {
            if (disposed)
            {
                throw new ObjectDisposedException("Edit session");
            }

            var action = new ChangeCompoundComponentModifierAmount()
            {
                Amount = amount,
                PayableAmount = payableAmount,
                Order = order,
                CompoundComponent = compoundComponent,
                Modifier = modifier
            };

            editActions.Add(action);
        }

        /// <summary>
        /// Records serving one cooking item. Serving it again records another action; the session
        /// keeps no served state.
        /// </summary>
        public void ServeOrderCookingItem(IOrderCookingItemStub cookingItem, IOrderStub order)
        {
            if (disposed)
            {
                throw new ObjectDisposedException("Edit session");
            }

            var action = new ServeOrderCookingItem { CookingItem = cookingItem, Order = order };

            editActions.Add(action);
        }

        /// <summary>
        /// The counterpart of ServeOrderCookingItem. A serve followed by an unserve leaves both
        /// actions, in that order.
        /// </summary>
        public void UnserveOrderCookingItem(IOrderCookingItemStub cookingItem, IOrderStub order)
        {
            if (disposed)
            {
                throw new ObjectDisposedException("Edit session");
            }

            var action = new UnserveOrderCookingItem { CookingItem = cookingItem, Order = order };

            editActions.Add(action);
        }

        /// <summary>
        /// The list is stored as given, so an empty list or a list with one item still records an
        /// action. Duplicate entries are not removed.
        /// </summary>
        public void GroupOrderCookingItems(IReadOnlyList<IOrderCookingItemStub> cookingItems, IOrderStub order)
        {
            if (disposed)
            {
                throw new ObjectDisposedException("Edit session");
            }

            var action = new GroupOrderCookingItems { CookingItems = cookingItems, Order = order };

            editActions.Add(action);
        }

        /// <summary>
        /// Mirrors GroupOrderCookingItems with the same list and order parameters but a separate
        /// action type.
        /// </summary>
        public void UngroupOrderCookingItems(IReadOnlyList<IOrderCookingItemStub> cookingItems, IOrderStub order)
        {
            if (disposed)
            {
                throw new ObjectDisposedException("Edit session");
            }

            var action = new UngroupOrderCookingItems{ CookingItems = cookingItems, Order = order };

            editActions.Add(action);
        }

        /// <summary>
        /// Stores the order stub and the guest. The session does not check that the guest is in
        /// that order or that the guest has no items.
        /// </summary>
        public void DeleteOrderGuest(IOrderStub order, IOrderGuestItem guest)
        {
            if (disposed)
            {
                throw new ObjectDisposedException("Edit session");
            }

            var action = new DeleteOrderGuest { Order = order, Guest = guest };

            editActions.Add(action);
        }

        /// <summary>
        /// The guest is named by Guid here, not by stub. Guid.Empty and a null or empty newName are
        /// not rejected.
        /// </summary>
        public void RenameOrderGuest(Guid id, string newName, IOrderStub order)
        {
            if (disposed)
            {
                throw new ObjectDisposedException("Edit session");
            }

            var action = new RenameOrderGuest { Id = id, NewName = newName, Order = order };

            editActions.Add(action);
        }

        /// <summary>
        /// Stores the order and the root item. The variant for printed items is
        /// DeletePrintedOrderItems, which also takes a comment and WriteoffOptions.
        /// </summary>
        public void DeleteOrderItem(IOrderStub order, IOrderRootItem orderItem)
        {
            if (disposed)
            {
                throw new ObjectDisposedException("Edit session");
            }

            var action = new DeleteOrderItem { Order = order, OrderItem = orderItem };

            editActions.Add(action);
        }

        /// <summary>
        /// This overload and the next two are chosen by the static type of orderItem. A product
        /// item stub gives DeleteOrderModifierItem, a compound item stub gives
        /// DeleteOrderModifierItemFromCompoundItem, and a compound component stub gives
        /// DeleteOrderModifierItemFromCompoundItemComponent.
        /// </summary>
        public void DeleteOrderModifierItem(IOrderStub order, IOrderProductItemStub orderItem, IOrderModifierItem modifier)
        {
            if (disposed)
            {
                throw new ObjectDisposedException("Edit session");
            }

            var action = new DeleteOrderModifierItem { Order = order, OrderItem = orderItem, Modifier = modifier };

            editActions.Add(action);
        }

        /// <summary>
        /// Builds the compound-item action with the same three property names as the product
        /// overload, so only the action type tells the cases apart.
        /// </summary>
        public void DeleteOrderModifierItem(IOrderStub order, IOrderCompoundItemStub orderItem, IOrderModifierItem modifier)
        {
            if (disposed)
            {
                throw new ObjectDisposedException("Edit session");
            }

            var action = new DeleteOrderModifierItemFromCompoundItem { Order = order, OrderItem = orderItem, Modifier = modifier };

            editActions.Add(action);
        }

        /// <summary>
        /// Builds the compound-component action. As in its sibling overloads, the stub goes into
        /// OrderItem.
        /// </summary>
        public void DeleteOrderModifierItem(IOrderStub order, IOrderCompoundItemComponentStub orderItem, IOrderModifierItem modifier)
        {
            if (disposed)
            {
                throw new ObjectDisposedException("Edit session");
            }

            var action = new DeleteOrderModifierItemFromCompoundItemComponent { Order = order, OrderItem = orderItem, Modifier = modifier };

            editActions.Add(action);
        }

        /// <summary>
        /// Several root items go into one action with one comment and one set of WriteoffOptions.
        /// An empty list is stored as given.
        /// </summary>
        public void DeletePrintedOrderItems(string comment, WriteoffOptions writeoffOptions, IOrderStub order,
            IReadOnlyList<IOrderRootItemStub> orderItems)
        {
            if (disposed)
            {
                throw new ObjectDisposedException("Edit session");
            }

            var action = new DeletePrintedOrderItems { Comment = comment, WriteoffOptions = writeoffOptions, Order = order, OrderItems = orderItems };

            editActions.Add(action);
        }

        /// <summary>
        /// Handles one modifier of one product item, with its own comment and WriteoffOptions. The
        /// stubs go into OrderItemProduct and OrderModifierItem.
        /// </summary>
        public void DeletePrintedOrderModifierItem(string comment, WriteoffOptions writeoffOptions, IOrderStub order, IOrderProductItemStub orderItemProduct, IOrderModifierItemStub orderModifierItem)
        {
            if (disposed)
            {
                throw new ObjectDisposedException("Edit session");
            }

            var action = new DeletePrintedOrderModifierItem { Comment = comment, WriteoffOptions = writeoffOptions, Order = order, OrderItemProduct = orderItemProduct, OrderModifierItem = orderModifierItem };

            editActions.Add(action);
        }

        /// <summary>
        /// Stores the comment text for one cooking item. A null or empty comment is stored as
        /// passed rather than turned into a deletion.
        /// </summary>
        public void ChangeOrderItemComment(string comment, IOrderStub order, IOrderCookingItemStub cookingItem)
        {
            if (disposed)
            {
                throw new ObjectDisposedException("Edit session");
            }

            var action = new ChangeOrderItemComment { Comment = comment, Order = order, CookingItem = cookingItem };

            editActions.Add(action);
        }

        /// <summary>
        /// Deleting a comment is its own action, separate from setting an empty comment through
        /// ChangeOrderItemComment.
        /// </summary>
        public void DeleteOrderItemComment(IOrderStub order, IOrderCookingItemStub cookingItem)
        {
            if (disposed)
            {
                throw new ObjectDisposedException("Edit session");
            }

            var action = new DeleteOrderItemComment { Order = order, CookingItem = cookingItem };

            editActions.Add(action);
        }

        /// <summary>
        /// The printed-item variant of DeleteOrderItemComment, with the same parameters but its own
        /// action type.
        /// </summary>
        public void DeletePrintedOrderItemComment(IOrderStub order, IOrderCookingItemStub cookingItem)
        {
            if (disposed)
            {
                throw new ObjectDisposedException("Edit session");
            }

            var action = new DeletePrintedOrderItemComment { Order = order, CookingItem = cookingItem };

            editActions.Add(action);
        }

        /// <summary>
        /// The waiter may be null, as the annotation allows, and null is stored like any other
        /// value. This call targets one root item, while ChangeOrderWaiter targets the whole order.
        /// </summary>
        public void ChangeOrderItemWaiter(IOrderStub order, IOrderRootItemStub orderItem, [CanBeNull] IUser waiter)
        {
            if (disposed)
            {
                throw new ObjectDisposedException("Edit session");
            }

            var action = new ChangeOrderItemWaiter { Order = order, OrderItem = orderItem, Waiter = waiter };

            editActions.Add(action);
        }

        /// <summary>
        /// Takes the waiter last, and the waiter may be null. A null waiter is stored as given.
        /// </summary>
        public void ChangeOrderWaiter(IOrderStub order, [CanBeNull] IUser waiter)
        {
            if (disposed)
            {
                throw new ObjectDisposedException("Edit session");
            }

            var action = new ChangeOrderWaiter { Order = order, Waiter = waiter };

            editActions.Add(action);
        }

        /// <summary>
        /// Stores the discount type and the order. Adding the same type twice records two actions.
        /// </summary>
        public void AddDiscount(IDiscountType discount, IOrderStub order)
        {
            if (disposed)
            {
                throw new ObjectDisposedException("Edit session");
            }

            var action = new AddDiscount { Discount = discount, Order = order };

            editActions.Add(action);
        }

        /// <summary>
        /// The sum is a decimal that is not checked for sign or against the order total. For
        /// example, 0 or -10 is stored as given.
        /// </summary>
        public void AddFlexibleSumDiscount(decimal sum, IDiscountType discount, IOrderStub order)
        {
            if (disposed)
            {
                throw new ObjectDisposedException("Edit session");
            }

            var action = new AddFlexibleSumDiscount { Sum = sum, Discount = discount, Order = order };

            editActions.Add(action);
        }

        /// <summary>
        /// Stores the card number together with the discount card object. The session does not
        /// compare the string with the card.
        /// </summary>
        public void AddDiscountByCardNumber(string cardNumber, IOrderStub order, IDiscountCard discountCard)
        {
            if (disposed)
            {
                throw new ObjectDisposedException("Edit session");
            }

            var action = new AddDiscountByCardNumber { CardNumber = cardNumber, Order = order, DiscountCard = discountCard };

            editActions.Add(action);
        }

        /// <summary>
        /// Combines a card number with a flexible sum. The argument order (card, sum, order, card
        /// object) differs from AddFlexibleSumDiscount, which starts with the sum.
        /// </summary>
        public void AddFlexibleSumDiscountByCardNumber(string cardNumber, decimal sum, IOrderStub order, IDiscountCard discountCard)
        {
            if (disposed)
            {
                throw new ObjectDisposedException("Edit session");
            }

            var action = new AddFlexibleSumDiscountByCardNumber { CardNumber = cardNumber, Sum = sum, Order = order, DiscountCard = discountCard };

            editActions.Add(action);
        }

        /// <summary>
        /// The whole collection goes into one action. An empty collection still records an action.
        /// </summary>
        public void AddCardLoyaltyDiscounts(IReadOnlyCollection<CardLoyaltyDiscount> discounts, IOrderStub order)
        {
            if (disposed)
            {
                throw new ObjectDisposedException("Edit session");
            }

            var action = new AddCardLoyaltyDiscounts { Discounts = discounts, Order = order };

            editActions.Add(action);
        }

        /// <summary>
        /// One of two overloads with this name. This one names items through three separate stub
        /// lists for products, modifiers and components, and builds ChangeSelectiveDiscount.
        /// </summary>
        public void ChangeSelectiveDiscount(IOrderStub order, IDiscountType discountType,
            IReadOnlyList<IOrderProductItemStub> products, IReadOnlyList<IOrderModifierItemStub> modifiers,
            IReadOnlyList<IOrderCompoundItemComponentStub> components)
        {
            if (disposed)
            {
                throw new ObjectDisposedException("Edit session");
            }

            var action = new ChangeSelectiveDiscount
            {
                Order = order,
                DiscountType = discountType,
                Products = products,
                Modifiers = modifiers,
                Components = components
            };

            editActions.Add(action);
        }

        /// <summary>
        /// This overload takes pairs of item id and sum with the order first among the other
        /// parameters, and builds ChangeSelectiveDiscountWithSeparateSums instead. Pairs with
        /// repeated ids or negative sums are not filtered.
        /// </summary>
        public void ChangeSelectiveDiscount(IReadOnlyList<(Guid, decimal)> itemsIdWithSum, IOrderStub order,
            IDiscountType discountType)
        {
            if (disposed)
            {
                throw new ObjectDisposedException("Edit session");
            }

            var action = new ChangeSelectiveDiscountWithSeparateSums
            {
                ItemsIdWithSum = itemsIdWithSum,
                Order = order,
                DiscountType = discountType
            };

            editActions.Add(action);
        }

        /// <summary>
        /// Deletes by discount item, not by discount type, so two items of the same type are
        /// removed by separate calls.
        /// </summary>
        public void DeleteDiscount(IDiscountItem discountItem, IOrderStub order)
        {
            if (disposed)
            {
                throw new ObjectDisposedException("Edit session");
            }

            var action = new DeleteDiscount { DiscountItem = discountItem, Order = order };

            editActions.Add(action);
        }

        /// <summary>
        /// The minimum and maximum are nullable and are not compared with paymentSum. For example,
        /// a sum of 50 with a minimum of 100 is stored unchanged.
        /// </summary>
        public void ChangePaymentItemSum(decimal paymentSum, decimal? minPaymentSum, decimal? maxPaymentSum, 
            IPaymentItemStub paymentItem, IOrderStub order)
        {
            if (disposed)
            {
                throw new ObjectDisposedException("Edit session");
            }

            var action = new ChangePaymentItemSum { PaymentSum = paymentSum, MinPaymentSum = minPaymentSum, MaxPaymentSum = maxPaymentSum,
                                                    PaymentItem = paymentItem, Order = order };

            editActions.Add(action);
        }

        /// <summary>
        /// Unlike ChangePaymentItemSum, this takes no minimum or maximum, only the sum, the payment
        /// item and the order.
        /// </summary>
        public void ChangePreliminaryPaymentItemSum(decimal paymentSum, IPaymentItemStub paymentItem, IOrderStub order)
        {
            if (disposed)
            {
                throw new ObjectDisposedException("Edit session");
            }

            var action = new ChangePreliminaryPaymentItemSum { PaymentSum = paymentSum, 
                                                               PaymentItem = paymentItem, Order = order };

            editActions.Add(action);
        }

        /// <summary>
        /// Stores the custom data string as given, with null and empty allowed. This is one of
        /// three similar methods that differ only in the action type built.
        /// </summary>
        public void ChangePaymentItemCustomData(string customData, IPaymentItemStub paymentItem, IOrderStub order)
        {
            if (disposed)
            {
                throw new ObjectDisposedException("Edit session");
            }

            var action = new ChangePaymentItemCustomData { CustomData = customData, PaymentItem = paymentItem, Order = order};

            editActions.Add(action);
        }

        /// <summary>
        /// Same parameters as ChangePaymentItemCustomData, but builds the action for preliminary
        /// payment items.
        /// </summary>
        public void ChangePreliminaryPaymentItemCustomData(string customData, IPaymentItemStub paymentItem, IOrderStub order)
        {
            if (disposed)
            {
                throw new ObjectDisposedException("Edit session");
            }

            var action = new ChangePreliminaryPaymentItemCustomData { CustomData = customData, PaymentItem = paymentItem, Order = order };

            editActions.Add(action);
        }

        /// <summary>
        /// Same parameters as ChangePaymentItemCustomData, but builds the action for external
        /// payment items.
        /// </summary>
        public void ChangeExternalPaymentItemCustomData(string customData, IPaymentItemStub paymentItem, IOrderStub order)
        {
            if (disposed)
            {
                throw new ObjectDisposedException("Edit session");
            }

            var action = new ChangeExternalPaymentItemCustomData { CustomData = customData, PaymentItem = paymentItem, Order = order };

            editActions.Add(action);
        }

         /// <summary>
         /// Takes the payment item, not a stub, plus the order stub. The session does not check
         /// that the item belongs to that order.
         /// </summary>
         public void DeletePaymentItem(IPaymentItem paymentItem, IOrderStub order)
        {
            if (disposed)
            {
                throw new ObjectDisposedException("Edit session");
            }

            var action = new DeletePaymentItem { PaymentItem = paymentItem, Order = order };

            editActions.Add(action);
        }

        /// <summary>
        /// The only payment-deletion method here that requires a delivery order stub rather than a
        /// general order stub.
        /// </summary>
        public void DeletePreliminaryPaymentItem(IPaymentItem paymentItem, IDeliveryOrderStub order)
        {
            if (disposed)
            {
                throw new ObjectDisposedException("Edit session");
            }

            var action = new DeletePreliminaryPaymentItem { PaymentItem = paymentItem, Order = order };

            editActions.Add(action);
        }

        /// <summary>
        /// Builds DeleteExternalPaymentItem with the same parameters as DeletePaymentItem.
        /// </summary>
        public void DeleteExternalPaymentItem(IPaymentItem paymentItem, IOrderStub order)
        {
            if (disposed)
            {
                throw new ObjectDisposedException("Edit session");
            }

            var action = new DeleteExternalPaymentItem { PaymentItem = paymentItem, Order = order };

            editActions.Add(action);
        }

        /// <summary>
        /// Builds the action for externally fiscalized payment items, again with a payment item and
        /// an order stub.
        /// </summary>
        public void DeleteExternalFiscalizedPaymentItem(IPaymentItem paymentItem, IOrderStub order)
        {
            if (disposed)
            {
                throw new ObjectDisposedException("Edit session");
            }

            var action = new DeleteExternalFiscalizedPaymentItem { PaymentItem = paymentItem, Order = order };

            editActions.Add(action);
        }

        /// <summary>
        /// Stores the new street name as given. A rename to the current name is not detected here.
        /// </summary>
        public void ChangeStreetName(string name, IStreetStub street)
        {
            if (disposed)
            {
                throw new ObjectDisposedException("Edit session");
            }

            var action = new ChangeStreetName { Name = name, Street = street };

            editActions.Add(action);
        }

        /// <summary>
        /// One method covers both directions: delete true records a deletion, and false records a
        /// restore, both as the same action type.
        /// </summary>
        public void DeleteOrRestoreStreet(bool delete, IStreetStub street)
        {
            if (disposed)
            {
                throw new ObjectDisposedException("Edit session");
            }

            var action = new DeleteOrRestoreStreet { Delete = delete, Street = street };

            editActions.Add(action);
        }

        /// <summary>
        /// Stores the client stub and the user. The counteragent parameter carries no null
        /// annotation, and the session does not check it.
        /// </summary>
        public void ChangeClientLinkedCounteragent(IClientStub client, IUser linkedCounteragent)
        {
            if (disposed)
            {
                throw new ObjectDisposedException("Edit session");
            }

            var action = new ChangeClientLinkedCounteragent { Client = client, LinkedCounteragent = linkedCounteragent };

            editActions.Add(action);
        }

        /// <summary>
        /// Fifteen parameters are passed by position, and all but the last are strings. Swapping
        /// two of them still compiles and is stored as passed, so callers should use named
        /// arguments when editing calls.
        /// </summary>
        public void ChangeClientOrganizationDetailsInfo(string name, string code, string accountingReasonCode, string address, string counteragentRecipientCode, string publicOrganizationProjectCode, string publicOrganizationTenderCode, string fullAddressPostCode, string fullAddressCountry, string fullAddressRegion, string fullAddressCity, string fullAddressStreet, string fullAddressHouse, string financiallyResponsiblePerson, IClientStub client)
        {
            if (disposed)
            {
                throw new ObjectDisposedException("Edit session");
            }

            // Each parameter maps to the property of the same name. None is trimmed, checked or
            // defaulted here.
            var action = new ChangeClientOrganizationDetailsInfo { Name = name, Code = code, AccountingReasonCode = accountingReasonCode, Address = address, CounteragentRecipientCode = counteragentRecipientCode, PublicOrganizationProjectCode = publicOrganizationProjectCode, PublicOrganizationTenderCode = publicOrganizationTenderCode, FullAddressPostCode = fullAddressPostCode, FullAddressCountry = fullAddressCountry, FullAddressRegion = fullAddressRegion, FullAddressCity = fullAddressCity, FullAddressStreet = fullAddressStreet, FullAddressHouse = fullAddressHouse, FinanciallyResponsiblePerson = financiallyResponsiblePerson, Client = client };

            editActions.Add(action);
        }

        /// <summary>
        /// Name, surname, nick, card number and comment each have a separate method and action
        /// type, so changing several fields records several actions.
        /// </summary>
        public void ChangeClientName(string name, IClientStub client)
        {
            if (disposed)
            {
                throw new ObjectDisposedException("Edit session");
            }

            var action = new ChangeClientName { Name = name, Client = client };

            editActions.Add(action);
        }

        /// <summary>
        /// Stores the surname as given; an empty string is not turned into null.
        /// </summary>
        public void ChangeClientSurname(string surname, IClientStub client)
        {
            if (disposed)
            {
                throw new ObjectDisposedException("Edit session");
            }

            var action = new ChangeClientSurname { Surname = surname, Client = client };

            editActions.Add(action);
        }

        /// <summary>
        /// Stores the nick as given, with the same rules as ChangeClientName.
        /// </summary>
        public void ChangeClientNick(string nick, IClientStub client)
        {
            if (disposed)
            {
                throw new ObjectDisposedException("Edit session");
            }

            var action = new ChangeClientNick { Nick = nick, Client = client };

            editActions.Add(action);
        }

        /// <summary>
        /// The card number is a plain string. The session does not check its format or whether
        /// another client already uses it.
        /// </summary>
        public void ChangeClientCardNumber(string cardNumber, IClientStub client)
        {
            if (disposed)
            {
                throw new ObjectDisposedException("Edit session");
            }

            var action = new ChangeClientCardNumber { CardNumber = cardNumber, Client = client };

            editActions.Add(action);
        }

        /// <summary>
        /// Stores the client comment as given.
        /// </summary>
        public void ChangeClientComment(string comment, IClientStub client)
        {
            if (disposed)
            {
                throw new ObjectDisposedException("Edit session");
            }

            var action = new ChangeClientComment { Comment = comment, Client = client };

            editActions.Add(action);
        }

        /// <summary>
        /// The list replaces nothing by itself here; it is stored in the action as passed. An empty
        /// list is still recorded.
        /// </summary>
        public void ChangeClientPhones(List<PhoneDto> phones, IClientStub client)
        {
            if (disposed)
            {
                throw new ObjectDisposedException("Edit session");
            }

            var action = new ChangeClientPhones { Phones = phones, Client = client };

            editActions.Add(action);
        }

        /// <summary>
        /// Stores the email list as passed, with the same treatment as ChangeClientPhones.
        /// </summary>
        public void ChangeClientEmails(List<EmailDto> emails, IClientStub client)
        {
            if (disposed)
            {
                throw new ObjectDisposedException("Edit session");
            }

            var action = new ChangeClientEmails { Emails = emails, Client = client };

            editActions.Add(action);
        }

        /// <summary>
        /// The main address index is nullable and is not checked against the list. With 2
        /// addresses, an index of 5 is still stored.
        /// </summary>
        public void ChangeClientAddresses(List<AddressDto> addresses, int? mainAddressIndex, IClientStub client)
        {
            if (disposed)
            {
                throw new ObjectDisposedException("Edit session");
            }

            var action = new ChangeClientAddresses
                {
                    Addresses = addresses,
                    MainAddressIndex = mainAddressIndex,
                    Client = client
                };

            editActions.Add(action);
        }

        /// <summary>
        /// Unlike ChangeClientAddresses, the index is non-nullable here, so this call cannot record
        /// an absent main address. A negative value is not rejected.
        /// </summary>
        public void ChangeClientMainAddressIndex(int mainAddressIndex, IClientStub client)
        {
            if (disposed)
            {
                throw new ObjectDisposedException("Edit session");
            }

            var action = new ChangeClientMainAddressIndex { MainAddressIndex = mainAddressIndex, Client = client };

            editActions.Add(action);
        }

        /// <summary>
        /// The flag and the reason are stored together. A reason given with isInBlacklist false is
        /// kept as passed.
        /// </summary>
        public void ChangeClientBlacklistInfo(bool isInBlacklist, string reason, IClientStub client)
        {
            if (disposed)
            {
                throw new ObjectDisposedException("Edit session");
            }

            var action = new ChangeClientBlacklistInfo { IsInBlacklist = isInBlacklist, Reason = reason, Client = client };

            editActions.Add(action);
        }

        /// <summary>
        /// Guid.Empty is not rejected and is stored like any other id.
        /// </summary>
        public void ChangeClientBraratroBizId(Guid braratroBizId, IClientStub client)
        {
            if (disposed)
            {
                throw new ObjectDisposedException("Edit session");
            }

            var action = new ChangeClientBraratroBizId { BraratroBizId = braratroBizId, Client = client };

            editActions.Add(action);
        }

        /// <summary>
        /// Stores the marketing source object as given, with no null check in the session.
        /// </summary>
        public void ChangeClientMarketingSource(IMarketingSource marketingSource, IClientStub client)
        {
            if (disposed)
            {
                throw new ObjectDisposedException("Edit session");
            }

            var action = new ChangeClientMarketingSource { MarketingSource = marketingSource, Client = client };

            editActions.Add(action);
        }

        /// <summary>
        /// The birth date is nullable, so null can be recorded. Future dates are not rejected.
        /// </summary>
        public void ChangeClientBirthDate(DateTime? birthDate, IClientStub client)
        {
            if (disposed)
            {
                throw new ObjectDisposedException("Edit session");
            }

            var action = new ChangeClientBirthDate { BirthDate = birthDate, Client = client };

            editActions.Add(action);
        }

        /// <summary>
        /// Unlike the birth date, the last order date is non-nullable, so this call cannot clear
        /// it.
        /// </summary>
        public void ChangeClientLastOrderDate(DateTime lastOrderDate, IClientStub client)
        {
            if (disposed)
            {
                throw new ObjectDisposedException("Edit session");
            }

            var action = new ChangeClientLastOrderDate { LastOrderDate = lastOrderDate, Client = client };

            editActions.Add(action);
        }

        /// <summary>
        /// Stores the enum value as passed. A value outside the enum's named members is not
        /// rejected by the session.
        /// </summary>
        public void ChangeClientGender(Gender gender, IClientStub client)
        {
            if (disposed)
            {
                throw new ObjectDisposedException("Edit session");
            }

            var action = new ChangeClientGender { Gender = gender, Client = client };

            editActions.Add(action);
        }

        /// <summary>
        /// This method and the next two each store one notification flag in its own action type.
        /// Changing all three records three actions.
        /// </summary>
        public void ChangeClientReceivesOrderStatusNotifications(bool receivesOrderStatusNotifications, IClientStub client)
        {
            if (disposed)
            {
                throw new ObjectDisposedException("Edit session");
            }

            var action = new ChangeClientReceivesOrderStatusNotifications
                         {
                             ReceivesOrderStatusNotifications = receivesOrderStatusNotifications,
                             Client = client
                         };

            editActions.Add(action);
        }

        /// <summary>
        /// Same shape as the order-status flag, but for loyalty-system notifications.
        /// </summary>
        public void ChangeClientReceivesLoyaltySystemNotifications(bool receivesLoyaltySystemNotifications, IClientStub client)
        {
            if (disposed)
            {
                throw new ObjectDisposedException("Edit session");
            }

            var action = new ChangeClientReceivesLoyaltySystemNotifications
                         {
                             ReceivesLoyaltySystemNotifications = receivesLoyaltySystemNotifications,
                             Client = client
                         };

            editActions.Add(action);
        }

        /// <summary>
        /// Same shape again, for promotional notifications.
        /// </summary>
        public void ChangeClientReceivesPromotionalNotifications(bool receivesPromotionalNotifications, IClientStub client)
        {
            if (disposed)
            {
                throw new ObjectDisposedException("Edit session");
            }

            var action = new ChangeClientReceivesPromotionalNotifications
                         {
                             ReceivesPromotionalNotifications = receivesPromotionalNotifications,
                             Client = client
                         };

            editActions.Add(action);
        }

        /// <summary>
        /// Consent is three-state: true, false or null. Each is stored as given, so null stays
        /// distinct from false.
        /// </summary>
        public void ChangeClientPersonalDataConsent(bool? consent, IClientStub client)
        {
            if (disposed)
            {
                throw new ObjectDisposedException("Edit session");
            }

            var action = new ChangeClientPersonalDataConsent { Consent = consent, Client = client };

            editActions.Add(action);
        }

        /// <summary>
        /// Stores the problem flag alone; the comment is set separately through
        /// ChangeDeliveryProblemComment.
        /// </summary>
        public void ChangeDeliveryProblemStatus(bool hasProblem, IDeliveryOrderStub order)
        {
            if (disposed)
            {
                throw new ObjectDisposedException("Edit session");
            }

            var action = new ChangeDeliveryProblemStatus { HasProblem = hasProblem, Order = order };

            editActions.Add(action);
        }

        /// <summary>
        /// Stores the problem comment without touching the problem flag, so either can be recorded
        /// without the other.
        /// </summary>
        public void ChangeDeliveryProblemComment(string comment, IDeliveryOrderStub order)
        {
            if (disposed)
            {
                throw new ObjectDisposedException("Edit session");
            }

            var action = new ChangeDeliveryProblemComment { Comment = comment, Order = order };

            editActions.Add(action);
        }

        /// <summary>
        /// The phone is stored as a plain string, with no format check in the session.
        /// </summary>
        public void ChangeDeliveryPhone(string phone, IDeliveryOrderStub order)
        {
            if (disposed)
            {
                throw new ObjectDisposedException("Edit session");
            }

            var action = new ChangeDeliveryPhone { Phone = phone, Order = order };

            editActions.Add(action);
        }

        /// <summary>
        /// The email is stored as a plain string, with no format check in the session.
        /// </summary>
        public void ChangeDeliveryEmail(string email, IDeliveryOrderStub order)
        {
            if (disposed)
            {
                throw new ObjectDisposedException("Edit session");
            }

            var action = new ChangeDeliveryEmail { Email = email, Order = order };

            editActions.Add(action);
        }

        /// <summary>
        /// Stores the custom API data string unchanged; the session does not parse it.
        /// </summary>
        public void ChangeDeliveryCustomApiData(string customApiData, IDeliveryOrderStub order)
        {
            if (disposed)
            {
                throw new ObjectDisposedException("Edit session");
            }

            var action = new ChangeDeliveryCustomApiData { CustomApiData = customApiData, Order = order };

            editActions.Add(action);
        }


        /// <summary>
        /// Sets the client name on the delivery itself, separately from ChangeClientName, which
        /// works on a client stub.
        /// </summary>
        public void ChangeDeliveryClientName(string clientName, IDeliveryOrderStub order)
        {
            if (disposed)
            {
                throw new ObjectDisposedException("Edit session");
            }

            var action = new ChangeDeliveryClientName { ClientName = clientName, Order = order };

            editActions.Add(action);
        }

        /// <summary>
        /// Sets the delivery comment, which is separate from ChangeOrderComment and
        /// ChangeDeliveryProblemComment.
        /// </summary>
        public void ChangeDeliveryComment(string comment, IDeliveryOrderStub order)
        {
            if (disposed)
            {
                throw new ObjectDisposedException("Edit session");
            }

            var action = new ChangeDeliveryComment { Comment = comment, Order = order };

            editActions.Add(action);
        }

        /// <summary>
        /// Non-nullable, so this call cannot clear the expected time. Past times are not rejected.
        /// </summary>
        public void ChangeDeliveryExpectedDeliverTime(DateTime expectedDeliverTime, IDeliveryOrderStub order)
        {
            if (disposed)
            {
                throw new ObjectDisposedException("Edit session");
            }

            var action = new ChangeDeliveryExpectedDeliverTime { ExpectedDeliverTime = expectedDeliverTime, Order = order };

            editActions.Add(action);
        }

        /// <summary>
        /// Nullable, so null records an action without a predicted time.
        /// </summary>
        public void ChangeDeliveryOrderPredictedCookingCompleteTime(DateTime? predictedCookingCompleteTime, IDeliveryOrderStub order)
        {
            if (disposed)
            {
                throw new ObjectDisposedException("Edit session");
            }

            var action = new ChangeDeliveryOrderPredictedCookingCompleteTime { PredictedCookingCompleteTime = predictedCookingCompleteTime, Order = order };

            editActions.Add(action);
        }

        /// <summary>
        /// Nullable, like the predicted cooking time. The two predictions are not compared with
        /// each other.
        /// </summary>
        public void ChangeDeliveryPredictedDeliveryTime(DateTime? predictedDeliveryTime, IDeliveryOrderStub order)
        {
            if (disposed)
            {
                throw new ObjectDisposedException("Edit session");
            }

            var action = new ChangeDeliveryPredictedDeliveryTime { PredictedDeliveryTime = predictedDeliveryTime, Order = order };

            editActions.Add(action);
        }

        /// <summary>
        /// Nullable. No ordering against the expected or predicted times is enforced here.
        /// </summary>
        public void ChangeDeliveryEstimatedTimeOfArrival(DateTime? estimatedTimeOfArrival, IDeliveryOrderStub order)
        {
            if (disposed)
            {
                throw new ObjectDisposedException("Edit session");
            }

            var action = new ChangeDeliveryEstimatedTimeOfArrival { EstimatedTimeOfArrival = estimatedTimeOfArrival, Order = order };

            editActions.Add(action);
        }

        /// <summary>
        /// Stores the address object as given. It is not compared with the client's addresses or
        /// with the delivery's location.
        /// </summary>
        public void ChangeDeliveryAddress(AddressDto address, IDeliveryOrderStub order)
        {
            if (disposed)
            {
                throw new ObjectDisposedException("Edit session");
            }

            var action = new ChangeDeliveryAddress { Address = address, Order = order };

            editActions.Add(action);
        }

        /// <summary>
        /// The manual-selection flag and the courier are stored together. A null courier is kept as
        /// passed; the bool parameter itself can never be null.
        /// </summary>
        public void ChangeDeliveryCourier([CanBeNull] bool isCourierSelectedManually, IDeliveryOrderStub order, [CanBeNull] IUser courier)
        {
            if (disposed)
            {
                throw new ObjectDisposedException("Edit session");
            }

            var action = new ChangeDeliveryCourier { IsCourierSelectedManually = isCourierSelectedManually, Order = order, Courier = courier };

            editActions.Add(action);
        }

        /// <summary>
        /// Service id and name are stored as a pair. Guid.Empty and a null name are not rejected.
        /// </summary>
        public void ChangeDeliveryExternalCourierService([CanBeNull] Guid serviceId, [CanBeNull] string serviceName, IDeliveryOrderStub order)
        {
            if (disposed)
            {
                throw new ObjectDisposedException("Edit session");
            }

            var action = new ChangeDeliveryExternalCourierService { ServiceId = serviceId, ServiceName = serviceName, Order = order };

            editActions.Add(action);
        }

        /// <summary>
        /// Nullable, so null can be recorded as the confirm time.
        /// </summary>
        public void ChangeDeliveryConfirmTime(DateTime? confirmTime, IDeliveryOrderStub order)
        {
            if (disposed)
            {
                throw new ObjectDisposedException("Edit session");
            }

            var action = new ChangeDeliveryConfirmTime { ConfirmTime = confirmTime, Order = order };

            editActions.Add(action);
        }

        /// <summary>
        /// Records only the order stub. This action and SetDeliveryDelivered are separate types,
        /// and recording both keeps both, in call order.
        /// </summary>
        public void SetDeliveryUndelivered(IDeliveryOrderStub order)
        {
            if (disposed)
            {
                throw new ObjectDisposedException("Edit session");
            }

            var action = new SetDeliveryUndelivered { Order = order };

            editActions.Add(action);
        }

        /// <summary>
        /// The counterpart of SetDeliveryUndelivered, which also carries only the order.
        /// </summary>
        public void SetDeliveryDelivered(IDeliveryOrderStub order)
        {
            if (disposed)
            {
                throw new ObjectDisposedException("Edit session");
            }

            var action = new SetDeliveryDelivered { Order = order };

            editActions.Add(action);
        }

        /// <summary>
        /// Nullable, so the actual delivery time can be recorded as null.
        /// </summary>
        public void ChangeDeliveryActualDeliverTime(DateTime? actualDeliverTime, IDeliveryOrderStub order)
        {
            if (disposed)
            {
                throw new ObjectDisposedException("Edit session");
            }

            var action = new ChangeDeliveryActualDeliverTime { ActualDeliverTime = actualDeliverTime, Order = order };

            editActions.Add(action);
        }

        /// <summary>
        /// Nullable. The close time is not compared with the actual delivery time.
        /// </summary>
        public void SetDeliveryCloseTime(DateTime? closeTime, IDeliveryOrderStub order)
        {
            if (disposed)
            {
                throw new ObjectDisposedException("Edit session");
            }

            var action = new SetDeliveryCloseTime { CloseTime = closeTime, Order = order };

            editActions.Add(action);
        }

        /// <summary>
        /// Non-nullable TimeSpan, unlike ChangeDeliveryExpectedDuration, so this call cannot record
        /// an absent duration.
        /// </summary>
        public void ChangeDeliveryDuration(TimeSpan duration, IDeliveryOrderStub order)
        {
            if (disposed)
            {
                throw new ObjectDisposedException("Edit session");
            }

            var action = new ChangeDeliveryDuration { Duration = duration, Order = order };

            editActions.Add(action);
        }

        /// <summary>
        /// The operator may be null, as the annotation allows, and null is stored as given.
        /// </summary>
        public void ChangeDeliveryOperator(IDeliveryOrderStub order, [CanBeNull] IUser deliveryOperator)
        {
            if (disposed)
            {
                throw new ObjectDisposedException("Edit session");
            }

            var action = new ChangeDeliveryOperator { Order = order, DeliveryOperator = deliveryOperator };

            editActions.Add(action);
        }

        /// <summary>
        /// Stores the split flag as given.
        /// </summary>
        public void ChangeDeliverySplitBetweenPersons(bool splitBetweenPersons, IDeliveryOrderStub order)
        {
            if (disposed)
            {
                throw new ObjectDisposedException("Edit session");
            }

            var action = new ChangeDeliverySplitBetweenPersons { SplitBetweenPersons = splitBetweenPersons, Order = order };

            editActions.Add(action);
        }

        /// <summary>
        /// Records only the order. Calling it twice records two actions.
        /// </summary>
        public void SetDeliveryCustomerAuthorizedInBraratroBiz(IDeliveryOrderStub order)
        {
            if (disposed)
            {
                throw new ObjectDisposedException("Edit session");
            }

            var action = new SetDeliveryCustomerAuthorizedInBraratroBiz { Order = order };

            editActions.Add(action);
        }

        /// <summary>
        /// Order comes first here, while ChangeClientMarketingSource takes the client last; both
        /// store the source object as given.
        /// </summary>
        public void ChangeDeliveryMarketingSource(IDeliveryOrderStub order, IMarketingSource marketingSource)
        {
            if (disposed)
            {
                throw new ObjectDisposedException("Edit session");
            }

            var action = new ChangeDeliveryMarketingSource { Order = order, MarketingSource = marketingSource };

            editActions.Add(action);
        }

        /// <summary>
        /// Latitude and longitude are nullable and independent, so one can be null while the other
        /// is set. Values outside the usual coordinate ranges are not rejected.
        /// </summary>
        public void ChangeDeliveryLocation([CanBeNull] double? latitude, [CanBeNull] double? longitude, IDeliveryOrderStub order)
        {
            if (disposed)
            {
                throw new ObjectDisposedException("Edit session");
            }

            var action = new ChangeDeliveryLocation() { Latitude = latitude, Longitude = longitude, Order = order };

            editActions.Add(action);
        }

        /// <summary>
        /// Four nullable ids are stored together in one action. Any of them can be null regardless
        /// of the others.
        /// </summary>
        public void ChangeDeliveryMoveIds([CanBeNull] Guid? movedToDeliveryId, [CanBeNull] Guid? movedToTerminalGroupId,
            [CanBeNull] Guid? movedFromDeliveryId, [CanBeNull] Guid? movedFromTerminalGroupId, IDeliveryOrderStub order)
        {
            if (disposed)
            {
                throw new ObjectDisposedException("Edit session");
            }

            var action = new ChangeDeliveryMoveIds
            {
                MovedToDeliveryId = movedToDeliveryId,
                MovedToTerminalGroupId = movedToTerminalGroupId,
                MovedFromDeliveryId = movedFromDeliveryId,
                MovedFromTerminalGroupId = movedFromTerminalGroupId,
                Order = order
            };

            editActions.Add(action);
        }

        /// <summary>
        /// Stores the reserve comment as given.
        /// </summary>
        public void ChangeReserveComment(string comment, IReserveStub reserve)
        {
            if (disposed)
            {
                throw new ObjectDisposedException("Edit session");
            }

            var action = new ChangeReserveComment { Comment = comment, Reserve = reserve };

            editActions.Add(action);
        }

        /// <summary>
        /// The duration is stored unchecked, so zero or negative spans still produce an action.
        /// </summary>
        public void ChangeReserveDuration(TimeSpan duration, IReserveStub reserve)
        {
            if (disposed)
            {
                throw new ObjectDisposedException("Edit session");
            }

            var action = new ChangeReserveDuration { Duration = duration, Reserve = reserve };

            editActions.Add(action);
        }

        /// <summary>
        /// Non-nullable, so this call cannot clear the start time.
        /// </summary>
        public void ChangeReserveEstimatedStartTime(DateTime estimatedStartTime, IReserveStub reserve)
        {
            if (disposed)
            {
                throw new ObjectDisposedException("Edit session");
            }

            var action = new ChangeReserveEstimatedStartTime { EstimatedStartTime = estimatedStartTime, Reserve = reserve };

            editActions.Add(action);
        }

        /// <summary>
        /// Stores the count unchecked. Zero or negative values still produce an action.
        /// </summary>
        public void ChangeReserveGuestsCount(int guestsCount, IReserveStub reserve)
        {
            if (disposed)
            {
                throw new ObjectDisposedException("Edit session");
            }

            var action = new ChangeReserveGuestsCount { GuestsCount = guestsCount, Reserve = reserve };

            editActions.Add(action);
        }

        /// <summary>
        /// The table list is stored as given, including an empty list or repeated tables.
        /// </summary>
        public void ChangeReserveTables(IReadOnlyList<ITable> tables, IReserveStub reserve)
        {
            if (disposed)
            {
                throw new ObjectDisposedException("Edit session");
            }

            var action = new ChangeReserveTables { Tables = tables, Reserve = reserve };

            editActions.Add(action);
        }

        /// <summary>
        /// Stores the reminder flag alone.
        /// </summary>
        public void ChangeReserveReminder(bool shouldRemind, IReserveStub reserve)
        {
            if (disposed)
            {
                throw new ObjectDisposedException("Edit session");
            }

            var action = new ChangeReserveReminder { ShouldRemind = shouldRemind, Reserve = reserve };

            editActions.Add(action);
        }

        /// <summary>
        /// Stores both stubs. The session does not check that the reserve is unbound or belongs to
        /// the order.
        /// </summary>
        public void BindReserveToOrder(IReserveStub reserve, IOrderStub order)
        {
            if (disposed)
            {
                throw new ObjectDisposedException("Edit session");
            }

            var action = new BindReserveToOrder { Reserve = reserve, Order = order };

            editActions.Add(action);
        }

        /// <summary>
        /// Records only the reserve stub.
        /// </summary>
        public void ReopenReserve(IReserveStub reserve)
        {
            if (disposed)
            {
                throw new ObjectDisposedException("Edit session");
            }

            var action = new ReopenReserve { Reserve = reserve };

            editActions.Add(action);
        }

        /// <summary>
        /// Takes a reserve object rather than a stub, plus the waiter. The session does not check
        /// the waiter for null.
        /// </summary>
        public void StartBanquet(IReserve reserve, IUser waiter)
        {
            if (disposed)
            {
                throw new ObjectDisposedException("Edit session");
            }

            var action = new StartBanquet { Reserve = reserve, Waiter = waiter };

            editActions.Add(action);
        }

        /// <summary>
        /// Stores the origin name as given.
        /// </summary>
        public void ChangeOrderOriginName(string originName, IOrderStub order)
        {
            if (disposed)
            {
                throw new ObjectDisposedException("Edit session");
            }

            var action = new ChangeOrderOriginName { OriginName = originName, Order = order };

            editActions.Add(action);
        }

        /// <summary>
        /// Sets the order-level comment, which is separate from per-item comments set through
        /// ChangeOrderItemComment.
        /// </summary>
        public void ChangeOrderComment(string comment, IOrderStub order)
        {
            if (disposed)
            {
                throw new ObjectDisposedException("Edit session");
            }

            var action = new ChangeOrderComment { Comment = comment, Order = order };

            editActions.Add(action);
        }

        /// <summary>
        /// Stores source and destination separately. Passing the same order as both is not rejected
        /// here.
        /// </summary>
        public void MoveOrderItemToAnotherOrder(IOrderRootItemStub orderItem, IOrderStub sourceOrder, IOrderGuestItemStub destinationGuest, IOrderStub destinationOrder)
        {
            if (disposed)
            {
                throw new ObjectDisposedException("Edit session");
            }

            var action = new MoveOrderItemToAnotherOrder { OrderItem = orderItem, SourceOrder = sourceOrder, DestinationGuest = destinationGuest, DestinationOrder = destinationOrder };

            editActions.Add(action);
        }

        /// <summary>
        /// Records only the delivery order stub.
        /// </summary>
        public void ResetIsPrintedDeliveryBillActual(IDeliveryOrderStub order)
        {
            if (disposed)
            {
                throw new ObjectDisposedException("Edit session");
            }

            var action = new ResetIsPrintedDeliveryBillActual { Order = order };

            editActions.Add(action);
        }

        /// <summary>
        /// Stores the combo and the order. The session does not check that the combo is in that
        /// order.
        /// </summary>
        public void DeleteOrderCombo(IOrderComboStub combo, IOrderStub order)
        {
            if (disposed)
            {
                throw new ObjectDisposedException("Edit session");
            }

            var action = new DeleteOrderCombo { Combo = combo, Order = order };

            editActions.Add(action);
        }

        /// <summary>
        /// The amount is an int and is stored unchecked. Zero and negative values still produce an
        /// action.
        /// </summary>
        public void ChangeComboAmount(int amount, IOrderComboStub combo, IOrderStub order)
        {
            if (disposed)
            {
                throw new ObjectDisposedException("Edit session");
            }

            var action = new ChangeComboAmount { Amount = amount, Combo = combo, Order = order };

            editActions.Add(action);
        }

        /// <summary>
        /// The session does not compare newAmount with the combo's current amount. The value is
        /// stored together with the WriteoffOptions as passed.
        /// </summary>
        public void DecreasePrintedComboAmount(int newAmount, WriteoffOptions writeoffOptions, IOrderComboStub combo, IOrderStub order)
        {
            if (disposed)
            {
                throw new ObjectDisposedException("Edit session");
            }

            var action = new DecreasePrintedComboAmount { NewAmount = newAmount, WriteoffOptions = writeoffOptions, Combo = combo, Order = order };

            editActions.Add(action);
        }

        /// <summary>
        /// The price is a decimal and is stored without a sign check.
        /// </summary>
        public void ChangeComboPrice(decimal price, IOrderComboStub combo, IOrderStub order)
        {
            if (disposed)
            {
                throw new ObjectDisposedException("Edit session");
            }

            var action = new ChangeComboPrice { Price = price, Combo = combo, Order = order };

            editActions.Add(action);
        }

        /// <summary>
        /// Stores the size object for the combo. ChangeOrderCookingItemSize does the same for a
        /// cooking item.
        /// </summary>
        public void ChangeComboSize(IProductSize size, IOrderComboStub combo, IOrderStub order)
        {
            if (disposed)
            {
                throw new ObjectDisposedException("Edit session");
            }

            var action = new ChangeComboSize { Size = size, Combo = combo, Order = order };

            editActions.Add(action);
        }

        /// <summary>
        /// The list of condition ids may be null. Null and an empty list are stored as given.
        /// </summary>
        public void ChangeOrderAppliedBraratroCard5ManualConditions([CanBeNull] List<Guid> appliedManualConditions, IOrderStub order)
        {
            if (disposed)
            {
                throw new ObjectDisposedException("Edit session");
            }

            var action = new ChangeOrderAppliedBraratroCard5ManualConditions() { AppliedManualConditions = appliedManualConditions, Order = order };

            editActions.Add(action);
        }

        /// <summary>
        /// The dictionary may be null and is stored as given. Keys are Guids, so one entry per id
        /// at most.
        /// </summary>
        public void ChangeOrderLoyaltyDynamicDiscounts([CanBeNull] IDictionary<Guid, decimal> dynamicDiscounts, IOrderStub order)
        {
            if (disposed)
            {
                throw new ObjectDisposedException("Edit session");
            }

            var action = new ChangeOrderLoyaltyDynamicDiscounts() { DynamicDiscounts = dynamicDiscounts, Order = order };

            editActions.Add(action);
        }

        /// <summary>
        /// Both priority values are stored together. Nothing checks whether customPriority still
        /// matters when isTopPriority is true.
        /// </summary>
        public void ChangeCookingPriority(int customPriority, bool isTopPriority, IOrderStub order)
        {
            if (disposed)
            {
                throw new ObjectDisposedException("Edit session");
            }

            var action = new ChangeCookingPriority() { CustomPriority = customPriority, IsTopPriority = isTopPriority, Order = order };

            editActions.Add(action);
        }

        /// <summary>
        /// Stores the open price for one product item. The order parameter is named sourceOrder
        /// here and maps to SourceOrder in the action.
        /// </summary>
        public void SetOpenPrice(decimal openPrice, IOrderProductItemStub productOrderItem, IOrderStub sourceOrder)
        {
            if (disposed)
            {
                // The interpolated string has no holes, so the object name is the same "Edit
                // session" used by the plain literals.
                throw new ObjectDisposedException($"Edit session");
            }

            var action = new SetOpenPrice() { OpenPrice = openPrice, ProductOrderItem = productOrderItem, SourceOrder = sourceOrder };

            editActions.Add(action);
        }

        /// <summary>
        /// Stores the price category object as given.
        /// </summary>
        public void ChangePriceCategory(IPriceCategory priceCategory, IOrderStub order)
        {
            if (disposed)
            {
                throw new ObjectDisposedException("Edit session");
            }

            var action = new ChangePriceCategory() { PriceCategory = priceCategory, Order = order };

            editActions.Add(action);
        }

        /// <summary>
        /// Records a reset with only the order. It does not go through ChangePriceCategory with
        /// null.
        /// </summary>
        public void ResetPriceCategory(IOrderStub order)
        {
            if (disposed)
            {
                throw new ObjectDisposedException("Edit session");
            }

            var action = new ResetPriceCategory() { Order = order };

            editActions.Add(action);
        }

        /// <summary>
        /// Both consent dates are nullable and are not compared, so a start after the end is stored
        /// as given.
        /// </summary>
        public void ChangeClientConsentDates(DateTime? consentFrom, DateTime? consentTo, IClientStub client)
        {
            if (disposed)
            {
                throw new ObjectDisposedException("Edit session");
            }

            var action = new ChangeClientConsentDates()
            {
                ConsentFrom = consentFrom,
                ConsentTo = consentTo,
                Client = client
            };

            editActions.Add(action);
        }

        /// <summary>
        /// Same shape as ChangeClientConsentDates, for processing dates. Null ends are allowed and
        /// the ordering is not checked.
        /// </summary>
        public void ChangeClientPersonalDataProcessingDates(DateTime? processingFrom, DateTime? processingTo, IClientStub client)
        {
            if (disposed)
            {
                throw new ObjectDisposedException("Edit session");
            }

            var action = new ChangeClientPersonalDataProcessingDates()
            {
                ProcessingFrom = processingFrom,
                ProcessingTo = processingTo,
                Client = client
            };

            editActions.Add(action);
        }

        /// <summary>
        /// Order comes first and the table list second, the reverse of ChangeReserveTables. An
        /// empty list still records an action.
        /// </summary>
        public void ChangeOrderTables(IOrderStub order, IReadOnlyList<ITable> tables)
        {
            if (disposed)
            {
                throw new ObjectDisposedException($"Edit session");
            }

            var action = new ChangeOrderTables()
                         {
                             Order = order,
                             Tables = tables
                         };

            editActions.Add(action);
        }

        /// <summary>
        /// Stores the tab name as given; null or empty is not rejected.
        /// </summary>
        public void MarkOrderAsTab(string tabName, IOrderStub order)
        {
            if (disposed)
            {
                throw new ObjectDisposedException("Edit session");
            }

            var action = new MarkOrderAsTab() { TabName = tabName, Order = order };

            editActions.Add(action);
        }

        /// <summary>
        /// Three methods set custom names on different kinds of item: product items here, compound
        /// components and service items next. Each builds its own action type.
        /// </summary>
        public void SetProductItemCustomName(string customName, IOrderStub order, IOrderProductItemStub orderItem)
        {
            if (disposed)
            {
                throw new ObjectDisposedException($"Edit session");
            }

            var action = new SetProductItemCustomName()
                         {
                             CustomName = customName,
                             Order = order,
                             OrderItem = orderItem,
                         };

            editActions.Add(action);
        }

        /// <summary>
        /// The component stub goes into CompoundComponent, not OrderItem.
        /// </summary>
        public void SetCompoundItemComponentCustomName(string customName, IOrderStub order, IOrderCompoundItemComponentStub compoundComponent)
        {
            if (disposed)
            {
                throw new ObjectDisposedException($"Edit session");
            }

            var action = new SetCompoundItemComponentCustomName()
            {
                CustomName = customName,
                Order = order,
                CompoundComponent = compoundComponent,
            };

            editActions.Add(action);
        }

        /// <summary>
        /// Stores the name for a service item, as given.
        /// </summary>
        public void SetServiceItemCustomName(string customName, IOrderStub order, IOrderServiceItemStub orderItem)
        {
            if (disposed)
            {
                throw new ObjectDisposedException($"Edit session");
            }

            var action = new SetServiceItemCustomName()
                         {
                             CustomName = customName,
                             Order = order,
                             OrderItem = orderItem
                         };

            editActions.Add(action);
        }

        /// <summary>
        /// This overload and the next two are chosen by the static type of the third argument. A
        /// product item stub gives SetOrderModifierItemCustomName, a compound item stub gives
        /// SetCompoundItemCommonModifierCustomName, and a compound component stub gives
        /// SetCompoundItemComponentModifierCustomName.
        /// </summary>
        public void SetOrderModifierItemCustomName(string customName, IOrderStub order, IOrderProductItemStub orderItem, IOrderModifierItemStub modifier)
        {
            if (disposed)
            {
                throw new ObjectDisposedException($"Edit session");
            }

            var action = new SetOrderModifierItemCustomName()
                         {
                             CustomName = customName,
                             Order = order,
                             OrderItem = orderItem,
                             Modifier = modifier
                         };

            editActions.Add(action);
        }

        /// <summary>
        /// The compound-item overload keeps the OrderItem property name but builds the
        /// common-modifier action.
        /// </summary>
        public void SetOrderModifierItemCustomName(string customName, IOrderStub order, IOrderCompoundItemStub orderItem, IOrderModifierItemStub modifier)
        {
            if (disposed)
            {
                throw new ObjectDisposedException($"Edit session");
            }

            var action = new SetCompoundItemCommonModifierCustomName()
                         {
                             CustomName = customName,
                             Order = order,
                             OrderItem = orderItem,
                             Modifier = modifier
                         };

            editActions.Add(action);
        }

        /// <summary>
        /// The component overload stores its stub in CompoundComponent, like
        /// SetCompoundItemComponentCustomName.
        /// </summary>
        public void SetOrderModifierItemCustomName(string customName, IOrderStub order, IOrderCompoundItemComponentStub compoundComponent, IOrderModifierItemStub modifier)
        {
            if (disposed)
            {
                throw new ObjectDisposedException($"Edit session");
            }

            var action = new SetCompoundItemComponentModifierCustomName()
            {
                CustomName = customName,
                Order = order,
                CompoundComponent = compoundComponent,
                Modifier = modifier
            };

            editActions.Add(action);
        }

        /// <summary>
        /// Names one period of a service item. The period and the item are stored separately, and
        /// nothing checks that they belong together.
        /// </summary>
        public void SetServiceItemPeriodCustomName(string customName, IOrderStub order, IOrderServiceItemStub orderItem, IOrderServiceItemPeriodStub period)
        {
            if (disposed)
            {
                throw new ObjectDisposedException($"Edit session");
            }

            var action = new SetServiceItemPeriodCustomName()
            {
                CustomName = customName,
                Order = order,
                OrderItem = orderItem,
                Period = period
            };

            editActions.Add(action);
        }

        /// <summary>
        /// isVatIncluded defaults to null, so a call with only the order records an action carrying
        /// null rather than true or false.
        /// </summary>
        public void OverrideVatInclusionForOrder(IOrderStub order, bool? isVatIncluded = null)
        {
            if (disposed)
            {
                throw new ObjectDisposedException($"Edit session");
            }

            var action = new OverrideVatInclusionForOrder()
                         {
                             IsVatIncluded = isVatIncluded,
                             Order = order
                         };

            editActions.Add(action);
        }

        /// <summary>
        /// Records only the order stub, under the method's own name.
        /// </summary>
        public void ResetOderLastChangeTimeByWaiter(IOrderStub order)
        {
            if (disposed)
            {
                throw new ObjectDisposedException($"Edit session");
            }

            var action = new ResetOderLastChangeTimeByWaiter
                         {
                             Order = order
                         };

            editActions.Add(action);
        }

        /// <summary>
        /// Stores the external number string as given.
        /// </summary>
        public void ChangeOrderExternalNumber(string externalNumber, IOrderStub order)
        {
            if (disposed)
            {
                throw new ObjectDisposedException($"Edit session");
            }

            var action = new ChangeOrderExternalNumber()
                         {
                             ExternalNumber = externalNumber,
                             Order = order
                         };

            editActions.Add(action);
        }

        /// <summary>
        /// One new cooking place applies to the whole item list. An empty list still records an
        /// action.
        /// </summary>
        public void ChangeOrderItemsCookingPlace(IRestaurantSection newCookingPlace, IOrderStub order, IReadOnlyList<IOrderCookingItemStub> cookingItems)
        {
            if (disposed)
            {
                throw new ObjectDisposedException($"Edit session");
            }

            var action = new ChangeOrderItemsCookingPlace()
            {
                NewCookingPlace = newCookingPlace,
                Order = order,
                CookingItems = cookingItems
            };

            editActions.Add(action);
        }

        /// <summary>
        /// Stores the current and parent stubs. Passing the same stub as both is not rejected here.
        /// </summary>
        public void MarkOrderAsAdditional(IOrderStub current, IOrderStub parent)
        {
            if (disposed)
            {
                throw new ObjectDisposedException($"Edit session");
            }

            var action = new MarkOrderAsAdditional()
            {
                Current = current,
                Parent = parent
            };

            editActions.Add(action);
        }

        /// <summary>
        /// Stores the additional info object as given.
        /// </summary>
        public void SetChequeAdditionalInfo(ChequeAdditionalInfo chequeAdditionalInfo, IOrderStub order)
        {
            if (disposed)
            {
                throw new ObjectDisposedException($"Edit session");
            }

            var action = new SetChequeAdditionalInfo()
            {
                ChequeAdditionalInfo = chequeAdditionalInfo,
                Order = order
            };

            editActions.Add(action);
        }

        /// <summary>
        /// Stores the flag as given.
        /// </summary>
        public void SetOrderHasFixedBraratroCardDiscounts(bool hasFixedBraratroCardDiscounts, IOrderStub order)
        {
            if (disposed)
            {
                throw new ObjectDisposedException($"Edit session");
            }

            var action = new SetOrderHasFixedBraratroCardDiscounts()
            {
                HasFixedBraratroCardDiscounts = hasFixedBraratroCardDiscounts,
                Order = order
            };

            editActions.Add(action);
        }

        /// <summary>
        /// The marking code for a product item is stored as a plain string. The next method stores
        /// one for a modifier item.
        /// </summary>
        public void ChangeOrderItemMarkingCode(string markingCode, IOrderStub order, IOrderProductItemStub orderItem)
        {
            if (disposed)
            {
                throw new ObjectDisposedException($"Edit session");
            }

            var action = new ChangeOrderItemMarkingCode()
            {
                MarkingCode = markingCode,
                Order = order,
                OrderItem = orderItem
            };

            editActions.Add(action);
        }

        /// <summary>
        /// The modifier counterpart of ChangeOrderItemMarkingCode, stored under ModifierItem.
        /// </summary>
        public void ChangeOrderModifierItemMarkingCode(string markingCode, IOrderStub order, IOrderModifierItemStub modifierItem)
        {
            if (disposed)
            {
                throw new ObjectDisposedException($"Edit session");
            }

            var action = new ChangeOrderModifierItemMarkingCode()
            {
                MarkingCode = markingCode,
                Order = order,
                ModifierItem = modifierItem
            };

            editActions.Add(action);
        }

        /// <summary>
        /// Records only the order and the item, with no code.
        /// </summary>
        public void SkipScanningOrderItemMarkingCode(IOrderStub order, IOrderProductItemStub orderItem)
        {
            if (disposed)
            {
                throw new ObjectDisposedException($"Edit session");
            }

            var action = new SkipScanningOrderItemMarkingCode()
            {
                Order = order,
                OrderItem = orderItem
            };

            editActions.Add(action);
        }

        /// <summary>
        /// The code list is stored as given. Duplicates and an empty list are not filtered.
        /// </summary>
        public void AddIdentifierCodesToOrderItemUnit(List<OrderItemIdentifierCode> codes, IOrderStub order, IOrderProductItemStub orderItem)
        {
            if (disposed)
            {
                throw new ObjectDisposedException($"Edit session");
            }

            var action = new AddIdentifierCodesToOrderItemUnit()
            {
                Codes = codes,
                Order = order,
                OrderItem = orderItem
            };

            editActions.Add(action);
        }

        /// <summary>
        /// The modifier counterpart of AddIdentifierCodesToOrderItemUnit.
        /// </summary>
        public void AddIdentifierCodesToModifierItemUnit(List<OrderItemIdentifierCode> codes, IOrderStub order, IOrderModifierItemStub modifierItem)
        {
            if (disposed)
            {
                throw new ObjectDisposedException($"Edit session");
            }

            var action = new AddIdentifierCodesToModifierItemUnit()
            {
                Codes = codes,
                Order = order,
                ModifierItem = modifierItem
            };

            editActions.Add(action);
        }

        /// <summary>
        /// Deletes codes by id. Ids not present on the item are not detected by the session.
        /// </summary>
        public void DeleteOrderItemIdentifierCodes(List<Guid> identifierCodeIds, IOrderStub order, IOrderProductItemStub orderItem)
        {
            if (disposed)
            {
                throw new ObjectDisposedException($"Edit session");
            }

            var action = new DeleteOrderItemIdentifierCodes()
            {
                IdentifierCodeIds = identifierCodeIds,
                Order = order,
                OrderItem = orderItem
            };

            editActions.Add(action);
        }

        /// <summary>
        /// The modifier counterpart of DeleteOrderItemIdentifierCodes.
        /// </summary>
        public void DeleteModifierItemIdentifierCodes(List<Guid> identifierCodeIds, IOrderStub order, IOrderModifierItemStub modifierItem)
        {
            if (disposed)
            {
                throw new ObjectDisposedException($"Edit session");
            }

            var action = new DeleteModifierItemIdentifierCodes()
            {
                IdentifierCodeIds = identifierCodeIds,
                Order = order,
                ModifierItem = modifierItem
            };

            editActions.Add(action);
        }

        /// <summary>
        /// One code id, one source key and one result go into one action. Each further verification
        /// result takes another call.
        /// </summary>
        public void ChangeOrderItemVerificationResult(Guid identifierCodeId, string sourceKey, CodeVerificationResult verificationResult, IOrderStub order, IOrderProductItemStub orderItem)
        {
            if (disposed)
            {
                throw new ObjectDisposedException($"Edit session");
            }

            var action = new ChangeOrderItemVerificationResult()
            {
                IdentifierCodeId = identifierCodeId,
                SourceKey = sourceKey,
                VerificationResult = verificationResult,
                Order = order,
                OrderItem = orderItem
            };

            editActions.Add(action);
        }

        /// <summary>
        /// The modifier counterpart of ChangeOrderItemVerificationResult, with the same parameters
        /// apart from the item stub.
        /// </summary>
        public void ChangeModifierItemVerificationResult(Guid identifierCodeId, string sourceKey, CodeVerificationResult verificationResult, IOrderStub order, IOrderModifierItemStub modifierItem)
        {
            if (disposed)
            {
                throw new ObjectDisposedException($"Edit session");
            }

            var action = new ChangeModifierItemVerificationResult()
            {
                IdentifierCodeId = identifierCodeId,
                SourceKey = sourceKey,
                VerificationResult = verificationResult,
                Order = order,
                ModifierItem = modifierItem
            };

            editActions.Add(action);
        }
    }
    /// <summary>
    /// An edit action the session records: the host checks its arguments, locks what it names,
    /// asks for its permissions, checks its stubs, then writes its changes (the explicit members
    /// every V9 action class implements).
    /// </summary>
    internal interface IEditActionBase
    {
        /// <summary>
        /// EditSession never reads any member of this interface; it only stores and returns the
        /// objects.
        /// </summary>
        string Description { get; }

        /// <summary>
        /// Returns a sequence of Guids. The interface puts no limit on its length and does not
        /// exclude repeats.
        /// </summary>
        IEnumerable<Guid> GetLockableEntitiesIds();

        /// <summary>
        /// Permissions are returned as a sequence of Brarovo.Data.Permission values, separate from
        /// the lockable ids.
        /// </summary>
        IEnumerable<Brarovo.Data.Permission> GetRequiredPermissions();

        /// <summary>
        /// The only member here that gets a SessionContext without the created-entity maps or an
        /// index.
        /// </summary>
        void PreCheckArguments(SessionContext context);

        /// <summary>
        /// Takes a session number and an action index rather than the session itself. The session
        /// stores neither value in the action, so both must come from the caller.
        /// </summary>
        void CheckEntityStubs(int sessionNumber, int actionIndex);

        /// <summary>
        /// Both maps are keyed by int, the same type as actionIndex, and the created-entity map
        /// holds plain objects while the other holds IActionResult values.
        /// </summary>
        void WriteChanges(SessionContext context, IDictionary<int, object> createdEntities, IDictionary<int, IActionResult> actionNumbersToCreatedApiEntities, int actionIndex);
    }
}
