using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using IpcServiceFramework.Interfaces;
using Brarovo.CashServer.Services.Core;
using Brarovo.Data;

namespace Brarovo.CashServer.Services.Licensing
{
    /// <summary>
    /// Why a licence request was refused: no licence, the licence has expired, the connection
    /// limit is reached, the limit is used up by other terminals, the module is not enabled, or
    /// too few slots are left.
    /// </summary>
    public enum RejectReason
    {
        Unlicensed,
        Expired,
        Exceeded,
        Locked,
        NotEnabled,
        NotEnough
    }

    /// <summary>
    /// Контроллер приема-выдачи лицензий
    /// </summary>
    public interface ILicensingService : IInitable, IDisposable, IHostedRemoteService
    {
        /// <summary>
        /// Открыть одно подключение к лицензируемому модулю
        /// </summary>
        /// <param name="moduleId">Номер модуля</param>
        /// <returns>Интерфейс разрыва подключения</returns>
        IDisposable GetPluralConnection(int moduleId, Guid? clientId = null);

        /// <summary>
        /// Может ли клиент
        /// </summary>
        /// <param name="moduleId">Номер модуля</param>
        /// <param name="clientId">ид клиента еще раз</param>
        /// <returns>Описание причины если отказано, null - если открыт</returns>
        string CheckPluralConnection(int moduleId, Guid clientId);

        /// <summary>
        /// Открыть комплекс монопольных лицензий
        /// </summary>
        /// <param name="moduleIds">Набор номеров модулей</param>
        /// <returns>Интерфейс разрыва подключения</returns>
        Task<IDisposable> GetSingularConnections(params int[] moduleIds);

        /// <summary>
        /// Получить дату окончания работы модуля
        /// </summary>
        /// <param name="moduleId">Номер модуля в списке(с единицы)</param>
        /// <returns>Дата окончательной блокировки работы влючая сам факт блокировки подключения</returns>
        DateTime? GetModuleExpireDate(int moduleId);

        /// <summary>
        /// Истинно когда есть доставка
        /// </summary>
        bool IsDeliveryEnabled { get; }

        /// <summary>
        /// Истинно если есть кухня
        /// </summary>
        bool IsKitchenEnabled { get; }

        /// <summary>
        /// Истинно если есть система учета остатков
        /// </summary>
        bool IsProductStocksEnabled { get; }

        /// <summary>
        /// Истинно если есть модуль в лицензии
        /// </summary>
        bool IsModulePresent(int moduleId);

        /// <summary>
        /// Истинно если есть модуль "Разработчик расширений"
        /// </summary>
        bool IsPluginDeveloperModulePresent();

        /// <summary>
        /// Проверка лицензированности сервера для продолжения работы
        /// </summary>
        bool IsServerLockedByDemoRestrictions();

        /// <summary>
        /// Возвращает имя клиента по лицензии
        /// </summary>
        string GetCompanyName();

        /// <summary>
        /// Возвращает организацию оплатившую поддержку
        /// </summary>
        /// <returns></returns>
        int? GetCrmOrganizationId();

        /// <summary>
        /// Возвращает серийник
        /// </summary>
        string GetSerialNumber();

        /// <summary>
        /// Возвращает текст всей полученной лицензии
        /// </summary>
        string GetLicenseText();

        /// <summary>
        /// Возвращает текст региональных возможностей, разрешенных для данного сервера
        /// </summary>
        string GetEnabledRegionalFeaturesText();

        /// <summary>
        /// Возвращает true, если доступна региональная возможность в данный момент.
        /// </summary>
        /// <param name="feature">Проверяемая возможность.</param>
        bool IsRegionalFeatureAllowed(RegionalFeatureId feature);

        /// <summary>
        /// Возвращает информацию об использовании лицензии на данному моменту
        /// </summary>
        /// <returns>Сведения об использовании лицензии на данный момент</returns>
        LicenseUsageDiagnosticInfo GetUsageInfo();

        /// <summary>
        /// Возвращает список ключей лицензирования
        /// </summary>
        IReadOnlyList<string> GetCertificateKeys();

        /// <summary>
        /// Get HostId text representation of big number
        /// </summary>
        /// <returns>HostId from license</returns>
        string GetLicenseHardwareId();

        /// <summary>
        /// Истинно если есть модуль присутствует в лицензии и он активный, например, для BGR_FF_12_2018.
        /// </summary>
        /// <param name="moduleid">ID module</param>
        /// <returns>Истинно если есть необходимый модуль.</returns>
        bool IsBulgarianModuleActive(int moduleid);

        /// <summary>
        /// Истинно если есть e-invoice для Болгарии.
        /// </summary>
        /// <returns>Истинно если есть e-invoice для Болгарии.</returns>
        bool IsBulgarianEInvoiceActive();

        /// <summary>
        /// Истинно если есть e-invoice для Италии.
        /// </summary>
        /// <returns>Истинно если есть e-invoice для Италии.</returns>
        bool IsItalianEInvoiceActive();

        /// <summary>
        /// Истинно если есть e-invoice для Польши.
        /// </summary>
        /// <returns>Истинно если есть e-invoice для Польши.</returns>
        bool IsPolishEInvoiceActive();

        /// <summary>
        /// Истинно если первоначальное выставление счёта (868) для Португалии.
        /// </summary>
        /// <returns>Истинно если первоначальное выставление счёта для Португалии.</returns>
        bool IsPortugalInvoiceActive();

        /// <summary>
        /// Истинно если есть e-invoice для Испании.
        /// </summary>
        /// <returns>Истинно если есть e-invoice для Испании.</returns>
        bool IsSpanishEInvoiceActive();

        /// <summary>
        /// Истинно если есть Optopop для гонконга.
        /// </summary>
        /// <returns>Истинно если есть Optopop для гонконга.</returns>
        bool IsSplitBillBetweenGuestsActiveByModuleId(int moduleid);

        /// <summary>
        /// Истинно если есть Optopop для гонконга.
        /// </summary>
        /// <returns>Истинно если есть Optopop для гонконга.</returns>
        bool IsSplitBillBetweenGuestsActive();

        /// <summary>
        /// Истинно если есть поддержка партионного учета
        /// </summary>
        bool IsMultiQtyMarksActive { get; }

        /// <summary>
        /// Информация по лицензии о типе страницы для блокировки
        /// </summary>
        BlockPageType BlockPage { get; }

        /// <summary>
        /// Получение внешнего json поля лицензии
        /// </summary>
        string GetLicenseExtensionData(string moduleId);
    }
}
