namespace Brarovo.Data
{
    /// <summary>
    /// A discount, increase, tax or VAT line of a cheque: its printed name, percent and sum, and
    /// the card number when a discount card gave it.
    /// </summary>
    public class ChequeTaskDiscountIncreaseItem
    {
        public ChequeTaskDiscountIncreaseItem(string name, decimal percent, decimal sum, string cardNumber = null)
        {
            Name = name;
            Percent = percent;
            Sum = sum;
            CardNumber = cardNumber;
        }

        public string Name { get; }

        public decimal Percent { get; }

        public decimal Sum { get; }

        public string CardNumber { get; }

        /// <summary>
        /// True for a line that a discount card gave.
        /// </summary>
        public bool ByCard => CardNumber != null;
    }
}
