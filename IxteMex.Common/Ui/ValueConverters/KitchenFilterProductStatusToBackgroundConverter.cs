/*
 * Resolves the background resource for a kitchen status filter through the base class cache.
 * Example: the Queued filter reads key KdsIndependentItemStatus_QueuedBackgroundColor.
 */
using Brarovo.CashServer.Services.Data.Kitchen;

using System.Windows.Data;

namespace IxteMex.Common.Ui.ValueConverters
{
    [ValueConversion(typeof(KitchenProductStatusFilter), typeof(System.Drawing.Brush))]
    internal sealed class KitchenFilterProductStatusToBackgroundConverter : KitchenFilterProductStatusConverterBase
    {
        protected override string PropertyName => "BackgroundColor";

        protected override string KitchenResource => KitchenPanelResource.IndependentItemStatus;
    }
}
