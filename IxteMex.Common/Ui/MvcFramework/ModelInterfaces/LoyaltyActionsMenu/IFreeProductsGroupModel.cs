namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.LoyaltyActionsMenu
{
    /// <summary>
    /// Loyalty menu folder of the free products (shown when more than one can be chosen).
    /// </summary>
    public interface IFreeProductsGroupModel : ILoyaltyActionGroupModel
    {
    }
}
