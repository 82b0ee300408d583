/*
 * Immutable display row for a component of an order item. The constructor copies name, amount,
 * sum, deleted flag and primary flag into readonly fields behind get-only properties.
 * LockedOrderInfoModel creates it from closed-order component items and passes IsPrimary through
 * unchanged.
 */
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;

namespace IxteMex.Model
{
    public sealed class LockedOrderItemComponentModel : ILockedOrderItemComponentModel
    {
        public LockedOrderItemComponentModel(string name, decimal amount, decimal sum, bool deleted, bool isPrimary)
        {
            this.name = name;
            this.amount = amount;
            this.sum = sum;
            this.deleted = deleted;
            this.isPrimary = isPrimary;
        }

        public string Name
        {
            get { return name; }
        }

        public decimal Amount
        {
            get { return amount; }
        }

        public bool Deleted
        {
            get { return deleted; }
        }

        public decimal Sum
        {
            get { return sum; }
        }

        public bool IsPrimary
        {
            get { return isPrimary; }
        }

        private readonly string name;
        private readonly decimal amount;
        private readonly decimal sum;
        private readonly bool deleted;
        private readonly bool isPrimary;
    }
}
