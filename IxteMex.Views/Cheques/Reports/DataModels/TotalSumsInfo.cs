namespace IxteMex.Views.Cheques.Reports.DataModels {
    /// Данные о суммах чека.
    public sealed class TotalSumsInfo {
        /// Конструктор.
        public TotalSumsInfo(decimal subTotal, decimal resultSum, decimal changeSum, decimal vatSum,
            decimal allPaymentsSum, string allSumsCurrencyUnitLabel) {
            // The totals are stored without checks. ChangeSum is not derived here from
            // AllPaymentsSum minus ResultSum, so the caller must keep them consistent. For
            // example, a result sum of 95 paid with 100 gives a change sum of 5.
            SubTotal = subTotal;
            ResultSum = resultSum;
            ChangeSum = changeSum;
            VatSum = vatSum;
            AllPaymentsSum = allPaymentsSum;
            AllSumsCurrencyUnitLabel = allSumsCurrencyUnitLabel;
        }

        /// Итого.
        public decimal SubTotal { get; }
        /// Итого к оплате (округленная сумма, сумма к оплате).
        public decimal ResultSum { get; }
        /// Сумма сдачи.
        public decimal ChangeSum { get; }
        /// Сумма НДС.
        public decimal VatSum { get; }
        /// Сумма всех оплат.
        public decimal AllPaymentsSum { get; }
        /// Обозначение валюты
        public string AllSumsCurrencyUnitLabel { get; }
    }
}
