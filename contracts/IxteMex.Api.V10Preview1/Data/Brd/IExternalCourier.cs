namespace IxteMex.Api.Data.Brd
{
    public interface IExternalCourier
    {
        string Name { get; }
        string Phone { get; }
        string Comment { get; }
    }
}
