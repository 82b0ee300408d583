using System;

namespace IxteMex.Api.V4
{
    /// <summary>
    /// ILicensingService of plug-in API V4 (implemented by LicensingService).
    /// </summary>
    public interface ILicensingService
    {
        IDisposable AcquireSlot(int moduleId, Guid clientId);
    }
}
