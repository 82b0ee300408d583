/*
 * A closed-order info line exposing only its display text.
 */
namespace IxteMex.Common.MVCFramework.ModelInterfaces
{
    public interface IClosedOrderInfoItemModel
    {
        string Text { get; }
    }
}
