/*
 * Snapshot of one product line of a preliminary order: the product model found by dish id in the
 * shared product list, plus the amount and size copied at construction.
 */
namespace IxteMex.Model.PreliminaryOrders
{
  using System;

  using Brarovo.CashServer.Services.Data;
  using Brarovo.CashServer.Services.Data.PreliminaryOrders;
  using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Products;
  using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.PreliminaryOrders;
  using Brarovo.Framework.Data;

  internal sealed class PreliminaryOrderProductItemModel : IPreliminaryOrderProductItemModel
  {
    public PreliminaryOrderProductItemModel(PreliminaryOrderProductItem productItem)
    {
      if (productItem == null)
        throw new ArgumentNullException(nameof(productItem));
      // Nothing here is updated later; PreliminaryOrderDetailsModel creates new item models each
      // time it rebuilds its list.
      product = ModelFactoryBase.Instance.AllProducts.GetProduct(productItem.Dish.Id);
      amount = productItem.Amount;
      productSize = productItem.ProductSize;
    }

    public IProductModel Product
    {
      get { return product; }
    }

    public decimal Amount
    {
      get { return amount; }
    }

    public IProductSize ProductSize
    {
      get { return productSize; }
    }

    private readonly IProductModel product;
    private readonly decimal amount;
    private readonly IProductSize productSize;
  }
}
