/*
 * Describes a flyer discount type as a DiscountType with three extra settings: whether to print a
 * pre-cheque, which RemovalType applies, and a code that tells flyers apart visually.
 */
using System;
using Brarovo.Framework.Common;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    /// <summary>
    /// Скидка по флайеру
    /// </summary>
    [DataClass("FlyerDiscountType")]
    public class FlyerDiscountType : DiscountType
    {
        protected FlyerDiscountType()
        {
        }

        /// <summary>
        /// Sets every base setting through the full DiscountType constructor and then the three
        /// flyer settings; the shorter constructor leaves printPrecheque false and removalType and
        /// visualCode null.
        /// </summary>
        public FlyerDiscountType(Guid id, LocalizableValue name, LocalizableValue shortName, bool isConformationRequired,
                                 DiscountRights rights, bool applyOnlyInPeriod, DiscountPeriod discountPeriod, bool activated,
                                 bool printPrecheque, RemovalType removalType, string visualCode)
            : base(
                id, name,
                shortName, isConformationRequired, rights, applyOnlyInPeriod,
                discountPeriod, activated)
        {
            this.printPrecheque = printPrecheque;
            this.removalType = removalType;
            this.visualCode = visualCode;
        }

        /// <summary>
        /// Goes through the base constructor that sets only id, name and short name, so
        /// confirmation, rights, period and activation keep their field defaults of false or null.
        /// </summary>
        public FlyerDiscountType(Guid id, LocalizableValue name, LocalizableValue shortName) : base(id, name, shortName)
        {
        }

        /// <summary>
        /// Печатать пречек.
        /// </summary>
        public bool PrintPrecheque
        {
            get { return printPrecheque; }
            set { printPrecheque = value; }
        }

        /// <summary>
        /// Тип списания.
        /// </summary>
        public RemovalType RemovalType
        {
            get { return removalType; }
            set { removalType = value; }
        }


        /// <summary>
        /// Код для визуального отличия этого флайера от других.
        /// </summary>
        public string VisualCode
        {
            get { return visualCode; }
            set { visualCode = value; }
        }

        private bool printPrecheque;
        private RemovalType removalType;
        private string visualCode;
    }
}
