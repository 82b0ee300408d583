/*
 * Stores one VAT invoice line as plain fields behind pass-through properties, with no calculation
 * between them. Subclasses derive from Entity, either new or with a given Guid id.
 */
using Brarovo.Framework.Data;

namespace Brarovo.Data {
    [DataClass("VatInvoiceItem")]
    public abstract class VatInvoiceItem : Entity {
        [HasDefaultValue]
        private int num;

        private string description;

        [HasDefaultValue]
        private decimal sum;

        /// <summary>
        /// Nullable, so a line can carry no rate, while Sum and SumWithVat are always non-null
        /// decimals.
        /// </summary>
        private decimal? vatPercent;

        [HasDefaultValue]
        private decimal sumWithVat;

        protected VatInvoiceItem() {
        }

        protected VatInvoiceItem(System.Guid id) : base(id) {
        }

        public int Num {
            get { return num; }
            set { num = value; }
        }

        public string Description {
            get { return description; }
            set { description = value; }
        }

        public decimal Sum {
            get { return sum; }
            set { sum = value; }
        }

        public decimal? VatPercent {
            get { return vatPercent; }
            set { vatPercent = value; }
        }

        /// <summary>
        /// Set independently: changing Sum or VatPercent never recomputes this value.
        /// </summary>
        public decimal SumWithVat {
            get { return sumWithVat; }
            set { sumWithVat = value; }
        }
    }
}
