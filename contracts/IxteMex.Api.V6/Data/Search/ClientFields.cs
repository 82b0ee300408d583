using System;

namespace IxteMex.Api.Data.Search
{
    /// <summary>
    /// The client fields a search looks in.
    /// </summary>
    [Flags]
    public enum ClientFields
    {
        Name = 1,
        Phone = 2,
        Email = 4,
        Comments = 8,
        CardInfo = 16,
        Any = Name | Phone | Email | Comments | CardInfo
    }
}
