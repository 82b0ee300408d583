/*
 * Lets remote callers acquire a license slot for a module and client. The slot is wrapped in
 * RemotableDisposable so the caller releases it by disposing it. When the license is insufficient,
 * the error is rethrown as the API's own InsufficientLicenseException, with the module, the client
 * and the reason in its message.
 */
extern alias IxteMexApiV5;
using IxteMexApiV5::IxteMex.Api.V5;
using System;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Licensing;
using IxteMex.Api.Extensions;

namespace IxteMex.Api.V5
{
    internal sealed class LicensingService : MarshalByRefObject, IxteMexApiV5::IxteMex.Api.V5.ILicensingService
    {
        public override object InitializeLifetimeService()
        {
            return null;
        }

        public IDisposable AcquireSlot(int moduleId, Guid clientId)
        {
            try
            {
                return new RemotableDisposable(ServiceFactory.Instance.License.GetPluralConnection(moduleId, clientId));
            }
            catch (InsufficientLicenseException exception)
            {
                throw new Exceptions.InsufficientLicenseException("Cannot acquire slot for module {0} and client {1}: {2}.",
                    moduleId, clientId, exception.Reason);
            }
        }
    }
}
