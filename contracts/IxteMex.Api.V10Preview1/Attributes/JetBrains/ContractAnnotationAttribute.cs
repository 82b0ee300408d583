using System;

namespace IxteMex.Api.Attributes.JetBrains
{
    /// <summary>
    /// States how a method's output depends on its input, e.g. "order:null => halt".
    /// </summary>
    [AttributeUsage(AttributeTargets.Method, AllowMultiple = true)]
    public sealed class ContractAnnotationAttribute : Attribute
    {
        public ContractAnnotationAttribute(string contract)
        {
            Contract = contract;
        }

        public string Contract { get; }
    }
}
