/*
 * Exposes eleven remote operations of the "storeReports" service, each in three call styles. The
 * operations save and remove summary report settings and report manager setups, and fetch
 * calculation card, cheque, counteragent, store operations, incoming invoice and store turnover
 * reports. The constructor builds one RemoteMethodCaller per operation and registers that
 * operation's argument names and types in a fixed order. Each public method packs its parameters
 * into an Object array in that same order and hands it to the matching caller. CreateCall
 * overloads return an IServiceMethodCall<T>, callback overloads go through CallAsync, and Task
 * overloads go through Call. The callers are the only state; they are created once and shared by
 * all three styles of an operation.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Brarovo.Framework.Common;
using Brarovo.Framework.Data;
using Brarovo.Common;

namespace Brarovo.Data {
  /// <summary>
  /// Implements IStoreReportsService by forwarding every method to one of the readonly callers
  /// below. No other fields exist, so nothing is kept between requests by this class itself.
  /// </summary>
  internal class StoreReportsService : IStoreReportsService {
    /// <summary>
    /// There is one caller per remote operation, each assigned exactly once in the constructor. It
    /// is reused by the IServiceMethodCall, callback and Task overloads of that operation. Changing
    /// an operation's arguments therefore means editing its registration in the constructor and all
    /// three of its overloads.
    /// </summary>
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
    /// For each operation this registers the service name "storeReports", the remote method name,
    /// and the arguments as name/type pairs. The registration order is the order every overload
    /// below uses in its Object array; for example, addStoreReportManagerSetup is name, layout,
    /// user, shared, type. Both sides must stay aligned when a parameter is added or moved.
    /// </summary>
    internal StoreReportsService() {
      addCustomSummaryReportSettingsCaller = new RemoteMethodCaller("storeReports", "addCustomSummaryReportSettings");
      // The add operation registers the settings wrapped in ByValue<StoreSummaryReportSettings>,
      // while removeCustomReportSettings near the end registers the bare
      // StoreSummaryReportSettings type. The public signatures of both follow the same split.
      addCustomSummaryReportSettingsCaller.AddArg("reportSettings", (typeof(Brarovo.Framework.Data.ByValue<StoreSummaryReportSettings>)));
      addStoreReportManagerSetupCaller = new RemoteMethodCaller("storeReports", "addStoreReportManagerSetup");
      addStoreReportManagerSetupCaller.AddArg("name", (typeof(String)));
      addStoreReportManagerSetupCaller.AddArg("layout", (typeof(String)));
      // Five arguments are registered here, and the Add/RemoveStoreReportManagerSetup overloads
      // pass exactly these values. Removal uses only name and type, registered in that order.
      addStoreReportManagerSetupCaller.AddArg("user", (typeof(User)));
      addStoreReportManagerSetupCaller.AddArg("shared", (typeof(Boolean)));
      addStoreReportManagerSetupCaller.AddArg("type", (typeof(StoreReportManagerSetupType)));
      getCalculationCardReportsCaller = new RemoteMethodCaller("storeReports", "getCalculationCardReports");
      getCalculationCardReportsCaller.AddArg("department", (typeof(DepartmentEntity)));
      getCalculationCardReportsCaller.AddArg("productList", (typeof(List<Product>)));
      // Date bounds are registered as DateTime?, so callers may pass null for either end. A null
      // nullable value is boxed to a null reference when placed in the Object array.
      getCalculationCardReportsCaller.AddArg("dateFrom", (typeof(DateTime?)));
      getCalculationCardReportsCaller.AddArg("dateTo", (typeof(DateTime?)));
      getChequeReportCaller = new RemoteMethodCaller("storeReports", "getChequeReport");
      // The cheque and incoming invoice reports take a single DateInterval, where the other
      // reports take separate nullable dateFrom and dateTo arguments.
      getChequeReportCaller.AddArg("dateInterval", (typeof(DateInterval)));
      getChequeReportCaller.AddArg("detalization", (typeof(ChequeReportDetalizationType)));
      getChequeReportCaller.AddArg("ordersType", (typeof(ChequeReportOrderType)));
      // groups is registered as the concrete HashSet<Group>, and the public overloads demand that
      // same type. The invoice and turnover reports instead accept any ICollection<Store>.
      getChequeReportCaller.AddArg("groups", (typeof(HashSet<Group>)));
      getCounteragentReportCaller = new RemoteMethodCaller("storeReports", "getCounteragentReport");
      getCounteragentReportCaller.AddArg("dateFrom", (typeof(DateTime?)));
      getCounteragentReportCaller.AddArg("dateTo", (typeof(DateTime?)));
      getCounteragentReportCaller.AddArg("user", (typeof(User)));
      getCustomStoreOperationsReportCaller = new RemoteMethodCaller("storeReports", "getCustomStoreOperationsReport");
      getCustomStoreOperationsReportCaller.AddArg("dateFrom", (typeof(DateTime?)));
      getCustomStoreOperationsReportCaller.AddArg("dateTo", (typeof(DateTime?)));
      // The custom store operations report takes a filter and a grouping object in place of the
      // explicit stores, document types and flags registered for getStoreOperationsReport below.
      // Both operations return StoreOperationsReport.
      getCustomStoreOperationsReportCaller.AddArg("filter", (typeof(StoreOperationsReportFilter)));
      getCustomStoreOperationsReportCaller.AddArg("grouping", (typeof(StoreOperationsReportGrouping)));
      getIncomingInvoiceReportCaller = new RemoteMethodCaller("storeReports", "getIncomingInvoiceReport");
      getIncomingInvoiceReportCaller.AddArg("dateInterval", (typeof(DateInterval)));
      getIncomingInvoiceReportCaller.AddArg("stores", (typeof(ICollection<Store>)));
      getIncomingInvoiceReportCaller.AddArg("groupType", (typeof(InvoiceReportGroupType)));
      getStoreOperationsReportCaller = new RemoteMethodCaller("storeReports", "getStoreOperationsReport");
      getStoreOperationsReportCaller.AddArg("dateFrom", (typeof(DateTime?)));
      getStoreOperationsReportCaller.AddArg("dateTo", (typeof(DateTime?)));
      // stores is a HashSet<Store> for this report but an ICollection<Store> for the turnover
      // report at the end. The overloads mirror each registration, so a caller holding a List must
      // convert it here only.
      getStoreOperationsReportCaller.AddArg("stores", (typeof(HashSet<Store>)));
      getStoreOperationsReportCaller.AddArg("documentTypes", (typeof(List<DocumentType>)));
      // The two Boolean flags are registered last, after the collections. Each overload boxes them
      // into the argument array in this same position.
      getStoreOperationsReportCaller.AddArg("productDetalization", (typeof(Boolean)));
      getStoreOperationsReportCaller.AddArg("showCostCorrections", (typeof(Boolean)));
      getStoreTurnoverReportCaller = new RemoteMethodCaller("storeReports", "getStoreTurnoverReport");
      getStoreTurnoverReportCaller.AddArg("dateFrom", (typeof(DateTime?)));
      getStoreTurnoverReportCaller.AddArg("dateTo", (typeof(DateTime?)));
      getStoreTurnoverReportCaller.AddArg("stores", (typeof(ICollection<Store>)));
      // counteragents is a collection of User, and getCounteragentReport above also takes a User.
      getStoreTurnoverReportCaller.AddArg("counteragents", (typeof(ICollection<User>)));
      getStoreTurnoverReportCaller.AddArg("category", (typeof(ProductCategory)));
      // The turnover report has six arguments, the largest count here, tied with
      // getStoreOperationsReport.
      getStoreTurnoverReportCaller.AddArg("extendReport", (typeof(Boolean)));
      removeCustomReportSettingsCaller = new RemoteMethodCaller("storeReports", "removeCustomReportSettings");
      removeCustomReportSettingsCaller.AddArg("reportSettings", (typeof(StoreSummaryReportSettings)));
      removeStoreReportManagerSetupCaller = new RemoteMethodCaller("storeReports", "removeStoreReportManagerSetup");
      removeStoreReportManagerSetupCaller.AddArg("name", (typeof(String)));
      removeStoreReportManagerSetupCaller.AddArg("type", (typeof(StoreReportManagerSetupType)));
    }
    
    /// <summary>
    /// This begins the first family, which returns the IServiceMethodCall&lt;T&gt; produced by
    /// CreateCall from the argument array. Operations with no typed result, such as this one, use
    /// Object as T.
    /// </summary>
    public IServiceMethodCall<Object> AddCustomSummaryReportSettings(Brarovo.Framework.Data.ByValue<StoreSummaryReportSettings> reportSettings) {
      return addCustomSummaryReportSettingsCaller.CreateCall<Object>(new Object[] {reportSettings});
    }
    
    /// <summary>
    /// The values go into the array in registration order: name, layout, user, shared, type. The
    /// Boolean shared is boxed.
    /// </summary>
    public IServiceMethodCall<Object> AddStoreReportManagerSetup(String name, String layout, User user, Boolean shared, StoreReportManagerSetupType type) {
      return addStoreReportManagerSetupCaller.CreateCall<Object>(new Object[] {name, layout, user, shared, type});
    }
    
    /// <summary>
    /// The result is typed List&lt;OP1ReportData&gt;. dateFrom and dateTo are nullable and go into
    /// the array as-is, so a null bound becomes a null element.
    /// </summary>
    public IServiceMethodCall<List<OP1ReportData>> GetCalculationCardReports(DepartmentEntity department, List<Product> productList, DateTime? dateFrom, DateTime? dateTo) {
      return getCalculationCardReportsCaller.CreateCall<List<OP1ReportData>>(new Object[] {department, productList, dateFrom, dateTo});
    }
    
    /// <summary>
    /// The four values follow the registration order exactly: dateInterval, detalization,
    /// ordersType, groups.
    /// </summary>
    public IServiceMethodCall<ChequeReport> GetChequeReport(DateInterval dateInterval, ChequeReportDetalizationType detalization, ChequeReportOrderType ordersType, HashSet<Group> groups) {
      return getChequeReportCaller.CreateCall<ChequeReport>(new Object[] {dateInterval, detalization, ordersType, groups});
    }
    
    /// <summary>
    /// user is the last argument both in the registration and in this array.
    /// </summary>
    public IServiceMethodCall<CounteragentReport> GetCounteragentReport(DateTime? dateFrom, DateTime? dateTo, User user) {
      return getCounteragentReportCaller.CreateCall<CounteragentReport>(new Object[] {dateFrom, dateTo, user});
    }
    
    public IServiceMethodCall<StoreOperationsReport> GetCustomStoreOperationsReport(DateTime? dateFrom, DateTime? dateTo, StoreOperationsReportFilter filter, StoreOperationsReportGrouping grouping) {
      return getCustomStoreOperationsReportCaller.CreateCall<StoreOperationsReport>(new Object[] {dateFrom, dateTo, filter, grouping});
    }
    
    /// <summary>
    /// The collection is passed as the caller's own reference inside the array; this method makes
    /// no copy of it.
    /// </summary>
    public IServiceMethodCall<InvoiceReport> GetIncomingInvoiceReport(DateInterval dateInterval, ICollection<Store> stores, InvoiceReportGroupType groupType) {
      return getIncomingInvoiceReportCaller.CreateCall<InvoiceReport>(new Object[] {dateInterval, stores, groupType});
    }
    
    /// <summary>
    /// The six values match the registration: dates, stores, documentTypes, then the two flags.
    /// Swapping the two Boolean parameters would compile but send each flag under the other's name.
    /// </summary>
    public IServiceMethodCall<StoreOperationsReport> GetStoreOperationsReport(DateTime? dateFrom, DateTime? dateTo, HashSet<Store> stores, List<DocumentType> documentTypes, Boolean productDetalization, Boolean showCostCorrections) {
      return getStoreOperationsReportCaller.CreateCall<StoreOperationsReport>(new Object[] {dateFrom, dateTo, stores, documentTypes, productDetalization, showCostCorrections});
    }
    
    public IServiceMethodCall<StoreTurnoverReport> GetStoreTurnoverReport(DateTime? dateFrom, DateTime? dateTo, ICollection<Store> stores, ICollection<User> counteragents, ProductCategory category, Boolean extendReport) {
      return getStoreTurnoverReportCaller.CreateCall<StoreTurnoverReport>(new Object[] {dateFrom, dateTo, stores, counteragents, category, extendReport});
    }
    
    /// <summary>
    /// Takes the unwrapped settings type, unlike AddCustomSummaryReportSettings, which needs a
    /// ByValue wrapper.
    /// </summary>
    public IServiceMethodCall<Object> RemoveCustomReportSettings(StoreSummaryReportSettings reportSettings) {
      return removeCustomReportSettingsCaller.CreateCall<Object>(new Object[] {reportSettings});
    }
    
    /// <summary>
    /// Sends only the name and type; layout, user and shared are not part of removal.
    /// </summary>
    public IServiceMethodCall<Object> RemoveStoreReportManagerSetup(String name, StoreReportManagerSetupType type) {
      return removeStoreReportManagerSetupCaller.CreateCall<Object>(new Object[] {name, type});
    }

    /// <summary>
    /// This begins the second family, the callback style. The public signature puts errorHandler
    /// before resultHandler, but CallAsync receives them the other way round, resultHandler then
    /// errorHandler. Keep that swap when adding operations. Operations without a typed result use
    /// the non-generic CallAsync with a plain Action.
    /// </summary>
    public void AddCustomSummaryReportSettings(Brarovo.Framework.Data.ByValue<StoreSummaryReportSettings> reportSettings, AsyncErrorHandler errorHandler, Action resultHandler) {
      addCustomSummaryReportSettingsCaller.CallAsync(new Object[] {reportSettings}, resultHandler, errorHandler);
    }
    
    public void AddStoreReportManagerSetup(String name, String layout, User user, Boolean shared, StoreReportManagerSetupType type, AsyncErrorHandler errorHandler, Action resultHandler) {
      addStoreReportManagerSetupCaller.CallAsync(new Object[] {name, layout, user, shared, type}, resultHandler, errorHandler);
    }
    
    /// <summary>
    /// The generic CallAsync&lt;List&lt;OP1ReportData&gt;&gt; ties the result handler's parameter
    /// type to this operation's result type, the same type CreateCall and Call use for it.
    /// </summary>
    public void GetCalculationCardReports(DepartmentEntity department, List<Product> productList, DateTime? dateFrom, DateTime? dateTo, AsyncErrorHandler errorHandler, Action<List<OP1ReportData>> resultHandler) {
      getCalculationCardReportsCaller.CallAsync<List<OP1ReportData>>(new Object[] {department, productList, dateFrom, dateTo}, resultHandler, errorHandler);
    }
    
    public void GetChequeReport(DateInterval dateInterval, ChequeReportDetalizationType detalization, ChequeReportOrderType ordersType, HashSet<Group> groups, AsyncErrorHandler errorHandler, Action<ChequeReport> resultHandler) {
      // The argument array here is identical to the one in the IServiceMethodCall and Task
      // overloads; only the delivery of the result differs.
      getChequeReportCaller.CallAsync<ChequeReport>(new Object[] {dateInterval, detalization, ordersType, groups}, resultHandler, errorHandler);
    }
    
    public void GetCounteragentReport(DateTime? dateFrom, DateTime? dateTo, User user, AsyncErrorHandler errorHandler, Action<CounteragentReport> resultHandler) {
      getCounteragentReportCaller.CallAsync<CounteragentReport>(new Object[] {dateFrom, dateTo, user}, resultHandler, errorHandler);
    }
    
    public void GetCustomStoreOperationsReport(DateTime? dateFrom, DateTime? dateTo, StoreOperationsReportFilter filter, StoreOperationsReportGrouping grouping, AsyncErrorHandler errorHandler, Action<StoreOperationsReport> resultHandler) {
      // StoreOperationsReport is delivered to the same handler type whether the custom or the
      // plain store operations report is requested.
      getCustomStoreOperationsReportCaller.CallAsync<StoreOperationsReport>(new Object[] {dateFrom, dateTo, filter, grouping}, resultHandler, errorHandler);
    }
    
    public void GetIncomingInvoiceReport(DateInterval dateInterval, ICollection<Store> stores, InvoiceReportGroupType groupType, AsyncErrorHandler errorHandler, Action<InvoiceReport> resultHandler) {
      getIncomingInvoiceReportCaller.CallAsync<InvoiceReport>(new Object[] {dateInterval, stores, groupType}, resultHandler, errorHandler);
    }
    
    public void GetStoreOperationsReport(DateTime? dateFrom, DateTime? dateTo, HashSet<Store> stores, List<DocumentType> documentTypes, Boolean productDetalization, Boolean showCostCorrections, AsyncErrorHandler errorHandler, Action<StoreOperationsReport> resultHandler) {
      // The handlers are appended after the six arguments. They are not part of the registered
      // argument list, so the array still holds exactly six values.
      getStoreOperationsReportCaller.CallAsync<StoreOperationsReport>(new Object[] {dateFrom, dateTo, stores, documentTypes, productDetalization, showCostCorrections}, resultHandler, errorHandler);
    }
    
    public void GetStoreTurnoverReport(DateTime? dateFrom, DateTime? dateTo, ICollection<Store> stores, ICollection<User> counteragents, ProductCategory category, Boolean extendReport, AsyncErrorHandler errorHandler, Action<StoreTurnoverReport> resultHandler) {
      // The argument array is built exactly as in the other two turnover overloads, keeping all
      // three in step.
      getStoreTurnoverReportCaller.CallAsync<StoreTurnoverReport>(new Object[] {dateFrom, dateTo, stores, counteragents, category, extendReport}, resultHandler, errorHandler);
    }
    
    public void RemoveCustomReportSettings(StoreSummaryReportSettings reportSettings, AsyncErrorHandler errorHandler, Action resultHandler) {
      // The non-generic CallAsync is used because this removal has no typed result to hand to
      // resultHandler.
      removeCustomReportSettingsCaller.CallAsync(new Object[] {reportSettings}, resultHandler, errorHandler);
    }
    
    public void RemoveStoreReportManagerSetup(String name, StoreReportManagerSetupType type, AsyncErrorHandler errorHandler, Action resultHandler) {
      // Like every other callback overload, this passes resultHandler before errorHandler to
      // CallAsync.
      removeStoreReportManagerSetupCaller.CallAsync(new Object[] {name, type}, resultHandler, errorHandler);
    }

    /// <summary>
    /// This begins the third family, the Task style. asyncState and requestTimeout are passed to
    /// Call unchanged after the argument array. Omitting requestTimeout passes default(TimeSpan?),
    /// which is null, so the choice of timeout is left to Call.
    /// </summary>
    public Task<Object> AddCustomSummaryReportSettings(Brarovo.Framework.Data.ByValue<StoreSummaryReportSettings> reportSettings, Object asyncState, TimeSpan? requestTimeout = default(TimeSpan?)) {
      return addCustomSummaryReportSettingsCaller.Call<Object>(new Object[] {reportSettings}, asyncState, requestTimeout);
    }
    
    public Task<Object> AddStoreReportManagerSetup(String name, String layout, User user, Boolean shared, StoreReportManagerSetupType type, Object asyncState, TimeSpan? requestTimeout = default(TimeSpan?)) {
      return addStoreReportManagerSetupCaller.Call<Object>(new Object[] {name, layout, user, shared, type}, asyncState, requestTimeout);
    }
    
    /// <summary>
    /// This returns Task&lt;List&lt;OP1ReportData&gt;&gt;, typed the same as the IServiceMethodCall
    /// overload of this operation.
    /// </summary>
    public Task<List<OP1ReportData>> GetCalculationCardReports(DepartmentEntity department, List<Product> productList, DateTime? dateFrom, DateTime? dateTo, Object asyncState, TimeSpan? requestTimeout = default(TimeSpan?)) {
      return getCalculationCardReportsCaller.Call<List<OP1ReportData>>(new Object[] {department, productList, dateFrom, dateTo}, asyncState, requestTimeout);
    }
    
    public Task<ChequeReport> GetChequeReport(DateInterval dateInterval, ChequeReportDetalizationType detalization, ChequeReportOrderType ordersType, HashSet<Group> groups, Object asyncState, TimeSpan? requestTimeout = default(TimeSpan?)) {
      return getChequeReportCaller.Call<ChequeReport>(new Object[] {dateInterval, detalization, ordersType, groups}, asyncState, requestTimeout);
    }
    
    public Task<CounteragentReport> GetCounteragentReport(DateTime? dateFrom, DateTime? dateTo, User user, Object asyncState, TimeSpan? requestTimeout = default(TimeSpan?)) {
      return getCounteragentReportCaller.Call<CounteragentReport>(new Object[] {dateFrom, dateTo, user}, asyncState, requestTimeout);
    }
    
    public Task<StoreOperationsReport> GetCustomStoreOperationsReport(DateTime? dateFrom, DateTime? dateTo, StoreOperationsReportFilter filter, StoreOperationsReportGrouping grouping, Object asyncState, TimeSpan? requestTimeout = default(TimeSpan?)) {
      // Both store operations variants yield Task<StoreOperationsReport>, so callers can treat
      // their results alike.
      return getCustomStoreOperationsReportCaller.Call<StoreOperationsReport>(new Object[] {dateFrom, dateTo, filter, grouping}, asyncState, requestTimeout);
    }
    
    public Task<InvoiceReport> GetIncomingInvoiceReport(DateInterval dateInterval, ICollection<Store> stores, InvoiceReportGroupType groupType, Object asyncState, TimeSpan? requestTimeout = default(TimeSpan?)) {
      return getIncomingInvoiceReportCaller.Call<InvoiceReport>(new Object[] {dateInterval, stores, groupType}, asyncState, requestTimeout);
    }
    
    public Task<StoreOperationsReport> GetStoreOperationsReport(DateTime? dateFrom, DateTime? dateTo, HashSet<Store> stores, List<DocumentType> documentTypes, Boolean productDetalization, Boolean showCostCorrections, Object asyncState, TimeSpan? requestTimeout = default(TimeSpan?)) {
      return getStoreOperationsReportCaller.Call<StoreOperationsReport>(new Object[] {dateFrom, dateTo, stores, documentTypes, productDetalization, showCostCorrections}, asyncState, requestTimeout);
    }
    
    public Task<StoreTurnoverReport> GetStoreTurnoverReport(DateTime? dateFrom, DateTime? dateTo, ICollection<Store> stores, ICollection<User> counteragents, ProductCategory category, Boolean extendReport, Object asyncState, TimeSpan? requestTimeout = default(TimeSpan?)) {
      // Six arguments are followed by asyncState and the optional timeout, matching the
      // registration of getStoreTurnoverReport.
      return getStoreTurnoverReportCaller.Call<StoreTurnoverReport>(new Object[] {dateFrom, dateTo, stores, counteragents, category, extendReport}, asyncState, requestTimeout);
    }
    
    public Task<Object> RemoveCustomReportSettings(StoreSummaryReportSettings reportSettings, Object asyncState, TimeSpan? requestTimeout = default(TimeSpan?)) {
      // The result type is Object because removal returns nothing typed; the settings go in
      // unwrapped, as registered.
      return removeCustomReportSettingsCaller.Call<Object>(new Object[] {reportSettings}, asyncState, requestTimeout);
    }
    
    public Task<Object> RemoveStoreReportManagerSetup(String name, StoreReportManagerSetupType type, Object asyncState, TimeSpan? requestTimeout = default(TimeSpan?)) {
      // Only name and type are sent, ahead of asyncState and the optional timeout.
      return removeStoreReportManagerSetupCaller.Call<Object>(new Object[] {name, type}, asyncState, requestTimeout);
    }
  }
}
