using System.Xml.Serialization;
using Brarovo.CashServer.Services.Config;

namespace Brarovo.CashServer.Configs
{
    /// <summary>
    /// The fast menu's panel sizes, the config file's "fastMenuConfig" element. A value left out
    /// of the file stays null: the menu then keeps its own size.
    /// </summary>
    public sealed class FastMenuConfig : IFastMenuConfig
    {
        [XmlElement("commonProductPanelWidth")]
        public int? CommonProductPanelWidth { get; set; }

        [XmlElement("fixCommonProductPanelSlotSize")]
        public bool? FixCommonProductPanelSlotSize { get; set; }

        [XmlElement("fastLabelsPanelHeight")]
        public int? FastLabelsPanelHeight { get; set; }

        [XmlElement("fastProductPanelHeight")]
        public int? FastProductPanelHeight { get; set; }

        [XmlElement("fastProductPanelWidth")]
        public int? FastProductPanelWidth { get; set; }
    }
}
