/*
 * Combo step where the user picks among candidate products, each with an added cost, and which
 * keeps the previously chosen item.
 */
using System.Collections.ObjectModel;
using IxteMex.Common.MVCFramework.ModelInterfaces.Products;

namespace IxteMex.Common.MVCFramework.ModelInterfaces.Combos
{
    public interface IComboProductSelectorModel : IComboGroupModel
    {
        ReadOnlyCollection<IProductWithAdditionalCost> CandidateProducts { get; }
        IBaseComboProductEditModel PreviousItem { get; }
    }
}
