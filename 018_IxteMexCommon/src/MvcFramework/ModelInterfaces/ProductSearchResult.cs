using System;
using Brarovo.Framework.Common;

namespace IxteMex.Common.MVCFramework.ModelInterfaces
{
  /// <summary>
  /// A struct, so default(ProductSearchResult) carries the zero value of ProductSearchDialogResult
  /// with no product or query.
  /// </summary>
  public struct ProductSearchResult
  {
    private readonly ProductSearchDialogResult dialogResult;

    private readonly FoundProductInfo productInfo;

    private readonly string query;

    private ProductSearchResult(ProductSearchDialogResult dialogResult, FoundProductInfo productInfo = null, string query = null)
    {
      this.dialogResult = dialogResult;
      this.productInfo = productInfo;
      this.query = query;
    }

    /// <summary>
    /// Gets result type of operation.
    /// </summary>
    public ProductSearchDialogResult DialogResult
    {
      get { return dialogResult; }
    }

    /// <summary>
    /// Gets product info if product is found.
    /// </summary>
    /// <exception cref="System.InvalidOperationException">If dialog result has different type than <see cref="ProductSearchDialogResult.Ok"/></exception>
    public FoundProductInfo ProductInfo
    {
      get
      {
        // Guards against reading a product from a cancel or switch result, where productInfo is
        // null.
        if (DialogResult != ProductSearchDialogResult.Ok)
        {
          throw new InvalidOperationException();
        }

        return productInfo;
      }
    }

    /// <summary>
    /// Gets query for switch to advanced dialog.
    /// </summary>
    /// <exception cref="System.InvalidOperationException">If dialog result has different type than <see cref="ProductSearchDialogResult.SwitchToAdvancedDialog"/></exception>
    public string Query
    {
      get
      {
        // The query is readable only for the advanced switch, even though SwitchTo also stores it
        // for the simple switch.
        if (DialogResult != ProductSearchDialogResult.SwitchToAdvancedDialog)
        {
          throw new InvalidOperationException();
        }

        return query;
      }
    }

    /// <summary>
    /// Gets result instance for cancel operation.
    /// </summary>
    public static ProductSearchResult Cancel
    {
      get { return new ProductSearchResult(ProductSearchDialogResult.Cancel); }
    }

    /// <summary>
    /// Gets result instance for switch to fast product search command.
    /// </summary>
    public static ProductSearchResult NavigateToFastProductSearch
    {
      get { return new ProductSearchResult(ProductSearchDialogResult.SwitchToFastProductSearch); }
    }

    /// <summary>
    /// Gets result instance by switch to different dialog.
    /// </summary>
    /// <param name="switchToDialog">Switch to dialog.</param>
    /// <param name="query">Specified query on previous dialog.</param>
    /// <exception cref="System.ArgumentNullException">If query is null.</exception>
    /// <exception cref="System.ArgumentOutOfRangeException">If <paramref name="switchToDialog"/> is not <see cref="ProductSearchDialogResult.SwitchToSimpleDialog"/> or <see cref="ProductSearchDialogResult.SwitchToAdvancedDialog"/>.</exception>
    public static ProductSearchResult SwitchTo(ProductSearchDialogResult switchToDialog, string query = "")
    {
      // Defaults to the empty string rather than null, so a switch result always carries a
      // non-null query.
      if (query == null)
      {
        throw new ArgumentNullException("query");
      }

      // Only the two switch kinds are accepted; Ok must go through Found and cancel through
      // Cancel.
      if (switchToDialog.NotIn(ProductSearchDialogResult.SwitchToSimpleDialog, ProductSearchDialogResult.SwitchToAdvancedDialog))
      {
        throw new ArgumentOutOfRangeException("switchToDialog", switchToDialog, "Use simple or advanced options.");
      }

      return new ProductSearchResult(switchToDialog, query: query);
    }

    /// <summary>
    /// Gets result instance for fot found product.
    /// </summary>
    /// <param name="productInfo">Found product info. Shouldn't be null.</param>
    /// <exception cref="System.ArgumentNullException">If product info is null.</exception>
    public static ProductSearchResult Found(FoundProductInfo productInfo)
    {
      if (productInfo == null)
      {
        throw new ArgumentNullException("productInfo");
      }

      return new ProductSearchResult(ProductSearchDialogResult.Ok, productInfo);
    }
  }
}
