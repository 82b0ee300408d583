using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Brarovo.Framework.Common.XmlSerialization.DeserializationContexts;
using Brarovo.Framework.Data;

namespace Brarovo.Data.V3
{
// ReSharper disable All
/// <summary>
/// Предоставляет методы для работы с отчетами складского учета.
/// </summary>
	internal class StoreReportsService : IStoreReportsService
	{
		private readonly RemoteMethodCaller addCustomSummaryReportSettingsCaller;
		private readonly RemoteMethodCaller addStoreReportManagerSetupCaller;
		private readonly RemoteMethodCaller getCalculationCardReportsCaller;
		private readonly RemoteMethodCaller getChequeReportCaller;
		private readonly RemoteMethodCaller getCounteragentReportCaller;
		private readonly RemoteMethodCaller getCustomStoreOperationsReportCaller;
		private readonly RemoteMethodCaller getIncomingInvoiceReportCaller;
		private readonly RemoteMethodCaller getStoreOperationsReportCaller;
		private readonly RemoteMethodCaller getStoreTurnoverReportCaller;
		private readonly RemoteMethodCaller removeCustomReportSettingsCaller;
		private readonly RemoteMethodCaller removeStoreReportManagerSetupCaller;
		/// <summary>
		/// Each caller is built once here and reused by all three forms of the same operation: a
		/// deferred call, a callback call and a task. The argument list on a caller is set only in
		/// this constructor, so that list is the one contract every overload must follow.
		/// </summary>
		internal StoreReportsService()
		{
			// The service name and method name are sent as given and must match the server's
			// remote method exactly, including the lowercase first letter. A rename on this side
			// without one on the server breaks only this operation.
			addCustomSummaryReportSettingsCaller = new RemoteMethodCaller("StoreReportsService", "addCustomSummaryReportSettings");
			// The argument is declared as ByValue of the settings, not as the plain settings type
			// that removeCustomReportSettings declares. The add overloads must therefore keep
			// passing the wrapper, while removal passes the bare object.
			addCustomSummaryReportSettingsCaller.AddArg("reportSettings", typeof(ByValue<StoreSummaryReportSettings>));
			// Arguments are positional: the order of the AddArg calls below must match the order
			// of the values in CreateCall, CallAsync and Call. Swapping two arguments of the same
			// type, such as name and layout, compiles and runs but sends each value under the
			// other's name.
			addStoreReportManagerSetupCaller = new RemoteMethodCaller("StoreReportsService", "addStoreReportManagerSetup");
			addStoreReportManagerSetupCaller.AddArg("name", typeof(string));
			addStoreReportManagerSetupCaller.AddArg("layout", typeof(string));
			// A User is passed here as the creator of the saved layout. The shared flag that
			// follows is a separate argument, so the two must stay in this order.
			addStoreReportManagerSetupCaller.AddArg("user", typeof(User));
			addStoreReportManagerSetupCaller.AddArg("shared", typeof(bool));
			// The same StoreReportManagerSetupType is declared for removeStoreReportManagerSetup.
			// Name and type together are what the removal call passes to pick a record.
			addStoreReportManagerSetupCaller.AddArg("type", typeof(StoreReportManagerSetupType));
			getCalculationCardReportsCaller = new RemoteMethodCaller("StoreReportsService", "getCalculationCardReports");
			getCalculationCardReportsCaller.AddArg("department", typeof(DepartmentEntity));
			getCalculationCardReportsCaller.AddArg("productList", typeof(List<Product>));
			// Both bounds are declared as nullable DateTime, so a missing date is sent as null
			// rather than as a default date. The same holds for every dateFrom and dateTo declared
			// in this constructor.
			getCalculationCardReportsCaller.AddArg("dateFrom", typeof(DateTime?));
			getCalculationCardReportsCaller.AddArg("dateTo", typeof(DateTime?));
			getChequeReportCaller = new RemoteMethodCaller("StoreReportsService", "getChequeReport");
			// The cheque and incoming-invoice reports take one DateInterval instead of two
			// nullable dates. Callers of these two operations cannot leave one bound open the way
			// the other reports allow.
			getChequeReportCaller.AddArg("dateInterval", typeof(DateInterval));
			getChequeReportCaller.AddArg("detalization", typeof(ChequeReportDetalizationType));
			getChequeReportCaller.AddArg("ordersType", typeof(ChequeReportOrderType));
			// groups is declared as a HashSet of Group. The value passed must have this declared
			// type, not just any collection of groups.
			getChequeReportCaller.AddArg("groups", typeof(HashSet<Group>));
			getCounteragentReportCaller = new RemoteMethodCaller("StoreReportsService", "getCounteragentReport");
			getCounteragentReportCaller.AddArg("dateFrom", typeof(DateTime?));
			getCounteragentReportCaller.AddArg("dateTo", typeof(DateTime?));
			getCounteragentReportCaller.AddArg("user", typeof(User));
			getCustomStoreOperationsReportCaller = new RemoteMethodCaller("StoreReportsService", "getCustomStoreOperationsReport");
			getCustomStoreOperationsReportCaller.AddArg("dateFrom", typeof(DateTime?));
			getCustomStoreOperationsReportCaller.AddArg("dateTo", typeof(DateTime?));
			getCustomStoreOperationsReportCaller.AddArg("filter", typeof(StoreOperationsReportFilter));
			getCustomStoreOperationsReportCaller.AddArg("grouping", typeof(StoreOperationsReportGrouping));
			getIncomingInvoiceReportCaller = new RemoteMethodCaller("StoreReportsService", "getIncomingInvoiceReport");
			getIncomingInvoiceReportCaller.AddArg("dateInterval", typeof(DateInterval));
			// stores is declared as ICollection of Store here and in the turnover report, but as a
			// HashSet in getStoreOperationsReport. The public signatures follow these declared
			// types one to one.
			getIncomingInvoiceReportCaller.AddArg("stores", typeof(ICollection<Store>));
			getIncomingInvoiceReportCaller.AddArg("groupType", typeof(InvoiceReportGroupType));
			getStoreOperationsReportCaller = new RemoteMethodCaller("StoreReportsService", "getStoreOperationsReport");
			getStoreOperationsReportCaller.AddArg("dateFrom", typeof(DateTime?));
			getStoreOperationsReportCaller.AddArg("dateTo", typeof(DateTime?));
			getStoreOperationsReportCaller.AddArg("stores", typeof(HashSet<Store>));
			getStoreOperationsReportCaller.AddArg("documentTypes", typeof(List<DocumentType>));
			// The two flags at the end of this list are both bool and sit next to each other.
			// Reordering them here without also reordering every call site swaps product
			// detalization with cost corrections without any error.
			getStoreOperationsReportCaller.AddArg("productDetalization", typeof(bool));
			getStoreOperationsReportCaller.AddArg("showCostCorrections", typeof(bool));
			getStoreTurnoverReportCaller = new RemoteMethodCaller("StoreReportsService", "getStoreTurnoverReport");
			getStoreTurnoverReportCaller.AddArg("dateFrom", typeof(DateTime?));
			getStoreTurnoverReportCaller.AddArg("dateTo", typeof(DateTime?));
			getStoreTurnoverReportCaller.AddArg("stores", typeof(ICollection<Store>));
			getStoreTurnoverReportCaller.AddArg("counteragents", typeof(ICollection<User>));
			getStoreTurnoverReportCaller.AddArg("category", typeof(ProductCategory));
			// extendReport is the last of six positional arguments. The turnover overloads pass
			// the same six values in this order.
			getStoreTurnoverReportCaller.AddArg("extendReport", typeof(bool));
			removeCustomReportSettingsCaller = new RemoteMethodCaller("StoreReportsService", "removeCustomReportSettings");
			removeCustomReportSettingsCaller.AddArg("reportSettings", typeof(StoreSummaryReportSettings));
			removeStoreReportManagerSetupCaller = new RemoteMethodCaller("StoreReportsService", "removeStoreReportManagerSetup");
			removeStoreReportManagerSetupCaller.AddArg("name", typeof(string));
			removeStoreReportManagerSetupCaller.AddArg("type", typeof(StoreReportManagerSetupType));
		}

		/// <summary>
/// Сохранить настройки пользовательского отчета
/// </summary>
/// <param name="reportSettings">настройки назчета для сохранения</param>
		public IServiceMethodCall<object> AddCustomSummaryReportSettings(ByValue<StoreSummaryReportSettings> reportSettings)
		{
			// This form only creates a call object carrying the argument. The return type object
			// means the operation yields no useful result.
			return addCustomSummaryReportSettingsCaller.CreateCall<object>(reportSettings);
		}

		/// <summary>
/// Создает запись о складском отчете с заданными параметрами.
/// </summary>
/// <param name="name">Отображаемое имя отчета.</param>
/// <param name="layout">Содержимое конфигурации отчета.</param>
/// <param name="user">Пользователь, который создал отчет.</param>
/// <param name="shared">Признак общедоступности отчета.</param>
/// <param name="type">Тип отчета.</param>
		public IServiceMethodCall<object> AddStoreReportManagerSetup(string name, string layout, User user, bool shared, StoreReportManagerSetupType type)
		{
			return addStoreReportManagerSetupCaller.CreateCall<object>(name, layout, user, shared, type);
		}

		/// <summary>
/// Возвращает отчеты по калькуляционным картам для списка продуктов, доступных в заданном подразделении, за указанный временной интервал.
/// </summary>
/// <param name="department">Подразделение, для которого осуществляется поиск продуктов и рассчитываются калькуляционные карты.</param>
/// <param name="productList">Список продуктов, от которых строятся калькуляционные карты.</param>
/// <param name="dateFrom">Начало временного интервала.</param>
/// <param name="dateTo">Окончание временного интервала.</param>
		public IServiceMethodCall<List<OP1ReportData>> GetCalculationCardReports(DepartmentEntity department, List<Product> productList, DateTime? dateFrom, DateTime? dateTo)
		{
			return getCalculationCardReportsCaller.CreateCall<List<OP1ReportData>>(department, productList, dateFrom, dateTo);
		}

		/// <summary>
/// Возвращает чековый складской отчет, построенный на основе заданных параметров.
/// </summary>
/// <param name="dateInterval">Временной интервал.</param>
/// <param name="detalization">Уровень детализации отчета.</param>
/// <param name="ordersType">Тип чеков.</param>
/// <param name="groups">Подразделения для отчета.</param>
		public IServiceMethodCall<ChequeReport> GetChequeReport(DateInterval dateInterval, ChequeReportDetalizationType detalization, ChequeReportOrderType ordersType, HashSet<Group> groups)
		{
			return getChequeReportCaller.CreateCall<ChequeReport>(dateInterval, detalization, ordersType, groups);
		}

		/// <summary>
/// Предоставляет отчет по корреспонденту.
/// </summary>
/// <param name="dateFrom">Начало временного интервала.</param>
/// <param name="dateTo">Конец временного интервала.</param>
/// <param name="user">Корреспондент.</param>
		public IServiceMethodCall<CounteragentReport> GetCounteragentReport(DateTime? dateFrom, DateTime? dateTo, User user)
		{
			return getCounteragentReportCaller.CreateCall<CounteragentReport>(dateFrom, dateTo, user);
		}

		/// <summary>
/// Возвращает складской отчет по операциям на склади, построенный в соответствии с заданными параметрами.
/// </summary>
/// <param name="dateFrom">Начало временного интервала.</param>
/// <param name="dateTo">Конец временного интервала.</param>
/// <param name="filter">Фильтр отчета.</param>
/// <param name="grouping">Параметры группировки отчета.</param>
		public IServiceMethodCall<StoreOperationsReport> GetCustomStoreOperationsReport(DateTime? dateFrom, DateTime? dateTo, StoreOperationsReportFilter filter, StoreOperationsReportGrouping grouping)
		{
			return getCustomStoreOperationsReportCaller.CreateCall<StoreOperationsReport>(dateFrom, dateTo, filter, grouping);
		}

		/// <summary>
/// Возвращает отчет по приходным накладным, построенный за указанный временной интервал, на основе того, какие документы удовлетворяются условиям:
/// <br>(1) документ является приходной накладной;</br>
/// <br>(2) дата документа входит в указанный временной интервал или задана вручную между ними;</br>
/// <br>(3) документ был создан на складе, затронутом одной из накладных операций из указанных складов.</br>
/// </summary>
/// <param name="dateInterval">Временной интервал.</param>
/// <param name="stores">Склады.</param>
/// <param name="groupType">Параметры группировки отчета.</param>
		public IServiceMethodCall<InvoiceReport> GetIncomingInvoiceReport(DateInterval dateInterval, ICollection<Store> stores, InvoiceReportGroupType groupType)
		{
			return getIncomingInvoiceReportCaller.CreateCall<InvoiceReport>(dateInterval, stores, groupType);
		}

		/// <summary>
/// Возвращает складской отчет по операциям на складе, построенный за указанный период.
/// </summary>
/// <param name="dateFrom">Дата начала периода выборки данных отчета.</param>
/// <param name="dateTo">Дата конца периода выборки данных отчета.</param>
/// <param name="stores">Склады.</param>
/// <param name="documentTypes">Типы документов.</param>
/// <param name="productDetalization">Выводить ли перечень продуктов, затронутых операцией.</param>
/// <param name="showCostCorrections">Выводить ли перечень корректировок себестоимости для операций удаления продуктов.</param>
		public IServiceMethodCall<StoreOperationsReport> GetStoreOperationsReport(DateTime? dateFrom, DateTime? dateTo, HashSet<Store> stores, List<DocumentType> documentTypes, bool productDetalization, bool showCostCorrections)
		{
			return getStoreOperationsReportCaller.CreateCall<StoreOperationsReport>(dateFrom, dateTo, stores, documentTypes, productDetalization, showCostCorrections);
		}

		/// <summary>
/// Возвращает отчет по товарным отчетам.
/// </summary>
/// <param name="dateFrom">Начало временного интервала.</param>
/// <param name="dateTo">Окончание временного интервала.</param>
/// <param name="stores">Склады.</param>
/// <param name="counteragents">Корреспонденты.</param>
/// <param name="category">Категория.</param>
/// <param name="extendReport">Признак того, будет ли отчет включать в себя информацию в разрезе группы товара.</param>
		public IServiceMethodCall<StoreTurnoverReport> GetStoreTurnoverReport(DateTime? dateFrom, DateTime? dateTo, ICollection<Store> stores, ICollection<User> counteragents, ProductCategory category, bool extendReport)
		{
			return getStoreTurnoverReportCaller.CreateCall<StoreTurnoverReport>(dateFrom, dateTo, stores, counteragents, category, extendReport);
		}

		/// <summary>
/// Удаляет настройки пользовательского отчета
/// </summary>
/// <param name="reportSettings">Настройки отчета для удаления.</param>
		public IServiceMethodCall<object> RemoveCustomReportSettings(StoreSummaryReportSettings reportSettings)
		{
			return removeCustomReportSettingsCaller.CreateCall<object>(reportSettings);
		}

		/// <summary>
/// Удаляет запись о складском отчете по заданному имени и типу.
/// </summary>
/// <param name="name">Имя отчета для удаления.</param>
/// <param name="type">Тип отчета.</param>
		public IServiceMethodCall<object> RemoveStoreReportManagerSetup(string name, StoreReportManagerSetupType type)
		{
			return removeStoreReportManagerSetupCaller.CreateCall<object>(name, type);
		}

		/// <summary>
/// Сохранить настройки пользовательского отчета
/// </summary>
/// <param name="reportSettings">настройки назчета для сохранения</param>
		public void AddCustomSummaryReportSettings(ByValue<StoreSummaryReportSettings> reportSettings, AsyncErrorHandler errorHandler, Action resultHandler)
		{
			// The callback forms take errorHandler before resultHandler in their own signature,
			// but CallAsync expects the result handler first. The swap here is the required
			// mapping and has to be kept in every callback overload. The final null is passed the
			// same way in all callback forms.
			addCustomSummaryReportSettingsCaller.CallAsync(new object[]{ reportSettings }, resultHandler, errorHandler, null);
		}

		/// <summary>
/// Создает запись о складском отчете с заданными параметрами.
/// </summary>
/// <param name="name">Отображаемое имя отчета.</param>
/// <param name="layout">Содержимое конфигурации отчета.</param>
/// <param name="user">Пользователь, который создал отчет.</param>
/// <param name="shared">Признак общедоступности отчета.</param>
/// <param name="type">Тип отчета.</param>
		public void AddStoreReportManagerSetup(string name, string layout, User user, bool shared, StoreReportManagerSetupType type, AsyncErrorHandler errorHandler, Action resultHandler)
		{
			// The object array is built in the declared argument order. shared and type are boxed
			// here, so a wrong order fails only at the server or during deserialization, never at
			// compile time.
			addStoreReportManagerSetupCaller.CallAsync(new object[]{ name, layout, user, shared, type }, resultHandler, errorHandler, null);
		}

		/// <summary>
/// Возвращает отчеты по калькуляционным картам для списка продуктов, доступных в заданном подразделении, за указанный временной интервал.
/// </summary>
/// <param name="department">Подразделение, для которого осуществляется поиск продуктов и рассчитываются калькуляционные карты.</param>
/// <param name="productList">Список продуктов, от которых строятся калькуляционные карты.</param>
/// <param name="dateFrom">Начало временного интервала.</param>
/// <param name="dateTo">Окончание временного интервала.</param>
		public void GetCalculationCardReports(DepartmentEntity department, List<Product> productList, DateTime? dateFrom, DateTime? dateTo, AsyncErrorHandler errorHandler, Action<List<OP1ReportData>> resultHandler)
		{
			// The generic CallAsync hands the deserialized list to resultHandler. The type
			// argument must match the return type of the deferred and task forms of this
			// operation.
			getCalculationCardReportsCaller.CallAsync<List<OP1ReportData>>(new object[]{ department, productList, dateFrom, dateTo }, resultHandler, errorHandler, null);
		}

		/// <summary>
/// Возвращает чековый складской отчет, построенный на основе заданных параметров.
/// </summary>
/// <param name="dateInterval">Временной интервал.</param>
/// <param name="detalization">Уровень детализации отчета.</param>
/// <param name="ordersType">Тип чеков.</param>
/// <param name="groups">Подразделения для отчета.</param>
		public void GetChequeReport(DateInterval dateInterval, ChequeReportDetalizationType detalization, ChequeReportOrderType ordersType, HashSet<Group> groups, AsyncErrorHandler errorHandler, Action<ChequeReport> resultHandler)
		{
			// The enum values detalization and ordersType are boxed into the array in declared
			// order, after the interval and before groups.
			getChequeReportCaller.CallAsync<ChequeReport>(new object[]{ dateInterval, detalization, ordersType, groups }, resultHandler, errorHandler, null);
		}

		/// <summary>
/// Предоставляет отчет по корреспонденту.
/// </summary>
/// <param name="dateFrom">Начало временного интервала.</param>
/// <param name="dateTo">Конец временного интервала.</param>
/// <param name="user">Корреспондент.</param>
		public void GetCounteragentReport(DateTime? dateFrom, DateTime? dateTo, User user, AsyncErrorHandler errorHandler, Action<CounteragentReport> resultHandler)
		{
			getCounteragentReportCaller.CallAsync<CounteragentReport>(new object[]{ dateFrom, dateTo, user }, resultHandler, errorHandler, null);
		}

		/// <summary>
/// Возвращает складской отчет по операциям на склади, построенный в соответствии с заданными параметрами.
/// </summary>
/// <param name="dateFrom">Начало временного интервала.</param>
/// <param name="dateTo">Конец временного интервала.</param>
/// <param name="filter">Фильтр отчета.</param>
/// <param name="grouping">Параметры группировки отчета.</param>
		public void GetCustomStoreOperationsReport(DateTime? dateFrom, DateTime? dateTo, StoreOperationsReportFilter filter, StoreOperationsReportGrouping grouping, AsyncErrorHandler errorHandler, Action<StoreOperationsReport> resultHandler)
		{
			getCustomStoreOperationsReportCaller.CallAsync<StoreOperationsReport>(new object[]{ dateFrom, dateTo, filter, grouping }, resultHandler, errorHandler, null);
		}

		/// <summary>
/// Возвращает отчет по приходным накладным, построенный за указанный временной интервал, на основе того, какие документы удовлетворяются условиям:
///<br> (1) документ является приходной накладной;</br>
///<br> (2) дата документа входит в указанный временной интервал или задана вручную между ними;</br>
///<br> (3) документ был создан на складе, затронутом одной из накладных операций из указанных складов.</br>
/// </summary>
/// <param name="dateInterval">Временной интервал.</param>
/// <param name="stores">Склады.</param>
/// <param name="groupType">Параметры группировки отчета.</param>
		public void GetIncomingInvoiceReport(DateInterval dateInterval, ICollection<Store> stores, InvoiceReportGroupType groupType, AsyncErrorHandler errorHandler, Action<InvoiceReport> resultHandler)
		{
			getIncomingInvoiceReportCaller.CallAsync<InvoiceReport>(new object[]{ dateInterval, stores, groupType }, resultHandler, errorHandler, null);
		}

		/// <summary>
/// Возвращает складской отчет по операциям на складе, построенный за указанный период.
/// </summary>
/// <param name="dateFrom">Дата начала периода выборки данных отчета.</param>
/// <param name="dateTo">Дата конца периода выборки данных отчета.</param>
/// <param name="stores">Склады.</param>
/// <param name="documentTypes">Типы документов.</param>
/// <param name="productDetalization">Выводить ли перечень продуктов, затронутых операцией.</param>
/// <param name="showCostCorrections">Выводить ли перечень корректировок себестоимости для операций удаления продуктов.</param>
		public void GetStoreOperationsReport(DateTime? dateFrom, DateTime? dateTo, HashSet<Store> stores, List<DocumentType> documentTypes, bool productDetalization, bool showCostCorrections, AsyncErrorHandler errorHandler, Action<StoreOperationsReport> resultHandler)
		{
			// All six values go in the same order as the AddArg calls for
			// getStoreOperationsReport. The two bools at the end are where an accidental swap is
			// hardest to notice.
			getStoreOperationsReportCaller.CallAsync<StoreOperationsReport>(new object[]{ dateFrom, dateTo, stores, documentTypes, productDetalization, showCostCorrections }, resultHandler, errorHandler, null);
		}

		/// <summary>
/// Возвращает отчет по товарным отчетам.
/// </summary>
/// <param name="dateFrom">Начало временного интервала.</param>
/// <param name="dateTo">Окончание временного интервала.</param>
/// <param name="stores">Склады.</param>
/// <param name="counteragents">Корреспонденты.</param>
/// <param name="category">Категория.</param>
/// <param name="extendReport">Признак того, будет ли отчет включать в себя информацию в разрезе группы товара.</param>
		public void GetStoreTurnoverReport(DateTime? dateFrom, DateTime? dateTo, ICollection<Store> stores, ICollection<User> counteragents, ProductCategory category, bool extendReport, AsyncErrorHandler errorHandler, Action<StoreTurnoverReport> resultHandler)
		{
			getStoreTurnoverReportCaller.CallAsync<StoreTurnoverReport>(new object[]{ dateFrom, dateTo, stores, counteragents, category, extendReport }, resultHandler, errorHandler, null);
		}

		/// <summary>
/// Удаляет настройки пользовательского отчета
/// </summary>
/// <param name="reportSettings">Настройки отчета для удаления.</param>
		public void RemoveCustomReportSettings(StoreSummaryReportSettings reportSettings, AsyncErrorHandler errorHandler, Action resultHandler)
		{
			// Removal sends the plain settings object, matching the non-wrapped type declared for
			// removeCustomReportSettings.
			removeCustomReportSettingsCaller.CallAsync(new object[]{ reportSettings }, resultHandler, errorHandler, null);
		}

		/// <summary>
/// Удаляет запись о складском отчете по заданному имени и типу.
/// </summary>
/// <param name="name">Имя отчета для удаления.</param>
/// <param name="type">Тип отчета.</param>
		public void RemoveStoreReportManagerSetup(string name, StoreReportManagerSetupType type, AsyncErrorHandler errorHandler, Action resultHandler)
		{
			removeStoreReportManagerSetupCaller.CallAsync(new object[]{ name, type }, resultHandler, errorHandler, null);
		}

		/// <summary>
/// Сохранить настройки пользовательского отчета
/// </summary>
/// <param name="reportSettings">настройки назчета для сохранения</param>
		public Task<object> AddCustomSummaryReportSettings(ByValue<StoreSummaryReportSettings> reportSettings, object asyncState, TimeSpan? requestTimeout = null)
		{
			// The task form forwards asyncState and requestTimeout unchanged. A null timeout, the
			// default, is passed through as null rather than replaced with a value here.
			return addCustomSummaryReportSettingsCaller.Call<object>(new object[]{ reportSettings }, asyncState, requestTimeout);
		}

		/// <summary>
/// Создает запись о складском отчете с заданными параметрами.
/// </summary>
/// <param name="name">Отображаемое имя отчета.</param>
/// <param name="layout">Содержимое конфигурации отчета.</param>
/// <param name="user">Пользователь, который создал отчет.</param>
/// <param name="shared">Признак общедоступности отчета.</param>
/// <param name="type">Тип отчета.</param>
		public Task<object> AddStoreReportManagerSetup(string name, string layout, User user, bool shared, StoreReportManagerSetupType type, object asyncState, TimeSpan? requestTimeout = null)
		{
			// The array order is the same as in the callback form above. Both must follow the
			// AddArg order for addStoreReportManagerSetup.
			return addStoreReportManagerSetupCaller.Call<object>(new object[]{ name, layout, user, shared, type }, asyncState, requestTimeout);
		}

		/// <summary>
/// Возвращает отчеты по калькуляционным картам для списка продуктов, доступных в заданном подразделении, за указанный временной интервал.
/// </summary>
/// <param name="department">Подразделение, для которого осуществляется поиск продуктов и рассчитываются калькуляционные карты.</param>
/// <param name="productList">Список продуктов, от которых строятся калькуляционные карты.</param>
/// <param name="dateFrom">Начало временного интервала.</param>
/// <param name="dateTo">Окончание временного интервала.</param>
		public Task<List<OP1ReportData>> GetCalculationCardReports(DepartmentEntity department, List<Product> productList, DateTime? dateFrom, DateTime? dateTo, object asyncState, TimeSpan? requestTimeout = null)
		{
			// The type argument of Call sets the type the result is deserialized into. It must
			// match Task<List<OP1ReportData>> in the signature.
			return getCalculationCardReportsCaller.Call<List<OP1ReportData>>(new object[]{ department, productList, dateFrom, dateTo }, asyncState, requestTimeout);
		}

		/// <summary>
/// Возвращает чековый складской отчет, построенный на основе заданных параметров.
/// </summary>
/// <param name="dateInterval">Временной интервал.</param>
/// <param name="detalization">Уровень детализации отчета.</param>
/// <param name="ordersType">Тип чеков.</param>
/// <param name="groups">Подразделения для отчета.</param>
		public Task<ChequeReport> GetChequeReport(DateInterval dateInterval, ChequeReportDetalizationType detalization, ChequeReportOrderType ordersType, HashSet<Group> groups, object asyncState, TimeSpan? requestTimeout = null)
		{
			return getChequeReportCaller.Call<ChequeReport>(new object[]{ dateInterval, detalization, ordersType, groups }, asyncState, requestTimeout);
		}

		/// <summary>
/// Предоставляет отчет по корреспонденту.
/// </summary>
/// <param name="dateFrom">Начало временного интервала.</param>
/// <param name="dateTo">Конец временного интервала.</param>
/// <param name="user">Корреспондент.</param>
		public Task<CounteragentReport> GetCounteragentReport(DateTime? dateFrom, DateTime? dateTo, User user, object asyncState, TimeSpan? requestTimeout = null)
		{
			return getCounteragentReportCaller.Call<CounteragentReport>(new object[]{ dateFrom, dateTo, user }, asyncState, requestTimeout);
		}

		/// <summary>
/// Возвращает складской отчет по операциям на склади, построенный в соответствии с заданными параметрами.
/// </summary>
/// <param name="dateFrom">Начало временного интервала.</param>
/// <param name="dateTo">Конец временного интервала.</param>
/// <param name="filter">Фильтр отчета.</param>
/// <param name="grouping">Параметры группировки отчета.</param>
		public Task<StoreOperationsReport> GetCustomStoreOperationsReport(DateTime? dateFrom, DateTime? dateTo, StoreOperationsReportFilter filter, StoreOperationsReportGrouping grouping, object asyncState, TimeSpan? requestTimeout = null)
		{
			return getCustomStoreOperationsReportCaller.Call<StoreOperationsReport>(new object[]{ dateFrom, dateTo, filter, grouping }, asyncState, requestTimeout);
		}

		/// <summary>
/// Возвращает отчет по приходным накладным, построенный за указанный временной интервал, на основе того, какие документы удовлетворяются условиям:
///<br> (1) документ является приходной накладной;</br>
///<br> (2) дата документа входит в указанный временной интервал или задана вручную между ними;</br>
///<br> (3) документ был создан на складе, затронутом одной из накладных операций из указанных складов.</br>
/// </summary>
/// <param name="dateInterval">Временной интервал.</param>
/// <param name="stores">Склады.</param>
/// <param name="groupType">Параметры группировки отчета.</param>
		public Task<InvoiceReport> GetIncomingInvoiceReport(DateInterval dateInterval, ICollection<Store> stores, InvoiceReportGroupType groupType, object asyncState, TimeSpan? requestTimeout = null)
		{
			return getIncomingInvoiceReportCaller.Call<InvoiceReport>(new object[]{ dateInterval, stores, groupType }, asyncState, requestTimeout);
		}

		/// <summary>
/// Возвращает складской отчет по операциям на складе, построенный за указанный период.
/// </summary>
/// <param name="dateFrom">Дата начала периода выборки данных отчета.</param>
/// <param name="dateTo">Дата конца периода выборки данных отчета.</param>
/// <param name="stores">Склады.</param>
/// <param name="documentTypes">Типы документов.</param>
/// <param name="productDetalization">Выводить ли перечень продуктов, затронутых операцией.</param>
/// <param name="showCostCorrections">Выводить ли перечень корректировок себестоимости для операций удаления продуктов.</param>
		public Task<StoreOperationsReport> GetStoreOperationsReport(DateTime? dateFrom, DateTime? dateTo, HashSet<Store> stores, List<DocumentType> documentTypes, bool productDetalization, bool showCostCorrections, object asyncState, TimeSpan? requestTimeout = null)
		{
			// This is the third copy of the six-argument order for the store operations report.
			// Any change to that argument list must be made in the constructor and in all three
			// overloads.
			return getStoreOperationsReportCaller.Call<StoreOperationsReport>(new object[]{ dateFrom, dateTo, stores, documentTypes, productDetalization, showCostCorrections }, asyncState, requestTimeout);
		}

		/// <summary>
/// Возвращает отчет по товарным отчетам.
/// </summary>
/// <param name="dateFrom">Начало временного интервала.</param>
/// <param name="dateTo">Окончание временного интервала.</param>
/// <param name="stores">Склады.</param>
/// <param name="counteragents">Корреспонденты.</param>
/// <param name="category">Категория.</param>
/// <param name="extendReport">Признак того, будет ли отчет включать в себя информацию в разрезе группы товара.</param>
		public Task<StoreTurnoverReport> GetStoreTurnoverReport(DateTime? dateFrom, DateTime? dateTo, ICollection<Store> stores, ICollection<User> counteragents, ProductCategory category, bool extendReport, object asyncState, TimeSpan? requestTimeout = null)
		{
			// Same order as the deferred and callback turnover forms: dates, stores,
			// counteragents, category, then extendReport.
			return getStoreTurnoverReportCaller.Call<StoreTurnoverReport>(new object[]{ dateFrom, dateTo, stores, counteragents, category, extendReport }, asyncState, requestTimeout);
		}

		/// <summary>
/// Удаляет настройки пользовательского отчета
/// </summary>
/// <param name="reportSettings">Настройки отчета для удаления.</param>
		public Task<object> RemoveCustomReportSettings(StoreSummaryReportSettings reportSettings, object asyncState, TimeSpan? requestTimeout = null)
		{
			return removeCustomReportSettingsCaller.Call<object>(new object[]{ reportSettings }, asyncState, requestTimeout);
		}

		/// <summary>
/// Удаляет запись о складском отчете по заданному имени и типу.
/// </summary>
/// <param name="name">Имя отчета для удаления.</param>
/// <param name="type">Тип отчета.</param>
		public Task<object> RemoveStoreReportManagerSetup(string name, StoreReportManagerSetupType type, object asyncState, TimeSpan? requestTimeout = null)
		{
			// Name and type are sent in that order, matching the two arguments declared for
			// removeStoreReportManagerSetup.
			return removeStoreReportManagerSetupCaller.Call<object>(new object[]{ name, type }, asyncState, requestTimeout);
		}

// ReSharper restore All
	}
}
