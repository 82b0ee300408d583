extern alias IxteMexApiV6;
using IxteMexApiV6::IxteMex.Api.V6;
using System;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Licensing;
using IxteMex.Api.Extensions;

namespace IxteMex.Api.V6
{
	using ILicensingService = IxteMexApiV6::IxteMex.Api.V6.ILicensingService;
	using Exceptions = IxteMexApiV6::IxteMex.Api.Exceptions;
	
	/// <summary>
	/// Сервис для проверки лицензий.
	/// </summary>
	internal sealed class LicensingService : MarshalByRefObject, ILicensingService
	{
		/// <summary>
		/// An infinite lease keeps the service reachable for remote plugins for the process
		/// lifetime.
		/// </summary>
		public override object InitializeLifetimeService()
		{
			return null; // означает "жить вечно"
		}

		/// <summary>
		/// Получает независимый слот модуля <paramref name="moduleId" /> для клиента <paramref name="clientId" />.
		/// Слот освобождается при вызове <see cref="IDisposable.Dispose" />.
		/// </summary>
		/// <param name="moduleId">Идентификатор модуля, для которого запрашивается слот.</param>
		/// <param name="clientId">Идентификатор клиента.</param>
		/// <exception cref="Exceptions.InsufficientLicenseException">Если лицензия не позволяет получить слот.</exception>
		public IDisposable AcquireSlot(int moduleId, Guid clientId)
		{
			try
			{
				// The slot is wrapped so that it can be released across the remoting boundary. It
				// is held until the plugin disposes the returned object.
				return new RemotableDisposable(ServiceFactory.Instance.License.GetPluralConnection(moduleId, clientId));
			}
			catch (InsufficientLicenseException e)
			{
				// The licensing exception is rethrown as the plugin-facing type, with the module,
				// the client and the reason for refusal.
				throw new Exceptions.InsufficientLicenseException("Cannot acquire slot for module {0} and client {1}: {2}.", moduleId, clientId, e.Reason);
			}
		}
	}
}
