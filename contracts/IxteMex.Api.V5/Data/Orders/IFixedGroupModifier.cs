using System.Collections.Generic;
using IxteMex.Api.V5.Data.Assortment;

namespace IxteMex.Api.V5.Data.Orders
{
    /// <summary>
    /// IFixedGroupModifier of plug-in API V5 (implemented by FixedGroupModifier).
    /// </summary>
    public interface IFixedGroupModifier
    {
        IProductGroup ProductGroup { get; }
        IReadOnlyList<IFixedChildModifier> Items { get; }
        int MinimumAmount { get; }
        int MaximumAmount { get; }
    }
}
