/*
 * A text-only tree node tagged with a LoyaltyActionType and no product attached.
 */
namespace IxteMex.Common.MVCFramework.ModelInterfaces.LoyaltyActionsMenu
{
    public interface ILoyaltyActionSimpleLabelModel : ILoyaltyActionTreeNodeModel
    {
        string Text { get; }

        LoyaltyActionType Type { get; }
    }
}
