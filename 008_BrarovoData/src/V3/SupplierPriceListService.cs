/*
 * Exposes four remote operations on supplier price lists as client calls: delete by id, fetch for
 * a set of suppliers on a date, fetch all for one supplier, and save a batch. Each comes in three
 * forms: a call object from CreateCall, a callback call through CallAsync, and a Task from Call.
 * The constructor creates one RemoteMethodCaller per remote method and registers argument names
 * and types. The public methods build an object array in that registered order and delegate to the
 * caller. updatePriceLists takes the same deleteWithSameDate and saveWithErrors flags as the
 * independent price list update, but has no deviation action argument.
 */
using Brarovo.Framework.Common.Services;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Brarovo.Framework.Common.XmlSerialization.DeserializationContexts;
using Brarovo.Framework.Common.XmlSerialization;

namespace Brarovo.Data.V3
{
    internal class SupplierPriceListService : ISupplierPriceListService {
        
        private readonly RemoteMethodCaller deletePriceListCaller;
        
        /// <summary>
        /// Registered with a collection of Guid and a nullable date, in that order. The overloads
        /// put supplierIds first and date second to match.
        /// </summary>
        private readonly RemoteMethodCaller getBySuppliersAndDateCaller;
        
        /// <summary>
        /// Takes one nullable Guid, so a supplierId without a value travels as a null array
        /// element.
        /// </summary>
        private readonly RemoteMethodCaller getSupplierPriceListsCaller;
        
        /// <summary>
        /// Three arguments: the price lists and two adjacent bools. Their relative order has to
        /// stay the same across the constructor and all three overloads, because swapping them
        /// still compiles.
        /// </summary>
        private readonly RemoteMethodCaller updatePriceListsCaller;
        
        internal SupplierPriceListService() {
            this.deletePriceListCaller = new RemoteMethodCaller("SupplierPriceListService", "deletePriceList");
            this.deletePriceListCaller.AddArg("priceListId", typeof(System.Nullable<System.Guid>));
            this.getBySuppliersAndDateCaller = new RemoteMethodCaller("SupplierPriceListService", "getBySuppliersAndDate");
            this.getBySuppliersAndDateCaller.AddArg("supplierIds", typeof(System.Collections.Generic.ICollection<System.Guid>));
            this.getBySuppliersAndDateCaller.AddArg("date", typeof(System.Nullable<System.DateTime>));
            this.getSupplierPriceListsCaller = new RemoteMethodCaller("SupplierPriceListService", "getSupplierPriceLists");
            this.getSupplierPriceListsCaller.AddArg("supplierId", typeof(System.Nullable<System.Guid>));
            this.updatePriceListsCaller = new RemoteMethodCaller("SupplierPriceListService", "updatePriceLists");
            this.updatePriceListsCaller.AddArg("priceLists", typeof(System.Collections.Generic.ICollection<SupplierPriceList>));
            this.updatePriceListsCaller.AddArg("deleteWithSameDate", typeof(bool));
            this.updatePriceListsCaller.AddArg("saveWithErrors", typeof(bool));
        }
        
        /// <summary>
        /// Returns a call object typed as object. The callback overload of the same operation takes
        /// a parameterless Action instead, so it hands back no value.
        /// </summary>
        public IServiceMethodCall<object> DeletePriceList(System.Nullable<System.Guid> priceListId) {
            return this.deletePriceListCaller.CreateCall<object>(new object[] {
                        priceListId});
        }
        
        /// <summary>
        /// Yields a collection of SupplierPriceList for the given supplier ids and date. The ids
        /// collection is placed in the array as is, with no copying or checks here.
        /// </summary>
        public IServiceMethodCall<System.Collections.Generic.ICollection<SupplierPriceList>> GetBySuppliersAndDate(System.Collections.Generic.ICollection<System.Guid> supplierIds, System.Nullable<System.DateTime> date) {
            return this.getBySuppliersAndDateCaller.CreateCall<System.Collections.Generic.ICollection<SupplierPriceList>>(new object[] {
                        supplierIds,
                        date});
        }
        
        public IServiceMethodCall<System.Collections.Generic.ICollection<SupplierPriceList>> GetSupplierPriceLists(System.Nullable<System.Guid> supplierId) {
            return this.getSupplierPriceListsCaller.CreateCall<System.Collections.Generic.ICollection<SupplierPriceList>>(new object[] {
                        supplierId});
        }
        
        public IServiceMethodCall<PriceListSaveResult> UpdatePriceLists(System.Collections.Generic.ICollection<SupplierPriceList> priceLists, bool deleteWithSameDate, bool saveWithErrors) {
            return this.updatePriceListsCaller.CreateCall<PriceListSaveResult>(new object[] {
                        priceLists,
                        deleteWithSameDate,
                        saveWithErrors});
        }
        
        /// <summary>
        /// Uses the non-generic CallAsync because resultHandler takes no argument. The handlers are
        /// forwarded as resultHandler then errorHandler, the reverse of the parameter list.
        /// </summary>
        public void DeletePriceList(System.Nullable<System.Guid> priceListId, AsyncErrorHandler errorHandler, System.Action resultHandler) {
            this.deletePriceListCaller.CallAsync(new object[] {
                        priceListId}, resultHandler, errorHandler, null);
        }
        
        public void GetBySuppliersAndDate(System.Collections.Generic.ICollection<System.Guid> supplierIds, System.Nullable<System.DateTime> date, AsyncErrorHandler errorHandler, System.Action<System.Collections.Generic.ICollection<SupplierPriceList>> resultHandler) {
            this.getBySuppliersAndDateCaller.CallAsync<System.Collections.Generic.ICollection<SupplierPriceList>>(new object[] {
                        supplierIds,
                        date}, resultHandler, errorHandler, null);
        }
        
        public void GetSupplierPriceLists(System.Nullable<System.Guid> supplierId, AsyncErrorHandler errorHandler, System.Action<System.Collections.Generic.ICollection<SupplierPriceList>> resultHandler) {
            this.getSupplierPriceListsCaller.CallAsync<System.Collections.Generic.ICollection<SupplierPriceList>>(new object[] {
                        supplierId}, resultHandler, errorHandler, null);
        }
        
        /// <summary>
        /// Forwards the three update arguments by position. For example, UpdatePriceLists(lists,
        /// false, true, onError, onDone) sends [lists, false, true], so deleteWithSameDate is false
        /// and saveWithErrors is true.
        /// </summary>
        public void UpdatePriceLists(System.Collections.Generic.ICollection<SupplierPriceList> priceLists, bool deleteWithSameDate, bool saveWithErrors, AsyncErrorHandler errorHandler, System.Action<PriceListSaveResult> resultHandler) {
            this.updatePriceListsCaller.CallAsync<PriceListSaveResult>(new object[] {
                        priceLists,
                        deleteWithSameDate,
                        saveWithErrors}, resultHandler, errorHandler, null);
        }
        
        /// <summary>
        /// Task-based form: asyncState is forwarded unchanged, and requestTimeout defaults to null
        /// when the caller leaves it out.
        /// </summary>
        public Task<object> DeletePriceList(System.Nullable<System.Guid> priceListId, object asyncState, System.Nullable<System.TimeSpan> requestTimeout = default) {
            return this.deletePriceListCaller.Call<object>(new object[] {
                        priceListId}, asyncState, requestTimeout);
        }
        
        public Task<System.Collections.Generic.ICollection<SupplierPriceList>> GetBySuppliersAndDate(System.Collections.Generic.ICollection<System.Guid> supplierIds, System.Nullable<System.DateTime> date, object asyncState, System.Nullable<System.TimeSpan> requestTimeout = default) {
            return this.getBySuppliersAndDateCaller.Call<System.Collections.Generic.ICollection<SupplierPriceList>>(new object[] {
                        supplierIds,
                        date}, asyncState, requestTimeout);
        }
        
        public Task<System.Collections.Generic.ICollection<SupplierPriceList>> GetSupplierPriceLists(System.Nullable<System.Guid> supplierId, object asyncState, System.Nullable<System.TimeSpan> requestTimeout = default) {
            return this.getSupplierPriceListsCaller.Call<System.Collections.Generic.ICollection<SupplierPriceList>>(new object[] {
                        supplierId}, asyncState, requestTimeout);
        }
        
        /// <summary>
        /// Builds the same positional array as the other two update overloads, with asyncState and
        /// requestTimeout passed through to Call.
        /// </summary>
        public Task<PriceListSaveResult> UpdatePriceLists(System.Collections.Generic.ICollection<SupplierPriceList> priceLists, bool deleteWithSameDate, bool saveWithErrors, object asyncState, System.Nullable<System.TimeSpan> requestTimeout = default) {
            return this.updatePriceListsCaller.Call<PriceListSaveResult>(new object[] {
                        priceLists,
                        deleteWithSameDate,
                        saveWithErrors}, asyncState, requestTimeout);
        }
    }
}
