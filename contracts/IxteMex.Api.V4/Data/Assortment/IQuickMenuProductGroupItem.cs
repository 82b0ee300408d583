namespace IxteMex.Api.V4.Data.Assortment
{
    /// <summary>
    /// IQuickMenuProductGroupItem: interface of plug-in API V4 (a quick menu cell holding a ProductGroup, as V5's).
    /// </summary>
    public interface IQuickMenuProductGroupItem : IQuickMenuItem
    {
        IProductGroup ProductGroup { get; }
    }
}
