using System;
using Brarovo.Framework.Common.Search;
using IxteMex.Common.MVCFramework.ModelInterfaces.Products;

namespace IxteMex.Common.MVCFramework.ModelInterfaces.Search
{
  public sealed class ProductStringSearchModel : StringSearchModel<IProductModel>
  {
    /// <summary>
    /// Null when no price is shown for this product.
    /// </summary>
    private readonly decimal? price;

    public ProductStringSearchModel(SearchMatches<IProductModel> matches, decimal? price)
      : base(matches)
    {
      this.price = price;
    }

    public override string SearchDisplayName
    {
      get { return Matches.Object.LocalizedName; }
    }

    public override bool IsHighlighted
    {
      get { return false; }
    }

    public IProductModel Product
    {
      get { return Matches.Object; }
    }

    public decimal? Price
    {
      get { return price; }
    }

    #region Implementation of IStringSearchItemModel

    /// <summary>
    /// Gets additional info.
    /// </summary>
    /// <remarks>For now, additional info for products isn't supported. Use <see cref="Price"/> property for specify product price.</remarks>
    public override string AdditionalInfo
    {
      get { return null; }
    }

    /// <summary>
    /// Gets additional bottom info.
    /// </summary>
    /// <remarks>For now, additional bottom info for products isn't supported.</remarks>
    public override string AdditionalBottomInfo
    {
      get { return null; }
    }

    #endregion
  }
}
