namespace IxteMex.Api.Data.Assortment
{
    public interface IQuickMenuItem
    {
    }
}
