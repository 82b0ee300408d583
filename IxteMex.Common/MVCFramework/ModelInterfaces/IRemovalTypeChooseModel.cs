using Brarovo.CashServer.Services.Data;

namespace IxteMex.Common.MVCFramework.ModelInterfaces
{
    /// <summary>
    /// Choice of removal type with a comment.
    /// </summary>
    public interface IRemovalTypeChooseModel : ICommentedChooseModel<IRemovalType>
    {
        // Состояние формы
        RemovalTypeChooseModelState State { get; }

        // Есть ли хоть одно блюдо с выбранным списанием
        bool AnyItemsForPurchase { get; }

        /// <summary>
        /// Whether the user may close the dialog without choosing.
        /// </summary>
        bool CanCancel { get; set; }
        string Comment { get; set; }

        /// <summary>
        /// Removal type chosen so far.
        /// </summary>
        IRemovalType SelectedOption { get; set; }
    }
}
