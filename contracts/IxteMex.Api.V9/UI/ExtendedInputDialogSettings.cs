namespace IxteMex.Api.UI
{
    public class ExtendedInputDialogSettings
    {
        public object NumericInputMode { get; set; }

        public string TabTitleNumericString { get; set; }

        public bool EnableBarcode { get; set; }

        public string TabTitleBarcode { get; set; }

        public bool EnablePhone { get; set; }

        public string TabTitlePhone { get; set; }

        public bool EnableCardSlider { get; set; }

        public object MaxDecimalValue { get; set; }

        public object MinDecimalValue { get; set; }

        public object DefaultDecimalValue { get; set; }
    }
}
