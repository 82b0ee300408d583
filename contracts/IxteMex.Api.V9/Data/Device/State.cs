namespace IxteMex.Api.Data.Device
{
    public enum State
    {
        Registered,
        Added,
        Stopped,
        Starting,
        Running,
        Paused,
        Stopping,
        Shutdown,
        Setup
    }
}
