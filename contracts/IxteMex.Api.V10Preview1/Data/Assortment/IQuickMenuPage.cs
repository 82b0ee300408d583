namespace IxteMex.Api.Data.Assortment
{
    public interface IQuickMenuPage
    {
        string Name { get; }
        IQuickMenuItem[,] Items { get; }
    }
}
