/*
 * Declares one operation, replacing the Edelweiss mapping, offered in three calling forms: a
 * returned call object, an error and result callback pair, and a Task taking async state and an
 * optional timeout.
 */
namespace Brarovo.Data
{
    public interface IEdelweissConfigurationService
    {
        /// <summary>
        /// The call-object form takes only the mapping; its object result type matches the Task
        /// form, while the callback form signals completion through a parameterless Action.
        /// </summary>
        IServiceMethodCall<object> UpdateMapping(Brarovo.Framework.Data.ByValue<EdelweissMapping> mapping);
        /// <summary>
        /// Обновить маппинг Edelweiss
        /// </summary>
        void UpdateMapping(Brarovo.Framework.Data.ByValue<EdelweissMapping> mapping, Brarovo.Data.AsyncErrorHandler errorHandler, System.Action resultHandler);
        /// <summary>
        /// Обновить маппинг Edelweiss
        /// </summary>
        System.Threading.Tasks.Task<object> UpdateMapping(Brarovo.Framework.Data.ByValue<EdelweissMapping> mapping, object asyncState, System.Nullable<System.TimeSpan> requestTimeout = default);
    }
}
