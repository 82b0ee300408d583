using System.Collections.Generic;

namespace Brarovo.Data
{
    /// <summary>
    /// The fiscal side of a payment line: which cheque it goes to, whether it is fiscal, the
    /// register's payment id, the currency with the sum in it, and the bank's fiscal tags.
    /// </summary>
    public partial class ChequeCardPayment
    {
        private int chequeNumber;
        private bool isFiscal;
        private string paymentRegisterId;
        private bool isDefaultNonCash;
        private string currencyName;
        private decimal sumInCurrency;
        private List<FiscalTag> fiscalTags;

        public int ChequeNumber { get { return chequeNumber; } set { chequeNumber = value; } }

        public bool IsFiscal { get { return isFiscal; } set { isFiscal = value; } }

        public string PaymentRegisterId { get { return paymentRegisterId; } set { paymentRegisterId = value; } }

        public bool IsDefaultNonCash { get { return isDefaultNonCash; } set { isDefaultNonCash = value; } }

        /// <summary>
        /// Null for a payment in the base currency.
        /// </summary>
        public string CurrencyName { get { return currencyName; } set { currencyName = value; } }

        public decimal SumInCurrency { get { return sumInCurrency; } set { sumInCurrency = value; } }

        /// <summary>
        /// Null until the first tag is added.
        /// </summary>
        public List<FiscalTag> FiscalTags { get { return fiscalTags; } set { fiscalTags = value; } }
    }
}
