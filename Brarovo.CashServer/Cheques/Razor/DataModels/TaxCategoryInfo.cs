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
            pgr = name;
            pgs = sumWithoutVat;
            pgt = vatPercent;
            pgu = vatSum;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Сумма без НДС
        /// </summary>
        public decimal SumWithoutVat { get { return pgs; } }

        /// <summary>
        /// Наименование налоговой категории
        /// </summary>
        public string Name { get { return pgr; } }

        /// <summary>
        /// Процент НДС
        /// </summary>
        public decimal VatPercent { get { return pgt; } }

        /// <summary>
        /// Сумма НДС
        /// </summary>
        public decimal VatSum { get { return pgu; } }

        #endregion

        #region Private

        /// <summary>
        /// Наименование налоговой категории
        /// </summary>
        private readonly string pgr;

        /// <summary>
        /// Сумма без НДС
        /// </summary>
        private readonly decimal pgs;

        /// <summary>
        /// Процент НДС
        /// </summary>
        private readonly decimal pgt;

        /// <summary>
        /// Сумма НДС
        /// </summary>
        private readonly decimal pgu;
        #endregion
    }
}
