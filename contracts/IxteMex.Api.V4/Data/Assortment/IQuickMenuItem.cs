namespace IxteMex.Api.V4.Data.Assortment
{
    /// <summary>
    /// A cell of a quick menu page: a product or a product group.
    /// </summary>
    public interface IQuickMenuItem
    {
    }
}
