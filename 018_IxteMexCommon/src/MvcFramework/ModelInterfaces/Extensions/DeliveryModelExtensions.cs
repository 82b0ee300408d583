using Brarovo.CashServer.Services.Data;
using IxteMex.Common.MVCFramework.ModelInterfaces.Deliveries;
using DeliveryAdditionalPaymentData = IxteMex.Common.MVCFramework.ModelInterfaces.Deliveries.DeliveryAdditionalPaymentData;
using IxteMex.Common.MVCFramework.ModelInterfaces.Hall;
using IxteMex.Common.MVCFramework.ModelInterfaces.Hall.DataProviders;
using IxteMex.Common.MVCFramework.ModelInterfaces.Payments;

namespace IxteMex.Common.MVCFramework.ModelInterfaces.Extensions
{
    /// <summary>
    /// Методы расширения для <see cref="IDeliveryModel"/>
    /// </summary>
    public static class DeliveryModelExtensions
    {
        /// <summary>
        /// Возвращает модель данных для доплаты по заказу с привязкой к юр. лицу
        /// </summary>
        /// <param name="deliveryModel">Модель данных доставки</param>
        /// <returns>
        /// <see cref="DeliveryAdditionalPaymentData"/>, если для клиента заказа привязано юр. лицо, иначе null
        /// </returns>
        public static DeliveryAdditionalPaymentData GetDeliveryAdditionalPaymentData(this IDeliveryModel deliveryModel)
        {
            // Any missing link in the customer chain gives null, so callers must handle "no
            // additional payment" rather than expect an exception.
            var linkedCounteragent = deliveryModel.Customer?.BaseCustomer?.LinkedCounteragent;
            return linkedCounteragent == null ?
                null :
                new DeliveryAdditionalPaymentData(linkedCounteragent);
        }
    }
}
