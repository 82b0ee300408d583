namespace Brarovo.CashServer.Services.Data.Deliveries
{
    /// <summary>
    /// An external courier service and the courier it sent (null until the service reports one).
    /// </summary>
    public sealed class ExternalCourierServiceData : IExternalCourierServiceData
    {
        public ExternalCourierServiceData(IExternalCourierService service, ExternalCourier courier = null)
        {
            Service = service;
            Courier = courier;
        }

        public IExternalCourierService Service { get; }

        public ExternalCourier Courier { get; }
    }
}
