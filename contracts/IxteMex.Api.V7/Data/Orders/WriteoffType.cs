namespace IxteMex.Api.Data.Orders
{
    // Flags: the implementation's ToApiWriteoffType combines the write-off kinds with |=.
    [System.Flags]
    public enum WriteoffType
    {
        NULL = 0,
        WASTE = 1,
        EXPIRE = 2,
        PACKED = 4,
    }
}
