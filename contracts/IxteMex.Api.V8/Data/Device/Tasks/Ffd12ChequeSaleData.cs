using System;

namespace IxteMex.Api.Data.Device.Tasks
{
    /// <summary>
    /// The marking data of a sale line under fiscal data format 1.2.
    /// </summary>
    [Serializable]
    public class Ffd12ChequeSaleData
    {
        public Ffd12ChequeSaleData(string markingCode, int? status, bool isFractionalAmount, int? amountNumerator, int? amountDenominator, int? unit)
        {
            MarkingCode = markingCode;
            Status = status;
            IsFractionalAmount = isFractionalAmount;
            AmountNumerator = amountNumerator;
            AmountDenominator = amountDenominator;
            Unit = unit;
        }

        public string MarkingCode { get; set; }

        public int? Status { get; set; }

        public bool IsFractionalAmount { get; set; }

        public int? AmountNumerator { get; set; }

        public int? AmountDenominator { get; set; }

        public int? Unit { get; set; }
    }
}
