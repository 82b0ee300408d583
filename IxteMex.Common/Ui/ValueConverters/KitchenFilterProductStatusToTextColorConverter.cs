/*
 * Resolves the amount text colour for a kitchen status filter. Example: the ReadyForServing filter
 * reads KdsProductItemAmount_CookingCompletedFontColor.
 */
using Brarovo.CashServer.Services.Data.Kitchen;

using System.Windows.Data;

namespace IxteMex.Common.Ui.ValueConverters
{
    [ValueConversion(typeof(KitchenProductStatusFilter), typeof(System.Drawing.Brush))]
    internal sealed class KitchenFilterProductStatusToTextColorConverter : KitchenFilterProductStatusConverterBase
    {
        protected override string PropertyName => "FontColor";

        protected override string KitchenResource => KitchenTextResource.ProductItemAmount;
    }
}
