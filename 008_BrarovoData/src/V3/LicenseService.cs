/*
 * Client-side proxy for a remote licensing service. Each of the thirteen remote methods of
 * "LicenseService" is reached through one RemoteMethodCaller, which the constructor builds from
 * the service name, the remote method name and the name and type of each argument. Every remote
 * method has three overloads sharing that caller. CreateCall returns an IServiceMethodCall<T>,
 * CallAsync takes an error handler and a result handler, and Call returns a Task<T> with
 * caller-supplied state and an optional request timeout. The class holds no state beyond these
 * readonly callers.
 */
using System;
using System.Collections.Generic;
using System.Reactive.Disposables;
using System.Diagnostics.CodeAnalysis;
using System.Threading.Tasks;
using Brarovo.Framework.Common.DependencyInjection;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.XmlSerialization.DeserializationContexts;
using System.Collections;
using Brarovo.Framework.Common.XmlSerialization;
using Brarovo.Framework.Common.Events;

namespace Brarovo.Data.V3
{
    internal class LicenseService : ILicenseService
    {
        /// <summary>
        /// The AddArg order here is the order the overloads below use when they build their
        /// Object[] arrays. For example, GetConnection sends connectionId and then moduleId in all
        /// three styles, matching the two registrations below. Adding or reordering a parameter
        /// means changing the AddArg list and all three overloads of that method together.
        /// </summary>
        internal LicenseService()
        {
            fetchAndInstallLicenseCaller = new RemoteMethodCaller ( "LicenseService", "fetchAndInstallLicense" ) ;
            fetchAndInstallLicenseCaller.AddArg ( "serialNumber", typeof ( string ) ) ;

            getConnectionCaller = new RemoteMethodCaller ( "LicenseService", "getConnection" ) ;
            // Both connection arguments are registered as nullable types, so the public signatures
            // accept null for either one, and this class forwards a null as given.
            getConnectionCaller.AddArg ( "connectionId", typeof ( Guid? ) ) ;
            getConnectionCaller.AddArg ( "moduleId", typeof ( int? ) ) ;

            getConnectionsCaller = new RemoteMethodCaller ( "LicenseService", "getConnections" ) ;
            getConnectionsCaller.AddArg ( "connections", typeof ( List<LicenseConnectionRequest> ) ) ;

            // This caller and the next five register no AddArg entries because their remote
            // methods take no arguments; their overloads pass an empty array or no values at all.
            getCurrentLicenseIdCaller = new RemoteMethodCaller ( "LicenseService", "getCurrentLicenseId" ) ;

            getForceDeveloperSandboxModeInfoCaller = new RemoteMethodCaller ( "LicenseService", "getForceDeveloperSandboxModeInfo" ) ;

            getBraratroBizServicesUrlCaller = new RemoteMethodCaller ( "LicenseService", "getBraratroBizServicesUrl" ) ;

            getBraratroBizWebUrlCaller = new RemoteMethodCaller ( "LicenseService", "getBraratroBizWebUrl" ) ;

            getLicensingStateCaller = new RemoteMethodCaller ( "LicenseService", "getLicensingState" ) ;

            getProductIdCaller = new RemoteMethodCaller ( "LicenseService", "getProductId" ) ;

            installOrUpdateLicenseCaller = new RemoteMethodCaller ( "LicenseService", "installOrUpdateLicense" ) ;
            // Two arguments are registered, the license data as a Base64 string and then a
            // registration info object, and every install overload sends them in that order.
            installOrUpdateLicenseCaller.AddArg ( "licenseDataBase64", typeof ( string ) ) ;
            installOrUpdateLicenseCaller.AddArg ( "info", typeof ( BraratroBizRegistrationInfo ) ) ;

            isValidConnectionIdForModuleCaller = new RemoteMethodCaller ( "LicenseService", "isValidConnectionIdForModule" ) ;
            isValidConnectionIdForModuleCaller.AddArg ( "connectionId", typeof ( Guid? ) ) ;
            isValidConnectionIdForModuleCaller.AddArg ( "moduleId", typeof ( int? ) ) ;

            releaseConnectionCaller = new RemoteMethodCaller ( "LicenseService", "releaseConnection" ) ;
            releaseConnectionCaller.AddArg ( "connectionId", typeof ( Guid? ) ) ;

            releaseConnectionsCaller = new RemoteMethodCaller ( "LicenseService", "releaseConnections" ) ;
            // releaseConnections takes an ICollection<Guid> of non-nullable ids. The single-id
            // releaseConnection takes a Guid?, so it can receive null, but a null entry cannot
            // appear inside this collection.
            releaseConnectionsCaller.AddArg ( "connectionIds", typeof ( ICollection<Guid> ) ) ;
        }


        /// <summary>
        /// In the CreateCall style, each method passes its parameters straight to the matching
        /// caller and returns the IServiceMethodCall&lt;T&gt; that caller produces. T is the remote
        /// result type, LicensingState for this method.
        /// </summary>
        public IServiceMethodCall<LicensingState> FetchAndInstallLicense ( string serialNumber )
        {
            return fetchAndInstallLicenseCaller.CreateCall<LicensingState>( serialNumber );
        }


        public IServiceMethodCall<GetConnectionResult> GetConnection ( Guid? connectionId, int? moduleId )
        {
            return getConnectionCaller.CreateCall<GetConnectionResult>( connectionId, moduleId );
        }


        public IServiceMethodCall<LicenseConnectionResponse> GetConnections ( List<LicenseConnectionRequest> connections )
        {
            return getConnectionsCaller.CreateCall<LicenseConnectionResponse>( connections );
        }


        /// <summary>
        /// With no parameters, CreateCall is invoked with an empty argument list, matching a caller
        /// that has no registered arguments.
        /// </summary>
        public IServiceMethodCall<Guid?> GetCurrentLicenseId ()
        {
            return getCurrentLicenseIdCaller.CreateCall<Guid?>();
        }


        public IServiceMethodCall<bool> GetForceDeveloperSandboxModeInfo ()
        {
            return getForceDeveloperSandboxModeInfoCaller.CreateCall<bool>();
        }


        public IServiceMethodCall<string> GetBraratroBizServicesUrl ()
        {
            return getBraratroBizServicesUrlCaller.CreateCall<string>();
        }


        public IServiceMethodCall<string> GetBraratroBizWebUrl ()
        {
            return getBraratroBizWebUrlCaller.CreateCall<string>();
        }


        public IServiceMethodCall<LicensingState> GetLicensingState ()
        {
            return getLicensingStateCaller.CreateCall<LicensingState>();
        }


        public IServiceMethodCall<string> GetProductId ()
        {
            return getProductIdCaller.CreateCall<string>();
        }


        public IServiceMethodCall<LicenseStatus> InstallOrUpdateLicense ( string licenseDataBase64, BraratroBizRegistrationInfo info )
        {
            return installOrUpdateLicenseCaller.CreateCall<LicenseStatus>( licenseDataBase64, info );
        }


        public IServiceMethodCall<bool> IsValidConnectionIdForModule ( Guid? connectionId, int? moduleId )
        {
            return isValidConnectionIdForModuleCaller.CreateCall<bool>( connectionId, moduleId );
        }


        /// <summary>
        /// Remote methods with no result use Object as T in the CreateCall and Task styles, while
        /// their callback overloads take a plain Action.
        /// </summary>
        public IServiceMethodCall<Object> ReleaseConnection ( Guid? connectionId )
        {
            return releaseConnectionCaller.CreateCall<Object>( connectionId );
        }


        public IServiceMethodCall<Object> ReleaseConnections ( ICollection<Guid> connectionIds )
        {
            return releaseConnectionsCaller.CreateCall<Object>( connectionIds );
        }


        /// <summary>
        /// In the callback style, the arguments are boxed into an Object[] in registration order
        /// and handed to CallAsync with the result handler, the error handler and a final null. The
        /// method returns void, so the remote result reaches the caller only through resultHandler.
        /// </summary>
        public void FetchAndInstallLicense ( string serialNumber, AsyncErrorHandler errorHandler, Action<LicensingState> resultHandler )
        {
            fetchAndInstallLicenseCaller.CallAsync<LicensingState> ( new Object[] { serialNumber }, resultHandler, errorHandler, null );
        }


        /// <summary>
        /// Nullable values are boxed into the array as they are, so a connectionId or moduleId
        /// without a value becomes a null element rather than a default Guid or 0.
        /// </summary>
        public void GetConnection ( Guid? connectionId, int? moduleId, AsyncErrorHandler errorHandler, Action<GetConnectionResult> resultHandler )
        {
            getConnectionCaller.CallAsync<GetConnectionResult> ( new Object[] { connectionId, moduleId }, resultHandler, errorHandler, null );
        }


        public void GetConnections ( List<LicenseConnectionRequest> connections, AsyncErrorHandler errorHandler, Action<LicenseConnectionResponse> resultHandler )
        {
            getConnectionsCaller.CallAsync<LicenseConnectionResponse> ( new Object[] { connections }, resultHandler, errorHandler, null );
        }


        /// <summary>
        /// Parameterless methods still pass an explicit empty array, not null, matching the zero
        /// arguments registered on their callers.
        /// </summary>
        public void GetCurrentLicenseId ( AsyncErrorHandler errorHandler, Action<Guid?> resultHandler )
        {
            getCurrentLicenseIdCaller.CallAsync<Guid?> ( new Object[] { }, resultHandler, errorHandler, null );
        }


        public void GetForceDeveloperSandboxModeInfo ( AsyncErrorHandler errorHandler, Action<bool> resultHandler )
        {
            getForceDeveloperSandboxModeInfoCaller.CallAsync<bool> ( new Object[] { }, resultHandler, errorHandler, null );
        }


        public void GetBraratroBizServicesUrl ( AsyncErrorHandler errorHandler, Action<string> resultHandler )
        {
            getBraratroBizServicesUrlCaller.CallAsync<string> ( new Object[] { }, resultHandler, errorHandler, null );
        }


        public void GetBraratroBizWebUrl ( AsyncErrorHandler errorHandler, Action<string> resultHandler )
        {
            getBraratroBizWebUrlCaller.CallAsync<string> ( new Object[] { }, resultHandler, errorHandler, null );
        }


        public void GetLicensingState ( AsyncErrorHandler errorHandler, Action<LicensingState> resultHandler )
        {
            getLicensingStateCaller.CallAsync<LicensingState> ( new Object[] { }, resultHandler, errorHandler, null );
        }


        public void GetProductId ( AsyncErrorHandler errorHandler, Action<string> resultHandler )
        {
            getProductIdCaller.CallAsync<string> ( new Object[] { }, resultHandler, errorHandler, null );
        }


        public void InstallOrUpdateLicense ( string licenseDataBase64, BraratroBizRegistrationInfo info, AsyncErrorHandler errorHandler, Action<LicenseStatus> resultHandler )
        {
            installOrUpdateLicenseCaller.CallAsync<LicenseStatus> ( new Object[] { licenseDataBase64, info }, resultHandler, errorHandler, null );
        }


        public void IsValidConnectionIdForModule ( Guid? connectionId, int? moduleId, AsyncErrorHandler errorHandler, Action<bool> resultHandler )
        {
            isValidConnectionIdForModuleCaller.CallAsync<bool> ( new Object[] { connectionId, moduleId }, resultHandler, errorHandler, null );
        }


        /// <summary>
        /// This remote method has no result type, so the non-generic CallAsync is used and
        /// resultHandler is an Action that receives no value.
        /// </summary>
        public void ReleaseConnection ( Guid? connectionId, AsyncErrorHandler errorHandler, Action resultHandler )
        {
            releaseConnectionCaller.CallAsync ( new Object[] { connectionId }, resultHandler, errorHandler, null );
        }


        public void ReleaseConnections ( ICollection<Guid> connectionIds, AsyncErrorHandler errorHandler, Action resultHandler )
        {
            releaseConnectionsCaller.CallAsync ( new Object[] { connectionIds }, resultHandler, errorHandler, null );
        }


        /// <summary>
        /// In the Task style, the argument array is the same as in the callback overload, and
        /// asyncState and requestTimeout are passed on to Call. A requestTimeout left at its
        /// default of null is forwarded as null, and the returned Task&lt;T&gt; carries the remote
        /// result.
        /// </summary>
        public Task<LicensingState> FetchAndInstallLicense ( string serialNumber, Object asyncState, TimeSpan? requestTimeout = null )
        {
            return fetchAndInstallLicenseCaller.Call<LicensingState> ( new Object[] { serialNumber }, asyncState, requestTimeout );
        }


        public Task<GetConnectionResult> GetConnection ( Guid? connectionId, int? moduleId, Object asyncState, TimeSpan? requestTimeout = null )
        {
            return getConnectionCaller.Call<GetConnectionResult> ( new Object[] { connectionId, moduleId }, asyncState, requestTimeout );
        }


        public Task<LicenseConnectionResponse> GetConnections ( List<LicenseConnectionRequest> connections, Object asyncState, TimeSpan? requestTimeout = null )
        {
            return getConnectionsCaller.Call<LicenseConnectionResponse> ( new Object[] { connections }, asyncState, requestTimeout );
        }


        /// <summary>
        /// The result type is Guid?, so the Task may complete with null as well as with a Guid.
        /// </summary>
        public Task<Guid?> GetCurrentLicenseId ( Object asyncState, TimeSpan? requestTimeout = null )
        {
            return getCurrentLicenseIdCaller.Call<Guid?> ( new Object[] { }, asyncState, requestTimeout );
        }


        public Task<bool> GetForceDeveloperSandboxModeInfo ( Object asyncState, TimeSpan? requestTimeout = null )
        {
            return getForceDeveloperSandboxModeInfoCaller.Call<bool> ( new Object[] { }, asyncState, requestTimeout );
        }


        public Task<string> GetBraratroBizServicesUrl ( Object asyncState, TimeSpan? requestTimeout = null )
        {
            return getBraratroBizServicesUrlCaller.Call<string> ( new Object[] { }, asyncState, requestTimeout );
        }


        public Task<string> GetBraratroBizWebUrl ( Object asyncState, TimeSpan? requestTimeout = null )
        {
            return getBraratroBizWebUrlCaller.Call<string> ( new Object[] { }, asyncState, requestTimeout );
        }


        public Task<LicensingState> GetLicensingState ( Object asyncState, TimeSpan? requestTimeout = null )
        {
            return getLicensingStateCaller.Call<LicensingState> ( new Object[] { }, asyncState, requestTimeout );
        }


        public Task<string> GetProductId ( Object asyncState, TimeSpan? requestTimeout = null )
        {
            return getProductIdCaller.Call<string> ( new Object[] { }, asyncState, requestTimeout );
        }


        /// <summary>
        /// The array holds licenseDataBase64 and then info, the same order in which the constructor
        /// registered them.
        /// </summary>
        public Task<LicenseStatus> InstallOrUpdateLicense ( string licenseDataBase64, BraratroBizRegistrationInfo info, Object asyncState, TimeSpan? requestTimeout = null )
        {
            return installOrUpdateLicenseCaller.Call<LicenseStatus> ( new Object[] { licenseDataBase64, info }, asyncState, requestTimeout );
        }


        public Task<bool> IsValidConnectionIdForModule ( Guid? connectionId, int? moduleId, Object asyncState, TimeSpan? requestTimeout = null )
        {
            return isValidConnectionIdForModuleCaller.Call<bool> ( new Object[] { connectionId, moduleId }, asyncState, requestTimeout );
        }


        /// <summary>
        /// Result-less remote methods still return a Task&lt;Object&gt;, so all thirteen methods go
        /// through the same generic Call&lt;T&gt; path.
        /// </summary>
        public Task<Object> ReleaseConnection ( Guid? connectionId, Object asyncState, TimeSpan? requestTimeout = null )
        {
            return releaseConnectionCaller.Call<Object> ( new Object[] { connectionId }, asyncState, requestTimeout );
        }


        public Task<Object> ReleaseConnections ( ICollection<Guid> connectionIds, Object asyncState, TimeSpan? requestTimeout = null )
        {
            return releaseConnectionsCaller.Call<Object> ( new Object[] { connectionIds }, asyncState, requestTimeout );
        }


        /// <summary>
        /// One readonly caller per remote method, assigned once in the constructor and shared by
        /// that method's three overloads. Sending through the wrong field would invoke a different
        /// remote method with the same values.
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
    }
}
