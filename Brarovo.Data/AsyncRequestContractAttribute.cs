using System;

namespace Brarovo.Data
{
    /// <summary>
    /// Marks a service contract whose methods are called asynchronously through
    /// <see cref="IServiceMethodCall{T}"/>.
    /// </summary>
    [AttributeUsage(AttributeTargets.Interface, Inherited = false)]
    public sealed class AsyncRequestContractAttribute : Attribute
    {
    }
}
