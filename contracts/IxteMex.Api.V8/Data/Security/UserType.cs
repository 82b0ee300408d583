namespace IxteMex.Api.Data.Security
{
    public enum UserType
    {
        Employee,
        None,
        ScheduledEmployee,
        System,
    }
}
