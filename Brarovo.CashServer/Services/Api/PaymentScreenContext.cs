/*
 * Context for the payment screen: a required cash register fixed at construction, plus cheque
 * additional info.
 */
using System;
using Brarovo.CashServer.Services.Data;

namespace Brarovo.CashServer.Services.Api
{
    public sealed class PaymentScreenContext
    {
        public ICashRegister CashRegister { get; }

        /// <summary>
        /// The constructor leaves this unset and it stays writable, so callers attach it after the
        /// context exists.
        /// </summary>
        public ChequeAdditionalInfo ChequeAdditionalInfo { get; set; }

        public PaymentScreenContext(ICashRegister cashRegister)
        {
            if (cashRegister == null)
            {
                throw new ArgumentNullException(nameof(cashRegister));
            }

            CashRegister = cashRegister;
        }
    }
}
