/*
 * Holds a read-only snapshot of a group choice: the product group, its minimum, maximum and
 * free-of-charge amounts and rank, and the fixed child bindings chosen under it. One constructor
 * takes the group data from an IGroupChoiceBinding and the other from an existing
 * IFixedGroupChoiceBinding. In both, the child bindings are passed in separately and copied into a
 * new read-only list. Equality compares the child list without regard to order, while hashing
 * leaves it out.
 */
using Brarovo.CashServer.Services.Data;
using Brarovo.Framework.Data;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Brarovo.CashServer.Data.Orders
{
    [CashServerDataClass]
    public sealed class FixedGroupChoiceBinding : IFixedGroupChoiceBinding
	{
		#region Properties

		public IProductGroup ProductGroup
		{
			get { return productGroup; }
		}

	    public ReadOnlyCollection<IFixedChildChoiceBinding> ChildBindings
	    {
		    get { return childBindings; }
	    }

	    public int MinimumAmount
		{
			get { return minimumAmount; }
		}

		public int MaximumAmount
		{
			get { return maximumAmount; }
		}

		public int FreeOfChargeAmount
		{
			get { return freeOfChargeAmount; }
		}

		public int Rank
		{
			get { return rank; }
		}

		#endregion

		#region Data

		[DefaultType(typeof(ProductGroup))]
		private readonly IProductGroup productGroup;
		[DefaultCollectionItemType(typeof(FixedChildChoiceBinding))]
		private readonly ReadOnlyCollection<IFixedChildChoiceBinding> childBindings;
		[DontSerializeIfDefaultValue]
		private readonly int minimumAmount;
		private readonly int maximumAmount;
		[DontSerializeIfDefaultValue]
		private readonly int freeOfChargeAmount;
		private readonly int rank;

		#endregion

		#region Constructors

		/// <summary>
		/// Leaves productGroup and childBindings null and the amounts at zero.
		/// </summary>
		public FixedGroupChoiceBinding()
		{
		}

        /// <summary>
        /// Only choiceBinding is null-checked here. The child sequence is enumerated once into a
        /// new list wrapped by AsReadOnly, so the caller's collection can change afterwards without
        /// affecting this instance.
        /// </summary>
        public FixedGroupChoiceBinding(IGroupChoiceBinding choiceBinding, IEnumerable<IFixedChildChoiceBinding> fixedChildChoiceBindings)
		{
			if( choiceBinding == null )
				throw new ArgumentNullException( "choiceBinding" );

			productGroup = choiceBinding.ProductGroup;
			minimumAmount = choiceBinding.MinimumAmount;
			maximumAmount = choiceBinding.MaximumAmount;
			freeOfChargeAmount = choiceBinding.FreeOfChargeAmount;
			rank = choiceBinding.Rank;
			childBindings = fixedChildChoiceBindings.ToList().AsReadOnly();
		}

        /// <summary>
        /// Copies group, amounts and rank from source but takes the children from the separate
        /// argument, so source.ChildBindings is not reused; both arguments must be non-null.
        /// </summary>
        public FixedGroupChoiceBinding(IFixedGroupChoiceBinding source, IEnumerable<IFixedChildChoiceBinding> fixedChildChoiceBindings)
		{
			if( source == null )
				throw new ArgumentNullException( "source" );
			if( fixedChildChoiceBindings == null )
				throw new ArgumentNullException( "fixedChildChoiceBindings" );

			productGroup = source.ProductGroup;
			minimumAmount = source.MinimumAmount;
			maximumAmount = source.MaximumAmount;
			freeOfChargeAmount = source.FreeOfChargeAmount;
			rank = source.Rank;
			childBindings = fixedChildChoiceBindings.ToList().AsReadOnly();
		}

		#endregion

		#region Equality members

		private bool Equals(FixedGroupChoiceBinding other)
		{
			if(other == null)
				return false;

			if( ReferenceEquals( this, other ) )
				return true;

			return Equals(productGroup, other.productGroup) && ChildBindingsEquals(other) && minimumAmount == other.minimumAmount && maximumAmount == other.maximumAmount && freeOfChargeAmount == other.freeOfChargeAmount && rank == other.rank;
		}

	    /// <summary>
	    /// Two null lists count as equal, and one null list as unequal. Otherwise the lists match
	    /// when their counts agree and every item here is found in the other by its Equals,
	    /// ignoring order. For example, [a, b] equals [b, a], and with duplicates [a, a, b] also
	    /// equals [a, b, b].
	    /// </summary>
	    private bool ChildBindingsEquals(FixedGroupChoiceBinding other)
	    {
		    if (childBindings == null)
			    return other.childBindings == null;

		    if (other.childBindings == null)
			    return false;

		    return childBindings.Count == other.childBindings.Count && childBindings.All(l => other.childBindings.Contains(l));
	    }

	    public override bool Equals(object obj)
		{
			if( obj == null )
				return false;

			if( ReferenceEquals( this, obj ) )
				return true;

			return obj is FixedGroupChoiceBinding && Equals( (FixedGroupChoiceBinding)obj );
		}

		/// <summary>
		/// Child bindings are left out, so instances that differ only in their children share a
		/// hash code; equal instances still hash alike.
		/// </summary>
		public override int GetHashCode() 
		{
			unchecked
			{
				var hashCode = productGroup != null ? productGroup.GetHashCode() : 0;
				hashCode = ( hashCode * 397 ) ^ minimumAmount;
				hashCode = ( hashCode * 397 ) ^ maximumAmount;
				hashCode = ( hashCode * 397 ) ^ freeOfChargeAmount;
				hashCode = ( hashCode * 397 ) ^ rank;
				return hashCode;
			}
		}

		#endregion
	}
}
