/*
 * Root item row that also carries a split flag; every other value is stored by
 * LockedOrderItemRootModel through the base constructor, and LockedOrderInfoModel creates it for
 * compound items.
 */
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;

namespace IxteMex.Model
{
    public sealed class LockedOrderItemCompoundModel : LockedOrderItemRootModel, ILockedOrderItemCompoundModel
    {
        public LockedOrderItemCompoundModel(string name, string integerAmountPart, string fractionalAmountPart, decimal amount, decimal sum,
            bool deleted, bool isSplitted)
            : base(name, integerAmountPart, fractionalAmountPart, amount, sum, deleted)
        {
            this.isSplitted = isSplitted;
        }

        public bool IsSplitted
        {
            get { return isSplitted; }
        }

        private readonly bool isSplitted;
    }
}
