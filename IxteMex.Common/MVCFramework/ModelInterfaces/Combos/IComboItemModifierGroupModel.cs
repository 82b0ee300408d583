/*
 * Named, ranked modifier group of a combo item, tied to a product group and listing its modifier
 * choices.
 */
using System.Collections.ObjectModel;
using Brarovo.CashServer.Services.Data;

namespace IxteMex.Common.MVCFramework.ModelInterfaces.Combos
{
    public interface IComboItemModifierGroupModel
    {
        string Name { get; }
        ReadOnlyCollection<IComboItemModifierModel> Items { get; }
        IProductGroup ProductGroup { get; }
        int Rank { get; }
    }
}
