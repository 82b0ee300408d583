using System;

namespace IxteMex.Api.Data.Documents
{
    public interface IDocument
    {
        Guid Id { get; }
    }
}
