using System;

namespace IxteMex.Api.Data.Settings
{
    [Serializable]
    public class AddressShowTypeSettings
    {
    }
}
