using System;

namespace Brarovo.CashServer
{
    /// <summary>
    /// Keeps a data contract member out of XML, as System.Xml.Serialization's one; data contracts
    /// also put it on methods that are behaviour rather than data.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Parameter | AttributeTargets.ReturnValue | AttributeTargets.Method)]
    public sealed class XmlIgnoreAttribute : System.Xml.Serialization.XmlIgnoreAttribute
    {
    }
}
