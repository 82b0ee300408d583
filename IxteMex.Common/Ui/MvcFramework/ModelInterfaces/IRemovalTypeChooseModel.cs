/*
 * Chooser of a removal type with a comment, a state and a purchase flag; it redeclares CanCancel
 * and SelectedOption with new, each with a setter.
 */
using System;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces
{
    public interface IRemovalTypeChooseModel : ICommentedChooseModel<IRemovalTypeModel>, IDisposable
    {
        RemovalTypeChooseModelState State { get; }

        bool AnyItemsForPurchase { get; }

        new bool CanCancel { get; set; }
        string Comment { get; set; }

        new IRemovalTypeModel SelectedOption { get; set; }
    }
}
