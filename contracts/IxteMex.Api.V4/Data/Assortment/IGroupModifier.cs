namespace IxteMex.Api.V4.Data.Assortment
{
    /// <summary>
    /// GroupModifier as plug-in API V4 shows it.
    /// </summary>
    public interface IGroupModifier
    {
        IProductGroup ProductGroup { get; }
        int MinimumAmount { get; }
        int MaximumAmount { get; }
    }
}
