/*
 * Extends ProductImage with supplier, period and document details. The base receives the image
 * type, start and end dates and the saved image, and this class stores the remaining eight
 * arguments. Every setter assigns without checks.
 */
using System;

namespace Brarovo.Data
{
    [Brarovo.Framework.Data.DataClassAttribute("CertificateOfQuality")]
    public class CertificateOfQuality : ProductImage
    {
        private User supplier;

        /// <summary>
        /// Stored separately from periodType, and nothing here ties the two together or checks that
        /// the number is positive, so a caller changing one has to keep the other consistent.
        /// </summary>
        private int period;

        private PeriodType periodType;

        /// <summary>
        /// No check relates mitT to maxT; any pair of ints, including negatives, is accepted.
        /// </summary>
        private int mitT;

        private int maxT;

        private string document;

        private string issuer;

        private string number;

        /// <summary>
        /// Protected, so only subclasses and framework code can create an empty instance. All
        /// fields then hold defaults: zero for the ints and null for the references.
        /// </summary>
        protected CertificateOfQuality()
        {
        }

        public CertificateOfQuality(ProductImageType type, System.Nullable<System.DateTime> dateStart, System.Nullable<System.DateTime> dateEnd, SavedImageInfo image, User supplier, int period, PeriodType periodType, int mitT, int maxT, string document, string issuer, string number)
            : base(type, dateStart, dateEnd, image)
        {
            this.supplier = supplier;
            this.period = period;
            this.periodType = periodType;
            this.mitT = mitT;
            this.maxT = maxT;
            this.document = document;
            this.issuer = issuer;
            this.number = number;
        }

        public User Supplier
        {
            get
            {
                return supplier;
            }
            set
            {
                supplier = value;
            }
        }

        public int Period
        {
            get
            {
                return period;
            }
            set
            {
                period = value;
            }
        }

        public PeriodType PeriodType
        {
            get
            {
                return periodType;
            }
            set
            {
                periodType = value;
            }
        }

        public int MitT
        {
            get
            {
                return mitT;
            }
            set
            {
                mitT = value;
            }
        }

        public int MaxT
        {
            get
            {
                return maxT;
            }
            set
            {
                maxT = value;
            }
        }

        public string Document
        {
            get
            {
                return document;
            }
            set
            {
                document = value;
            }
        }

        public string Issuer
        {
            get
            {
                return issuer;
            }
            set
            {
                issuer = value;
            }
        }

        public string Number
        {
            get
            {
                return number;
            }
            set
            {
                number = value;
            }
        }
    }
}
