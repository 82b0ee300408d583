/*
 * Holds a single default TaxCategory; with no constructor declared, C# supplies a public
 * parameterless one, and the value starts null.
 */
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    [DataClass("StoreAccountingSettings")]
    public class StoreAccountingSettings
    {
        private TaxCategory defaultTaxCategory;
        public TaxCategory DefaultTaxCategory
        {
            get
            {
                return defaultTaxCategory;
            }
            set
            {
                defaultTaxCategory = value;
            }
        }
    }
}
