/*
 * Describes one modifier of an order item by id, product name and amount, with Product starting as
 * an empty string and the amount as zero.
 */
using System;

using Brarovo.Framework.Data;

namespace Brarovo.Data
{
	[DataClass("AssignationOrderItemModifier")]
	public class AssignationOrderItemModifier
	{
		private Guid id;

		[NotNullField,HasDefaultValue]
		private string product = "";

		[HasDefaultValue]
		private decimal amount;


		protected AssignationOrderItemModifier() {}

        /// <summary>
        /// Assigns the product field without the null check that the Product setter applies.
        /// </summary>
        public AssignationOrderItemModifier(Guid id, string product, decimal amount)
        {
            this.id = id;
            this.product = product;
            this.amount = amount;
        }

        public Guid Id
        {
            get { return id; }
            set { id = value; }
        }

        /// <summary>
        /// Throws ArgumentNullException on null, so the field keeps its previous value.
        /// </summary>
        public string Product
        {
            get { return product; }
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException("value", "Unable to assign null to property marked as NotNull");
                }
                product = value;
            }
        }

        public decimal Amount
        {
            get { return amount; }
            set { amount = value; }
        }
	}
}
