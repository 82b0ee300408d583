namespace IxteMex.Api.Data.View
{
    public class Font
    {
    }
}
