/*
 * Declares one operation that sends an Epitome mapping wrapped in ByValue, in call-object,
 * callback and Task forms. It returns no data, so the result type is object and the callback is a
 * plain Action.
 */
using System;
using System.Threading.Tasks;
using Brarovo.Framework.Data;

namespace Brarovo.Data {
    ///<summary>
    /// Сервис для настраивания Epitome mapping
    ///</summary>
    public interface IEpitomeConfigurationService {
        IServiceMethodCall<object> UpdateMapping(ByValue<EpitomeMapping> mapping);

        void UpdateMapping(ByValue<EpitomeMapping> mapping, AsyncErrorHandler errorHandler, Action resultHandler);

        Task<object> UpdateMapping(ByValue<EpitomeMapping> mapping, object asyncState, TimeSpan? requestTimeout = null);
    }
}
