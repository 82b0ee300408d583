/*
 * Exposes four remote operations on independent price lists as client calls: delete one, fetch one
 * by date, fetch all, and save a batch with settings. Each operation comes in three forms: a call
 * object from CreateCall, a callback call through CallAsync, and a Task from Call. The constructor
 * builds one RemoteMethodCaller per remote method, giving the remote service and method names and
 * registering each argument's name and type in order. Every public method then packs its
 * parameters into an object array in that same order and hands it to the matching caller. The
 * callers are readonly and created once, so all calls through one instance reuse them.
 */
using Brarovo.Framework.Common.Services;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Brarovo.Framework.Common.XmlSerialization.DeserializationContexts;
using Brarovo.Framework.Common.XmlSerialization;

namespace Brarovo.Data.V3
{
    internal class IndependentPriceListService : IIndependentPriceListService {
        
        /// <summary>
        /// Caller for the remote deletePriceList method. It takes a single nullable Guid, so a
        /// priceListId with no value is boxed to a null array element rather than an empty Guid.
        /// </summary>
        private readonly RemoteMethodCaller deletePriceListCaller;
        
        private readonly RemoteMethodCaller getIndependentPriceListByDateCaller;
        
        /// <summary>
        /// Registered with no arguments, which is why every overload of this operation passes an
        /// empty object array.
        /// </summary>
        private readonly RemoteMethodCaller getIndependentPriceListsAllCaller;
        
        /// <summary>
        /// Carries four positional arguments. The two bools sit next to each other, so swapping
        /// deleteWithSameDate and saveWithErrors in any overload would still compile but send each
        /// value under the other name.
        /// </summary>
        private readonly RemoteMethodCaller updatePriceListWithSettingsCaller;
        
        /// <summary>
        /// The AddArg order here sets the positions that the object arrays in the overloads below
        /// follow. Adding, removing or reordering an argument means changing the constructor and
        /// all three overloads of that method together.
        /// </summary>
        internal IndependentPriceListService() {
            this.deletePriceListCaller = new RemoteMethodCaller("IndependentPriceListService", "deletePriceList");
            this.deletePriceListCaller.AddArg("priceListId", typeof(System.Nullable<System.Guid>));
            this.getIndependentPriceListByDateCaller = new RemoteMethodCaller("IndependentPriceListService", "getIndependentPriceListByDate");
            this.getIndependentPriceListByDateCaller.AddArg("date", typeof(System.Nullable<System.DateTime>));
            this.getIndependentPriceListsAllCaller = new RemoteMethodCaller("IndependentPriceListService", "getIndependentPriceListsAll");
            this.updatePriceListWithSettingsCaller = new RemoteMethodCaller("IndependentPriceListService", "updatePriceListWithSettings");
            this.updatePriceListWithSettingsCaller.AddArg("priceLists", typeof(System.Collections.Generic.ICollection<IndependentPriceList>));
            this.updatePriceListWithSettingsCaller.AddArg("deleteWithSameDate", typeof(bool));
            this.updatePriceListWithSettingsCaller.AddArg("saveWithErrors", typeof(bool));
            this.updatePriceListWithSettingsCaller.AddArg("defaultDeviationAction", typeof(AllowableDeviationAction));
        }
        
        /// <summary>
        /// Returns the call object from CreateCall typed as object, as the Task form does. The
        /// callback form of the same operation takes a parameterless Action, so no result is handed
        /// back there.
        /// </summary>
        public IServiceMethodCall<object> DeletePriceList(System.Nullable<System.Guid> priceListId) {
            return this.deletePriceListCaller.CreateCall<object>(new object[] {
                        priceListId});
        }
        
        public IServiceMethodCall<IndependentPriceList> GetIndependentPriceListByDate(System.Nullable<System.DateTime> date) {
            return this.getIndependentPriceListByDateCaller.CreateCall<IndependentPriceList>(new object[] {
                        date});
        }
        
        public IServiceMethodCall<System.Collections.Generic.ICollection<IndependentPriceList>> GetIndependentPriceListsAll() {
            return this.getIndependentPriceListsAllCaller.CreateCall<System.Collections.Generic.ICollection<IndependentPriceList>>(new object[0]);
        }
        
        public IServiceMethodCall<PriceListSaveResult> UpdatePriceListWithSettings(System.Collections.Generic.ICollection<IndependentPriceList> priceLists, bool deleteWithSameDate, bool saveWithErrors, AllowableDeviationAction defaultDeviationAction) {
            return this.updatePriceListWithSettingsCaller.CreateCall<PriceListSaveResult>(new object[] {
                        priceLists,
                        deleteWithSameDate,
                        saveWithErrors,
                        defaultDeviationAction});
        }
        
        /// <summary>
        /// The signature lists errorHandler before resultHandler, but CallAsync receives them the
        /// other way round. Keep that order when editing any of these callback forwarders.
        /// </summary>
        public void DeletePriceList(System.Nullable<System.Guid> priceListId, AsyncErrorHandler errorHandler, System.Action resultHandler) {
            this.deletePriceListCaller.CallAsync(new object[] {
                        priceListId}, resultHandler, errorHandler, null);
        }
        
        /// <summary>
        /// Uses the generic CallAsync so that resultHandler receives an IndependentPriceList,
        /// unlike the non-generic form used for the delete.
        /// </summary>
        public void GetIndependentPriceListByDate(System.Nullable<System.DateTime> date, AsyncErrorHandler errorHandler, System.Action<IndependentPriceList> resultHandler) {
            this.getIndependentPriceListByDateCaller.CallAsync<IndependentPriceList>(new object[] {
                        date}, resultHandler, errorHandler, null);
        }
        
        public void GetIndependentPriceListsAll(AsyncErrorHandler errorHandler, System.Action<System.Collections.Generic.ICollection<IndependentPriceList>> resultHandler) {
            this.getIndependentPriceListsAllCaller.CallAsync<System.Collections.Generic.ICollection<IndependentPriceList>>(new object[0], resultHandler, errorHandler, null);
        }
        
        public void UpdatePriceListWithSettings(System.Collections.Generic.ICollection<IndependentPriceList> priceLists, bool deleteWithSameDate, bool saveWithErrors, AllowableDeviationAction defaultDeviationAction, AsyncErrorHandler errorHandler, System.Action<PriceListSaveResult> resultHandler) {
            this.updatePriceListWithSettingsCaller.CallAsync<PriceListSaveResult>(new object[] {
                        priceLists,
                        deleteWithSameDate,
                        saveWithErrors,
                        defaultDeviationAction}, resultHandler, errorHandler, null);
        }
        
        /// <summary>
        /// requestTimeout defaults to null when omitted and, like asyncState, is forwarded to Call
        /// unchanged. No timeout value is chosen in this class.
        /// </summary>
        public Task<object> DeletePriceList(System.Nullable<System.Guid> priceListId, object asyncState, System.Nullable<System.TimeSpan> requestTimeout = default) {
            return this.deletePriceListCaller.Call<object>(new object[] {
                        priceListId}, asyncState, requestTimeout);
        }
        
        public Task<IndependentPriceList> GetIndependentPriceListByDate(System.Nullable<System.DateTime> date, object asyncState, System.Nullable<System.TimeSpan> requestTimeout = default) {
            return this.getIndependentPriceListByDateCaller.Call<IndependentPriceList>(new object[] {
                        date}, asyncState, requestTimeout);
        }
        
        public Task<System.Collections.Generic.ICollection<IndependentPriceList>> GetIndependentPriceListsAll(object asyncState, System.Nullable<System.TimeSpan> requestTimeout = default) {
            return this.getIndependentPriceListsAllCaller.Call<System.Collections.Generic.ICollection<IndependentPriceList>>(new object[0], asyncState, requestTimeout);
        }
        
        /// <summary>
        /// Example: UpdatePriceListWithSettings(lists, true, false, action, state) sends the array
        /// [lists, true, false, action]. That matches the registered names deleteWithSameDate=true,
        /// saveWithErrors=false and defaultDeviationAction=action, while state goes separately as
        /// asyncState.
        /// </summary>
        public Task<PriceListSaveResult> UpdatePriceListWithSettings(System.Collections.Generic.ICollection<IndependentPriceList> priceLists, bool deleteWithSameDate, bool saveWithErrors, AllowableDeviationAction defaultDeviationAction, object asyncState, System.Nullable<System.TimeSpan> requestTimeout = default) {
            return this.updatePriceListWithSettingsCaller.Call<PriceListSaveResult>(new object[] {
                        priceLists,
                        deleteWithSameDate,
                        saveWithErrors,
                        defaultDeviationAction}, asyncState, requestTimeout);
        }
    }
}
