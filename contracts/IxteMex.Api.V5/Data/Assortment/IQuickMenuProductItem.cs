namespace IxteMex.Api.V5.Data.Assortment
{
    /// <summary>
    /// IQuickMenuProductItem: interface of plug-in API V5 (a quick menu cell holding a Product, as V8's).
    /// </summary>
    public interface IQuickMenuProductItem : IQuickMenuItem
    {
        IProduct Product { get; }
    }
}
