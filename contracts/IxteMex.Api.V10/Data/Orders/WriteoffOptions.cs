namespace IxteMex.Api.Data.Orders
{
    public enum WriteoffOptions
    {
        Type,
        WriteoffType,
        Default,
        NoWriteoff,
        AsEmployee,
        AsExternalPerson,
        SelectedEmployee,
        RemovalType,
        User,
    }
}
