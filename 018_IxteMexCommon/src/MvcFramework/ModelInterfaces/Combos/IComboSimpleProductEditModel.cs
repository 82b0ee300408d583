using System.Collections.Generic;
using System.Collections.ObjectModel;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using IxteMex.Common.MVCFramework.ModelInterfaces.Products;

namespace IxteMex.Common.MVCFramework.ModelInterfaces.Combos
{
    /// <summary>
    /// Simple product in a combo with its sizes and modifiers.
    /// </summary>
    public interface IComboSimpleProductEditModel : IBaseComboProductEditModel
    {
        /// <summary>
        /// Блюдо, которое необходимо настроить
        /// </summary>
        IProductOrderItemBuilder ProductBuilder { get; }
        /// <summary>
        /// Варианты порции, которые можно выбрать
        /// </summary>
        ReadOnlyObservableCollection<IProductSizeModel> AvailableSizes { get; }
        /// <summary>
        /// Модификаторы (группы), которые могут быть добавлены к блюду
        /// </summary>
        ReadOnlyObservableCollection<IComboItemModifierGroupModel> ModifierGroups { get; }

        /// <summary>
        /// Applies new allowed sizes and forbidden modifiers after the combo changes.
        /// </summary>
        void Update(IReadOnlyList<IProductSize> availableForComboProductSizes, List<IProduct> forbiddenModifiers);

        /// <summary>
        /// True when there is nothing left to choose.
        /// </summary>
        bool IsNoOptionsForChange();

        IProductScale ProductScale { get; }
        IBaseOrder BaseOrder { get; }
        IProductSizeModel SelectedSize { get; }
    }
}
