using System;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    /// <summary>
    /// Соотношение категории НДС braratroService и ставки фискального регистратора
    /// </summary>
    [DataClass("TaxCategoryToTaxItemMapping")]
    public class TaxCategoryToTaxItemMapping
    {
        /// <summary>
        /// A null category id marks the mapping for a dish or combo without a tax category; the
        /// two-argument constructor produces it.
        /// </summary>
        private Guid? taxCategoryId;

        /// <summary>
        /// This percent is stored separately from the TaxItem's own TaxPercent, and the two are not
        /// kept in sync here.
        /// </summary>
        [HasDefaultValue]
        private decimal taxPercent;

        [NotNullField]
        private FiscalRegisterTaxItem taxItem;

        protected TaxCategoryToTaxItemMapping() { }

        /// <summary>
        /// Соотношение категории НДС braratroService и ставки фискального регистратора для данной категории
        /// </summary>
        /// <param name="taxCategoryId"> Id категории </param>
        /// <param name="taxPercent"> НДС </param>
        /// <param name="taxItem"> ставка ф.р </param>
        public TaxCategoryToTaxItemMapping(Guid? taxCategoryId, decimal taxPercent, FiscalRegisterTaxItem taxItem)
        {
            this.taxCategoryId = taxCategoryId;
            this.taxPercent = taxPercent;
            this.taxItem = taxItem;
        }

        /// <summary>
        /// Соотношение категории НДС braratroService и ставки фискального регистратора для блюда/комбо без категории НДС
        /// </summary>
        /// <param name="taxPercent"> НДС </param>
        /// <param name="taxItem"> ставка ф.р </param>
        public TaxCategoryToTaxItemMapping(decimal taxPercent, FiscalRegisterTaxItem taxItem)
        {
            // taxCategoryId stays null here, which sets this mapping apart from one for an actual
            // category.
            this.taxPercent = taxPercent;
            this.taxItem = taxItem;
        }

        public Guid? TaxCategoryId
        {
            get { return taxCategoryId; }
            set { taxCategoryId = value; }
        }

        public decimal TaxPercent
        {
            get { return taxPercent; }
            set { taxPercent = value; }
        }

        public FiscalRegisterTaxItem TaxItem
        {
            get { return taxItem; }
            // Null is rejected when assigning through the property.
            set
            {
                if (value == null)
                    throw new ArgumentNullException("value", "Unable to assign null to property marked as NotNull");
                taxItem = value;
            }
        }
    }
}
