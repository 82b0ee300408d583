/*
 * Base for all theme resources: the name is stored as an XML attribute and the value as the
 * element's text.
 */
using System.Xml.Serialization;

namespace IxteMex.Common.Ui.Resources.Theme
{
    public class Resource
    {
        #region Properties

        [XmlAttribute]
        public string Name { get; set; }

        [XmlText]
        public string Value { get; set; }

        #endregion

        /// <summary>
        /// Lets XmlSerializer create resources before it fills in their properties.
        /// </summary>
        public Resource()
        {
        }

        public Resource(string name, string value)
        {
            Name = name;
            Value = value;
        }
    }
}
