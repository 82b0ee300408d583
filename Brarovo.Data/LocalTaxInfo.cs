/*
 * Carries the figures for one local tax: the tax itself, its percent and sum, and a nullable VAT
 * percent and VAT sum.
 */
using Brarovo.Framework.Data;
using System;

namespace Brarovo.Data
{
    [DataClass("LocalTaxInfo")]
    public class LocalTaxInfo
    {
        [NotNullField]
        private LocalTax localTax;
        [HasDefaultValue]
        private decimal percent;
        [HasDefaultValue]
        private decimal sum;

        [HasDefaultValue]
        private decimal? vatPercent = 0;
        [HasDefaultValue]
        private decimal? vatSum = 0;

        protected LocalTaxInfo()
        {
        }

        /// <summary>
        /// Sets only the tax; percent and sum start at 0, and both VAT fields start at 0 as well.
        /// </summary>
        public LocalTaxInfo(LocalTax localTax)
        {
            this.localTax = localTax;
        }

        public LocalTax LocalTax
        {
            get { return localTax; }
            // Rejects null to match the NotNullField mark on localTax; the constructor does not
            // run this check.
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException("value", "Unable to assign null to property marked as NotNull");
                }
                localTax = value;
            }
        }
        public decimal Percent
        {
            get { return percent; }
            set { percent = value; }
        }
        public decimal Sum
        {
            get { return sum; }
            set { sum = value; }
        }

        public decimal? VatPercent
        {
            get { return vatPercent; }
            set { vatPercent = value; }
        }

        public decimal? VatSum
        {
            get { return vatSum; }
            set { vatSum = value; }
        }
    }
}
