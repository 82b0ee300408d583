/*
 * Product line of a preliminary order, adding a numeric amount and the chosen product size.
 */
using Brarovo.CashServer.Services.Data;

namespace IxteMex.Common.MVCFramework.ModelInterfaces.PreliminaryOrders
{
  public interface IPreliminaryOrderProductItemModel : IPreliminaryOrderItemModel
  {
    decimal Amount { get; }

    IProductSize ProductSize { get; }
  }
}
