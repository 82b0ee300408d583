/*
 * Exposes six remote pricing computations as client calls. Four compute price markups: for one
 * department, for one store, for many departments at once, or for many stores at once. Two derive
 * category prices from base prices under a PricingStrategy, keyed either by price-list item or by
 * product size. The constructor builds one RemoteMethodCaller per remote method and registers each
 * argument's name and type, and each public method packs its parameters into an object array in
 * that registration order. Each computation has three forms: CreateCall returning
 * IServiceMethodCall<T>, CallAsync reporting through result and error delegates, and Call
 * returning Task<T> with caller state and an optional timeout.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Collections.Concurrent;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Reactive.Threading.Tasks;
using System.Reactive.Disposables;
using System.Reactive;
using System.Threading.Tasks;
using Brarovo.Data.Diagnostics;
using Brarovo.Data.Meta;
using Brarovo.Framework;
using Brarovo.Framework.Common.XmlSerialization;
using Brarovo.Framework.Common.XmlSerialization.DeserializationContexts;
using Brarovo.Framework.Data;

namespace Brarovo.Data.V3
{
	using RemoteService = System.Func<object, object>;
	using RemoteServiceAsync = System.Func<object, System.Threading.Tasks.Task<object>>;
	using OriginalResultHandler = System.Action<object>;
	using OriginalAsyncCallback = System.Action<object, System.Threading.Tasks.Task<object>>;

	internal class PricingService : IPricingService
	{
		/// <summary>
		/// Six readonly callers, one per remote method, are set only in the constructor. The three
		/// overloads of a method share its caller.
		/// </summary>
		private readonly RemoteMethodCaller calculatePriceMarkupsForDepartmentCaller;
		private readonly RemoteMethodCaller calculatePriceMarkupsForDepartmentsCaller;
		private readonly RemoteMethodCaller calculatePriceMarkupsForStoreCaller;
		private readonly RemoteMethodCaller calculatePriceMarkupsForStoresCaller;
		private readonly RemoteMethodCaller calculatePricesForCategoryCaller;
		private readonly RemoteMethodCaller calculatePricesForCategoryForMenuTemplateCaller;


		internal PricingService()
		{
			// Single-department and single-store markups both take the target first and one
			// PricingParameters second. Their results share the shape Dictionary<Product,
			// PricingInfo>.
			calculatePriceMarkupsForDepartmentCaller = new RemoteMethodCaller("PricingService", "calculatePriceMarkupsForDepartment");
			calculatePriceMarkupsForDepartmentCaller.AddArg("department", typeof (DepartmentEntity));
			calculatePriceMarkupsForDepartmentCaller.AddArg("pricingParams", typeof (PricingParameters));
			calculatePriceMarkupsForDepartmentsCaller = new RemoteMethodCaller("PricingService", "calculatePriceMarkupsForDepartments");
			// The plural department variant applies one PricingParameters to every department in
			// the collection. The store variant below instead takes parameters per store.
			calculatePriceMarkupsForDepartmentsCaller.AddArg("departments", typeof (System.Collections.Generic.ICollection<DepartmentEntity>));
			calculatePriceMarkupsForDepartmentsCaller.AddArg("pricingParams", typeof (PricingParameters));
			calculatePriceMarkupsForStoreCaller = new RemoteMethodCaller("PricingService", "calculatePriceMarkupsForStore");
			calculatePriceMarkupsForStoreCaller.AddArg("store", typeof (Store));
			calculatePriceMarkupsForStoreCaller.AddArg("pricingParams", typeof (PricingParameters));
			calculatePriceMarkupsForStoresCaller = new RemoteMethodCaller("PricingService", "calculatePriceMarkupsForStores");
			// A single Dictionary argument carries the parameters for each store, so each Store
			// can be priced with different settings. Because Store is the dictionary key, no store
			// appears twice.
			calculatePriceMarkupsForStoresCaller.AddArg("pricingParamsByStores", typeof (System.Collections.Generic.Dictionary<Store, PricingParameters>));
			calculatePricesForCategoryCaller = new RemoteMethodCaller("PricingService", "calculatePricesForCategory");
			// basePrices and strategy are registered in that order. The menu-template variant
			// below differs only in keying prices by ProductSizeKey instead of PriceListItemKey.
			calculatePricesForCategoryCaller.AddArg("basePrices", typeof (System.Collections.Generic.Dictionary<PriceListItemKey, decimal>));
			calculatePricesForCategoryCaller.AddArg("strategy", typeof (PricingStrategy));
			calculatePricesForCategoryForMenuTemplateCaller = new RemoteMethodCaller("PricingService", "calculatePricesForCategoryForMenuTemplate");
			calculatePricesForCategoryForMenuTemplateCaller.AddArg("basePrices", typeof (System.Collections.Generic.Dictionary<ProductSizeKey, decimal>));
			calculatePricesForCategoryForMenuTemplateCaller.AddArg("strategy", typeof (PricingStrategy));

			
		}
		
		public IServiceMethodCall<System.Collections.Generic.Dictionary<Product, PricingInfo>> CalculatePriceMarkupsForDepartment(DepartmentEntity department, PricingParameters pricingParams)
		{
			
			// Returns a call object typed as the product-to-PricingInfo map for the single
			// department, with the department at index 0 and the parameters at index 1.
			return calculatePriceMarkupsForDepartmentCaller.CreateCall<System.Collections.Generic.Dictionary<Product, PricingInfo>>(new object[] { department, pricingParams });
		}

		
		public IServiceMethodCall<System.Collections.Generic.Dictionary<DepartmentEntity, System.Collections.Generic.Dictionary<Product, PricingInfo>>> CalculatePriceMarkupsForDepartments(System.Collections.Generic.ICollection<DepartmentEntity> departments, PricingParameters pricingParams)
		{
			
			// The nested result type groups a product-to-PricingInfo map under each
			// DepartmentEntity. The same generic type is spelled out in all three overloads, so
			// changing it in one without the others makes the forms request different result types
			// from the same caller.
			return calculatePriceMarkupsForDepartmentsCaller.CreateCall<System.Collections.Generic.Dictionary<DepartmentEntity, System.Collections.Generic.Dictionary<Product, PricingInfo>>>(new object[] { departments, pricingParams });
		}

		
		public IServiceMethodCall<System.Collections.Generic.Dictionary<Product, PricingInfo>> CalculatePriceMarkupsForStore(Store store, PricingParameters pricingParams)
		{
			
			return calculatePriceMarkupsForStoreCaller.CreateCall<System.Collections.Generic.Dictionary<Product, PricingInfo>>(new object[] { store, pricingParams });
		}

		
		public IServiceMethodCall<System.Collections.Generic.Dictionary<Store, System.Collections.Generic.Dictionary<Product, PricingInfo>>> CalculatePriceMarkupsForStores(System.Collections.Generic.Dictionary<Store, PricingParameters> pricingParamsByStores)
		{
			
			// Result keys are Store, the same key type as the input dictionary, and each maps to
			// its own product-to-PricingInfo map.
			return calculatePriceMarkupsForStoresCaller.CreateCall<System.Collections.Generic.Dictionary<Store, System.Collections.Generic.Dictionary<Product, PricingInfo>>>(new object[] { pricingParamsByStores });
		}

		
		public IServiceMethodCall<System.Collections.Generic.Dictionary<PriceListItemKey, decimal>> CalculatePricesForCategory(System.Collections.Generic.Dictionary<PriceListItemKey, decimal> basePrices, PricingStrategy strategy)
		{
			
			// Input and output share the key type PriceListItemKey with decimal values. The base
			// prices and the strategy go in, and prices keyed the same way are requested back.
			return calculatePricesForCategoryCaller.CreateCall<System.Collections.Generic.Dictionary<PriceListItemKey, decimal>>(new object[] { basePrices, strategy });
		}

		
		public IServiceMethodCall<System.Collections.Generic.Dictionary<ProductSizeKey, decimal>> CalculatePricesForCategoryForMenuTemplate(System.Collections.Generic.Dictionary<ProductSizeKey, decimal> basePrices, PricingStrategy strategy)
		{
			
			// Works like CalculatePricesForCategory, but with ProductSizeKey keys on both the
			// input and the result.
			return calculatePricesForCategoryForMenuTemplateCaller.CreateCall<System.Collections.Generic.Dictionary<ProductSizeKey, decimal>>(new object[] { basePrices, strategy });
		}
		
		public void CalculatePriceMarkupsForDepartment(DepartmentEntity department, PricingParameters pricingParams, AsyncErrorHandler errorHandler, System.Action<System.Collections.Generic.Dictionary<Product, PricingInfo>> resultHandler)
		{
			
			// resultHandler, typed for the product map, goes to CallAsync ahead of errorHandler.
			// Neither delegate is invoked in this method.
			calculatePriceMarkupsForDepartmentCaller.CallAsync(new object[] { department, pricingParams }, resultHandler, errorHandler);
		}
		
		public void CalculatePriceMarkupsForDepartments(System.Collections.Generic.ICollection<DepartmentEntity> departments, PricingParameters pricingParams, AsyncErrorHandler errorHandler, System.Action<System.Collections.Generic.Dictionary<DepartmentEntity, System.Collections.Generic.Dictionary<Product, PricingInfo>>> resultHandler)
		{
			
			// The result delegate's type must match the nested department map used by the
			// CreateCall and Call forms, because all three forms share one caller.
			calculatePriceMarkupsForDepartmentsCaller.CallAsync(new object[] { departments, pricingParams }, resultHandler, errorHandler);
		}
		
		public void CalculatePriceMarkupsForStore(Store store, PricingParameters pricingParams, AsyncErrorHandler errorHandler, System.Action<System.Collections.Generic.Dictionary<Product, PricingInfo>> resultHandler)
		{
			
			calculatePriceMarkupsForStoreCaller.CallAsync(new object[] { store, pricingParams }, resultHandler, errorHandler);
		}
		
		public void CalculatePriceMarkupsForStores(System.Collections.Generic.Dictionary<Store, PricingParameters> pricingParamsByStores, AsyncErrorHandler errorHandler, System.Action<System.Collections.Generic.Dictionary<Store, System.Collections.Generic.Dictionary<Product, PricingInfo>>> resultHandler)
		{
			
			// The single dictionary makes up the whole argument array, and both delegates are
			// forwarded to CallAsync.
			calculatePriceMarkupsForStoresCaller.CallAsync(new object[] { pricingParamsByStores }, resultHandler, errorHandler);
		}
		
		public void CalculatePricesForCategory(System.Collections.Generic.Dictionary<PriceListItemKey, decimal> basePrices, PricingStrategy strategy, AsyncErrorHandler errorHandler, System.Action<System.Collections.Generic.Dictionary<PriceListItemKey, decimal>> resultHandler)
		{
			
			calculatePricesForCategoryCaller.CallAsync(new object[] { basePrices, strategy }, resultHandler, errorHandler);
		}
		
		public void CalculatePricesForCategoryForMenuTemplate(System.Collections.Generic.Dictionary<ProductSizeKey, decimal> basePrices, PricingStrategy strategy, AsyncErrorHandler errorHandler, System.Action<System.Collections.Generic.Dictionary<ProductSizeKey, decimal>> resultHandler)
		{
			
			// Follows the same pattern as the category overload, with basePrices at index 0 and
			// strategy at index 1, and the delegates typed for ProductSizeKey prices.
			calculatePricesForCategoryForMenuTemplateCaller.CallAsync(new object[] { basePrices, strategy }, resultHandler, errorHandler);
		}
		
		public System.Threading.Tasks.Task<System.Collections.Generic.Dictionary<Product, PricingInfo>> CalculatePriceMarkupsForDepartment(DepartmentEntity department, PricingParameters pricingParams, object asyncState, TimeSpan? requestTimeout = null)
		{
			
			// asyncState and requestTimeout are forwarded as given. When no timeout argument is
			// passed, null reaches Call.
			return calculatePriceMarkupsForDepartmentCaller.Call<System.Collections.Generic.Dictionary<Product, PricingInfo>>(new object[] { department, pricingParams }, asyncState, requestTimeout);
		}
		
		public System.Threading.Tasks.Task<System.Collections.Generic.Dictionary<DepartmentEntity, System.Collections.Generic.Dictionary<Product, PricingInfo>>> CalculatePriceMarkupsForDepartments(System.Collections.Generic.ICollection<DepartmentEntity> departments, PricingParameters pricingParams, object asyncState, TimeSpan? requestTimeout = null)
		{
			
			// Returns a Task of the nested department map. Every department in the collection is
			// priced with the one shared PricingParameters.
			return calculatePriceMarkupsForDepartmentsCaller.Call<System.Collections.Generic.Dictionary<DepartmentEntity, System.Collections.Generic.Dictionary<Product, PricingInfo>>>(new object[] { departments, pricingParams }, asyncState, requestTimeout);
		}
		
		public System.Threading.Tasks.Task<System.Collections.Generic.Dictionary<Product, PricingInfo>> CalculatePriceMarkupsForStore(Store store, PricingParameters pricingParams, object asyncState, TimeSpan? requestTimeout = null)
		{
			
			return calculatePriceMarkupsForStoreCaller.Call<System.Collections.Generic.Dictionary<Product, PricingInfo>>(new object[] { store, pricingParams }, asyncState, requestTimeout);
		}
		
		public System.Threading.Tasks.Task<System.Collections.Generic.Dictionary<Store, System.Collections.Generic.Dictionary<Product, PricingInfo>>> CalculatePriceMarkupsForStores(System.Collections.Generic.Dictionary<Store, PricingParameters> pricingParamsByStores, object asyncState, TimeSpan? requestTimeout = null)
		{
			
			// Returns a Task of the nested map for each store. The one-item array matches the
			// single registered argument.
			return calculatePriceMarkupsForStoresCaller.Call<System.Collections.Generic.Dictionary<Store, System.Collections.Generic.Dictionary<Product, PricingInfo>>>(new object[] { pricingParamsByStores }, asyncState, requestTimeout);
		}
		
		public System.Threading.Tasks.Task<System.Collections.Generic.Dictionary<PriceListItemKey, decimal>> CalculatePricesForCategory(System.Collections.Generic.Dictionary<PriceListItemKey, decimal> basePrices, PricingStrategy strategy, object asyncState, TimeSpan? requestTimeout = null)
		{
			
			// Returns a Task of PriceListItemKey prices. The order of the two-element array
			// follows the registration of basePrices, then strategy.
			return calculatePricesForCategoryCaller.Call<System.Collections.Generic.Dictionary<PriceListItemKey, decimal>>(new object[] { basePrices, strategy }, asyncState, requestTimeout);
		}
		
		public System.Threading.Tasks.Task<System.Collections.Generic.Dictionary<ProductSizeKey, decimal>> CalculatePricesForCategoryForMenuTemplate(System.Collections.Generic.Dictionary<ProductSizeKey, decimal> basePrices, PricingStrategy strategy, object asyncState, TimeSpan? requestTimeout = null)
		{
			
			// Takes ProductSizeKey prices in and returns ProductSizeKey prices out, with state and
			// timeout passed through unchanged.
			return calculatePricesForCategoryForMenuTemplateCaller.Call<System.Collections.Generic.Dictionary<ProductSizeKey, decimal>>(new object[] { basePrices, strategy }, asyncState, requestTimeout);
		}
		
	}
}
