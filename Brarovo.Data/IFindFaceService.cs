/*
 * Declares two photo operations, identify and register, in call-object, callback and Task forms;
 * each takes image data as a string and returns a string.
 */
using System;
using System.Threading.Tasks;

namespace Brarovo.Data {
    /// <summary>
    /// Сервис работы с FindFace
    /// </summary>
    public interface IFindFaceService {
        /// <summary>
        /// imageData is a plain string, so the signature does not enforce its format or encoding.
        /// </summary>
        IServiceMethodCall<string> IdentifyPhoto(string imageData);

        IServiceMethodCall<string> RegisterGuestPhoto(string imageData);

        /// <see cref="IdentifyPhoto" />
        void IdentifyPhoto(string imageData, AsyncErrorHandler errorHandler, Action<string> resultHandler);

        /// <see cref="RegisterGuestPhoto" />
        void RegisterGuestPhoto(string imageData, AsyncErrorHandler errorHandler, Action<string> resultHandler);

        Task<string> IdentifyPhoto(string imageData, object asyncState, TimeSpan? requestTimeout = null);
        Task<string> RegisterGuestPhoto(string imageData, object asyncState, TimeSpan? requestTimeout = null);
    }
}
