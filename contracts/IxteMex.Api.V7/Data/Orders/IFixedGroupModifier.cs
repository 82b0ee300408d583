using System.Collections.Generic;
using IxteMex.Api.Data.Assortment;

namespace IxteMex.Api.Data.Orders
{
    public interface IFixedGroupModifier
    {
        IReadOnlyList<IFixedChildModifier> Items { get; }
        int MaximumAmount { get; }
        int MinimumAmount { get; }
        IProductGroup ProductGroup { get; }
    }
}
