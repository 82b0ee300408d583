/*
 * Turns one nondeleted preliminary order into display values: its Number, a single text line
 * describing the products and modifiers, and a list of all their dish names for searching. The
 * constructor and the internal Update share one path, so a later Update recomputes every derived
 * value from the new order. Null or deleted orders are rejected with an exception rather than
 * handled here.
 */
namespace IxteMex.Model.PreliminaryOrders
{
  using System;
  using System.Collections.Generic;
  using System.Windows;

  using Brarovo.CashServer.Services.Data.PreliminaryOrders;
  using Brarovo.CashServer.Services.Helpers;
  using Brarovo.Framework.Data;
  using IxteMex.Common.Ui.MvcFramework;
  using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.PreliminaryOrders;

  internal sealed class PreliminaryOrderModel : ModelBase<PreliminaryOrderModel>, IPreliminaryOrderModel
  {
    private readonly static DependencyPropertyKey NumberPropertyKey =
      RegisterReadOnly((PreliminaryOrderModel o) => o.Number);

    public readonly static DependencyProperty NumberProperty = NumberPropertyKey.DependencyProperty;

    private readonly static DependencyPropertyKey ProductListStringViewPropertyKey =
      RegisterReadOnly((PreliminaryOrderModel o) => o.ProductListStringView, string.Empty);

    public readonly static DependencyProperty ProductListStringViewProperty = ProductListStringViewPropertyKey.DependencyProperty;

    private readonly static DependencyPropertyKey ProductNamesSearchListPropertyKey =
      RegisterReadOnly((PreliminaryOrderModel o) => o.ProductNamesSearchList);

    public readonly static DependencyProperty ProductNamesSearchListProperty =
      ProductNamesSearchListPropertyKey.DependencyProperty;

    private IPreliminaryOrder preliminaryOrder;        

    public PreliminaryOrderModel(IPreliminaryOrder preliminaryOrder)
    {
      if (preliminaryOrder == null)
        throw new ArgumentNullException(nameof(preliminaryOrder));
      if (preliminaryOrder.Deleted)
        throw new ArgumentException("Preliminary order must be nondeleted.", nameof(preliminaryOrder));      

      Update(preliminaryOrder);
    }

    /// <summary>
    /// Id and CreateTime are read through the current order, so they follow whatever order Update
    /// last stored.
    /// </summary>
    public Guid Id => preliminaryOrder.Id;

    public IPreliminaryOrder PreliminaryOrder => preliminaryOrder;

    public DateTime CreateTime => preliminaryOrder.CreateTime;

    internal void Update(IPreliminaryOrder newPreliminaryOrder)
    {
      if (newPreliminaryOrder == null)
        throw new ArgumentNullException(nameof(newPreliminaryOrder));
      if (newPreliminaryOrder.Deleted)
        throw new ArgumentException("Preliminary order must be nondeleted.", nameof(newPreliminaryOrder));
      preliminaryOrder = newPreliminaryOrder;

      Number = preliminaryOrder.Number;
      // A new list is built on each update instead of changing the previous one, so the property
      // receives a new instance every time.
      var productSearchList = new List<string>();
      var productListStringViewBuilder = ProductListStringViewBuilder.CreateLinear();
      // Each product is added before its own modifiers, and duplicates are kept: a Tea with a
      // Sugar modifier plus a second Tea gives Tea, Sugar, Tea.
      foreach (var item in preliminaryOrder.Products)
      {
        productSearchList.Add(item.Dish.Name);
        productListStringViewBuilder.AddProduct(item.Dish.Name, item.ProductSize, item.Amount);
        foreach (var modifier in item.Modifiers)
        {
          productSearchList.Add(modifier.Dish.Name);
          // Besides the name and amount, the modifier's AmountIndependentOfParentAmount flag is
          // passed on to the builder as well.
          productListStringViewBuilder.AddModifier(
            modifier.Dish.Name,
            modifier.Amount, modifier.Dish.AmountIndependentOfParentAmount);
        }
      }
      ProductNamesSearchList = productSearchList;
      ProductListStringView = productListStringViewBuilder.GetResult();
    }

    public string Number
    {
      get { return (string) GetValue(NumberProperty); }
      private set { SetValue(NumberPropertyKey, value); }
    }

    public string ProductListStringView
    {
      get { return (string) GetValue(ProductListStringViewProperty); }
      private set { SetValue(ProductListStringViewPropertyKey, value); }
    }

    public ICollection<string> ProductNamesSearchList
    {
      get { return (ICollection<string>) GetValue(ProductNamesSearchListProperty); }
      private set { SetValue(ProductNamesSearchListPropertyKey, value); }
    }
  }
}
