using System;

namespace IxteMex.Api.Data.Print
{
    [Serializable]
    public sealed class Document
    {

    }
}
