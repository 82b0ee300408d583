namespace IxteMex.Api.Data.Device
{
    public enum State
    {
        NoDevice,
        Added,
        Stopped,
        Starting,
        Running,
        Paused,
        Stopping,
        Shutdown,
        Setup,
    }
}
