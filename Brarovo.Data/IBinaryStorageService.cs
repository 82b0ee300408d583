/*
 * Declares the service contract for binary storage addressed by a string uri: load, save, delete,
 * and load info only. Each comes in IServiceMethodCall, callback and Task forms.
 */
using System;
using System.Threading.Tasks;

namespace Brarovo.Data
{
    public interface IBinaryStorageService
    {
        /// <summary>
        /// Load and LoadInfo both return a DataItemDTO for the same uri and differ only by name.
        /// </summary>
        IServiceMethodCall<DataItemDTO> Load(String uri);
        void Load(String uri, AsyncErrorHandler errorHandler, Action<DataItemDTO> resultHandler);
        Task<DataItemDTO> Load(String uri, object asyncState, TimeSpan? requestTimeout = null);

        /// <summary>
        /// The data is passed as a string, and the result is a nullable Guid.
        /// </summary>
        IServiceMethodCall<Guid?> Save(String uri, String data);
        void Save(String uri, String data, AsyncErrorHandler errorHandler, Action<Guid?> resultHandler);
        Task<Guid?> Save(String uri, String data, object asyncState, TimeSpan? requestTimeout = null);

        IServiceMethodCall<object> Delete(String uri);
        void Delete(String uri, AsyncErrorHandler errorHandler, Action resultHandler);
        Task<object> Delete(String uri, object asyncState, TimeSpan? requestTimeout = null);

        IServiceMethodCall<DataItemDTO> LoadInfo(String uri);
        void LoadInfo(String uri, AsyncErrorHandler errorHandler, Action<DataItemDTO> resultHandler);
        Task<DataItemDTO> LoadInfo(String uri, object asyncState, TimeSpan? requestTimeout = null);
	}
}
