namespace Brarovo.CashServer.Services.Data
{
    /// <summary>
    /// Transport that data contract members are written for.
    /// </summary>
    public enum SerializableNamingTransport
    {
        InternalBinary
    }
}
