namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.LoyaltyActionsMenu
{
    /// <summary>
    /// Loyalty menu group of an upsale suggestion.
    /// </summary>
    public interface IUpsaleGroupModel : ILoyaltyActionGroupModel
    {
    }
}
