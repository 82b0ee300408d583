namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces {
    /// <summary>
    /// Compound item of LockedOrderInfoModel
    /// </summary>
    public interface ILockedOrderItemCompoundModel : ILockedOrderItemRootModel {
        /// <summary>
        /// Compound item; IsSplitted shows whether its components are displayed separately.
        /// </summary>
        bool IsSplitted { get;}
    }
}
