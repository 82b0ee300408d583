/*
 * Pairs the FontColor suffix with the ProductItemAmount text group instead of a panel group, so
 * filter Cooked resolves to KdsProductItemAmount_CookedFontColor.
 */
using System.Drawing;
using System.Windows.Data;
using Brarovo.CashServer.Services.Data.Kitchen;

namespace IxteMex.Common.ValueConverters
{
    [ValueConversion(typeof(KitchenProductStatusFilter), typeof(Brush))]
    internal sealed class KitchenFilterProductStatusToTextColorConverter : KitchenFilterProductStatusConverterBase
    {
        protected override string PropertyName => "FontColor";

        protected override string KitchenResource => KitchenTextResource.ProductItemAmount.ToString();
    }
}
