using IxteMex.Api.Data.Common;

namespace IxteMex.Api.Data.Documents
{
    public interface IDocument : IEntity
    {
        DocumentType Type { get; }
        int Number { get; }
    }
}
