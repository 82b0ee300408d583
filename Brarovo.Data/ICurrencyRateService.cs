/*
 * Declares currency rate operations: reading rates for a date range and currency, reading rates
 * for the front, and applying a batch of inserts, updates and deletes in one call.
 */
namespace Brarovo.Data
{
    using System;
    using System.Threading.Tasks;
    using Brarovo.Events;

    public interface ICurrencyRateService
    {
        /// <summary>
        /// Inserts, updates and deletes arrive as three separate lists of CurrencyRate in one
        /// request.
        /// </summary>
        IServiceMethodCall<Object> ApplyChanges( System.Collections.Generic.List<CurrencyRate> ratesToInsert, System.Collections.Generic.List<CurrencyRate> ratesToUpdate, System.Collections.Generic.List<CurrencyRate> ratesToDelete );
        /// <summary>
        /// Both dates and the currency are typed to accept null.
        /// </summary>
        IServiceMethodCall<System.Collections.Generic.ICollection<CurrencyRate>> GetRates( DateTime? dateFrom, DateTime? dateTo, CurrencyEntity currency );
        /// <summary>
        /// Has only the IServiceMethodCall form; no callback or Task overload is declared, and it
        /// returns CurrencyRateDto rather than CurrencyRate.
        /// </summary>
        IServiceMethodCall<System.Collections.Generic.ICollection<CurrencyRateDto>> GetRatesForFront();
        void ApplyChanges( System.Collections.Generic.List<CurrencyRate> ratesToInsert, System.Collections.Generic.List<CurrencyRate> ratesToUpdate, System.Collections.Generic.List<CurrencyRate> ratesToDelete, AsyncErrorHandler errorHandler, Action resultHandler );
        void GetRates( DateTime? dateFrom, DateTime? dateTo, CurrencyEntity currency, AsyncErrorHandler errorHandler, Action<System.Collections.Generic.ICollection<CurrencyRate>> resultHandler );
        Task<Object> ApplyChanges( System.Collections.Generic.List<CurrencyRate> ratesToInsert, System.Collections.Generic.List<CurrencyRate> ratesToUpdate, System.Collections.Generic.List<CurrencyRate> ratesToDelete, object asyncState, TimeSpan? requestTimeout = null );
        Task<System.Collections.Generic.ICollection<CurrencyRate>> GetRates( DateTime? dateFrom, DateTime? dateTo, CurrencyEntity currency, object asyncState, TimeSpan? requestTimeout = null );
    }
}
