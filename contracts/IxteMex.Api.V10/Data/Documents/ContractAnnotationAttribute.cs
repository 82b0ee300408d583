using System;

namespace IxteMex.Api.Data.Documents
{
    [AttributeUsage(AttributeTargets.All)]
    public sealed class ContractAnnotationAttribute : Attribute
    {
    }
}
