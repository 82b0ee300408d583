namespace IxteMex.Api.Delivery
{
    /// <summary>
    /// The deliveries changed on the front, to be sent to the server.
    /// </summary>
    internal interface IFrontUpdatesService
    {
        DeliveryUpdate GetFrontDeliveryUpdate(int revisionFrom);
    }
}
