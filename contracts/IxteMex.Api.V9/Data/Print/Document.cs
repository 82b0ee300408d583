namespace IxteMex.Api.Data.Print
{
    public class Document
    {
    }
}
