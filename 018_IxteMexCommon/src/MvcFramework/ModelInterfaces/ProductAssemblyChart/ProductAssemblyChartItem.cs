/*
 * Turns one assembly chart entry into a display row. It loads the full product by id through
 * ServiceFactory, copies its localized and measuring unit names, and converts the entry's in,
 * middle and out amounts into weights.
 */
using System;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Data;

namespace IxteMex.Common.MVCFramework.ModelInterfaces.ProductAssemblyChart
{
  public sealed class ProductAssemblyChartItem
  {
    public ProductAssemblyChartItem(AssemblyChartItem item, int number)
    {
      if (item == null)
      {
        throw new ArgumentNullException("item");
      }

      // Number is a row number that starts at 1.
      if (number < 1)
      {
        throw new ArgumentOutOfRangeException("number", number, "number must be greater than zero");
      }

      Number = number;

      var product = ServiceFactory.Instance.ServerEntities.Get<IProduct>(item.Product.Id);
      ProductName = product.GetLocalizedName();
      MeasuringUnitName = product.MeasuringUnit.Name;
      GrossAmount = item.AmountIn;

      var unitWeight = product.UnitWeight;
      // Each weight is an amount times the product's unit weight, e.g. AmountIn 2.5 with
      // UnitWeight 0.4 gives GrossWeight 1.0.
      GrossWeight = GrossAmount * unitWeight;
      NetWeight = item.AmountMiddle * unitWeight;
      OutNetWeight = item.AmountOut * unitWeight;
    }

    public int Number { get; }

    public string ProductName { get; }

    public string MeasuringUnitName { get; }

    public decimal GrossAmount { get; }

    public decimal GrossWeight { get; }

    public decimal NetWeight { get; }

    public decimal OutNetWeight { get; }
  }
}
