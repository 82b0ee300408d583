namespace IxteMex.Api.Data.Security
{
    public enum UserType
    {
        None,
        Employee,
        Guest,
        Admin,
        BackOffice,
        Front,
        Api
    }
}
