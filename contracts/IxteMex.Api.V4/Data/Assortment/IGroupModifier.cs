using System.Collections.Generic;

namespace IxteMex.Api.V4.Data.Assortment
{
    /// <summary>
    /// GroupModifier as plug-in API V4 shows it.
    /// </summary>
    public interface IGroupModifier
    {
        IProductGroup ProductGroup { get; }
        List<IChildModifier> Items { get; }
        int MinimumAmount { get; }
        int MaximumAmount { get; }
    }
}
