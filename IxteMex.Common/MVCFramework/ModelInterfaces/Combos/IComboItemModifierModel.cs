/*
 * One modifier choice in a combo item's group: its product, amount, add and remove flags, the
 * existing choice entry, and a binding that is either a child or a simple choice.
 */
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Orders;
using IxteMex.Common.MVCFramework.ModelInterfaces.Products;
using Brarovo.Framework.Common;

namespace IxteMex.Common.MVCFramework.ModelInterfaces.Combos
{
    public interface IComboItemModifierModel
    {
        IProductModel Product { get; }
        int Amount { get; }
        bool CanAddOne { get; }
        bool CanRemoveOne { get; }
        IChoiceBindingEntry ExistingEntry { get; }
        IComboItemModifierGroupModel Group { get; }
        Either<IFixedChildChoiceBinding, IFixedSimpleChoiceBinding> Binding { get; }
    }
}
