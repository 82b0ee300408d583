/*
 * Mutable record for one goods line, made of a line number, a product, a measure unit and two
 * nullable decimal quantities, all set through the constructor or the property setters.
 */
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    [DataClass("GoodRecord")]
    public class GoodRecord
    {
        private int number;
        private Product product;
        private MeasureUnit unit;
        /// <summary>
        /// Both quantities are nullable, so null means no value was given, and callers must tell
        /// that case apart from 0.
        /// </summary>
        private decimal? amount;
        private decimal? remainder;

        protected GoodRecord()
        {
        }

        public GoodRecord(int number, Product product, MeasureUnit unit, decimal? amount, decimal? remainder)
        {
            this.number = number;
            this.product = product;
            this.unit = unit;
            this.amount = amount;
            this.remainder = remainder;
        }

        public int Number
        {
            get { return number; }
            set { number = value; }
        }

        public Product Product
        {
            get { return product; }
            set { product = value; }
        }

        public MeasureUnit Unit
        {
            get { return unit; }
            set { unit = value; }
        }

        public decimal? Amount
        {
            get { return amount; }
            set { amount = value; }
        }

        public decimal? Remainder
        {
            get { return remainder; }
            set { remainder = value; }
        }
    }
}
