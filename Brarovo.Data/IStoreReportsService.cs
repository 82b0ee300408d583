namespace Brarovo.Data
{
	using System; 
	using System.Collections.Generic; 
	using System.Threading.Tasks; 

	using Brarovo.Framework.Data; 
	using Brarovo.Framework.Services.Api.Client; 
	using Brarovo.Framework.Services.Api.Client.Channels; 
	using Brarovo.Framework.Services.Api.Client.Sources; 
	using Brarovo.Framework.Services.Api.Client.Sources.Common; 
	

	/// <summary>
	/// Сервис для работы с отчетами по складу
	/// </summary>
	public interface IStoreReportsService
	{
		/// <summary>
		/// Добавляет настройки пользовательского отчета
		/// </summary>
		[ServiceMethodCall(CreateAlias = CreateAliasCatalogsTools.Instance,
			MethodCallType = ServiceMethodCallType.Create)]
		IServiceMethodCall<object> AddCustomSummaryReportSettings(ByValue<StoreSummaryReportSettings> reportSettings);

		/// <summary>
		/// Задает компоновку для конкретного пользователя
		/// </summary>
		/// <param name="name">Имя компоновки</param>
		/// <param name="layout">Содержимое компоновки</param>
		/// <param name="user">Пользователь</param>
		/// <param name="shared">Является ли компоновка общей</param>
		/// <param name="type">Тип компоновки</param>
		[ServiceMethodCall(CreateAlias = CreateAliasCatalogsTools.Instance, MethodCallType = ServiceMethodCallType.Create)]
		IServiceMethodCall<object> AddStoreReportManagerSetup(string name, string layout, User user, bool shared, StoreReportManagerSetupType type);

		/// <summary>
		/// Возвращает данные для отчета по калькуляционным картам
		/// </summary>
		[ServiceMethodCall(CreateAlias = CreateAliasCatalogsTools.Instance,
			MethodCallType = ServiceMethodCallType.Create)]
		IServiceMethodCall<List<OP1ReportData>> GetCalculationCardReports(DepartmentEntity department, List<Product> productList, DateTime? dateFrom, DateTime? dateTo);

		/// <summary>
		/// Возвращает данные для отчета по чекам
		/// </summary>
		/// <param name="dateInterval">Интервал дат</param>
		/// <param name="detalization">Детализация</param>
		/// <param name="ordersType">Тип заказов отчета</param>
		/// <param name="groups">Группы</param>
		[ServiceMethodCall(CreateAlias = CreateAliasCatalogsTools.Instance,
			MethodCallType = ServiceMethodCallType.Create)]
		IServiceMethodCall<ChequeReport> GetChequeReport(DateInterval dateInterval, ChequeReportDetalizationType detalization,
								ChequeReportOrderType ordersType, HashSet<Group> groups);

		/// <summary>
		/// Возвращает отчет по контрагенту
		/// </summary>
		/// <param name="dateFrom">С даты</param>
		/// <param name="dateTo">По дату</param>
		[ServiceMethodCall(CreateAlias = CreateAliasCatalogsTools.Instance,
			MethodCallType = ServiceMethodCallType.Create)]
		IServiceMethodCall<CounteragentReport> GetCounteragentReport(DateTime? dateFrom, DateTime? dateTo ,User user);

		/// <summary>
		/// Возвращает пользовательский отчет по складским операциям
		/// </summary>
		/// <param name="dateFrom">С даты</param>
		/// <param name="dateTo">По дату</param>
		/// <param name="filter">Фильтр</param>
		/// <param name="grouping">Группировка</param>
		[ServiceMethodCall(CreateAlias = CreateAliasCatalogsTools.Instance, MethodCallType = ServiceMethodCallType.Create)]
		IServiceMethodCall<StoreOperationsReport> GetCustomStoreOperationsReport(DateTime? dateFrom, DateTime? dateTo, StoreOperationsReportFilter filter,
			StoreOperationsReportGrouping grouping);

		/// <summary>
		/// Возвращает данные для отчета по приходным накладным
		/// </summary>
		/// <param name="dateInterval">Интервал дат</param>
		/// <param name="stores">Склады</param>
		/// <param name="groupType">Группировка</param>
		[ServiceMethodCall(CreateAlias = CreateAliasCatalogsTools.Instance,
			MethodCallType = ServiceMethodCallType.Create)]
		IServiceMethodCall<InvoiceReport> GetIncomingInvoiceReport(DateInterval dateInterval, ICollection<Store> stores,
			InvoiceReportGroupType groupType);

		/// <summary>
		/// Возвращает данные для отчета по складским операциям
		/// </summary>
		/// <param name="dateFrom">Дата от</param>
		/// <param name="dateTo">Дата до</param>
		/// <param name="stores">Склады</param>
		/// <param name="documentTypes">Интересующие типы документов</param>
		/// <param name="productDetalization">Детализация по позициям</param>
		/// <param name="showCostCorrections">Показывать экономии \ переоценки</param> 
		[ServiceMethodCall(CreateAlias = CreateAliasCatalogsTools.Instance,
			MethodCallType = ServiceMethodCallType.Create)]
		IServiceMethodCall<StoreOperationsReport> GetStoreOperationsReport(DateTime? dateFrom, DateTime? dateTo,
			HashSet<Store> stores, List<DocumentType> documentTypes, bool productDetalization, bool showCostCorrections);

		/// <summary>
		/// Возвращает данные для отчета по оборотно-сальдовой ведомости
		/// </summary>
		/// <param name="dateFrom">С даты</param>
		/// <param name="dateTo">По дату</param>
		/// <param name="stores">Список складов</param>
		/// <param name="counteragents">Список контрагентов</param>
		/// <param name="category">Категория</param>
		/// <param name="extendReport">Расширенный</param>
		[ServiceMethodCall(CreateAlias = CreateAliasCatalogsTools.Instance, MethodCallType = ServiceMethodCallType.Create)]
		IServiceMethodCall<StoreTurnoverReport> GetStoreTurnoverReport(DateTime? dateFrom, DateTime? dateTo, ICollection<Store> stores,
																	   ICollection<User> counteragents, ProductCategory category, bool extendReport);

		/// <summary>
		/// Удаляет настройки пользовательского отчета
		/// </summary>
		[ServiceMethodCall(CreateAlias = CreateAliasCatalogsTools.Instance,
			MethodCallType = ServiceMethodCallType.Create)]
		IServiceMethodCall<object> RemoveCustomReportSettings(StoreSummaryReportSettings reportSettings);

		/// <summary>
		/// Удаляет компоновку для конкретного пользователя
		/// </summary>
		/// <param name="name">Имя компоновки</param>
		/// <param name="type">Тип компоновки</param>
		[ServiceMethodCall(CreateAlias = CreateAliasCatalogsTools.Instance, MethodCallType = ServiceMethodCallType.Create)]
		IServiceMethodCall<object> RemoveStoreReportManagerSetup(string name, StoreReportManagerSetupType type);

		/// <summary>
		/// Добавляет настройки пользовательского отчета
		/// </summary>
		[System.CodeDom.Compiler.GeneratedCodeAttribute("BaseInterfacesGenerator"," 1.0.0.0")]
		void AddCustomSummaryReportSettings(ByValue<StoreSummaryReportSettings> reportSettings, AsyncErrorHandler errorHandler, Action resultHandler);

		/// <summary>
		/// Задает компоновку для конкретного пользователя
		/// </summary>
		/// <param name="name">Имя компоновки</param>
		/// <param name="layout">Содержимое компоновки</param>
		/// <param name="user">Пользователь</param>
		/// <param name="shared">Является ли компоновка общей</param>
		/// <param name="type">Тип компоновки</param>
		[System.CodeDom.Compiler.GeneratedCodeAttribute("BaseInterfacesGenerator"," 1.0.0.0")]
		void AddStoreReportManagerSetup(string name, string layout, User user, bool shared, StoreReportManagerSetupType type, AsyncErrorHandler errorHandler, Action resultHandler);

		/// <summary>
		/// Возвращает данные для отчета по калькуляционным картам
		/// </summary>
		[System.CodeDom.Compiler.GeneratedCodeAttribute("BaseInterfacesGenerator"," 1.0.0.0")]
		void GetCalculationCardReports(DepartmentEntity department, List<Product> productList, DateTime? dateFrom, DateTime? dateTo, AsyncErrorHandler errorHandler, Action<List<OP1ReportData>> resultHandler);

		/// <summary>
		/// Возвращает данные для отчета по чекам
		/// </summary>
		/// <param name="dateInterval">Интервал дат</param>
		/// <param name="detalization">Детализация</param>
		/// <param name="ordersType">Тип заказов отчета</param>
		/// <param name="groups">Группы</param>
		[System.CodeDom.Compiler.GeneratedCodeAttribute("BaseInterfacesGenerator"," 1.0.0.0")]
		void GetChequeReport(DateInterval dateInterval, ChequeReportDetalizationType detalization, ChequeReportOrderType ordersType, HashSet<Group> groups, AsyncErrorHandler errorHandler, Action<ChequeReport> resultHandler);

		/// <summary>
		/// Возвращает отчет по контрагенту
		/// </summary>
		/// <param name="dateFrom">С даты</param>
		/// <param name="dateTo">По дату</param>
		[System.CodeDom.Compiler.GeneratedCodeAttribute("BaseInterfacesGenerator"," 1.0.0.0")]
		void GetCounteragentReport(DateTime? dateFrom, DateTime? dateTo, User user, AsyncErrorHandler errorHandler, Action<CounteragentReport> resultHandler);

		/// <summary>
		/// Возвращает пользовательский отчет по складским операциям
		/// </summary>
		/// <param name="dateFrom">С даты</param>
		/// <param name="dateTo">По дату</param>
		/// <param name="filter">Фильтр</param>
		/// <param name="grouping">Группировка</param>
		[System.CodeDom.Compiler.GeneratedCodeAttribute("BaseInterfacesGenerator"," 1.0.0.0")]
		void GetCustomStoreOperationsReport(DateTime? dateFrom, DateTime? dateTo, StoreOperationsReportFilter filter, StoreOperationsReportGrouping grouping, AsyncErrorHandler errorHandler, Action<StoreOperationsReport> resultHandler);

		/// <summary>
		/// Возвращает данные для отчета по приходным накладным
		/// </summary>
		/// <param name="dateInterval">Интервал дат</param>
		/// <param name="stores">Склады</param>
		/// <param name="groupType">Группировка</param>
		[System.CodeDom.Compiler.GeneratedCodeAttribute("BaseInterfacesGenerator"," 1.0.0.0")]
		void GetIncomingInvoiceReport(DateInterval dateInterval, ICollection<Store> stores, InvoiceReportGroupType groupType, AsyncErrorHandler errorHandler, Action<InvoiceReport> resultHandler);

		/// <summary>
		/// Возвращает данные для отчета по складским операциям
		/// </summary>
		/// <param name="dateFrom">Дата от</param>
		/// <param name="dateTo">Дата до</param>
		/// <param name="stores">Склады</param>
		/// <param name="documentTypes">Интересующие типы документов</param>
		/// <param name="productDetalization">Детализация по позициям</param>
		/// <param name="showCostCorrections">Показывать экономии \ переоценки</param> 
		[System.CodeDom.Compiler.GeneratedCodeAttribute("BaseInterfacesGenerator"," 1.0.0.0")]
		void GetStoreOperationsReport(DateTime? dateFrom, DateTime? dateTo, HashSet<Store> stores, List<DocumentType> documentTypes, bool productDetalization, bool showCostCorrections, AsyncErrorHandler errorHandler, Action<StoreOperationsReport> resultHandler);

		/// <summary>
		/// Возвращает данные для отчета по оборотно-сальдовой ведомости
		/// </summary>
		/// <param name="dateFrom">С даты</param>
		/// <param name="dateTo">По дату</param>
		/// <param name="stores">Список складов</param>
		/// <param name="counteragents">Список контрагентов</param>
		/// <param name="category">Категория</param>
		/// <param name="extendReport">Расширенный</param>
		[System.CodeDom.Compiler.GeneratedCodeAttribute("BaseInterfacesGenerator"," 1.0.0.0")]
		void GetStoreTurnoverReport(DateTime? dateFrom, DateTime? dateTo, ICollection<Store> stores, ICollection<User> counteragents, ProductCategory category, bool extendReport, AsyncErrorHandler errorHandler, Action<StoreTurnoverReport> resultHandler);

		/// <summary>
		/// Удаляет настройки пользовательского отчета
		/// </summary>
		[System.CodeDom.Compiler.GeneratedCodeAttribute("BaseInterfacesGenerator"," 1.0.0.0")]
		void RemoveCustomReportSettings(StoreSummaryReportSettings reportSettings, AsyncErrorHandler errorHandler, Action resultHandler);

		/// <summary>
		/// Удаляет компоновку для конкретного пользователя
		/// </summary>
		/// <param name="name">Имя компоновки</param>
		/// <param name="type">Тип компоновки</param>
		[System.CodeDom.Compiler.GeneratedCodeAttribute("BaseInterfacesGenerator"," 1.0.0.0")]
		void RemoveStoreReportManagerSetup(string name, StoreReportManagerSetupType type, AsyncErrorHandler errorHandler, Action resultHandler);

		/// <summary>
		/// Добавляет настройки пользовательского отчета
		/// </summary>
		[System.CodeDom.Compiler.GeneratedCodeAttribute("BaseInterfacesGenerator"," 1.0.0.0")]
		Task<Object> AddCustomSummaryReportSettings(ByValue<StoreSummaryReportSettings> reportSettings, Object asyncState, TimeSpan? requestTimeout = null);

		/// <summary>
		/// Задает компоновку для конкретного пользователя
		/// </summary>
		/// <param name="name">Имя компоновки</param>
		/// <param name="layout">Содержимое компоновки</param>
		/// <param name="user">Пользователь</param>
		/// <param name="shared">Является ли компоновка общей</param>
		/// <param name="type">Тип компоновки</param>
		[System.CodeDom.Compiler.GeneratedCodeAttribute("BaseInterfacesGenerator"," 1.0.0.0")]
		Task<Object> AddStoreReportManagerSetup(string name, string layout, User user, bool shared, StoreReportManagerSetupType type, Object asyncState, TimeSpan? requestTimeout = null);

		/// <summary>
		/// Возвращает данные для отчета по калькуляционным картам
		/// </summary>
		[System.CodeDom.Compiler.GeneratedCodeAttribute("BaseInterfacesGenerator"," 1.0.0.0")]
		Task<List<OP1ReportData>> GetCalculationCardReports(DepartmentEntity department, List<Product> productList, DateTime? dateFrom, DateTime? dateTo, Object asyncState, TimeSpan? requestTimeout = null);

		/// <summary>
		/// Возвращает данные для отчета по чекам
		/// </summary>
		/// <param name="dateInterval">Интервал дат</param>
		/// <param name="detalization">Детализация</param>
		/// <param name="ordersType">Тип заказов отчета</param>
		/// <param name="groups">Группы</param>
		[System.CodeDom.Compiler.GeneratedCodeAttribute("BaseInterfacesGenerator"," 1.0.0.0")]
		Task<ChequeReport> GetChequeReport(DateInterval dateInterval, ChequeReportDetalizationType detalization, ChequeReportOrderType ordersType, HashSet<Group> groups, Object asyncState, TimeSpan? requestTimeout = null);

		/// <summary>
		/// Возвращает отчет по контрагенту
		/// </summary>
		/// <param name="dateFrom">С даты</param>
		/// <param name="dateTo">По дату</param>
		[System.CodeDom.Compiler.GeneratedCodeAttribute("BaseInterfacesGenerator"," 1.0.0.0")]
		Task<CounteragentReport> GetCounteragentReport(DateTime? dateFrom, DateTime? dateTo, User user, Object asyncState, TimeSpan? requestTimeout = null);

		/// <summary>
		/// Возвращает пользовательский отчет по складским операциям
		/// </summary>
		/// <param name="dateFrom">С даты</param>
		/// <param name="dateTo">По дату</param>
		/// <param name="filter">Фильтр</param>
		/// <param name="grouping">Группировка</param>
		[System.CodeDom.Compiler.GeneratedCodeAttribute("BaseInterfacesGenerator"," 1.0.0.0")]
		Task<StoreOperationsReport> GetCustomStoreOperationsReport(DateTime? dateFrom, DateTime? dateTo, StoreOperationsReportFilter filter, StoreOperationsReportGrouping grouping, Object asyncState, TimeSpan? requestTimeout = null);

		/// <summary>
		/// Возвращает данные для отчета по приходным накладным
		/// </summary>
		/// <param name="dateInterval">Интервал дат</param>
		/// <param name="stores">Склады</param>
		/// <param name="groupType">Группировка</param>
		[System.CodeDom.Compiler.GeneratedCodeAttribute("BaseInterfacesGenerator"," 1.0.0.0")]
		Task<InvoiceReport> GetIncomingInvoiceReport(DateInterval dateInterval, ICollection<Store> stores, InvoiceReportGroupType groupType, Object asyncState, TimeSpan? requestTimeout = null);

		/// <summary>
		/// Возвращает данные для отчета по складским операциям
		/// </summary>
		/// <param name="dateFrom">Дата от</param>
		/// <param name="dateTo">Дата до</param>
		/// <param name="stores">Склады</param>
		/// <param name="documentTypes">Интересующие типы документов</param>
		/// <param name="productDetalization">Детализация по позициям</param>
		/// <param name="showCostCorrections">Показывать экономии \ переоценки</param> 
		[System.CodeDom.Compiler.GeneratedCodeAttribute("BaseInterfacesGenerator"," 1.0.0.0")]
		Task<StoreOperationsReport> GetStoreOperationsReport(DateTime? dateFrom, DateTime? dateTo, HashSet<Store> stores, List<DocumentType> documentTypes, bool productDetalization, bool showCostCorrections, Object asyncState, TimeSpan? requestTimeout = null);

		/// <summary>
		/// Возвращает данные для отчета по оборотно-сальдовой ведомости
		/// </summary>
		/// <param name="dateFrom">С даты</param>
		/// <param name="dateTo">По дату</param>
		/// <param name="stores">Список складов</param>
		/// <param name="counteragents">Список контрагентов</param>
		/// <param name="category">Категория</param>
		/// <param name="extendReport">Расширенный</param>
		[System.CodeDom.Compiler.GeneratedCodeAttribute("BaseInterfacesGenerator"," 1.0.0.0")]
		Task<StoreTurnoverReport> GetStoreTurnoverReport(DateTime? dateFrom, DateTime? dateTo, ICollection<Store> stores, ICollection<User> counteragents, ProductCategory category, bool extendReport, Object asyncState, TimeSpan? requestTimeout = null);

		/// <summary>
		/// Удаляет настройки пользовательского отчета
		/// </summary>
		[System.CodeDom.Compiler.GeneratedCodeAttribute("BaseInterfacesGenerator"," 1.0.0.0")]
		Task<Object> RemoveCustomReportSettings(StoreSummaryReportSettings reportSettings, Object asyncState, TimeSpan? requestTimeout = null);

		/// <summary>
		/// Удаляет компоновку для конкретного пользователя
		/// </summary>
		/// <param name="name">Имя компоновки</param>
		/// <param name="type">Тип компоновки</param>
		[System.CodeDom.Compiler.GeneratedCodeAttribute("BaseInterfacesGenerator"," 1.0.0.0")]
		Task<Object> RemoveStoreReportManagerSetup(string name, StoreReportManagerSetupType type, Object asyncState, TimeSpan? requestTimeout = null);
	}
}
