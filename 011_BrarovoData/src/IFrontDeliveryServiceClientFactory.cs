using Brarovo.Framework.Data;

namespace Brarovo.Data
{ 
    /// <summary>
    /// Фабрика соединений с сервисом доставки.
    /// </summary>
    public interface IFrontDeliveryServiceClientFactory
    {
        /// <summary>
        /// Сервис заказов доставки для фронта.
        /// </summary>
        IDeliveryOrdersFrontService DeliveryOrdersFrontService { get; }
    }
}
