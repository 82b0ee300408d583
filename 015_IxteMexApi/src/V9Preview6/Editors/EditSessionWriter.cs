/*
 * Validates an order being written in an edit session and throws ConstraintViolationException at
 * the first broken rule. The rules are: mandatory and range-limited modifiers on each order item,
 * no repeated modifier product within one modifier list, and changed reserves agreeing with their
 * linked orders on guest count and tables. The modifier checks first normalise each modifier
 * amount to a per-parent-unit value, unless its binding is independent of the parent amount. When
 * the group configuration sets AllowFiscalGroupOverride to COOKING_PLACE_TYPE, bindings whose
 * cooking place type differs from the dish's are exempt from some of these checks. The helpers are
 * static, except the reserve/order check, which reads the instance context's cached changed
 * entities.
 */
namespace IxteMex.Api.V9Preview6.Editors;

using System;
using System.Collections.Generic;
using System.Linq;

using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.Framework.Common;
using Brarovo.CashServer.Services.EntityBuilders.Reserves;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Data;
using IxteMex.Api.Exceptions;

internal sealed partial class EditSessionWriter : IDisposable
{
    /// <summary>
    /// Checks the simple modifiers of one product: every required simple binding must be present,
    /// and each present simple modifier's per-unit amount must lie within its binding's minimum and
    /// maximum.
    /// </summary>
    private static void CheckMandatorySimpleModifiers(
      IEnumerable<IChoiceBindingEntry> modifiers,
      IEnumerable<IFixedSimpleChoiceBinding> simpleBindings,
      decimal parentAmount,
      IProduct dish)
    {
        // Simple modifiers are the entries with no parent group; group children are checked by
        // CheckMandatoryGroupModifiers.
        List<IChoiceBindingEntry> simpleModifiers = modifiers.Where<IChoiceBindingEntry>((Func<IChoiceBindingEntry, bool>)(modifier => modifier.ParentGroupModifer == null)).ToList<IChoiceBindingEntry>();
        // Read once per call and reused both for picking mandatory bindings and for skipping
        // out-of-range entries.
        bool fiscalGroupOverrideTypeCookingPlaceType = EditSessionWriter.Services.Config.Group.Current.AllowFiscalGroupOverride == FiscalGroupOverrideType.COOKING_PLACE_TYPE;
        // Picks the first binding with a positive minimum that is missing from the simple
        // modifiers, compared by product. With the override flag set, only bindings on the dish's
        // own cooking place type count as required.
        IFixedSimpleChoiceBinding fixedSimpleChoiceBinding1 = simpleBindings.Where<IFixedSimpleChoiceBinding>((Func<IFixedSimpleChoiceBinding, bool>)(x => x.MinimumAmount > 0 && (x.CookingPlaceType == dish.CookingPlaceType || !fiscalGroupOverrideTypeCookingPlaceType))).Where<IFixedSimpleChoiceBinding>((Func<IFixedSimpleChoiceBinding, bool>)(fixedSimpleModifier => !simpleModifiers.Select<IChoiceBindingEntry, IProduct>((Func<IChoiceBindingEntry, IProduct>)(x => ((IDishOrderEntry)x).Dish)).Contains<IProduct>(fixedSimpleModifier.Product))).FirstOrDefault<IFixedSimpleChoiceBinding>();
        if (fixedSimpleChoiceBinding1 != null)
            throw new ConstraintViolationException(ConstraintViolationExceptionReason.ORDER_LOGIC, "Mandatory simple modifier “{0}” ({1}) with minimum amount {2} is missing in {3} product ({4}). Mandatory modifier should have been added within the same edit session.", (object)fixedSimpleChoiceBinding1.Product.Name, (object)fixedSimpleChoiceBinding1.Product.Id, (object)fixedSimpleChoiceBinding1.MinimumAmount, (object)dish.Name, (object)dish.Id);
        // Only the first out-of-range modifier is reported, because the throw ends the loop.
        foreach (IChoiceBindingEntry modifierBinding in simpleModifiers)
        {
            IFixedSimpleChoiceBinding simpleChoiceBinding2 = modifierBinding.SimpleChoiceBinding;
            // For example, a parent amount of 2 and a modifier amount of 4 give 2 per unit. A
            // parent amount of zero makes the decimal division throw DivideByZeroException.
            decimal num = simpleChoiceBinding2.AmountIndependentOfParentAmount ? modifierBinding.Amount : modifierBinding.Amount / parentAmount;
            if (num < (decimal)simpleChoiceBinding2.MinimumAmount || num > (decimal)simpleChoiceBinding2.MaximumAmount)
            {
                // An out-of-range entry is tolerated only when the override flag is set and the
                // binding's cooking place type, compared as object references, is not the dish's.
                if ((object)simpleChoiceBinding2.CookingPlaceType != (object)dish.CookingPlaceType & fiscalGroupOverrideTypeCookingPlaceType)
                    continue;
                throw new ConstraintViolationException(ConstraintViolationExceptionReason.ORDER_LOGIC, "Order item modifier “{0}” ({1}) has invalid amount: min = {2}, max = {3}, actual = {4}.", (object)modifierBinding.GetEntryName(), (object)modifierBinding.Id, (object)simpleChoiceBinding2.MinimumAmount, (object)simpleChoiceBinding2.MaximumAmount, (object)num);
            }
        }
    }

    /// <summary>
    /// Dispatches on the item kind: product items are checked here, compound items are checked by
    /// the CheckCompoundOrderItem extension, and any other kind passes unchecked.
    /// </summary>
    private static void CheckMandatoryGroupModifiers(ICookingOrderItem item)
    {
        if (item is IProductOrderItem productOrderItem)
        {
            EditSessionWriter.CheckMandatoryGroupModifiers((IReadOnlyCollection<IChoiceBindingEntry>)productOrderItem.ChoiceBindingEntries, (IEnumerable<IFixedGroupChoiceBinding>)productOrderItem.FixedGroupModifiers, productOrderItem.Amount, productOrderItem.Dish);
        }
        else
        {
            if (!(item is ICompoundOrderItem orderItem))
                return;
            // The extension returns an error text instead of throwing; a null or empty result
            // means the compound item passed.
            string str = CompoundOrderItemExtensions.CheckCompoundOrderItem(orderItem, (IReadOnlyCollection<IFixedGroupChoiceBinding>)orderItem.FixedCommonGroupModifiers, (IReadOnlyCollection<IFixedGroupChoiceBinding>)orderItem.FixedSplittableGroupModifiers);
            if (!Brarovo.Framework.Common.StringExtensions.IsNullOrEmpty(str))
                throw new ConstraintViolationException(str);
        }
    }

    /// <summary>
    /// Checks each fixed group binding in three steps: the group's summed per-unit amount, then its
    /// required children, then each child's own range. The first failure throws.
    /// </summary>
    private static void CheckMandatoryGroupModifiers(
      IReadOnlyCollection<IChoiceBindingEntry> modifiers,
      IEnumerable<IFixedGroupChoiceBinding> groupBindings,
      decimal parentAmount,
      IProduct dish)
    {
        bool fiscalGroupOverrideTypeCookingPlaceType = EditSessionWriter.Services.Config.Group.Current.AllowFiscalGroupOverride == FiscalGroupOverrideType.COOKING_PLACE_TYPE;
        foreach (IFixedGroupChoiceBinding fixedGroupModifier in groupBindings)
        {
            // Child amounts are normalised per parent unit in the same way as simple modifiers.
            // Deleted entries are kept here, but the mandatory-child check below does not count
            // them as present.
            var childModifiers = modifiers.Where<IChoiceBindingEntry>((Func<IChoiceBindingEntry, bool>)(modifier => modifier.ParentGroupModifer == fixedGroupModifier.ProductGroup)).Select(modifier => new { Modifier = modifier, Amount = modifier.IsAmountIndependentOfParentAmount() ? modifier.Amount : modifier.Amount / parentAmount }).ToList();
            // Only non-deleted children add to the group total. For example, with a parent amount
            // of 2 and children of 2 and 4, the total is 1 + 2 = 3. A group with no children sums
            // to 0, so it fails whenever its minimum is above zero.
            decimal amount = childModifiers.Where(m => !m.Modifier.IsDeleted()).Sum(childModifier => childModifier.Amount);
            if (amount < (decimal)fixedGroupModifier.MinimumAmount || amount > (decimal)fixedGroupModifier.MaximumAmount)
            {
                // The group range error is suppressed only when the override flag is set and at
                // least one child binding sits on a cooking place type other than the dish's.
                if (!fiscalGroupOverrideTypeCookingPlaceType || !fixedGroupModifier.ChildBindings.Any<IFixedChildChoiceBinding>((Func<IFixedChildChoiceBinding, bool>)(x => x.CookingPlaceType != dish.CookingPlaceType)))
                    throw new ConstraintViolationException(ConstraintViolationExceptionReason.ORDER_LOGIC, "Order item modifier “{0}” ({1}) has invalid group amount: min = {2}, max = {3}, actual = {4}. Ensure that interconnected product and modifier changes are in the same edit session.", (object)fixedGroupModifier.ProductGroup.Name, (object)fixedGroupModifier.ProductGroup.Id, (object)fixedGroupModifier.MinimumAmount, (object)fixedGroupModifier.MaximumAmount, (object)amount);
            }
            // A required child binding is one with a positive minimum, limited to the dish's
            // cooking place type when the override flag is set. It is missing when no non-deleted
            // child has its product.
            IFixedChildChoiceBinding childBinding = fixedGroupModifier.ChildBindings.Where<IFixedChildChoiceBinding>((Func<IFixedChildChoiceBinding, bool>)(childBinding => childBinding.MinimumAmount > 0 && (!fiscalGroupOverrideTypeCookingPlaceType || dish.CookingPlaceType == childBinding.CookingPlaceType))).Where<IFixedChildChoiceBinding>((Func<IFixedChildChoiceBinding, bool>)(childBinding => !childModifiers.Where(x => !x.Modifier.IsDeleted()).Select(x => x.Modifier.Dish).Contains<IProduct>(childBinding.Product))).FirstOrDefault<IFixedChildChoiceBinding>();
            if (childBinding != null)
                throw new ConstraintViolationException(ConstraintViolationExceptionReason.ORDER_LOGIC, "Mandatory child modifier “{0}” ({1}) with minimum amount {2} is missing in {3} product ({4}). Mandatory modifier should have been added within the same edit session.", (object)childBinding.Product.Name, (object)childBinding.Product.Id, (object)childBinding.MinimumAmount, (object)dish.Name, (object)dish.Id);
            // This range check runs over all child entries of the group, deleted ones included,
            // against each entry's own child binding.
            var invalidModifier = childModifiers.FirstOrDefault(x => x.Amount < (decimal)x.Modifier.ChildChoiceBinding.MinimumAmount || x.Amount > (decimal)x.Modifier.ChildChoiceBinding.MaximumAmount);
            if (invalidModifier != null)
                throw new ConstraintViolationException(ConstraintViolationExceptionReason.ORDER_LOGIC, "Order item modifier “{0}” ({1}) has invalid amount: min = {2}, max = {3}, actual = {4}. (in {5} product ({6}))", (object)invalidModifier.Modifier.GetEntryName(), (object)invalidModifier.Modifier.Id, (object)invalidModifier.Modifier.ChildChoiceBinding.MinimumAmount, (object)invalidModifier.Modifier.ChildChoiceBinding.MaximumAmount, (object)invalidModifier.Amount, (object)dish.Name, (object)dish.Id);
        }
    }

    /// <summary>
    /// Product items are checked over their one entry list. Compound items are checked separately
    /// over the common list, the primary component's modifiers, and the secondary component's
    /// modifiers when that component exists. A product repeated across two of these lists is
    /// therefore not reported.
    /// </summary>
    private static void CheckDuplicatedModifiers(IBaseOrder order)
    {
        foreach (IProductOrderItem orderItem in order.Items.OfType<IProductOrderItem>())
            EditSessionWriter.CheckDuplicatedModifiers((IReadOnlyCollection<IChoiceBindingEntry>)orderItem.ChoiceBindingEntries, (ICookingOrderItem)orderItem);
        foreach (ICompoundOrderItem orderItem in order.Items.OfType<ICompoundOrderItem>())
        {
            EditSessionWriter.CheckDuplicatedModifiers((IReadOnlyCollection<IChoiceBindingEntry>)orderItem.CommonModifiers, (ICookingOrderItem)orderItem);
            EditSessionWriter.CheckDuplicatedModifiers((IReadOnlyCollection<IChoiceBindingEntry>)orderItem.PrimaryComponent.Modifiers, (ICookingOrderItem)orderItem);
            if (orderItem.SecondaryComponent != null)
                EditSessionWriter.CheckDuplicatedModifiers((IReadOnlyCollection<IChoiceBindingEntry>)orderItem.SecondaryComponent.Modifiers, (ICookingOrderItem)orderItem);
        }
    }

    /// <summary>
    /// Checks one modifier list, throwing on the first group in which the same product appears more
    /// than once.
    /// </summary>
    private static void CheckDuplicatedModifiers(
      IReadOnlyCollection<IChoiceBindingEntry> modifiers,
      ICookingOrderItem cookingItem)
    {
        // Deleted entries and entries carrying a commodity mark are left out. The rest are grouped
        // by parent group, where a null key collects the simple modifiers, and each entry is
        // projected to its product.
        using (IEnumerator<IGrouping<IProductGroup, IProduct>> enumerator = modifiers.Where<IChoiceBindingEntry>((Func<IChoiceBindingEntry, bool>)(m => !m.IsDeleted() && ((IDishOrderEntry)m).CommodityMark == null)).GroupBy<IChoiceBindingEntry, IProductGroup, IProduct>((Func<IChoiceBindingEntry, IProductGroup>)(m => m.ParentGroupModifer), (Func<IChoiceBindingEntry, IProduct>)(m => ((IDishOrderEntry)m).Dish)).GetEnumerator())
        {
            while (enumerator.MoveNext())
            {
                IGrouping<IProductGroup, IProduct> modifiersGroup = enumerator.Current;
                // A non-null result is the product that the FirstDuplicateOrDefault extension
                // reports for this group.
                IProduct firstDuplicateOrDefault = modifiersGroup.FirstDuplicateOrDefault<IProduct>();
                if (firstDuplicateOrDefault != null)
                {
                    // The ids in the message are collected from the whole list, so deleted or
                    // marked entries with the same group and product are listed as well.
                    string str = Brarovo.Framework.Common.StringExtensions.Join(modifiers.Where<IChoiceBindingEntry>((Func<IChoiceBindingEntry, bool>)(modifier => modifier.ParentGroupModifer == modifiersGroup.Key && ((IDishOrderEntry)modifier).Dish == firstDuplicateOrDefault)).Select<IChoiceBindingEntry, string>((Func<IChoiceBindingEntry, string>)(modifier => modifier.Id.ToString())), ", ");
                    // A null group key means the duplicates are simple modifiers, so a message
                    // without a group name is used.
                    if (modifiersGroup.Key == null)
                        throw new ConstraintViolationException("Order item “{0}” ({1}) has duplicated simple modifiers “{2}” ({3}): {4}.", (object)cookingItem.GetName(), (object)cookingItem.Id, (object)firstDuplicateOrDefault.Name, (object)firstDuplicateOrDefault.Id, (object)str);
                    throw new ConstraintViolationException("Order item “{0}” ({1}) has duplicated “{2}” ({3}) group child modifiers “{4}” ({5}): {6}.", (object)cookingItem.GetName(), (object)cookingItem.Id, (object)modifiersGroup.Key.Name, (object)modifiersGroup.Key.Id, (object)firstDuplicateOrDefault.Name, (object)firstDuplicateOrDefault.Id, (object)str);
                }
            }
        }
    }

    /// <summary>
    /// Collects order/reserve pairs from both directions: changed orders that carry a reserve id,
    /// and changed reserves that carry an order id. It then checks each pair for matching guests
    /// and tables.
    /// </summary>
    private void CheckReserveWithOrdersConstraints()
    {
        // Both queries are lazy, so the GetReserve and GetOrder lookups run only while the loop
        // enumerates them.
        var changedReserveOrders = this.context.CachedEntities.ChangedOrders.Where<IBaseOrderBuilder>((Func<IBaseOrderBuilder, bool>)(order => order.ReserveId != Guid.Empty)).Select(order => new { Order = order, Reserve = EditSessionWriter.GetReserve(this.context.CachedEntities, order.ReserveId) });
        var reserveOrders = this.context.CachedEntities.ChangedReserves.Where<IReserveBuilder>((Func<IReserveBuilder, bool>)(reserve => reserve.OrderId != Guid.Empty)).Select(reserve => new { Order = EditSessionWriter.GetOrder(this.context.CachedEntities, reserve.OrderId), Reserve = reserve });
        // Union compares the anonymous pairs by their Order and Reserve values. A pair reached
        // from both the order side and the reserve side is therefore checked once.
        foreach (var reserveOrder in changedReserveOrders.Union(reserveOrders))
        {
            EditSessionWriter.CheckReserveGuestsCorrespondsToOrderGuests(reserveOrder.Reserve, reserveOrder.Order);
            EditSessionWriter.CheckReserveTableCorrespondsToOrderTable(reserveOrder.Reserve, reserveOrder.Order);
        }
    }

    /// <summary>
    /// A lookup that produced no reserve or order arrives here as null and ends in
    /// ArgumentNullException, not a constraint error.
    /// </summary>
    private static void CheckReserveGuestsCorrespondsToOrderGuests(IReserve reserve, IBaseOrder order)
    {
        if (reserve == null)
            throw new ArgumentNullException(nameof(reserve));
        if (order == null)
            throw new ArgumentNullException(nameof(order));
        // The reserve's GuestsCount is compared with the order's InitialGuestsAmount, not with any
        // later guest count.
        if (reserve.GuestsCount != order.InitialGuestsAmount)
            throw new ConstraintViolationException("Reserve {0} ({1}) has {2} guests, but corresponding order {3} ({4}) has {5} guests. Use ChangeEstimatedOrderGuestsCount and ChangeReserveGuestsCount methods make them equal.", (object)reserve.Number, (object)reserve.Id, (object)reserve.GuestsCount, (object)order.Number, (object)order.Id, (object)order.InitialGuestsAmount);
    }

    /// <summary>
    /// Shares the null-argument rules of the guest check. The guest check runs first, so a guest
    /// mismatch is reported before a table mismatch.
    /// </summary>
    private static void CheckReserveTableCorrespondsToOrderTable(IReserve reserve, IBaseOrder order)
    {
        if (reserve == null)
            throw new ArgumentNullException(nameof(reserve));
        if (order == null)
            throw new ArgumentNullException(nameof(order));
        // When the != comparison of the two table properties holds, the message lists each side's
        // table numbers and then its table ids, each comma-joined.
        if (reserve.ReservedTables != order.Tables)
            throw new ConstraintViolationException("Reserve {0} ({1}) is placed on tables {2} ({3}), but corresponding order {4} ({5}) is placed on tables {6} ({7}).", (object)reserve.Number, (object)reserve.Id, (object)string.Join(",", reserve.ReservedTables.Select<ITable, int>((Func<ITable, int>)(t => t.Num))), (object)string.Join(",", reserve.ReservedTables.Select<ITable, Guid>((Func<ITable, Guid>)(t => t.Id))), (object)order.Number, (object)order.Id, (object)string.Join(",", order.Tables.Select<ITable, int>((Func<ITable, int>)(t => t.Num))), (object)string.Join(",", order.Tables.Select<ITable, Guid>((Func<ITable, Guid>)(t => t.Id))));
    }
}
