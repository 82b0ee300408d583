namespace IxteMex.Common.MVCFramework.ModelInterfaces.Payment
{
    /// <summary>
    /// A row of an order's item list: a guest header or an order entry.
    /// </summary>
    public interface IOrderItemInfoBase
    {
    }
}
