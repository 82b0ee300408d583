namespace IxteMex.Api.Data.Assortment
{
    public interface IQuickMenuPage
    {
        IQuickMenuItem[,] Items { get; }
        string Name { get; }
    }
}
