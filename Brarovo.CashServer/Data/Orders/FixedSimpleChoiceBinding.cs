/*
 * Holds a read-only snapshot of a simple choice: a product with its amounts, rank and whether its
 * amount depends on the parent's. It also holds the cooking place, the additional cooking places,
 * the cooking place type and whether the item is cooked with the main dish. One constructor builds
 * it from an ISimpleChoiceBinding and explicit cooking data, and the other copies an
 * IFixedSimpleChoiceBinding while replacing only the cooking fields the caller passes. Equality
 * compares the cooking place and the cooking place type by reference.
 */
using Brarovo.CashServer.Services.Data;
using Brarovo.Framework.Data;
using System;
using System.Collections.Generic;

namespace Brarovo.CashServer.Data.Orders
{
    [CashServerDataClass]
    public sealed class FixedSimpleChoiceBinding : IFixedSimpleChoiceBinding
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
		/// Leaves every field at its type default and performs no checks.
		/// </summary>
		public FixedSimpleChoiceBinding()
		{
		}

        /// <summary>
        /// Requires choiceBinding, cookingPlace and cookingPlaceType, while additionalCookingPlaces
        /// may be null and is kept as passed. Unlike the child binding, the rank here is taken from
        /// choiceBinding itself.
        /// </summary>
        public FixedSimpleChoiceBinding( ISimpleChoiceBinding choiceBinding, IRestaurantSection cookingPlace, IReadOnlyList<IRestaurantSection> additionalCookingPlaces, ICookingPlaceType cookingPlaceType, bool cookWithMainDish)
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
			rank = choiceBinding.Rank;
			// Read from the product copied above, so choiceBinding.Product must be non-null here.
			amountIndependentOfParentAmount = product.AmountIndependentOfParentAmount;
			this.cookingPlace = cookingPlace;
			this.additionalCookingPlaces = additionalCookingPlaces;
			this.cookingPlaceType = cookingPlaceType;
			this.cookWithMainDish = cookWithMainDish;
		}

		/// <summary>
		/// Null overrides fall back to the value from source, and a non-null cookWithMainDish,
		/// false included, replaces the flag from source. For example, new
		/// FixedSimpleChoiceBinding(source, cookingPlaceType: t) differs from source only in its
		/// cooking place type.
		/// </summary>
		public FixedSimpleChoiceBinding(IFixedSimpleChoiceBinding source,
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
		/// Cooking place and cooking place type must be the very same objects, so an equal but
		/// separately created section or type makes the bindings unequal. AdditionalCookingPlaces
		/// is not compared.
		/// </summary>
		private bool Equals(FixedSimpleChoiceBinding other)
		{
			if(other == null)
				return false;

			if( ReferenceEquals( this, other ) )
				return true;

			return 
				Equals(product, other.product) && 
				minimumAmount == other.minimumAmount && 
				maximumAmount == other.maximumAmount &&
				freeOfChargeAmount == other.freeOfChargeAmount && 
				defaultAmount == other.defaultAmount && 
				rank == other.rank && 
				amountIndependentOfParentAmount == other.amountIndependentOfParentAmount &&
				ReferenceEquals(cookingPlace, other.cookingPlace) &&
				ReferenceEquals(cookingPlaceType, other.cookingPlaceType) &&
				cookWithMainDish == other.cookWithMainDish;
		}

		public override bool Equals(object obj)
		{
			if( obj == null )
				return false;

			if( ReferenceEquals( this, obj ) )
				return true;

			// Other implementations of IFixedSimpleChoiceBinding never compare equal to this one.
			return obj is FixedSimpleChoiceBinding && Equals( (FixedSimpleChoiceBinding)obj );
		}

		/// <summary>
		/// Uses only the product and the value fields, all of which Equals also checks, and leaves
		/// out the references compared by identity. Overflow wraps inside unchecked.
		/// </summary>
		public override int GetHashCode() 
		{
			unchecked
			{
				var hashCode = product != null ? product.GetHashCode() : 0;
				hashCode = ( hashCode * 397 ) ^ minimumAmount;
				hashCode = ( hashCode * 397 ) ^ maximumAmount;
				hashCode = ( hashCode * 397 ) ^ freeOfChargeAmount;
				hashCode = ( hashCode * 397 ) ^ defaultAmount;
				hashCode = ( hashCode * 397 ) ^ rank;
				hashCode = ( hashCode * 397 ) ^ amountIndependentOfParentAmount.GetHashCode();
				return hashCode;
			}
		}

		#endregion
	}
}
