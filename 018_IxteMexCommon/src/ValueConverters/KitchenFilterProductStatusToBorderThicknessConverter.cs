/*
 * Gives the base converter the BorderThickness suffix and the IndependentItemStatus panel group,
 * so filter Garnish resolves to the resource key KdsIndependentItemStatus_GarnishBorderThickness.
 */
using System.Windows;
using System.Windows.Data;
using Brarovo.CashServer.Services.Data.Kitchen;

namespace IxteMex.Common.ValueConverters
{
    [ValueConversion(typeof(KitchenProductStatusFilter), typeof(Thickness))]
    internal sealed class KitchenFilterProductStatusToBorderThicknessConverter : KitchenFilterProductStatusConverterBase
    {
        protected override string PropertyName => "BorderThickness";

        protected override string KitchenResource => KitchenPanelResource.IndependentItemStatus.ToString();
    }
}
