using System;

namespace IxteMex.Api
{
    public interface ILicensingService
    {
        IDisposable AcquireSlot(int moduleId, Guid clientId);
        bool IsEnabled(int moduleId);
    }
}
