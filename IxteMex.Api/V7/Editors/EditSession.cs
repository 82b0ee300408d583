/*
 * Records order, delivery, client, street, reserve and journal edits as a list of action objects
 * and does not apply them itself. Each recording method first checks the disposed flag, then
 * builds one action from the Actions namespace, sets that action's properties from its arguments,
 * and appends it to editActions. The list therefore holds edits in call order, duplicates
 * included, and never merges or removes entries. Code in this assembly reads the list through
 * Actions, and HasChanges reports whether the list is non-empty; both throw after Dispose. Each
 * action implements IEditActionBase, the internal contract that lets an action describe itself,
 * name its lockable entities and permissions, check arguments and stubs, and write its changes.
 * The extern alias keeps the V7 API assembly's types under their own root, apart from same-named
 * namespaces in other references.
 */
extern alias IxteMexApiV7;
using IxteMexApiV7::IxteMex.Api.Data.Assortment;
using IxteMexApiV7::IxteMex.Api.Data.Brd;
using IxteMexApiV7::IxteMex.Api.Data.Organization;
using IxteMexApiV7::IxteMex.Api.Data.Organization.Sections;
using IxteMexApiV7::IxteMex.Api.Data.Orders;
using IxteMexApiV7::IxteMex.Api.Data.Payments;
using IxteMexApiV7::IxteMex.Api.Data.Security;
using IxteMexApiV7::IxteMex.Api.Editors;
using IxteMexApiV7::IxteMex.Api.Editors.Stubs;
using IxteMex.Api.V7.Editors.Actions;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;

namespace IxteMex.Api.V7.Editors
{
  /// <summary>
  /// <para>Ru: Сессия редактирования заказа.</para>
  /// </summary>
  [DataContract]
  [Serializable]
  public sealed partial class EditSession : IEditSession, IDisposable
  {
    /// <summary>
    /// The recorded actions in call order; the session's number goes into every stub it hands
    /// out; once disposed, it records and shows nothing.
    /// </summary>
    private readonly List<IEditActionBase> editActions;
    /// <summary>
    /// Set once in the constructor and never changed afterwards. Number exposes it, and unlike
    /// Actions it has no disposed check, so it stays readable after Dispose.
    /// </summary>
    private readonly int number;
    /// <summary>
    /// One-way flag. It is false from construction until Dispose sets it, and nothing in this class
    /// resets it, so a disposed session stays disposed.
    /// </summary>
    private bool disposed;

    /// <summary>
    /// <para>Ru: Есть ли в этой сессии редактирования не принятые изменения.</para>
    /// </summary>
    public bool HasChanges
    {
      get
      {
        // Reads through Actions rather than the field, so asking after Dispose throws
        // ObjectDisposedException instead of returning false. Before that, it turns true as soon
        // as any recording method has run once, even if a later action undoes an earlier one,
        // because nothing merges or removes entries.
        return Enumerable.Any<IEditActionBase>(Actions);
      }
    }

    /// <inheritdoc/>
    public void SetJournalEventAttribute(string attributeName, string value, INewJournalEventStub journalEvent)
    {
      // This guard opens every recording method. After Dispose it throws before any action is
      // built, so the list never grows once the session is disposed.
      if (this.disposed)
        throw new ObjectDisposedException("Edit session");
      // attributeName and value are set on the action as passed, with null or empty strings
      // included. Nothing here checks them against journalEvent.
      SetJournalEventAttribute setJournalEventAttribute = new SetJournalEventAttribute();
      setJournalEventAttribute.AttributeName = attributeName;
      setJournalEventAttribute.Value = value;
      setJournalEventAttribute.JournalEvent = journalEvent;
      // This call appends and does not replace. Setting the same attribute twice records two
      // actions, in call order, and leaves both in the list.
      this.editActions.Add(setJournalEventAttribute);
    }

    /// <inheritdoc/>
    public void AttachToJournalEvent(IOrderStub order, INewJournalEventStub journalEvent)
    {
      if (this.disposed)
        throw new ObjectDisposedException("Edit session");
      // Pairs an order stub with a new journal event stub in one action. Neither argument is
      // checked here, so a null in either is recorded as it came.
      AttachOrderToJournalEvent orderToJournalEvent = new AttachOrderToJournalEvent();
      orderToJournalEvent.Order = order;
      orderToJournalEvent.JournalEvent = journalEvent;
      this.editActions.Add(orderToJournalEvent);
    }

    /// <summary>
    /// Starts with an empty action list, so HasChanges is false until the first recording call. The
    /// number is not checked, so zero or a negative value is kept as passed.
    /// </summary>
    public EditSession(int number)
    {
      this.editActions = new List<IEditActionBase>();
      this.number = number;
    }

    /// <summary>
    /// Only raises the flag. The recorded actions stay in the field but become unreachable through
    /// Actions. A second call changes nothing further, and Number stays readable.
    /// </summary>
    public void Dispose()
    {
      this.disposed = true;
    }

    /// <summary>
    /// Has no disposed check, so callers can still read the session number after Dispose. By
    /// contrast, Actions and HasChanges throw at that point.
    /// </summary>
    public int Number
    {
      get
      {
        return this.number;
      }
    }

    /// <summary>
    /// Hands out the list itself, typed as read-only, not a snapshot. Actions recorded after a
    /// caller took the reference still show up in it. Because the property is internal, only this
    /// assembly can read it.
    /// </summary>
    internal IReadOnlyList<IEditActionBase> Actions
    {
      get
      {
        // Throwing here after Dispose is also what makes HasChanges throw, since HasChanges reads
        // through this property.
        if (this.disposed)
          throw new ObjectDisposedException("Edit session");
        return editActions;
      }
    }

    /// <summary>
    /// Records the hash string as passed. Nothing in this method computes it, compares it with an
    /// earlier hash, or rejects null or empty values.
    /// </summary>
    public void ChangeDeliveryLastVerifiedRestrictionsHash(string lastVerifiedDeliveryRestrictionsHash, IDeliveryOrderStub order)
    {
      if (this.disposed)
        throw new ObjectDisposedException("Edit session");
      ChangeDeliveryLastVerifiedRestrictionsHash restrictionsHash = new ChangeDeliveryLastVerifiedRestrictionsHash();
      restrictionsHash.LastVerifiedDeliveryRestrictionsHash = lastVerifiedDeliveryRestrictionsHash;
      restrictionsHash.Order = order;
      this.editActions.Add(restrictionsHash);
    }

    /// <summary>
    /// A null duration is recorded as a separate action carrying null, not skipped. For example,
    /// passing null after a 30-minute value leaves two entries: 30 minutes first, then null.
    /// </summary>
    public void ChangeDeliveryExpectedDuration(TimeSpan? expectedDeliveryDuration, IDeliveryOrderStub order)
    {
      if (this.disposed)
        throw new ObjectDisposedException("Edit session");
      ChangeDeliveryExpectedDuration deliveryExpectedDuration = new ChangeDeliveryExpectedDuration();
      deliveryExpectedDuration.ExpectedDeliveryDuration = expectedDeliveryDuration;
      deliveryExpectedDuration.Order = order;
      this.editActions.Add(deliveryExpectedDuration);
    }

    /// <inheritdoc/>
    public void SetOrderType(IOrderType type, IOrderStub order)
    {
      if (this.disposed)
        throw new ObjectDisposedException("Edit session");
      // The action class has the same name as this method. In a type position the name resolves to
      // the type from the Actions namespace, not to the method, and each recording method picks
      // its action the same way.
      SetOrderType setOrderType = new SetOrderType();
      setOrderType.Type = type;
      setOrderType.Order = order;
      this.editActions.Add(setOrderType);
    }

    /// <inheritdoc/>
    public void ChangeOrderPricingTime(DateTime? pricingTime, IOrderStub order)
    {
      if (this.disposed)
        throw new ObjectDisposedException("Edit session");
      // A null pricingTime is recorded as null. The DateTime, including its Kind, is passed
      // through unchanged by this method.
      ChangeOrderPricingTime changeOrderPricingTime = new ChangeOrderPricingTime();
      changeOrderPricingTime.PricingTime = pricingTime;
      changeOrderPricingTime.Order = order;
      this.editActions.Add(changeOrderPricingTime);
    }

    /// <inheritdoc/>
    public void ChangeOrderBraratroCard5Coupon(string braratroCard5Coupon, IOrderStub order)
    {
      if (this.disposed)
        throw new ObjectDisposedException("Edit session");
      // The coupon string goes into the action as given. Neither null nor empty is rejected here.
      ChangeOrderBraratroCard5Coupon orderBraratroCard5Coupon = new ChangeOrderBraratroCard5Coupon();
      orderBraratroCard5Coupon.BraratroCard5Coupon = braratroCard5Coupon;
      orderBraratroCard5Coupon.Order = order;
      this.editActions.Add(orderBraratroCard5Coupon);
    }

    /// <inheritdoc/>
    public void ChangeEstimatedOrderGuestsCount(int estimatedGuestsCount, IOrderStub order)
    {
      if (this.disposed)
        throw new ObjectDisposedException("Edit session");
      // estimatedGuestsCount is not range-checked here. Values such as 0 or -1 are recorded
      // exactly as they come.
      ChangeEstimatedOrderGuestsCount changeEstimatedOrderGuestsCount = new ChangeEstimatedOrderGuestsCount();
      changeEstimatedOrderGuestsCount.EstimatedGuestsCount = estimatedGuestsCount;
      changeEstimatedOrderGuestsCount.Order = order;
      this.editActions.Add(changeEstimatedOrderGuestsCount);
    }

    /// <summary>
    /// Adding the same key twice records two AddOrderExternalData actions in call order. This
    /// method does not decide whether the second one overwrites the first.
    /// </summary>
    public void AddOrderExternalData(string key, string value, bool isPublic, IOrderStub order)
    {
      if (this.disposed)
        throw new ObjectDisposedException("Edit session");
      AddOrderExternalData addOrderExternalData = new AddOrderExternalData();
      addOrderExternalData.Key = key;
      addOrderExternalData.Value = value;
      addOrderExternalData.IsPublic = isPublic;
      addOrderExternalData.Order = order;
      this.editActions.Add(addOrderExternalData);
    }

    /// <summary>
    /// Recorded even when this session never added the key. An Add followed by a Delete of one key
    /// leaves two entries, so HasChanges stays true.
    /// </summary>
    public void DeleteOrderExternalData(string key, IOrderStub order)
    {
      if (this.disposed)
        throw new ObjectDisposedException("Edit session");
      DeleteOrderExternalData deleteOrderExternalData = new DeleteOrderExternalData();
      deleteOrderExternalData.Key = key;
      deleteOrderExternalData.Order = order;
      this.editActions.Add(deleteOrderExternalData);
    }

    /// <inheritdoc/>
    public void ChangeOrderCookingItemAmount(decimal amount, IOrderCookingItemStub cookingItem, IOrderStub order)
    {
      // amount is a decimal, so fractional values such as 0.5 pass through. Zero and negative
      // values are not rejected here either.
      if (this.disposed)
        throw new ObjectDisposedException("Edit session");
      ChangeOrderCookingItemAmount cookingItemAmount = new ChangeOrderCookingItemAmount();
      cookingItemAmount.Amount = amount;
      cookingItemAmount.CookingItem = cookingItem;
      cookingItemAmount.Order = order;
      this.editActions.Add(cookingItemAmount);
    }

    /// <inheritdoc/>
    public void ChangeOrderCookingItemCourse(OrderItemCourse course, IOrderCookingItem cookingItem, IOrderStub order)
    {
      // Unlike the amount and serve methods, this one takes cookingItem as IOrderCookingItem
      // rather than the stub interface. The argument's type therefore differs between these
      // otherwise similar calls.
      if (this.disposed)
        throw new ObjectDisposedException("Edit session");
      ChangeOrderCookingItemCourse cookingItemCourse = new ChangeOrderCookingItemCourse();
      cookingItemCourse.Course = course;
      cookingItemCourse.CookingItem = cookingItem;
      cookingItemCourse.Order = order;
      this.editActions.Add(cookingItemCourse);
    }

    /// <inheritdoc/>
    public void ChangeOrderCookingItemSize(IProductSize size, IOrderCookingItem cookingItem, IOrderStub order)
    {
      if (this.disposed)
        throw new ObjectDisposedException("Edit session");
      // Follows the same shape as the course change: the new value, an IOrderCookingItem, and the
      // order. Each of these calls records one action of its own.
      ChangeOrderCookingItemSize cookingItemSize = new ChangeOrderCookingItemSize();
      cookingItemSize.Size = size;
      cookingItemSize.CookingItem = cookingItem;
      cookingItemSize.Order = order;
      this.editActions.Add(cookingItemSize);
    }

    /// <inheritdoc/>
    public void MoveOrderItemToAnotherGuest(IOrderRootItemStub product, IOrderGuestItemStub destinationGuest, IOrderStub order)
    {
      if (this.disposed)
        throw new ObjectDisposedException("Edit session");
      // Carries a single order, unlike MoveOrderItemToAnotherOrder further down, which records a
      // source order and a destination order.
      MoveOrderItemToAnotherGuest anotherGuest = new MoveOrderItemToAnotherGuest();
      anotherGuest.Product = product;
      anotherGuest.DestinationGuest = destinationGuest;
      anotherGuest.Order = order;
      this.editActions.Add(anotherGuest);
    }

    /// <inheritdoc/>
    public void ChangeOrderModifierItemAmount(int amount, IOrderStub order, IOrderProductItemStub orderItem, IOrderModifierItemStub modifier, int? payableAmount = null)
    {
      // Three overloads share this name, and the compile-time type of the item argument picks the
      // action. A product item records ChangeOrderModifierItemAmount, a compound item records
      // ChangeCompoundCommonModifierAmount, and a compound component records
      // ChangeCompoundComponentModifierAmount.
      if (this.disposed)
        throw new ObjectDisposedException("Edit session");
      ChangeOrderModifierItemAmount modifierItemAmount = new ChangeOrderModifierItemAmount();
      modifierItemAmount.Amount = amount;
      // A null payableAmount stays null and is not replaced by amount. For example, amount 3 with
      // payableAmount omitted records Amount 3 and PayableAmount null.
      modifierItemAmount.PayableAmount = payableAmount;
      modifierItemAmount.Order = order;
      modifierItemAmount.OrderItem = orderItem;
      modifierItemAmount.Modifier = modifier;
      this.editActions.Add(modifierItemAmount);
    }

    /// <inheritdoc/>
    public void ChangeOrderModifierItemAmount(int amount, IOrderStub order, IOrderCompoundItemStub orderItem, IOrderModifierItemStub modifier, int? payableAmount = null)
    {
      if (this.disposed)
        throw new ObjectDisposedException("Edit session");
      // This compound-item overload records a different action type from the product overload. It
      // keeps the same property names, with the item set as OrderItem.
      ChangeCompoundCommonModifierAmount commonModifierAmount = new ChangeCompoundCommonModifierAmount();
      commonModifierAmount.Amount = amount;
      commonModifierAmount.PayableAmount = payableAmount;
      commonModifierAmount.Order = order;
      commonModifierAmount.OrderItem = orderItem;
      commonModifierAmount.Modifier = modifier;
      this.editActions.Add(commonModifierAmount);
    }

    /// <inheritdoc/>
    public void ChangeOrderModifierItemAmount(int amount, IOrderStub order, IOrderCompoundItemComponentStub compoundComponent, IOrderModifierItemStub modifier, int? payableAmount = null)
    {
      if (this.disposed)
        throw new ObjectDisposedException("Edit session");
      // This component overload sets the component as CompoundComponent instead of OrderItem. Code
      // that reads these actions has to look at that property.
      ChangeCompoundComponentModifierAmount modifierAmount = new ChangeCompoundComponentModifierAmount();
      modifierAmount.Amount = amount;
      modifierAmount.PayableAmount = payableAmount;
      modifierAmount.Order = order;
      modifierAmount.CompoundComponent = compoundComponent;
      modifierAmount.Modifier = modifier;
      this.editActions.Add(modifierAmount);
    }

    /// <inheritdoc/>
    public void ServeOrderCookingItem(IOrderCookingItemStub cookingItem, IOrderStub order)
    {
      if (this.disposed)
        throw new ObjectDisposedException("Edit session");
      // Serving and unserving are separate action types. Recording both for one item keeps both,
      // in call order, instead of cancelling them out.
      ServeOrderCookingItem serveOrderCookingItem = new ServeOrderCookingItem();
      serveOrderCookingItem.CookingItem = cookingItem;
      serveOrderCookingItem.Order = order;
      this.editActions.Add(serveOrderCookingItem);
    }

    /// <inheritdoc/>
    public void UnserveOrderCookingItem(IOrderCookingItemStub cookingItem, IOrderStub order)
    {
      if (this.disposed)
        throw new ObjectDisposedException("Edit session");
      // The counterpart of ServeOrderCookingItem. This method does not check whether the item was
      // served earlier in this session.
      UnserveOrderCookingItem orderCookingItem = new UnserveOrderCookingItem();
      orderCookingItem.CookingItem = cookingItem;
      orderCookingItem.Order = order;
      this.editActions.Add(orderCookingItem);
    }

    /// <inheritdoc/>
    public void GroupOrderCookingItems(IReadOnlyList<IOrderCookingItemStub> cookingItems, IOrderStub order)
    {
      if (this.disposed)
        throw new ObjectDisposedException("Edit session");
      // The list is passed to the action without being read here. An empty or null list is
      // therefore recorded without error at this point.
      GroupOrderCookingItems orderCookingItems = new GroupOrderCookingItems();
      orderCookingItems.CookingItems = cookingItems;
      orderCookingItems.Order = order;
      this.editActions.Add(orderCookingItems);
    }

    /// <inheritdoc/>
    public void UngroupOrderCookingItems(IReadOnlyList<IOrderCookingItemStub> cookingItems, IOrderStub order)
    {
      if (this.disposed)
        throw new ObjectDisposedException("Edit session");
      // Grouping and ungrouping are separate entries. Recording both for the same items leaves two
      // actions in the list.
      UngroupOrderCookingItems orderCookingItems = new UngroupOrderCookingItems();
      orderCookingItems.CookingItems = cookingItems;
      orderCookingItems.Order = order;
      this.editActions.Add(orderCookingItems);
    }

    /// <inheritdoc/>
    public void DeleteOrderGuest(IOrderStub order, IOrderGuestItem guest)
    {
      if (this.disposed)
        throw new ObjectDisposedException("Edit session");
      // guest is typed IOrderGuestItem, not a stub. The order argument comes first here, in the
      // reverse of most methods in this class.
      DeleteOrderGuest deleteOrderGuest = new DeleteOrderGuest();
      deleteOrderGuest.Order = order;
      deleteOrderGuest.Guest = guest;
      this.editActions.Add(deleteOrderGuest);
    }

    /// <inheritdoc/>
    public void RenameOrderGuest(Guid id, string newName, IOrderStub order)
    {
      if (this.disposed)
        throw new ObjectDisposedException("Edit session");
      // The guest is identified by a Guid rather than a stub. An unknown id or Guid.Empty is not
      // caught by this method.
      RenameOrderGuest renameOrderGuest = new RenameOrderGuest();
      renameOrderGuest.Id = id;
      renameOrderGuest.NewName = newName;
      renameOrderGuest.Order = order;
      this.editActions.Add(renameOrderGuest);
    }

    /// <inheritdoc/>
    public void DeleteOrderItem(IOrderStub order, IOrderRootItem orderItem)
    {
      if (this.disposed)
        throw new ObjectDisposedException("Edit session");
      // orderItem is an IOrderRootItem, not a stub. As with the other deletes, the entry is added
      // even if the same item was deleted earlier in this session.
      DeleteOrderItem deleteOrderItem = new DeleteOrderItem();
      deleteOrderItem.Order = order;
      deleteOrderItem.OrderItem = orderItem;
      this.editActions.Add(deleteOrderItem);
    }

    /// <inheritdoc/>
    public void DeleteOrderModifierItem(IOrderStub order, IOrderProductItemStub orderItem, IOrderModifierItem modifier)
    {
      if (this.disposed)
        throw new ObjectDisposedException("Edit session");
      // Like ChangeOrderModifierItemAmount, three overloads map product items, compound items and
      // compound components to three different delete actions. The compile-time type of the
      // orderItem argument chooses which one.
      DeleteOrderModifierItem orderModifierItem = new DeleteOrderModifierItem();
      orderModifierItem.Order = order;
      orderModifierItem.OrderItem = orderItem;
      orderModifierItem.Modifier = modifier;
      this.editActions.Add(orderModifierItem);
    }

    /// <inheritdoc/>
    public void DeleteOrderModifierItem(IOrderStub order, IOrderCompoundItemStub orderItem, IOrderModifierItem modifier)
    {
      if (this.disposed)
        throw new ObjectDisposedException("Edit session");
      // The compound-item overload records DeleteOrderModifierItemFromCompoundItem. It sets the
      // compound item as OrderItem, just as the product overload does.
      DeleteOrderModifierItemFromCompoundItem itemFromCompoundItem = new DeleteOrderModifierItemFromCompoundItem();
      itemFromCompoundItem.Order = order;
      itemFromCompoundItem.OrderItem = orderItem;
      itemFromCompoundItem.Modifier = modifier;
      this.editActions.Add(itemFromCompoundItem);
    }

    /// <inheritdoc/>
    public void DeleteOrderModifierItem(IOrderStub order, IOrderCompoundItemComponentStub orderItem, IOrderModifierItem modifier)
    {
      if (this.disposed)
        throw new ObjectDisposedException("Edit session");
      // The compound-component overload also sets OrderItem, whereas the amount and custom-name
      // overloads for components use a CompoundComponent property.
      DeleteOrderModifierItemFromCompoundItemComponent componentItem = new DeleteOrderModifierItemFromCompoundItemComponent();
      componentItem.Order = order;
      componentItem.OrderItem = orderItem;
      componentItem.Modifier = modifier;
      this.editActions.Add(componentItem);
    }

    /// <inheritdoc/>
    public void DeletePrintedOrderItems(string comment, WriteoffOptions writeoffOptions, IOrderStub order, IReadOnlyList<IOrderRootItemStub> orderItems)
    {
      if (this.disposed)
        throw new ObjectDisposedException("Edit session");
      // Takes a list of root items plus one comment and one set of writeoff options. Deleting
      // several printed items in one call therefore records a single entry that shares that
      // comment.
      DeletePrintedOrderItems printedOrderItems = new DeletePrintedOrderItems();
      printedOrderItems.Comment = comment;
      printedOrderItems.WriteoffOptions = writeoffOptions;
      printedOrderItems.Order = order;
      printedOrderItems.OrderItems = orderItems;
      this.editActions.Add(printedOrderItems);
    }

    /// <inheritdoc/>
    public void DeletePrintedOrderModifierItem(string comment, WriteoffOptions writeoffOptions, IOrderStub order, IOrderProductItemStub orderItemProduct, IOrderModifierItemStub orderModifierItem)
    {
      if (this.disposed)
        throw new ObjectDisposedException("Edit session");
      // A separate action from DeletePrintedOrderItems. It targets one modifier of one product
      // item, stored in properties named OrderItemProduct and OrderModifierItem.
      DeletePrintedOrderModifierItem modifierItem = new DeletePrintedOrderModifierItem();
      modifierItem.Comment = comment;
      modifierItem.WriteoffOptions = writeoffOptions;
      modifierItem.Order = order;
      modifierItem.OrderItemProduct = orderItemProduct;
      modifierItem.OrderModifierItem = orderModifierItem;
      this.editActions.Add(modifierItem);
    }

    /// <summary>
    /// The cooking item, not a root item, carries the comment. The comment string is recorded as
    /// given.
    /// </summary>
    public void ChangeOrderItemComment(string comment, IOrderStub order, IOrderCookingItemStub cookingItem)
    {
      if (this.disposed)
        throw new ObjectDisposedException("Edit session");
      ChangeOrderItemComment orderItemComment = new ChangeOrderItemComment();
      orderItemComment.Comment = comment;
      orderItemComment.Order = order;
      orderItemComment.CookingItem = cookingItem;
      this.editActions.Add(orderItemComment);
    }

    /// <summary>
    /// Removing a comment is its own action type, not ChangeOrderItemComment with a null or empty
    /// string.
    /// </summary>
    public void DeleteOrderItemComment(IOrderStub order, IOrderCookingItemStub cookingItem)
    {
      if (this.disposed)
        throw new ObjectDisposedException("Edit session");
      DeleteOrderItemComment deleteOrderItemComment = new DeleteOrderItemComment();
      deleteOrderItemComment.Order = order;
      deleteOrderItemComment.CookingItem = cookingItem;
      this.editActions.Add(deleteOrderItemComment);
    }

    /// <summary>
    /// The attribute on waiter is metadata only, and this method does not read it. Whatever user
    /// object is passed, null included, is recorded.
    /// </summary>
    public void ChangeOrderItemWaiter(IOrderStub order, IOrderRootItemStub orderItem, [AmIId(SecurityContextName.Application, SecurityPermissionType.CanBeWaiter)] IUser waiter)
    {
      if (this.disposed)
        throw new ObjectDisposedException("Edit session");
      ChangeOrderItemWaiter changeOrderItemWaiter = new ChangeOrderItemWaiter();
      changeOrderItemWaiter.Order = order;
      changeOrderItemWaiter.OrderItem = orderItem;
      changeOrderItemWaiter.Waiter = waiter;
      this.editActions.Add(changeOrderItemWaiter);
    }

    /// <inheritdoc/>
    public void ChangeOrderWaiter(IOrderStub order, [AmIId(SecurityContextName.Application, SecurityPermissionType.CanBeWaiter)] IUser waiter)
    {
      if (this.disposed)
        throw new ObjectDisposedException("Edit session");
      // Changes the waiter of the whole order, whereas ChangeOrderItemWaiter targets one root
      // item. Both can be recorded for the same order in one session.
      ChangeOrderWaiter changeOrderWaiter = new ChangeOrderWaiter();
      changeOrderWaiter.Order = order;
      changeOrderWaiter.Waiter = waiter;
      this.editActions.Add(changeOrderWaiter);
    }

    /// <inheritdoc/>
    public void AddDiscount(IDiscountType discount, IOrderStub order)
    {
      if (this.disposed)
        throw new ObjectDisposedException("Edit session");
      // Adding the same discount type twice records two AddDiscount actions. Nothing here checks
      // for a discount already present.
      AddDiscount addDiscount = new AddDiscount();
      addDiscount.Discount = discount;
      addDiscount.Order = order;
      this.editActions.Add(addDiscount);
    }

    /// <inheritdoc/>
    public void AddFlexibleSumDiscount(decimal sum, IDiscountType discount, IOrderStub order)
    {
      if (this.disposed)
        throw new ObjectDisposedException("Edit session");
      // Records a sum beside the discount type. A sum of 0 or a negative value is not rejected
      // here.
      AddFlexibleSumDiscount flexibleSumDiscount = new AddFlexibleSumDiscount();
      flexibleSumDiscount.Sum = sum;
      flexibleSumDiscount.Discount = discount;
      flexibleSumDiscount.Order = order;
      this.editActions.Add(flexibleSumDiscount);
    }

    /// <inheritdoc/>
    public void AddDiscountByCardNumber(string cardNumber, IOrderStub order, IDiscountCard discountCard)
    {
      if (this.disposed)
        throw new ObjectDisposedException("Edit session");
      // Both the raw card number and a discountCard object go into the action. Nothing in this
      // method checks that the two agree.
      AddDiscountByCardNumber discountByCardNumber = new AddDiscountByCardNumber();
      discountByCardNumber.CardNumber = cardNumber;
      discountByCardNumber.Order = order;
      discountByCardNumber.DiscountCard = discountCard;
      this.editActions.Add(discountByCardNumber);
    }

    /// <inheritdoc/>
    public void AddFlexibleSumDiscountByCardNumber(string cardNumber, decimal sum, IOrderStub order, IDiscountCard discountCard)
    {
      if (this.disposed)
        throw new ObjectDisposedException("Edit session");
      // Combines the card-number form with a flexible sum. As in AddFlexibleSumDiscount, the sum
      // is not range-checked here.
      AddFlexibleSumDiscountByCardNumber byCardNumber = new AddFlexibleSumDiscountByCardNumber();
      byCardNumber.CardNumber = cardNumber;
      byCardNumber.Sum = sum;
      byCardNumber.Order = order;
      byCardNumber.DiscountCard = discountCard;
      this.editActions.Add(byCardNumber);
    }

    /// <inheritdoc/>
    public void AddBraratroCardDiscounts(IReadOnlyCollection<BraratroCardDiscount> discounts, IOrderStub order)
    {
      if (this.disposed)
        throw new ObjectDisposedException("Edit session");
      // The whole collection goes into one action, so several discounts passed together make a
      // single entry.
      AddBraratroCardDiscounts addBraratroCardDiscounts = new AddBraratroCardDiscounts();
      addBraratroCardDiscounts.Discounts = discounts;
      addBraratroCardDiscounts.Order = order;
      this.editActions.Add(addBraratroCardDiscounts);
    }

    /// <summary>
    ///  Изменяет выборочную скидку на заказ
    /// </summary>
    /// <param name="order">Заказ</param>
    /// <param name="discountType">Тип скидки. NULL - удаляет скидку.</param>
    /// <param name="products">Позиции заказа, к которым будет применятся скидка</param>
    /// <param name="modifiers">Модификаторы заказа, к которым будет применятся скидка</param>
    /// <param name="components">Составные позиции, которые будут скидоваться</param>
    public void ChangeSelectiveDiscount(IOrderStub order, IDiscountType discountType, IReadOnlyList<IOrderProductItemStub> products, IReadOnlyList<IOrderModifierItemStub> modifiers, IReadOnlyList<IOrderCompoundItemComponentStub> components)
    {
      if (this.disposed)
        throw new ObjectDisposedException("Edit session");
      // The three lists stay separate properties of one action. Any of them may be empty or null
      // when they reach this point.
      ChangeSelectiveDiscount selectiveDiscount = new ChangeSelectiveDiscount();
      selectiveDiscount.Order = order;
      selectiveDiscount.DiscountType = discountType;
      selectiveDiscount.Products = products;
      selectiveDiscount.Modifiers = modifiers;
      selectiveDiscount.Components = components;
      this.editActions.Add(selectiveDiscount);
    }

    /// <inheritdoc/>
    public void DeleteDiscount(IDiscountItem discountItem, IOrderStub order)
    {
      if (this.disposed)
        throw new ObjectDisposedException("Edit session");
      // Takes an IDiscountItem rather than the IDiscountType used by the add methods. Removal
      // therefore names a specific discount item, not a type.
      DeleteDiscount deleteDiscount = new DeleteDiscount();
      deleteDiscount.DiscountItem = discountItem;
      deleteDiscount.Order = order;
      this.editActions.Add(deleteDiscount);
    }

    /// <inheritdoc/>
    public void ChangePaymentItemSum(decimal paymentSum, decimal? minPaymentSum, decimal? maxPaymentSum, IPaymentItemStub paymentItem, IOrderStub order)
    {
      if (this.disposed)
        throw new ObjectDisposedException("Edit session");
      // Min and max are optional values recorded beside the sum, and nothing here compares
      // paymentSum with them. For example, sum 150 with max 100 is recorded as is.
      ChangePaymentItemSum paymentItemSum = new ChangePaymentItemSum();
      paymentItemSum.PaymentSum = paymentSum;
      paymentItemSum.MinPaymentSum = minPaymentSum;
      paymentItemSum.MaxPaymentSum = maxPaymentSum;
      paymentItemSum.PaymentItem = paymentItem;
      paymentItemSum.Order = order;
      this.editActions.Add(paymentItemSum);
    }

    /// <inheritdoc/>
    public void ChangePreliminaryPaymentItemSum(decimal paymentSum, IPaymentItemStub paymentItem, IOrderStub order)
    {
      if (this.disposed)
        throw new ObjectDisposedException("Edit session");
      // The preliminary variant has no min or max parameters. Only the sum, the item and the order
      // are recorded.
      ChangePreliminaryPaymentItemSum preliminaryPaymentItemSum = new ChangePreliminaryPaymentItemSum();
      preliminaryPaymentItemSum.PaymentSum = paymentSum;
      preliminaryPaymentItemSum.PaymentItem = paymentItem;
      preliminaryPaymentItemSum.Order = order;
      this.editActions.Add(preliminaryPaymentItemSum);
    }

    /// <inheritdoc/>
    public void ChangePaymentItemCustomData(string customData, IPaymentItemStub paymentItem, IOrderStub order)
    {
      if (this.disposed)
        throw new ObjectDisposedException("Edit session");
      // Three near-identical methods record custom data for ordinary, preliminary and external
      // payment items. The method chosen, not the item passed, decides the action type.
      ChangePaymentItemCustomData paymentItemCustomData = new ChangePaymentItemCustomData();
      paymentItemCustomData.CustomData = customData;
      paymentItemCustomData.PaymentItem = paymentItem;
      paymentItemCustomData.Order = order;
      this.editActions.Add(paymentItemCustomData);
    }

    /// <inheritdoc/>
    public void ChangePreliminaryPaymentItemCustomData(string customData, IPaymentItemStub paymentItem, IOrderStub order)
    {
      if (this.disposed)
        throw new ObjectDisposedException("Edit session");
      ChangePreliminaryPaymentItemCustomData paymentItemCustomData = new ChangePreliminaryPaymentItemCustomData();
      paymentItemCustomData.CustomData = customData;
      paymentItemCustomData.PaymentItem = paymentItem;
      paymentItemCustomData.Order = order;
      this.editActions.Add(paymentItemCustomData);
    }

    /// <inheritdoc/>
    public void ChangeExternalPaymentItemCustomData(string customData, IPaymentItemStub paymentItem, IOrderStub order)
    {
      if (this.disposed)
        throw new ObjectDisposedException("Edit session");
      // The external variant. It differs from the two methods above only in the action type it
      // records.
      ChangeExternalPaymentItemCustomData paymentItemCustomData = new ChangeExternalPaymentItemCustomData();
      paymentItemCustomData.CustomData = customData;
      paymentItemCustomData.PaymentItem = paymentItem;
      paymentItemCustomData.Order = order;
      this.editActions.Add(paymentItemCustomData);
    }

    /// <inheritdoc/>
    public void DeletePaymentItem(IPaymentItem paymentItem, IOrderStub order)
    {
      if (this.disposed)
        throw new ObjectDisposedException("Edit session");
      // Takes a full IPaymentItem, not a stub, as do the three other payment delete methods below.
      DeletePaymentItem deletePaymentItem = new DeletePaymentItem();
      deletePaymentItem.PaymentItem = paymentItem;
      deletePaymentItem.Order = order;
      this.editActions.Add(deletePaymentItem);
    }

    /// <inheritdoc/>
    public void DeletePreliminaryPaymentItem(IPaymentItem paymentItem, IDeliveryOrderStub order)
    {
      if (this.disposed)
        throw new ObjectDisposedException("Edit session");
      // Unlike its sibling delete methods, this one requires an IDeliveryOrderStub. Only delivery
      // orders can be passed here at compile time.
      DeletePreliminaryPaymentItem preliminaryPaymentItem = new DeletePreliminaryPaymentItem();
      preliminaryPaymentItem.PaymentItem = paymentItem;
      preliminaryPaymentItem.Order = order;
      this.editActions.Add(preliminaryPaymentItem);
    }

    /// <inheritdoc/>
    public void DeleteExternalPaymentItem(IPaymentItem paymentItem, IOrderStub order)
    {
      if (this.disposed)
        throw new ObjectDisposedException("Edit session");
      DeleteExternalPaymentItem externalPaymentItem = new DeleteExternalPaymentItem();
      externalPaymentItem.PaymentItem = paymentItem;
      externalPaymentItem.Order = order;
      this.editActions.Add(externalPaymentItem);
    }

    /// <inheritdoc/>
    public void DeleteExternalFiscalizedPaymentItem(IPaymentItem paymentItem, IOrderStub order)
    {
      if (this.disposed)
        throw new ObjectDisposedException("Edit session");
      // Fiscalized external items have their own delete action, separate from
      // DeleteExternalPaymentItem. Choosing the wrong method records the wrong action type.
      DeleteExternalFiscalizedPaymentItem fiscalizedPaymentItem = new DeleteExternalFiscalizedPaymentItem();
      fiscalizedPaymentItem.PaymentItem = paymentItem;
      fiscalizedPaymentItem.Order = order;
      this.editActions.Add(fiscalizedPaymentItem);
    }

    /// <summary>
    /// Street edits carry no order and target an IStreetStub directly. The name is recorded as
    /// passed.
    /// </summary>
    public void ChangeStreetName(string name, IStreetStub street)
    {
      if (this.disposed)
        throw new ObjectDisposedException("Edit session");
      ChangeStreetName changeStreetName = new ChangeStreetName();
      changeStreetName.Name = name;
      changeStreetName.Street = street;
      this.editActions.Add(changeStreetName);
    }

    /// <summary>
    /// One action type covers both directions. delete true records a deletion, and false records a
    /// restore.
    /// </summary>
    public void DeleteOrRestoreStreet(bool delete, IStreetStub street)
    {
      if (this.disposed)
        throw new ObjectDisposedException("Edit session");
      DeleteOrRestoreStreet orRestoreStreet = new DeleteOrRestoreStreet();
      orRestoreStreet.Delete = delete;
      orRestoreStreet.Street = street;
      this.editActions.Add(orRestoreStreet);
    }

    /// <summary>
    /// Меняет связанного контрагента клиента.
    /// Параметр <paramref name="linkedCounteragent" /> может быть пустым.
    /// </summary>
    /// <param name="client">Клиент для изменения.</param>
    /// <param name="linkedCounteragent">Новый связанный контрагент. Может быть пустым.</param>
    public void ChangeClientLinkedCounteragent(IClientStub client, [AmIId(SecurityContextName.Application, SecurityPermissionType.CanBeCounteragent)] IUser linkedCounteragent)
    {
      if (this.disposed)
        throw new ObjectDisposedException("Edit session");
      // The permission attribute on linkedCounteragent is not read by this method. Whatever it
      // receives is set on the action.
      ChangeClientLinkedCounteragent changeLinkedCounteragent = new ChangeClientLinkedCounteragent();
      changeLinkedCounteragent.Client = client;
      changeLinkedCounteragent.LinkedCounteragent = linkedCounteragent;
      this.editActions.Add(changeLinkedCounteragent);
    }

    /// <inheritdoc />
    public void ChangeClientOrganizationDetailsInfo(string name, string code, [SuppressMessage("ReSharper", "InconsistentNaming")] [SuppressMessage("ReSharper", "IdentifierTypo")] string accountingReasonCode, string address, string counteragentRecipientCode, string fullAddressPostCode, string fullAddressCountry, string fullAddressRegion, string fullAddressCity, string fullAddressStreet, string fullAddressHouse, IClientStub client)
    {
      if (this.disposed)
        throw new ObjectDisposedException("Edit session");
      // All eleven strings go into one action, so changing only the city still means passing every
      // other field. Nothing here tells an unchanged value apart from a cleared one.
      ChangeClientOrganizationDetailsInfo detailsInfo = new ChangeClientOrganizationDetailsInfo();
      detailsInfo.Name = name;
      detailsInfo.Code = code;
      detailsInfo.AccountingReasonCode = accountingReasonCode;
      detailsInfo.Address = address;
      detailsInfo.CounteragentRecipientCode = counteragentRecipientCode;
      detailsInfo.FullAddressPostCode = fullAddressPostCode;
      detailsInfo.FullAddressCountry = fullAddressCountry;
      detailsInfo.FullAddressRegion = fullAddressRegion;
      detailsInfo.FullAddressCity = fullAddressCity;
      detailsInfo.FullAddressStreet = fullAddressStreet;
      detailsInfo.FullAddressHouse = fullAddressHouse;
      detailsInfo.Client = client;
      this.editActions.Add(detailsInfo);
    }

    /// <inheritdoc />
    public void ChangeClientName(string name, IClientStub client)
    {
      if (this.disposed)
        throw new ObjectDisposedException("Edit session");
      // Name, surname, nick and card number are separate actions. Changing both name and surname
      // records two entries.
      ChangeClientName changeClientName = new ChangeClientName();
      changeClientName.Name = name;
      changeClientName.Client = client;
      this.editActions.Add(changeClientName);
    }

    /// <inheritdoc />
    public void ChangeClientSurname(string surname, IClientStub client)
    {
      if (this.disposed)
        throw new ObjectDisposedException("Edit session");
      ChangeClientSurname changeClientSurname = new ChangeClientSurname();
      changeClientSurname.Surname = surname;
      changeClientSurname.Client = client;
      this.editActions.Add(changeClientSurname);
    }

    /// <inheritdoc />
    public void ChangeClientNick(string nick, IClientStub client)
    {
      if (this.disposed)
        throw new ObjectDisposedException("Edit session");
      ChangeClientNick changeClientNick = new ChangeClientNick();
      changeClientNick.Nick = nick;
      changeClientNick.Client = client;
      this.editActions.Add(changeClientNick);
    }

    /// <inheritdoc />
    public void ChangeClientCardNumber(string cardNumber, IClientStub client)
    {
      if (this.disposed)
        throw new ObjectDisposedException("Edit session");
      // The card number is a string and is not validated or normalized here.
      ChangeClientCardNumber changeClientCardNumber = new ChangeClientCardNumber();
      changeClientCardNumber.CardNumber = cardNumber;
      changeClientCardNumber.Client = client;
      this.editActions.Add(changeClientCardNumber);
    }

    /// <inheritdoc />
    public void ChangeClientComment(string comment, IClientStub client)
    {
      if (this.disposed)
        throw new ObjectDisposedException("Edit session");
      ChangeClientComment changeClientComment = new ChangeClientComment();
      changeClientComment.Comment = comment;
      changeClientComment.Client = client;
      this.editActions.Add(changeClientComment);
    }

    /// <inheritdoc />
    public void ChangeClientPhones(List<PhoneDto> phones, IClientStub client)
    {
      if (this.disposed)
        throw new ObjectDisposedException("Edit session");
      ChangeClientPhones changeClientPhones = new ChangeClientPhones();
      // Phones, emails and addresses each go in as one List per call. The list is passed to the
      // action without being read here.
      changeClientPhones.Phones = phones;
      changeClientPhones.Client = client;
      this.editActions.Add(changeClientPhones);
    }

    /// <inheritdoc />
    public void ChangeClientEmails(List<EmailDto> emails, IClientStub client)
    {
      if (this.disposed)
        throw new ObjectDisposedException("Edit session");
      ChangeClientEmails changeClientEmails = new ChangeClientEmails();
      changeClientEmails.Emails = emails;
      changeClientEmails.Client = client;
      this.editActions.Add(changeClientEmails);
    }

    /// <inheritdoc />
    public void ChangeClientAddresses(List<AddressDto> addresses, int? mainAddressIndex, IClientStub client)
    {
      if (this.disposed)
        throw new ObjectDisposedException("Edit session");
      ChangeClientAddresses clientAddresses = new ChangeClientAddresses();
      // mainAddressIndex is not checked against addresses. Two addresses with index 5 are recorded
      // as they are, and null stays null.
      clientAddresses.Addresses = addresses;
      clientAddresses.MainAddressIndex = mainAddressIndex;
      clientAddresses.Client = client;
      this.editActions.Add(clientAddresses);
    }

    /// <inheritdoc />
    public void ChangeClientMainAddressIndex(int mainAddressIndex, IClientStub client)
    {
      if (this.disposed)
        throw new ObjectDisposedException("Edit session");
      // A non-nullable, index-only variant. No list comes with it, so this method has nothing to
      // bound the index against.
      ChangeClientMainAddressIndex addressIndex = new ChangeClientMainAddressIndex();
      addressIndex.MainAddressIndex = mainAddressIndex;
      addressIndex.Client = client;
      this.editActions.Add(addressIndex);
    }

    /// <inheritdoc />
    public void ChangeClientBlacklistInfo(bool isInBlacklist, string reason, IClientStub client)
    {
      if (this.disposed)
        throw new ObjectDisposedException("Edit session");
      ChangeClientBlacklistInfo blacklistInfo = new ChangeClientBlacklistInfo();
      // reason is recorded even when isInBlacklist is false. The two values are not tied together
      // here.
      blacklistInfo.IsInBlacklist = isInBlacklist;
      blacklistInfo.Reason = reason;
      blacklistInfo.Client = client;
      this.editActions.Add(blacklistInfo);
    }

    /// <inheritdoc />
    public void ChangeClientBraratroBizId(Guid braratroBizId, IClientStub client)
    {
      if (this.disposed)
        throw new ObjectDisposedException("Edit session");
      ChangeClientBraratroBizId clientBraratroBizId = new ChangeClientBraratroBizId();
      // Guid.Empty is not rejected; the id is recorded as given.
      clientBraratroBizId.BraratroBizId = braratroBizId;
      clientBraratroBizId.Client = client;
      this.editActions.Add(clientBraratroBizId);
    }

    /// <inheritdoc />
    public void ChangeClientMarketingSource(IMarketingSource marketingSource, IClientStub client)
    {
      if (this.disposed)
        throw new ObjectDisposedException("Edit session");
      ChangeClientMarketingSource changeMarketingSource = new ChangeClientMarketingSource();
      changeMarketingSource.MarketingSource = marketingSource;
      changeMarketingSource.Client = client;
      this.editActions.Add(changeMarketingSource);
    }

    /// <inheritdoc />
    public void ChangeClientBirthDate(DateTime? birthDate, IClientStub client)
    {
      if (this.disposed)
        throw new ObjectDisposedException("Edit session");
      ChangeClientBirthDate changeClientBirthDate = new ChangeClientBirthDate();
      // A null birthDate is recorded as null. The last-order date below, by contrast, is
      // non-nullable.
      changeClientBirthDate.BirthDate = birthDate;
      changeClientBirthDate.Client = client;
      this.editActions.Add(changeClientBirthDate);
    }

    /// <inheritdoc />
    public void ChangeClientLastOrderDate(DateTime lastOrderDate, IClientStub client)
    {
      if (this.disposed)
        throw new ObjectDisposedException("Edit session");
      ChangeClientLastOrderDate changeLastOrderDate = new ChangeClientLastOrderDate();
      changeLastOrderDate.LastOrderDate = lastOrderDate;
      changeLastOrderDate.Client = client;
      this.editActions.Add(changeLastOrderDate);
    }

    /// <inheritdoc />
    public void ChangeClientGender(Gender gender, IClientStub client)
    {
      if (this.disposed)
        throw new ObjectDisposedException("Edit session");
      ChangeClientGender changeClientGender = new ChangeClientGender();
      changeClientGender.Gender = gender;
      changeClientGender.Client = client;
      this.editActions.Add(changeClientGender);
    }

    /// <inheritdoc />
    public void ChangeClientReceivesOrderStatusNotifications(bool receivesOrderStatusNotifications, IClientStub client)
    {
      if (this.disposed)
        throw new ObjectDisposedException("Edit session");
      ChangeClientReceivesOrderStatusNotifications orderStatusNotifications = new ChangeClientReceivesOrderStatusNotifications();
      // The three notification flags are separate actions. Turning all three off records three
      // entries.
      orderStatusNotifications.ReceivesOrderStatusNotifications = receivesOrderStatusNotifications;
      orderStatusNotifications.Client = client;
      this.editActions.Add(orderStatusNotifications);
    }

    /// <inheritdoc />
    public void ChangeClientReceivesLoyaltySystemNotifications(bool receivesLoyaltySystemNotifications, IClientStub client)
    {
      if (this.disposed)
        throw new ObjectDisposedException("Edit session");
      ChangeClientReceivesLoyaltySystemNotifications systemNotifications = new ChangeClientReceivesLoyaltySystemNotifications();
      systemNotifications.ReceivesLoyaltySystemNotifications = receivesLoyaltySystemNotifications;
      systemNotifications.Client = client;
      this.editActions.Add(systemNotifications);
    }

    /// <inheritdoc />
    public void ChangeClientReceivesPromotionalNotifications(bool receivesPromotionalNotifications, IClientStub client)
    {
      if (this.disposed)
        throw new ObjectDisposedException("Edit session");
      ChangeClientReceivesPromotionalNotifications promotionalNotifications = new ChangeClientReceivesPromotionalNotifications();
      promotionalNotifications.ReceivesPromotionalNotifications = receivesPromotionalNotifications;
      promotionalNotifications.Client = client;
      this.editActions.Add(promotionalNotifications);
    }

    /// <summary>
    /// consent is a three-state bool?. true, false and null are each recorded as a distinct value.
    /// </summary>
    public void ChangeClientPersonalDataConsent(bool? consent, IClientStub client)
    {
      if (this.disposed)
        throw new ObjectDisposedException("Edit session");
      ChangeClientPersonalDataConsent personalDataConsent = new ChangeClientPersonalDataConsent();
      personalDataConsent.Consent = consent;
      personalDataConsent.Client = client;
      this.editActions.Add(personalDataConsent);
    }

    /// <inheritdoc/>
    public void ChangeDeliveryProblemStatus(bool hasProblem, IDeliveryOrderStub order)
    {
      if (this.disposed)
        throw new ObjectDisposedException("Edit session");
      ChangeDeliveryProblemStatus problemStatus = new ChangeDeliveryProblemStatus();
      // Problem status and problem comment are separate actions. Setting hasProblem false does not
      // clear a comment recorded earlier in this session.
      problemStatus.HasProblem = hasProblem;
      problemStatus.Order = order;
      this.editActions.Add(problemStatus);
    }

    /// <inheritdoc/>
    public void ChangeDeliveryProblemComment(string comment, IDeliveryOrderStub order)
    {
      if (this.disposed)
        throw new ObjectDisposedException("Edit session");
      ChangeDeliveryProblemComment problemComment = new ChangeDeliveryProblemComment();
      problemComment.Comment = comment;
      problemComment.Order = order;
      this.editActions.Add(problemComment);
    }

    /// <inheritdoc/>
    public void ChangeDeliveryPhone(string phone, IDeliveryOrderStub order)
    {
      if (this.disposed)
        throw new ObjectDisposedException("Edit session");
      ChangeDeliveryPhone changeDeliveryPhone = new ChangeDeliveryPhone();
      // Phone and email strings are recorded as passed. No format check happens here.
      changeDeliveryPhone.Phone = phone;
      changeDeliveryPhone.Order = order;
      this.editActions.Add(changeDeliveryPhone);
    }

    /// <inheritdoc/>
    public void ChangeDeliveryEmail(string email, IDeliveryOrderStub order)
    {
      if (this.disposed)
        throw new ObjectDisposedException("Edit session");
      ChangeDeliveryEmail changeDeliveryEmail = new ChangeDeliveryEmail();
      changeDeliveryEmail.Email = email;
      changeDeliveryEmail.Order = order;
      this.editActions.Add(changeDeliveryEmail);
    }

    /// <inheritdoc/>
    public void ChangeDeliveryCustomApiData(string customApiData, IDeliveryOrderStub order)
    {
      if (this.disposed)
        throw new ObjectDisposedException("Edit session");
      ChangeDeliveryCustomApiData deliveryCustomApiData = new ChangeDeliveryCustomApiData();
      // customApiData is an opaque string to this method and is not parsed.
      deliveryCustomApiData.CustomApiData = customApiData;
      deliveryCustomApiData.Order = order;
      this.editActions.Add(deliveryCustomApiData);
    }

    /// <inheritdoc/>
    public void ChangeDeliveryClientName(string clientName, IDeliveryOrderStub order)
    {
      if (this.disposed)
        throw new ObjectDisposedException("Edit session");
      ChangeDeliveryClientName deliveryClientName = new ChangeDeliveryClientName();
      deliveryClientName.ClientName = clientName;
      deliveryClientName.Order = order;
      this.editActions.Add(deliveryClientName);
    }

    /// <inheritdoc/>
    public void ChangeDeliveryComment(string comment, IDeliveryOrderStub order)
    {
      if (this.disposed)
        throw new ObjectDisposedException("Edit session");
      ChangeDeliveryComment deliveryComment = new ChangeDeliveryComment();
      deliveryComment.Comment = comment;
      deliveryComment.Order = order;
      this.editActions.Add(deliveryComment);
    }

    /// <summary>
    /// The expected time is non-nullable, while the predicted cooking and delivery times below
    /// accept null.
    /// </summary>
    public void ChangeDeliveryExpectedDeliverTime(DateTime expectedDeliverTime, IDeliveryOrderStub order)
    {
      if (this.disposed)
        throw new ObjectDisposedException("Edit session");
      ChangeDeliveryExpectedDeliverTime changeExpectedDeliverTime = new ChangeDeliveryExpectedDeliverTime();
      changeExpectedDeliverTime.ExpectedDeliverTime = expectedDeliverTime;
      changeExpectedDeliverTime.Order = order;
      this.editActions.Add(changeExpectedDeliverTime);
    }

    /// <summary>
    /// null is recorded as its own value, distinct from any DateTime.
    /// </summary>
    public void ChangeDeliveryOrderPredictedCookingCompleteTime(DateTime? predictedCookingCompleteTime, IDeliveryOrderStub order)
    {
      if (this.disposed)
        throw new ObjectDisposedException("Edit session");
      ChangeDeliveryOrderPredictedCookingCompleteTime cookingCompleteTime = new ChangeDeliveryOrderPredictedCookingCompleteTime();
      cookingCompleteTime.PredictedCookingCompleteTime = predictedCookingCompleteTime;
      cookingCompleteTime.Order = order;
      this.editActions.Add(cookingCompleteTime);
    }

    public void ChangeDeliveryPredictedDeliveryTime(DateTime? predictedDeliveryTime, IDeliveryOrderStub order)
    {
      if (this.disposed)
        throw new ObjectDisposedException("Edit session");
      ChangeDeliveryPredictedDeliveryTime deliveryTime = new ChangeDeliveryPredictedDeliveryTime();
      deliveryTime.PredictedDeliveryTime = predictedDeliveryTime;
      deliveryTime.Order = order;
      this.editActions.Add(deliveryTime);
    }

    /// <inheritdoc/>
    public void ChangeDeliveryAddress(AddressDto address, IDeliveryOrderStub order)
    {
      if (this.disposed)
        throw new ObjectDisposedException("Edit session");
      ChangeDeliveryAddress changeDeliveryAddress = new ChangeDeliveryAddress();
      changeDeliveryAddress.Address = address;
      changeDeliveryAddress.Order = order;
      this.editActions.Add(changeDeliveryAddress);
    }

    /// <inheritdoc/>
    public void ChangeDeliveryCourier(bool isCourierSelectedManually, IDeliveryOrderStub order, [AmIId(SecurityContextName.Application, SecurityPermissionType.CanBeOperator)] IUser courier)
    {
      if (this.disposed)
        throw new ObjectDisposedException("Edit session");
      // isCourierSelectedManually is recorded together with courier. The CanBeOperator attribute
      // on courier, which ChangeDeliveryOperator also uses, is not read here.
      ChangeDeliveryCourier changeDeliveryCourier = new ChangeDeliveryCourier();
      changeDeliveryCourier.IsCourierSelectedManually = isCourierSelectedManually;
      changeDeliveryCourier.Order = order;
      changeDeliveryCourier.Courier = courier;
      this.editActions.Add(changeDeliveryCourier);
    }

    /// <inheritdoc/>
    public void ChangeDeliveryExternalCourierService(Guid serviceId, string serviceName, IDeliveryOrderStub order)
    {
      if (this.disposed)
        throw new ObjectDisposedException("Edit session");
      // The external service is identified by id and name together. Nothing here checks that the
      // two match.
      ChangeDeliveryExternalCourierService service = new ChangeDeliveryExternalCourierService();
      service.ServiceId = serviceId;
      service.ServiceName = serviceName;
      service.Order = order;
      this.editActions.Add(service);
    }

    /// <inheritdoc/>
    public void ChangeDeliveryExternalCourier(string courierName, string courierPhone, string courierComment, IDeliveryOrderStub order)
    {
      if (this.disposed)
        throw new ObjectDisposedException("Edit session");
      // All three courier strings go into one action, so updating one of them still means passing
      // the other two.
      ChangeDeliveryExternalCourier deliveryExternalCourier = new ChangeDeliveryExternalCourier();
      deliveryExternalCourier.CourierName = courierName;
      deliveryExternalCourier.CourierPhone = courierPhone;
      deliveryExternalCourier.CourierComment = courierComment;
      deliveryExternalCourier.Order = order;
      this.editActions.Add(deliveryExternalCourier);
    }

    public void ChangeDeliveryConfirmTime(DateTime? confirmTime, IDeliveryOrderStub order)
    {
      if (this.disposed)
        throw new ObjectDisposedException("Edit session");
      // A nullable confirm time, recorded as passed.
      ChangeDeliveryConfirmTime deliveryConfirmTime = new ChangeDeliveryConfirmTime();
      deliveryConfirmTime.ConfirmTime = confirmTime;
      deliveryConfirmTime.Order = order;
      this.editActions.Add(deliveryConfirmTime);
    }

    /// <inheritdoc/>
    public void SetDeliveryUndelivered(IDeliveryOrderStub order)
    {
      if (this.disposed)
        throw new ObjectDisposedException("Edit session");
      // Undelivered and delivered are separate parameterless state actions. Recording both keeps
      // both, in call order.
      SetDeliveryUndelivered deliveryUndelivered = new SetDeliveryUndelivered();
      deliveryUndelivered.Order = order;
      this.editActions.Add(deliveryUndelivered);
    }

    /// <inheritdoc/>
    public void SetDeliveryDelivered(IDeliveryOrderStub order)
    {
      if (this.disposed)
        throw new ObjectDisposedException("Edit session");
      SetDeliveryDelivered setDeliveryDelivered = new SetDeliveryDelivered();
      setDeliveryDelivered.Order = order;
      this.editActions.Add(setDeliveryDelivered);
    }

    /// <inheritdoc/>
    public void ChangeDeliveryActualDeliverTime(DateTime? actualDeliverTime, IDeliveryOrderStub order)
    {
      if (this.disposed)
        throw new ObjectDisposedException("Edit session");
      // A nullable actual time. A null value is recorded as null.
      ChangeDeliveryActualDeliverTime deliverTime = new ChangeDeliveryActualDeliverTime();
      deliverTime.ActualDeliverTime = actualDeliverTime;
      deliverTime.Order = order;
      this.editActions.Add(deliverTime);
    }

    /// <inheritdoc/>
    public void ChangeDeliveryDuration(TimeSpan duration, IDeliveryOrderStub order)
    {
      if (this.disposed)
        throw new ObjectDisposedException("Edit session");
      // duration is a non-nullable TimeSpan. TimeSpan.Zero and negative spans are not rejected
      // here.
      ChangeDeliveryDuration changeDeliveryDuration = new ChangeDeliveryDuration();
      changeDeliveryDuration.Duration = duration;
      changeDeliveryDuration.Order = order;
      this.editActions.Add(changeDeliveryDuration);
    }

    /// <inheritdoc/>
    public void ChangeDeliveryOperator(IDeliveryOrderStub order, [AmIId(SecurityContextName.Application, SecurityPermissionType.CanBeOperator)] IUser deliveryOperator)
    {
      if (this.disposed)
        throw new ObjectDisposedException("Edit session");
      ChangeDeliveryOperator changeDeliveryOperator = new ChangeDeliveryOperator();
      changeDeliveryOperator.Order = order;
      changeDeliveryOperator.DeliveryOperator = deliveryOperator;
      this.editActions.Add(changeDeliveryOperator);
    }

    /// <inheritdoc/>
    public void ChangeDeliverySplitBetweenPersons(bool splitBetweenPersons, IDeliveryOrderStub order)
    {
      if (this.disposed)
        throw new ObjectDisposedException("Edit session");
      // A plain flag, recorded per call.
      ChangeDeliverySplitBetweenPersons betweenPersons = new ChangeDeliverySplitBetweenPersons();
      betweenPersons.SplitBetweenPersons = splitBetweenPersons;
      betweenPersons.Order = order;
      this.editActions.Add(betweenPersons);
    }

    /// <inheritdoc/>
    public void SetDeliveryCustomerAuthorizedInBraratroBiz(IDeliveryOrderStub order)
    {
      if (this.disposed)
        throw new ObjectDisposedException("Edit session");
      // Carries only the order. Each call adds another entry, even for an order already marked
      // earlier in this session.
      SetDeliveryCustomerAuthorizedInBraratroBiz authorizedInBraratroBiz = new SetDeliveryCustomerAuthorizedInBraratroBiz();
      authorizedInBraratroBiz.Order = order;
      this.editActions.Add(authorizedInBraratroBiz);
    }

    public void ChangeDeliveryMarketingSource(IDeliveryOrderStub order, IMarketingSource marketingSource)
    {
      if (this.disposed)
        throw new ObjectDisposedException("Edit session");
      // The order comes first here, the reverse of ChangeClientMarketingSource, which takes the
      // client last.
      ChangeDeliveryMarketingSource changeMarketingSource = new ChangeDeliveryMarketingSource();
      changeMarketingSource.Order = order;
      changeMarketingSource.MarketingSource = marketingSource;
      this.editActions.Add(changeMarketingSource);
    }

    /// <summary>
    /// Замрожено, меняет позицию (широту и долготу) заказа на доставку. Может быть null.
    /// </summary>
    /// <param name="latitude">Широта.</param>
    /// <param name="longitude">Долгота.</param>
    /// <param name="order">Заказала на доставку, для которог устанавливается позиция.</param>
    public void ChangeDeliveryLocation(double? latitude, double? longitude, IDeliveryOrderStub order)
    {
      if (this.disposed)
        throw new ObjectDisposedException("Edit session");
      // latitude and longitude are independent nullables, so one can be null while the other has a
      // value. They are not range-checked, so latitude 200 passes.
      ChangeDeliveryLocation deliveryLocation = new ChangeDeliveryLocation();
      deliveryLocation.Latitude = latitude;
      deliveryLocation.Longitude = longitude;
      deliveryLocation.Order = order;
      this.editActions.Add(deliveryLocation);
    }

    /// <inheritdoc />
    public void ChangeDeliveryMovedId(Guid movedDeliveryId, IDeliveryOrderStub order)
    {
      if (this.disposed)
        throw new ObjectDisposedException("Edit session");
      // Guid.Empty is not rejected.
      ChangeDeliveryMovedId changeDeliveryMovedId = new ChangeDeliveryMovedId();
      changeDeliveryMovedId.MovedDeliveryId = movedDeliveryId;
      changeDeliveryMovedId.Order = order;
      this.editActions.Add(changeDeliveryMovedId);
    }

    public void ChangeReserveComment(string comment, IReserveStub reserve)
    {
      if (this.disposed)
        throw new ObjectDisposedException("Edit session");
      // Reserve edits target an IReserveStub and carry no order, except BindReserveToOrder.
      ChangeReserveComment changeReserveComment = new ChangeReserveComment();
      changeReserveComment.Comment = comment;
      changeReserveComment.Reserve = reserve;
      this.editActions.Add(changeReserveComment);
    }

    public void ChangeReserveDuration(TimeSpan duration, IReserveStub reserve)
    {
      if (this.disposed)
        throw new ObjectDisposedException("Edit session");
      // duration is a non-nullable TimeSpan and is not range-checked here.
      ChangeReserveDuration changeReserveDuration = new ChangeReserveDuration();
      changeReserveDuration.Duration = duration;
      changeReserveDuration.Reserve = reserve;
      this.editActions.Add(changeReserveDuration);
    }

    public void ChangeReserveEstimatedStartTime(DateTime estimatedStartTime, IReserveStub reserve)
    {
      if (this.disposed)
        throw new ObjectDisposedException("Edit session");
      // The start time is not compared with the current time or with the reserve's duration.
      ChangeReserveEstimatedStartTime changeEstimatedStartTime = new ChangeReserveEstimatedStartTime();
      changeEstimatedStartTime.EstimatedStartTime = estimatedStartTime;
      changeEstimatedStartTime.Reserve = reserve;
      this.editActions.Add(changeEstimatedStartTime);
    }

    public void ChangeReserveGuestsCount(int guestsCount, IReserveStub reserve)
    {
      if (this.disposed)
        throw new ObjectDisposedException("Edit session");
      // guestsCount is not range-checked. A value of 0 is recorded as given.
      ChangeReserveGuestsCount reserveGuestsCount = new ChangeReserveGuestsCount();
      reserveGuestsCount.GuestsCount = guestsCount;
      reserveGuestsCount.Reserve = reserve;
      this.editActions.Add(reserveGuestsCount);
    }

    public void ChangeReserveTables(IReadOnlyList<ITable> tables, IReserveStub reserve)
    {
      if (this.disposed)
        throw new ObjectDisposedException("Edit session");
      // The whole table list goes into one action. Neither an empty list nor duplicate tables are
      // rejected here.
      ChangeReserveTables changeReserveTables = new ChangeReserveTables();
      changeReserveTables.Tables = tables;
      changeReserveTables.Reserve = reserve;
      this.editActions.Add(changeReserveTables);
    }

    public void ChangeReserveReminder(bool shouldRemind, IReserveStub reserve)
    {
      if (this.disposed)
        throw new ObjectDisposedException("Edit session");
      // A plain flag, recorded per call.
      ChangeReserveReminder changeReserveReminder = new ChangeReserveReminder();
      changeReserveReminder.ShouldRemind = shouldRemind;
      changeReserveReminder.Reserve = reserve;
      this.editActions.Add(changeReserveReminder);
    }

    public void BindReserveToOrder(IReserveStub reserve, IOrderStub order)
    {
      if (this.disposed)
        throw new ObjectDisposedException("Edit session");
      // The one reserve method that also takes an order, and both go into a single action.
      BindReserveToOrder bindReserveToOrder = new BindReserveToOrder();
      bindReserveToOrder.Reserve = reserve;
      bindReserveToOrder.Order = order;
      this.editActions.Add(bindReserveToOrder);
    }

    public void ReopenReserve(IReserveStub reserve)
    {
      if (this.disposed)
        throw new ObjectDisposedException("Edit session");
      // Carries only the reserve and is recorded even if the reserve was never closed in this
      // session.
      ReopenReserve reopenReserve = new ReopenReserve();
      reopenReserve.Reserve = reserve;
      this.editActions.Add(reopenReserve);
    }

    /// <inheritdoc/>
    public void StartBanquet(IReserve reserve, [AmIId(SecurityContextName.Application, SecurityPermissionType.CanBeWaiter)] IUser waiter)
    {
      if (this.disposed)
        throw new ObjectDisposedException("Edit session");
      // Takes IReserve rather than IReserveStub, plus a waiter. The waiter attribute is not read
      // here.
      StartBanquet startBanquet = new StartBanquet();
      startBanquet.Reserve = reserve;
      startBanquet.Waiter = waiter;
      this.editActions.Add(startBanquet);
    }

    /// <inheritdoc/>
    public void ChangeOrderOriginName(string originName, IOrderStub order)
    {
      if (this.disposed)
        throw new ObjectDisposedException("Edit session");
      // The origin name is recorded as given.
      ChangeOrderOriginName changeOrderOriginName = new ChangeOrderOriginName();
      changeOrderOriginName.OriginName = originName;
      changeOrderOriginName.Order = order;
      this.editActions.Add(changeOrderOriginName);
    }

    /// <inheritdoc/>
    public void ChangeOrderComment(string comment, IOrderStub order)
    {
      if (this.disposed)
        throw new ObjectDisposedException("Edit session");
      // Each call appends an entry. Passing "a" then "b" leaves two ChangeOrderComment actions,
      // with "a" before "b".
      ChangeOrderComment changeOrderComment = new ChangeOrderComment();
      changeOrderComment.Comment = comment;
      changeOrderComment.Order = order;
      this.editActions.Add(changeOrderComment);
    }

    /// <inheritdoc/>
    public void MoveOrderItemToAnotherOrder(IOrderRootItemStub orderItem, IOrderStub sourceOrder, IOrderGuestItemStub destinationGuest, IOrderStub destinationOrder)
    {
      if (this.disposed)
        throw new ObjectDisposedException("Edit session");
      // sourceOrder and destinationOrder are separate arguments. Passing the same order for both
      // is not rejected here.
      MoveOrderItemToAnotherOrder toAnotherOrder = new MoveOrderItemToAnotherOrder();
      toAnotherOrder.OrderItem = orderItem;
      toAnotherOrder.SourceOrder = sourceOrder;
      toAnotherOrder.DestinationGuest = destinationGuest;
      toAnotherOrder.DestinationOrder = destinationOrder;
      this.editActions.Add(toAnotherOrder);
    }

    /// <inheritdoc/>
    public void ResetIsPrintedDeliveryBillActual(IDeliveryOrderStub order)
    {
      if (this.disposed)
        throw new ObjectDisposedException("Edit session");
      // Carries only the delivery order.
      ResetIsPrintedDeliveryBillActual deliveryBillActual = new ResetIsPrintedDeliveryBillActual();
      deliveryBillActual.Order = order;
      this.editActions.Add(deliveryBillActual);
    }

    /// <inheritdoc />
    public void DeleteOrderCombo(IOrderComboStub combo, IOrderStub order)
    {
      if (this.disposed)
        throw new ObjectDisposedException("Edit session");
      // Deleting a combo and changing its amount or price are separate actions on the same
      // IOrderComboStub.
      DeleteOrderCombo deleteOrderCombo = new DeleteOrderCombo();
      deleteOrderCombo.Combo = combo;
      deleteOrderCombo.Order = order;
      this.editActions.Add(deleteOrderCombo);
    }

    /// <inheritdoc />
    public void ChangeComboAmount(int amount, IOrderComboStub combo, IOrderStub order)
    {
      if (this.disposed)
        throw new ObjectDisposedException("Edit session");
      // amount is an int and is not checked for zero or negative values.
      ChangeComboAmount changeComboAmount = new ChangeComboAmount();
      changeComboAmount.Amount = amount;
      changeComboAmount.Combo = combo;
      changeComboAmount.Order = order;
      this.editActions.Add(changeComboAmount);
    }

    /// <inheritdoc />
    public void ChangeComboPrice(decimal price, IOrderComboStub combo, IOrderStub order)
    {
      if (this.disposed)
        throw new ObjectDisposedException("Edit session");
      // The price is a decimal and is recorded as given.
      ChangeComboPrice changeComboPrice = new ChangeComboPrice();
      changeComboPrice.Price = price;
      changeComboPrice.Combo = combo;
      changeComboPrice.Order = order;
      this.editActions.Add(changeComboPrice);
    }

    /// <inheritdoc />
    public void ChangeOrderAppliedBraratroCard5ManualConditions(List<Guid> appliedManualConditions, IOrderStub order)
    {
      if (this.disposed)
        throw new ObjectDisposedException("Edit session");
      // The Guid list goes in whole, so an empty list is recorded as an empty list.
      ChangeOrderAppliedBraratroCard5ManualConditions conditions = new ChangeOrderAppliedBraratroCard5ManualConditions();
      conditions.AppliedManualConditions = appliedManualConditions;
      conditions.Order = order;
      this.editActions.Add(conditions);
    }

    /// <inheritdoc />
    public void ChangeCookingPriority(int customPriority, bool isTopPriority, IOrderStub order)
    {
      if (this.disposed)
        throw new ObjectDisposedException("Edit session");
      // customPriority and isTopPriority are recorded together. Nothing here makes one override
      // the other.
      ChangeCookingPriority changeCookingPriority = new ChangeCookingPriority();
      changeCookingPriority.CustomPriority = customPriority;
      changeCookingPriority.IsTopPriority = isTopPriority;
      changeCookingPriority.Order = order;
      this.editActions.Add(changeCookingPriority);
    }

    /// <inheritdoc />
    public void SetOpenPrice(decimal openPrice, IOrderProductItemStub productOrderItem, IOrderStub sourceOrder)
    {
      if (this.disposed)
        throw new ObjectDisposedException("Edit session");
      // The order is set as SourceOrder rather than Order. This is the only single-order action in
      // this class that uses that name.
      SetOpenPrice setOpenPrice = new SetOpenPrice();
      setOpenPrice.OpenPrice = openPrice;
      setOpenPrice.ProductOrderItem = productOrderItem;
      setOpenPrice.SourceOrder = sourceOrder;
      this.editActions.Add(setOpenPrice);
    }

    /// <inheritdoc />
    public void ChangePriceCategory(IPriceCategory priceCategory, IOrderStub order)
    {
      if (this.disposed)
        throw new ObjectDisposedException("Edit session");
      // Changing and resetting the price category are separate action types.
      ChangePriceCategory changePriceCategory = new ChangePriceCategory();
      changePriceCategory.PriceCategory = priceCategory;
      changePriceCategory.Order = order;
      this.editActions.Add(changePriceCategory);
    }

    /// <inheritdoc />
    public void ResetPriceCategory(IOrderStub order)
    {
      if (this.disposed)
        throw new ObjectDisposedException("Edit session");
      // Reset is its own action with no category, not ChangePriceCategory with null.
      ResetPriceCategory resetPriceCategory = new ResetPriceCategory();
      resetPriceCategory.Order = order;
      this.editActions.Add(resetPriceCategory);
    }

    /// <inheritdoc />
    public void ChangeClientConsentDates(DateTime? consentFrom, DateTime? consentTo, IClientStub client)
    {
      if (this.disposed)
        throw new ObjectDisposedException("Edit session");
      // From and to are not compared. A from date later than the to date is recorded as is, and
      // either may be null.
      ChangeClientConsentDates clientConsentDates = new ChangeClientConsentDates();
      clientConsentDates.ConsentFrom = consentFrom;
      clientConsentDates.ConsentTo = consentTo;
      clientConsentDates.Client = client;
      this.editActions.Add(clientConsentDates);
    }

    /// <inheritdoc />
    public void ChangeClientPersonalDataProcessingDates(DateTime? processingFrom, DateTime? processingTo, IClientStub client)
    {
      if (this.disposed)
        throw new ObjectDisposedException("Edit session");
      // The same pattern as the consent dates. The two bounds are independent nullables.
      ChangeClientPersonalDataProcessingDates processingDates = new ChangeClientPersonalDataProcessingDates();
      processingDates.ProcessingFrom = processingFrom;
      processingDates.ProcessingTo = processingTo;
      processingDates.Client = client;
      this.editActions.Add(processingDates);
    }

    /// <inheritdoc />
    public void ChangeOrderTables(IOrderStub order, IReadOnlyList<ITable> tables)
    {
      if (this.disposed)
        throw new ObjectDisposedException("Edit session");
      // The table list goes into one action and may be empty.
      ChangeOrderTables changeOrderTables = new ChangeOrderTables();
      changeOrderTables.Order = order;
      changeOrderTables.Tables = tables;
      this.editActions.Add(changeOrderTables);
    }

    /// <inheritdoc />
    public void MarkOrderAsTab(string tabName, IOrderStub order)
    {
      if (this.disposed)
        throw new ObjectDisposedException("Edit session");
      // tabName is recorded as given, with null or empty included.
      MarkOrderAsTab markOrderAsTab = new MarkOrderAsTab();
      markOrderAsTab.TabName = tabName;
      markOrderAsTab.Order = order;
      this.editActions.Add(markOrderAsTab);
    }

    /// <inheritdoc />
    public void SetProductItemCustomName(string customName, IOrderStub order, IOrderProductItemStub orderItem)
    {
      if (this.disposed)
        throw new ObjectDisposedException("Edit session");
      // The custom-name methods differ by target (product item, compound component, service item,
      // modifier, service period), and each records its own action type.
      SetProductItemCustomName productItemCustomName = new SetProductItemCustomName();
      productItemCustomName.CustomName = customName;
      productItemCustomName.Order = order;
      productItemCustomName.OrderItem = orderItem;
      this.editActions.Add(productItemCustomName);
    }

    /// <inheritdoc />
    public void SetCompoundItemComponentCustomName(string customName, IOrderStub order, IOrderCompoundItemComponentStub compoundComponent)
    {
      if (this.disposed)
        throw new ObjectDisposedException("Edit session");
      SetCompoundItemComponentCustomName componentCustomName = new SetCompoundItemComponentCustomName();
      componentCustomName.CustomName = customName;
      componentCustomName.Order = order;
      componentCustomName.CompoundComponent = compoundComponent;
      this.editActions.Add(componentCustomName);
    }

    /// <inheritdoc />
    public void SetServiceItemCustomName(string customName, IOrderStub order, IOrderServiceItemStub orderItem)
    {
      if (this.disposed)
        throw new ObjectDisposedException("Edit session");
      SetServiceItemCustomName serviceItemCustomName = new SetServiceItemCustomName();
      serviceItemCustomName.CustomName = customName;
      serviceItemCustomName.Order = order;
      serviceItemCustomName.OrderItem = orderItem;
      this.editActions.Add(serviceItemCustomName);
    }

    /// <inheritdoc />
    public void SetOrderModifierItemCustomName(string customName, IOrderStub order, IOrderProductItemStub orderItem, IOrderModifierItemStub modifier)
    {
      if (this.disposed)
        throw new ObjectDisposedException("Edit session");
      // This overload and the two that follow pick among SetOrderModifierItemCustomName,
      // SetCompoundItemCommonModifierCustomName and SetCompoundItemComponentModifierCustomName by
      // the compile-time type of the third argument.
      SetOrderModifierItemCustomName itemCustomName = new SetOrderModifierItemCustomName();
      itemCustomName.CustomName = customName;
      itemCustomName.Order = order;
      itemCustomName.OrderItem = orderItem;
      itemCustomName.Modifier = modifier;
      this.editActions.Add(itemCustomName);
    }

    /// <inheritdoc />
    public void SetOrderModifierItemCustomName(string customName, IOrderStub order, IOrderCompoundItemStub orderItem, IOrderModifierItemStub modifier)
    {
      if (this.disposed)
        throw new ObjectDisposedException("Edit session");
      SetCompoundItemCommonModifierCustomName modifierCustomName = new SetCompoundItemCommonModifierCustomName();
      modifierCustomName.CustomName = customName;
      modifierCustomName.Order = order;
      modifierCustomName.OrderItem = orderItem;
      modifierCustomName.Modifier = modifier;
      this.editActions.Add(modifierCustomName);
    }

    /// <inheritdoc />
    public void SetOrderModifierItemCustomName(string customName, IOrderStub order, IOrderCompoundItemComponentStub compoundComponent, IOrderModifierItemStub modifier)
    {
      if (this.disposed)
        throw new ObjectDisposedException("Edit session");
      SetCompoundItemComponentModifierCustomName componentModifierCustomName = new SetCompoundItemComponentModifierCustomName();
      componentModifierCustomName.CustomName = customName;
      componentModifierCustomName.Order = order;
      componentModifierCustomName.CompoundComponent = compoundComponent;
      componentModifierCustomName.Modifier = modifier;
      this.editActions.Add(componentModifierCustomName);
    }

    /// <inheritdoc />
    public void SetServiceItemPeriodCustomName(string customName, IOrderStub order, IOrderServiceItemStub orderItem, IOrderServiceItemPeriodStub period)
    {
      if (this.disposed)
        throw new ObjectDisposedException("Edit session");
      // Names one period of a service item. Both the item and the period are recorded.
      SetServiceItemPeriodCustomName itemPeriodCustomName = new SetServiceItemPeriodCustomName();
      itemPeriodCustomName.CustomName = customName;
      itemPeriodCustomName.Order = order;
      itemPeriodCustomName.OrderItem = orderItem;
      itemPeriodCustomName.Period = period;
      this.editActions.Add(itemPeriodCustomName);
    }

    /// <inheritdoc/>
    public void OverrideVatInclusionForOrder(IOrderStub order, bool? isVatIncluded = null)
    {
      if (this.disposed)
        throw new ObjectDisposedException("Edit session");
      // isVatIncluded defaults to null when omitted. null is recorded as a value of its own,
      // distinct from true and false.
      OverrideVatInclusionForOrder vatInclusionForOrder = new OverrideVatInclusionForOrder();
      vatInclusionForOrder.IsVatIncluded = isVatIncluded;
      vatInclusionForOrder.Order = order;
      this.editActions.Add(vatInclusionForOrder);
    }

    /// <inheritdoc />
    public void ResetOderLastChangeTimeByWaiter(IOrderStub order)
    {
      if (this.disposed)
        throw new ObjectDisposedException("Edit session");
      // Carries only the order, and each call adds another entry.
      ResetOderLastChangeTimeByWaiter changeTimeByWaiter = new ResetOderLastChangeTimeByWaiter();
      changeTimeByWaiter.Order = order;
      this.editActions.Add(changeTimeByWaiter);
    }
  }

  /// <summary>
  /// One edit of a session, as the session writer runs it: names itself, tells what it locks,
  /// asks for its permissions, checks its stubs, then writes its changes (the explicit members
  /// every V7 action class implements).
  /// </summary>
  internal interface IEditActionBase
  {
    /// <summary>
    /// A text label for the action. Its wording is left to each implementer.
    /// </summary>
    string Description { get; }

    /// <summary>
    /// Returns a sequence, so an action may yield any number of entity ids for locking.
    /// </summary>
    IEnumerable<Guid> GetLockableEntitiesIds();

    /// <summary>
    /// Written fully qualified because none of the using directives in this file name that
    /// namespace.
    /// </summary>
    IEnumerable<Brarovo.Data.Permission> GetRequiredPermissions();

    /// <summary>
    /// Takes only the SessionContext. Unlike the two methods below, it receives no session number
    /// or index.
    /// </summary>
    void PreCheckArguments(SessionContext context);

    /// <summary>
    /// Receives a session number and an action index as plain ints. Number is where a session
    /// exposes its number, and the order of Actions gives each entry's position.
    /// </summary>
    void CheckEntityStubs(int sessionNumber, int actionIndex);

    /// <summary>
    /// Takes two int-keyed dictionaries from the caller along with actionIndex. Because editActions
    /// keeps call order, an index into Actions matches the order in which the recording methods
    /// were called.
    /// </summary>
    void WriteChanges(SessionContext context, IDictionary<int, object> createdEntities, IDictionary<int, IActionResult> actionNumbersToCreatedApiEntities, int actionIndex);
  }
}
