namespace IxteMex.Api.Data.Cheques
{
    public enum TextDocumentExtensions
    {
        AfterDocument,
        BeforeDocument,
    }
}
