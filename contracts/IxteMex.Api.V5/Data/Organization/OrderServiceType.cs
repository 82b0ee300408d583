namespace IxteMex.Api.V5.Data.Organization
{
    public enum OrderServiceType
    {
        DineIn,
        Delivery,
        TakeOut
    }
}
