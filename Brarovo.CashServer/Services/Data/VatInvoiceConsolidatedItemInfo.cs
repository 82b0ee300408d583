namespace Brarovo.CashServer.Services.Data
{
    /// <summary>
    /// Класс, описывающий одну позицию сводного счета-фактуры.
    /// </summary>
    public sealed class VatInvoiceConsolidatedItemInfo
    {
        /// <summary>
        /// Номер позиции.
        /// </summary>
        private readonly int number;

        /// <summary>
        /// Ставка НДС.
        /// </summary>
        private readonly ITaxCategory taxCategory;
        
        /// <summary>
        /// Сумма без НДС, свидетельствующая о покупке.
        /// </summary>
        private readonly decimal sumWithoutVat;
        
        /// <summary>
        /// Сумма с НДС.
        /// </summary>
        private readonly decimal sumWithVat;

        /// <summary>
        /// Ставка НДС в процентах. Сделано для оптимизации.
        /// </summary>
        private readonly decimal vatPercent;

        /// <summary>
        /// The sums are stored as given and are not checked against each other or against the rate.
        /// The rate is copied once here, so later changes on the category do not reach VatPercent.
        /// </summary>
        public VatInvoiceConsolidatedItemInfo(int number, ITaxCategory taxCategory, decimal sumWithoutVat, decimal sumWithVat)
        {
            this.number = number;
            this.taxCategory = taxCategory;
            this.sumWithoutVat = sumWithoutVat;
            this.sumWithVat = sumWithVat;
            // Если нет категории, то ставка НДС равна 0.
            this.vatPercent = taxCategory != null ? taxCategory.VatPercent : decimal.Zero;
        }
        
        /// <summary>
        /// Номер позиции.
        /// </summary>
        public int Number
        {
            get { return number; }
        }

        /// <summary>
        /// Название ставки НДС.
        /// </summary>
        public string Name
        {
            // A null category shows the localized "without tax category" name, and its rate is
            // zero.
            get { return taxCategory == null ? IxteMex.Localization.Resources.CommonLocalResources.WithoutTaxCategory : taxCategory.Name; }
        }

        /// <summary>
        /// Сумма без НДС, свидетельствующая о покупке.
        /// </summary>
        public decimal SumWithoutVat
        {
            get { return sumWithoutVat; }
        }
        
        /// <summary>
        /// Сумма с НДС.
        /// </summary>
        public decimal SumWithVat
        {
            get { return sumWithVat; }
        }

        /// <summary>
        /// Ставка НДС в процентах.
        /// </summary>
        public decimal VatPercent
        {
            get { return vatPercent; }
        }

        /// <summary>
        /// Сумма НДС.
        /// </summary>
        public decimal VatSum
        {
            // This is derived only from the two sums, never from VatPercent. For example, 100
            // without VAT and 120 with VAT gives 20, whatever rate the category has.
            get { return sumWithVat - sumWithoutVat; }
        }

        /// <summary>
        /// Ставка НДС.
        /// </summary>
        public ITaxCategory TaxCategory { get { return taxCategory; } }
    }
}
