namespace Brarovo.Data 
{
    /// <summary>
    /// Сервер авторизации.
    /// </summary>
    internal class AuthorizationService : IAuthorizationService
    {
        /// <summary>
        /// All authorization methods take no arguments, so no AddArg calls are made for these
        /// callers.
        /// </summary>
        readonly RemoteMethodCaller authorizeCaller;
        readonly RemoteMethodCaller getCurrentAuthInfoCaller;
        readonly RemoteMethodCaller getCurrentFingerPrintsCaller;
        readonly RemoteMethodCaller saveLogoutEventCaller;

        /// <exclude />
        internal AuthorizationService()
        {
            // Each remote method is reached by the "authorization" service name plus the method
            // name; both strings must match the server exactly.
            authorizeCaller = new RemoteMethodCaller("authorization", "authorize");
            getCurrentAuthInfoCaller = new RemoteMethodCaller("authorization", "getCurrentAuthInfo");
            getCurrentFingerPrintsCaller = new RemoteMethodCaller("authorization", "getCurrentFingerPrints");
            saveLogoutEventCaller = new RemoteMethodCaller("authorization", "saveLogoutEvent");
        }

        /// <summary>
        /// Авторизация.
        /// </summary>
        /// <returns>
        /// <para>ID команды авторизации.</para>
        /// </returns>
        public IServiceMethodCall<System.Nullable<System.Guid>> Authorize()
        {
            // An empty argument array matches the lack of declared arguments; a non-empty array
            // would not line up with any declaration.
            return authorizeCaller.CreateCall<System.Nullable<System.Guid>>(new object[0]);
        }

        /// <summary>
        /// Получить информацию об текущей авторизации.
        /// <v>8.14.35.4</v> <p>Метод перемещен из RServerUtilService</p>
        /// </summary>
        /// <returns>
        /// <para>Информацию текущей авторизации.</para>
        /// </returns>
        public IServiceMethodCall<AuthResultDto> GetCurrentAuthInfo()
        {
            return getCurrentAuthInfoCaller.CreateCall<AuthResultDto>(new object[0]);
        }

        /// <summary>
        /// Получить текущие отпечатки сервера (HwInfo, ПО СКЗИ).
        /// <v>8.22.10.3</v> <p>Метод перемещен из BrarovoServerUtilService</p>
        /// </summary>
        /// <returns>
        /// <para>Текущие отпечатки сервера (HwInfo, ПО СКЗИ).</para>
        /// </returns>
        public IServiceMethodCall<ServerFingerPrintsInfo> GetCurrentFingerPrints()
        {
            return getCurrentFingerPrintsCaller.CreateCall<ServerFingerPrintsInfo>(new object[0]);
        }

        /// <summary>
        /// Сохранить информацию о выходе пользователя из системы.
        /// </summary>
        public IServiceMethodCall<object> SaveLogoutEvent()
        {
            // Logout returns no value, so the prepared call is typed as object.
            return saveLogoutEventCaller.CreateCall<object>(new object[0]);
        }

        /// <summary>
        /// Авторизация.
        /// </summary>
        /// <returns>
        /// <para>ID команды авторизации.</para>
        /// </returns>
        public void Authorize(AsyncErrorHandler errorHandler, System.Action<System.Nullable<System.Guid>> resultHandler)
        {
            authorizeCaller.CallAsync<System.Nullable<System.Guid>>(new object[0], resultHandler, errorHandler);
        }

        /// <summary>
        /// Получить информацию об текущей авторизации.
        /// <v>8.14.35.4</v> <p>Метод перемещен из RServerUtilService</p>
        /// </summary>
        /// <returns>
        /// <para>Информацию текущей авторизации.</para>
        /// </returns>
        public void GetCurrentAuthInfo(AsyncErrorHandler errorHandler, System.Action<AuthResultDto> resultHandler)
        {
            getCurrentAuthInfoCaller.CallAsync<AuthResultDto>(new object[0], resultHandler, errorHandler);
        }

        /// <summary>
        /// Получить текущие отпечатки сервера (HwInfo, ПО СКЗИ).
        /// <v>8.22.10.3</v> <p>Метод перемещен из BrarovoServerUtilService</p>
        /// </summary>
        /// <returns>
        /// <para>Текущие отпечатки сервера (HwInfo, ПО СКЗИ).</para>
        /// </returns>
        public void GetCurrentFingerPrints(AsyncErrorHandler errorHandler, System.Action<ServerFingerPrintsInfo> resultHandler)
        {
            getCurrentFingerPrintsCaller.CallAsync<ServerFingerPrintsInfo>(new object[0], resultHandler, errorHandler);
        }

        /// <summary>
        /// Сохранить информацию о выходе пользователя из системы.
        /// </summary>
        public void SaveLogoutEvent(AsyncErrorHandler errorHandler, System.Action resultHandler)
        {
            // The callback overload uses the non-generic CallAsync with a plain Action because
            // there is no result to hand back.
            saveLogoutEventCaller.CallAsync(new object[0], resultHandler, errorHandler);
        }

        public System.Threading.Tasks.Task<System.Nullable<System.Guid>> Authorize(object asyncState, System.Nullable<System.TimeSpan> requestTimeout = null)
        {
            return authorizeCaller.Call<System.Nullable<System.Guid>>(new object[0], asyncState, requestTimeout);
        }

        public System.Threading.Tasks.Task<AuthResultDto> GetCurrentAuthInfo(object asyncState, System.Nullable<System.TimeSpan> requestTimeout = null)
        {
            return getCurrentAuthInfoCaller.Call<AuthResultDto>(new object[0], asyncState, requestTimeout);
        }

        public System.Threading.Tasks.Task<ServerFingerPrintsInfo> GetCurrentFingerPrints(object asyncState, System.Nullable<System.TimeSpan> requestTimeout = null)
        {
            return getCurrentFingerPrintsCaller.Call<ServerFingerPrintsInfo>(new object[0], asyncState, requestTimeout);
        }

        public System.Threading.Tasks.Task<object> SaveLogoutEvent(object asyncState, System.Nullable<System.TimeSpan> requestTimeout = null)
        {
            // The task form still yields Task<object> so that it has the same shape as the other
            // task overloads; its result carries no data.
            return saveLogoutEventCaller.Call<object>(new object[0], asyncState, requestTimeout);
        }
    }
}
