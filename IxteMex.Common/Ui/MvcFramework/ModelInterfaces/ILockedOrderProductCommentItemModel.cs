/*
 * Adds a deleted flag to a comment line shown in a locked order.
 */
namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces {
    public interface ILockedOrderProductCommentItemModel : ILockedOrderItemModel {
        bool Deleted { get; }
    }
}
