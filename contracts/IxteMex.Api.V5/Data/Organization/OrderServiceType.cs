namespace IxteMex.Api.V5.Data.Organization
{
    /// <summary>
    /// OrderServiceType: enum of plug-in API V5.
    /// </summary>
    public enum OrderServiceType
    {
        DineIn,
        Delivery,
        TakeOut,
        /// <summary>Not a delivery: a delivery order cannot take an order type of this kind.</summary>
        Common
    }
}
