using System;

namespace Brarovo.Data
{
    /// <summary>
    /// Marks a method of an <see cref="AsyncRequestContractAttribute"/> contract.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method, Inherited = false)]
    public sealed class AsyncContractMethodAttribute : Attribute
    {
    }
}
