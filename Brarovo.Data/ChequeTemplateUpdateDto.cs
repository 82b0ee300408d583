/*
 * Carries a cheque template wrapped in ByValue together with a boolean IsMain flag, as a data
 * class whose template field is marked as not null.
 */
using System;

using Brarovo.Framework.Data;

namespace Brarovo.Data {

    [DataClass("ChequeTemplateUpdateDto")]
    public partial class ChequeTemplateUpdateDto {

        private bool isMain;

        [NotNullField]
        private ByValue<ChequeTemplate> chequeTemplateByValue;

        protected ChequeTemplateUpdateDto() { }

        public ChequeTemplateUpdateDto(bool isMain, ByValue<ChequeTemplate> chequeTemplateByValue) {

            this.isMain = isMain;
            this.chequeTemplateByValue = chequeTemplateByValue;
        }

        /// <summary>
        /// Leaves isMain at false, so this overload gives the same result as passing false to the
        /// two-argument constructor.
        /// </summary>
        public ChequeTemplateUpdateDto(ByValue<ChequeTemplate> chequeTemplateByValue) {

            this.chequeTemplateByValue = chequeTemplateByValue;
        }

        public bool IsMain {
            get { return isMain; }
            set { isMain = value; }
        }

        /// <summary>Subscription to changes isn't supported for this property.</summary>
        public ByValue<ChequeTemplate> ChequeTemplateByValue {
            get { return chequeTemplateByValue; }
            set {
                // Rejects null before the field changes, so a failed assignment keeps the previous
                // template.
                if(value == null) throw new ArgumentNullException("value", "Unable to assign null to property marked as NotNull");
                chequeTemplateByValue = value;
            }
        }
    }
}
