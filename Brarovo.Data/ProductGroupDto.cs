using System;
using System.Linq.Expressions;
using Brarovo.Framework.Data;

using Brarovo.Common.Extensions;

using XmlFormat = Brarovo.Framework.Common.XmlSerialization.XmlFormat;
namespace Brarovo.Data
{
	/// <summary>
	/// The basic data class that contains information about groups of products.
	/// </summary>
	[DataClass("ProductGroupDto")]
	public class ProductGroupDto
	{
		/// <summary>
		/// The unique identificator of this group.
		/// </summary>
		private Guid productGroupId;
		#region Value object behavior

		/// <summary>
		/// Groups are equal by productGroupId only; two groups with different names but the same id
		/// compare equal.
		/// </summary>
		public bool Equals(ProductGroupDto other)
		{
			if (ReferenceEquals(null, other))
				return false;

			if (ReferenceEquals(this, other))
				return true;

			return other.productGroupId.Equals(productGroupId);
		}

		public override bool Equals(object obj)
		{
			if (ReferenceEquals(null, obj))
				return false;

			if (ReferenceEquals(this, obj))
				return true;

			// Exact type match, so subclasses never compare equal to a base ProductGroupDto.
			if (obj.GetType() != typeof (ProductGroupDto))
				return false;

			return Equals((ProductGroupDto) obj);
		}

		public override int GetHashCode()
		{
			// Hash follows the id; changing ProductGroupId on a stored instance misplaces it in
			// hashed collections.
			return productGroupId.GetHashCode();
		}
		
		#endregion
		
		/// <summary>
		/// The name of this group.
		/// </summary>
		[NotNullField] [HasDefaultValue] private string name = @"";

		/// <summary>
		/// Do not use directly!!! This constructor exists only for RPC purposes.
		/// </summary>
		[Obsolete( "Although this constructor is public, it is advisable not to call it in C# code, because it is intended for RPC purposes only." )]
		public ProductGroupDto()
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="ProductGroupDto">ProductGroupDto</see> class.
		/// </summary>
		/// <param name="productGroupId">The unique identificator of this group.</param>
		public ProductGroupDto(Guid productGroupId)
		{
			// The name keeps its field initializer value, so it is never null after either
			// constructor.
			this.productGroupId = productGroupId;
		}

		/// <summary>
		/// The unique identificator of this group.
		/// </summary>
		public Guid ProductGroupId
		{
			get { return productGroupId; }
			set { productGroupId = value; }
		}

		/// <summary>
		/// The name of this group.
		/// </summary>
		public string Name
		{
			get { return name; }
			set 
			{
				// Keeps the NotNullField rule: name starts non-null and can only be replaced by
				// another non-null string.
				if (value == null) {
					throw new ArgumentNullException( "value", "Unable to assign null to property marked as NotNull" );
				}
				name = value; 
			}
		}
	}
}
