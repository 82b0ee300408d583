namespace IxteMex.Api.Data.Assortment
{
    /// <summary>
    /// IQuickMenuPage of plug-in API V6 (implemented by QuickMenuPage).
    /// </summary>
    public interface IQuickMenuPage
    {
        string Name { get; }
        IQuickMenuItem[, ] Items { get; }
    }
}
