/*
 * A group of free products tied to a source action, with a description for the user. Equality
 * compares the action id, the description and the product set.
 */
using System.Collections.Generic;
using System;
using Brarovo.Framework.Common;

namespace Brarovo.CashServer.Services.Data.BraratroCard51.Contracts
{
    public sealed class FreeProductsGroup
    {
        public FreeProductsGroup(Guid sourceActionId, string descriptionForUser, IEnumerable<FreeProduct> products)
        {
            if (products == null) 
                throw new ArgumentNullException("products");

            SourceActionId = sourceActionId;
            DescriptionForUser = descriptionForUser;
            // Copies the products into a new list, so the group doesn't change when the caller's
            // sequence does.
            Products = new List<FreeProduct>(products);
        }

        public Guid SourceActionId { get; }
        public string DescriptionForUser { get; }
        public IReadOnlyCollection<FreeProduct> Products { get; }

		public override bool Equals(object obj)
		{
			if (obj == null)
				return false;

			return obj is FreeProductsGroup && this.Equals((FreeProductsGroup)obj);
		}

		public override int GetHashCode()
		{
			// Uses only SourceActionId, which stays consistent with Equals because equal groups
			// always share that id.
			return SourceActionId.GetHashCode();
		}

		private bool Equals(FreeProductsGroup other)
		{
			if (other == null)
				return false;

			if (SourceActionId != other.SourceActionId)
				return false;

			if (DescriptionForUser != other.DescriptionForUser)
				return false;

			// Products are compared with the SetEqual extension; FreeProduct itself defines no
			// Equals override.
			if (!Products.SetEqual(other.Products))
				return false;

			return true;
		}
	}
}
