/*
 * A Resource type for font families, which Theme maps from FontFamily XML elements.
 */
using System.Xml.Serialization;

namespace IxteMex.Common.Ui.Resources.Theme
{
    [XmlType(AnonymousType = true)]
    public sealed class FontFamily : Resource
    {
        /// <summary>
        /// XmlSerializer needs this parameterless constructor.
        /// </summary>
        public FontFamily()
        {
        }

        public FontFamily(string name, string value) :
            base(name, value)
        {
        }
    }
}
