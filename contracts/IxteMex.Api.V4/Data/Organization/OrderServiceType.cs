namespace IxteMex.Api.V4.Data.Organization
{
    /// <summary>
    /// OrderServiceType: enum of plug-in API V4.
    /// </summary>
    public enum OrderServiceType
    {
        Common,
        // The types V4's order type converter names (V5's table).
        Delivery,
        TakeOut
    }
}
