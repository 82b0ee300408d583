using System;
using System.Xml.Linq;

namespace Brarovo.CashServer.UpgradeTool.Core.Entities
{
    /// <summary>
    /// A stored front entity as the upgrade rules see it: id, full type name and XML. An entity
    /// is never changed in place; a rule works on a copy and a new entity is made from it.
    /// </summary>
    public sealed class Entity
    {
        private readonly XElement xml;

        public Entity(Guid id, string type, XElement xml)
        {
            if (type == null)
                throw new ArgumentNullException(nameof(type));
            if (xml == null)
                throw new ArgumentNullException(nameof(xml));
            Id = id;
            Type = type;
            this.xml = new XElement(xml);
        }

        /// <summary>The same entity with a new type and XML.</summary>
        public Entity(Entity source, string type, XElement xml)
            : this(source?.Id ?? throw new ArgumentNullException(nameof(source)), type, xml)
        {
        }

        public Guid Id { get; }

        public string Type { get; }

        public string XmlText => xml.ToString(SaveOptions.DisableFormatting);

        public XElement GetCopyOfXml() => new XElement(xml);
    }
}
