namespace IxteMex.Api.Data.Security
{
    public enum UserType
    {
        None,
        BackOffice,
        Front,
        Api
    }
}
