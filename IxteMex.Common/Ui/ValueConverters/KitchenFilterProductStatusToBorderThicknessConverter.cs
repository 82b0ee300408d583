/*
 * Resolves the border-thickness resource for a kitchen status filter through the base class cache.
 * Example: the Cancelled filter reads KdsIndependentItemStatus_CancelledBorderThickness.
 */
using Brarovo.CashServer.Services.Data.Kitchen;

using System.Windows;
using System.Windows.Data;

namespace IxteMex.Common.Ui.ValueConverters
{
    [ValueConversion(typeof(KitchenProductStatusFilter), typeof(Thickness))]
    internal sealed class KitchenFilterProductStatusToBorderThicknessConverter : KitchenFilterProductStatusConverterBase
    {
        protected override string PropertyName => "BorderThickness";

        protected override string KitchenResource => KitchenPanelResource.IndependentItemStatus;
    }
}
