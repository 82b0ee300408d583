/*
 * Base shape for preliminary-order lines; each line exposes its product model.
 */
using IxteMex.Common.MVCFramework.ModelInterfaces.Products;

namespace IxteMex.Common.MVCFramework.ModelInterfaces.PreliminaryOrders
{
  public interface IPreliminaryOrderItemModel
  {
    IProductModel Product { get; }
  }
}
