/*
 * Client proxy for three CurrencyRateService operations: applying a batch of rate inserts, updates
 * and deletes, querying rates by date range and currency, and fetching rates for the front side as
 * DTOs. The constructor builds one caller per operation and registers argument names and types in
 * order. applyChanges and getRates each have a call-object overload, a callback overload and a
 * task overload; getRatesForFront is offered only as a call object.
 */
namespace Brarovo.Data.V3
{
    using System;
    using System.Collections.Generic;
    using System.Reactive;
    using System.Reactive.Linq;
    using System.Reactive.Subjects;
    using System.Threading.Tasks;
    using Brarovo.Common.ServiceModel.Client;
    using Brarovo.Framework;
    using Brarovo.Framework.Common;
    using Brarovo.Framework.Common.XmlSerialization;
    using Brarovo.Framework.Common.XmlSerialization.DeserializationContexts;
    using Brarovo.Framework.Data;
    using Brarovo.Framework.Data.RelationServices;
    using Brarovo.Framework.Data.SpecialEntities;

    internal class CurrencyRateService : ICurrencyRateService
    {
        private readonly RemoteMethodCaller applyChangesCaller;
        private readonly RemoteMethodCaller getRatesCaller;
        private readonly RemoteMethodCaller getRatesForFrontCaller;

        internal CurrencyRateService()
        {
            // applyChanges takes three lists of the same type, so their order here (insert, then
            // update, then delete) must match the arrays built below; a swap would still compile.
            this.applyChangesCaller = new RemoteMethodCaller("CurrencyRateService", "applyChanges");
            this.applyChangesCaller.AddArg("ratesToInsert", typeof(List<CurrencyRate>));
            this.applyChangesCaller.AddArg("ratesToUpdate", typeof(List<CurrencyRate>));
            this.applyChangesCaller.AddArg("ratesToDelete", typeof(List<CurrencyRate>));
            this.getRatesCaller = new RemoteMethodCaller("CurrencyRateService", "getRates");
            // Both date bounds are nullable, so either may be sent without a value alongside the
            // currency.
            this.getRatesCaller.AddArg("dateFrom", typeof(Nullable<DateTime>));
            this.getRatesCaller.AddArg("dateTo", typeof(Nullable<DateTime>));
            this.getRatesCaller.AddArg("currency", typeof(CurrencyEntity));
            // No arguments are registered, matching the empty array that GetRatesForFront passes.
            this.getRatesForFrontCaller = new RemoteMethodCaller("CurrencyRateService", "getRatesForFront");
        }

        public IServiceMethodCall<object> ApplyChanges(List<CurrencyRate> ratesToInsert, List<CurrencyRate> ratesToUpdate, List<CurrencyRate> ratesToDelete)
        {
            // All three lists travel in one call, so the server receives the inserts, updates and
            // deletes together.
            return this.applyChangesCaller.CreateCall<object>(new object[] { ratesToInsert, ratesToUpdate, ratesToDelete });
        }

        /// <summary>
        /// Returns CurrencyRateDto items rather than CurrencyRate, unlike GetRates.
        /// </summary>
        public IServiceMethodCall<ICollection<CurrencyRateDto>> GetRatesForFront()
        {
            return this.getRatesForFrontCaller.CreateCall<ICollection<CurrencyRateDto>>(new object[0]);
        }

        public IServiceMethodCall<ICollection<CurrencyRate>> GetRates(Nullable<DateTime> dateFrom, Nullable<DateTime> dateTo, CurrencyEntity currency)
        {
            return this.getRatesCaller.CreateCall<ICollection<CurrencyRate>>(new object[] { dateFrom, dateTo, currency });
        }


        public void ApplyChanges(List<CurrencyRate> ratesToInsert, List<CurrencyRate> ratesToUpdate, List<CurrencyRate> ratesToDelete, AsyncErrorHandler errorHandler, Action resultHandler)
        {
            // There is no typed result, so the non-generic CallAsync and a parameterless Action
            // are used; the trailing null fills its last parameter.
            this.applyChangesCaller.CallAsync(
                new object[] { ratesToInsert, ratesToUpdate, ratesToDelete }, 
                resultHandler, 
                errorHandler, 
                null);
        }

        public void GetRates(Nullable<DateTime> dateFrom, Nullable<DateTime> dateTo, CurrencyEntity currency, AsyncErrorHandler errorHandler, Action<ICollection<CurrencyRate>> resultHandler)
        {
            this.getRatesCaller.CallAsync<ICollection<CurrencyRate>>(
                new object[] { dateFrom, dateTo, currency }, 
                resultHandler, 
                errorHandler, 
                null);
        }

        public Task<object> ApplyChanges(List<CurrencyRate> ratesToInsert, List<CurrencyRate> ratesToUpdate, List<CurrencyRate> ratesToDelete, object asyncState, Nullable<TimeSpan> requestTimeout = default(Nullable<TimeSpan>))
        {
            return this.applyChangesCaller.Call<object>(
                new object[] { ratesToInsert, ratesToUpdate, ratesToDelete }, 
                asyncState, 
                requestTimeout);
        }

        /// <summary>
        /// requestTimeout is null when omitted; both it and asyncState are forwarded to Call along
        /// with the three query values.
        /// </summary>
        public Task<ICollection<CurrencyRate>> GetRates(Nullable<DateTime> dateFrom, Nullable<DateTime> dateTo, CurrencyEntity currency, object asyncState, Nullable<TimeSpan> requestTimeout = default(Nullable<TimeSpan>))
        {
            return this.getRatesCaller.Call<ICollection<CurrencyRate>>(
                new object[] { dateFrom, dateTo, currency }, 
                asyncState, 
                requestTimeout);
        }
    }
}
