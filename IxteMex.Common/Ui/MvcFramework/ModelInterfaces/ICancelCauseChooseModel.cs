using Brarovo.CashServer.Services.Data;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces
{
    /// <summary>
    /// The popup choosing why a delivery is cancelled: a cause from the list and an optional comment.
    /// </summary>
    public interface ICancelCauseChooseModel : ICommentedChooseModel<IDeliveryCancelCause>
    {
    }
}
