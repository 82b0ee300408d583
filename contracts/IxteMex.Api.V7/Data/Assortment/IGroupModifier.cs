using System.Collections.Generic;

namespace IxteMex.Api.Data.Assortment
{
    public interface IGroupModifier
    {
        int FreeOfChargeAmount { get; }
        IReadOnlyList<IChildModifier> Items { get; }
        int MaximumAmount { get; }
        int MenuIndex { get; }
        int MinimumAmount { get; }
        IProductGroup ProductGroup { get; }
    }
}
