namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces {
    /// <summary>
    /// Modificator item of LockedOrderInfoModel
    /// </summary>
    public interface ILockedOrderItemModifierModel : ILockedOrderSaleableItemModel {
        /// <summary>
        /// The amount already formatted for display.
        /// </summary>
        string AmountString { get; }
    }
}
