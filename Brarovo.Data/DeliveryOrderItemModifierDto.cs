using System;
using System.Linq.Expressions;
using Brarovo.Framework.Data;

using Brarovo.Common.Extensions;

using XmlFormat = Brarovo.Framework.Common.XmlSerialization.XmlFormat;
namespace Brarovo.Data
{
	/// <summary>
	/// A data class that represents a modifier with its amount, size, price and other properties
	/// </summary>
	[DataClass("DeliveryOrderItemModifierDto")]
	public class DeliveryOrderItemModifierDto
	{
		/// <summary>
		/// Gets or sets the unique identifier of this modifier
		/// </summary>
		private Guid id;
		/// <summary>
		/// Gets or sets the amount of product in the position
		/// </summary>
		[HasDefaultValue]
		private decimal amount;
		/// <summary>
		/// Gets or sets the size of modifier
		/// </summary>
		private ProductSizeDto size;
		/// <summary>
		/// Gets or sets the price of position with product
		/// </summary>
		[HasDefaultValue]
		private decimal price;
		/// <summary>
		/// Gets or sets the flag indicating that price is preset
		/// </summary>
		private bool pricePredefined;
		/// <summary>
		/// Gets or sets position sum. The sum is calculated based on product price / amount, modifiers prices / amounts and discounts. 
		/// </summary>
		[HasDefaultValue]
		private decimal sum;
		/// <summary>
		/// Gets or sets modifier group
		/// </summary>
		private ProductGroupDto modifierGroup;
		/// <summary>
		/// Gets or sets a value indicating whether position deleted
		/// </summary>
		private bool deleted;
		/// <summary>
		/// Gets or sets way that is used to delete a position
		/// </summary>
		private DeletionMethodDto deletionMethod;
		/// <summary>
		/// Product associated with this position
		/// </summary>
		[NotNullField]
		private ProductDto product;
		/// <summary>
		/// True if the modifier is common to the order
		/// </summary>
		private bool common;
		#region Value object behavior

		/// <summary>
		/// Identity is the id alone: two modifiers with the same id are equal even when amount,
		/// price, sum or product differ, which keeps this consistent with GetHashCode.
		/// </summary>
		public bool Equals(DeliveryOrderItemModifierDto other)
		{
			if (ReferenceEquals(null, other))
				return false;

			if (ReferenceEquals(this, other))
				return true;

			return other.id.Equals(id);
		}

		public override bool Equals(object obj)
		{
			if (ReferenceEquals(null, obj))
				return false;

			if (ReferenceEquals(this, obj))
				return true;

			// Exact type match, so an instance of a subclass is never equal to a plain
			// DeliveryOrderItemModifierDto even with the same id.
			if (obj.GetType() != typeof (DeliveryOrderItemModifierDto))
				return false;

			return Equals((DeliveryOrderItemModifierDto) obj);
		}

		/// <summary>
		/// Hashes only the id; changing Id while the object sits in a hash set or dictionary key
		/// leaves it under the wrong bucket.
		/// </summary>
		public override int GetHashCode()
		{
			return id.GetHashCode();
		}
		
		#endregion

		/// <summary>
		/// Do not use directly!!! This constructor exists only for RPC purposes.
		/// </summary>
		[Obsolete( "Although this constructor is public, it is advisable not to call it in C# code, because it is intended for RPC purposes only." )]
		public DeliveryOrderItemModifierDto() {
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="DeliveryOrderItemModifierDto">DeliveryOrderItemModifierDto</see> class.
		/// </summary>
		/// <param name="id">The unique identifier of this modifier.</param>
		/// <param name="amount">The amount of product in the position.</param>
		/// <param name="size">Size of modifier</param>
		/// <param name="price">The price of position with product.</param>
		/// <param name="pricePredefined">Flag indicating that price is preset</param>
		/// <param name="sum">Position sum. The sum is calculated based on product price / amount, modifiers prices / amounts and discounts.</param>
		/// <param name="deleted">A value indicating whether position deleted.</param>
		/// <param name="deletionMethod">Way that is used to delete a position.</param>
		/// <param name="product">Product associated with this position.</param>
		/// <param name="common">True if the modifier is common to the order</param>
		public DeliveryOrderItemModifierDto(Guid id, decimal amount, ProductSizeDto size, decimal price, bool pricePredefined, decimal sum, bool deleted, DeletionMethodDto deletionMethod, ProductDto product, bool common)
		{
			// ModifierGroup is not a constructor parameter and stays null until set through the
			// property.
			this.id = id;
			this.amount = amount;
			this.size = size;
			this.price = price;
			this.pricePredefined = pricePredefined;
			this.sum = sum;
			this.deleted = deleted;
			this.deletionMethod = deletionMethod;
			this.product = product;
			this.common = common;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="DeliveryOrderItemModifierDto">DeliveryOrderItemModifierDto</see> class.
		/// </summary>
		/// <param name="id">The unique identifier of this modifier.</param>
		/// <param name="amount">The amount of product in the position.</param>
		/// <param name="price">The price of position with product.</param>
		/// <param name="sum">Position sum.</param>
		/// <param name="product">Product associated with this position.</param>
		public DeliveryOrderItemModifierDto(Guid id, decimal amount, decimal price, decimal sum, ProductDto product)
		{
			// Size, pricePredefined, deleted, deletionMethod, common and modifierGroup keep their
			// type defaults here (null, false, default enum value).
			this.id = id;
			this.amount = amount;
			this.price = price;
			this.sum = sum;
			// Unlike the Product setter, neither constructor rejects a null product, so the
			// NotNull rule is only enforced on later assignment.
			this.product = product;
		}

		/// <summary>
		/// Gets or sets the unique identifier of this modifier.
		/// </summary>
		public Guid Id
		{
			get { return id; }
			set { id = value; }
		}

		/// <summary>
		/// Gets or sets the amount of product in the position.
		/// </summary>
		public decimal Amount
		{
			get { return amount; }
			set { amount = value; }
		}

		/// <summary>
		/// Gets or sets the size of modifier
		/// </summary>
		public ProductSizeDto Size
		{
			get { return size; }
			set { size = value; }
		}

		/// <summary>
		/// Gets or sets the price of position with product.
		/// </summary>
		public decimal Price
		{
			get { return price; }
			set { price = value; }
		}

		/// <summary>
		/// Gets or sets the flag indicating that price is preset
		/// </summary>
		public bool PricePredefined
		{
            get { return pricePredefined; }
			set { pricePredefined = value; }
		}

		/// <summary>
		/// Gets or sets position sum. The sum is calculated based on product price / amount, modifiers prices / amounts and discounts.
		/// </summary>
		public decimal Sum
		{
			get { return sum; }
			set { sum = value; }
		}

		/// <summary>
		/// Gets or sets modifier group
		/// </summary>
		public ProductGroupDto ModifierGroup
		{
			get { return modifierGroup; }
			set { modifierGroup = value; }
		}

		/// <summary>
		/// Gets or sets a value indicating whether position deleted.
		/// </summary>
		public bool Deleted
		{
			get { return deleted; }
			set { deleted = value; }
		}

		/// <summary>
		/// Gets or sets way that is used to delete a position.
		/// </summary>
		public DeletionMethodDto DeletionMethod
		{
			get { return deletionMethod; }
			set { deletionMethod = value; }
		}

		/// <summary>
		/// Product associated with this position.
		/// </summary>
		public ProductDto Product
		{
			get { return product; }
			set 
			{
				// Keeps the NotNullField rule for product on every assignment through the
				// property; the field can still be null after the RPC constructor.
				if (value == null) {
					throw new ArgumentNullException( "value", "Unable to assign null to property marked as NotNull" );
				}
				product = value; 
			}
		}

		/// <summary>
		/// True if the modifier is common to the order
		/// </summary>
		public bool Common
		{
			get { return common; }
			set { common = value; }
		}
	}
}
