using System.Collections.Generic;
using IxteMex.Api.Data.Assortment;

namespace IxteMex.Api.Data.Orders
{
    /// <summary>
    /// FixedGroupModifier as plug-in API V6 shows it (filled by the V6 projector).
    /// </summary>
    public interface IFixedGroupModifier
    {
        IProductGroup ProductGroup { get; }
        IReadOnlyList<IFixedChildModifier> Items { get; }
        int MinimumAmount { get; }
        int MaximumAmount { get; }
    }
}
