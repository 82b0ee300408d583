/*
 * Wraps six remote pricing calculations in the "pricing" group. Four compute price markups per
 * product for one department, several departments, one store or several stores. Two turn a
 * dictionary of base prices into calculated prices under a PricingStrategy. Each calculation gets
 * one RemoteMethodCaller, configured once in the constructor with its argument names and types,
 * and shared by that calculation's three overloads. Those overloads return an IServiceMethodCall,
 * report through result and error callbacks, or return a Task. Every overload builds its argument
 * array in the same order as the constructor's AddArg calls, so a signature change must be
 * mirrored in both places.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Brarovo.Data
{
    /// <summary>
    /// Internal class; callers work through IPricingService.
    /// </summary>
    internal class PricingService : IPricingService
    {
        /// <summary>
        /// The singular and plural department and store variants are separate remote methods with
        /// separate callers, not one method called in a loop.
        /// </summary>
        private readonly RemoteMethodCaller calculatePriceMarkupsForDepartmentCaller;
        private readonly RemoteMethodCaller calculatePriceMarkupsForDepartmentsCaller;
        private readonly RemoteMethodCaller calculatePriceMarkupsForStoreCaller;
        private readonly RemoteMethodCaller calculatePriceMarkupsForStoresCaller;
        private readonly RemoteMethodCaller calculatePricesForCategoryCaller;
        private readonly RemoteMethodCaller calculatePricesForCategoryForMenuTemplateCaller;

        internal PricingService()
        {
            // Each caller below is given its argument names and types in the order the public
            // overloads pass values; keep these lists aligned when editing.
            calculatePriceMarkupsForDepartmentCaller = new RemoteMethodCaller("pricing", "calculatePriceMarkupsForDepartment");
            calculatePriceMarkupsForDepartmentCaller.AddArg("department", typeof(DepartmentEntity));
            calculatePriceMarkupsForDepartmentCaller.AddArg("pricingParams", typeof(PricingParameters));

            calculatePriceMarkupsForDepartmentsCaller = new RemoteMethodCaller("pricing", "calculatePriceMarkupsForDepartments");
            // The plural department form takes a collection of departments but only one
            // PricingParameters, so every department in the call shares the same parameters.
            calculatePriceMarkupsForDepartmentsCaller.AddArg("departments", typeof(ICollection<DepartmentEntity>));
            calculatePriceMarkupsForDepartmentsCaller.AddArg("pricingParams", typeof(PricingParameters));

            calculatePriceMarkupsForStoreCaller = new RemoteMethodCaller("pricing", "calculatePriceMarkupsForStore");
            calculatePriceMarkupsForStoreCaller.AddArg("store", typeof(Store));
            calculatePriceMarkupsForStoreCaller.AddArg("pricingParams", typeof(PricingParameters));

            calculatePriceMarkupsForStoresCaller = new RemoteMethodCaller("pricing", "calculatePriceMarkupsForStores");
            // The plural store form differs: it takes no separate parameters argument, because the
            // dictionary pairs each Store with its own PricingParameters.
            calculatePriceMarkupsForStoresCaller.AddArg("pricingParamsByStores", typeof(Dictionary<Store, PricingParameters>));

            calculatePricesForCategoryCaller = new RemoteMethodCaller("pricing", "calculatePricesForCategory");
            // The category calculation registers a dictionary keyed by PriceListItemKey, and the
            // result type used by its overloads has the same key type, so prices come back under
            // the keys they were sent with.
            calculatePricesForCategoryCaller.AddArg("basePrices", typeof(Dictionary<PriceListItemKey, decimal>));
            calculatePricesForCategoryCaller.AddArg("strategy", typeof(PricingStrategy));

            calculatePricesForCategoryForMenuTemplateCaller = new RemoteMethodCaller("pricing", "calculatePricesForCategoryForMenuTemplate");
            // The menu-template variant differs only in key type, ProductSizeKey instead of
            // PriceListItemKey; the strategy argument is the same type in both.
            calculatePricesForCategoryForMenuTemplateCaller.AddArg("basePrices", typeof(Dictionary<ProductSizeKey, decimal>));
            calculatePricesForCategoryForMenuTemplateCaller.AddArg("strategy", typeof(PricingStrategy));

        }

        /// <summary>
        /// Result maps each Product to its PricingInfo for the single department given.
        /// </summary>
        public IServiceMethodCall<Dictionary<Product, PricingInfo>> CalculatePriceMarkupsForDepartment(
            DepartmentEntity department, PricingParameters pricingParams)
        {
            return calculatePriceMarkupsForDepartmentCaller.CreateCall<Dictionary<Product, PricingInfo>>(
                department, pricingParams);
        }

        /// <summary>
        /// Result nests one level deeper than the singular form: an outer dictionary keyed by
        /// department, each holding that department's product-to-PricingInfo map.
        /// </summary>
        public IServiceMethodCall<Dictionary<DepartmentEntity, Dictionary<Product, PricingInfo>>>
            CalculatePriceMarkupsForDepartments(
        ICollection<DepartmentEntity> departments, PricingParameters pricingParams)
        {
            return calculatePriceMarkupsForDepartmentsCaller.CreateCall<Dictionary<DepartmentEntity, Dictionary<Product, PricingInfo>>>(
                departments, pricingParams);
        }

        public IServiceMethodCall<Dictionary<Product, PricingInfo>> CalculatePriceMarkupsForStore(
            Store store, PricingParameters pricingParams)
        {
            return calculatePriceMarkupsForStoreCaller.CreateCall<Dictionary<Product, PricingInfo>>(
                store, pricingParams);
        }

        /// <summary>
        /// The only calculation with one argument; the store set and the parameters both come from
        /// the single dictionary.
        /// </summary>
        public IServiceMethodCall<Dictionary<Store, Dictionary<Product, PricingInfo>>>
            CalculatePriceMarkupsForStores(Dictionary<Store, PricingParameters> pricingParamsByStores)
        {
            return calculatePriceMarkupsForStoresCaller.CreateCall<Dictionary<Store, Dictionary<Product, PricingInfo>>>(
                pricingParamsByStores);
        }

        /// <summary>
        /// Base prices arrive as decimals keyed by PriceListItemKey; since the input is a
        /// dictionary, each key can carry at most one base price.
        /// </summary>
        public IServiceMethodCall<Dictionary<PriceListItemKey, decimal>> CalculatePricesForCategory(
            Dictionary<PriceListItemKey, decimal> basePrices, PricingStrategy strategy)
        {
            return calculatePricesForCategoryCaller.CreateCall<Dictionary<PriceListItemKey, decimal>>(
                basePrices, strategy);
        }

        public IServiceMethodCall<Dictionary<ProductSizeKey, decimal>> CalculatePricesForCategoryForMenuTemplate(
            Dictionary<ProductSizeKey, decimal> basePrices, PricingStrategy strategy)
        {
            return calculatePricesForCategoryForMenuTemplateCaller.CreateCall<Dictionary<ProductSizeKey, decimal>>(
                basePrices, strategy);
        }

        /// <summary>
        /// Callback form: the markup dictionary is delivered to resultHandler, and errorHandler
        /// receives failures; the method itself returns nothing.
        /// </summary>
        public void CalculatePriceMarkupsForDepartment(DepartmentEntity department, PricingParameters pricingParams,
            AsyncErrorHandler errorHandler, Action<Dictionary<Product, PricingInfo>> resultHandler)
        {
            calculatePriceMarkupsForDepartmentCaller.CallAsync<Dictionary<Product, PricingInfo>>(
                new object[] { department, pricingParams }, resultHandler, errorHandler);
        }

        /// <summary>
        /// resultHandler receives the nested per-department dictionary, typed exactly as the
        /// generic argument given to CallAsync.
        /// </summary>
        public void CalculatePriceMarkupsForDepartments(ICollection<DepartmentEntity> departments, PricingParameters pricingParams,
            AsyncErrorHandler errorHandler, Action<Dictionary<DepartmentEntity, Dictionary<Product, PricingInfo>>> resultHandler)
        {
            calculatePriceMarkupsForDepartmentsCaller.CallAsync<Dictionary<DepartmentEntity, Dictionary<Product, PricingInfo>>>(
                new object[] { departments, pricingParams }, resultHandler, errorHandler);
        }

        public void CalculatePriceMarkupsForStore(Store store, PricingParameters pricingParams,
            AsyncErrorHandler errorHandler, Action<Dictionary<Product, PricingInfo>> resultHandler)
        {
            calculatePriceMarkupsForStoreCaller.CallAsync<Dictionary<Product, PricingInfo>>(
                new object[] { store, pricingParams }, resultHandler, errorHandler);
        }

        /// <summary>
        /// The dictionary is wrapped as the only element of the argument array.
        /// </summary>
        public void CalculatePriceMarkupsForStores(Dictionary<Store, PricingParameters> pricingParamsByStores,
            AsyncErrorHandler errorHandler, Action<Dictionary<Store, Dictionary<Product, PricingInfo>>> resultHandler)
        {
            calculatePriceMarkupsForStoresCaller.CallAsync<Dictionary<Store, Dictionary<Product, PricingInfo>>>(
                new object[] { pricingParamsByStores }, resultHandler, errorHandler);
        }

        public void CalculatePricesForCategory(Dictionary<PriceListItemKey, decimal> basePrices, PricingStrategy strategy,
            AsyncErrorHandler errorHandler, Action<Dictionary<PriceListItemKey, decimal>> resultHandler)
        {
            calculatePricesForCategoryCaller.CallAsync<Dictionary<PriceListItemKey, decimal>>(
                new object[] { basePrices, strategy }, resultHandler, errorHandler);
        }

        /// <summary>
        /// Callback form of the menu-template calculation; resultHandler receives decimals keyed by
        /// ProductSizeKey.
        /// </summary>
        public void CalculatePricesForCategoryForMenuTemplate(Dictionary<ProductSizeKey, decimal> basePrices, PricingStrategy strategy,
            AsyncErrorHandler errorHandler, Action<Dictionary<ProductSizeKey, decimal>> resultHandler)
        {
            calculatePricesForCategoryForMenuTemplateCaller.CallAsync<Dictionary<ProductSizeKey, decimal>>(
                new object[] { basePrices, strategy }, resultHandler, errorHandler);
        }

        /// <summary>
        /// Task form; asyncState and the optional requestTimeout, null when omitted, go straight to
        /// Call after the argument array.
        /// </summary>
        public Task<Dictionary<Product, PricingInfo>> CalculatePriceMarkupsForDepartment(DepartmentEntity department, PricingParameters pricingParams, object asyncState, TimeSpan? requestTimeout = null)
        {
            return calculatePriceMarkupsForDepartmentCaller.Call<Dictionary<Product, PricingInfo>>(new object[] { department, pricingParams }, asyncState, requestTimeout);
        }

        public Task<Dictionary<DepartmentEntity, Dictionary<Product, PricingInfo>>> CalculatePriceMarkupsForDepartments(ICollection<DepartmentEntity> departments, PricingParameters pricingParams, object asyncState, TimeSpan? requestTimeout = null)
        {
            return calculatePriceMarkupsForDepartmentsCaller.Call<Dictionary<DepartmentEntity, Dictionary<Product, PricingInfo>>>(new object[] { departments, pricingParams }, asyncState, requestTimeout);
        }

        public Task<Dictionary<Product, PricingInfo>> CalculatePriceMarkupsForStore(Store store, PricingParameters pricingParams, object asyncState, TimeSpan? requestTimeout = null)
        {
            return calculatePriceMarkupsForStoreCaller.Call<Dictionary<Product, PricingInfo>>(new object[] { store, pricingParams }, asyncState, requestTimeout);
        }

        /// <summary>
        /// Task form for several stores, with the per-store parameter dictionary as the sole
        /// argument.
        /// </summary>
        public Task<Dictionary<Store, Dictionary<Product, PricingInfo>>> CalculatePriceMarkupsForStores(Dictionary<Store, PricingParameters> pricingParamsByStores, object asyncState, TimeSpan? requestTimeout = null)
        {
            return calculatePriceMarkupsForStoresCaller.Call<Dictionary<Store, Dictionary<Product, PricingInfo>>>(new object[] { pricingParamsByStores }, asyncState, requestTimeout);
        }

        public Task<Dictionary<PriceListItemKey, decimal>> CalculatePricesForCategory(Dictionary<PriceListItemKey, decimal> basePrices, PricingStrategy strategy, object asyncState, TimeSpan? requestTimeout = null)
        {
            return calculatePricesForCategoryCaller.Call<Dictionary<PriceListItemKey, decimal>>(new object[] { basePrices, strategy }, asyncState, requestTimeout);
        }

        /// <summary>
        /// Task form of the menu-template calculation, passing basePrices before strategy as the
        /// constructor registered them.
        /// </summary>
        public Task<Dictionary<ProductSizeKey, decimal>> CalculatePricesForCategoryForMenuTemplate(Dictionary<ProductSizeKey, decimal> basePrices, PricingStrategy strategy, object asyncState, TimeSpan? requestTimeout = null)
        {
            return calculatePricesForCategoryForMenuTemplateCaller.Call<Dictionary<ProductSizeKey, decimal>>(new object[] { basePrices, strategy }, asyncState, requestTimeout);
        }
    }
}
