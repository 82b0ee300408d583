/*
 * Client proxy for three CurrencyService operations: deleting or restoring a currency entity,
 * saving a Currency, and saving a CurrencyEntity wrapped in ByValue. The constructor creates one
 * caller per operation and registers its arguments. Each operation is offered as a call object,
 * with error and result callbacks, or as a task; every form shares the same caller and builds its
 * argument array in registration order. None of the operations has a typed result, so the call
 * objects and tasks carry object.
 */
namespace Brarovo.Data.V3
{
    using System;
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

    internal class CurrencyService : ICurrencyService
    {
        private readonly RemoteMethodCaller deleteOrRestoreCaller;
        private readonly RemoteMethodCaller saveCurrencyCaller;
        private readonly RemoteMethodCaller saveCurrencyEntityCaller;

        internal CurrencyService()
        {
            this.deleteOrRestoreCaller = new RemoteMethodCaller("CurrencyService", "deleteOrRestore");
            this.deleteOrRestoreCaller.AddArg("currency", typeof(CurrencyEntity));
            // One operation covers both directions: the delete flag is sent as given, so the same
            // call serves delete and restore.
            this.deleteOrRestoreCaller.AddArg("delete", typeof(bool));
            this.saveCurrencyCaller = new RemoteMethodCaller("CurrencyService", "saveCurrency");
            // saveCurrency and saveCurrencyEntity both name their argument currency but register
            // different types, Currency and ByValue<CurrencyEntity>; the overloads below keep
            // those types apart.
            this.saveCurrencyCaller.AddArg("currency", typeof(Currency));
            this.saveCurrencyEntityCaller = new RemoteMethodCaller("CurrencyService", "saveCurrencyEntity");
            this.saveCurrencyEntityCaller.AddArg("currency", typeof(ByValue<CurrencyEntity>));
        }

        public IServiceMethodCall<object> DeleteOrRestore(CurrencyEntity currency, bool delete)
        {
            // The entity comes first, then the flag, in the order the constructor registered them.
            return this.deleteOrRestoreCaller.CreateCall<object>(new object[] { currency, delete });
        }

        public IServiceMethodCall<object> SaveCurrency(Currency currency)
        {
            return this.saveCurrencyCaller.CreateCall<object>(new object[] { currency });
        }

        /// <summary>
        /// Takes the ByValue wrapper, not a bare CurrencyEntity, matching the type registered for
        /// this argument.
        /// </summary>
        public IServiceMethodCall<object> SaveCurrencyEntity(ByValue<CurrencyEntity> currency)
        {
            return this.saveCurrencyEntityCaller.CreateCall<object>(new object[] { currency });
        }


        public void DeleteOrRestore(CurrencyEntity currency, bool delete, AsyncErrorHandler errorHandler, Action resultHandler)
        {
            // Callback form: resultHandler, errorHandler and a trailing null go to the non-generic
            // CallAsync, since no result value comes back.
            this.deleteOrRestoreCaller.CallAsync(
                new object[] { currency, delete }, 
                resultHandler, 
                errorHandler, 
                null);
        }

        public void SaveCurrency(Currency currency, AsyncErrorHandler errorHandler, Action resultHandler)
        {
            this.saveCurrencyCaller.CallAsync(
                new object[] { currency }, 
                resultHandler, 
                errorHandler, 
                null);
        }

        public void SaveCurrencyEntity(ByValue<CurrencyEntity> currency, AsyncErrorHandler errorHandler, Action resultHandler)
        {
            this.saveCurrencyEntityCaller.CallAsync(
                new object[] { currency }, 
                resultHandler, 
                errorHandler, 
                null);
        }

        /// <summary>
        /// The task form forwards asyncState and the optional timeout, which is null when omitted,
        /// to Call.
        /// </summary>
        public Task<object> DeleteOrRestore(CurrencyEntity currency, bool delete, object asyncState, Nullable<TimeSpan> requestTimeout = default(Nullable<TimeSpan>))
        {
            return this.deleteOrRestoreCaller.Call<object>(
                new object[] { currency, delete }, 
                asyncState, 
                requestTimeout);
        }

        public Task<object> SaveCurrency(Currency currency, object asyncState, Nullable<TimeSpan> requestTimeout = default(Nullable<TimeSpan>))
        {
            return this.saveCurrencyCaller.Call<object>(
                new object[] { currency }, 
                asyncState, 
                requestTimeout);
        }

        public Task<object> SaveCurrencyEntity(ByValue<CurrencyEntity> currency, object asyncState, Nullable<TimeSpan> requestTimeout = default(Nullable<TimeSpan>))
        {
            return this.saveCurrencyEntityCaller.Call<object>(
                new object[] { currency }, 
                asyncState, 
                requestTimeout);
        }
    }
}
