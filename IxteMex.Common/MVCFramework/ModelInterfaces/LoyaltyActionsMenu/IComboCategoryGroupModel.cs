/*
 * A loyalty action group node that also carries a Category string.
 */
namespace IxteMex.Common.MVCFramework.ModelInterfaces.LoyaltyActionsMenu
{
    public interface IComboCategoryGroupModel : ILoyaltyActionGroupModel
    {
        string Category { get; }
    }
}
