using System;

namespace Brarovo.Framework.Data
{
    /// <summary>
    /// One entity of an <see cref="EntitiesUpdate"/>: its id, class name, XML and deleted flag.
    /// </summary>
    [DataClass("EntitiesUpdateItem")]
    public sealed class EntitiesUpdateItem
    {
        private Guid id;
        private string type;
        private string xml;
        private bool deleted;

        /// <summary>For the deserializer only.</summary>
        private EntitiesUpdateItem()
        {
        }

        public EntitiesUpdateItem(Guid id, string type, string xml, bool deleted)
        {
            this.id = id;
            this.type = type;
            this.xml = xml;
            this.deleted = deleted;
        }

        public Guid Id
        {
            get { return id; }
        }

        public string Type
        {
            get { return type; }
        }

        public string Xml
        {
            get { return xml; }
        }

        public bool Deleted
        {
            get { return deleted; }
        }
    }
}
