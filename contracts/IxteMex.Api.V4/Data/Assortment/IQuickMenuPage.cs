namespace IxteMex.Api.V4.Data.Assortment
{
    /// <summary>
    /// A quick menu page: its name and an 8 x 3 grid of products and product groups.
    /// </summary>
    public interface IQuickMenuPage
    {
        string Name { get; }

        IQuickMenuItem[,] Items { get; }
    }
}
