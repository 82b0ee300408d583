using System;

namespace IxteMex.Api.Data.Organization
{
    [Serializable]
    public class AddressShowTypeSettings
    {
    }
}
