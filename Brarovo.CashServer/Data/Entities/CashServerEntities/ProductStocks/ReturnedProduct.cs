/*
 * An immutable record of one returned product with its id, product and amount, plus the time it
 * was printed. Only the product is checked, for null; amount, id and print time are stored as
 * given.
 */
using System;

using Brarovo.CashServer.Services.Data;
using Brarovo.Framework.Data;

namespace Brarovo.CashServer.Data.Entities.CashServerEntities.ProductStocks
{
  public sealed class ReturnedProduct
  {
    private readonly Guid id;

    [DefaultType(typeof(Product))]
    private readonly IProduct product;

    private readonly decimal amount;
    private readonly DateTime printTime;

    private ReturnedProduct() { }

    public ReturnedProduct(Guid id, IProduct product, decimal amount, DateTime printTime)
    {
      if(product == null)
        throw new ArgumentNullException("product");

      this.id = id;
      this.product = product;
      this.amount = amount;
      this.printTime = printTime;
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

    public DateTime PrintTime
    {
      get { return printTime; }
    }
  }
}
