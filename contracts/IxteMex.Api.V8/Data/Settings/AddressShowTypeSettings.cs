using System;

namespace IxteMex.Api.Data.Settings
{
    /// <summary>
    /// How addresses are shown and searched in the front.
    /// </summary>
    [Serializable]
    public sealed class AddressShowTypeSettings
    {
        public bool UseNewFormat { get; set; }

        public bool UseLiveSearch { get; set; }

        public AddressShowType AddressShowType { get; set; }
    }
}
