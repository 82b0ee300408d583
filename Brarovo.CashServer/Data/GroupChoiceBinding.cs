/*
 * Describes how a product group is offered as a modifier choice: minimum, maximum and
 * free-of-charge amounts, a rank, a splittable flag and child bindings. The parameterless
 * constructor leaves every field at its default. The internal constructor requires a group but
 * accepts a null child list. The child getter hides a null list behind an empty array, while
 * ProductGroup throws when no group is set. Equality covers the group, the children and the four
 * numbers; isSplittable takes no part in it or in the hash.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Brarovo.CashServer.Data.Metadata;
using Brarovo.CashServer.Services.Data;
using Brarovo.Framework.Data;

namespace Brarovo.CashServer.Data
{
	[CashServerDataClass]
	public sealed class GroupChoiceBinding: IGroupChoiceBinding
	{
		/// <summary>
		/// Необходимо для сериализации
		/// </summary>
		public GroupChoiceBinding()
		{ }

		internal GroupChoiceBinding(IProductGroup productGroup, int minAmount, int maxAmount, 
		                          int freeOfChargeAmount, int rank, List<IChildChoiceBinding> children, bool isSplittable)
		{
			if(productGroup == null)
				throw new ArgumentNullException("productGroup");
			
			this.productGroup = productGroup;
			this.minAmount = minAmount;
			this.maxAmount = maxAmount;
			this.freeOfChargeAmount = freeOfChargeAmount;
			this.rank = rank;
			this.isSplittable = isSplittable;
			childBindings = children;
		}

		public int MinimumAmount { get { return minAmount; } }
		public int MaximumAmount { get { return maxAmount; } }
		public int FreeOfChargeAmount { get { return freeOfChargeAmount; } }
		public int Rank { get { return rank; } }
		public bool IsSplittable { get { return isSplittable; } }

		public IProductGroup ProductGroup
		{
			get
			{
				if(productGroup == null)
					throw new InvalidOperationException("ProductGroup is null");
					
				return productGroup;
			}
		}

		public IReadOnlyCollection<IChildChoiceBinding> ChildBindingsWithAmountRestrictions
		{
			get
			{
				// Callers always get a collection, even when the binding was built without
				// children.
				if(childBindings == null)
					return Array.Empty<IChildChoiceBinding>();
				return childBindings;
			}
		}

		[DefaultType(typeof(ProductGroup))]
		private readonly IProductGroup productGroup;

		[DefaultCollectionItemType(typeof(ChildChoiceBinding))]
		private readonly List<IChildChoiceBinding> childBindings;

		private readonly int minAmount;
		private readonly int maxAmount;
		private readonly int freeOfChargeAmount;
		private readonly int rank;
		private readonly bool isSplittable;

		/// <summary>
		/// Assumes other is not null; the Equals override checks this before calling.
		/// </summary>
		private bool Equals(GroupChoiceBinding other)
		{
			// Equals(productGroup, ...) is the static object.Equals, so two null groups compare
			// equal.
			return Equals(productGroup, other.productGroup) && 
				ChildBindingsEquals(other) &&
				minAmount == other.minAmount && 
				maxAmount == other.maxAmount &&
				freeOfChargeAmount == other.freeOfChargeAmount && 
				rank == other.rank;
		}
		
		private bool ChildBindingsEquals(GroupChoiceBinding other)
		{
			if(childBindings == null)
				return other.childBindings == null;
			
			if(other.childBindings == null)
				return false;
			// Order is ignored: the counts must match and each child of this list must be found in
			// the other using the children's own Equals, so [a, b] matches [b, a].
			return childBindings.Count == other.childBindings.Count && childBindings.All(l => other.childBindings.Contains(l));
		}

		public override bool Equals(object obj)
		{
			if (obj == null)
				return false;
			if(ReferenceEquals(this, obj))
				return true;
			return obj is GroupChoiceBinding && Equals((GroupChoiceBinding) obj);
		}

		public override int GetHashCode()
		{
			unchecked
			{
				var hashCode = productGroup != null ? productGroup.GetHashCode() : 0;
				// Hashes only the child count, since Equals compares the children by count and membership.
				hashCode = (hashCode*397) ^ (childBindings != null ? childBindings.Count : 0);
				hashCode = (hashCode*397) ^ minAmount;
				hashCode = (hashCode*397) ^ maxAmount;
				hashCode = (hashCode*397) ^ freeOfChargeAmount;
				hashCode = (hashCode*397) ^ rank;
				return hashCode;
			}
		}
	}
}
