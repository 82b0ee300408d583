/*
 * One line of a PreparedRegisterDocument, holding a required back-reference to that document plus
 * a product, a current and an original nullable amount, their unit and a session string. Creating
 * an item does not add it to the document's Items list, so both steps are the caller's job.
 */
using System;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    [DataClass("PreparedRegisterItem")]
    public class PreparedRegisterItem : Entity
    {
        /// <summary>
        /// Required link; the Document setter throws ArgumentNullException on null and keeps the
        /// old value.
        /// </summary>
        [NotNullField]
        private PreparedRegisterDocument document;

        private Product product;

        private decimal? amount;
        /// <summary>
        /// Kept apart from amount and taken as a separate constructor argument, so neither value is
        /// derived from the other and the two can differ after Amount is edited.
        /// </summary>
        private decimal? amountOriginal;
        private MeasureUnit amountUnit;

        /// <summary>
        /// Neither constructor sets it, so it stays null until assigned through Session.
        /// </summary>
        private string session;

        protected PreparedRegisterItem()
        {
        }

        public PreparedRegisterItem(
            Guid id,
            PreparedRegisterDocument document,
            Product product,
            decimal? amount,
            decimal? amountOriginal,
            MeasureUnit amountUnit
        ) : base(id)
        {
            this.document = document;
            this.product = product;
            this.amount = amount;
            this.amountOriginal = amountOriginal;
            this.amountUnit = amountUnit;
        }

        /// <summary>
        /// Short form that leaves the product, both amounts and the unit null.
        /// </summary>
        public PreparedRegisterItem(
            Guid id,
            PreparedRegisterDocument document
        ) : base(id)
        {
            this.document = document;
        }

        public PreparedRegisterDocument Document
        {
            get { return document; }
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException("value", "Unable to assign null to property marked as NotNull");
                }
                document = value;
            }
        }

        public Product Product
        {
            get { return product; }
            set { product = value; }
        }

        public decimal? Amount
        {
            get { return amount; }
            set { amount = value; }
        }

        public decimal? AmountOriginal
        {
            get { return amountOriginal; }
            set { amountOriginal = value; }
        }

        public MeasureUnit AmountUnit
        {
            get { return amountUnit; }
            set { amountUnit = value; }
        }

        public string Session
        {
            get { return session; }
            set { session = value; }
        }
    }
}
