using System.Xml.Serialization;
using Brarovo.CashServer.Services.Config;

namespace Brarovo.CashServer.Configs
{
    /// <summary>
    /// One quick payment button of the config file's "quickPaymentButtons" list: the payment type it
    /// names (by name), the sum it pays (none: the order's sum) and its colours.
    /// </summary>
    public sealed class QuickPaymentButton : IQuickPaymentButton
    {
        [XmlElement("name")]
        public string Name { get; set; }

        [XmlElement("definedSum", IsNullable = true)]
        public decimal? DefinedSum { get; set; }

        [XmlElement("background")]
        public string Background { get; set; }

        [XmlElement("foreground")]
        public string Foreground { get; set; }
    }
}
