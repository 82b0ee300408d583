/*
 * Declares the pricing calculations. Price markups per product can be computed for one department
 * or store, or for several departments or stores at once. Category prices can be computed under a
 * PricingStrategy, keyed either by PriceListItemKey or, in the ForMenuTemplate variant, by
 * ProductSizeKey. The batch forms return nested dictionaries: the outer key is the department or
 * store, and the inner map has the same Product-to-PricingInfo shape a single call returns. Each
 * calculation is exposed as an IServiceMethodCall, a callback pair, or a Task with an optional
 * timeout.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    public interface IPricingService
    {
        IServiceMethodCall<Dictionary<Product, PricingInfo>> CalculatePriceMarkupsForDepartment(DepartmentEntity department, PricingParameters pricingParams);
        /// <summary>
        /// The departments form takes one PricingParameters for the whole collection of
        /// departments.
        /// </summary>
        IServiceMethodCall<Dictionary<DepartmentEntity, Dictionary<Product, PricingInfo>>> CalculatePriceMarkupsForDepartments(ICollection<DepartmentEntity> departments, PricingParameters pricingParams);
        IServiceMethodCall<Dictionary<Product, PricingInfo>> CalculatePriceMarkupsForStore(Store store, PricingParameters pricingParams);
        /// <summary>
        /// The stores form differs: each Store carries its own PricingParameters in the dictionary,
        /// so different stores can be given different parameters, and a store can appear only once.
        /// </summary>
        IServiceMethodCall<Dictionary<Store, Dictionary<Product, PricingInfo>>> CalculatePriceMarkupsForStores(Dictionary<Store, PricingParameters> pricingParamsByStores);
        /// <summary>
        /// Input and output share the key type PriceListItemKey, so a caller can match each
        /// returned price to its base price by key.
        /// </summary>
        IServiceMethodCall<Dictionary<PriceListItemKey, decimal>> CalculatePricesForCategory(Dictionary<PriceListItemKey, decimal> basePrices, PricingStrategy strategy);
        /// <summary>
        /// The menu template variant has the same shape but keys both base and result prices by
        /// ProductSizeKey.
        /// </summary>
        IServiceMethodCall<Dictionary<ProductSizeKey, decimal>> CalculatePricesForCategoryForMenuTemplate(Dictionary<ProductSizeKey, decimal> basePrices, PricingStrategy strategy);
        void CalculatePriceMarkupsForDepartment(DepartmentEntity department, PricingParameters pricingParams, AsyncErrorHandler errorHandler, Action<Dictionary<Product, PricingInfo>> resultHandler);
        void CalculatePriceMarkupsForDepartments(ICollection<DepartmentEntity> departments, PricingParameters pricingParams, AsyncErrorHandler errorHandler, Action<Dictionary<DepartmentEntity, Dictionary<Product, PricingInfo>>> resultHandler);
        void CalculatePriceMarkupsForStore(Store store, PricingParameters pricingParams, AsyncErrorHandler errorHandler, Action<Dictionary<Product, PricingInfo>> resultHandler);
        void CalculatePriceMarkupsForStores(Dictionary<Store, PricingParameters> pricingParamsByStores, AsyncErrorHandler errorHandler, Action<Dictionary<Store, Dictionary<Product, PricingInfo>>> resultHandler);
        void CalculatePricesForCategory(Dictionary<PriceListItemKey, decimal> basePrices, PricingStrategy strategy, AsyncErrorHandler errorHandler, Action<Dictionary<PriceListItemKey, decimal>> resultHandler);
        void CalculatePricesForCategoryForMenuTemplate(Dictionary<ProductSizeKey, decimal> basePrices, PricingStrategy strategy, AsyncErrorHandler errorHandler, Action<Dictionary<ProductSizeKey, decimal>> resultHandler);
        Task<Dictionary<Product, PricingInfo>> CalculatePriceMarkupsForDepartment(DepartmentEntity department, PricingParameters pricingParams, object asyncState, TimeSpan? requestTimeout = null);
        Task<Dictionary<DepartmentEntity, Dictionary<Product, PricingInfo>>> CalculatePriceMarkupsForDepartments(ICollection<DepartmentEntity> departments, PricingParameters pricingParams, object asyncState, TimeSpan? requestTimeout = null);
        Task<Dictionary<Product, PricingInfo>> CalculatePriceMarkupsForStore(Store store, PricingParameters pricingParams, object asyncState, TimeSpan? requestTimeout = null);
        Task<Dictionary<Store, Dictionary<Product, PricingInfo>>> CalculatePriceMarkupsForStores(Dictionary<Store, PricingParameters> pricingParamsByStores, object asyncState, TimeSpan? requestTimeout = null);
        Task<Dictionary<PriceListItemKey, decimal>> CalculatePricesForCategory(Dictionary<PriceListItemKey, decimal> basePrices, PricingStrategy strategy, object asyncState, TimeSpan? requestTimeout = null);
        Task<Dictionary<ProductSizeKey, decimal>> CalculatePricesForCategoryForMenuTemplate(Dictionary<ProductSizeKey, decimal> basePrices, PricingStrategy strategy, object asyncState, TimeSpan? requestTimeout = null);
    }
}
