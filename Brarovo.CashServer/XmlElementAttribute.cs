using System;

namespace Brarovo.CashServer
{
    /// <summary>
    /// The XML element mapping of a data contract member, as System.Xml.Serialization's one (the
    /// serializer reads it as such), with the resolver that turns the written reference back into
    /// the entity when XML is read.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Parameter | AttributeTargets.ReturnValue, AllowMultiple = true)]
    public sealed class XmlElementAttribute : System.Xml.Serialization.XmlElementAttribute
    {
        public XmlElementAttribute()
        {
        }

        public XmlElementAttribute(string elementName)
            : base(elementName)
        {
        }

        public XmlElementAttribute(string elementName, Type type)
            : base(elementName, type)
        {
        }

        /// <summary>
        /// Type of the resolver of the member's entity.
        /// </summary>
        public Type ResolverType { get; set; }
    }
}
