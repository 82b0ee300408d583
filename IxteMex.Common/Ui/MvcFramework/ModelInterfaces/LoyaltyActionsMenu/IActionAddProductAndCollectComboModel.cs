namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.LoyaltyActionsMenu
{
    /// <summary>
    /// Loyalty menu action that adds the missing product and collects an available combo.
    /// </summary>
    public interface IActionAddProductAndCollectComboModel : IAvailableComboActionModel
    {
    }
}
