using System;

namespace IxteMex.Api.UI
{
    /// <summary>
    /// Which tabs an extended input dialog shows (each with its title) and whether it reads
    /// cards.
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
    }
}
