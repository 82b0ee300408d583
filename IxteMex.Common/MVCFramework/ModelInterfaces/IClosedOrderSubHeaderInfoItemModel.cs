namespace IxteMex.Common.MVCFramework.ModelInterfaces
{
    /// <summary>
    /// A sub-header line of a closed order's info; the view picks its style by the interface.
    /// </summary>
    public interface IClosedOrderSubHeaderInfoItemModel : IClosedOrderInfoItemModel
    {
    }
}
