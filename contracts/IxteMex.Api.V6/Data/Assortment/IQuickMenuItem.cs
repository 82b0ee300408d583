namespace IxteMex.Api.Data.Assortment
{
    /// <summary>
    /// A cell of a quick menu page: a product or a product group.
    /// </summary>
    public interface IQuickMenuItem
    {

    }
}
