using System;

namespace IxteMex.Api.UI
{
    /// <summary>
    /// Which input tabs the extended input dialog shows, and their titles.
    /// </summary>
    [Serializable]
    public sealed class ExtendedInputDialogSettings
    {
        public bool EnableNumericString { get; set; }

        public string TabTitleNumericString { get; set; }

        public bool EnableBarcode { get; set; }

        public string TabTitleBarcode { get; set; }

        public bool EnablePhone { get; set; }

        public string TabTitlePhone { get; set; }

        public bool EnableCardSlider { get; set; }

        public decimal MinDecimalValue { get; set; }

        public decimal MaxDecimalValue { get; set; }

        public decimal DefaultDecimalValue { get; set; }
    }
}
