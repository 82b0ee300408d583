/*
 * Describes one modifier group of a compound component: its name, rank, product group, the
 * component edit model that owns it, and a read-only list of modifier models.
 */
using System.Collections.ObjectModel;
using Brarovo.CashServer.Services.Data;

namespace IxteMex.Common.MVCFramework.ModelInterfaces.CompoundOrderItems {
    /// <summary>
    /// Суперкласс для ModifierGroupModel и StubModifierGroupModel
    /// </summary>
    public interface ICompoundItemModifierGroupModel {
        string Name { get; }
        ReadOnlyCollection<ICompoundItemModifierModel> Items { get; }

        ICompoundItemComponentEditModel Owner { get; }
        IProductGroup ProductGroup { get; }
        int Rank { get; }
    }
}
