/*
 * An immutable record of one released product: an id, the product, which must not be null, and an
 * amount stored as given, with no check on its sign or on an empty id.
 */
using System;

using Brarovo.CashServer.Services.Data;
using Brarovo.Framework.Data;

namespace Brarovo.CashServer.Data.Entities.CashServerEntities.ProductStocks
{
  public sealed class ReleasedProduct
  {
    private readonly Guid id;

    [DefaultType(typeof(Product))]
    private readonly IProduct product;

    private readonly decimal amount;

    private ReleasedProduct() { }

    public ReleasedProduct(Guid id, IProduct product, decimal amount)
    {
      if(product == null)
        throw new ArgumentNullException("product");

      this.id = id;
      this.product = product;
      this.amount = amount;
    }

    public Guid Id
    {
      get { return id; }
    }

    public IProduct Product
    {
      get { return product; }
    }

    public decimal Amount
    {
      get { return amount; }
    }
  }
}
