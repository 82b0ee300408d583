using System;

namespace IxteMex.Api.Data.Settings
{
    [Serializable]
    public class AddressShowType
    {
        LEGACY,
        public AddressShowType UNKNOWN { get; set; }
        public AddressShowType CITY { get; set; }
        public AddressShowType INTERNATIONAL { get; set; }
        public AddressShowType NOPOSTCODE { get; set; }
    }
}
