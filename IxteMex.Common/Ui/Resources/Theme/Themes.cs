/*
 * Root of the themes XML document, where each Theme child element becomes one entry in Items.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace IxteMex.Common.Ui.Resources.Theme
{
    [XmlRoot("Themes")]
    public sealed class Themes
    {
        [XmlElement("Theme", typeof(Theme))]
        public List<Theme> Items { get; set; }
    }
}
