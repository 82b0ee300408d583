namespace IxteMex.Api.Data.Organization
{
    public enum OrderServiceTypes
    {
        Common,
        DeliveryService,
        DistributedService,
        None,
        ShowInTables,
    }
}
