namespace IxteMex.Api.Data.Users
{
    public class UserFullName
    {
    }
}
