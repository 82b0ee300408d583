/*
 * Exposes the "updateLocalTaxes" method of the "localTaxes" service in the three call forms. Each
 * form sends three collections through one readonly caller built in the constructor. Taxes to
 * create or update travel wrapped in ByValue, while taxes to delete or undelete are sent as bare
 * LocalTax objects.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    internal class LocalTaxService : ILocalTaxService
    {
        private readonly RemoteMethodCaller updateLocalTaxesCaller;

        internal LocalTaxService()
        {
            updateLocalTaxesCaller =
                new RemoteMethodCaller("localTaxes", "updateLocalTaxes");
            // These three registrations fix the positional order: create-or-update, then delete,
            // then undelete. Every Object array below lists the collections in that order.
            updateLocalTaxesCaller.AddArg("localTaxesToCreateOrUpdate", typeof (ICollection<ByValue<LocalTax>>));
            // Unlike the first argument, this one and the next are registered as
            // ICollection<LocalTax> without ByValue, matching the method parameters.
            updateLocalTaxesCaller.AddArg("localTaxesToDelete", typeof (ICollection<LocalTax>));
            updateLocalTaxesCaller.AddArg("localTaxesToUnDelete", typeof (ICollection<LocalTax>));
        }

        public IServiceMethodCall<Object> UpdateLocalTaxes (ICollection<ByValue<LocalTax>> localTaxesToCreateOrUpdate, ICollection<LocalTax> localTaxesToDelete, ICollection<LocalTax> localTaxesToUnDelete)
        {
            return updateLocalTaxesCaller.CreateCall<Object>(
                new Object[] { localTaxesToCreateOrUpdate,
                localTaxesToDelete,
                localTaxesToUnDelete } );
        }

        public void UpdateLocalTaxes (
			ICollection<ByValue<LocalTax>> localTaxesToCreateOrUpdate, 
			ICollection<LocalTax> localTaxesToDelete, 
			ICollection<LocalTax> localTaxesToUnDelete, 
            AsyncErrorHandler errorHandler, Action resultHandler)
        {
            // errorHandler and resultHandler are handed to CallAsync in the reverse of this
            // method's parameter order.
            updateLocalTaxesCaller.CallAsync( new Object[] { localTaxesToCreateOrUpdate,
                localTaxesToDelete,
                localTaxesToUnDelete },
                resultHandler, errorHandler );
        }

        public Task<Object> UpdateLocalTaxes(ICollection<ByValue<LocalTax>> localTaxesToCreateOrUpdate, ICollection<LocalTax> localTaxesToDelete, ICollection<LocalTax> localTaxesToUnDelete, 
			Object asyncState, TimeSpan? requestTimeout = null)
        {
            return updateLocalTaxesCaller.Call<Object>( 
				new Object[] { localTaxesToCreateOrUpdate,
                localTaxesToDelete,
                localTaxesToUnDelete }, 
				asyncState, requestTimeout);
        }
    }
}
