/*
 * A block row carrying the combo information given at construction; ParentBlockItem is a
 * separately assignable link to the containing block and stays null until set.
 */
using Brarovo.CashServer.Services.Data.Kitchen;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Kitchen;

namespace IxteMex.Model.Kitchen
{
    // Элемент блока с информацией о комбо
    sealed class KitchenBlockComboInfoItemModel : DisposableModelBase<KitchenBlockComboInfoItemModel>, IKitchenBlockComboInfoItemModel
    {
        public KitchenBlockComboInfoItemModel(IKitchenOrderCombo comboInfo)
        {
            ComboInfo = comboInfo;
        }

        public IKitchenBlock ParentBlockItem { get; set; }

        public IKitchenOrderCombo ComboInfo { get; }
    }
}
