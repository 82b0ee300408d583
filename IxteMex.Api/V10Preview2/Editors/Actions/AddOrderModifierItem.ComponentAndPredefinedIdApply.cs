/*
 * Adds a modifier entry to an order item, either to a component of a compound item or to a product
 * item under a caller-supplied id. Both Apply methods build the entry with
 * EditSessionWriter.CreateModifier, passing the owner's amount and its fixed modifier sets, then
 * append the entity to the owner and return the result. CheckArguments signals invalid requests
 * for the predefined-id path by throwing.
 */
extern alias IxteMexApiV10;
using System;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.Extensions;
using IxteMexApiV10::IxteMex.Api.Exceptions;
using IxteMex.Api.V10Preview2.Extensions;
using OrderItemStatus = IxteMexApiV10::IxteMex.Api.Data.Orders.OrderItemStatus;

namespace IxteMex.Api.V10Preview2.Editors.Actions
{
    using IxteMexApiV10::IxteMex.Api;
  partial class AddOrderModifierItemToCompoundItemComponent
  {
    private static ActionResult<IChoiceBindingEntryBuilder> Apply(
      int amount, int? payableAmount, decimal? predefinedPrice, IProduct modifier, IProductGroup parentGroup, 
      IBaseOrderBuilder order, ICompoundItemComponentBuilder component, SessionContext context)
    {
      // The owning compound item is looked up so its splittable fixed modifier sets can be passed
      // to CreateModifier.
      var compoundOrderItem = EditSessionWriter.GetOrderCompoundItemByComponent(component, order);
      // A new Guid is generated here, whereas the predefined-id path takes its id from the caller;
      // the component's amount, not the compound item's, is the base amount.
      var result = EditSessionWriter.CreateModifier(Guid.NewGuid(), amount, payableAmount, component.Amount,
        predefinedPrice, modifier, parentGroup, order, compoundOrderItem.FixedSplittableSimpleModifiers,
        compoundOrderItem.FixedSplittableGroupModifiers, compoundOrderItem, false, context, true);
      // The entry goes into the component's Modifiers collection.
      component.Modifiers.Add(result.Entity);
      return result;
    }
  }

  partial class AddOrderModifierItemWithPredefinedId
  {
    internal static void CheckArguments(int amount, IBaseOrderBuilder order, IProduct modifier, ICookingOrderItemBuilder cookingItem,
      SessionContext context, IxteMexApiV10::IxteMex.Api.Data.Assortment.IProduct apiModifier)
    {
      // A deleted modifier is rejected before the order checks, and the exception carries the
      // API-side product.
      if (modifier.Deleted) throw new CannotAddInactiveProductException(apiModifier);

      EditSessionWriter.CheckOrderStatusIsNew(order.Status);
      EditSessionWriter.CheckOrderAccessPermissions(order, context.User);
      EditSessionWriter.CheckModifierAmount(amount, cookingItem, modifier.Id, modifier.Name);

      // Modifiers may be added only while the cooking item is in Added status; any other status
      // throws, naming the item and both statuses.
      var itemStatus = cookingItem.CalculateOrderItemStatus();
      if (itemStatus != OrderItemStatus.Added)
      {
        throw new ConstraintViolationException("Order item “{0}” ({1}) is in “{2}” status. Modifier can be added only to product in “{3}” status.",
          cookingItem.GetName(), cookingItem.Id, itemStatus, OrderItemStatus.Added);
      }
    }

    internal static ActionResult<IChoiceBindingEntryBuilder> Apply(Guid id, int amount, int? payableAmount, decimal? predefinedPrice, IProduct modifier, 
      IProductGroup parentGroup, IBaseOrderBuilder order, IProductOrderItemBuilder productItem, SessionContext context)
    {
      var result = EditSessionWriter.CreateModifier(id, amount, payableAmount, productItem.Amount, predefinedPrice, modifier, parentGroup, order,
        productItem.FixedSimpleModifiers, productItem.FixedGroupModifiers, productItem, false, context, true);
      // The new entry is appended to the product item's ChoiceBindingEntries.
      productItem.ChoiceBindingEntries.Add(result.Entity);
      return result;
    }
  }
}
