namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.LoyaltyActionsMenu
{
    /// <summary>
    /// Loyalty menu action that collects an available combo from the order's items.
    /// </summary>
    public interface IActionCollectComboModel : IAvailableComboActionModel
    {
    }
}
