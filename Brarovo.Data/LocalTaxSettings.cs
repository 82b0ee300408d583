/*
 * Holds up to five LocalTax references in fixed, numbered slots, each read and written on its own
 * with no checks.
 */
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    [DataClass("LocalTaxSettings")]
    public class LocalTaxSettings
    {
        /// <summary>
        /// All five slots start null because the class has only the implicit parameterless
        /// constructor, and each setter accepts null or a tax already held in another slot.
        /// </summary>
        private LocalTax localTax1;
        private LocalTax localTax2;
        private LocalTax localTax3;
        private LocalTax localTax4;
        private LocalTax localTax5;

        /// <summary>
        /// The five properties are independent of each other; LocalTax3 can be set while LocalTax1
        /// and LocalTax2 are still null.
        /// </summary>
        public LocalTax LocalTax1
        {
            get
            {
                return localTax1;
            }

            set
            {
                localTax1 = value;
            }
        }

        public LocalTax LocalTax2
        {
            get
            {
                return localTax2;
            }

            set
            {
                localTax2 = value;
            }
        }

        public LocalTax LocalTax3
        {
            get
            {
                return localTax3;
            }

            set
            {
                localTax3 = value;
            }
        }

        public LocalTax LocalTax4
        {
            get
            {
                return localTax4;
            }

            set
            {
                localTax4 = value;
            }
        }

        public LocalTax LocalTax5
        {
            get
            {
                return localTax5;
            }

            set
            {
                localTax5 = value;
            }
        }
    }
}
