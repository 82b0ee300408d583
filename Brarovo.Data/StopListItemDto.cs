using System.Linq.Expressions;
using Brarovo.Framework.Data;

using Brarovo.Common.Extensions;

using XmlFormat = Brarovo.Framework.Common.XmlSerialization.XmlFormat;
namespace Brarovo.Data
{
	/// <summary>
	/// An item of stop-list.
	/// </summary>
	[DataClass( "StopListItemDto" )]
	public class StopListItemDto
	{
		/// <summary>
		/// Gets or sets the product.
		/// </summary>
		private ProductDto product;
		/// <summary>
		/// Gets or sets the balance.
		/// </summary>
		private decimal? balance;
		/// <summary>
		/// Returns a string that represents the current object.
		/// </summary>
		/// <returns>A string that represents the current object.</returns>
		public override string ToString()
		{
			// Balance is nullable, so it goes through GetValueOrFakeDefault instead of being
			// formatted directly.
			return string.Format( "Product=[{0}], balance={1}", Product, Balance.GetValueOrFakeDefault() );
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="StopListItemDto">StopListItemDto</see> class.
		/// </summary>
		public StopListItemDto()
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="StopListItemDto">StopListItemDto</see> class.
		/// </summary>
		/// <param name="product">The product.</param>
		/// <param name="balance">The balance.</param>
		public StopListItemDto( ProductDto product, decimal? balance )
		{
			// Both values are stored as given; product may be null and a null balance is distinct
			// from a zero balance.
			this.product = product;
			this.balance = balance;
		}

		/// <summary>
		/// Gets or sets the product.
		/// </summary>
		public ProductDto Product
		{
			get { return product; }
			set { product = value; }
		}

		/// <summary>
		/// Gets or sets the balance.
		/// </summary>
		public decimal? Balance
		{
			// Null means no balance is set, which is not the same as zero.
			get { return balance; }
			set { balance = value; }
		}
	}
}
