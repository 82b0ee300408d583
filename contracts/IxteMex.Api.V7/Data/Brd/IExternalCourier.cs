namespace IxteMex.Api.Data.Brd
{
    public interface IExternalCourier
    {
        string Comment { get; }
        string Name { get; }
        string Phone { get; }
    }
}
