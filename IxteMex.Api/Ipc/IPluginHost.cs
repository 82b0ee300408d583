using System;
using IxteMex.Api.Common;
using IxteMex.Api.Licensing;

namespace IxteMex.Api.Ipc
{
    /// <summary>
    /// A plug-in as the API services see it: its name, version and module, what its licence allows,
    /// its authentication, and the resources (subscriptions, registrations) that go with it.
    /// </summary>
    internal interface IPluginHost
    {
        string Name { get; }

        string Version { get; }

        int ModuleId { get; }

        LicensableOperations AllowedOperations { get; }

        IAuthenticationService Authentication { get; }

        /// <summary>
        /// Ties a resource to the plug-in: it is disposed with the plug-in's host.
        /// </summary>
        void AddResource(IDisposable resource);
    }
}
