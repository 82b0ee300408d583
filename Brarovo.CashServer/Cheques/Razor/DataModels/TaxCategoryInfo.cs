using IxteMex.PrintTemplates.Cheques.Razor.TemplateModels;

namespace Brarovo.CashServer.Cheques.Razor.DataModels
{
    internal sealed class TaxCategoryInfo : ITaxCategoryInfo
    {
        #region Constructor

        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="name">Наименование налоговой категории</param>
        /// <param name="sumWithoutVat">Сумма без НДС</param>
        /// <param name="vatPercent">Процент НДС</param>
        /// <param name="vatSum">Сумма НДС</param>
        public TaxCategoryInfo(string? name, decimal sumWithoutVat, decimal vatPercent, decimal vatSum)
        {
            this.name = name;
            this.sumWithoutVat = sumWithoutVat;
            this.vatPercent = vatPercent;
            this.vatSum = vatSum;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Сумма без НДС
        /// </summary>
        public decimal SumWithoutVat { get { return sumWithoutVat; } }

        /// <summary>
        /// Наименование налоговой категории
        /// </summary>
        public string Name { get { return name; } }

        /// <summary>
        /// Процент НДС
        /// </summary>
        public decimal VatPercent { get { return vatPercent; } }

        /// <summary>
        /// Сумма НДС
        /// </summary>
        public decimal VatSum { get { return vatSum; } }

        #endregion

        #region Private

        /// <summary>
        /// Наименование налоговой категории
        /// </summary>
        private readonly string name;

        /// <summary>
        /// Сумма без НДС
        /// </summary>
        private readonly decimal sumWithoutVat;

        /// <summary>
        /// Процент НДС
        /// </summary>
        private readonly decimal vatPercent;

        /// <summary>
        /// Сумма НДС
        /// </summary>
        private readonly decimal vatSum;
        #endregion
    }
}
