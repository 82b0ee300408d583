/*
 * Wraps one modifier of a preliminary order for display. It looks up the shared product model by
 * the dish id and formats the amount once, at construction.
 */
namespace IxteMex.Model.PreliminaryOrders
{
  using System;

  using Brarovo.CashServer.Services.Data.PreliminaryOrders;
  using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Products;
  using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.PreliminaryOrders;
  using Brarovo.Framework.Data;

  internal sealed class PreliminaryOrderModifierItemModel : IPreliminaryOrderModifierItemModel
  {
    public PreliminaryOrderModifierItemModel(PreliminaryOrderModifierItem modifierItem)
    {
      if (modifierItem == null)
        throw new ArgumentNullException(nameof(modifierItem));
      product = ModelFactoryBase.Instance.AllProducts.GetProduct(modifierItem.Dish.Id);
      // The prefix is "+" when the dish amount is independent of the parent and "×" otherwise; an
      // amount of 2 gives "+2" or "×2".
      amount = $"{(modifierItem.Dish.AmountIndependentOfParentAmount ? "+" : "×")}{modifierItem.Amount}";
    }

    public string Amount
    {
      get { return amount; }
    }

    public IProductModel Product
    {
      get { return product; }
    }

    private readonly IProductModel product;
    private readonly string amount;
  }
}
