namespace IxteMex.Api.Data.Settings
{
    public class AddressShowTypeSettings
    {
        public bool UseNewFormat { get; set; }

        public bool UseLiveSearch { get; set; }

        public AddressShowType AddressShowType { get; set; }
    }
}
