using System;

namespace IxteMex.Api.V5.UI
{
    /// <summary>
    /// Which tabs an extended numeric input popup shows (each with its title) and whether it reads
    /// cards.
    /// </summary>
    [Serializable]
    public sealed class ExtendedInputSettings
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
