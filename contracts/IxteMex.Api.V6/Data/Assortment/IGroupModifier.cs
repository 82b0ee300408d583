using System.Collections.Generic;

namespace IxteMex.Api.Data.Assortment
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
