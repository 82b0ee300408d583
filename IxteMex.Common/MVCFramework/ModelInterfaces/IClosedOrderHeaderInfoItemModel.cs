namespace IxteMex.Common.MVCFramework.ModelInterfaces
{
    /// <summary>
    /// A header line of a closed order's info; the view picks its style by the interface.
    /// </summary>
    public interface IClosedOrderHeaderInfoItemModel : IClosedOrderInfoItemModel
    {
    }
}
