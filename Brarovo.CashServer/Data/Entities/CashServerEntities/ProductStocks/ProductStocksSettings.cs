/*
 * Product stocks settings built from the server-side settings object: grid columns, whether
 * cashiers see cooked counts, the write-off account and the product list, resolved to local
 * entities through the deserialization context. RowsCount derives the grid height from the product
 * count. Equality compares layout and products but not the account.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;

using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.ProductStocks;
using Brarovo.Framework.Common;
using Brarovo.Framework.Data;
using Brarovo.Framework.Common.XmlSerialization.DeserializationContexts;

namespace Brarovo.CashServer.Data.Entities.CashServerEntities.ProductStocks
{
  internal sealed class ProductStocksSettings : IProductStocksSettings
  {
    private readonly int columnsCount;
    private readonly bool showCookedProductsCountForCashier;

    [DefaultType(typeof(Account))]
    private readonly IAccount writeoffAccount;

    [DefaultCollectionItemType(typeof(Product))]
    private readonly System.Collections.Generic.List<IProduct> products;

    private ProductStocksSettings() { }

    /// <summary>
    /// Takes the settings from the office server's preliminary cooked products settings; the
    /// write-off account is the account they move cooked products to.
    /// </summary>
    internal ProductStocksSettings(Brarovo.Data.PreliminaryCookedProductsSettings source, IDeserializationContext cache)
    {
      columnsCount = source.ProductsGridColumnsCount;
      showCookedProductsCountForCashier = source.ShowCookedProductsCountForCashier;
      writeoffAccount = cache.GetServerEntityForIfNotNull<Account, Brarovo.Data.Account>(source.AccountTo);
      // Each source product is resolved through the cache in order, keeping the source order that
      // Equals relies on.
      products = source.Products.Select(p => (IProduct)cache.GetServerEntityFor<Product, Brarovo.Data.Product>(p)).ToList();
    }

    public int RowsCount
    {
      // Rounds up so a part row counts: 10 products in 3 columns give 4 rows. A columnsCount of
      // zero throws DivideByZeroException.
      get { return (products.Count + columnsCount - 1) / columnsCount; }
    }

    public int ColumnsCount
    {
      get { return columnsCount; }
    }

    public bool ShowCookedProductsCountForCashier
    {
      get { return showCookedProductsCountForCashier; }
    }

    public ReadOnlyCollection<IProduct> Products
    {
      get { return products.AsReadOnly(); }
    }

    public IAccount WriteoffAccount
    {
      get { return writeoffAccount; }
    }

    /// <summary>
    /// WriteoffAccount is left out, so two settings that differ only in account compare equal;
    /// products must match in the same order.
    /// </summary>
    private bool Equals(ProductStocksSettings other)
    {
      return
        columnsCount == other.columnsCount &&
        showCookedProductsCountForCashier == other.showCookedProductsCountForCashier &&
        products.SequenceEqual(other.products);
    }

    public override bool Equals(object obj)
    {
      if(obj == null)
      {
        return false;
      }
      if(ReferenceEquals(this, obj))
      {
        return true;
      }
      return obj is ProductStocksSettings && Equals((ProductStocksSettings)obj);
    }

    public override int GetHashCode()
    {
      // Uses the product count, not the products, so it agrees with Equals. For 3 columns, the
      // flag true (hash 1) and 10 products: ((1191 ^ 1) * 397) ^ 10 = 472430 ^ 10 = 472420.
      return ((columnsCount * 397) ^ showCookedProductsCountForCashier.GetHashCode()) * 397 ^ products.Count.GetHashCode();
    }
  }
}
