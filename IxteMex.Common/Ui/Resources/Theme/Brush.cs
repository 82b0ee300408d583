/*
 * A Resource type for brushes, which Theme maps from Brush XML elements.
 */
using System.Xml.Serialization;

namespace IxteMex.Common.Ui.Resources.Theme
{
    [XmlType(AnonymousType = true)]
    public sealed class Brush : Resource
    {
        /// <summary>
        /// XmlSerializer needs this parameterless constructor to create instances.
        /// </summary>
        public Brush()
        {
        }

        public Brush(string name, string value) :
            base(name, value)
        {
        }
    }
}
