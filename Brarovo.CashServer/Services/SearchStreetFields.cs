using System;

namespace Brarovo.CashServer.Services
{
    /// <summary>
    /// Fields of a street a street search looks in; they combine with |.
    /// </summary>
    [Flags]
    public enum SearchStreetFields
    {
        Name = 0x1,
        ExternalId = 0x2,
        CityName = 0x4,

        /// <summary>
        /// A query matches either the name or the external id.
        /// </summary>
        NameOrExternalId = Name | ExternalId
    }
}
