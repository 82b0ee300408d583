using System;

namespace Brarovo.Framework.Common.DependencyInjection
{
    /// <summary>The service provider of the built host, set once the host is built.</summary>
    public static class RuntimeProxyContainer
    {
        public static IServiceProvider Services { get; set; }
    }
}
