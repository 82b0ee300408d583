/*
 * A cash payment item that adds nothing to SimplePaymentItem beyond its constructors and reporting
 * that it can always be paid silently.
 */
using System;
using Brarovo.Data;
using Brarovo.CashServer.PaymentSystem;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.Framework.Data;

namespace Brarovo.CashServer.PaymentSystem
{
    public sealed class CashPaymentItem : SimplePaymentItem, ICashPaymentItem
    {
        /// <summary>
        /// Конструктор без параметров для десериализации.
        /// </summary>
        private CashPaymentItem()
        {            
        }

        public CashPaymentItem(Guid id, IPaymentType paymentType, decimal sum, Guid? guestId) : base(id, paymentType, sum, guestId)
        {
        }

        /// <summary>
        /// Passes the currency information through to the base class along with the sum.
        /// </summary>
        public CashPaymentItem(Guid id, IPaymentType paymentType, CurrencyInfo currencyInfo, decimal sum, Guid? guestId) : base(id, paymentType, currencyInfo, sum, guestId)
        {
        }

        /// <summary>
        /// Returns true for every order without inspecting it.
        /// </summary>
        public override bool CanPaySilently(IBaseOrder order)
        {
            return true;
        }
    }
}
