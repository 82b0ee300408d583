/*
 * Lets remote callers take a license slot for a module and client; null from
 * InitializeLifetimeService keeps the object alive indefinitely.
 */
extern alias IxteMexApiV4;
using IxteMexApiV4::IxteMex.Api.V4;
using System;
using System.Reactive.Disposables;

using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Licensing;
using IxteMex.Api.Extensions;

namespace IxteMex.Api.V4
{
    internal sealed class LicensingService : MarshalByRefObject, IxteMexApiV4::IxteMex.Api.V4.ILicensingService
    {
        public override object InitializeLifetimeService()
        {
            return null;
        }

        public IDisposable AcquireSlot(int moduleId, Guid clientId)
        {
            try
            {
                // The server's license connection is wrapped before it is returned, so the caller
                // receives it as an IDisposable.
                return new RemotableDisposable(ServiceFactory.Instance.License.GetPluralConnection(moduleId, clientId));
            }
            catch (InsufficientLicenseException e)
            {
                // Translates the server's license exception into the API's own, with module,
                // client and reason in the message.
                throw new Exceptions.InsufficientLicenseException(
                    "Cannot acquire slot for module {0} and client {1}: {2}.", moduleId, clientId, e.Reason);
            }
        }
    }
}
