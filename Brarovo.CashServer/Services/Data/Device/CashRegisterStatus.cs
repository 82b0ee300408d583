using System;
using System.Collections.Generic;
using System.Globalization;
using Brarovo.Data;

namespace Brarovo.CashServer.Services.Data.Device
{
    /// <summary>
    /// Статус ККМ
    /// <param>Необязательные поля следует заполнять только при наличии соответствующего признака заполнения</param>
    /// </summary>
    public class CashRegisterStatus : AgentOkDeviceResult
    {
        private int errorCode;
        private bool haveErrorCode;
        private string registerDateTime;
        private bool haveRegisterDateTime;

        private bool isOfdConnected;
        private bool haveIsOfdConnected;
        private int sessionStatus;
        private bool haveSessionStatus;
        private bool restaurantMode;
        private bool haveRestaurantMode;
        private bool offlineMode;
        private bool haveOfflineMode;
        private bool fiscalStorage;
        private bool haveFiscalStorage;
        private string extendedStatus;
        private bool haveExtendedStatus;
        private int ofdResponseCode;
        private bool haveOfdResponseCode;
        private int fnResponseCode;
        private bool haveFnResponseCode;
        private int ofdBufferedDocuments;
        private bool haveOfdBufferedDocuments;
        private int ofdDocumentNumber;
        private bool haveOfdDocumentNumber;
        private int ofdFirstUnsentDocumentNumber;
        private bool haveOfdFirstUnsentDocumentNumber;
        private string ofdUrl;
        private bool haveOfdUrl;
        private string ofdOrgName;
        private bool haveOfdOrgName;
        private string ofdTaxpayerIdNumber;
        private bool haveOfdTaxpayerIdNumber;
        private string ofdSalesAddress;
        private bool haveOfdSalesAddress;
        private string registrationNumber;
        private bool haveRegistrationNumber;
        private string fiscalModuleSerialNumber;
        private bool haveFiscalModuleSerialNumber;
        private string fiscalModuleActivationDate;
        private bool haveFiscalModuleActivationDate;
        private string fiscalModuleExpirationDate;
        private bool haveFiscalModuleExpirationDate;
        private string ofdChequeDateTime;
        private bool haveOfdChequeDateTime;
        private double ofdChequeSum;
        private bool haveOfdChequeSum;
        private string statusBarInfo;
        private bool haveStatusBarInfo;
        private string serialNumber;
        private bool haveSerialNumber;
        private int sessionNumber;
        private bool haveSessionNumber;
        private double salesSumTotal;
        private bool haveSalesSumTotal;
        private double salesSum;
        private bool haveSalesSum;
        private int refundsCount;
        private bool haveRefundsCount;
        private double refundsSum;
        private bool haveRefundsSum;
        private int cancelCount;
        /// <summary>
        /// A single flag covers both CancelCount and CancelSum, which are always reported together.
        /// </summary>
        private double cancelSum;
        private bool haveCancelValues;
        private double cashPaymentSum;
        private bool haveCashPaymentSum;
        private double nonCashPaymentsSum;
        private bool haveNonCashPaymentsSum;
        private int salesCount;
        private bool haveSalesCount;
        private bool nearPaperEnd;
        private bool haveNearPaperEnd;

        /// <summary>
        /// Format shared by parsing and formatting, so a value written with AsString parses back
        /// exactly; for example 2020-01-31 14:05:00.
        /// </summary>
        private const string ParseDtFormat = "yyyy-MM-dd HH:mm:ss";

        public CashRegisterStatus()
        {
        }

        public CashRegisterStatus(Guid? agentId, long localTime, string name, Guid? taskId, bool success, string message, bool warnings, Guid? deviceId)
            : base(agentId, localTime, name, taskId, success, message, warnings, deviceId)
        {
        }

        private List<FiscalModuleWarningInfo> fiscalModuleWarnings;
        private List<FiscalModuleErrorInfo> fiscalModuleErrors;

        /// <summary>
        /// Parsed dates are cached alongside their raw strings so a string is parsed once at most.
        /// </summary>
        private DateTime? cachedRegisterDateTime;
        private DateTime? cachedFiscalModuleActivationDate;
        private DateTime? cachedFiscalModuleExpirationDate;

        /// <summary>
        /// Дата время последнего Z-отчета (по данным ОФД)
        /// </summary>
        public DateTime? RegisterDateTime
        {
            get
            {
                // Parsing is lazy; a string that fails to parse leaves the cache empty, so it is
                // parsed again on every read and null is returned.
                if (haveRegisterDateTime && !cachedRegisterDateTime.HasValue)
                {
                    cachedRegisterDateTime = Parse(registerDateTime);
                }
                return cachedRegisterDateTime;
            }
            set
            {
                // Setting a value keeps the flag, cache and string in step; setting null clears
                // the flag and stores an empty string.
                if (value.HasValue)
                {
                    haveRegisterDateTime = true;
                    cachedRegisterDateTime = value;
                    registerDateTime = AsString(value.Value);
                }
                else
                {
                    haveRegisterDateTime = false;
                    cachedRegisterDateTime = null;
                    registerDateTime = string.Empty;
                }
            }
        }

        /// <summary>
        /// Признак наличия кода ошибки
        /// </summary>
        public bool HaveErrorCode
        {
            get { return haveErrorCode; }
            set { haveErrorCode = value; }
        }

        /// <summary>
        /// Код ошибки
        /// </summary>
        public int ErrorCode
        {
            get { return errorCode; }
            set { errorCode = value; }
        }

        /// <summary>
        /// Признак наличия даты-времени последнего Z-отчета
        /// </summary>
        public bool HaveRegisterDateTime
        {
            // Setting this flag directly does not touch the cached date, so turning it off after a
            // date was read does not hide that cached value.
            get { return haveRegisterDateTime; }
            set { haveRegisterDateTime = value; }
        }

        /// <summary>
        /// Признак активности соединения с ОФД
        /// </summary>
        public bool IsOfdConnected
        {
            get { return isOfdConnected; }
            set { isOfdConnected = value; }
        }

        /// <summary>
        /// Признак наличия признака соединения с ОФД
        /// </summary>
        public bool HaveIsOfdConnected
        {
            get { return haveIsOfdConnected; }
            set { haveIsOfdConnected = value; }
        }

        /// <summary>
        /// Статус смены.
        /// </summary>
        public int SessionStatus
        {
            get { return sessionStatus; }
            set { sessionStatus = value; }
        }

        /// <summary>
        /// Признак наличия статуса смены.
        /// </summary>
        public bool HaveSessionStatus
        {
            get { return haveSessionStatus; }
            set { haveSessionStatus = value; }
        }

        /// <summary>
        /// Признак ресторанного режима
        /// </summary>
        public bool RestaurantMode
        {
            get { return restaurantMode; }
            set { restaurantMode = value; }
        }

        /// <summary>
        /// Признак наличия признака ресторанного режима
        /// </summary>
        public bool HaveRestaurantMode
        {
            get { return haveRestaurantMode; }
            set { haveRestaurantMode = value; }
        }

        /// <summary>
        /// Признак автономного режима
        /// </summary>
        public bool OfflineMode
        {
            get { return offlineMode; }
            set { offlineMode = value; }
        }

        /// <summary>
        /// Признак наличия признака автономного режима
        /// </summary>
        public bool HaveOfflineMode
        {
            get { return haveOfflineMode; }
            set { haveOfflineMode = value; }
        }

        /// <summary>
        /// Признак использования фискального хранилища
        /// </summary>
        public bool FiscalStorage
        {
            get { return fiscalStorage; }
            set { fiscalStorage = value; }
        }

        /// <summary>
        /// Признак наличия признака использования фискального хранилища
        /// </summary>
        public bool HaveFiscalStorage
        {
            get { return haveFiscalStorage; }
            set { haveFiscalStorage = value; }
        }

        /// <summary>
        /// Внутренний статус накопителя
        /// </summary>
        public string ExtendedStatus
        {
            get { return extendedStatus; }
            set { extendedStatus = value; }
        }

        /// <summary>
        /// Признак наличия внутреннего статуса накопителя
        /// </summary>
        public bool HaveExtendedStatus
        {
            get { return haveExtendedStatus; }
            set { haveExtendedStatus = value; }
        }

        /// <summary>
        /// Ответ ОФД (показывает ввод в эксплуатацию – 5200)
        /// </summary>
        public int OfdResponseCode
        {
            get { return ofdResponseCode; }
            set { ofdResponseCode = value; }
        }

        /// <summary>
        /// Признак наличия ответа ОФД
        /// </summary>
        public bool HaveOfdResponseCode
        {
            get { return haveOfdResponseCode; }
            set { haveOfdResponseCode = value; }
        }

        /// <summary>
        /// Кода ошибки ФН
        /// </summary>
        public int FnResponseCode
        {
            get { return fnResponseCode; }
            set { fnResponseCode = value; }
        }

        /// <summary>
        /// Признак наличия кода ошибки ФН
        /// </summary>
        public bool HaveFnResponseCode
        {
            get { return haveFnResponseCode; }
            set { haveFnResponseCode = value; }
        }

        /// <summary>
        /// Количество документов для ОФД
        /// </summary>
        public int OfdBufferedDocuments
        {
            get { return ofdBufferedDocuments; }
            set { ofdBufferedDocuments = value; }
        }

        /// <summary>
        /// Признак наличия количества документов для ОФД
        /// </summary>
        public bool HaveOfdBufferedDocuments
        {
            get { return haveOfdBufferedDocuments; }
            set { haveOfdBufferedDocuments = value; }
        }

        /// <summary>
        /// Номер документа для ОФД
        /// </summary>
        public int OfdDocumentNumber
        {
            get { return ofdDocumentNumber; }
            set { ofdDocumentNumber = value; }
        }

        /// <summary>
        /// Признак наличия номера документа для ОФД
        /// </summary>
        public bool HaveOfdDocumentNumber
        {
            get { return haveOfdDocumentNumber; }
            set { haveOfdDocumentNumber = value; }
        }

        /// <summary>
        /// Номер первого неотправленного документа для ОФД
        /// </summary>
        public int OfdFirstUnsentDocumentNumber
        {
            get { return ofdFirstUnsentDocumentNumber; }
            set { ofdFirstUnsentDocumentNumber = value; }
        }

        /// <summary>
        /// Признак наличия номера первого неотправленного документа для ОФД
        /// </summary>
        public bool HaveOfdFirstUnsentDocumentNumber
        {
            get { return haveOfdFirstUnsentDocumentNumber; }
            set { haveOfdFirstUnsentDocumentNumber = value; }
        }

        /// <summary>
        /// URL-адрес ОФД
        /// </summary>
        public string OfdUrl
        {
            get { return ofdUrl; }
            set { ofdUrl = value; }
        }

        /// <summary>
        /// Признак наличия URL-адрес ОФД
        /// </summary>
        public bool HaveOfdUrl
        {
            get { return haveOfdUrl; }
            set { haveOfdUrl = value; }
        }

        /// <summary>
        /// Наименование ОФД
        /// </summary>
        public string OfdOrgName
        {
            get { return ofdOrgName; }
            set { ofdOrgName = value; }
        }

        /// <summary>
        /// Признак наличия наименования ОФД
        /// </summary>
        public bool HaveOfdOrgName
        {
            get { return haveOfdOrgName; }
            set { haveOfdOrgName = value; }
        }

        /// <summary>
        /// ИНН ОФД
        /// </summary>
        public string OfdTaxpayerIdNumber
        {
            get { return ofdTaxpayerIdNumber; }
            set { ofdTaxpayerIdNumber = value; }
        }

        /// <summary>
        /// Признак наличия ИНН ОФД
        /// </summary>
        public bool HaveOfdTaxpayerIdNumber
        {
            get { return haveOfdTaxpayerIdNumber; }
            set { haveOfdTaxpayerIdNumber = value; }
        }

        /// <summary>
        /// Адрес расчётов
        /// </summary>
        public string OfdSalesAddress
        {
            get { return ofdSalesAddress; }
            set { ofdSalesAddress = value; }
        }

        /// <summary>
        /// Признак наличия Адреса расчётов
        /// </summary>
        public bool HaveOfdSalesAddress
        {
            get { return haveOfdSalesAddress; }
            set { haveOfdSalesAddress = value; }
        }

        /// <summary>
        /// Регистрационный номер ККТ
        /// </summary>
        public string RegistrationNumber
        {
            get { return registrationNumber; }
            set { registrationNumber = value; }
        }

        /// <summary>
        /// Признак наличия регистрационного номера ККТ
        /// </summary>
        public bool HaveRegistrationNumber
        {
            get { return haveRegistrationNumber; }
            set { haveRegistrationNumber = value; }
        }

        /// <summary>
        /// Заводской номер фискального модуля
        /// </summary>
        public string FiscalModuleSerialNumber
        {
            get { return fiscalModuleSerialNumber; }
            set { fiscalModuleSerialNumber = value; }
        }

        /// <summary>
        /// Признак наличия заводского номера фискального модуля
        /// </summary>
        public bool HaveFiscalModuleSerialNumber
        {
            get { return haveFiscalModuleSerialNumber; }
            set { haveFiscalModuleSerialNumber = value; }
        }

        /// <summary>
        /// Дата активации фискального модуля
        /// </summary>
        public DateTime? FiscalModuleActivationDate
        {
            get
            {
                // The same lazy parsing and caching rules apply as for RegisterDateTime.
                if (haveFiscalModuleActivationDate && !cachedFiscalModuleActivationDate.HasValue)
                {
                    cachedFiscalModuleActivationDate = Parse(fiscalModuleActivationDate);
                }
                return cachedFiscalModuleActivationDate;
            }
            set
            {
                if (value.HasValue)
                {
                    haveFiscalModuleActivationDate = true;
                    cachedFiscalModuleActivationDate = value;
                    fiscalModuleActivationDate = AsString(value.Value);
                }
                else
                {
                    haveFiscalModuleActivationDate = false;
                    cachedFiscalModuleActivationDate = null;
                    fiscalModuleActivationDate = string.Empty;
                }
            }
        }
        
        /// <summary>
        /// Признак наличия даты активации фискального модуля
        /// </summary>
        public bool HaveFiscalModuleActivationDate
        {
            get { return haveFiscalModuleActivationDate; }
            set { haveFiscalModuleActivationDate = value; }
        }

        /// <summary>
        /// Дата окончания действия фискального модуля
        /// </summary>
        public DateTime? FiscalModuleExpirationDate
        {
            get
            {
                // The same lazy parsing and caching rules apply as for RegisterDateTime.
                if (haveFiscalModuleExpirationDate && !cachedFiscalModuleExpirationDate.HasValue)
                {
                    cachedFiscalModuleExpirationDate = Parse(fiscalModuleExpirationDate);
                }
                return cachedFiscalModuleExpirationDate;
            }
            set
            {
                if (value.HasValue)
                {
                    haveFiscalModuleExpirationDate = true;
                    cachedFiscalModuleExpirationDate = value;
                    fiscalModuleExpirationDate = AsString(value.Value);
                }
                else
                {
                    haveFiscalModuleExpirationDate = false;
                    cachedFiscalModuleExpirationDate = null;
                    fiscalModuleExpirationDate = string.Empty;
                }
            }
        }

        /// <summary>
        /// Признак наличия даты окончания действия фискального модуля
        /// </summary>
        public bool HaveFiscalModuleExpirationDate
        {
            get { return haveFiscalModuleExpirationDate; }
            set { haveFiscalModuleExpirationDate = value; }
        }

        /// <summary>
        /// Дата-время первого неотправленного в ОФД чека
        /// </summary>
        public string OfdChequeDateTime
        {
            // Unlike the fiscal module dates, this one is kept as a raw string and never parsed.
            get { return ofdChequeDateTime; }
            set { ofdChequeDateTime = value; }
        }

        /// <summary>
        /// Признак наличия даты-времени первого неотправленного в ОФД чека
        /// </summary>
        public bool HaveOfdChequeDateTime
        {
            get { return haveOfdChequeDateTime; }
            set { haveOfdChequeDateTime = value; }
        }

        /// <summary>
        /// Сумма первого неотправленного в ОФД чека
        /// </summary>
        public double OfdChequeSum
        {
            get { return ofdChequeSum; }
            set { ofdChequeSum = value; }
        }

        /// <summary>
        /// Признак наличия суммы первого неотправленного в ОФД чека
        /// </summary>
        public bool HaveOfdChequeSum
        {
            get { return haveOfdChequeSum; }
            set { haveOfdChequeSum = value; }
        }

        /// <summary>
        /// Строка состояния остатка памяти ЭКЛЗ
        /// </summary>
        public string StatusBarInfo
        {
            get { return statusBarInfo; }
            set { statusBarInfo = value; }
        }

        /// <summary>
        /// Признак наличия строки состояния остатка памяти ЭКЛЗ
        /// </summary>
        public bool HaveStatusBarInfo
        {
            get { return haveStatusBarInfo; }
            set { haveStatusBarInfo = value; }
        }

        /// <summary>
        /// Заводской номер ККМ
        /// </summary>
        public string SerialNumber
        {
            get { return serialNumber; }
            set { serialNumber = value; }
        }

        /// <summary>
        /// Признак наличия заводского номера ККМ
        /// </summary>
        public bool HaveSerialNumber
        {
            get { return haveSerialNumber; }
            set { haveSerialNumber = value; }
        }

        /// <summary>
        /// Номер текущей смены
        /// </summary>
        public int SessionNumber
        {
            get { return sessionNumber; }
            set { sessionNumber = value; }
        }

        /// <summary>
        /// Признак наличия номера текущей смены
        /// </summary>
        public bool HaveSessionNumber
        {
            get { return haveSessionNumber; }
            set { haveSessionNumber = value; }
        }

        /// <summary>
        /// Выручка за смену
        /// </summary>
        public double SalesSumTotal
        {
            get { return salesSumTotal; }
            set { salesSumTotal = value; }
        }
        
        /// <summary>
        /// Признак наличия Выручка за смену
        /// </summary>
        public bool HaveSalesSumTotal
        {
            get { return haveSalesSumTotal; }
            set { haveSalesSumTotal = value; }
        }

        /// <summary>
        /// Выручка за смену по приходным чекам
        /// </summary>
        public double SalesSum
        {
            get { return salesSum; }
            set { salesSum = value; }
        }

        /// <summary>
        /// Признак наличия Выручка за смену по приходным чекам
        /// </summary>
        public bool HaveSalesSum
        {
            get { return haveSalesSum; }
            set { haveSalesSum = value; }
        }

        /// <summary>
        /// Количество чеков возвратов за смену
        /// </summary>
        public int RefundsCount
        {
            get { return refundsCount; }
            set { refundsCount = value; }
        }

        /// <summary>
        /// Признак наличия Количество чеков возвратов за смену
        /// </summary>
        public bool HaveRefundsCount
        {
            get { return haveRefundsCount; }
            set { haveRefundsCount = value; }
        }

        /// <summary>
        /// Выручка за смену за возвраты
        /// </summary>
        public double RefundsSum
        {
            get { return refundsSum; }
            set { refundsSum = value; }
        }

        /// <summary>
        /// Признак наличия Выручка за смену за возвраты
        /// </summary>
        public bool HaveRefundsSum
        {
            get { return haveRefundsSum; }
            set { haveRefundsSum = value; }
        }

        /// <summary>
        /// Количество чеков отмен
        /// </summary>
        public int CancelCount
        {
            get { return cancelCount; }
            set { cancelCount = value; }
        }

        /// <summary>
        /// Сумма отмен
        /// </summary>
        public double CancelSum
        {
            get { return cancelSum; }
            set { cancelSum = value; }
        }

        /// <summary>
        /// Признак наличия Количество чеков отмен и сумма отмен
        /// </summary>
        public bool HaveCancelValues
        {
            get { return haveCancelValues; }
            set { haveCancelValues = value; }
        }

        /// <summary>
        /// Сумма оплат наличными
        /// </summary>
        public double CashPaymentSum
        {
            get { return cashPaymentSum; }
            set { cashPaymentSum = value; }
        }

        /// <summary>
        /// Признак наличия Сумма оплат наличными
        /// </summary>
        public bool HaveCashPaymentSum
        {
            get { return haveCashPaymentSum; }
            set { haveCashPaymentSum = value; }
        }

        /// <summary>
        /// Сумма оплат НЕ наличными
        /// </summary>
        public double NonCashPaymentsSum
        {
            get { return nonCashPaymentsSum; }
            set { nonCashPaymentsSum = value; }
        }

        /// <summary>
        /// Признак наличия Сумма оплат НЕ наличными
        /// </summary>
        public bool HaveNonCashPaymentsSum
        {
            get { return haveNonCashPaymentsSum; }
            set { haveNonCashPaymentsSum = value; }
        }

        /// <summary>
        /// Количество продаж за смену по приходным чекам
        /// </summary>
        public int SalesCount
        {
            get { return salesCount; }
            set { salesCount = value; }
        }

        /// <summary>
        /// Признак наличия Количества продаж за смену по приходным чекам
        /// </summary>
        public bool HaveSalesCount
        {
            get { return haveSalesCount; }
            set { haveSalesCount = value; }
        }

        /// <summary>
        /// Признак возможно окончания бумаги готовится к окончанию
        /// </summary>
        public bool NearPaperEnd
        {
            get { return nearPaperEnd; }
            set { nearPaperEnd = value; }
        }

        /// <summary>
        /// Признак наличия признака возможно окончания бумаги
        /// </summary>
        public bool HaveNearPaperEnd
        {
            get { return haveNearPaperEnd; }
            set { haveNearPaperEnd = value; }
        }

        /// <summary>
        /// Предупреждения
        /// </summary>
        public List<FiscalModuleWarningInfo> FiscalModuleWarnings
        {
            // These lists are null until they are assigned; they have no Have flag.
            get { return fiscalModuleWarnings; }
            set { fiscalModuleWarnings = value; }
        }

        /// <summary>
        /// Ошибки
        /// </summary>
        public List<FiscalModuleErrorInfo> FiscalModuleErrors
        {
            get { return fiscalModuleErrors; }
            set { fiscalModuleErrors = value; }
        }

        private static DateTime? Parse(string value)
        {
            DateTime result;
            // Only the exact format under the invariant culture is accepted; any other layout, or
            // a null or empty string, gives null.
            if (!DateTime.TryParseExact(value, ParseDtFormat, CultureInfo.InvariantCulture, DateTimeStyles.None, out result))
            {
                return null;
            }
            return result;
        }

        private static string AsString(DateTime value)
        {
            return value.ToString(ParseDtFormat, CultureInfo.InvariantCulture);
        }
    }

    /// <summary>
    /// State of a device as reported with its settings.
    /// </summary>
    public sealed class DeviceInfo
    {
        public DeviceSettings Settings { get; set; }

        public DeviceStateCode StateCode { get; set; }

        public string StateDescription { get; set; }

        public string Status { get; set; }
    }

    public class FiscalModuleErrorInfo
    {
        public FiscalModuleErrorCode Code { get; set; }

        public string Message { get; set; }
    }

    public class FiscalModuleWarningInfo
    {
        public FiscalModuleWarningCode Code { get; set; }

        public string Message { get; set; }
    }
}
