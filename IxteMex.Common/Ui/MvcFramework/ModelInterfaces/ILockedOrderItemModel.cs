namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces {
    /// <summary>
    /// Item in LockedOrderInfoModel
    /// </summary>
    public interface ILockedOrderItemModel {
        /// <summary>
        /// Base type of every row of a locked order.
        /// </summary>
        string Name { get; }
    }
}
