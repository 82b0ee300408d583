using System.Collections.Generic;

namespace IxteMex.Api.Data.Assortment
{
    public interface IGroupModifier
    {
        IProductGroup ProductGroup { get; }
        IReadOnlyList<IChildModifier> Items { get; }
        int MinimumAmount { get; }
        int MaximumAmount { get; }
        int FreeOfChargeAmount { get; }
        int MenuIndex { get; }
    }
}
