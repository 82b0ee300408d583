using System;

namespace Brarovo.Framework.Services.Api.Client
{
    /// <summary>
    /// Marks a service interface method with the kind of call it makes on the server and the alias of
    /// the server tool that serves it.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method)]
    public sealed class ServiceMethodCallAttribute : Attribute
    {
        /// <summary>
        /// Alias of the server tool the call goes to (e.g. <see cref="CreateAliasCatalogsTools.Instance"/>).
        /// </summary>
        public string CreateAlias { get; set; }

        public ServiceMethodCallType MethodCallType { get; set; }
    }
}
