using System;

namespace IxteMex.Api.Data.Settings
{
    [Serializable]
    public class AddressShowTypeSettings
    {
        public bool UseNewFormat { get; set; }
        public bool UseLiveSearch { get; set; }
        public AddressShowType AddressShowType { get; set; }
    }
}
