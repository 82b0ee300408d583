/*
 * Immutable description of a found product: the product itself, required non-null, an optional
 * barcode container and an amount that defaults to 1.
 */
using System;
using Brarovo.CashServer.Services.Data;
using IxteMex.Common.MVCFramework.ModelInterfaces.Products;

namespace IxteMex.Common.MVCFramework.ModelInterfaces
{
  public sealed class FoundProductInfo
  {
    private readonly IProductModel product;
    private readonly BarcodeContainer barcode;
    private readonly decimal amount;

    /// <summary>
    /// A caller with no barcode can omit both optional arguments and gets a null Barcode and an
    /// Amount of 1.
    /// </summary>
    public FoundProductInfo(IProductModel product, BarcodeContainer barcode = null, decimal amount = 1)
    {
      if (product == null)
      {
        throw new ArgumentNullException("product");
      }

      this.product = product;
      this.barcode = barcode;
      this.amount = amount;
    }

    public IProductModel Product
    {
      get { return product; }
    }

    public BarcodeContainer Barcode
    {
      get { return barcode; }
    }

    public decimal Amount
    {
      get { return amount; }
    }
  }
}
