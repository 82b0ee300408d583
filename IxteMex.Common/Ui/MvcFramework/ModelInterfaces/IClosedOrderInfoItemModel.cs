/*
 * Base info line of a closed order, carrying only its display text.
 */
using JetBrains.Annotations;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces
{
    [UsedImplicitly]
    public interface IClosedOrderInfoItemModel
    {
        string Text { get; }
    }
}
