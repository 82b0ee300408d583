namespace IxteMex.Api.Data.Documents
{
    public enum DocumentType
    {
    }
}
