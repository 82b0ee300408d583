/*
 * Wraps a set of named service methods as typed C# methods: five internal classes each build one
 * RemoteMethodCaller per method in their constructor, identified by a service name and a method
 * name, and register each argument's name and type in a fixed order with AddArg. Every method is
 * then offered in three forms that share that caller. The first passes the arguments to CreateCall
 * and returns an IServiceMethodCall of the expected result type. The second passes them as an
 * object array to CallAsync with result and error callbacks. The third passes the array, a
 * caller-supplied state object and an optional timeout to Call and returns a Task.
 */
using System;
using System.Collections.Generic;

using Brarovo.Framework.CoreExtensions;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    /// <summary>
    /// for internal usage
    /// </summary>
    internal class StoreReplenishmentService : IStoreReplenishmentService
    {
      
        /// <summary>
        /// Built once in the constructor and read by all three CalculateReplenishments overloads,
        /// so the argument list registered there is the single description of the call's
        /// parameters.
        /// </summary>
        private readonly RemoteMethodCaller calculateReplenishmentsCaller;

        /// <summary>
        /// initializes a new instance of the <see cref="StoreReplenishmentService"/> class
        /// </summary>
        internal StoreReplenishmentService()
        {
            // Both strings name the call. The ten AddArg registrations that follow fix the order
            // in which every overload below must supply its values.
            calculateReplenishmentsCaller = new RemoteMethodCaller("storeReplenishment", "calculateReplenishments");
            // The date is declared as Nullable<DateTime>, so a missing date is allowed here,
            // unlike the bool and enum arguments further down.
            calculateReplenishmentsCaller.AddArg("date", typeof(Nullable<DateTime>));
            calculateReplenishmentsCaller.AddArg("supplier", typeof(User));
            // The collection is registered as the interface type ICollection<Pair>, matching the
            // parameter type of the public overloads rather than any concrete collection.
            calculateReplenishmentsCaller.AddArg("productsAndStores", typeof(ICollection<Pair>));
            calculateReplenishmentsCaller.AddArg("excludeZeroAmounts", typeof(bool));
            calculateReplenishmentsCaller.AddArg("useSupplierPrices", typeof(bool));
            calculateReplenishmentsCaller.AddArg("groupByStore", typeof(bool));
            calculateReplenishmentsCaller.AddArg("groupBySupplier", typeof(bool));
            // The algorithm choice travels as a StoreReplenishmentAlgorithmType enum value. It is
            // boxed into the argument array by the CallAsync and Call overloads.
            calculateReplenishmentsCaller.AddArg("type", typeof(StoreReplenishmentAlgorithmType));
            calculateReplenishmentsCaller.AddArg("averageAlgorithmParameters", typeof(AverageAlgorithmParameters));
            // This is the tenth and last registration. Every overload below lists the same ten
            // values ending with includeStoreRemains, and adding an argument means adding it here
            // and in all three overloads at the same position.
            calculateReplenishmentsCaller.AddArg("includeStoreRemains", typeof(bool));
        }

        /// <summary>
        /// calculates replenishments for products
        /// </summary>
        /// <param name="date">order date</param>
        /// <param name="type">replanishment algorithm</param>
        public IServiceMethodCall<ICollection<DocumentReplenishmentDto>> CalculateReplenishments(DateTime? date, User supplier, ICollection<Pair> productsAndStores, bool excludeZeroAmounts, bool useSupplierPrices, bool groupByStore, bool groupBySupplier, StoreReplenishmentAlgorithmType type, AverageAlgorithmParameters averageAlgorithmParameters, bool includeStoreRemains)
        {
            // Passes the ten values to CreateCall in the same order as the constructor registered
            // them. This form takes no callbacks, state or timeout and only returns the typed call
            // object.
            return calculateReplenishmentsCaller.CreateCall<ICollection<DocumentReplenishmentDto>>(date, supplier, productsAndStores, excludeZeroAmounts, useSupplierPrices, groupByStore, groupBySupplier, type, averageAlgorithmParameters, includeStoreRemains);
        }
            
        /// <summary>
        /// calculates replenishments for products
        /// </summary>
        public void CalculateReplenishments(DateTime? date, User supplier, ICollection<Pair> productsAndStores, bool excludeZeroAmounts, bool useSupplierPrices, bool groupByStore, bool groupBySupplier, StoreReplenishmentAlgorithmType type, AverageAlgorithmParameters averageAlgorithmParameters, bool includeStoreRemains, AsyncErrorHandler errorHandler, Action<ICollection<DocumentReplenishmentDto>> resultHandler)
        {
            // The public signature takes errorHandler before resultHandler, but CallAsync receives
            // them as result handler then error handler. Keep that swap if either signature
            // changes. The array carries no names, so each slot is identified only by its position
            // against the AddArg list.
            calculateReplenishmentsCaller.CallAsync(new object[] { date, supplier, productsAndStores, excludeZeroAmounts, useSupplierPrices, groupByStore, groupBySupplier, type, averageAlgorithmParameters, includeStoreRemains }, resultHandler, errorHandler);
        }

        /// <summary>
        /// calculates replenishments for products
        /// </summary>
        public System.Threading.Tasks.Task<ICollection<DocumentReplenishmentDto>> CalculateReplenishments(DateTime? date, User supplier, ICollection<Pair> productsAndStores, bool excludeZeroAmounts, bool useSupplierPrices, bool groupByStore, bool groupBySupplier, StoreReplenishmentAlgorithmType type, AverageAlgorithmParameters averageAlgorithmParameters, bool includeStoreRemains, object asyncState, TimeSpan? requestTimeout = null)
        {
            // asyncState and requestTimeout are forwarded to Call unchanged. A caller that omits
            // the timeout sends null, leaving the timeout choice to Call.
            return calculateReplenishmentsCaller.Call<ICollection<DocumentReplenishmentDto>>(new object[] { date, supplier, productsAndStores, excludeZeroAmounts, useSupplierPrices, groupByStore, groupBySupplier, type, averageAlgorithmParameters, includeStoreRemains }, asyncState, requestTimeout);
        }
    }
}

namespace Brarovo.Data
{
    /// <summary>
    /// for internal usage
    /// </summary>
    internal class SupplierPriceListService : ISupplierPriceListService
    {
        /// <summary>
        /// One caller per service method, all created in the constructor under the same service
        /// name and shared by the three overloads of the matching public method.
        /// </summary>
        private readonly RemoteMethodCaller deletePriceListCaller;
        private readonly RemoteMethodCaller getBySuppliersAndDateCaller;
        private readonly RemoteMethodCaller getSupplierPriceListsCaller;
        private readonly RemoteMethodCaller updatePriceListsCaller;
        
        /// <summary>
        /// initializes a new instance of the <see cref="SupplierPriceListService"/> class
        /// </summary>
        internal SupplierPriceListService()
        {
            // All four callers here use the service name "supplierPriceLists" and differ only in
            // the method name and registered arguments.
            deletePriceListCaller = new RemoteMethodCaller("supplierPriceLists", "deletePriceList");
            // A null priceListId is accepted by the declared type. In the object arrays below it
            // becomes a null slot, because C# boxes an empty Nullable<Guid> to a null reference.
            deletePriceListCaller.AddArg("priceListId", typeof(Nullable<Guid>));
            getBySuppliersAndDateCaller = new RemoteMethodCaller("supplierPriceLists", "getBySuppliersAndDate");
            // Two arguments in this order: the supplier id collection first, then a nullable date.
            // The GetBySuppliersAndDate overloads pass them in the same order.
            getBySuppliersAndDateCaller.AddArg("supplierIds", typeof(ICollection<Guid>));
            getBySuppliersAndDateCaller.AddArg("date", typeof(Nullable<DateTime>));
            // The single argument is a nullable supplier id, registered with the same
            // Nullable<Guid> type as the delete call's price list id.
            getSupplierPriceListsCaller = new RemoteMethodCaller("supplierPriceLists", "getSupplierPriceLists");
            getSupplierPriceListsCaller.AddArg("supplierId", typeof(Nullable<Guid>));
            updatePriceListsCaller = new RemoteMethodCaller("supplierPriceLists", "updatePriceLists");
            // Registered as ICollection<SupplierPriceList>. The two bool flags that follow are
            // boxed as separate array slots in the CallAsync and Call overloads.
            updatePriceListsCaller.AddArg("priceLists", typeof(ICollection<SupplierPriceList>));
            updatePriceListsCaller.AddArg("deleteWithSameDate", typeof(bool));
            updatePriceListsCaller.AddArg("saveWithErrors", typeof(bool));
        }
        
        /// <summary>
        /// deletes a price list
        /// </summary>
        public IServiceMethodCall<object> DeletePriceList(Nullable<Guid> priceListId)
        {
            // The result type is object because this call is not given a meaningful result type.
            // The matching CallAsync overload takes a plain Action with no value for the same
            // reason.
            return deletePriceListCaller.CreateCall<object>(priceListId);
        }

        /// <summary>
        /// gets by suppliers id at date
        /// </summary>
        /// <param name="supplierIds">suppliersId</param>
        /// <param name="date">date</param>
        /// <returns>Supplier price list entities</returns>
        public IServiceMethodCall<ICollection<SupplierPriceList>> GetBySuppliersAndDate(ICollection<Guid> supplierIds, DateTime? date)
        {
            // Supplier ids and date go to CreateCall in the order registered in the constructor.
            // Swapping them would pair a collection with the slot declared as the date.
            return getBySuppliersAndDateCaller.CreateCall<ICollection<SupplierPriceList>>(supplierIds, date);
        }

        /// <summary>
        /// gets supplier price list by supplierId
        /// </summary>
        public IServiceMethodCall<ICollection<SupplierPriceList>> GetSupplierPriceLists(Nullable<Guid> supplierId)
        {
            // Returns a collection typed call even though only one supplier id is passed, as
            // declared by the result type of this caller.
            return getSupplierPriceListsCaller.CreateCall<ICollection<SupplierPriceList>>(supplierId);
        }

        /// <summary>
        /// updates supplier price lists
        /// </summary>
        /// <param name="priceLists">supplier price lists to save</param>
        /// <param name="deleteWithSameDate">resolve conflicts by with same dates price list deleting</param>
        /// <param name="saveWithErrors">save all correct price lists if there are invalid items</param>
        public IServiceMethodCall<PriceListSaveResult> UpdatePriceLists(ICollection<SupplierPriceList> priceLists, bool deleteWithSameDate, bool saveWithErrors)
        {
            // The result is a PriceListSaveResult rather than object, so the outcome of the save
            // can be read by whoever runs the returned call.
            return updatePriceListsCaller.CreateCall<PriceListSaveResult>(priceLists, deleteWithSameDate, saveWithErrors);
        }
        
        /// <summary>
        /// deletes a price list
        /// </summary>
        public void DeletePriceList(System.Nullable<System.Guid> priceListId, AsyncErrorHandler errorHandler, System.Action resultHandler)
        {
            // The result handler is a parameterless Action, so success only signals completion.
            // Failures reach errorHandler, which is passed to CallAsync after resultHandler.
            deletePriceListCaller.CallAsync(new object[] { priceListId }, resultHandler, errorHandler);
        }
        
        /// <summary>
        /// gets by suppliers id at date
        /// </summary>
        public void GetBySuppliersAndDate(System.Collections.Generic.ICollection<System.Guid> supplierIds, System.Nullable<System.DateTime> date, AsyncErrorHandler errorHandler, System.Action<System.Collections.Generic.ICollection<SupplierPriceList>> resultHandler)
        {
            // Builds a two element array, supplierIds then date. When date has a value the slot
            // holds a boxed DateTime, and when it is null the slot holds null.
            getBySuppliersAndDateCaller.CallAsync(new object[] { supplierIds, date }, resultHandler, errorHandler);
        }
        
        /// <summary>
        /// gets supplier price list by supplierId
        /// </summary>
        public void GetSupplierPriceLists(System.Nullable<System.Guid> supplierId, AsyncErrorHandler errorHandler, System.Action<System.Collections.Generic.ICollection<SupplierPriceList>> resultHandler)
        {
            // Same single argument array as the Task overload below, but the result is delivered
            // to resultHandler instead of being returned.
            getSupplierPriceListsCaller.CallAsync(new object[] { supplierId }, resultHandler, errorHandler);
        }
        
        /// <summary>
        /// updates supplier price lists
        /// </summary>
        public void UpdatePriceLists(System.Collections.Generic.ICollection<SupplierPriceList> priceLists, bool deleteWithSameDate, bool saveWithErrors, AsyncErrorHandler errorHandler, System.Action<PriceListSaveResult> resultHandler)
        {
            // Three slots in registration order: the price lists, then deleteWithSameDate, then
            // saveWithErrors. The two bools are boxed and can only be told apart by their
            // position.
            updatePriceListsCaller.CallAsync(new object[] { priceLists, deleteWithSameDate, saveWithErrors }, resultHandler, errorHandler);
        }


        /// <summary>
        /// deletes a price list
        /// </summary>
        public System.Threading.Tasks.Task<object> DeletePriceList(System.Nullable<System.Guid> priceListId, object asyncState, System.TimeSpan? requestTimeout = null)
        {
            // Task<object> mirrors the object result type of the CreateCall form. asyncState is
            // passed through to Call untouched.
            return deletePriceListCaller.Call<object>(new object[] { priceListId }, asyncState, requestTimeout);
        }
        
        /// <summary>
        /// gets by suppliers id at date
        /// </summary>
        public System.Threading.Tasks.Task<System.Collections.Generic.ICollection<SupplierPriceList>> GetBySuppliersAndDate(System.Collections.Generic.ICollection<System.Guid> supplierIds, System.Nullable<System.DateTime> date, object asyncState, System.TimeSpan? requestTimeout = null)
        {
            // The generic argument to Call must match the collection type the other two overloads
            // expect, so all three forms agree on the shape of the result.
            return getBySuppliersAndDateCaller.Call<System.Collections.Generic.ICollection<SupplierPriceList>>(new object[] { supplierIds, date }, asyncState, requestTimeout);
        }
        
        /// <summary>
        /// gets supplier price list by supplierId
        /// </summary>
        public System.Threading.Tasks.Task<System.Collections.Generic.ICollection<SupplierPriceList>> GetSupplierPriceLists(System.Nullable<System.Guid> supplierId, object asyncState, System.TimeSpan? requestTimeout = null)
        {
            // requestTimeout defaults to null when omitted and is forwarded as is, like every
            // other Task overload in these classes.
            return getSupplierPriceListsCaller.Call<System.Collections.Generic.ICollection<SupplierPriceList>>(new object[] { supplierId }, asyncState, requestTimeout);
        }
        
        /// <summary>
        /// updates supplier price lists
        /// </summary>
        public System.Threading.Tasks.Task<PriceListSaveResult> UpdatePriceLists(System.Collections.Generic.ICollection<SupplierPriceList> priceLists, bool deleteWithSameDate, bool saveWithErrors, object asyncState, System.TimeSpan? requestTimeout = null)
        {
            // Same three values as the CallAsync overload above. Both array literals must be kept
            // in step with the AddArg order in the constructor.
            return updatePriceListsCaller.Call<PriceListSaveResult>(new object[] { priceLists, deleteWithSameDate, saveWithErrors }, asyncState, requestTimeout);
        }
    }
}

namespace Brarovo.Data
{
    /// <summary>
    /// Follows the same pattern as SupplierPriceListService but uses the service name
    /// "independentPriceLists". It has a by-date lookup that returns one price list, a
    /// parameterless list-all call, and an update that takes one more argument.
    /// </summary>
    internal class IndependentPriceListService : IIndependentPriceListService
    {
        /// <summary>
        /// Each field serves the three overloads of one public method. The list-all caller is the
        /// only one in this class with no registered arguments.
        /// </summary>
        private readonly RemoteMethodCaller deletePriceListCaller;
        private readonly RemoteMethodCaller getIndependentPriceListByDateCaller;
        private readonly RemoteMethodCaller getIndependentPriceListsAllCaller;
        private readonly RemoteMethodCaller updatePriceListWithSettingsCaller;

        /// <summary>
        /// initializes a new instance of the <see cref="IndependentPriceListService"/> class
        /// </summary>
        internal IndependentPriceListService()
        {
            // The delete call has the same name and argument as the supplier service's, but this
            // caller is separate and uses the "independentPriceLists" service name.
            deletePriceListCaller = new RemoteMethodCaller("independentPriceLists", "deletePriceList");
            deletePriceListCaller.AddArg("priceListId", typeof(Nullable<Guid>));
            getIndependentPriceListByDateCaller = new RemoteMethodCaller("independentPriceLists", "getIndependentPriceListByDate");
            // Only a nullable date is registered. The result type chosen by the overloads below is
            // a single IndependentPriceList, not a collection.
            getIndependentPriceListByDateCaller.AddArg("date", typeof(Nullable<DateTime>));
            // No AddArg follows this caller, so its overloads pass an empty argument list: no
            // values to CreateCall and an empty array to CallAsync and Call.
            getIndependentPriceListsAllCaller = new RemoteMethodCaller("independentPriceLists", "getIndependentPriceListsAll");
            // The update takes four arguments. The first three match the supplier update's names
            // and order, and a fourth, defaultDeviationAction, is added at the end.
            updatePriceListWithSettingsCaller = new RemoteMethodCaller("independentPriceLists", "updatePriceListWithSettings");
            updatePriceListWithSettingsCaller.AddArg("priceLists", typeof(ICollection<IndependentPriceList>));
            updatePriceListWithSettingsCaller.AddArg("deleteWithSameDate", typeof(bool));
            updatePriceListWithSettingsCaller.AddArg("saveWithErrors", typeof(bool));
            // An AllowableDeviationAction enum value occupies the fourth slot. Every update
            // overload must append it after saveWithErrors.
            updatePriceListWithSettingsCaller.AddArg("defaultDeviationAction", typeof(AllowableDeviationAction));
        }

        /// <summary>
        /// deletes a price list
        /// </summary>
        public IServiceMethodCall<object> DeletePriceList(Nullable<Guid> priceListId)
        {
            // Same shape as the supplier delete: the nullable id goes to CreateCall and the result
            // type is object.
            return deletePriceListCaller.CreateCall<object>(priceListId);
        }

        /// <summary>
        /// gets a price list by date
        /// </summary>
        public IServiceMethodCall<IndependentPriceList> GetIndependentPriceListByDate(Nullable<DateTime> date)
        {
            // The date is passed alone. A null date is allowed by the registered
            // Nullable<DateTime> type.
            return getIndependentPriceListByDateCaller.CreateCall<IndependentPriceList>(date);
        }

        /// <summary>
        /// gets a collection of all price lists
        /// </summary>
        public IServiceMethodCall<ICollection<IndependentPriceList>> GetIndependentPriceListsAll()
        {
            // CreateCall is invoked with no arguments, which matches the empty argument
            // registration of this caller.
            return getIndependentPriceListsAllCaller.CreateCall<ICollection<IndependentPriceList>>();
        }

        /// <summary>
        /// updates price lists
        /// </summary>
        /// <param name="priceLists">price lists to save</param>
        /// <param name="deleteWithSameDate">resolve conflicts by with same dates price list deleting</param>
        /// <param name="saveWithErrors">save all correct price lists if there are invalid items</param>
        /// <param name="defaultDeviationAction">default deviation action</param>
        public IServiceMethodCall<PriceListSaveResult> UpdatePriceListWithSettings(ICollection<IndependentPriceList> priceLists, bool deleteWithSameDate, bool saveWithErrors, AllowableDeviationAction defaultDeviationAction)
        {
            // The four values go to CreateCall in registration order, with defaultDeviationAction
            // last.
            return updatePriceListWithSettingsCaller.CreateCall<PriceListSaveResult>(priceLists, deleteWithSameDate, saveWithErrors, defaultDeviationAction);
        }
         
        /// <summary>
        /// deletes a price list
        /// </summary>
        public void DeletePriceList(System.Nullable<System.Guid> priceListId, AsyncErrorHandler errorHandler, System.Action resultHandler)
        {
            // Success is reported through a parameterless Action. CallAsync receives the result
            // handler before the error handler, the opposite of this method's parameter order.
            deletePriceListCaller.CallAsync(new object[] { priceListId }, resultHandler, errorHandler);
        }
        
        /// <summary>
        /// gets a price list by date
        /// </summary>
        public void GetIndependentPriceListByDate(System.Nullable<System.DateTime> date, AsyncErrorHandler errorHandler, System.Action<IndependentPriceList> resultHandler)
        {
            // Wraps the single date in a one element array. resultHandler receives one
            // IndependentPriceList.
            getIndependentPriceListByDateCaller.CallAsync(new object[] { date }, resultHandler, errorHandler);
        }
        
        /// <summary>
        /// gets a collection of all price lists
        /// </summary>
        public void GetIndependentPriceListsAll(AsyncErrorHandler errorHandler, System.Action<System.Collections.Generic.ICollection<IndependentPriceList>> resultHandler)
        {
            // The empty array literal is required because CallAsync takes the arguments as an
            // array even when the caller registered none.
            getIndependentPriceListsAllCaller.CallAsync(new object[] {  }, resultHandler, errorHandler);
        }
        
        /// <summary>
        /// updates price lists
        /// </summary>
        public void UpdatePriceListWithSettings(System.Collections.Generic.ICollection<IndependentPriceList> priceLists, bool deleteWithSameDate, bool saveWithErrors, AllowableDeviationAction defaultDeviationAction, AsyncErrorHandler errorHandler, System.Action<PriceListSaveResult> resultHandler)
        {
            // Four slots in the same order as the constructor's AddArg calls. The enum value is
            // boxed into the last slot.
            updatePriceListWithSettingsCaller.CallAsync(new object[] { priceLists, deleteWithSameDate, saveWithErrors, defaultDeviationAction }, resultHandler, errorHandler);
        }

        
        /// <summary>
        /// deletes a price list
        /// </summary>
        public System.Threading.Tasks.Task<object> DeletePriceList(System.Nullable<System.Guid> priceListId, object asyncState, System.TimeSpan? requestTimeout = null)
        {
            // Returns Task<object>, matching the object result type used by the other delete
            // forms.
            return deletePriceListCaller.Call<object>(new object[] { priceListId }, asyncState, requestTimeout);
        }
        
        /// <summary>
        /// gets a price list by date
        /// </summary>
        public System.Threading.Tasks.Task<IndependentPriceList> GetIndependentPriceListByDate(System.Nullable<System.DateTime> date, object asyncState, System.TimeSpan? requestTimeout = null)
        {
            // Single element array with the nullable date. The task's result type is one
            // IndependentPriceList.
            return getIndependentPriceListByDateCaller.Call<IndependentPriceList>(new object[] { date }, asyncState, requestTimeout);
        }
        
        /// <summary>
        /// gets a collection of all price lists
        /// </summary>
        public System.Threading.Tasks.Task<System.Collections.Generic.ICollection<IndependentPriceList>> GetIndependentPriceListsAll(object asyncState, System.TimeSpan? requestTimeout = null)
        {
            // Passes an empty array with asyncState and the optional timeout. An empty argument
            // list is still required here, as in the CallAsync form.
            return getIndependentPriceListsAllCaller.Call<System.Collections.Generic.ICollection<IndependentPriceList>>(new object[] {  }, asyncState, requestTimeout);
        }
        
        /// <summary>
        /// updates price lists
        /// </summary>
        public System.Threading.Tasks.Task<PriceListSaveResult> UpdatePriceListWithSettings(System.Collections.Generic.ICollection<IndependentPriceList> priceLists, bool deleteWithSameDate, bool saveWithErrors, AllowableDeviationAction defaultDeviationAction, object asyncState, System.TimeSpan? requestTimeout = null)
        {
            // The same four values as the CallAsync form, with the result typed as
            // PriceListSaveResult.
            return updatePriceListWithSettingsCaller.Call<PriceListSaveResult>(new object[] { priceLists, deleteWithSameDate, saveWithErrors, defaultDeviationAction }, asyncState, requestTimeout);
        }
    }
}

namespace Brarovo.Data
{
    /// <summary>
    /// allows to create, update and delete template report items
    /// </summary>
    internal class TemplateReportService : ITemplateReportService
    {
        /// <summary>
        /// Three callers under the "templateReports" service name. Create and update share an
        /// argument name and type, while set-deleted takes a different item type plus a flag.
        /// </summary>
        private readonly RemoteMethodCaller createTemplateReportItemCaller;
        private readonly RemoteMethodCaller setDeletedTemplateReportItemCaller;
        private readonly RemoteMethodCaller updateTemplateReportItemCaller;
        
        /// <summary>
        /// Unlike the other constructors this one has no summary, but it does the same work: it
        /// builds each caller and registers its arguments before any method can use them.
        /// </summary>
        internal TemplateReportService()
        {
            createTemplateReportItemCaller = new RemoteMethodCaller("templateReports", "createTemplateReportItem");
            // The item is registered as ByValue<TemplateReportItem>, which is also the parameter
            // type of every CreateTemplateReportItem overload.
            createTemplateReportItemCaller.AddArg("templateReportItem", typeof(ByValue<TemplateReportItem>));
            setDeletedTemplateReportItemCaller = new RemoteMethodCaller("templateReports", "setDeletedTemplateReportItem");
            // Here the registered type is plain TemplateReportItem, not ByValue. The
            // SetDeletedTemplateReportItem overloads take that plain type, followed by the bool
            // flag in the second slot.
            setDeletedTemplateReportItemCaller.AddArg("templateReportItem", typeof(TemplateReportItem));
            setDeletedTemplateReportItemCaller.AddArg("deleted", typeof(bool));
            updateTemplateReportItemCaller = new RemoteMethodCaller("templateReports", "updateTemplateReportItem");
            // Same registration as the create caller. Only the method name differs, so the two
            // calls are set apart by name alone.
            updateTemplateReportItemCaller.AddArg("templateReportItem", typeof(ByValue<TemplateReportItem>));
        }

        /// <summary>
        /// <see cref="ITemplateReportService.CreateTemplateReportItem"/>
        /// </summary>
        public IServiceMethodCall<object> CreateTemplateReportItem(ByValue<TemplateReportItem> templateReportItem)
        {
            // The ByValue wrapper is passed to CreateCall as received. All three template calls
            // use object as their result type.
            return createTemplateReportItemCaller.CreateCall<object>(templateReportItem);
        }

        /// <summary>
        /// <see cref="ITemplateReportService.SetDeletedTemplateReportItem"/>
        /// </summary>
        public IServiceMethodCall<object> SetDeletedTemplateReportItem(TemplateReportItem templateReportItem, bool deleted)
        {
            // The item comes first and the deleted flag second, matching the registration. The
            // same method can set or clear the flag depending on the bool value.
            return setDeletedTemplateReportItemCaller.CreateCall<object>(templateReportItem, deleted);
        }

        /// <summary>
        /// <see cref="ITemplateReportService.UpdateTemplateReportItem"/>
        /// </summary>
        public IServiceMethodCall<object> UpdateTemplateReportItem(ByValue<TemplateReportItem> templateReportItem)
        {
            // Same shape as the create form, but it goes through the caller registered under the
            // "updateTemplateReportItem" method name.
            return updateTemplateReportItemCaller.CreateCall<object>(templateReportItem);
        }
        
        /// <summary>
        /// <see cref="ITemplateReportService.CreateTemplateReportItem"/>
        /// </summary>
        public void CreateTemplateReportItem(ByValue<TemplateReportItem> templateReportItem, AsyncErrorHandler errorHandler, System.Action resultHandler)
        {
            // The completion callback is a parameterless Action. As elsewhere, CallAsync takes the
            // result handler before the error handler.
            createTemplateReportItemCaller.CallAsync(new object[] { templateReportItem }, resultHandler, errorHandler);
        }
        
        /// <summary>
        /// <see cref="ITemplateReportService.SetDeletedTemplateReportItem"/>
        /// </summary>
        public void SetDeletedTemplateReportItem(TemplateReportItem templateReportItem, bool deleted, AsyncErrorHandler errorHandler, System.Action resultHandler)
        {
            // A two slot array of the item and the boxed flag, in registration order.
            setDeletedTemplateReportItemCaller.CallAsync(new object[] { templateReportItem, deleted }, resultHandler, errorHandler);
        }
        
        /// <summary>
        /// <see cref="ITemplateReportService.UpdateTemplateReportItem"/>
        /// </summary>
        public void UpdateTemplateReportItem(ByValue<TemplateReportItem> templateReportItem, AsyncErrorHandler errorHandler, System.Action resultHandler)
        {
            // One element array holding the ByValue wrapper, passed to the update caller.
            updateTemplateReportItemCaller.CallAsync(new object[] { templateReportItem }, resultHandler, errorHandler);
        }


        /// <summary>
        /// <see cref="ITemplateReportService.CreateTemplateReportItem"/>
        /// </summary>
        public System.Threading.Tasks.Task<object> CreateTemplateReportItem(ByValue<TemplateReportItem> templateReportItem, object asyncState, System.TimeSpan? requestTimeout = null)
        {
            // Task<object> with asyncState and the optional timeout forwarded to Call unchanged.
            return createTemplateReportItemCaller.Call<object>(new object[] { templateReportItem }, asyncState, requestTimeout);
        }
        
        /// <summary>
        /// <see cref="ITemplateReportService.SetDeletedTemplateReportItem"/>
        /// </summary>
        public System.Threading.Tasks.Task<object> SetDeletedTemplateReportItem(TemplateReportItem templateReportItem, bool deleted, object asyncState, System.TimeSpan? requestTimeout = null)
        {
            // Same two slot array as the CallAsync form. The item must stay first and the flag
            // second.
            return setDeletedTemplateReportItemCaller.Call<object>(new object[] { templateReportItem, deleted }, asyncState, requestTimeout);
        }
        
        /// <summary>
        /// <see cref="ITemplateReportService.UpdateTemplateReportItem"/>
        /// </summary>
        public System.Threading.Tasks.Task<object> UpdateTemplateReportItem(ByValue<TemplateReportItem> templateReportItem, object asyncState, System.TimeSpan? requestTimeout = null)
        {
            // Completes the three forms of the update call. Each form shares
            // updateTemplateReportItemCaller, so the argument registration in the constructor
            // covers all of them.
            return updateTemplateReportItemCaller.Call<object>(new object[] { templateReportItem }, asyncState, requestTimeout);
        }
    }
}

namespace Brarovo.Data
{
    /// <summary>
    /// for internal usage
    /// </summary>
    internal class VatInvoiceService : IVatInvoiceService
    {
        /// <summary>
        /// Four callers under the "vatinvoice" service name. The create call and the duplicate call
        /// both produce VatInvoicePrintData, while the other two return report data and order data.
        /// </summary>
        private readonly RemoteMethodCaller createAndPrintInvoiceCaller;
        private readonly RemoteMethodCaller createInvoicesReportCaller;
        private readonly RemoteMethodCaller getOrdersWithVatInvoiceDataCaller;
        private readonly RemoteMethodCaller printInvoiceDuplicateCaller;
        
        /// <summary>
        /// initializes a new instance of the <see cref="VatInvoiceService"/> class
        /// </summary>
        internal VatInvoiceService()
        {
            // Two arguments: a Guid-keyed dictionary of Customer values and a bool.
            createAndPrintInvoiceCaller = new RemoteMethodCaller("vatinvoice", "createAndPrintInvoice");
            // The concrete Dictionary<Guid, Customer> type is registered here and required by the
            // public overloads, instead of an interface type.
            createAndPrintInvoiceCaller.AddArg("ordersWithCustomers", typeof(Dictionary<Guid, Customer>));
            createAndPrintInvoiceCaller.AddArg("invoicePerOrder", typeof(bool));
            createInvoicesReportCaller = new RemoteMethodCaller("vatinvoice", "createInvoicesReport");
            // The report call takes five arguments in this order: two nullable dates, customer
            // ids, departments, then the groupByVat flag. Every CreateInvoicesReport overload
            // follows that order.
            createInvoicesReportCaller.AddArg("dateFrom", typeof(Nullable<DateTime>));
            createInvoicesReportCaller.AddArg("dateTo", typeof(Nullable<DateTime>));
            createInvoicesReportCaller.AddArg("customers", typeof(ICollection<Guid>));
            // Departments are passed as DepartmentEntity objects, while customers are passed only
            // as Guid ids.
            createInvoicesReportCaller.AddArg("departments", typeof(ICollection<DepartmentEntity>));
            createInvoicesReportCaller.AddArg("groupByVat", typeof(bool));
            getOrdersWithVatInvoiceDataCaller = new RemoteMethodCaller("vatinvoice", "getOrdersWithVatInvoiceData");
            // Registered as the concrete List<Guid>, so the GetOrdersWithVatInvoiceData overloads
            // accept only a List and not any ICollection.
            getOrdersWithVatInvoiceDataCaller.AddArg("sessions", typeof(List<Guid>));
            printInvoiceDuplicateCaller = new RemoteMethodCaller("vatinvoice", "printInvoiceDuplicate");
            // The single argument is a collection of invoice ids.
            printInvoiceDuplicateCaller.AddArg("invoiceIds", typeof(ICollection<Guid>));
        }
        
        /// <summary>
        /// creates and then prints a VAT invoice for a selected customer and given orders
        /// </summary>
        public IServiceMethodCall<VatInvoicePrintData> CreateAndPrintInvoice(Dictionary<Guid, Customer> ordersWithCustomers, bool invoicePerOrder)
        {
            // The dictionary and flag go to CreateCall in registration order. The returned call is
            // typed to VatInvoicePrintData.
            return createAndPrintInvoiceCaller.CreateCall<VatInvoicePrintData>(ordersWithCustomers, invoicePerOrder);
        }

        /// <summary>
        /// creates VAT invoices report
        /// </summary>
        public IServiceMethodCall<VatInvoiceReportData> CreateInvoicesReport(DateTime? dateFrom, DateTime? dateTo, ICollection<Guid> customers, ICollection<DepartmentEntity> departments, bool groupByVat)
        {
            // Five values in registration order. Either or both dates may be null, as their
            // declared types allow.
            return createInvoicesReportCaller.CreateCall<VatInvoiceReportData>(dateFrom, dateTo, customers, departments, groupByVat);
        }

        /// <summary>
        /// gets orders with vat invoice data
        /// </summary>
        public IServiceMethodCall<ICollection<OrderVatInvoiceData>> GetOrdersWithVatInvoiceData(List<Guid> sessions)
        {
            // The session list is passed unchanged. The result is typed as a collection of
            // OrderVatInvoiceData.
            return getOrdersWithVatInvoiceDataCaller.CreateCall<ICollection<OrderVatInvoiceData>>(sessions);
        }

        /// <summary>
        /// creates a print data object for a VAT invoice duplicates
        /// </summary>
        public IServiceMethodCall<VatInvoicePrintData> PrintInvoiceDuplicate(ICollection<Guid> invoiceIds)
        {
            // Shares the VatInvoicePrintData result type with CreateAndPrintInvoice but is driven
            // only by invoice ids.
            return printInvoiceDuplicateCaller.CreateCall<VatInvoicePrintData>(invoiceIds);
        }
        
        /// <summary>
        /// creates and then prints a VAT invoice for a selected customer and given orders
        /// </summary>
        public void CreateAndPrintInvoice(Dictionary<Guid, Customer> ordersWithCustomers, bool invoicePerOrder, AsyncErrorHandler errorHandler, Action<VatInvoicePrintData> resultHandler)
        {
            // A two slot array, dictionary then boxed bool. resultHandler receives the
            // VatInvoicePrintData.
            createAndPrintInvoiceCaller.CallAsync(new object[] { ordersWithCustomers, invoicePerOrder }, resultHandler, errorHandler);
        }
        
        /// <summary>
        /// creates VAT invoices report
        /// </summary>
        public void CreateInvoicesReport(DateTime? dateFrom, DateTime? dateTo, ICollection<Guid> customers, ICollection<DepartmentEntity> departments, bool groupByVat, AsyncErrorHandler errorHandler, Action<VatInvoiceReportData> resultHandler)
        {
            // The array repeats the five report arguments in registration order. The two date
            // slots hold null or a boxed DateTime.
            createInvoicesReportCaller.CallAsync(new object[] { dateFrom, dateTo, customers, departments, groupByVat }, resultHandler, errorHandler);
        }
        
        /// <summary>
        /// gets orders with vat invoice data
        /// </summary>
        public void GetOrdersWithVatInvoiceData(List<Guid> sessions, AsyncErrorHandler errorHandler, Action<ICollection<OrderVatInvoiceData>> resultHandler)
        {
            // One element array holding the session list, with results delivered to resultHandler.
            getOrdersWithVatInvoiceDataCaller.CallAsync(new object[] { sessions }, resultHandler, errorHandler);
        }
        
        /// <summary>
        /// creates a print data object for a VAT invoice duplicates
        /// </summary>
        public void PrintInvoiceDuplicate(ICollection<Guid> invoiceIds, AsyncErrorHandler errorHandler, Action<VatInvoicePrintData> resultHandler)
        {
            // One element array of invoice ids. Any failure goes to errorHandler, which CallAsync
            // takes as its last argument.
            printInvoiceDuplicateCaller.CallAsync(new object[] { invoiceIds }, resultHandler, errorHandler);
        }


        /// <summary>
        /// creates and then prints a VAT invoice for a selected customer and given orders
        /// </summary>
        public System.Threading.Tasks.Task<VatInvoicePrintData> CreateAndPrintInvoice(Dictionary<Guid, Customer> ordersWithCustomers, bool invoicePerOrder, object asyncState, System.TimeSpan? requestTimeout = null)
        {
            // Task form of the create call. asyncState and requestTimeout are forwarded to Call as
            // given.
            return createAndPrintInvoiceCaller.Call<VatInvoicePrintData>(new object[] { ordersWithCustomers, invoicePerOrder }, asyncState, requestTimeout);
        }
        
        /// <summary>
        /// creates VAT invoices report
        /// </summary>
        public System.Threading.Tasks.Task<VatInvoiceReportData> CreateInvoicesReport(DateTime? dateFrom, DateTime? dateTo, ICollection<Guid> customers, ICollection<DepartmentEntity> departments, bool groupByVat, object asyncState, System.TimeSpan? requestTimeout = null)
        {
            // Same five slot array as the CallAsync form. Changing the order in one form but not
            // the other two would make the forms disagree.
            return createInvoicesReportCaller.Call<VatInvoiceReportData>(new object[] { dateFrom, dateTo, customers, departments, groupByVat }, asyncState, requestTimeout);
        }
        
        /// <summary>
        /// gets orders with vat invoice data
        /// </summary>
        public System.Threading.Tasks.Task<ICollection<OrderVatInvoiceData>> GetOrdersWithVatInvoiceData(List<Guid> sessions, object asyncState, System.TimeSpan? requestTimeout = null)
        {
            // The task result is the same collection type declared by the CreateCall and CallAsync
            // forms.
            return getOrdersWithVatInvoiceDataCaller.Call<ICollection<OrderVatInvoiceData>>(new object[] { sessions }, asyncState, requestTimeout);
        }
        
        /// <summary>
        /// creates a print data object for a VAT invoice duplicates
        /// </summary>
        public System.Threading.Tasks.Task<VatInvoicePrintData> PrintInvoiceDuplicate(ICollection<Guid> invoiceIds, object asyncState, System.TimeSpan? requestTimeout = null)
        {
            // Completes the duplicate call's three forms, all sharing printInvoiceDuplicateCaller
            // and its single registered argument.
            return printInvoiceDuplicateCaller.Call<VatInvoicePrintData>(new object[] { invoiceIds }, asyncState, requestTimeout);
        }
    }
}
