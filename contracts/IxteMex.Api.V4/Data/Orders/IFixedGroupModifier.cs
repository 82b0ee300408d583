using System.Collections.Generic;
using IxteMex.Api.V4.Data.Assortment;

namespace IxteMex.Api.V4.Data.Orders
{
    /// <summary>
    /// IFixedGroupModifier of plug-in API V4 (implemented by FixedGroupModifier).
    /// </summary>
    public interface IFixedGroupModifier
    {
        IProductGroup ProductGroup { get; }
        List<IFixedChildModifier> Items { get; }
        int MinimumAmount { get; }
        int MaximumAmount { get; }
    }
}
