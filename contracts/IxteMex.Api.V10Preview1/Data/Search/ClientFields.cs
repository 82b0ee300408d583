using System;

namespace IxteMex.Api.Data.Search
{
    /// <summary>Fields a search matches; V10 accepts combinations of the low five bits.</summary>
    [Flags]
    public enum ClientFields
    {
    }
}
