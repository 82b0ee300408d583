namespace IxteMex.Api.Data.Brd
{
    public enum RideStatus
    {
        ToCashServerRideStatus,
        Delivered
    }
}
