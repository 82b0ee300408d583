/*
 * Immutable display row for a modifier of an order item. The amount is kept twice, as a decimal
 * and as a ready-made string, both copied as given from the closed-order modifier model. Nothing
 * here recomputes or checks that the two agree, and the deleted flag is passed through so the view
 * can mark removed modifiers.
 */
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;

namespace IxteMex.Model
{
    public sealed class LockedOrderItemModifierModel : ILockedOrderItemModifierModel
    {
        public LockedOrderItemModifierModel(string name, decimal amount, decimal sum, string amountString, bool deleted)
        {
            this.name = name;
            this.amount = amount;
            this.sum = sum;
            this.amountString = amountString;
            this.deleted = deleted;
        }

        public string Name
        {
            get { return name; }
        }

        public decimal Amount
        {
            get { return amount; }
        }

        public decimal Sum
        {
            get { return sum; }
        }

        public bool Deleted
        {
            get { return deleted; }
        }

        public string AmountString
        {
            get{ return amountString; }
        }

        private readonly string name;
        private readonly decimal amount;
        private readonly decimal sum;
        private readonly string amountString;
        private readonly bool deleted;
    }
}
