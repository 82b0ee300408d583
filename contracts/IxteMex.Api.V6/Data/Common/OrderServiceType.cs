namespace IxteMex.Api.Data.Common
{
    /// <summary>
    /// OrderServiceType as plug-in API V6 names it.
    /// </summary>
    public enum OrderServiceType
    {
        DeliveryOrder,
        TableOrder,
        BarOrder
    }
}
