using System;

namespace IxteMex.Api.Data.Search
{
    /// <summary>Fields a search matches; V9 and V10 accept combinations of the low five bits.</summary>
    [Flags]
    public enum ClientFields
    {
    }
}
