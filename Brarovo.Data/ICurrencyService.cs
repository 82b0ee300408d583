/*
 * Declares currency operations: deleting or restoring through one Boolean, and saving either a
 * Currency or a ByValue-wrapped CurrencyEntity, each in IServiceMethodCall, callback and Task
 * forms with an Object result.
 */
namespace Brarovo.Data
{
    using System;
    using System.Threading.Tasks;
    using Brarovo.Events;

    public interface ICurrencyService
    {
        /// <summary>
        /// One method serves both directions; the delete flag picks which.
        /// </summary>
        IServiceMethodCall<Object> DeleteOrRestore( CurrencyEntity currency, Boolean delete );
        /// <summary>
        /// SaveCurrency takes a plain Currency, while SaveCurrencyEntity below takes a
        /// CurrencyEntity wrapped in ByValue.
        /// </summary>
        IServiceMethodCall<Object> SaveCurrency( Currency currency );
        IServiceMethodCall<Object> SaveCurrencyEntity( Brarovo.Framework.Data.ByValue<CurrencyEntity> currency );
        void DeleteOrRestore( CurrencyEntity currency, Boolean delete, AsyncErrorHandler errorHandler, Action resultHandler );
        void SaveCurrency( Currency currency, AsyncErrorHandler errorHandler, Action resultHandler );
        void SaveCurrencyEntity( Brarovo.Framework.Data.ByValue<CurrencyEntity> currency, AsyncErrorHandler errorHandler, Action resultHandler );
        Task<Object> DeleteOrRestore( CurrencyEntity currency, Boolean delete, object asyncState, TimeSpan? requestTimeout = null );
        Task<Object> SaveCurrency( Currency currency, object asyncState, TimeSpan? requestTimeout = null );
        Task<Object> SaveCurrencyEntity( Brarovo.Framework.Data.ByValue<CurrencyEntity> currency, object asyncState, TimeSpan? requestTimeout = null );
    }
}
