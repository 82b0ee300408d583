/*
 * Immutable display row for a top-level order item. Besides the decimal amount it keeps the amount
 * split into integer and fractional parts as strings, taken as given from the closed-order model
 * rather than derived here. Name may already include the product size, because
 * LockedOrderInfoModel formats it before calling the constructor. Every value is set once in the
 * constructor and exposed read-only.
 */
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;

namespace IxteMex.Model
{
    /// <summary>
    /// Left unsealed because LockedOrderItemCompoundModel derives from it and reuses this
    /// constructor.
    /// </summary>
    public class LockedOrderItemRootModel : ILockedOrderItemRootModel
    {
        public LockedOrderItemRootModel(string name, string integerAmountPart, string fractionalAmountPart, decimal amount, decimal sum, bool deleted)
        {
            this.name = name;
            this.integerAmountPart = integerAmountPart;
            this.amount = amount;
            this.deleted = deleted;
            this.fractionalAmountPart = fractionalAmountPart;
            this.sum = sum;
        }

        public string Name
        {
            get { return name; }
        }

        public string IntegerAmountPart
        {
            get { return integerAmountPart; }
        }

        public string FractionalAmountPart
        {
            get { return fractionalAmountPart; }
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

        private readonly string name;
        private readonly decimal amount;
        private readonly decimal sum;
        private readonly string integerAmountPart;
        private readonly string fractionalAmountPart;
        private readonly bool deleted;
    }
}
