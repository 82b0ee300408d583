namespace IxteMex.Api.Data.Device
{
    public enum State
    {
    }
}
