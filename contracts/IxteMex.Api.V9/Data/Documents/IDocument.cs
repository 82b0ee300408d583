namespace IxteMex.Api.Data.Documents
{
    public interface IDocument
    {
    }
}
