using System;

namespace Brarovo.Framework.Common.Aop
{
    /// <summary>Marks a class as the handler to take for the given service interface.</summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    public sealed class PreferredHandlerAttribute : Attribute
    {
        public PreferredHandlerAttribute(Type handledType)
        {
            HandledType = handledType ?? throw new ArgumentNullException(nameof(handledType));
        }

        /// <summary>The service interface the class handles.</summary>
        public Type HandledType { get; }
    }
}
