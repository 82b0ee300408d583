namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.LoyaltyActionsMenu
{
    /// <summary>
    /// Loyalty menu action that creates a combo from its specification; choosing it raises
    /// Events.LoyaltyActionComboSelected.
    /// </summary>
    public interface IActionCreateComboModel : IBaseAddComboActionModel
    {
    }
}
