extern alias IxteMexApiV10Preview1;
using System;

namespace IxteMex.Api.V10Preview1.Data
{
	using IxteMexApiV10Preview1::IxteMex.Api;
    /// <summary>
    /// Names the property that holds a data class's id.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    internal sealed class IdPropertyAttribute : Attribute
    {
        public IdPropertyAttribute(string propertyName)
        {
            PropertyName = propertyName;
        }

        public string PropertyName { get; }
    }
}
