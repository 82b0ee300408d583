using System;
using System.Collections.Generic;
using Brarovo.CashServer.Services.Data;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    public partial class ChequeTask
    {
        /// <summary>
        /// A new cheque of the cash server: the payment and prepayment lists start empty and the
        /// cashier's name, id and taxpayer number are taken from <paramref name="cashier"/>
        /// (empty when it is null).
        /// </summary>
        public ChequeTask(Guid id, Guid? deviceId, IUser cashier, bool storno, bool isCancellation, decimal cashPayment, Guid? orderId)
            : this(true, id, deviceId, storno, isCancellation, cashPayment, orderId)
        {
            additionalPayments = new List<ChequeCardPayment>();
            cashPayments = new List<ChequeCardPayment>();
            prepayItems = new List<PrepayItem>();
            prepaymentIds = new List<Guid>();
            CashierName = cashier?.Name ?? string.Empty;
            CashierId = cashier?.Id ?? Guid.Empty;
            CashierTaxpayerId = cashier?.TaxpayerIdNumber ?? string.Empty;
        }
    }
}
