/*
 * A block row with no data besides the localized adjacent-sections label, read from resources when
 * the row is created.
 */
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Kitchen;
using IxteMex.Localization.Resources;

namespace IxteMex.Model.Kitchen
{
    // Элемент блока со смежными секциями
    sealed class KitchenBlockAdjacentItemModel : DisposableModelBase<KitchenBlockAdjacentItemModel>, IKitchenBlockAdjacentItemModel
    {
        public string Text { get; } = KitchenDisplayLocalResources.AdjacentSectionsLabel;
    }
}
