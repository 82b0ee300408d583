using System;

namespace IxteMex.Api.V9.Editors.Actions
{
    /// <summary>
    /// Marks an edit action whose arguments map to and from JSON by their member names
    /// (DeleteDiscount, DeleteExternalPaymentItem, DeleteExternalFiscalizedPaymentItem carry it; no file declared it).
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    internal sealed class AutoJsonMappingAttribute : Attribute
    {
    }

    /// <summary>
    /// Marks an edit action whose arguments map to and from XML by their member names (the same actions).
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    internal sealed class AutoXmlMappingAttribute : Attribute
    {
    }
}
