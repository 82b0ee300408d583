extern alias IxteMexApiV7;
using System;
using IxteMexApiV7::IxteMex.Api.Exceptions;
using IxteMex.Api.Extensions;
using IxteMexApiV7::IxteMex.Api.Extensions;
using IxteMex.Api.Ipc;

namespace IxteMex.Api.V7
{
    /// <summary>
    /// The service is passed to the plug-in by reference over Remoting, so calls run in the host
    /// process.
    /// </summary>
    sealed class LicensingService : MarshalByRefObject, IxteMexApiV7::IxteMex.Api.ILicensingService
    {
        static readonly log4net.ILog Log = Brarovo.Framework.Common.ILoggingFactoryExtensions.GetLogger<OperationServiceInternal>(Brarovo.Framework.Common.LogFactory.Instance);

        readonly IPluginHost plugin;

        public LicensingService(IPluginHost plugin)
        {
            if( plugin == null )
                throw new ArgumentNullException("plugin");

            this.plugin = plugin;
        }

        /// <summary>
        /// Returning null gives an infinite lease, so the proxy held by the plug-in never expires
        /// while the plug-in is alive.
        /// </summary>
        public override object InitializeLifetimeService()
        {
            return null;
        }

        /// <summary>
        /// Занимает одно из платных соединений указанного модуля.
        /// </summary>
        /// <param name="moduleId">Код модуля.</param>
        /// <param name="clientId">Идентификатор клиента для получения логов о работе слота.</param>
        /// <returns>Объект, при освобождении которого одно платное соединение указанного модуля будет освобождено.</returns>
        /// <exception cref="InsufficientLicenseException">Указанный модуль не лицензирован, или не осталось свободных платных соединений.</exception>
        public IDisposable AcquireSlot(int moduleId, Guid clientId)
        {
            try {
                Log.Debug($"Plugin {plugin.Name} is trying to acquire slot for module {moduleId} and client {clientId}...");
                var slot = Brarovo.CashServer.Services.ServiceFactory.Instance.License.GetPluralConnection(moduleId, clientId);
                // Registering the slot with the plug-in host ties its lifetime to the plug-in, so
                // it is still released if the plug-in never disposes it.
                plugin.AddResource(slot);
                Log.Debug($"The slot has been acquired.");
                // Wrapped so the plug-in can release the slot across the process boundary through
                // a proxy.
                return new RemotableDisposable(slot);
            }
            catch( Brarovo.CashServer.Services.Licensing.InsufficientLicenseException ex ) {
                Log.Debug(ex.Message);
                throw new IxteMexApiV7::IxteMex.Api.Exceptions.InsufficientLicenseException(
                    "Cannot acquire slot for module {0} and client {1}: {2}.",
                    moduleId,
                    clientId,
                    ex.Reason);
            }
        }

        /// <summary>
        /// Проверяет, лицензирован ли указанный модуль.
        /// </summary>
        /// <param name="moduleId">Код модуля.</param>
        /// <returns>True, если указанный модуль лицензирован. Для временно выключенных модулей вернет false.</returns>
        public bool IsEnabled(int moduleId)
        {
            // Null expire date means not licensed; any non-null date counts as enabled here, and
            // no comparison with the current time is made.
            var expireDate = Brarovo.CashServer.Services.ServiceFactory.Instance.License.GetModuleExpireDate(moduleId);
            return expireDate != null;
        }
    }
}
