/*
 * Modifier line of a preliminary order; its Amount is a string, unlike the product line's decimal.
 */
namespace IxteMex.Common.MVCFramework.ModelInterfaces.PreliminaryOrders
{
  public interface IPreliminaryOrderModifierItemModel : IPreliminaryOrderItemModel
  {
    string Amount { get; }
  }
}
