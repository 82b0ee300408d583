/*
 * Defines the lines shown in a closed order's info block: an abstract base that stores the display
 * text, and two sealed kinds, plain text and header, that add only their marker interfaces so
 * views can style them differently.
 */
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;

namespace IxteMex.Model
{
    internal abstract class ClosedOrderInfoItemModel : IClosedOrderInfoItemModel
    {
        protected ClosedOrderInfoItemModel(string text)
        {
            Text = text;
        }

        public string Text { get; }
    }

    internal sealed class ClosedOrderTextInfoItemModel : ClosedOrderInfoItemModel, IClosedOrderTextInfoItemModel
    {
        public ClosedOrderTextInfoItemModel(string text) 
            : base(text)
        {
        }
    }

    internal sealed class ClosedOrderHeaderInfoItemModel : ClosedOrderInfoItemModel, IClosedOrderHeaderInfoItemModel
    {
        public ClosedOrderHeaderInfoItemModel(string text) 
            : base(text)
        {
        }
    }
}
