using System;

namespace IxteMex.Api.V5
{
    /// <summary>
    /// ILicensingService of plug-in API V5 (implemented by LicensingService).
    /// </summary>
    public interface ILicensingService
    {
        IDisposable AcquireSlot(int moduleId, Guid clientId);
    }
}
