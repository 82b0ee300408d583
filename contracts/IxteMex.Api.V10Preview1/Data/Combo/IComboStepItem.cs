using System.Collections.Generic;
using IxteMex.Api.Data.Assortment;

namespace IxteMex.Api.Data.Combo
{
    public interface IComboStepItem
    {
        int Position { get; }
        IProduct Product { get; }
        IReadOnlyList<IProduct> ForbiddenModifiers { get; }
        IReadOnlyDictionary<IProductSize, IReadOnlyList<IProductSize>> Sizes { get; }
        IReadOnlyList<IProductSize> SizesForUnscaledCombo { get; }
    }
}
