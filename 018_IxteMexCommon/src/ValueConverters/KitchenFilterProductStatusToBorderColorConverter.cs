/*
 * Gives the base converter the BorderColor suffix and the IndependentItemStatus panel group, so
 * filter Waiting resolves to KdsIndependentItemStatus_WaitingBorderColor.
 */
using System.Drawing;
using System.Windows.Data;
using Brarovo.CashServer.Services.Data.Kitchen;

namespace IxteMex.Common.ValueConverters
{
    [ValueConversion(typeof(KitchenProductStatusFilter), typeof(Brush))]
    internal sealed class KitchenFilterProductStatusToBorderColorConverter : KitchenFilterProductStatusConverterBase
    {
        protected override string PropertyName => "BorderColor";

        protected override string KitchenResource => KitchenPanelResource.IndependentItemStatus.ToString();
    }
}
