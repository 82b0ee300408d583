namespace IxteMex.Api.Data
{
    public class ExternalPluginCharacteristics
    {
        public static object AllowedOperations { get; set; }
    }
}
