namespace IxteMex.Api.Data.Device.Tasks
{
    public class Ffd12ChequeSaleData
    {
        public Ffd12ChequeSaleData(string markingCode, object status, decimal isFractionalAmount, object amountNumerator, object amountDenominator, object unit)
        {
            MarkingCode = markingCode;
            Status = status;
            IsFractionalAmount = isFractionalAmount;
            AmountNumerator = amountNumerator;
            AmountDenominator = amountDenominator;
            Unit = unit;
        }

        public string MarkingCode { get; set; }

        public object Status { get; set; }

        public decimal IsFractionalAmount { get; set; }

        public object AmountNumerator { get; set; }

        public object AmountDenominator { get; set; }

        public object Unit { get; set; }
    }
}
