/*
 * Validates and applies a change to a modifier's per-unit amount on an order item.
 * CheckArgumentsCore rejects deleted modifiers, asks for permissions when an unprinted item's
 * modifier shrinks or when a strict stop list is exceeded, and hands the amount, order status and
 * access checks to EditSessionWriter. Apply scales the amount by the item's amount, stores it with
 * the payable amount, and sets the waiter.
 */
extern alias IxteMexApiV10;
using System;
using System.Diagnostics.CodeAnalysis;
using System.Diagnostics.Contracts;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.EntityBuilders.Users;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Data;
using Brarovo.Framework.Data;
using IxteMexApiV10::IxteMex.Api.Data.Common;
using IxteMexApiV10::IxteMex.Api.Editors.Stubs;
using IxteMexApiV10::IxteMex.Api.Exceptions;
using IxteMex.Api.Extensions;
using IxteMexApiV10::IxteMex.Api.UI;

namespace IxteMex.Api.V10Preview2.Editors.Actions
{
    using IxteMexApiV10::IxteMex.Api;
    [SuppressMessage("ReSharper", "UseNameofExpression")]
    partial class ChangeOrderModifierItemAmount
    {
        internal static void CheckArgumentsCore(int amount, decimal parentAmount,
            IBaseOrderBuilder order, ICookingOrderItemBuilder cookingItem, IChoiceBindingEntryBuilder modifier,
            SessionContext context)
        {
            if (modifier.IsDeleted())
            {
                throw new ConstraintViolationException(
                    "Modifier item “{0}” ({1}) is deleted. Amount can be changed only for non-deleted items.",
                    modifier.GetEntryName(), modifier.Id);
            }

            // This uses the same per-unit scaling as Apply, so amount 2 with parentAmount 1.5
            // gives 3. The comparisons with modifier.Amount below are therefore made in stored
            // units.
            decimal multiplier = modifier.IsAmountIndependentOfParentAmount() ? 1 : parentAmount;
            decimal newModifierAmount = amount * multiplier;
            // проверяем отмену только в случае уменьшения количества:
            if (cookingItem.PrintTime == null && modifier.Amount > newModifierAmount)
            {
                // Only items without a PrintTime reach this check, so shrinking a stored 4 to 2 on
                // such an item needs the permission to delete unprinted items.
                EditSessionWriter.CheckPermission(context.User, @"decrease modifiers",
                    Permission.CAN_DELETE_NOT_PRINTED_ITEMS);
            }

            EditSessionWriter.CheckModifierTotalAmount(parentAmount, modifier, amount);

            EditSessionWriter.CheckModifierAmount(amount, cookingItem, modifier.Id, modifier.GetEntryName());

            EditSessionWriter.CheckOrderStatusIsNew(order.Status);
            EditSessionWriter.CheckOrderAccessPermissions(order, context.User);

            // The stop-list permission is asked for only under a strict stop list, and only when a
            // parent-dependent modifier grows and its dish is stop-listed for the new total.
            if (ServiceFactory.Instance.Config.CafeSetup.Instance.StopListIsStrict &&
                newModifierAmount > modifier.Amount &&
                !modifier.IsAmountIndependentOfParentAmount() &&
                ServiceFactory.Instance.StopList.IsInStopList(modifier.Dish, null, newModifierAmount))
            {
                EditSessionWriter.CheckPermission(context.User, Permission.CAN_SELL_STOP_LIST,
                    $@"Add product from stop list.{Environment.NewLine}Product “{modifier.GetEntryName()}” ({modifier.Dish.Id})");
            }
        }

        private static void Apply(int amount, int? payableAmount,
            IBaseOrderBuilder order, IProductOrderItemBuilder orderItem, IChoiceBindingEntryBuilder modifier,
            SessionContext context)
        {
            // The per-unit amount is multiplied by orderItem.Amount, while an independent modifier
            // stores the amount unchanged.
            var multiplier = modifier.IsAmountIndependentOfParentAmount() ? 1 : orderItem.Amount;
            modifier.Amount = amount * multiplier;
            modifier.PredefinedPayableAmount = payableAmount;

            // The user who made the change becomes the item's waiter.
            orderItem.Waiter = context.User;
        }
    }
}
