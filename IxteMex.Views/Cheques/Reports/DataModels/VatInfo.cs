namespace IxteMex.Views.Cheques.Reports.DataModels {
    /// <summary> Данные к печати по НДС </summary>
    public sealed class VatInfo {
        /// <summary> Конструктор. </summary>
        public VatInfo(decimal vatPercent, decimal vatSum) {
            // One instance holds one VAT rate and the tax amount at that rate, and nothing here
            // merges duplicate rates.
            VatPercent = vatPercent;
            VatSum = vatSum;
        }

        /// <summary> Ставка, % </summary>
        public decimal VatPercent { get; }

        /// <summary> Сумма НДС </summary>
        public decimal VatSum { get; }
    }
}
