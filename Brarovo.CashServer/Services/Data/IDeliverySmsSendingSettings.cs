namespace Brarovo.CashServer.Services.Data
{
    /// <summary>
    /// SMS sending options of deliveries; observed for changes, which change the delivery settings.
    /// </summary>
    public interface IDeliverySmsSendingSettings : IServerEntity
    {
    }
}
