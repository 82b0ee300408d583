namespace IxteMex.Api.V4.Data.Assortment
{
    /// <summary>
    /// IQuickMenuProductItem: interface of plug-in API V4 (a quick menu cell holding a Product, as V5's).
    /// </summary>
    public interface IQuickMenuProductItem : IQuickMenuItem
    {
        IProduct Product { get; }
    }
}
