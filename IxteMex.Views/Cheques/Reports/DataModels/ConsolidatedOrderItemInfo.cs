/*
 * Immutable holder for one consolidated cheque-report line; every value is set once in the
 * constructor and nothing is computed here.
 */
namespace IxteMex.Views.Cheques.Reports.DataModels
{
    public sealed class ConsolidatedOrderItemInfo
    {
        /// <summary>
        /// The sums are stored as given, so SumWithoutVat 100, VatSum 20 and SumWithVat 130 are
        /// kept with no consistency check between them.
        /// </summary>
        public ConsolidatedOrderItemInfo(decimal iterator, string name, decimal sumWithoutVat, decimal vatPercent, decimal vatSum, decimal sumWithVat)
        {
            Iterator = iterator;
            Name = name;
            SumWithoutVat = sumWithoutVat;
            VatPercent = vatPercent;
            VatSum = vatSum;
            SumWithVat = sumWithVat;
        }

        public decimal Iterator { get; }
        public string Name { get; }
        public decimal SumWithoutVat { get; }
        public decimal VatPercent { get; }
        public decimal VatSum { get; }
        public decimal SumWithVat { get; }
    }
}
