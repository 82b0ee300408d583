namespace IxteMex.Api.V5.Data.Assortment
{
    /// <summary>
    /// IQuickMenuProductGroupItem: interface of plug-in API V5 (a quick menu cell holding a ProductGroup, as V8's).
    /// </summary>
    public interface IQuickMenuProductGroupItem : IQuickMenuItem
    {
        IProductGroup ProductGroup { get; }
    }
}
