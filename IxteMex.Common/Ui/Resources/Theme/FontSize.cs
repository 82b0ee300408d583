/*
 * A Resource type for font sizes, which Theme maps from FontSize XML elements.
 */
using System.Xml.Serialization;

namespace IxteMex.Common.Ui.Resources.Theme
{
    [XmlType(AnonymousType = true)]
    public sealed class FontSize : Resource
    {
        /// <summary>
        /// XmlSerializer needs this parameterless constructor.
        /// </summary>
        public FontSize()
        {
        }

        public FontSize(string name, string value) :
            base(name, value)
        {
        }
    }
}
