/*
 * Client-side proxies that turn calls on three service interfaces into remote calls, each one made
 * through a RemoteMethodCaller bound to a service name and a remote method name. Each class builds
 * its callers once in its constructor and registers argument names and types with AddArg, in the
 * same order that the public methods later pass values. Each remote method is offered three ways
 * that share the same caller: a factory that returns an IServiceMethodCall<T> from CreateCall, a
 * callback form that hands result and error handlers to CallAsync, and a Task form that passes
 * async state and an optional timeout to Call. Apart from these readonly callers, the classes hold
 * no state, so the order of calls between methods is not enforced here.
 */
using System;
using System.Collections.Generic;
using System.Data.Linq;
using System.Threading;
using System.Threading.Tasks;
using NodaTime;
using Brarovo.Framework.Attributes.JetBrains;
using IxteMex.Api.Attributes;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.ServiceBus;
using Brarovo.Framework.Common.ServiceBus.Proxy;
using Brarovo.Framework.Data;
using Brarovo.Framework.Data.Licensing;
using Brarovo.Framework.Services.Authentication;
using Brarovo.Framework.Services.ConnectionSettings;
using Brarovo.Framework.Services.Language;
using Brarovo.Framework.Services.Plugins;
using Brarovo.Framework.Services.Plugins.UnitRestrictions;
using Brarovo.Framework.Services.Security;
using IxteMex.Api;
using IxteMex.Api.Data.Address;
using IxteMex.Api.Data.Cashes;
using IxteMex.Api.Data.Common;
using IxteMex.Api.Data.Delivery;
using IxteMex.Api.Data.Live;
using IxteMex.Api.Data.NetworkNode;
using IxteMex.Api.Data.Notifications;
using IxteMex.Api.Data.Orders;
using IxteMex.Api.Data.Payments;
using IxteMex.Api.Data.Pbx;
using IxteMex.Api.Data.Plugins.UnitRestrictions;
using IxteMex.Api.Data.Print;
using IxteMex.Api.Data.Produce;
using IxteMex.Api.Data.Scales;
using IxteMex.Api.Data.Security;
using IxteMex.Api.Data.Terminals;
using IxteMex.Api.Data.Users;
using Brarovo.Data;

namespace Brarovo.Data
{
  // ReSharper disable RedundantNameQualifier

  internal class LicenseService : ILicenseService
  {
    /// <summary>
    /// One caller per remote method of the "licensing" service. Each is created in the constructor
    /// and then reused by the factory, callback and Task overloads of the method with the same
    /// name.
    /// </summary>
    private readonly RemoteMethodCaller fetchAndInstallLicenseCaller;
    private readonly RemoteMethodCaller getConnectionCaller;
    private readonly RemoteMethodCaller getConnectionsCaller;
    private readonly RemoteMethodCaller getCurrentLicenseIdCaller;
    private readonly RemoteMethodCaller getForceDeveloperSandboxModeInfoCaller;
    private readonly RemoteMethodCaller getBraratroBizServicesUrlCaller;
    private readonly RemoteMethodCaller getBraratroBizWebUrlCaller;
    private readonly RemoteMethodCaller getLicensingStateCaller;
    private readonly RemoteMethodCaller getProductIdCaller;
    private readonly RemoteMethodCaller installOrUpdateLicenseCaller;
    private readonly RemoteMethodCaller isValidConnectionIdForModuleCaller;
    private readonly RemoteMethodCaller releaseConnectionCaller;
    private readonly RemoteMethodCaller releaseConnectionsCaller;

    /// <summary>
    /// Every caller must be fully set up here before any public method runs, because all of them
    /// read the readonly fields without checking them. The service name string is repeated for each
    /// caller, so renaming the remote service means changing every line that uses it.
    /// </summary>
    internal LicenseService()
    {
      // The AddArg calls that follow each caller declare its arguments in positional order. The
      // object arrays built in the public methods must list values in exactly this order, because
      // the code never matches values to names.
      fetchAndInstallLicenseCaller = new RemoteMethodCaller(@"licensing", @"fetchAndInstallLicense");
      fetchAndInstallLicenseCaller.AddArg(@"serialNumber", typeof(System.String));
      getConnectionCaller = new RemoteMethodCaller(@"licensing", @"getConnection");
      // The connection id and module id are declared as nullable types. A caller may therefore
      // pass null for either one, and this class passes it on unchanged without checking it first.
      getConnectionCaller.AddArg(@"connectionId", typeof(System.Nullable<System.Guid>));
      getConnectionCaller.AddArg(@"moduleId", typeof(System.Nullable<System.Int32>));
      getConnectionsCaller = new RemoteMethodCaller(@"licensing", @"getConnections");
      // The argument is declared as a concrete List of request items. GetConnections sends the
      // whole list as a single argument, not one remote call per item.
      getConnectionsCaller.AddArg(@"connections", typeof(System.Collections.Generic.List<LicenseConnectionRequest>));
      getCurrentLicenseIdCaller = new RemoteMethodCaller(@"licensing", @"getCurrentLicenseId");
      // No AddArg follows for this caller or for the next few, so these remote methods take no
      // arguments. Their callback and Task overloads pass empty object arrays to match.
      getForceDeveloperSandboxModeInfoCaller = new RemoteMethodCaller(@"licensing", @"getForceDeveloperSandboxModeInfo");
      getBraratroBizServicesUrlCaller = new RemoteMethodCaller(@"licensing", @"getBraratroBizServicesUrl");
      getBraratroBizWebUrlCaller = new RemoteMethodCaller(@"licensing", @"getBraratroBizWebUrl");
      getLicensingStateCaller = new RemoteMethodCaller(@"licensing", @"getLicensingState");
      getProductIdCaller = new RemoteMethodCaller(@"licensing", @"getProductId");
      installOrUpdateLicenseCaller = new RemoteMethodCaller(@"licensing", @"installOrUpdateLicense");
      // This is a two-argument call: the license payload as a string named for Base64, followed by
      // the registration info object. Both overloads pass them in that order, as {
      // licenseDataBase64, info }.
      installOrUpdateLicenseCaller.AddArg(@"licenseDataBase64", typeof(System.String));
      installOrUpdateLicenseCaller.AddArg(@"info", typeof(BraratroBizRegistrationInfo));
      isValidConnectionIdForModuleCaller = new RemoteMethodCaller(@"licensing", @"isValidConnectionIdForModule");
      isValidConnectionIdForModuleCaller.AddArg(@"connectionId", typeof(System.Nullable<System.Guid>));
      isValidConnectionIdForModuleCaller.AddArg(@"moduleId", typeof(System.Nullable<System.Int32>));
      releaseConnectionCaller = new RemoteMethodCaller(@"licensing", @"releaseConnection");
      releaseConnectionCaller.AddArg(@"connectionId", typeof(System.Nullable<System.Guid>));
      releaseConnectionsCaller = new RemoteMethodCaller(@"licensing", @"releaseConnections");
      // The release-many call is declared with an ICollection of non-nullable Guids. The
      // single-release call above takes a nullable Guid, so a null id can only be sent through
      // ReleaseConnection.
      releaseConnectionsCaller.AddArg(@"connectionIds", typeof(System.Collections.Generic.ICollection<System.Guid>));
    }

    #region ILicenseService Members

    #region Call factory methods

    /// <summary>
    /// The factory overloads only build a call object from the arguments through CreateCall. The
    /// returned IServiceMethodCall&lt;T&gt; is what the caller works with, and the generic argument
    /// fixes the type the remote result is read as.
    /// </summary>
    public IServiceMethodCall<LicensingState> FetchAndInstallLicense(System.String serialNumber)
      => fetchAndInstallLicenseCaller.CreateCall<LicensingState>(serialNumber);

    public IServiceMethodCall<GetConnectionResult> GetConnection(System.Nullable<System.Guid> connectionId, System.Nullable<System.Int32> moduleId)
      => getConnectionCaller.CreateCall<GetConnectionResult>(connectionId, moduleId);

    public IServiceMethodCall<LicenseConnectionResponse> GetConnections(System.Collections.Generic.List<LicenseConnectionRequest> connections)
      => getConnectionsCaller.CreateCall<LicenseConnectionResponse>(connections);

    /// <summary>
    /// The result type is a nullable Guid, so callers of GetCurrentLicenseId must be ready for a
    /// result with no value.
    /// </summary>
    public IServiceMethodCall<System.Nullable<System.Guid>> GetCurrentLicenseId()
      => getCurrentLicenseIdCaller.CreateCall<System.Nullable<System.Guid>>();

    public IServiceMethodCall<System.Boolean> GetForceDeveloperSandboxModeInfo()
      => getForceDeveloperSandboxModeInfoCaller.CreateCall<System.Boolean>();

    public IServiceMethodCall<System.String> GetBraratroBizServicesUrl()
      => getBraratroBizServicesUrlCaller.CreateCall<System.String>();

    public IServiceMethodCall<System.String> GetBraratroBizWebUrl()
      => getBraratroBizWebUrlCaller.CreateCall<System.String>();

    public IServiceMethodCall<LicensingState> GetLicensingState()
      => getLicensingStateCaller.CreateCall<LicensingState>();

    public IServiceMethodCall<System.String> GetProductId()
      => getProductIdCaller.CreateCall<System.String>();

    public IServiceMethodCall<LicenseStatus> InstallOrUpdateLicense(System.String licenseDataBase64, BraratroBizRegistrationInfo info)
      => installOrUpdateLicenseCaller.CreateCall<LicenseStatus>(licenseDataBase64, info);

    public IServiceMethodCall<System.Boolean> IsValidConnectionIdForModule(System.Nullable<System.Guid> connectionId,
                                                                           System.Nullable<System.Int32> moduleId)
      => isValidConnectionIdForModuleCaller.CreateCall<System.Boolean>(connectionId, moduleId);

    /// <summary>
    /// The remote release methods return nothing useful, so System.Object stands in as the result
    /// type in the factory and Task forms. In the callback form the result handler is a plain
    /// Action instead.
    /// </summary>
    public IServiceMethodCall<System.Object> ReleaseConnection(System.Nullable<System.Guid> connectionId)
      => releaseConnectionCaller.CreateCall<System.Object>(connectionId);

    public IServiceMethodCall<System.Object> ReleaseConnections(System.Collections.Generic.ICollection<System.Guid> connectionIds)
      => releaseConnectionsCaller.CreateCall<System.Object>(connectionIds);

    #endregion Call factory methods

    #region Async call (with syncing SynchronizationContext) by callback methods

    /// <summary>
    /// The callback overloads wrap their arguments in a new object array and pass it to CallAsync
    /// with the result handler first and the error handler second. This order is the reverse of how
    /// the two handlers appear in the method's own parameter list.
    /// </summary>
    public void FetchAndInstallLicense(System.String serialNumber, AsyncErrorHandler errorHandler,
                                        Action<LicensingState> resultHandler)
      => fetchAndInstallLicenseCaller.CallAsync(new System.Object[] { serialNumber }, resultHandler, errorHandler);

    public void GetConnection(System.Nullable<System.Guid> connectionId, System.Nullable<System.Int32> moduleId,
                               AsyncErrorHandler errorHandler, Action<GetConnectionResult> resultHandler)
      => getConnectionCaller.CallAsync(new System.Object[] { connectionId, moduleId }, resultHandler, errorHandler);

    public void GetConnections(System.Collections.Generic.List<LicenseConnectionRequest> connections, AsyncErrorHandler errorHandler,
                                Action<LicenseConnectionResponse> resultHandler)
      => getConnectionsCaller.CallAsync(new System.Object[] { connections }, resultHandler, errorHandler);

    /// <summary>
    /// The array is empty because the caller declared no arguments. If arguments are later added
    /// with AddArg, every overload of this method must also start passing them.
    /// </summary>
    public void GetCurrentLicenseId(AsyncErrorHandler errorHandler, Action<System.Nullable<System.Guid>> resultHandler)
      => getCurrentLicenseIdCaller.CallAsync(new System.Object[] { }, resultHandler, errorHandler);

    public void GetForceDeveloperSandboxModeInfo(AsyncErrorHandler errorHandler, Action<System.Boolean> resultHandler)
      => getForceDeveloperSandboxModeInfoCaller.CallAsync(new System.Object[] { }, resultHandler, errorHandler);

    public void GetBraratroBizServicesUrl(AsyncErrorHandler errorHandler, Action<System.String> resultHandler)
      => getBraratroBizServicesUrlCaller.CallAsync(new System.Object[] { }, resultHandler, errorHandler);

    public void GetBraratroBizWebUrl(AsyncErrorHandler errorHandler, Action<System.String> resultHandler)
      => getBraratroBizWebUrlCaller.CallAsync(new System.Object[] { }, resultHandler, errorHandler);

    public void GetLicensingState(AsyncErrorHandler errorHandler, Action<LicensingState> resultHandler)
      => getLicensingStateCaller.CallAsync(new System.Object[] { }, resultHandler, errorHandler);

    public void GetProductId(AsyncErrorHandler errorHandler, Action<System.String> resultHandler)
      => getProductIdCaller.CallAsync(new System.Object[] { }, resultHandler, errorHandler);

    public void InstallOrUpdateLicense(System.String licenseDataBase64, BraratroBizRegistrationInfo info, AsyncErrorHandler errorHandler,
                                        Action<LicenseStatus> resultHandler)
      => installOrUpdateLicenseCaller.CallAsync(new System.Object[] { licenseDataBase64, info }, resultHandler, errorHandler);

    public void IsValidConnectionIdForModule(System.Nullable<System.Guid> connectionId, System.Nullable<System.Int32> moduleId,
                                              AsyncErrorHandler errorHandler, Action<System.Boolean> resultHandler)
      => isValidConnectionIdForModuleCaller.CallAsync(new System.Object[] { connectionId, moduleId }, resultHandler, errorHandler);

    /// <summary>
    /// The result handler is a plain Action with no argument, matching the Object result used by
    /// the other two forms of this release call.
    /// </summary>
    public void ReleaseConnection(System.Nullable<System.Guid> connectionId, AsyncErrorHandler errorHandler, Action resultHandler)
      => releaseConnectionCaller.CallAsync(new System.Object[] { connectionId }, resultHandler, errorHandler);

    public void ReleaseConnections(System.Collections.Generic.ICollection<System.Guid> connectionIds, AsyncErrorHandler errorHandler,
                                    Action resultHandler)
      => releaseConnectionsCaller.CallAsync(new System.Object[] { connectionIds }, resultHandler, errorHandler);
    #endregion Async call (with syncing SynchronizationContext) by callback methods

    #region Di Async methods

    /// <summary>
    /// The Task overloads pass the argument array, an opaque asyncState object and an optional
    /// requestTimeout to Call. When the timeout is left as null it is passed on as null, and this
    /// code applies no default value of its own.
    /// </summary>
    public Task<LicensingState> FetchAndInstallLicense(System.String serialNumber, object asyncState, TimeSpan? requestTimeout = null)
      => fetchAndInstallLicenseCaller.Call<LicensingState>(new Object[] { serialNumber }, asyncState, requestTimeout);

    public Task<GetConnectionResult> GetConnection(System.Nullable<System.Guid> connectionId, System.Nullable<System.Int32> moduleId,
                                                    object asyncState, TimeSpan? requestTimeout = null)
      => getConnectionCaller.Call<GetConnectionResult>(new Object[] { connectionId, moduleId }, asyncState, requestTimeout);

    public Task<LicenseConnectionResponse> GetConnections(System.Collections.Generic.List<LicenseConnectionRequest> connections,
                                                           object asyncState, TimeSpan? requestTimeout = null)
      => getConnectionsCaller.Call<LicenseConnectionResponse>(new Object[] { connections }, asyncState, requestTimeout);

    public Task<System.Nullable<System.Guid>> GetCurrentLicenseId(object asyncState, TimeSpan? requestTimeout = null)
      => getCurrentLicenseIdCaller.Call<System.Nullable<System.Guid>>(new Object[] { }, asyncState, requestTimeout);

    public Task<System.Boolean> GetForceDeveloperSandboxModeInfo(object asyncState, TimeSpan? requestTimeout = null)
      => getForceDeveloperSandboxModeInfoCaller.Call<System.Boolean>(new Object[] { }, asyncState, requestTimeout);

    public Task<System.String> GetBraratroBizServicesUrl(object asyncState, TimeSpan? requestTimeout = null)
      => getBraratroBizServicesUrlCaller.Call<System.String>(new Object[] { }, asyncState, requestTimeout);

    public Task<System.String> GetBraratroBizWebUrl(object asyncState, TimeSpan? requestTimeout = null)
      => getBraratroBizWebUrlCaller.Call<System.String>(new Object[] { }, asyncState, requestTimeout);

    public Task<LicensingState> GetLicensingState(object asyncState, TimeSpan? requestTimeout = null)
      => getLicensingStateCaller.Call<LicensingState>(new Object[] { }, asyncState, requestTimeout);

    public Task<System.String> GetProductId(object asyncState, TimeSpan? requestTimeout = null)
      => getProductIdCaller.Call<System.String>(new Object[] { }, asyncState, requestTimeout);

    public Task<LicenseStatus> InstallOrUpdateLicense(System.String licenseDataBase64, BraratroBizRegistrationInfo info, object asyncState,
                                                       TimeSpan? requestTimeout = null)
      => installOrUpdateLicenseCaller.Call<LicenseStatus>(new Object[] { licenseDataBase64, info }, asyncState, requestTimeout);

    public Task<System.Boolean> IsValidConnectionIdForModule(System.Nullable<System.Guid> connectionId, System.Nullable<System.Int32> moduleId,
                                                              object asyncState, TimeSpan? requestTimeout = null)
      => isValidConnectionIdForModuleCaller.Call<System.Boolean>(new Object[] { connectionId, moduleId }, asyncState, requestTimeout);

    /// <summary>
    /// The Task result is typed as Object, so awaiting it only tells the caller that the release
    /// call has finished.
    /// </summary>
    public Task<System.Object> ReleaseConnection(System.Nullable<System.Guid> connectionId, object asyncState, TimeSpan? requestTimeout = null)
      => releaseConnectionCaller.Call<System.Object>(new Object[] { connectionId }, asyncState, requestTimeout);

    public Task<System.Object> ReleaseConnections(System.Collections.Generic.ICollection<System.Guid> connectionIds, object asyncState,
                                                   TimeSpan? requestTimeout = null)
      => releaseConnectionsCaller.Call<System.Object>(new Object[] { connectionIds }, asyncState, requestTimeout);
    #endregion Di Async methods
    #endregion
  }

  /// <summary>
  /// This class is a proxy for the "httpReverseTunnelProxyService" remote service. It is built the
  /// same way as the licensing proxy, but it has only two remote methods: one that waits for a
  /// proxied request and one that reports a proxied response.
  /// </summary>
  internal class HttpReverseTunnelProxyService : IHttpReverseTunnelProxyService
  {
    /// <summary>
    /// These two callers carry the request and response sides of the reverse tunnel. Each is
    /// created once in the constructor and shared by the three overloads of its method.
    /// </summary>
    private readonly RemoteMethodCaller reportHttpResponseCaller;
    private readonly RemoteMethodCaller waitHttpRequestCaller;

    internal HttpReverseTunnelProxyService()
    {
      reportHttpResponseCaller = new RemoteMethodCaller(@"httpReverseTunnelProxyService", @"reportHttpResponse");
      reportHttpResponseCaller.AddArg(@"httpResponse", typeof(ProxiedResponseDto));
      waitHttpRequestCaller = new RemoteMethodCaller(@"httpReverseTunnelProxyService", @"waitHttpRequest");
      // The wait duration is declared as an Int32 number of milliseconds. For example, 30000 is
      // sent as-is for a 30 second wait, and this class does no range check on it, including for
      // zero or negative values.
      waitHttpRequestCaller.AddArg(@"timeoutMillis", typeof(System.Int32));
    }

    #region IHttpReverseTunnelProxyService Members

    #region Call factory methods

    /// <summary>
    /// A response DTO is sent as the single argument. The result is typed as Object because the
    /// reply carries nothing the caller reads.
    /// </summary>
    public IServiceMethodCall<System.Object> ReportHttpResponse(ProxiedResponseDto httpResponse)
      => reportHttpResponseCaller.CreateCall<System.Object>(httpResponse);

    /// <summary>
    /// The factory builds a wait call whose result is read as a ProxiedRequestDto. The
    /// timeoutMillis value becomes the only remote argument.
    /// </summary>
    public IServiceMethodCall<ProxiedRequestDto> WaitHttpRequest(System.Int32 timeoutMillis)
      => waitHttpRequestCaller.CreateCall<ProxiedRequestDto>(timeoutMillis);

    #endregion Call factory methods

    #region Async call (with syncing SynchronizationContext) by callback methods

    /// <summary>
    /// The callback form takes no result value, so completion is signalled through a plain Action
    /// once CallAsync finishes.
    /// </summary>
    public void ReportHttpResponse(ProxiedResponseDto httpResponse, AsyncErrorHandler errorHandler,
                                    Action resultHandler)
      => reportHttpResponseCaller.CallAsync(new System.Object[] { httpResponse }, resultHandler, errorHandler);

    /// <summary>
    /// The received request DTO is delivered to the result handler. Failures go to the error
    /// handler instead, through the same CallAsync path used by the other callback methods.
    /// </summary>
    public void WaitHttpRequest(System.Int32 timeoutMillis, AsyncErrorHandler errorHandler,
                                 Action<ProxiedRequestDto> resultHandler)
      => waitHttpRequestCaller.CallAsync(new System.Object[] { timeoutMillis }, resultHandler, errorHandler);
    #endregion Async call (with syncing SynchronizationContext) by callback methods

    #region Di Async methods

    /// <summary>
    /// The Task version of the response report, typed as Object. The asyncState and requestTimeout
    /// values go to Call unchanged.
    /// </summary>
    public Task<System.Object> ReportHttpResponse(ProxiedResponseDto httpResponse, object asyncState, TimeSpan? requestTimeout = null)
      => reportHttpResponseCaller.Call<System.Object>(new Object[] { httpResponse }, asyncState, requestTimeout);

    /// <summary>
    /// Two timeouts take part here. timeoutMillis travels to the remote method as data, while
    /// requestTimeout goes to Call separately. Nothing here ties the two together, so for example a
    /// 60000 ms wait paired with a 10 second requestTimeout is passed on exactly as given.
    /// </summary>
    public Task<ProxiedRequestDto> WaitHttpRequest(System.Int32 timeoutMillis, object asyncState, TimeSpan? requestTimeout = null)
      => waitHttpRequestCaller.Call<ProxiedRequestDto>(new Object[] { timeoutMillis }, asyncState, requestTimeout);
    #endregion Di Async methods
    #endregion
  }

  /// <summary>
  /// This class is a proxy for the "Pbx" remote service. Its five methods report phone call events,
  /// and each sends the same four values under its own remote method name.
  /// </summary>
  internal class PbxService : IPbxService
  {
    /// <summary>
    /// One caller per call event: accepted, hung up, incoming, outgoing and rejected. All five
    /// share the same argument layout.
    /// </summary>
    private readonly RemoteMethodCaller firePbxCallAcceptedCaller;
    private readonly RemoteMethodCaller firePbxCallHungUpCaller;
    private readonly RemoteMethodCaller firePbxCallIncomingCaller;
    private readonly RemoteMethodCaller firePbxCallOutcomingCaller;
    private readonly RemoteMethodCaller firePbxCallRejectedCaller;

    /// <summary>
    /// Each of the five callers registers the same four arguments in the same order: callId,
    /// accountRms, accountClient and then rmsSoftware. The public methods depend on that shared
    /// order when they build their arrays.
    /// </summary>
    internal PbxService()
    {
      // The first three arguments are strings, so a null or empty value is passed through without
      // any check. The fourth is a PbxRmsClient value.
      firePbxCallAcceptedCaller = new RemoteMethodCaller(@"Pbx", @"firePbxCallAccepted");
      firePbxCallAcceptedCaller.AddArg(@"callId", typeof(System.String));
      firePbxCallAcceptedCaller.AddArg(@"accountRms", typeof(System.String));
      firePbxCallAcceptedCaller.AddArg(@"accountClient", typeof(System.String));
      firePbxCallAcceptedCaller.AddArg(@"rmsSoftware", typeof(PbxRmsClient));
      firePbxCallHungUpCaller = new RemoteMethodCaller(@"Pbx", @"firePbxCallHungUp");
      firePbxCallHungUpCaller.AddArg(@"callId", typeof(System.String));
      firePbxCallHungUpCaller.AddArg(@"accountRms", typeof(System.String));
      firePbxCallHungUpCaller.AddArg(@"accountClient", typeof(System.String));
      firePbxCallHungUpCaller.AddArg(@"rmsSoftware", typeof(PbxRmsClient));
      firePbxCallIncomingCaller = new RemoteMethodCaller(@"Pbx", @"firePbxCallIncoming");
      firePbxCallIncomingCaller.AddArg(@"callId", typeof(System.String));
      firePbxCallIncomingCaller.AddArg(@"accountRms", typeof(System.String));
      firePbxCallIncomingCaller.AddArg(@"accountClient", typeof(System.String));
      firePbxCallIncomingCaller.AddArg(@"rmsSoftware", typeof(PbxRmsClient));
      firePbxCallOutcomingCaller = new RemoteMethodCaller(@"Pbx", @"firePbxCallOutcoming");
      firePbxCallOutcomingCaller.AddArg(@"callId", typeof(System.String));
      firePbxCallOutcomingCaller.AddArg(@"accountRms", typeof(System.String));
      firePbxCallOutcomingCaller.AddArg(@"accountClient", typeof(System.String));
      firePbxCallOutcomingCaller.AddArg(@"rmsSoftware", typeof(PbxRmsClient));
      firePbxCallRejectedCaller = new RemoteMethodCaller(@"Pbx", @"firePbxCallRejected");
      firePbxCallRejectedCaller.AddArg(@"callId", typeof(System.String));
      firePbxCallRejectedCaller.AddArg(@"accountRms", typeof(System.String));
      firePbxCallRejectedCaller.AddArg(@"accountClient", typeof(System.String));
      firePbxCallRejectedCaller.AddArg(@"rmsSoftware", typeof(PbxRmsClient));
    }

    #region IPbxService Members

    #region Call factory methods

    /// <summary>
    /// The factory methods pass all four values straight to CreateCall, in the order the caller
    /// registered them. The result type is Object because the remote event calls return nothing the
    /// caller reads.
    /// </summary>
    public IServiceMethodCall<System.Object> FirePbxCallAccepted(System.String callId, System.String accountRms, System.String accountClient,
                                                                  PbxRmsClient rmsSoftware)
      => firePbxCallAcceptedCaller.CreateCall<System.Object>(callId, accountRms, accountClient, rmsSoftware);

    public IServiceMethodCall<System.Object> FirePbxCallHungUp(System.String callId, System.String accountRms, System.String accountClient,
                                                                PbxRmsClient rmsSoftware)
      => firePbxCallHungUpCaller.CreateCall<System.Object>(callId, accountRms, accountClient, rmsSoftware);

    public IServiceMethodCall<System.Object> FirePbxCallIncoming(System.String callId, System.String accountRms, System.String accountClient,
                                                                  PbxRmsClient rmsSoftware)
      => firePbxCallIncomingCaller.CreateCall<System.Object>(callId, accountRms, accountClient, rmsSoftware);

    public IServiceMethodCall<System.Object> FirePbxCallOutcoming(System.String callId, System.String accountRms, System.String accountClient,
                                                                   PbxRmsClient rmsSoftware)
      => firePbxCallOutcomingCaller.CreateCall<System.Object>(callId, accountRms, accountClient, rmsSoftware);

    public IServiceMethodCall<System.Object> FirePbxCallRejected(System.String callId, System.String accountRms, System.String accountClient,
                                                                  PbxRmsClient rmsSoftware)
      => firePbxCallRejectedCaller.CreateCall<System.Object>(callId, accountRms, accountClient, rmsSoftware);

    #endregion Call factory methods

    #region Async call (with syncing SynchronizationContext) by callback methods

    /// <summary>
    /// The callback form packs the four values into an array in registration order and hands
    /// CallAsync the result handler before the error handler. The plain Action only signals that
    /// the call has finished.
    /// </summary>
    public void FirePbxCallAccepted(System.String callId, System.String accountRms, System.String accountClient, PbxRmsClient rmsSoftware,
                                     AsyncErrorHandler errorHandler, Action resultHandler)
      => firePbxCallAcceptedCaller.CallAsync(new System.Object[] { callId, accountRms, accountClient, rmsSoftware }, resultHandler,
                                             errorHandler);

    public void FirePbxCallHungUp(System.String callId, System.String accountRms, System.String accountClient, PbxRmsClient rmsSoftware,
                                   AsyncErrorHandler errorHandler, Action resultHandler)
      => firePbxCallHungUpCaller.CallAsync(new System.Object[] { callId, accountRms, accountClient, rmsSoftware }, resultHandler,
                                           errorHandler);

    public void FirePbxCallIncoming(System.String callId, System.String accountRms, System.String accountClient, PbxRmsClient rmsSoftware,
                                     AsyncErrorHandler errorHandler, Action resultHandler)
      => firePbxCallIncomingCaller.CallAsync(new System.Object[] { callId, accountRms, accountClient, rmsSoftware }, resultHandler,
                                             errorHandler);

    public void FirePbxCallOutcoming(System.String callId, System.String accountRms, System.String accountClient, PbxRmsClient rmsSoftware,
                                      AsyncErrorHandler errorHandler, Action resultHandler)
      => firePbxCallOutcomingCaller.CallAsync(new System.Object[] { callId, accountRms, accountClient, rmsSoftware }, resultHandler,
                                              errorHandler);

    public void FirePbxCallRejected(System.String callId, System.String accountRms, System.String accountClient, PbxRmsClient rmsSoftware,
                                     AsyncErrorHandler errorHandler, Action resultHandler)
      => firePbxCallRejectedCaller.CallAsync(new System.Object[] { callId, accountRms, accountClient, rmsSoftware }, resultHandler,
                                             errorHandler);
    #endregion Async call (with syncing SynchronizationContext) by callback methods

    #region Di Async methods

    /// <summary>
    /// The Task form sends the same four-value array through Call together with asyncState and an
    /// optional requestTimeout. Awaiting it only tells the caller when the remote call has
    /// finished.
    /// </summary>
    public Task<System.Object> FirePbxCallAccepted(System.String callId, System.String accountRms, System.String accountClient,
                                                    PbxRmsClient rmsSoftware, object asyncState, TimeSpan? requestTimeout = null)
      => firePbxCallAcceptedCaller.Call<System.Object>(new Object[] { callId, accountRms, accountClient, rmsSoftware }, asyncState,
                                                       requestTimeout);

    public Task<System.Object> FirePbxCallHungUp(System.String callId, System.String accountRms, System.String accountClient,
                                                  PbxRmsClient rmsSoftware, object asyncState, TimeSpan? requestTimeout = null)
      => firePbxCallHungUpCaller.Call<System.Object>(new Object[] { callId, accountRms, accountClient, rmsSoftware }, asyncState,
                                                     requestTimeout);

    public Task<System.Object> FirePbxCallIncoming(System.String callId, System.String accountRms, System.String accountClient,
                                                    PbxRmsClient rmsSoftware, object asyncState, TimeSpan? requestTimeout = null)
      => firePbxCallIncomingCaller.Call<System.Object>(new Object[] { callId, accountRms, accountClient, rmsSoftware }, asyncState,
                                                       requestTimeout);

    public Task<System.Object> FirePbxCallOutcoming(System.String callId, System.String accountRms, System.String accountClient,
                                                     PbxRmsClient rmsSoftware, object asyncState, TimeSpan? requestTimeout = null)
      => firePbxCallOutcomingCaller.Call<System.Object>(new Object[] { callId, accountRms, accountClient, rmsSoftware }, asyncState,
                                                        requestTimeout);

    /// <summary>
    /// The rejected-call event follows the same pattern as the other four. Adding a new call event
    /// means creating another caller with the same four AddArg calls and adding the matching three
    /// overloads.
    /// </summary>
    public Task<System.Object> FirePbxCallRejected(System.String callId, System.String accountRms, System.String accountClient,
                                                    PbxRmsClient rmsSoftware, object asyncState, TimeSpan? requestTimeout = null)
      => firePbxCallRejectedCaller.Call<System.Object>(new Object[] { callId, accountRms, accountClient, rmsSoftware }, asyncState,
                                                       requestTimeout);
    #endregion Di Async methods
    #endregion
  }
}
