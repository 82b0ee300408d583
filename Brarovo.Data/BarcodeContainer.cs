/*
 * Pairs a barcode string with its kind and the Container it belongs to; of the three, only the
 * barcode is guarded against null.
 */
using System;

namespace Brarovo.Data
{
    [Brarovo.Framework.Data.DataClassAttribute("BarcodeContainer")]
    public class BarcodeContainer
    {
        /// <summary>
        /// Starts as an empty string, so an instance made by the protected constructor does not
        /// hold null here.
        /// </summary>
        [Brarovo.Framework.Data.NotNullFieldAttribute]
        [Brarovo.Framework.Data.HasDefaultValueAttribute]
        private string barcode = "";

        private BarcodeKind kind;

        private Container container;

        protected BarcodeContainer()
        {
        }

        /// <summary>
        /// The constructors store barcode as given; only the Barcode setter rejects null, so a null
        /// passed here is kept.
        /// </summary>
        public BarcodeContainer(string barcode, BarcodeKind kind)
        {
            this.barcode = barcode;
            this.kind = kind;
        }

        /// <summary>
        /// Leaves kind at its default value and container null.
        /// </summary>
        public BarcodeContainer(string barcode)
        {
            this.barcode = barcode;
        }

        public string Barcode
        {
            get
            {
                return barcode;
            }
            set
            {
            	if (value == null) throw new System.ArgumentNullException("value", "Unable to assign null to property marked as NotNull");
                barcode = value;
            }
        }

        public BarcodeKind Kind
        {
            get
            {
                return kind;
            }
            set
            {
                kind = value;
            }
        }

        public Container Container
        {
            get
            {
                return container;
            }
            set
            {
                container = value;
            }
        }
    }
}
