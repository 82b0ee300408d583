namespace IxteMex.Api.Data.Organization
{
    public enum OrderServiceTypes
    {
        None,
        Regular,
        PreOrder,
        DeliveryOrder,
        Common
    }
}
