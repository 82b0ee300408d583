using System;

namespace IxteMex.Api.Data.Search
{
    [Serializable]
    public class StreetFields
    {
    }
}
