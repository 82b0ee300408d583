namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces {
    /// <summary>
    /// Common part of LockedOrderInfoModel items.
    /// </summary>
    public interface ILockedOrderSaleableItemModel : ILockedOrderItemModel {
        /// <summary>
        /// Rows with Deleted set are still listed, so that removed items stay visible.
        /// </summary>
        decimal Amount { get; }
        decimal Sum { get; }
        bool Deleted { get; }
    }
}
