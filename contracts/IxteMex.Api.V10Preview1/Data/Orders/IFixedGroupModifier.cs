using System.Collections.Generic;
using IxteMex.Api.Data.Assortment;

namespace IxteMex.Api.Data.Orders
{
    public interface IFixedGroupModifier
    {
        IProductGroup ProductGroup { get; }
        IReadOnlyList<IFixedChildModifier> Items { get; }
        int MinimumAmount { get; }
        int MaximumAmount { get; }
    }
}
