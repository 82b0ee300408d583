namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces {
    /// <summary>
    /// Root item of LockedOrderInfoModel
    /// </summary>
    public interface ILockedOrderItemRootModel : ILockedOrderSaleableItemModel {
        /// <summary>
        /// The amount is split into whole and fractional parts so that they can be drawn in
        /// different styles.
        /// </summary>
        string IntegerAmountPart { get; }
        string FractionalAmountPart { get; }
    }
}
