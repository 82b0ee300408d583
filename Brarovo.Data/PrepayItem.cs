namespace Brarovo.Data
{
    /// <summary>
    /// A prepayment listed on a detailed cheque for information: its sum, the payment type name as
    /// printed, the currency (if any) with the sum in it, and the payment comment.
    /// </summary>
    public class PrepayItem
    {
        public decimal Sum { get; set; }

        public string PaymentType { get; set; }

        public string CurrencyName { get; set; }

        public decimal SumInCurrency { get; set; }

        public string Comment { get; set; }
    }
}
