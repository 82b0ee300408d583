using System;

namespace Brarovo.Framework.Attributes.JetBrains
{
    /// <summary>
    /// States how the marked method's output depends on its input, e.g. "null =&gt; halt".
    /// </summary>
    [AttributeUsage(AttributeTargets.Method, AllowMultiple = true)]
    public sealed class ContractAnnotationAttribute : Attribute
    {
        public ContractAnnotationAttribute(string contract)
            : this(contract, false)
        {
        }

        public ContractAnnotationAttribute(string contract, bool forceFullStates)
        {
            Contract = contract;
            ForceFullStates = forceFullStates;
        }

        public string Contract { get; }

        public bool ForceFullStates { get; }
    }
}
