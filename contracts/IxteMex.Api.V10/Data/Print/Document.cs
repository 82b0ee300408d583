using System;

namespace IxteMex.Api.Data.Print
{
    [Serializable]
    public class Document
    {
    }
}
