/*
 * A Resource type for sizes, which Theme maps from Size XML elements.
 */
using System.Xml.Serialization;

namespace IxteMex.Common.Ui.Resources.Theme
{
    [XmlType(AnonymousType = true)]
    public sealed class Size : Resource
    {
        /// <summary>
        /// XmlSerializer needs this parameterless constructor.
        /// </summary>
        public Size()
        {
        }

        public Size(string name, string value) :
            base(name, value)
        {
        }
    }
}
