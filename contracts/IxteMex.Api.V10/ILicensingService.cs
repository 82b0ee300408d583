using System;

namespace IxteMex.Api
{
    /// <summary>
    /// The plug-in's licence slots: a plural connection to a module for a client, and whether a
    /// module is licensed at all.
    /// </summary>
    public interface ILicensingService
    {
        /// <summary>Takes a slot of the module for the client; disposing the result gives it back.</summary>
        IDisposable AcquireSlot(int moduleId, Guid clientId);

        bool IsEnabled(int moduleId);
    }
}
