namespace Brarovo.CashServer.Services.Data.Documents
{
    /// <summary>
    /// The settings of one document kind (transformation, write-off, outgoing invoice), set on a
    /// payment type or on the document itself; readers cast it to the kind they expect.
    /// </summary>
    public interface IDocumentTypeSettings
    {
    }
}
