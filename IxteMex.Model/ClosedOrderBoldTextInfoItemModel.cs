/*
 * Closed-order info item that adds no state of its own; its constructor just forwards the text to
 * the base class.
 */
namespace IxteMex.Model
{
    internal sealed class ClosedOrderBoldTextInfoItemModel : ClosedOrderInfoItemModel, IxteMex.Common.Ui.MvcFramework.ModelInterfaces.IClosedOrderBoldTextInfoItemModel
    {
        public ClosedOrderBoldTextInfoItemModel(string text) : base(text)
        {
        }
    }
}
