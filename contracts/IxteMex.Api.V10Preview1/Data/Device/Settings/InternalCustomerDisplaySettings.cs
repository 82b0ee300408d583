using System;

namespace IxteMex.Api.Data.Device.Settings
{
    [Serializable]
    public class InternalCustomerDisplaySettings
    {
        public InternalCustomerDisplaySettings(bool isEnabled, string idleText, int chars, int rows)
        {
            IsEnabled = isEnabled;
            IdleText = idleText;
            Chars = chars;
            Rows = rows;
        }

        public bool IsEnabled { get; set; }
        public string IdleText { get; set; }
        public int Chars { get; set; }
        public int Rows { get; set; }
    }
}
