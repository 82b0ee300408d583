/*
 * Holds an edit session, its lock token and a per-user session context, and validates the orders
 * and delivery orders changed in that session by throwing ConstraintViolationException on the
 * first rule broken. Delivery orders must pair their order type with a matching address and
 * courier. Compound items must have a primary component. Cooking items' modifiers are checked for
 * mandatory entries, for amount ranges (per unit of the parent unless a binding is
 * amount-independent) and for duplicates within one parent group. Dispose releases the session and
 * the entity locks kept in the context.
 */
extern alias IxteMexApiV6;
using IxteMexApiV6::IxteMex.Api.V6;
namespace IxteMex.Api.V6.Editors {
  using System;
  using System.Collections.Generic;
  using System.Diagnostics;
  using System.Linq;

  using Brarovo.CashServer.Services;
  using Brarovo.CashServer.Services.Data;
  using Brarovo.CashServer.Services.Data.LockInfo;
  using Brarovo.CashServer.Services.EntityBuilders.Deliveries;
  using Brarovo.CashServer.Services.EntityBuilders.Orders;
  using Brarovo.CashServer.Services.Extensions;
  using Brarovo.Framework.Common;
  using Brarovo.Framework.Data;
  using IxteMex.Api.Licensing;
  using IxteMexApiV6::IxteMex.Api.Exceptions;

  internal sealed partial class EditSessionWriter : IDisposable {

    /// <summary>
    /// Built from the user and allowed operations in the constructor; its CachedEntities supply the
    /// changed orders every check walks, and its LocksOnEntities are disposed in Dispose.
    /// </summary>
    private readonly SessionContext context;
    private readonly EditSession session;
    private readonly ILockedObjectsToken lockedObjectsToken;

    /// <summary>
    /// Null user, session or lock token throws ArgumentNullException before any field is set, so a
    /// constructed writer never holds nulls in these three fields.
    /// </summary>
    public EditSessionWriter(IUser user, EditSession editSession, LicensableOperations allowedOperations, ILockedObjectsToken lockedObjectsToken) {
      if (user == null)
        throw new ArgumentNullException(nameof(user));
      if (editSession == null)
        throw new ArgumentNullException(nameof(editSession));
      if (lockedObjectsToken == null)
        throw new ArgumentNullException(nameof(lockedObjectsToken));

      context = new SessionContext(user, allowedOperations);
      session = editSession;
      this.lockedObjectsToken = lockedObjectsToken;
    }

    /// <summary>
    /// Disposes the session, then the items in context.LocksOnEntities; the lockedObjectsToken
    /// field is not disposed here.
    /// </summary>
    public void Dispose() {
      session.Dispose();
      context.LocksOnEntities.DisposeItems();
    }

    private static IServiceFactory Services => Brarovo.CashServer.Services.ServiceFactory.Instance;

    /// <summary>Ensures the correct combination of Delivery.Address and OrderType</summary>
    private void CheckDeliveryPropertyAndOrderType(IDeliveryOrderBuilder deliveryOrder) {
      if (deliveryOrder == null) {
        throw new ArgumentNullException(nameof(deliveryOrder));
      }

      // A missing order type is rejected before any address or courier check.
      var orderType = deliveryOrder.OrderType;
      if (orderType == null) {
        throw new ConstraintViolationException("Delivery ({0}) should have order type.", deliveryOrder.Id);
      }
      // Courier delivery needs an address, and pickup must have neither address nor courier; other
      // service types pass unchecked. Delivery itself is dereferenced without a null check.
      if (orderType.OrderServiceType == OrderServiceTypes.DeliveryByCourier && deliveryOrder.Delivery.Address == null) {
        throw new ConstraintViolationException("Delivery by courier ({0}) should have address.", deliveryOrder.Id);
      }
      if (orderType.OrderServiceType == OrderServiceTypes.DeliveryPickup) {
        if (deliveryOrder.Delivery.Address != null) {
          throw new ConstraintViolationException("Self service delivery ({0}) should not have address.", deliveryOrder.Id);
        }
        if (deliveryOrder.Delivery.Courier != null) {
          throw new ConstraintViolationException("Self service delivery ({0}) should not have courier.", deliveryOrder.Id);
        }
      }
    }

    /// <summary>
    /// Returns silently when a primary component exists; isPostCheck only switches the reason text
    /// appended to the message.
    /// </summary>
    internal static void CheckPrimaryComponent(ICompoundOrderItemBuilder compoundItem, bool isPostCheck = false) {
      if (compoundItem.PrimaryComponent != null) {
        return;
      }
      var reasonMessage = isPostCheck
        ? "Primary component should have been added within the same session."
        : "Add a primary component first.";
      throw new ConstraintViolationException($"Compound item “{compoundItem.ModifierSchema.Name}” ({compoundItem.Id}) doesn't have primary component. {reasonMessage}");
    }

    /// <summary>
    /// Covers both changed regular orders and changed delivery orders, and unlike
    /// CheckMandatoryModifiers it does not skip deleted items.
    /// </summary>
    private void CheckCompoundItemsHavePrimaryComponents() {
      var compoundItems = context.CachedEntities.ChangedOrders
        .Concat(context.CachedEntities.ChangedDeliveryOrders)
        .SelectMany(order => order.Items)
        .OfType<ICompoundOrderItemBuilder>();
      compoundItems.ForEach(compoundItem => CheckPrimaryComponent(compoundItem, true));
    }

    /// <summary>
    /// For each order, mandatory checks run before duplicate checks, and the first exception stops
    /// the loop, so later orders are not examined.
    /// </summary>
    private void CheckModifiers() {
      var orders = context.CachedEntities.ChangedOrders.Concat(context.CachedEntities.ChangedDeliveryOrders);
      foreach (var order in orders) {
        CheckMandatoryModifiers(order);
        CheckDuplicatedModifiers(order);
      }
    }

    private static void CheckMandatoryModifiers(IBaseOrderBuilder order) {
      // Deleted cooking items are skipped, so their modifiers are never validated here.
      foreach (var item in order.Items.OfType<ICookingOrderItemBuilder>().Where(x => !x.IsDeleted())) {
        CheckMandatorySimpleModifiers(item);
        CheckMandatoryGroupModifiers(item);
      }
    }

    private static void CheckMandatorySimpleModifiers(ICookingOrderItemBuilder item) {
      {
        // Product items are validated once against their own bindings, amount and dish, then the
        // method returns so the compound branch is not reached.
        var productItem = item as IProductOrderItemBuilder;
        if (productItem != null) {
          CheckMandatorySimpleModifiers(
            productItem.ChoiceBindingEntries, productItem.FixedSimpleModifiers, productItem.Amount, productItem.Dish
          );
          return;
        }
      }
      {
        var compoundItem = item as ICompoundOrderItemBuilder;
        if (compoundItem == null) {
          // Debug.Fail only asserts in debug builds; otherwise the item is skipped without error.
          Debug.Fail("Unknown ICookingOrderItemBuilder impersonator:" + item.GetType());
          return;
        }
        // Common modifiers are measured against the whole item's amount, while each component's
        // modifiers are measured against that component's own amount and the splittable bindings.
        CheckMandatorySimpleModifiers(compoundItem.CommonModifiers, compoundItem.FixedCommonSimpleModifiers, compoundItem.GetAmount(), compoundItem.PrimaryComponent.Dish);
        CheckMandatorySimpleModifiers(compoundItem.PrimaryComponent.Modifiers, compoundItem.FixedSplittableSimpleModifiers, compoundItem.PrimaryComponent.Amount, compoundItem.PrimaryComponent.Dish);
        if (compoundItem.SecondaryComponent != null) {
          CheckMandatorySimpleModifiers(compoundItem.SecondaryComponent.Modifiers, compoundItem.FixedSplittableSimpleModifiers, compoundItem.SecondaryComponent.Amount, compoundItem.SecondaryComponent.Dish);
        }
      }
    }

    private static void CheckMandatorySimpleModifiers(IEnumerable<IChoiceBindingEntryBuilder> modifiers, IEnumerable<IFixedSimpleChoiceBinding> simpleBindings, decimal parentAmount, IProduct dish) {
      // Entries with no parent group are the simple modifiers; group children are left to
      // CheckMandatoryGroupModifiers.
      var simpleModifiers = modifiers.Where(modifier => modifier.ParentGroupModifer == null).ToList();

      // Checks existence of mandatory simple modifiers
      {
        // Finds the first binding with a positive minimum whose product matches no simple
        // modifier's dish, so only missing entries are caught here and amounts are checked below.
        var missedMandatorySimpleModifier = simpleBindings
          .Where(x => x.MinimumAmount > 0)
          .FirstOrDefault(fixedSimpleModifier => !simpleModifiers.Select(x => x.Dish).Contains(fixedSimpleModifier.Product));
        if (missedMandatorySimpleModifier != null) {
          throw new ConstraintViolationException("Mandatory simple modifier “{0}” ({1}) with minimum amount {2} is missing in {3} product ({4}). Mandatory modifier should have been added within the same edit session.", missedMandatorySimpleModifier.Product.Name, missedMandatorySimpleModifier.Product.Id, missedMandatorySimpleModifier.MinimumAmount, dish.Name, dish.Id);
        }
      }

      foreach (var simpleModifier in simpleModifiers) {
        var binding = simpleModifier.SimpleChoiceBinding;
        // With a parent amount of 2 and a modifier amount of 4, a dependent binding compares 2
        // against its range. An independent binding compares 4. A zero parent amount makes the
        // decimal division throw DivideByZeroException.
        var modifierAmount = binding.AmountIndependentOfParentAmount ? simpleModifier.Amount : (simpleModifier.Amount / parentAmount);
        if (modifierAmount < binding.MinimumAmount || modifierAmount > binding.MaximumAmount) {
          throw new ConstraintViolationException("Order item modifier “{0}” ({1}) has invalid amount: min = {2}, max = {3}, actual = {4}.", simpleModifier.GetEntryName(), simpleModifier.Id, binding.MinimumAmount, binding.MaximumAmount, modifierAmount);
        }
      }
    }

    private static void CheckMandatoryGroupModifiers(ICookingOrderItemBuilder item) {
      {
        var productItem = item as IProductOrderItemBuilder;
        if (productItem != null) {
          CheckMandatoryGroupModifiers(productItem.ChoiceBindingEntries, productItem.FixedGroupModifiers, productItem.Amount, productItem.Dish);
          return;
        }
      }
      {
        var compoundItem = item as ICompoundOrderItemBuilder;
        if (compoundItem == null) {
          Debug.Fail("Unknown ICookingOrderItemBuilder impersonator:" + item.GetType());
          return;
        }
        // Compound group rules are delegated to CheckCompoundOrderItem; any non-empty returned
        // string becomes the exception message.
        var error = compoundItem.CheckCompoundOrderItem(compoundItem.FixedCommonGroupModifiers.AsReadOnly(), compoundItem.FixedSplittableGroupModifiers.AsReadOnly());
        if (!error.IsNullOrEmpty()) {
          throw new ConstraintViolationException(error);
        }
      }
    }

    private static void CheckMandatoryGroupModifiers(ICollection<IChoiceBindingEntryBuilder> modifiers, IEnumerable<IFixedGroupChoiceBinding> groupBindings, decimal parentAmount, IProduct dish) {
      // Each fixed group binding is checked in turn: group total, then mandatory children, then
      // each child's own range; an empty binding list passes.
      foreach (var fixedGroupModifier in groupBindings) {

        // Checks group modifiers amount
        {
          // Children belong to a group by reference equality with its ProductGroup, and each
          // amount is normalised per parent unit the same way as simple modifiers.
          var childModifiers = modifiers.Where(modifier => modifier.ParentGroupModifer == fixedGroupModifier.ProductGroup)
            .Select(modifier => new { Modifier = modifier, Amount = (modifier.IsAmountIndependentOfParentAmount() ? modifier.Amount : (modifier.Amount / parentAmount)) })
            .ToList();
          // Children of 1 and 2 per unit give a total of 3, which must lie within the group's
          // MinimumAmount..MaximumAmount; no children gives 0, which fails any positive minimum.
          var modifiersAmount = childModifiers.Sum(childModifier => childModifier.Amount);

          if (modifiersAmount < fixedGroupModifier.MinimumAmount || modifiersAmount > fixedGroupModifier.MaximumAmount) {
            throw new ConstraintViolationException("Order item modifier “{0}” ({1}) has invalid group amount: min = {2}, max = {3}, actual = {4}. Ensure that interconnected product and modifier changes are in the same edit session.", fixedGroupModifier.ProductGroup.Name, fixedGroupModifier.ProductGroup.Id, fixedGroupModifier.MinimumAmount, fixedGroupModifier.MaximumAmount, modifiersAmount);
          }

          // Checks existence of mandatory child modifiers
          {
            // A child binding with a positive minimum must be matched by a child modifier's dish,
            // even when the group total is already in range.
            var missedChildBinding = fixedGroupModifier.ChildBindings
              .Where(childBinding => childBinding.MinimumAmount > 0)
              .FirstOrDefault(childBinding => !childModifiers.Select(x => x.Modifier.Dish).Contains(childBinding.Product));
            if (missedChildBinding != null) {
              throw new ConstraintViolationException("Mandatory child modifier “{0}” ({1}) with minimum amount {2} is missing in {3} product ({4}). Mandatory modifier should have been added within the same edit session.", missedChildBinding.Product.Name, missedChildBinding.Product.Id, missedChildBinding.MinimumAmount, dish.Name, dish.Id);
            }
          }

          {
            // Each child is also checked against its own ChildChoiceBinding range, using the
            // normalised amount computed above.
            var x = childModifiers.FirstOrDefault(childModifier => childModifier.Amount < childModifier.Modifier.ChildChoiceBinding.MinimumAmount || childModifier.Amount > childModifier.Modifier.ChildChoiceBinding.MaximumAmount);
            if (x != null) {
              throw new ConstraintViolationException("Order item modifier “{0}” ({1}) has invalid amount: min = {2}, max = {3}, actual = {4}. (in {5} product ({6}))", x.Modifier.GetEntryName(), x.Modifier.Id, x.Modifier.ChildChoiceBinding.MinimumAmount, x.Modifier.ChildChoiceBinding.MaximumAmount, x.Amount, dish.Name, dish.Id);
            }
          }
        }
      }
    }

    /// <summary>Checks if order item’s modifers (including child modifiers) are duplicated</summary>
    /// <param name="order">The order containing modifiers to check</param>
    private static void CheckDuplicatedModifiers(IBaseOrderBuilder order) {
      // Each modifier collection is checked separately, so the same dish among common modifiers
      // and a component's modifiers is not reported as a duplicate.
      foreach (var productItem in order.Items.OfType<IProductOrderItemBuilder>()) {
        CheckDuplicatedModifiers(productItem.ChoiceBindingEntries, productItem);
      }
      foreach (var compoundItem in order.Items.OfType<ICompoundOrderItemBuilder>()) {
        CheckDuplicatedModifiers(compoundItem.CommonModifiers, compoundItem);
        CheckDuplicatedModifiers(compoundItem.PrimaryComponent.Modifiers, compoundItem);
        if (compoundItem.SecondaryComponent != null) {
          CheckDuplicatedModifiers(compoundItem.SecondaryComponent.Modifiers, compoundItem);
        }
      }
    }

    private static void CheckDuplicatedModifiers(ICollection<IChoiceBindingEntryBuilder> modifiers, ICookingOrderItemBuilder cookingItem) {
      // Dishes are grouped by parent group, with a null key for simple modifiers; a dish repeated
      // within one group is a duplicate, but the same dish under two different groups is allowed.
      foreach (var modifiersGroup in modifiers.GroupBy(m => m.ParentGroupModifer, m => m.Dish)) {
        var duplicatedProduct = modifiersGroup.FirstDuplicateOrDefault();
        if (duplicatedProduct != null) {
          // Collects the ids of every entry with that group and dish so the message lists all
          // copies, for example ids 5 and 9 become "5, 9".
          var modifierIds = modifiers.Where(modifier => modifier.ParentGroupModifer == modifiersGroup.Key && modifier.Dish == duplicatedProduct).Select(modifier => modifier.Id.ToString());
          var duplicatedIdsStr = modifierIds.Join(", ");
          // A null key means the duplicates are simple modifiers, so the group name and id are
          // left out of the message.
          if (modifiersGroup.Key == null) {
            throw new ConstraintViolationException("Order item “{0}” ({1}) has duplicated simple modifiers “{2}” ({3}): {4}.", cookingItem.GetName(), cookingItem.Id, duplicatedProduct.Name, duplicatedProduct.Id, duplicatedIdsStr);
          } else {
            throw new ConstraintViolationException("Order item “{0}” ({1}) has duplicated “{2}” ({3}) group child modifiers “{4}” ({5}): {6}.", cookingItem.GetName(), cookingItem.Id, modifiersGroup.Key.Name, modifiersGroup.Key.Id, duplicatedProduct.Name, duplicatedProduct.Id, duplicatedIdsStr);
          }
        }
      }
    }
  }
}
