/*
 * Converts a stored payment for reports: it copies the sum and resolves the payment type to the
 * server entity by id.
 */
using System;
using Brarovo.Common.Extensions;
using Brarovo.Data;

namespace Brarovo.CashServer.Services.Data.PastOrders
{
    public sealed class PastOrderPaymentDto
    {
        public PastOrderPaymentDto()
        {
        }

        public PastOrderPaymentDto(PastOrderPayment payment)
        {
            if (payment == null)
            {
                throw new ArgumentNullException(nameof(payment));
            }

            PaymentType = ServiceFactory.Instance.ServerEntities.Get<IPaymentType>(payment.PaymentType.Id);

            Sum = payment.Sum;
            // Evaluated once here, so the DTO keeps the value from conversion time.
            IsPrepay = payment.IsPrepay();
        }
        
        public decimal Sum { get; init; }
        public IPaymentType PaymentType { get; init; }
        public bool IsPrepay { get; init; }
    }
}
