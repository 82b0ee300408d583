/*
 * Search list entry for a product that also carries an optional price. The display text is the
 * product's localized name, read again on every access. Entries are never highlighted and have no
 * extra info lines, and a null price is passed through unchanged.
 */
using Brarovo.Framework.Common.Search;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Products;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Search
{
	public sealed class ProductStringSearchModel : StringSearchModel<IProductModel>
	{
		private readonly decimal? price;

		public ProductStringSearchModel(SearchMatches<IProductModel> matches, decimal? price) : base(matches)
		{
			this.price = price;
		}

		public override string SearchDisplayName
		{
			get
			{
				// ReSharper disable once SuspiciousBaseMemberAccess
				return Matches.Object.LocalizedName;
			}
		}

		/// <summary>
		/// Подсвечено ли позиция в UI
		/// </summary>
		public override bool IsHighlighted
		{
			get
			{
				return false;
			}
		}

		public IProductModel Product { get { return this.Matches.Object; } }

		public decimal? Price { get { return this.price; } }

		public override string AdditionalInfo { get { return null; } }

		public override string AdditionalBottomInfo { get { return null; } }
	}
}
