namespace Brarovo.Data 
{
    /// <summary>
    /// Сервис для хранения пользовательских данных основанный на бинарной БД. 
    /// Может использоваться из front-клиентов, из плагинов на сервере и из бек-клиентского плагина аналитики / расширенного экспорта.
    /// </summary>
    internal class BinaryStorageService : IBinaryStorageService
    {
        /// <summary>
        /// The storage methods all key on a string uri; save also sends the data itself as a
        /// string.
        /// </summary>
        readonly RemoteMethodCaller deleteCaller;
        readonly RemoteMethodCaller loadCaller;
        readonly RemoteMethodCaller loadInfoCaller;
        readonly RemoteMethodCaller saveCaller;

        /// <exclude />
        internal BinaryStorageService()
        {
            deleteCaller = new RemoteMethodCaller("storage", "delete");
            // The uri is sent as given; this class does no normalization or validation of it.
            deleteCaller.AddArg("uri", typeof(string));
            loadCaller = new RemoteMethodCaller("storage", "load");
            loadCaller.AddArg("uri", typeof(string));
            loadInfoCaller = new RemoteMethodCaller("storage", "loadInfo");
            loadInfoCaller.AddArg("uri", typeof(string));
            saveCaller = new RemoteMethodCaller("storage", "save");
            saveCaller.AddArg("uri", typeof(string));
            // data is a string because the content travels Base64-encoded, as the Save docs state;
            // raw binary must be encoded by the caller first.
            saveCaller.AddArg("data", typeof(string));
        }

        /// <summary>
        /// Удаление хранимых данных по uri
        /// </summary>
        /// <param name="uri">URI данных</param>
        public IServiceMethodCall<object> Delete(string uri)
        {
            return deleteCaller.CreateCall<object>(new object[] { uri });
        }

        /// <summary>
        /// Загрузка хранимых данных по URI
        /// </summary>
        public IServiceMethodCall<DataItemDTO> Load(string uri)
        {
            // Load returns the stored item with its content, while LoadInfo returns the same DTO
            // type without the content, which keeps the response smaller when only metadata is
            // needed.
            return loadCaller.CreateCall<DataItemDTO>(new object[] { uri });
        }

        /// <summary>
        /// Загрузка информации о хранимых данных по URI без содержимого
        /// </summary>
        public IServiceMethodCall<DataItemDTO> LoadInfo(string uri)
        {
            return loadInfoCaller.CreateCall<DataItemDTO>(new object[] { uri });
        }

        /// <summary>
        /// Сохранить данные.
        /// <v>9.6.5882</v> <p>Обратите внимание, что использование данного метода требует включения настройки 'Модуль API: Разрешить сохранение больших массивов данных в бинарной базе.'.</p>
        /// </summary>
        /// <param name="uri">URI данных (заменяет предыдущую версию данных)</param>
        /// <param name="data">Данные в BASE64 ENCODING.</param>
        public IServiceMethodCall<System.Nullable<System.Guid>> Save(string uri, string data)
        {
            // Saving to an existing uri replaces the earlier version; the returned Guid is
            // nullable, so callers must allow for a null result.
            return saveCaller.CreateCall<System.Nullable<System.Guid>>(new object[] { uri, data });
        }

        /// <summary>
        /// Удаление хранимых данных по uri
        /// </summary>
        /// <param name="uri">URI данных</param>
        public void Delete(string uri, AsyncErrorHandler errorHandler, System.Action resultHandler)
        {
            // Delete has no result value, so the callback overload takes a plain Action.
            deleteCaller.CallAsync(new object[] { uri }, resultHandler, errorHandler);
        }

        /// <summary>
        /// Загрузка хранимых данных по URI
        /// </summary>
        public void Load(string uri, AsyncErrorHandler errorHandler, System.Action<DataItemDTO> resultHandler)
        {
            loadCaller.CallAsync<DataItemDTO>(new object[] { uri }, resultHandler, errorHandler);
        }

        /// <summary>
        /// Загрузка информации о хранимых данных по URI без содержимого
        /// </summary>
        public void LoadInfo(string uri, AsyncErrorHandler errorHandler, System.Action<DataItemDTO> resultHandler)
        {
            loadInfoCaller.CallAsync<DataItemDTO>(new object[] { uri }, resultHandler, errorHandler);
        }

        /// <summary>
        /// Сохранить данные.
        /// <v>9.6.5882</v> <p>Обратите внимание, что использование данного метода требует включения настройки 'Модуль API: Разрешить сохранение больших массивов данных в бинарной базе.'.</p>
        /// </summary>
        /// <param name="uri">URI данных (заменяет предыдущую версию данных)</param>
        /// <param name="data">Данные в BASE64 ENCODING.</param>
        public void Save(string uri, string data, AsyncErrorHandler errorHandler, System.Action<System.Nullable<System.Guid>> resultHandler)
        {
            saveCaller.CallAsync<System.Nullable<System.Guid>>(new object[] { uri, data }, resultHandler, errorHandler);
        }

        public System.Threading.Tasks.Task<object> Delete(string uri, object asyncState, System.Nullable<System.TimeSpan> requestTimeout = null)
        {
            return deleteCaller.Call<object>(new object[] { uri }, asyncState, requestTimeout);
        }

        public System.Threading.Tasks.Task<DataItemDTO> Load(string uri, object asyncState, System.Nullable<System.TimeSpan> requestTimeout = null)
        {
            return loadCaller.Call<DataItemDTO>(new object[] { uri }, asyncState, requestTimeout);
        }

        public System.Threading.Tasks.Task<DataItemDTO> LoadInfo(string uri, object asyncState, System.Nullable<System.TimeSpan> requestTimeout = null)
        {
            return loadInfoCaller.Call<DataItemDTO>(new object[] { uri }, asyncState, requestTimeout);
        }

        public System.Threading.Tasks.Task<System.Nullable<System.Guid>> Save(string uri, string data, object asyncState, System.Nullable<System.TimeSpan> requestTimeout = null)
        {
            return saveCaller.Call<System.Nullable<System.Guid>>(new object[] { uri, data }, asyncState, requestTimeout);
        }
    }
}
