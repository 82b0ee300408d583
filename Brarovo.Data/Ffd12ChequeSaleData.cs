using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    /// <summary>
    /// The FFD 1.2 data of a cheque line: the marking code with its status, the fraction of a pack
    /// sold (numerator of denominator) and the unit of measure code.
    /// </summary>
    [DataClass("Ffd12ChequeSaleData")]
    public class Ffd12ChequeSaleData
    {
        public Ffd12ChequeSaleData() {}

        public Ffd12ChequeSaleData(string markingCode, int? status, bool isFractionalAmount,
            int? amountNumerator, int? amountDenominator, int? unit)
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
