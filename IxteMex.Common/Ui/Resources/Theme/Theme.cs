/*
 * Describes one named theme as read from XML. Each FontSize, Brush, FontFamily or Size child
 * element becomes an instance of the matching Resource type in one mixed list, kept in document
 * order.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace IxteMex.Common.Ui.Resources.Theme
{
    [XmlType(AnonymousType = true)]
    public sealed class Theme
    {
        #region Properties

        [XmlAttribute]
        public string Name { get; set; }

        /// <summary>
        /// Each attribute ties one element name to one type. A Resource type not listed here cannot
        /// be written into this list by XmlSerializer.
        /// </summary>
        [XmlElement("FontSize", typeof(FontSize))]
        [XmlElement("Brush", typeof(Brush))]
        [XmlElement("FontFamily", typeof(FontFamily))]
        [XmlElement("Size", typeof(Size))]
        public List<Resource> Resources { get; set; }

        // ReSharper disable UnusedAutoPropertyAccessor.Global
        [XmlAttribute]
        public string BasedOn { get; set; }
        // ReSharper restore UnusedAutoPropertyAccessor.Global

        #endregion

        public Theme()
        {
        }

        /// <summary>
        /// Stores the caller's list as is, with no copy.
        /// </summary>
        public Theme(string name, List<Resource> resources)
        {
            Name = name;
            Resources = resources;
        }
    }
}
