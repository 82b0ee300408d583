/*
 * Holds a fixed snapshot of a product's child-choice settings: the product, its minimum, maximum,
 * free-of-charge and default amounts, and where and how it is cooked. One constructor builds it
 * from an IChildChoiceBinding, with rank and cooking data supplied separately. The other copies an
 * existing IFixedChildChoiceBinding and lets the caller replace only the cooking fields. All state
 * sits in readonly fields that are set once in a constructor, and equality and hashing each use a
 * chosen subset of those fields.
 */
using Brarovo.CashServer.Services.Data;
using Brarovo.Framework.Data;
using System;
using System.Collections.Generic;

namespace Brarovo.CashServer.Data.Orders
{
    [CashServerDataClass]
    public sealed class FixedChildChoiceBinding : IFixedChildChoiceBinding
    {
        #region Properties

		public IProduct Product
		{
			get { return product; }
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

        public int DefaultAmount
        {
            get { return defaultAmount; }
        }

        public bool HideIfDefaultAmount
        {
            get { return hideIfDefaultAmount; }
        }

		public int Rank
		{
			get { return rank; }
		}

		public bool AmountIndependentOfParentAmount
		{
			get { return amountIndependentOfParentAmount; }
		}

		public IRestaurantSection CookingPlace
		{
			get { return cookingPlace; }
		}

		public IReadOnlyList<IRestaurantSection> AdditionalCookingPlaces
		{
			get { return additionalCookingPlaces; }
		}

		public ICookingPlaceType CookingPlaceType
		{
			get { return cookingPlaceType; }
		}

		public bool CookWithMainDish
		{
			get { return cookWithMainDish; }
		}

		#endregion

		#region Data

		[DefaultType(typeof(Product))]
		private readonly IProduct product;
		[DontSerializeIfDefaultValue]
		private readonly int minimumAmount;
		private readonly int maximumAmount;
		[DontSerializeIfDefaultValue]
		private readonly int freeOfChargeAmount;
		[DontSerializeIfDefaultValue]
		private readonly int defaultAmount;
		[DontSerializeIfDefaultValue]
		private readonly bool hideIfDefaultAmount;
		private readonly int rank;
		[DontSerializeIfDefaultValue]
		private readonly bool amountIndependentOfParentAmount;
		[DefaultType(typeof(RestaurantSection))]
		private readonly IRestaurantSection cookingPlace;
		[DefaultCollectionItemType(typeof(RestaurantSection))]
		private readonly IReadOnlyList<IRestaurantSection> additionalCookingPlaces;
		[DefaultType(typeof(CookingPlaceType))]
		private readonly ICookingPlaceType cookingPlaceType;
		private readonly bool cookWithMainDish;

		#endregion

		#region Constructors

		/// <summary>
		/// Leaves every field at its type default (null references, zero amounts, false flags) and
		/// runs no checks.
		/// </summary>
		public FixedChildChoiceBinding()
		{
		}

        /// <summary>
        /// Rejects a null choiceBinding, cookingPlace or cookingPlaceType with
        /// ArgumentNullException before copying anything. additionalCookingPlaces is not checked
        /// and is stored as the same reference that was passed, null included.
        /// </summary>
        public FixedChildChoiceBinding(IChildChoiceBinding choiceBinding, int rank, IRestaurantSection cookingPlace, IReadOnlyList<IRestaurantSection> additionalCookingPlaces, ICookingPlaceType cookingPlaceType, bool cookWithMainDish)
		{
			if( choiceBinding == null )
				throw new ArgumentNullException( "choiceBinding" );
            if (cookingPlace == null)
                throw new ArgumentNullException("cookingPlace");
            if (cookingPlaceType == null)
                throw new ArgumentNullException("cookingPlaceType");

			product = choiceBinding.Product;
			minimumAmount = choiceBinding.MinimumAmount;
			maximumAmount = choiceBinding.MaximumAmount;
			freeOfChargeAmount = choiceBinding.FreeOfChargeAmount;
            defaultAmount = choiceBinding.DefaultAmount;
            hideIfDefaultAmount = choiceBinding.HideIfDefaultAmount;
			// Rank comes from this parameter, not from choiceBinding.
			this.rank = rank;
			// Read from the product copied above, so choiceBinding.Product must not be null or
			// this line throws NullReferenceException.
			amountIndependentOfParentAmount = product.AmountIndependentOfParentAmount;
			this.cookingPlace = cookingPlace;
			this.additionalCookingPlaces = additionalCookingPlaces;
			this.cookingPlaceType = cookingPlaceType;
			this.cookWithMainDish = cookWithMainDish;
		}

		/// <summary>
		/// Copies every amount, rank and flag from source, and each cooking argument left null
		/// keeps the value from source. For example, passing only cookWithMainDish: false gives a
		/// copy equal to source except for that flag, because the nullable bool lets false override
		/// a source true.
		/// </summary>
		public FixedChildChoiceBinding(IFixedChildChoiceBinding source,
			IRestaurantSection cookingPlace = null,
			IReadOnlyList<IRestaurantSection> additionalCookingPlaces = null,
			ICookingPlaceType cookingPlaceType = null,
			bool? cookWithMainDish = null)
		{
			if( source == null )
				throw new ArgumentNullException( "source" );

			product = source.Product;
			minimumAmount = source.MinimumAmount;
			maximumAmount = source.MaximumAmount;
			freeOfChargeAmount = source.FreeOfChargeAmount;
			defaultAmount = source.DefaultAmount;
			hideIfDefaultAmount = source.HideIfDefaultAmount;
			rank = source.Rank;
			amountIndependentOfParentAmount = source.AmountIndependentOfParentAmount;
			this.cookingPlace = cookingPlace ?? source.CookingPlace;
			this.additionalCookingPlaces = additionalCookingPlaces ?? source.AdditionalCookingPlaces;
			this.cookingPlaceType = cookingPlaceType ?? source.CookingPlaceType;
			this.cookWithMainDish = cookWithMainDish ?? source.CookWithMainDish;
		}

		#endregion

		#region Equality members

		/// <summary>
		/// Compares product with object.Equals, the cooking place type with its own Equals, and the
		/// remaining amounts and flags by value. CookingPlace and AdditionalCookingPlaces are not
		/// compared, so two bindings that differ only there are equal.
		/// </summary>
		private bool Equals(FixedChildChoiceBinding other)
		{
			if(other == null)
				return false;

			if( ReferenceEquals( this, other ) )
				return true;

			return
				Equals( product, other.product ) &&
				minimumAmount == other.minimumAmount &&
				maximumAmount == other.maximumAmount &&
				freeOfChargeAmount == other.freeOfChargeAmount &&
                defaultAmount == other.defaultAmount &&
                hideIfDefaultAmount == other.hideIfDefaultAmount &&
				rank == other.rank &&
				amountIndependentOfParentAmount == other.amountIndependentOfParentAmount &&
				cookingPlaceType.Equals(other.cookingPlaceType) &&
				cookWithMainDish == other.cookWithMainDish;
		}

		public override bool Equals(object obj)
		{
			if( obj == null )
				return false;

			if( ReferenceEquals( this, obj ) )
				return true;

			// Only an exact FixedChildChoiceBinding reaches the field comparison, so other
			// implementations of IFixedChildChoiceBinding are never equal to this one.
			return obj is FixedChildChoiceBinding && Equals( (FixedChildChoiceBinding)obj );
		}

		/// <summary>
		/// Mixes in product, the four amounts, hideIfDefaultAmount, rank and
		/// amountIndependentOfParentAmount, all of which Equals also compares, so equal instances
		/// get equal hashes. Each step multiplies by 397 and XORs in the next value, wrapping on
		/// overflow inside unchecked. For example, a null product, minimum 1 and maximum 3 give
		/// 0*397 XOR 1 = 1, then 1*397 XOR 3 = 398.
		/// </summary>
		public override int GetHashCode() 
		{
			unchecked
			{
				var hashCode = product != null ? product.GetHashCode() : 0;
				hashCode = ( hashCode * 397 ) ^ minimumAmount;
				hashCode = ( hashCode * 397 ) ^ maximumAmount;
				hashCode = ( hashCode * 397 ) ^ freeOfChargeAmount;
                hashCode = (hashCode * 397) ^ defaultAmount;
                hashCode = (hashCode * 397) ^ hideIfDefaultAmount.GetHashCode();
				hashCode = ( hashCode * 397 ) ^ rank.GetHashCode();
				hashCode = ( hashCode * 397 ) ^ amountIndependentOfParentAmount.GetHashCode();
				return hashCode;
			}
		}

		#endregion
	}
}
