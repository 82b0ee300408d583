/*
 * Stores a new modifier amount on a compound order item, records the payable amount passed in, and
 * reassigns the item's waiter to the session user.
 */
extern alias IxteMexApiV10;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.Extensions;

namespace IxteMex.Api.V10Preview2.Editors.Actions
{
    using IxteMexApiV10::IxteMex.Api;
    partial class ChangeCompoundCommonModifierAmount
    {
        private static void Apply(int amount, int? payableAmount,
            IBaseOrderBuilder order, ICompoundOrderItemBuilder orderItem, IChoiceBindingEntryBuilder modifier,
            SessionContext context)
        {
            // The amount is per parent unit: 2 on an item of amount 3 stores 6, unless the
            // modifier is independent of the parent amount.
            var multiplier = modifier.IsAmountIndependentOfParentAmount() ? 1 : orderItem.GetAmount();
            modifier.Amount = amount * multiplier;
            modifier.PredefinedPayableAmount = payableAmount;

            orderItem.Waiter = context.User;
        }
    }
}
