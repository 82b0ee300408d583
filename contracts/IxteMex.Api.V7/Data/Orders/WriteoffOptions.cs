namespace IxteMex.Api.Data.Orders
{
    public enum WriteoffOptions
    {
        AssociateWithUser,
        Cafe,
        CreatdeActForCurrentOpenTime,
        CreatdeActForReporterOpenTime,
        CreatdeActWithDefaultReserveDocNumber,
        Default,
        JustRemove,
        NoWriteoff,
        RemovalType,
        SpecifiedUser,
        Type,
        User,
        WriteoffType,
    }
}
