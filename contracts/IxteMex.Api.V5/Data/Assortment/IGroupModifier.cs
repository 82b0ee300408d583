using System.Collections.Generic;

namespace IxteMex.Api.V5.Data.Assortment
{
    /// <summary>
    /// IGroupModifier of plug-in API V5 (implemented by GroupModifier).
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
