namespace IxteMex.Api.Data.Device.Settings
{
    public class InternalCustomerDisplaySettings
    {
        public InternalCustomerDisplaySettings(bool isEnabled, string idleText, object chars, object rows)
        {
            IsEnabled = isEnabled;
            IdleText = idleText;
            Chars = chars;
            Rows = rows;
        }

        public bool IsEnabled { get; set; }

        public string IdleText { get; set; }

        public object Chars { get; set; }

        public object Rows { get; set; }
    }
}
