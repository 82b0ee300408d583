using System;

namespace IxteMex.Api.V6
{
    /// <summary>
    /// ILicensingService of plug-in API V6 (implemented by LicensingService).
    /// </summary>
    public interface ILicensingService
    {
        IDisposable AcquireSlot(int moduleId, Guid clientId);
    }
}
