/*
 * Gives the base converter the BackgroundColor suffix and the IndependentItemStatus panel group,
 * so filter New resolves to the resource key KdsIndependentItemStatus_NewBackgroundColor.
 */
using System.Drawing;
using System.Windows.Data;
using Brarovo.CashServer.Services.Data.Kitchen;

namespace IxteMex.Common.ValueConverters
{
    [ValueConversion(typeof(KitchenProductStatusFilter), typeof(Brush))]
    internal sealed class KitchenFilterProductStatusToBackgroundConverter : KitchenFilterProductStatusConverterBase
    {
        protected override string PropertyName => "BackgroundColor";

        protected override string KitchenResource => KitchenPanelResource.IndependentItemStatus.ToString();
    }
}
