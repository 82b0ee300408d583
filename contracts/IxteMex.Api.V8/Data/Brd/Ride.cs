namespace IxteMex.Api.Data.Brd
{
    public enum Ride
    {
    }
}
