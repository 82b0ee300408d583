/*
 * Edits one component of a compound item: its product, modifier groups and replacement products,
 * exposed as read-only observable collections, plus a settable product replacement mode; allergen
 * groups come from IHasAllergenGroups.
 */
using System.Collections.ObjectModel;
using IxteMex.Common.MVCFramework.ModelInterfaces.Products;

namespace IxteMex.Common.MVCFramework.ModelInterfaces.CompoundOrderItems {
    public interface ICompoundItemComponentEditModel : IHasAllergenGroups {
        ReadOnlyObservableCollection<ICompoundItemModifierGroupModel> ModifierGroups { get; }
        ReadOnlyObservableCollection<IProductModel> ReplacementProducts { get; }
        bool AdditionalGroupsCountGreaterThenZero { get; }
        IProductModel Product { get; }
        bool IsProductReplacementMode { get; set; }
    }
}
