/*
 * Describes a tax category: a localizable name, a VAT percent, a calculated flag, and a pending
 * change made of a next start time, next name and next VAT percent. The current values and the
 * next values are separate fields. The class only stores them and applies neither set over the
 * other. Three nullable franchise ids are kept the same way as on the alcohol catalogue classes.
 */
using System;
using Brarovo.Framework.Attributes;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    [DataClass("TaxCategory"), RootEntity]
    public class TaxCategory : LocalizableNamePersistedEntity
    {
        #region Constructors

        protected TaxCategory()
        {
        }

        public TaxCategory(Guid id, LocalizableValue name) : base(id, name)
        {
        }

        #endregion

        #region Properties

        /// <summary>
        /// A plain decimal that starts at 0, so a category always has a current percent; only the
        /// next percent can be null.
        /// </summary>
        [HasDefaultValue]
        private Decimal vatPercent;

        public Decimal VatPercent
        {
            get { return vatPercent; }
            set { vatPercent = value; }
        }


        [HasDefaultValue]
        private Boolean isCalculated;

        public Boolean IsCalculated
        {
            get { return isCalculated; }
            set { isCalculated = value; }
        }


        /// <summary>
        /// Nullable like NextName and NextVatPercent. The three are set separately, so one can be
        /// null while the others hold values.
        /// </summary>
        private DateTime? nextDateTimeFrom;

        public DateTime? NextDateTimeFrom
        {
            get { return nextDateTimeFrom; }
            set { nextDateTimeFrom = value; }
        }


        private LocalizableValue nextName;

        public LocalizableValue NextName
        {
            get { return nextName; }
            set { nextName = value; }
        }


        private Decimal? nextVatPercent;

        public Decimal? NextVatPercent
        {
            get { return nextVatPercent; }
            set { nextVatPercent = value; }
        }


        private Guid? franchiseUniqueId;

        public Guid? FranchiseUniqueId
        {
            get { return franchiseUniqueId; }
            set { franchiseUniqueId = value; }
        }

        /// <summary>
        /// Obsolete, so any use compiles with a warning.
        /// </summary>
        [Obsolete("Deprecated in Java code")]
        private Guid? franchiseOriginalId;

        [Obsolete("Deprecated in Java code")]
        public Guid? FranchiseOriginalId
        {
            get { return franchiseOriginalId; }
            set { franchiseOriginalId = value; }
        }

        private Guid? franchiseMasterId;

        public Guid? FranchiseMasterId
        {
            get { return franchiseMasterId; }
            set { franchiseMasterId = value; }
        }

        #endregion
    }
}
