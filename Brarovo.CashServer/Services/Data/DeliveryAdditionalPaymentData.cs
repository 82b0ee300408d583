using System;

namespace Brarovo.CashServer.Services.Data
{
    /// <summary>
    /// Контейнер данных для доплаты доставки
    /// </summary>
    public sealed class DeliveryAdditionalPaymentData
    {
        /// <summary>
        /// Id связанного контрагента - покупателя
        /// </summary>
        public System.Guid CustomerLinkedCounteragentId {get; private set;}

        /// <summary>
        /// Инициализирует новый экземпляр класса <see cref="DeliveryAdditionalPaymentData" />
        /// </summary>
        /// <param name="customerLinkedCounteragentId">Id связанного контрагента - покупателя</param>
        public DeliveryAdditionalPaymentData(System.Guid customerLinkedCounteragentId)
        {
            // The id is stored as given; Guid.Empty is not rejected.
            CustomerLinkedCounteragentId = customerLinkedCounteragentId;
        }
    }
}
