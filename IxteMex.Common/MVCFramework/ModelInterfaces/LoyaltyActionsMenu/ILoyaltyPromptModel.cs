/*
 * Tree node that carries a single prompt text.
 */
namespace IxteMex.Common.MVCFramework.ModelInterfaces.LoyaltyActionsMenu
{
    public interface ILoyaltyPromptModel : ILoyaltyActionTreeNodeModel
    {
        string Text { get; }
    }
}
