using System;

namespace Brarovo.CashServer
{
    /// <summary>
    /// The XML item mapping of a collection member of a data contract, as System.Xml.Serialization's
    /// one (Type gives the item class that XML reads).
    /// </summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Parameter | AttributeTargets.ReturnValue, AllowMultiple = true)]
    public sealed class XmlArrayItemAttribute : System.Xml.Serialization.XmlArrayItemAttribute
    {
        public XmlArrayItemAttribute()
        {
        }

        public XmlArrayItemAttribute(string elementName)
            : base(elementName)
        {
        }
    }
}
