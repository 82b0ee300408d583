using System.Collections.Generic;
using IxteMex.Api.Data.Assortment;

namespace Assortment
{
    /// <summary>
    /// IGroupModifier of plug-in API V6 (implemented by GroupModifier).
    /// </summary>
    public interface IGroupModifier
    {
        IProductGroup ProductGroup { get; }
        IReadOnlyList<IChildModifier> Items { get; }
        int MinimumAmount { get; }
        int MaximumAmount { get; }
        int FreeOfChargeAmount { get; }
    }
}
