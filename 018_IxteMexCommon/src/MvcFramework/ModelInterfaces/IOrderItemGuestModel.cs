using Brarovo.CashServer.Services.Data;
using IxteMex.Common.Core.Collections;

namespace IxteMex.Common.MVCFramework.ModelInterfaces
{
    /// <summary>
    /// Guest node in the order tree, holding that guest's lines.
    /// </summary>
    public interface IOrderItemGuestModel
        : IOrderItemModel
        , ITreeItem<IOrderItemModel>
    {
        IReadOnlyObservableCollection<IOrderItemWithChildrenModelBase> Products { get; }

        /// <summary>
        /// ProductsWithCompounds adds compound dishes to Products; ProductsWithCompoundsAndCombos
        /// adds combos too.
        /// </summary>
        IReadOnlyObservableCollection<IOrderItemRootModel> ProductsWithCompounds { get; }

        IReadOnlyObservableCollection<IOrderItemModel> ProductsWithCompoundsAndCombos { get; }

        /// <summary>
        /// Guest record in the order behind this model.
        /// </summary>
        IBaseOrderGuest BaseOrderGuest { get; }

        /// <summary>
        /// Renames the guest for display.
        /// </summary>
        void SetName(string name);

        /// <summary>
        /// Существует ли хотя бы один гость с расклдкой, и является ли данный гость текщим в этом случае.
        /// </summary>
        bool IsCurrentGuest { get; }
    }
}
