namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces {
    /// <summary>
    /// Component item of LockedOrderInfoModel
    /// </summary>
    public interface ILockedOrderItemComponentModel : ILockedOrderSaleableItemModel {
        /// <summary>
        /// Marks the main component among the parts of a compound item.
        /// </summary>
        bool IsPrimary { get;}
    }
}
