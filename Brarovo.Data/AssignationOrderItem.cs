/*
 * Describes an order item by id, product name and amount, together with a collection of
 * AssignationOrderItemModifier entries. Product defaults to an empty string and its setter rejects
 * null. The modifiers collection starts as an empty list unless a constructor replaces it.
 */
using System;
using System.Collections.Generic;

using Brarovo.Framework.Data;

namespace Brarovo.Data
{
	[DataClass("AssignationOrderItem")]
	public class AssignationOrderItem
	{
		private Guid id;

		[NotNullField,HasDefaultValue]
		private string product = "";

		[HasDefaultValue]
		private decimal amount;

		[NotNullField,HasDefaultValue]
		private readonly ICollection<AssignationOrderItemModifier> modifiers = new List<AssignationOrderItemModifier>();


        protected AssignationOrderItem() {}

        /// <summary>
        /// Writes the product field directly, so a null passed here is stored without the setter's
        /// check.
        /// </summary>
        public AssignationOrderItem(Guid id, string product, decimal amount)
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

        public ICollection<AssignationOrderItemModifier> Modifiers
        {
            get { return modifiers; }
        }

        /// <summary>
        /// Chains to the three-argument constructor, then replaces the default list with the
        /// caller's collection itself, so later changes to that collection show through Modifiers.
        /// </summary>
        public AssignationOrderItem(Guid id, string product, decimal amount, ICollection<AssignationOrderItemModifier> modifiers)
            : this(id, product, amount)
        {
            this.modifiers = modifiers;
        }
    }
}
