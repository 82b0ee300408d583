using System;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    /// <summary>
    /// Соответствие НДС кассы и параметров НДС на Сервере braratroService. 
    /// </summary>
    [DataClass("FiscalRegisterTaxItem")]
    public class FiscalRegisterTaxItem
    {
        /// <summary>
        /// A new item is taxable, not calculated, and has a zero percent, and it keeps those values
        /// until they are assigned.
        /// </summary>
        [HasDefaultValue]
        private bool isTaxable = true;

        [NotNullField, HasDefaultValue]
        private string taxId = "";

        [HasDefaultValue]
        private bool isCalculated = false;

        /// <summary>
        /// Decimal keeps rounded calculated rates such as 15.25 exact. The value is not checked
        /// against IsCalculated or IsTaxable.
        /// </summary>
        [HasDefaultValue]
        private decimal taxPercent = 0;

        [NotNullField, HasDefaultValue]
        private string taxName = "";

        public FiscalRegisterTaxItem()
        {
        }

        /// <summary>
        /// Является ли ставка НДС облагаемой.
        /// Облагаемые ставки: По ставке 0%, По ставке 10%, По ставке 18%, По расчётной ставке 18/118, По расчетной ставке 10/110.
        /// Не облагаемые ставки: Без налога, 20%
        /// </summary>
        public bool IsTaxable
        {
            get { return isTaxable; }
            set { isTaxable = value; }
        }

        /// <summary>
        /// Идентификатор ставки НДС на ккм.
        /// </summary>
        public string TaxId
        {
            get { return taxId; }
            set
            {
                // Null is rejected for TaxId and TaxName, but an empty string, the default, is
                // accepted.
                if (value == null)
                    throw new ArgumentNullException("value", "Unable to assign null to property marked as NotNull");
                taxId = value;
            }
        }

        /// <summary>
        /// Является ли ставка НДС расчетной.
        /// Расчетные ставки: По расчётной ставке 18/118, По расчетной ставке 10/110.
        /// </summary>
        public bool IsCalculated
        {
            get { return isCalculated; }
            set { isCalculated = value; }
        }

        /// <summary>
        /// Размер ставки НДС.
        /// Значения
        /// 0%, 10%, 18%, 20%, 18/118 (округляется до 15.25), 10/100 (округляется до 9.09).
        /// 18/118  округляется до 15.25, 10/100 округляется до 9.09.
        /// </summary>
        public decimal TaxPercent
        {
            get { return taxPercent; }
            set { taxPercent = value; }
        }

        /// <summary>
        /// Наименование ставки НДС на ккм, сохраняется до дальнейшего ее обновления при синхронизации с Кассой.
        /// </summary>
        public string TaxName
        {
            get { return taxName; }
            set
            {
                if (value == null)
                    throw new ArgumentNullException("value", "Unable to assign null to property marked as NotNull");
                taxName = value;
            }
        }
    }
}
