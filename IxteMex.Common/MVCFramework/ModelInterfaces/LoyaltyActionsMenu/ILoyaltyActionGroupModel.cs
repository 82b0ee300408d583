/*
 * Group node in the loyalty action tree with three text lines, a menu price, observable children
 * and a count of unread children.
 */
using IxteMex.Common.Core.Collections;

namespace IxteMex.Common.MVCFramework.ModelInterfaces.LoyaltyActionsMenu
{
    public interface ILoyaltyActionGroupModel : ILoyaltyActionTreeNodeModel
    {
        string TopText { get; }

        string MiddleText { get; }

        string BottomText { get; }

        decimal MenuPrice { get; }

        int CountOfNotReadChildren { get; }

        IReadOnlyObservableCollection<ILoyaltyActionTreeNodeModel> Children { get; }

        /// <summary>
        /// Children is read-only, so through this interface nodes are added and removed only with
        /// AddChild and RemoveChild.
        /// </summary>
        void AddChild(ILoyaltyActionTreeNodeModel child);

        void RemoveChild(ILoyaltyActionTreeNodeModel child);

        void MarkChildrenAsRead();
    }
}
