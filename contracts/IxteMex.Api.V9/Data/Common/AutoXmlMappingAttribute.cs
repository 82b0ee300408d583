using System;

namespace IxteMex.Api.Data.Common
{
    public sealed class AutoXmlMappingAttribute : Attribute
    {
    }
}
