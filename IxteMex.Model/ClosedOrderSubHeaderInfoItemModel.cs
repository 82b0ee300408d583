/*
 * Closed-order info item with no extra state; its constructor only passes the text on to the base
 * class.
 */
namespace IxteMex.Model
{
    internal sealed class ClosedOrderSubHeaderInfoItemModel : ClosedOrderInfoItemModel, IxteMex.Common.Ui.MvcFramework.ModelInterfaces.IClosedOrderSubHeaderInfoItemModel
    {
        public ClosedOrderSubHeaderInfoItemModel(string text) : base(text)
        {
        }
    }
}
