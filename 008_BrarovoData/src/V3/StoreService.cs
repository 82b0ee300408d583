/*
 * Client-side proxy for a remote store service. Each operation binds to one RemoteMethodCaller,
 * which carries the remote service name "StoreService", the remote method name, and the name and
 * CLR type of each argument in a fixed order. The constructor builds every caller once and keeps
 * it in a readonly field. After that, each public method only packs its parameters into a fresh
 * object array in that same order and hands it to its caller, with no checking or conversion on
 * this side. Each operation has three overloads over the same caller: one returns an
 * IServiceMethodCall, one returns a Task and takes an async state and an optional timeout, and one
 * takes an error handler and a result callback.
 */
using System;
using System.Collections.Generic;
using Brarovo.Framework.Common.XmlSerialization;
using Brarovo.Framework.Data;

namespace Brarovo.Data.V3
{
	// WARNING : Changing these classes can make compiled dlls using data not compatible with working dll
	internal class StoreService : IStoreService
	{
		/// <summary>
		/// There is one caller per remote operation. Each is assigned only in the constructor and,
		/// being readonly, never reassigned. The IServiceMethodCall, Task and callback overloads of
		/// an operation all go through the same instance, so each operation's argument list is
		/// declared exactly once.
		/// </summary>
		private readonly RemoteMethodCaller computeProductCostPricesByDepartmentCaller;
		/// <summary>
		/// Registered with three arguments: goodRecords, department and defaultStore. Its overloads
		/// expect a dictionary keyed by Store, with an InternalTransfer for each key.
		/// </summary>
		private readonly RemoteMethodCaller createInternalTransfersForStoresCaller;
		/// <summary>
		/// Its only argument is registered as ByValue&lt;Certificate&gt; rather than a bare
		/// Certificate, so callers pass the wrapped form.
		/// </summary>
		private readonly RemoteMethodCaller createOrUpdateCertificateCaller;
		private readonly RemoteMethodCaller deleteCertificateCaller;
		/// <summary>
		/// Pairs with undeleteStoreCaller. Both take a single Store, and neither exposes a typed
		/// result: object in the returning overloads, and a parameterless Action in the callback
		/// overload.
		/// </summary>
		private readonly RemoteMethodCaller deleteStoreCaller;
		/// <summary>
		/// Takes a nullable Guid, a User-to-decimal dictionary and a string comment, and exposes no
		/// typed result.
		/// </summary>
		private readonly RemoteMethodCaller distributeInventoryShortageCaller;
		/// <summary>
		/// The only cost-price caller keyed by a HashSet of ProductSizeStoreKey. It is also the
		/// only one that takes the set before the date.
		/// </summary>
		private readonly RemoteMethodCaller getCostPricesByDateForPairsCaller;
		private readonly RemoteMethodCaller getCostPricesByDateForProductsCaller;
		private readonly RemoteMethodCaller getCostPricesByDepartmentsCaller;
		private readonly RemoteMethodCaller getIngredientWiseProductCostsForProductsCaller;
		private readonly RemoteMethodCaller getInventoryPenaltiesCaller;
		private readonly RemoteMethodCaller getLastProductCostsByStoresCaller;
		/// <summary>
		/// This caller and the two that follow take no estimated-prices flag, unlike the
		/// sliding-average and date-based cost callers.
		/// </summary>
		private readonly RemoteMethodCaller getNonEstimatedProductsCostCaller;
		private readonly RemoteMethodCaller getNonEstimatedSlidingProductCostsCaller;
		private readonly RemoteMethodCaller getNonEstimatedSlidingProductCostsForProductsCaller;
		private readonly RemoteMethodCaller getOperatingCostsForDateAndDepartmentsCaller;
		private readonly RemoteMethodCaller getPreparedProductsOnStoreCaller;
		private readonly RemoteMethodCaller getProductCostPricesByAssemblyChartsAndDateCaller;
		private readonly RemoteMethodCaller getProductCostPricesByDepartmentCaller;
		private readonly RemoteMethodCaller getProductUsagesCaller;
		private readonly RemoteMethodCaller getProductUsagesByProductCaller;
		/// <summary>
		/// Takes a DateInfo instead of a nullable DateTime. It shares this with
		/// getProductUsagesByProductCaller and getStoresProductsBalanceReportForDateCaller.
		/// </summary>
		private readonly RemoteMethodCaller getProductsBalanceForDateCaller;
		private readonly RemoteMethodCaller getProductsOnStoreCaller;
		private readonly RemoteMethodCaller getSlidingAvgProductCostsCaller;
		private readonly RemoteMethodCaller getSlidingAvgProductCostsForProductsCaller;
		private readonly RemoteMethodCaller getStoreBalanceCaller;
		private readonly RemoteMethodCaller getStoreProductsBalanceCaller;
		/// <summary>
		/// The three callers named ExceptDocument each take a nullable Guid naming a document. Its
		/// position differs between them, so check the registration before reordering arguments.
		/// </summary>
		private readonly RemoteMethodCaller getStoreTurnoverForProductsExceptDocumentCaller;
		private readonly RemoteMethodCaller getStoresBalanceExceptDocumentCaller;
		private readonly RemoteMethodCaller getStoresBalanceExceptDocumentForProductsCaller;
		private readonly RemoteMethodCaller getStoresProductsBalanceCaller;
		private readonly RemoteMethodCaller getStoresProductsBalanceForStoresProductsCaller;
		private readonly RemoteMethodCaller getStoresProductsBalanceReportForDateCaller;
		/// <summary>
		/// Sends a StoreInfo and is typed to return a StoreInfo.
		/// </summary>
		private readonly RemoteMethodCaller saveOrUpdateStoreInfoCaller;
		private readonly RemoteMethodCaller undeleteStoreCaller;

		/// <summary>
		/// Internal, so only code in the same assembly can create an instance. Every public method
		/// dereferences one of the fields set here, so all callers exist once construction
		/// finishes. Each block below creates a caller and then registers its arguments in the
		/// exact order the matching public methods later place their values in the array.
		/// </summary>
		internal StoreService()
		{
			// The first string is "StoreService" for every caller. The second is the remote method
			// name: the public method name with its first letter lowered.
			computeProductCostPricesByDepartmentCaller = new RemoteMethodCaller("StoreService", "computeProductCostPricesByDepartment");
			// Registration order matters. The overloads later pass { department,
			// withEstimatedPurchasePrices }, so index 0 must be the DepartmentEntity and index 1
			// the bool.
			computeProductCostPricesByDepartmentCaller.AddArg("department", typeof(global::Brarovo.Data.V3.DepartmentEntity));
			// Registered as a non-nullable bool, so the array always carries a boxed true or false
			// at this position and never null.
			computeProductCostPricesByDepartmentCaller.AddArg("withEstimatedPurchasePrices", typeof(bool));
			createInternalTransfersForStoresCaller = new RemoteMethodCaller("StoreService", "createInternalTransfersForStores");
			// Registered as the concrete List<GoodRecord>, the exact parameter type of
			// CreateInternalTransfersForStores. In this constructor every registered type matches
			// its public parameter type.
			createInternalTransfersForStoresCaller.AddArg("goodRecords", typeof(global::System.Collections.Generic.List<global::Brarovo.Data.V3.GoodRecord>));
			createInternalTransfersForStoresCaller.AddArg("department", typeof(global::Brarovo.Data.V3.DepartmentEntity));
			// defaultStore is the third and last argument, matching the third element of the array
			// built by all three CreateInternalTransfersForStores overloads.
			createInternalTransfersForStoresCaller.AddArg("defaultStore", typeof(global::Brarovo.Data.V3.Store));
			createOrUpdateCertificateCaller = new RemoteMethodCaller("StoreService", "createOrUpdateCertificate");
			createOrUpdateCertificateCaller.AddArg("certificate", typeof(global::Brarovo.Framework.Data.ByValue<global::Brarovo.Data.V3.Certificate>));
			deleteCertificateCaller = new RemoteMethodCaller("StoreService", "deleteCertificate");
			deleteCertificateCaller.AddArg("certificate", typeof(global::Brarovo.Data.V3.Certificate));
			// The bool named delete is the second argument. DeleteCertificate places it at index
			// 1, after the certificate.
			deleteCertificateCaller.AddArg("delete", typeof(bool));
			deleteStoreCaller = new RemoteMethodCaller("StoreService", "deleteStore");
			deleteStoreCaller.AddArg("store", typeof(global::Brarovo.Data.V3.Store));
			distributeInventoryShortageCaller = new RemoteMethodCaller("StoreService", "distributeInventoryShortage");
			// A nullable Guid. When it has no value, boxing it into the argument array yields a
			// null reference rather than a default Guid.
			distributeInventoryShortageCaller.AddArg("inventoryId", typeof(global::System.Nullable<global::System.Guid>));
			// A Dictionary keyed by User with decimal values, registered as the concrete
			// Dictionary type, not an interface.
			distributeInventoryShortageCaller.AddArg("users", typeof(global::System.Collections.Generic.Dictionary<global::Brarovo.Data.V3.User, decimal>));
			distributeInventoryShortageCaller.AddArg("comment", typeof(string));
			getCostPricesByDateForPairsCaller = new RemoteMethodCaller("StoreService", "getCostPricesByDateForPairs");
			// keys is registered first and date second, the reverse of every other date-taking
			// cost caller. GetCostPricesByDateForPairs builds { keys, date,
			// withEstimatedPurchasePrices } to match.
			getCostPricesByDateForPairsCaller.AddArg("keys", typeof(global::System.Collections.Generic.HashSet<global::Brarovo.Data.V3.ProductSizeStoreKey>));
			getCostPricesByDateForPairsCaller.AddArg("date", typeof(global::System.Nullable<global::System.DateTime>));
			getCostPricesByDateForPairsCaller.AddArg("withEstimatedPurchasePrices", typeof(bool));
			getCostPricesByDateForProductsCaller = new RemoteMethodCaller("StoreService", "getCostPricesByDateForProducts");
			// Here the date comes first, then store, products and the flag.
			// getIngredientWiseProductCostsForProductsCaller below repeats this four-argument
			// shape.
			getCostPricesByDateForProductsCaller.AddArg("date", typeof(global::System.Nullable<global::System.DateTime>));
			getCostPricesByDateForProductsCaller.AddArg("store", typeof(global::Brarovo.Data.V3.Store));
			getCostPricesByDateForProductsCaller.AddArg("products", typeof(global::System.Collections.Generic.ICollection<global::Brarovo.Data.V3.Product>));
			getCostPricesByDateForProductsCaller.AddArg("withEstimatedPurchasePrices", typeof(bool));
			getCostPricesByDepartmentsCaller = new RemoteMethodCaller("StoreService", "getCostPricesByDepartments");
			// Two separate nullable dates, dateOne and dateTwo, occupy indices 0 and 1. Nothing
			// here orders or compares them before sending.
			getCostPricesByDepartmentsCaller.AddArg("dateOne", typeof(global::System.Nullable<global::System.DateTime>));
			getCostPricesByDepartmentsCaller.AddArg("dateTwo", typeof(global::System.Nullable<global::System.DateTime>));
			// The departments are registered as a HashSet, so the public overloads take a HashSet
			// and not just any collection.
			getCostPricesByDepartmentsCaller.AddArg("departments", typeof(global::System.Collections.Generic.HashSet<global::Brarovo.Data.V3.DepartmentEntity>));
			getCostPricesByDepartmentsCaller.AddArg("withEstimatedPurchasePrices", typeof(bool));
			// Same names, types and order as getCostPricesByDateForProductsCaller, but bound to a
			// different remote method name.
			getIngredientWiseProductCostsForProductsCaller = new RemoteMethodCaller("StoreService", "getIngredientWiseProductCostsForProducts");
			getIngredientWiseProductCostsForProductsCaller.AddArg("date", typeof(global::System.Nullable<global::System.DateTime>));
			getIngredientWiseProductCostsForProductsCaller.AddArg("store", typeof(global::Brarovo.Data.V3.Store));
			getIngredientWiseProductCostsForProductsCaller.AddArg("products", typeof(global::System.Collections.Generic.ICollection<global::Brarovo.Data.V3.Product>));
			getIngredientWiseProductCostsForProductsCaller.AddArg("withEstimatedPurchasePrices", typeof(bool));
			getInventoryPenaltiesCaller = new RemoteMethodCaller("StoreService", "getInventoryPenalties");
			// Its only argument is the nullable inventory id, the same type
			// distributeInventoryShortageCaller takes first.
			getInventoryPenaltiesCaller.AddArg("inventoryId", typeof(global::System.Nullable<global::System.Guid>));
			getLastProductCostsByStoresCaller = new RemoteMethodCaller("StoreService", "getLastProductCostsByStores");
			// date then stores, where stores is an ICollection of Store. The result is keyed by
			// Store at the outer level.
			getLastProductCostsByStoresCaller.AddArg("date", typeof(global::System.Nullable<global::System.DateTime>));
			getLastProductCostsByStoresCaller.AddArg("stores", typeof(global::System.Collections.Generic.ICollection<global::Brarovo.Data.V3.Store>));
			getNonEstimatedProductsCostCaller = new RemoteMethodCaller("StoreService", "getNonEstimatedProductsCost");
			// Registered with just a nullable date, so the call narrows its result by nothing
			// else.
			getNonEstimatedProductsCostCaller.AddArg("date", typeof(global::System.Nullable<global::System.DateTime>));
			getNonEstimatedSlidingProductCostsCaller = new RemoteMethodCaller("StoreService", "getNonEstimatedSlidingProductCosts");
			getNonEstimatedSlidingProductCostsCaller.AddArg("date", typeof(global::System.Nullable<global::System.DateTime>));
			getNonEstimatedSlidingProductCostsCaller.AddArg("stores", typeof(global::System.Collections.Generic.ICollection<global::Brarovo.Data.V3.Store>));
			// Extends the argument list of getNonEstimatedSlidingProductCostsCaller with a
			// products collection in third place.
			getNonEstimatedSlidingProductCostsForProductsCaller = new RemoteMethodCaller("StoreService", "getNonEstimatedSlidingProductCostsForProducts");
			getNonEstimatedSlidingProductCostsForProductsCaller.AddArg("date", typeof(global::System.Nullable<global::System.DateTime>));
			getNonEstimatedSlidingProductCostsForProductsCaller.AddArg("stores", typeof(global::System.Collections.Generic.ICollection<global::Brarovo.Data.V3.Store>));
			getNonEstimatedSlidingProductCostsForProductsCaller.AddArg("products", typeof(global::System.Collections.Generic.ICollection<global::Brarovo.Data.V3.Product>));
			// Unlike getProductUsagesCaller and getCostPricesByDepartmentsCaller, this caller
			// registers departments as an ICollection rather than a HashSet.
			getOperatingCostsForDateAndDepartmentsCaller = new RemoteMethodCaller("StoreService", "getOperatingCostsForDateAndDepartments");
			getOperatingCostsForDateAndDepartmentsCaller.AddArg("date", typeof(global::System.Nullable<global::System.DateTime>));
			getOperatingCostsForDateAndDepartmentsCaller.AddArg("departments", typeof(global::System.Collections.Generic.ICollection<global::Brarovo.Data.V3.DepartmentEntity>));
			getPreparedProductsOnStoreCaller = new RemoteMethodCaller("StoreService", "getPreparedProductsOnStore");
			getPreparedProductsOnStoreCaller.AddArg("date", typeof(global::System.Nullable<global::System.DateTime>));
			getPreparedProductsOnStoreCaller.AddArg("store", typeof(global::Brarovo.Data.V3.Store));
			// Four arguments: department, assemblyChart, date, withEstimatedPurchasePrices. The
			// date comes third here, after the two entity arguments.
			getProductCostPricesByAssemblyChartsAndDateCaller = new RemoteMethodCaller("StoreService", "getProductCostPricesByAssemblyChartsAndDate");
			getProductCostPricesByAssemblyChartsAndDateCaller.AddArg("department", typeof(global::Brarovo.Data.V3.DepartmentEntity));
			getProductCostPricesByAssemblyChartsAndDateCaller.AddArg("assemblyChart", typeof(global::Brarovo.Data.V3.AssemblyChart));
			getProductCostPricesByAssemblyChartsAndDateCaller.AddArg("date", typeof(global::System.Nullable<global::System.DateTime>));
			getProductCostPricesByAssemblyChartsAndDateCaller.AddArg("withEstimatedPurchasePrices", typeof(bool));
			getProductCostPricesByDepartmentCaller = new RemoteMethodCaller("StoreService", "getProductCostPricesByDepartment");
			getProductCostPricesByDepartmentCaller.AddArg("department", typeof(global::Brarovo.Data.V3.DepartmentEntity));
			getProductCostPricesByDepartmentCaller.AddArg("withEstimatedPurchasePrices", typeof(bool));
			// date, products, departments. The products are an ICollection, while the departments
			// use the stricter HashSet type.
			getProductUsagesCaller = new RemoteMethodCaller("StoreService", "getProductUsages");
			getProductUsagesCaller.AddArg("date", typeof(global::System.Nullable<global::System.DateTime>));
			getProductUsagesCaller.AddArg("products", typeof(global::System.Collections.Generic.ICollection<global::Brarovo.Data.V3.Product>));
			getProductUsagesCaller.AddArg("departments", typeof(global::System.Collections.Generic.HashSet<global::Brarovo.Data.V3.DepartmentEntity>));
			getProductUsagesByProductCaller = new RemoteMethodCaller("StoreService", "getProductUsagesByProduct");
			// Uses DateInfo where the sibling getProductUsagesCaller uses a nullable DateTime. It
			// also takes a single Product rather than a collection.
			getProductUsagesByProductCaller.AddArg("date", typeof(global::Brarovo.Data.V3.DateInfo));
			getProductUsagesByProductCaller.AddArg("product", typeof(global::Brarovo.Data.V3.Product));
			getProductUsagesByProductCaller.AddArg("departments", typeof(global::System.Collections.Generic.HashSet<global::Brarovo.Data.V3.DepartmentEntity>));
			getProductsBalanceForDateCaller = new RemoteMethodCaller("StoreService", "getProductsBalanceForDate");
			// Its only argument is a DateInfo.
			getProductsBalanceForDateCaller.AddArg("date", typeof(global::Brarovo.Data.V3.DateInfo));
			getProductsOnStoreCaller = new RemoteMethodCaller("StoreService", "getProductsOnStore");
			// Same two arguments, date then store, as getPreparedProductsOnStoreCaller, but bound
			// to a different remote method name.
			getProductsOnStoreCaller.AddArg("date", typeof(global::System.Nullable<global::System.DateTime>));
			getProductsOnStoreCaller.AddArg("store", typeof(global::Brarovo.Data.V3.Store));
			getSlidingAvgProductCostsCaller = new RemoteMethodCaller("StoreService", "getSlidingAvgProductCosts");
			getSlidingAvgProductCostsCaller.AddArg("date", typeof(global::System.Nullable<global::System.DateTime>));
			getSlidingAvgProductCostsCaller.AddArg("stores", typeof(global::System.Collections.Generic.ICollection<global::Brarovo.Data.V3.Store>));
			// The flag is the last of three arguments here.
			// getSlidingAvgProductCostsForProductsCaller below inserts products before it.
			getSlidingAvgProductCostsCaller.AddArg("withEstimatedPurchasePrices", typeof(bool));
			getSlidingAvgProductCostsForProductsCaller = new RemoteMethodCaller("StoreService", "getSlidingAvgProductCostsForProducts");
			getSlidingAvgProductCostsForProductsCaller.AddArg("date", typeof(global::System.Nullable<global::System.DateTime>));
			getSlidingAvgProductCostsForProductsCaller.AddArg("stores", typeof(global::System.Collections.Generic.ICollection<global::Brarovo.Data.V3.Store>));
			getSlidingAvgProductCostsForProductsCaller.AddArg("products", typeof(global::System.Collections.Generic.ICollection<global::Brarovo.Data.V3.Product>));
			getSlidingAvgProductCostsForProductsCaller.AddArg("withEstimatedPurchasePrices", typeof(bool));
			getStoreBalanceCaller = new RemoteMethodCaller("StoreService", "getStoreBalance");
			// The balance callers name their nullable DateTime argument "timestamp" rather than
			// "date". The name is part of the registration.
			getStoreBalanceCaller.AddArg("timestamp", typeof(global::System.Nullable<global::System.DateTime>));
			getStoreBalanceCaller.AddArg("store", typeof(global::Brarovo.Data.V3.Store));
			getStoreProductsBalanceCaller = new RemoteMethodCaller("StoreService", "getStoreProductsBalance");
			getStoreProductsBalanceCaller.AddArg("timestamp", typeof(global::System.Nullable<global::System.DateTime>));
			getStoreProductsBalanceCaller.AddArg("store", typeof(global::Brarovo.Data.V3.Store));
			// Adds a products collection after store. GetStoreProductsBalance places it at index
			// 2.
			getStoreProductsBalanceCaller.AddArg("products", typeof(global::System.Collections.Generic.ICollection<global::Brarovo.Data.V3.Product>));
			getStoreTurnoverForProductsExceptDocumentCaller = new RemoteMethodCaller("StoreService", "getStoreTurnoverForProductsExceptDocument");
			// Named dateFrom, not date or timestamp. It is still a nullable DateTime at index 0.
			getStoreTurnoverForProductsExceptDocumentCaller.AddArg("dateFrom", typeof(global::System.Nullable<global::System.DateTime>));
			getStoreTurnoverForProductsExceptDocumentCaller.AddArg("store", typeof(global::Brarovo.Data.V3.Store));
			getStoreTurnoverForProductsExceptDocumentCaller.AddArg("products", typeof(global::System.Collections.Generic.ICollection<global::Brarovo.Data.V3.Product>));
			// excludedDocumentId is registered last, after store and products.
			getStoreTurnoverForProductsExceptDocumentCaller.AddArg("excludedDocumentId", typeof(global::System.Nullable<global::System.Guid>));
			getStoresBalanceExceptDocumentCaller = new RemoteMethodCaller("StoreService", "getStoresBalanceExceptDocument");
			getStoresBalanceExceptDocumentCaller.AddArg("timestamp", typeof(global::System.Nullable<global::System.DateTime>));
			// documentId sits second, right after timestamp, and the call registers nothing else.
			getStoresBalanceExceptDocumentCaller.AddArg("documentId", typeof(global::System.Nullable<global::System.Guid>));
			getStoresBalanceExceptDocumentForProductsCaller = new RemoteMethodCaller("StoreService", "getStoresBalanceExceptDocumentForProducts");
			getStoresBalanceExceptDocumentForProductsCaller.AddArg("timestamp", typeof(global::System.Nullable<global::System.DateTime>));
			// Here documentId is second, before stores and products. That differs from
			// getStoreTurnoverForProductsExceptDocumentCaller, where the document id comes last.
			getStoresBalanceExceptDocumentForProductsCaller.AddArg("documentId", typeof(global::System.Nullable<global::System.Guid>));
			getStoresBalanceExceptDocumentForProductsCaller.AddArg("stores", typeof(global::System.Collections.Generic.ICollection<global::Brarovo.Data.V3.Store>));
			getStoresBalanceExceptDocumentForProductsCaller.AddArg("products", typeof(global::System.Collections.Generic.ICollection<global::Brarovo.Data.V3.Product>));
			getStoresProductsBalanceCaller = new RemoteMethodCaller("StoreService", "getStoresProductsBalance");
			// Only the timestamp is registered, so the request is not narrowed by store or
			// product.
			getStoresProductsBalanceCaller.AddArg("timestamp", typeof(global::System.Nullable<global::System.DateTime>));
			getStoresProductsBalanceForStoresProductsCaller = new RemoteMethodCaller("StoreService", "getStoresProductsBalanceForStoresProducts");
			getStoresProductsBalanceForStoresProductsCaller.AddArg("timestamp", typeof(global::System.Nullable<global::System.DateTime>));
			// stores and products follow the timestamp, in that order, as ICollection types.
			getStoresProductsBalanceForStoresProductsCaller.AddArg("stores", typeof(global::System.Collections.Generic.ICollection<global::Brarovo.Data.V3.Store>));
			getStoresProductsBalanceForStoresProductsCaller.AddArg("products", typeof(global::System.Collections.Generic.ICollection<global::Brarovo.Data.V3.Product>));
			getStoresProductsBalanceReportForDateCaller = new RemoteMethodCaller("StoreService", "getStoresProductsBalanceReportForDate");
			// A DateInfo is its only argument, like getProductsBalanceForDateCaller.
			getStoresProductsBalanceReportForDateCaller.AddArg("date", typeof(global::Brarovo.Data.V3.DateInfo));
			saveOrUpdateStoreInfoCaller = new RemoteMethodCaller("StoreService", "saveOrUpdateStoreInfo");
			// The whole StoreInfo is sent as one argument.
			saveOrUpdateStoreInfoCaller.AddArg("storeInfo", typeof(global::Brarovo.Data.V3.StoreInfo));
			undeleteStoreCaller = new RemoteMethodCaller("StoreService", "undeleteStore");
			// The same single Store argument as deleteStoreCaller, registered under a different
			// remote method name.
			undeleteStoreCaller.AddArg("store", typeof(global::Brarovo.Data.V3.Store));
		}

		// Synch versions supported for backward-compatibility reasons. Synch methods are not recommended. Remove all synch methods usage, if possible.
		public IServiceMethodCall<global::System.Collections.Generic.Dictionary<global::Brarovo.Data.V3.Product, global::Brarovo.Data.V3.ProductCostAndOutput>> ComputeProductCostPricesByDepartment(global::Brarovo.Data.V3.DepartmentEntity department, bool withEstimatedPurchasePrices)
		{
			// Packs department at index 0 and the flag at index 1, matching the registration. The
			// bool is boxed, so false is sent as a boxed false, not left out.
			return computeProductCostPricesByDepartmentCaller.CreateCall<global::System.Collections.Generic.Dictionary<global::Brarovo.Data.V3.Product, global::Brarovo.Data.V3.ProductCostAndOutput>>(new object[] { department, withEstimatedPurchasePrices });
		}

		public IServiceMethodCall<global::System.Collections.Generic.Dictionary<global::Brarovo.Data.V3.Store, global::Brarovo.Data.V3.InternalTransfer>> CreateInternalTransfersForStores(global::System.Collections.Generic.List<global::Brarovo.Data.V3.GoodRecord> goodRecords, global::Brarovo.Data.V3.DepartmentEntity department, global::Brarovo.Data.V3.Store defaultStore)
		{
			// The goodRecords list is placed in the array by reference, so no copy is made here,
			// followed by department and defaultStore. The type argument matches the
			// Store-to-InternalTransfer return type, as in the other two overloads.
			return createInternalTransfersForStoresCaller.CreateCall<global::System.Collections.Generic.Dictionary<global::Brarovo.Data.V3.Store, global::Brarovo.Data.V3.InternalTransfer>>(new object[] { goodRecords, department, defaultStore });
		}

		public IServiceMethodCall<object> CreateOrUpdateCertificate(global::Brarovo.Framework.Data.ByValue<global::Brarovo.Data.V3.Certificate> certificate)
		{
			// The result type argument is object, and the callback overload takes a parameterless
			// Action, so no typed value is exposed. The ByValue wrapper is forwarded as is.
			return createOrUpdateCertificateCaller.CreateCall<object>(new object[] { certificate });
		}

		public IServiceMethodCall<object> DeleteCertificate(global::Brarovo.Data.V3.Certificate certificate, bool delete)
		{
			// certificate goes to index 0 and delete to index 1. Nothing here checks the
			// certificate for null before placing it in the array.
			return deleteCertificateCaller.CreateCall<object>(new object[] { certificate, delete });
		}

		public IServiceMethodCall<object> DeleteStore(global::Brarovo.Data.V3.Store store)
		{
			// A one-element array holding the Store. UndeleteStore builds the same shape through
			// its own caller.
			return deleteStoreCaller.CreateCall<object>(new object[] { store });
		}

		public IServiceMethodCall<object> DistributeInventoryShortage(global::System.Nullable<global::System.Guid> inventoryId, global::System.Collections.Generic.Dictionary<global::Brarovo.Data.V3.User, decimal> users, string comment)
		{
			// If inventoryId has no value, index 0 holds a null reference. The users dictionary
			// and comment follow at indices 1 and 2.
			return distributeInventoryShortageCaller.CreateCall<object>(new object[] { inventoryId, users, comment });
		}

		public IServiceMethodCall<global::System.Collections.Generic.Dictionary<global::Brarovo.Data.V3.ProductSizeStoreKey, global::Brarovo.Data.V3.EvaluableDecimalValue>> GetCostPricesByDateForPairs(global::System.Collections.Generic.HashSet<global::Brarovo.Data.V3.ProductSizeStoreKey> keys, global::System.Nullable<global::System.DateTime> date, bool withEstimatedPurchasePrices)
		{
			// The keys set leads and the date follows. For example, keys {k1, k2}, a null date and
			// true become { keys, null, true }.
			return getCostPricesByDateForPairsCaller.CreateCall<global::System.Collections.Generic.Dictionary<global::Brarovo.Data.V3.ProductSizeStoreKey, global::Brarovo.Data.V3.EvaluableDecimalValue>>(new object[] { keys, date, withEstimatedPurchasePrices });
		}

		public IServiceMethodCall<global::System.Collections.Generic.Dictionary<global::Brarovo.Data.V3.Product, global::Brarovo.Data.V3.EvaluableDecimalValue>> GetCostPricesByDateForProducts(global::System.Nullable<global::System.DateTime> date, global::Brarovo.Data.V3.Store store, global::System.Collections.Generic.ICollection<global::Brarovo.Data.V3.Product> products, bool withEstimatedPurchasePrices)
		{
			// The order is date, store, products, flag, the same four positions
			// GetIngredientWiseProductCostsForProducts uses. Each still reaches its own remote
			// method through a separate caller.
			return getCostPricesByDateForProductsCaller.CreateCall<global::System.Collections.Generic.Dictionary<global::Brarovo.Data.V3.Product, global::Brarovo.Data.V3.EvaluableDecimalValue>>(new object[] { date, store, products, withEstimatedPurchasePrices });
		}

		public IServiceMethodCall<global::System.Collections.Generic.List<global::System.Collections.Generic.Dictionary<global::Brarovo.Data.V3.Product, global::Brarovo.Data.V3.CostPriceChangeItem>>> GetCostPricesByDepartments(global::System.Nullable<global::System.DateTime> dateOne, global::System.Nullable<global::System.DateTime> dateTwo, global::System.Collections.Generic.HashSet<global::Brarovo.Data.V3.DepartmentEntity> departments, bool withEstimatedPurchasePrices)
		{
			// The two nullable dates go to indices 0 and 1. The number of dictionaries in the
			// returned list is decided entirely by the caller's result, not by anything computed
			// here.
			return getCostPricesByDepartmentsCaller.CreateCall<global::System.Collections.Generic.List<global::System.Collections.Generic.Dictionary<global::Brarovo.Data.V3.Product, global::Brarovo.Data.V3.CostPriceChangeItem>>>(new object[] { dateOne, dateTwo, departments, withEstimatedPurchasePrices });
		}

		public IServiceMethodCall<global::System.Collections.Generic.Dictionary<global::Brarovo.Data.V3.Product, global::Brarovo.Data.V3.EvaluableDecimalValue>> GetIngredientWiseProductCostsForProducts(global::System.Nullable<global::System.DateTime> date, global::Brarovo.Data.V3.Store store, global::System.Collections.Generic.ICollection<global::Brarovo.Data.V3.Product> products, bool withEstimatedPurchasePrices)
		{
			// Same argument shape as GetCostPricesByDateForProducts, sent through the
			// ingredient-wise caller. The result maps each Product to an EvaluableDecimalValue.
			return getIngredientWiseProductCostsForProductsCaller.CreateCall<global::System.Collections.Generic.Dictionary<global::Brarovo.Data.V3.Product, global::Brarovo.Data.V3.EvaluableDecimalValue>>(new object[] { date, store, products, withEstimatedPurchasePrices });
		}

		public IServiceMethodCall<global::System.Collections.Generic.List<global::Brarovo.Data.V3.PenaltyOrBonusTransaction>> GetInventoryPenalties(global::System.Nullable<global::System.Guid> inventoryId)
		{
			// Only the inventory id is sent. The result is typed as a list of
			// PenaltyOrBonusTransaction.
			return getInventoryPenaltiesCaller.CreateCall<global::System.Collections.Generic.List<global::Brarovo.Data.V3.PenaltyOrBonusTransaction>>(new object[] { inventoryId });
		}

		public IServiceMethodCall<global::System.Collections.Generic.Dictionary<global::Brarovo.Data.V3.Store, global::System.Collections.Generic.Dictionary<global::Brarovo.Data.V3.Product, global::Brarovo.Data.V3.EvaluableDecimalValue>>> GetLastProductCostsByStores(global::System.Nullable<global::System.DateTime> date, global::System.Collections.Generic.ICollection<global::Brarovo.Data.V3.Store> stores)
		{
			// The result type is nested: the outer dictionary is keyed by Store, and each value is
			// a Product-to-EvaluableDecimalValue dictionary.
			return getLastProductCostsByStoresCaller.CreateCall<global::System.Collections.Generic.Dictionary<global::Brarovo.Data.V3.Store, global::System.Collections.Generic.Dictionary<global::Brarovo.Data.V3.Product, global::Brarovo.Data.V3.EvaluableDecimalValue>>>(new object[] { date, stores });
		}

		public IServiceMethodCall<global::System.Collections.Generic.Dictionary<global::Brarovo.Data.V3.DepartmentEntity, global::System.Collections.Generic.Dictionary<global::Brarovo.Data.V3.Product, global::Brarovo.Data.V3.EvaluableDecimalValue>>> GetNonEstimatedProductsCost(global::System.Nullable<global::System.DateTime> date)
		{
			// Sends just the date. The result is keyed by DepartmentEntity, and each value holds
			// product costs.
			return getNonEstimatedProductsCostCaller.CreateCall<global::System.Collections.Generic.Dictionary<global::Brarovo.Data.V3.DepartmentEntity, global::System.Collections.Generic.Dictionary<global::Brarovo.Data.V3.Product, global::Brarovo.Data.V3.EvaluableDecimalValue>>>(new object[] { date });
		}

		public IServiceMethodCall<global::System.Collections.Generic.Dictionary<global::Brarovo.Data.V3.Product, decimal>> GetNonEstimatedSlidingProductCosts(global::System.Nullable<global::System.DateTime> date, global::System.Collections.Generic.ICollection<global::Brarovo.Data.V3.Store> stores)
		{
			// Values are typed as plain decimal, not EvaluableDecimalValue, and no
			// estimated-prices flag is sent.
			return getNonEstimatedSlidingProductCostsCaller.CreateCall<global::System.Collections.Generic.Dictionary<global::Brarovo.Data.V3.Product, decimal>>(new object[] { date, stores });
		}

		public IServiceMethodCall<global::System.Collections.Generic.Dictionary<global::Brarovo.Data.V3.Product, decimal>> GetNonEstimatedSlidingProductCostsForProducts(global::System.Nullable<global::System.DateTime> date, global::System.Collections.Generic.ICollection<global::Brarovo.Data.V3.Store> stores, global::System.Collections.Generic.ICollection<global::Brarovo.Data.V3.Product> products)
		{
			// Adds products at index 2 to the two arguments of GetNonEstimatedSlidingProductCosts.
			// The result type stays Product to decimal.
			return getNonEstimatedSlidingProductCostsForProductsCaller.CreateCall<global::System.Collections.Generic.Dictionary<global::Brarovo.Data.V3.Product, decimal>>(new object[] { date, stores, products });
		}

		public IServiceMethodCall<global::System.Collections.Generic.Dictionary<global::Brarovo.Data.V3.DepartmentEntity, global::System.Collections.Generic.Dictionary<global::Brarovo.Data.V3.Product, global::Brarovo.Data.V3.EvaluableDecimalValue>>> GetOperatingCostsForDateAndDepartments(global::System.Nullable<global::System.DateTime> date, global::System.Collections.Generic.ICollection<global::Brarovo.Data.V3.DepartmentEntity> departments)
		{
			// Departments are passed here as an ICollection. GetProductUsages and
			// GetCostPricesByDepartments require a HashSet, following their registrations.
			return getOperatingCostsForDateAndDepartmentsCaller.CreateCall<global::System.Collections.Generic.Dictionary<global::Brarovo.Data.V3.DepartmentEntity, global::System.Collections.Generic.Dictionary<global::Brarovo.Data.V3.Product, global::Brarovo.Data.V3.EvaluableDecimalValue>>>(new object[] { date, departments });
		}

		public IServiceMethodCall<global::System.Collections.Generic.HashSet<global::Brarovo.Data.V3.Product>> GetPreparedProductsOnStore(global::System.Nullable<global::System.DateTime> date, global::Brarovo.Data.V3.Store store)
		{
			// Sends date then store. The result is typed as a HashSet of Product, the same type
			// GetProductsOnStore returns.
			return getPreparedProductsOnStoreCaller.CreateCall<global::System.Collections.Generic.HashSet<global::Brarovo.Data.V3.Product>>(new object[] { date, store });
		}

		public IServiceMethodCall<global::System.Collections.Generic.Dictionary<global::Brarovo.Data.V3.Product, global::Brarovo.Data.V3.ProductCostAndOutput>> GetProductCostPricesByAssemblyChartsAndDate(global::Brarovo.Data.V3.DepartmentEntity department, global::Brarovo.Data.V3.AssemblyChart assemblyChart, global::System.Nullable<global::System.DateTime> date, bool withEstimatedPurchasePrices)
		{
			// Four positions: department, assemblyChart, date, flag. Keep the date third, because
			// that is where the constructor registered it.
			return getProductCostPricesByAssemblyChartsAndDateCaller.CreateCall<global::System.Collections.Generic.Dictionary<global::Brarovo.Data.V3.Product, global::Brarovo.Data.V3.ProductCostAndOutput>>(new object[] { department, assemblyChart, date, withEstimatedPurchasePrices });
		}

		public IServiceMethodCall<global::System.Collections.Generic.Dictionary<global::Brarovo.Data.V3.Product, global::Brarovo.Data.V3.ProductCostAndOutput>> GetProductCostPricesByDepartment(global::Brarovo.Data.V3.DepartmentEntity department, bool withEstimatedPurchasePrices)
		{
			// Same arguments and result type as ComputeProductCostPricesByDepartment, but routed
			// to the getProductCostPricesByDepartment remote method through a separate caller.
			return getProductCostPricesByDepartmentCaller.CreateCall<global::System.Collections.Generic.Dictionary<global::Brarovo.Data.V3.Product, global::Brarovo.Data.V3.ProductCostAndOutput>>(new object[] { department, withEstimatedPurchasePrices });
		}

		public IServiceMethodCall<global::System.Collections.Generic.ICollection<global::Brarovo.Data.V3.Product>> GetProductUsages(global::System.Nullable<global::System.DateTime> date, global::System.Collections.Generic.ICollection<global::Brarovo.Data.V3.Product> products, global::System.Collections.Generic.HashSet<global::Brarovo.Data.V3.DepartmentEntity> departments)
		{
			// The result is declared as an ICollection of Product, not a HashSet, so the declared
			// type promises no set semantics.
			return getProductUsagesCaller.CreateCall<global::System.Collections.Generic.ICollection<global::Brarovo.Data.V3.Product>>(new object[] { date, products, departments });
		}

		public IServiceMethodCall<global::Brarovo.Data.V3.ProductEntryReport> GetProductUsagesByProduct(global::Brarovo.Data.V3.DateInfo date, global::Brarovo.Data.V3.Product product, global::System.Collections.Generic.HashSet<global::Brarovo.Data.V3.DepartmentEntity> departments)
		{
			// Sends a DateInfo, a single Product and a HashSet of departments. The typed result is
			// one ProductEntryReport, not a collection.
			return getProductUsagesByProductCaller.CreateCall<global::Brarovo.Data.V3.ProductEntryReport>(new object[] { date, product, departments });
		}

		public IServiceMethodCall<global::System.Collections.Generic.Dictionary<global::Brarovo.Data.V3.Product, decimal>> GetProductsBalanceForDate(global::Brarovo.Data.V3.DateInfo date)
		{
			// A single DateInfo goes out, and a Product-to-decimal map is the typed result.
			return getProductsBalanceForDateCaller.CreateCall<global::System.Collections.Generic.Dictionary<global::Brarovo.Data.V3.Product, decimal>>(new object[] { date });
		}

		public IServiceMethodCall<global::System.Collections.Generic.HashSet<global::Brarovo.Data.V3.Product>> GetProductsOnStore(global::System.Nullable<global::System.DateTime> date, global::Brarovo.Data.V3.Store store)
		{
			// Date at index 0 and store at index 1, the same array shape as
			// GetPreparedProductsOnStore.
			return getProductsOnStoreCaller.CreateCall<global::System.Collections.Generic.HashSet<global::Brarovo.Data.V3.Product>>(new object[] { date, store });
		}

		public IServiceMethodCall<global::System.Collections.Generic.Dictionary<global::Brarovo.Data.V3.Product, global::Brarovo.Data.V3.EvaluableDecimalValue>> GetSlidingAvgProductCosts(global::System.Nullable<global::System.DateTime> date, global::System.Collections.Generic.ICollection<global::Brarovo.Data.V3.Store> stores, bool withEstimatedPurchasePrices)
		{
			// Sends date, stores, flag. Whatever ICollection implementation the caller passes for
			// stores is placed in the array unchanged.
			return getSlidingAvgProductCostsCaller.CreateCall<global::System.Collections.Generic.Dictionary<global::Brarovo.Data.V3.Product, global::Brarovo.Data.V3.EvaluableDecimalValue>>(new object[] { date, stores, withEstimatedPurchasePrices });
		}

		public IServiceMethodCall<global::System.Collections.Generic.Dictionary<global::Brarovo.Data.V3.Product, global::Brarovo.Data.V3.EvaluableDecimalValue>> GetSlidingAvgProductCostsForProducts(global::System.Nullable<global::System.DateTime> date, global::System.Collections.Generic.ICollection<global::Brarovo.Data.V3.Store> stores, global::System.Collections.Generic.ICollection<global::Brarovo.Data.V3.Product> products, bool withEstimatedPurchasePrices)
		{
			// products goes at index 2, ahead of the flag, matching the constructor's order for
			// this caller.
			return getSlidingAvgProductCostsForProductsCaller.CreateCall<global::System.Collections.Generic.Dictionary<global::Brarovo.Data.V3.Product, global::Brarovo.Data.V3.EvaluableDecimalValue>>(new object[] { date, stores, products, withEstimatedPurchasePrices });
		}

		public IServiceMethodCall<global::Brarovo.Data.V3.StoreBalance> GetStoreBalance(global::System.Nullable<global::System.DateTime> timestamp, global::Brarovo.Data.V3.Store store)
		{
			// The nullable timestamp is first and the Store second. The result is a single
			// StoreBalance.
			return getStoreBalanceCaller.CreateCall<global::Brarovo.Data.V3.StoreBalance>(new object[] { timestamp, store });
		}

		public IServiceMethodCall<global::Brarovo.Data.V3.StoreBalance> GetStoreProductsBalance(global::System.Nullable<global::System.DateTime> timestamp, global::Brarovo.Data.V3.Store store, global::System.Collections.Generic.ICollection<global::Brarovo.Data.V3.Product> products)
		{
			// Extends GetStoreBalance with products at index 2 and keeps the StoreBalance result
			// type.
			return getStoreProductsBalanceCaller.CreateCall<global::Brarovo.Data.V3.StoreBalance>(new object[] { timestamp, store, products });
		}

		public IServiceMethodCall<global::System.Collections.Generic.Dictionary<global::Brarovo.Data.V3.Product, decimal>> GetStoreTurnoverForProductsExceptDocument(global::System.Nullable<global::System.DateTime> dateFrom, global::Brarovo.Data.V3.Store store, global::System.Collections.Generic.ICollection<global::Brarovo.Data.V3.Product> products, global::System.Nullable<global::System.Guid> excludedDocumentId)
		{
			// excludedDocumentId is the last element. An empty Guid? becomes a null reference
			// there.
			return getStoreTurnoverForProductsExceptDocumentCaller.CreateCall<global::System.Collections.Generic.Dictionary<global::Brarovo.Data.V3.Product, decimal>>(new object[] { dateFrom, store, products, excludedDocumentId });
		}

		public IServiceMethodCall<global::Brarovo.Data.V3.StoresProductsBalance> GetStoresBalanceExceptDocument(global::System.Nullable<global::System.DateTime> timestamp, global::System.Nullable<global::System.Guid> documentId)
		{
			// Two nullable values, timestamp and documentId, with a StoresProductsBalance result.
			return getStoresBalanceExceptDocumentCaller.CreateCall<global::Brarovo.Data.V3.StoresProductsBalance>(new object[] { timestamp, documentId });
		}

		public IServiceMethodCall<global::Brarovo.Data.V3.StoresProductsBalance> GetStoresBalanceExceptDocumentForProducts(global::System.Nullable<global::System.DateTime> timestamp, global::System.Nullable<global::System.Guid> documentId, global::System.Collections.Generic.ICollection<global::Brarovo.Data.V3.Store> stores, global::System.Collections.Generic.ICollection<global::Brarovo.Data.V3.Product> products)
		{
			// documentId is at index 1, before stores and products. Each ExceptDocument method
			// keeps its own order.
			return getStoresBalanceExceptDocumentForProductsCaller.CreateCall<global::Brarovo.Data.V3.StoresProductsBalance>(new object[] { timestamp, documentId, stores, products });
		}

		public IServiceMethodCall<global::Brarovo.Data.V3.StoresProductsBalance> GetStoresProductsBalance(global::System.Nullable<global::System.DateTime> timestamp)
		{
			// A one-element array holding only the timestamp.
			return getStoresProductsBalanceCaller.CreateCall<global::Brarovo.Data.V3.StoresProductsBalance>(new object[] { timestamp });
		}

		public IServiceMethodCall<global::Brarovo.Data.V3.StoresProductsBalance> GetStoresProductsBalanceForStoresProducts(global::System.Nullable<global::System.DateTime> timestamp, global::System.Collections.Generic.ICollection<global::Brarovo.Data.V3.Store> stores, global::System.Collections.Generic.ICollection<global::Brarovo.Data.V3.Product> products)
		{
			// Sends timestamp, stores, products, in that order, with the same
			// StoresProductsBalance result type as the other multi-store balance calls.
			return getStoresProductsBalanceForStoresProductsCaller.CreateCall<global::Brarovo.Data.V3.StoresProductsBalance>(new object[] { timestamp, stores, products });
		}

		public IServiceMethodCall<global::Brarovo.Data.V3.StoresProductsBalance> GetStoresProductsBalanceReportForDate(global::Brarovo.Data.V3.DateInfo date)
		{
			// The DateInfo is the only element, and the result is a StoresProductsBalance.
			return getStoresProductsBalanceReportForDateCaller.CreateCall<global::Brarovo.Data.V3.StoresProductsBalance>(new object[] { date });
		}

		public IServiceMethodCall<global::Brarovo.Data.V3.StoreInfo> SaveOrUpdateStoreInfo(global::Brarovo.Data.V3.StoreInfo storeInfo)
		{
			// Sends one StoreInfo and is typed to receive a StoreInfo. Nothing here copies
			// returned values into the argument object.
			return saveOrUpdateStoreInfoCaller.CreateCall<global::Brarovo.Data.V3.StoreInfo>(new object[] { storeInfo });
		}

		public IServiceMethodCall<object> UndeleteStore(global::Brarovo.Data.V3.Store store)
		{
			// Mirror of DeleteStore: one Store and an object result.
			return undeleteStoreCaller.CreateCall<object>(new object[] { store });
		}

		// Async versions returns task. It is a new way to interact with service, use it preferentially over others.
		public System.Threading.Tasks.Task<global::System.Collections.Generic.Dictionary<global::Brarovo.Data.V3.Product, global::Brarovo.Data.V3.ProductCostAndOutput>> ComputeProductCostPricesByDepartment(global::Brarovo.Data.V3.DepartmentEntity department, bool withEstimatedPurchasePrices, object asyncState, System.TimeSpan? requestTimeout = null)
		{
			// Same array as the IServiceMethodCall overload. asyncState and requestTimeout follow
			// unchanged, and requestTimeout is null when omitted because that is its default
			// value.
			return computeProductCostPricesByDepartmentCaller.Call<global::System.Collections.Generic.Dictionary<global::Brarovo.Data.V3.Product, global::Brarovo.Data.V3.ProductCostAndOutput>>(new object[] { department, withEstimatedPurchasePrices }, asyncState, requestTimeout);
		}

		public System.Threading.Tasks.Task<global::System.Collections.Generic.Dictionary<global::Brarovo.Data.V3.Store, global::Brarovo.Data.V3.InternalTransfer>> CreateInternalTransfersForStores(global::System.Collections.Generic.List<global::Brarovo.Data.V3.GoodRecord> goodRecords, global::Brarovo.Data.V3.DepartmentEntity department, global::Brarovo.Data.V3.Store defaultStore, object asyncState, System.TimeSpan? requestTimeout = null)
		{
			// A new array is built on every call, so concurrent Task calls on the same instance
			// never share an argument array, even though they share the caller.
			return createInternalTransfersForStoresCaller.Call<global::System.Collections.Generic.Dictionary<global::Brarovo.Data.V3.Store, global::Brarovo.Data.V3.InternalTransfer>>(new object[] { goodRecords, department, defaultStore }, asyncState, requestTimeout);
		}

		public System.Threading.Tasks.Task<object> CreateOrUpdateCertificate(global::Brarovo.Framework.Data.ByValue<global::Brarovo.Data.V3.Certificate> certificate, object asyncState, System.TimeSpan? requestTimeout = null)
		{
			// Returns Task<object>, mirroring the object result of the first overload. The ByValue
			// wrapper is forwarded without unwrapping.
			return createOrUpdateCertificateCaller.Call<object>(new object[] { certificate }, asyncState, requestTimeout);
		}

		public System.Threading.Tasks.Task<object> DeleteCertificate(global::Brarovo.Data.V3.Certificate certificate, bool delete, object asyncState, System.TimeSpan? requestTimeout = null)
		{
			// certificate and delete take indices 0 and 1, as in the constructor. asyncState is
			// forwarded even when it is null.
			return deleteCertificateCaller.Call<object>(new object[] { certificate, delete }, asyncState, requestTimeout);
		}

		public System.Threading.Tasks.Task<object> DeleteStore(global::Brarovo.Data.V3.Store store, object asyncState, System.TimeSpan? requestTimeout = null)
		{
			// A single Store element. Only asyncState and requestTimeout differ from the
			// IServiceMethodCall overload.
			return deleteStoreCaller.Call<object>(new object[] { store }, asyncState, requestTimeout);
		}

		public System.Threading.Tasks.Task<object> DistributeInventoryShortage(global::System.Nullable<global::System.Guid> inventoryId, global::System.Collections.Generic.Dictionary<global::Brarovo.Data.V3.User, decimal> users, string comment, object asyncState, System.TimeSpan? requestTimeout = null)
		{
			// inventoryId, users and comment stay in registration order. A null comment string is
			// placed in the array as null.
			return distributeInventoryShortageCaller.Call<object>(new object[] { inventoryId, users, comment }, asyncState, requestTimeout);
		}

		public System.Threading.Tasks.Task<global::System.Collections.Generic.Dictionary<global::Brarovo.Data.V3.ProductSizeStoreKey, global::Brarovo.Data.V3.EvaluableDecimalValue>> GetCostPricesByDateForPairs(global::System.Collections.Generic.HashSet<global::Brarovo.Data.V3.ProductSizeStoreKey> keys, global::System.Nullable<global::System.DateTime> date, bool withEstimatedPurchasePrices, object asyncState, System.TimeSpan? requestTimeout = null)
		{
			// Keeps the keys-first order. For example, keys, date 1 Jan and true with a
			// five-second timeout send { keys, date, true }, then the state and
			// TimeSpan.FromSeconds(5).
			return getCostPricesByDateForPairsCaller.Call<global::System.Collections.Generic.Dictionary<global::Brarovo.Data.V3.ProductSizeStoreKey, global::Brarovo.Data.V3.EvaluableDecimalValue>>(new object[] { keys, date, withEstimatedPurchasePrices }, asyncState, requestTimeout);
		}

		public System.Threading.Tasks.Task<global::System.Collections.Generic.Dictionary<global::Brarovo.Data.V3.Product, global::Brarovo.Data.V3.EvaluableDecimalValue>> GetCostPricesByDateForProducts(global::System.Nullable<global::System.DateTime> date, global::Brarovo.Data.V3.Store store, global::System.Collections.Generic.ICollection<global::Brarovo.Data.V3.Product> products, bool withEstimatedPurchasePrices, object asyncState, System.TimeSpan? requestTimeout = null)
		{
			// Four arguments in registration order, then asyncState and the optional timeout,
			// which are not part of the argument array.
			return getCostPricesByDateForProductsCaller.Call<global::System.Collections.Generic.Dictionary<global::Brarovo.Data.V3.Product, global::Brarovo.Data.V3.EvaluableDecimalValue>>(new object[] { date, store, products, withEstimatedPurchasePrices }, asyncState, requestTimeout);
		}

		public System.Threading.Tasks.Task<global::System.Collections.Generic.List<global::System.Collections.Generic.Dictionary<global::Brarovo.Data.V3.Product, global::Brarovo.Data.V3.CostPriceChangeItem>>> GetCostPricesByDepartments(global::System.Nullable<global::System.DateTime> dateOne, global::System.Nullable<global::System.DateTime> dateTwo, global::System.Collections.Generic.HashSet<global::Brarovo.Data.V3.DepartmentEntity> departments, bool withEstimatedPurchasePrices, object asyncState, System.TimeSpan? requestTimeout = null)
		{
			// Both dates and the departments set are packed before the flag, and the Task carries
			// the list-of-dictionaries result.
			return getCostPricesByDepartmentsCaller.Call<global::System.Collections.Generic.List<global::System.Collections.Generic.Dictionary<global::Brarovo.Data.V3.Product, global::Brarovo.Data.V3.CostPriceChangeItem>>>(new object[] { dateOne, dateTwo, departments, withEstimatedPurchasePrices }, asyncState, requestTimeout);
		}

		public System.Threading.Tasks.Task<global::System.Collections.Generic.Dictionary<global::Brarovo.Data.V3.Product, global::Brarovo.Data.V3.EvaluableDecimalValue>> GetIngredientWiseProductCostsForProducts(global::System.Nullable<global::System.DateTime> date, global::Brarovo.Data.V3.Store store, global::System.Collections.Generic.ICollection<global::Brarovo.Data.V3.Product> products, bool withEstimatedPurchasePrices, object asyncState, System.TimeSpan? requestTimeout = null)
		{
			// Same array as its IServiceMethodCall twin; the Task's result type is the
			// Product-to-EvaluableDecimalValue dictionary.
			return getIngredientWiseProductCostsForProductsCaller.Call<global::System.Collections.Generic.Dictionary<global::Brarovo.Data.V3.Product, global::Brarovo.Data.V3.EvaluableDecimalValue>>(new object[] { date, store, products, withEstimatedPurchasePrices }, asyncState, requestTimeout);
		}

		public System.Threading.Tasks.Task<global::System.Collections.Generic.List<global::Brarovo.Data.V3.PenaltyOrBonusTransaction>> GetInventoryPenalties(global::System.Nullable<global::System.Guid> inventoryId, object asyncState, System.TimeSpan? requestTimeout = null)
		{
			// Only the inventory id goes into the array. asyncState and requestTimeout are
			// separate trailing arguments to Call.
			return getInventoryPenaltiesCaller.Call<global::System.Collections.Generic.List<global::Brarovo.Data.V3.PenaltyOrBonusTransaction>>(new object[] { inventoryId }, asyncState, requestTimeout);
		}

		public System.Threading.Tasks.Task<global::System.Collections.Generic.Dictionary<global::Brarovo.Data.V3.Store, global::System.Collections.Generic.Dictionary<global::Brarovo.Data.V3.Product, global::Brarovo.Data.V3.EvaluableDecimalValue>>> GetLastProductCostsByStores(global::System.Nullable<global::System.DateTime> date, global::System.Collections.Generic.ICollection<global::Brarovo.Data.V3.Store> stores, object asyncState, System.TimeSpan? requestTimeout = null)
		{
			// The nested Store-keyed dictionary is the Task's type argument and must match the
			// other two overloads.
			return getLastProductCostsByStoresCaller.Call<global::System.Collections.Generic.Dictionary<global::Brarovo.Data.V3.Store, global::System.Collections.Generic.Dictionary<global::Brarovo.Data.V3.Product, global::Brarovo.Data.V3.EvaluableDecimalValue>>>(new object[] { date, stores }, asyncState, requestTimeout);
		}

		public System.Threading.Tasks.Task<global::System.Collections.Generic.Dictionary<global::Brarovo.Data.V3.DepartmentEntity, global::System.Collections.Generic.Dictionary<global::Brarovo.Data.V3.Product, global::Brarovo.Data.V3.EvaluableDecimalValue>>> GetNonEstimatedProductsCost(global::System.Nullable<global::System.DateTime> date, object asyncState, System.TimeSpan? requestTimeout = null)
		{
			// A one-element array holding the date, then the async state and optional timeout.
			return getNonEstimatedProductsCostCaller.Call<global::System.Collections.Generic.Dictionary<global::Brarovo.Data.V3.DepartmentEntity, global::System.Collections.Generic.Dictionary<global::Brarovo.Data.V3.Product, global::Brarovo.Data.V3.EvaluableDecimalValue>>>(new object[] { date }, asyncState, requestTimeout);
		}

		public System.Threading.Tasks.Task<global::System.Collections.Generic.Dictionary<global::Brarovo.Data.V3.Product, decimal>> GetNonEstimatedSlidingProductCosts(global::System.Nullable<global::System.DateTime> date, global::System.Collections.Generic.ICollection<global::Brarovo.Data.V3.Store> stores, object asyncState, System.TimeSpan? requestTimeout = null)
		{
			// date and stores; the Task yields Product-to-decimal values, not
			// EvaluableDecimalValue.
			return getNonEstimatedSlidingProductCostsCaller.Call<global::System.Collections.Generic.Dictionary<global::Brarovo.Data.V3.Product, decimal>>(new object[] { date, stores }, asyncState, requestTimeout);
		}

		public System.Threading.Tasks.Task<global::System.Collections.Generic.Dictionary<global::Brarovo.Data.V3.Product, decimal>> GetNonEstimatedSlidingProductCostsForProducts(global::System.Nullable<global::System.DateTime> date, global::System.Collections.Generic.ICollection<global::Brarovo.Data.V3.Store> stores, global::System.Collections.Generic.ICollection<global::Brarovo.Data.V3.Product> products, object asyncState, System.TimeSpan? requestTimeout = null)
		{
			// Three arguments with products last, then asyncState and requestTimeout.
			return getNonEstimatedSlidingProductCostsForProductsCaller.Call<global::System.Collections.Generic.Dictionary<global::Brarovo.Data.V3.Product, decimal>>(new object[] { date, stores, products }, asyncState, requestTimeout);
		}

		public System.Threading.Tasks.Task<global::System.Collections.Generic.Dictionary<global::Brarovo.Data.V3.DepartmentEntity, global::System.Collections.Generic.Dictionary<global::Brarovo.Data.V3.Product, global::Brarovo.Data.V3.EvaluableDecimalValue>>> GetOperatingCostsForDateAndDepartments(global::System.Nullable<global::System.DateTime> date, global::System.Collections.Generic.ICollection<global::Brarovo.Data.V3.DepartmentEntity> departments, object asyncState, System.TimeSpan? requestTimeout = null)
		{
			// date and the ICollection of departments, then the async state and timeout.
			return getOperatingCostsForDateAndDepartmentsCaller.Call<global::System.Collections.Generic.Dictionary<global::Brarovo.Data.V3.DepartmentEntity, global::System.Collections.Generic.Dictionary<global::Brarovo.Data.V3.Product, global::Brarovo.Data.V3.EvaluableDecimalValue>>>(new object[] { date, departments }, asyncState, requestTimeout);
		}

		public System.Threading.Tasks.Task<global::System.Collections.Generic.HashSet<global::Brarovo.Data.V3.Product>> GetPreparedProductsOnStore(global::System.Nullable<global::System.DateTime> date, global::Brarovo.Data.V3.Store store, object asyncState, System.TimeSpan? requestTimeout = null)
		{
			// Same array shape as GetProductsOnStore. The Task's type argument is the HashSet of
			// Product.
			return getPreparedProductsOnStoreCaller.Call<global::System.Collections.Generic.HashSet<global::Brarovo.Data.V3.Product>>(new object[] { date, store }, asyncState, requestTimeout);
		}

		public System.Threading.Tasks.Task<global::System.Collections.Generic.Dictionary<global::Brarovo.Data.V3.Product, global::Brarovo.Data.V3.ProductCostAndOutput>> GetProductCostPricesByAssemblyChartsAndDate(global::Brarovo.Data.V3.DepartmentEntity department, global::Brarovo.Data.V3.AssemblyChart assemblyChart, global::System.Nullable<global::System.DateTime> date, bool withEstimatedPurchasePrices, object asyncState, System.TimeSpan? requestTimeout = null)
		{
			// department, assemblyChart, date and flag, in the constructor's order, then
			// asyncState and requestTimeout.
			return getProductCostPricesByAssemblyChartsAndDateCaller.Call<global::System.Collections.Generic.Dictionary<global::Brarovo.Data.V3.Product, global::Brarovo.Data.V3.ProductCostAndOutput>>(new object[] { department, assemblyChart, date, withEstimatedPurchasePrices }, asyncState, requestTimeout);
		}

		public System.Threading.Tasks.Task<global::System.Collections.Generic.Dictionary<global::Brarovo.Data.V3.Product, global::Brarovo.Data.V3.ProductCostAndOutput>> GetProductCostPricesByDepartment(global::Brarovo.Data.V3.DepartmentEntity department, bool withEstimatedPurchasePrices, object asyncState, System.TimeSpan? requestTimeout = null)
		{
			// Two arguments, department and flag. Apart from its caller it is identical to the
			// ComputeProductCostPricesByDepartment Task overload.
			return getProductCostPricesByDepartmentCaller.Call<global::System.Collections.Generic.Dictionary<global::Brarovo.Data.V3.Product, global::Brarovo.Data.V3.ProductCostAndOutput>>(new object[] { department, withEstimatedPurchasePrices }, asyncState, requestTimeout);
		}

		public System.Threading.Tasks.Task<global::System.Collections.Generic.ICollection<global::Brarovo.Data.V3.Product>> GetProductUsages(global::System.Nullable<global::System.DateTime> date, global::System.Collections.Generic.ICollection<global::Brarovo.Data.V3.Product> products, global::System.Collections.Generic.HashSet<global::Brarovo.Data.V3.DepartmentEntity> departments, object asyncState, System.TimeSpan? requestTimeout = null)
		{
			// The Task is typed as an ICollection of Product, the same declared type as the
			// IServiceMethodCall overload.
			return getProductUsagesCaller.Call<global::System.Collections.Generic.ICollection<global::Brarovo.Data.V3.Product>>(new object[] { date, products, departments }, asyncState, requestTimeout);
		}

		public System.Threading.Tasks.Task<global::Brarovo.Data.V3.ProductEntryReport> GetProductUsagesByProduct(global::Brarovo.Data.V3.DateInfo date, global::Brarovo.Data.V3.Product product, global::System.Collections.Generic.HashSet<global::Brarovo.Data.V3.DepartmentEntity> departments, object asyncState, System.TimeSpan? requestTimeout = null)
		{
			// DateInfo, Product and departments set, then the state and timeout. The result is one
			// ProductEntryReport.
			return getProductUsagesByProductCaller.Call<global::Brarovo.Data.V3.ProductEntryReport>(new object[] { date, product, departments }, asyncState, requestTimeout);
		}

		public System.Threading.Tasks.Task<global::System.Collections.Generic.Dictionary<global::Brarovo.Data.V3.Product, decimal>> GetProductsBalanceForDate(global::Brarovo.Data.V3.DateInfo date, object asyncState, System.TimeSpan? requestTimeout = null)
		{
			// Only the DateInfo goes into the array. asyncState and the timeout follow outside it.
			return getProductsBalanceForDateCaller.Call<global::System.Collections.Generic.Dictionary<global::Brarovo.Data.V3.Product, decimal>>(new object[] { date }, asyncState, requestTimeout);
		}

		public System.Threading.Tasks.Task<global::System.Collections.Generic.HashSet<global::Brarovo.Data.V3.Product>> GetProductsOnStore(global::System.Nullable<global::System.DateTime> date, global::Brarovo.Data.V3.Store store, object asyncState, System.TimeSpan? requestTimeout = null)
		{
			// date and store, then asyncState and requestTimeout.
			return getProductsOnStoreCaller.Call<global::System.Collections.Generic.HashSet<global::Brarovo.Data.V3.Product>>(new object[] { date, store }, asyncState, requestTimeout);
		}

		public System.Threading.Tasks.Task<global::System.Collections.Generic.Dictionary<global::Brarovo.Data.V3.Product, global::Brarovo.Data.V3.EvaluableDecimalValue>> GetSlidingAvgProductCosts(global::System.Nullable<global::System.DateTime> date, global::System.Collections.Generic.ICollection<global::Brarovo.Data.V3.Store> stores, bool withEstimatedPurchasePrices, object asyncState, System.TimeSpan? requestTimeout = null)
		{
			// date, stores and flag, with the timeout left null unless the caller supplies one.
			return getSlidingAvgProductCostsCaller.Call<global::System.Collections.Generic.Dictionary<global::Brarovo.Data.V3.Product, global::Brarovo.Data.V3.EvaluableDecimalValue>>(new object[] { date, stores, withEstimatedPurchasePrices }, asyncState, requestTimeout);
		}

		public System.Threading.Tasks.Task<global::System.Collections.Generic.Dictionary<global::Brarovo.Data.V3.Product, global::Brarovo.Data.V3.EvaluableDecimalValue>> GetSlidingAvgProductCostsForProducts(global::System.Nullable<global::System.DateTime> date, global::System.Collections.Generic.ICollection<global::Brarovo.Data.V3.Store> stores, global::System.Collections.Generic.ICollection<global::Brarovo.Data.V3.Product> products, bool withEstimatedPurchasePrices, object asyncState, System.TimeSpan? requestTimeout = null)
		{
			// products sits at index 2 and the flag at index 3, in line with the registration
			// order.
			return getSlidingAvgProductCostsForProductsCaller.Call<global::System.Collections.Generic.Dictionary<global::Brarovo.Data.V3.Product, global::Brarovo.Data.V3.EvaluableDecimalValue>>(new object[] { date, stores, products, withEstimatedPurchasePrices }, asyncState, requestTimeout);
		}

		public System.Threading.Tasks.Task<global::Brarovo.Data.V3.StoreBalance> GetStoreBalance(global::System.Nullable<global::System.DateTime> timestamp, global::Brarovo.Data.V3.Store store, object asyncState, System.TimeSpan? requestTimeout = null)
		{
			// timestamp and store. The Task is typed as a single StoreBalance.
			return getStoreBalanceCaller.Call<global::Brarovo.Data.V3.StoreBalance>(new object[] { timestamp, store }, asyncState, requestTimeout);
		}

		public System.Threading.Tasks.Task<global::Brarovo.Data.V3.StoreBalance> GetStoreProductsBalance(global::System.Nullable<global::System.DateTime> timestamp, global::Brarovo.Data.V3.Store store, global::System.Collections.Generic.ICollection<global::Brarovo.Data.V3.Product> products, object asyncState, System.TimeSpan? requestTimeout = null)
		{
			// timestamp, store and products, then the state and optional timeout.
			return getStoreProductsBalanceCaller.Call<global::Brarovo.Data.V3.StoreBalance>(new object[] { timestamp, store, products }, asyncState, requestTimeout);
		}

		public System.Threading.Tasks.Task<global::System.Collections.Generic.Dictionary<global::Brarovo.Data.V3.Product, decimal>> GetStoreTurnoverForProductsExceptDocument(global::System.Nullable<global::System.DateTime> dateFrom, global::Brarovo.Data.V3.Store store, global::System.Collections.Generic.ICollection<global::Brarovo.Data.V3.Product> products, global::System.Nullable<global::System.Guid> excludedDocumentId, object asyncState, System.TimeSpan? requestTimeout = null)
		{
			// excludedDocumentId is the last of four array elements. The async state and timeout
			// are not in the array.
			return getStoreTurnoverForProductsExceptDocumentCaller.Call<global::System.Collections.Generic.Dictionary<global::Brarovo.Data.V3.Product, decimal>>(new object[] { dateFrom, store, products, excludedDocumentId }, asyncState, requestTimeout);
		}

		public System.Threading.Tasks.Task<global::Brarovo.Data.V3.StoresProductsBalance> GetStoresBalanceExceptDocument(global::System.Nullable<global::System.DateTime> timestamp, global::System.Nullable<global::System.Guid> documentId, object asyncState, System.TimeSpan? requestTimeout = null)
		{
			// timestamp and documentId only, then asyncState and requestTimeout.
			return getStoresBalanceExceptDocumentCaller.Call<global::Brarovo.Data.V3.StoresProductsBalance>(new object[] { timestamp, documentId }, asyncState, requestTimeout);
		}

		public System.Threading.Tasks.Task<global::Brarovo.Data.V3.StoresProductsBalance> GetStoresBalanceExceptDocumentForProducts(global::System.Nullable<global::System.DateTime> timestamp, global::System.Nullable<global::System.Guid> documentId, global::System.Collections.Generic.ICollection<global::Brarovo.Data.V3.Store> stores, global::System.Collections.Generic.ICollection<global::Brarovo.Data.V3.Product> products, object asyncState, System.TimeSpan? requestTimeout = null)
		{
			// documentId sits second, before stores and products, as registered for this caller.
			return getStoresBalanceExceptDocumentForProductsCaller.Call<global::Brarovo.Data.V3.StoresProductsBalance>(new object[] { timestamp, documentId, stores, products }, asyncState, requestTimeout);
		}

		public System.Threading.Tasks.Task<global::Brarovo.Data.V3.StoresProductsBalance> GetStoresProductsBalance(global::System.Nullable<global::System.DateTime> timestamp, object asyncState, System.TimeSpan? requestTimeout = null)
		{
			// A single-element array holding the timestamp.
			return getStoresProductsBalanceCaller.Call<global::Brarovo.Data.V3.StoresProductsBalance>(new object[] { timestamp }, asyncState, requestTimeout);
		}

		public System.Threading.Tasks.Task<global::Brarovo.Data.V3.StoresProductsBalance> GetStoresProductsBalanceForStoresProducts(global::System.Nullable<global::System.DateTime> timestamp, global::System.Collections.Generic.ICollection<global::Brarovo.Data.V3.Store> stores, global::System.Collections.Generic.ICollection<global::Brarovo.Data.V3.Product> products, object asyncState, System.TimeSpan? requestTimeout = null)
		{
			// timestamp, stores and products, then the async state and the optional timeout.
			return getStoresProductsBalanceForStoresProductsCaller.Call<global::Brarovo.Data.V3.StoresProductsBalance>(new object[] { timestamp, stores, products }, asyncState, requestTimeout);
		}

		public System.Threading.Tasks.Task<global::Brarovo.Data.V3.StoresProductsBalance> GetStoresProductsBalanceReportForDate(global::Brarovo.Data.V3.DateInfo date, object asyncState, System.TimeSpan? requestTimeout = null)
		{
			// Only the DateInfo goes into the array.
			return getStoresProductsBalanceReportForDateCaller.Call<global::Brarovo.Data.V3.StoresProductsBalance>(new object[] { date }, asyncState, requestTimeout);
		}

		public System.Threading.Tasks.Task<global::Brarovo.Data.V3.StoreInfo> SaveOrUpdateStoreInfo(global::Brarovo.Data.V3.StoreInfo storeInfo, object asyncState, System.TimeSpan? requestTimeout = null)
		{
			// The StoreInfo is the only array element. The Task is typed as StoreInfo.
			return saveOrUpdateStoreInfoCaller.Call<global::Brarovo.Data.V3.StoreInfo>(new object[] { storeInfo }, asyncState, requestTimeout);
		}

		public System.Threading.Tasks.Task<object> UndeleteStore(global::Brarovo.Data.V3.Store store, object asyncState, System.TimeSpan? requestTimeout = null)
		{
			// One Store. Like the other object-typed operations, the Task's result type is object.
			return undeleteStoreCaller.Call<object>(new object[] { store }, asyncState, requestTimeout);
		}

		// Async versions supported for backward-compatibility reasons. Async methods are not recommended. Use Rx wrappers over method call, if possible.
		public void ComputeProductCostPricesByDepartment(global::Brarovo.Data.V3.DepartmentEntity department, bool withEstimatedPurchasePrices, AsyncErrorHandler errorHandler, global::System.Action<global::System.Collections.Generic.Dictionary<global::Brarovo.Data.V3.Product, global::Brarovo.Data.V3.ProductCostAndOutput>> resultHandler)
		{
			// The method lists errorHandler before resultHandler, but the call passes
			// resultHandler first and errorHandler second; keep that swap. The trailing null is
			// fixed, and this overload offers no timeout parameter.
			computeProductCostPricesByDepartmentCaller.CallAsync<global::System.Collections.Generic.Dictionary<global::Brarovo.Data.V3.Product, global::Brarovo.Data.V3.ProductCostAndOutput>>(new object[] { department, withEstimatedPurchasePrices }, resultHandler, errorHandler, null);
		}

		public void CreateInternalTransfersForStores(global::System.Collections.Generic.List<global::Brarovo.Data.V3.GoodRecord> goodRecords, global::Brarovo.Data.V3.DepartmentEntity department, global::Brarovo.Data.V3.Store defaultStore, AsyncErrorHandler errorHandler, global::System.Action<global::System.Collections.Generic.Dictionary<global::Brarovo.Data.V3.Store, global::Brarovo.Data.V3.InternalTransfer>> resultHandler)
		{
			// The generic CallAsync is used because a typed result exists. resultHandler receives
			// the Store-to-InternalTransfer dictionary.
			createInternalTransfersForStoresCaller.CallAsync<global::System.Collections.Generic.Dictionary<global::Brarovo.Data.V3.Store, global::Brarovo.Data.V3.InternalTransfer>>(new object[] { goodRecords, department, defaultStore }, resultHandler, errorHandler, null);
		}

		public void CreateOrUpdateCertificate(global::Brarovo.Framework.Data.ByValue<global::Brarovo.Data.V3.Certificate> certificate, AsyncErrorHandler errorHandler, global::System.Action resultHandler)
		{
			// Uses the non-generic CallAsync because resultHandler is a plain Action with no
			// argument, in line with the object result of the other overloads.
			createOrUpdateCertificateCaller.CallAsync(new object[] { certificate }, resultHandler, errorHandler, null);
		}

		public void DeleteCertificate(global::Brarovo.Data.V3.Certificate certificate, bool delete, AsyncErrorHandler errorHandler, global::System.Action resultHandler)
		{
			// Non-generic CallAsync again. The arguments keep their certificate-then-delete order,
			// and handlers are passed result first.
			deleteCertificateCaller.CallAsync(new object[] { certificate, delete }, resultHandler, errorHandler, null);
		}

		public void DeleteStore(global::Brarovo.Data.V3.Store store, AsyncErrorHandler errorHandler, global::System.Action resultHandler)
		{
			// The Store goes in a one-element array. The parameterless Action is passed where
			// typed operations pass a generic Action.
			deleteStoreCaller.CallAsync(new object[] { store }, resultHandler, errorHandler, null);
		}

		public void DistributeInventoryShortage(global::System.Nullable<global::System.Guid> inventoryId, global::System.Collections.Generic.Dictionary<global::Brarovo.Data.V3.User, decimal> users, string comment, AsyncErrorHandler errorHandler, global::System.Action resultHandler)
		{
			// All three registered arguments are packed before the handlers. An empty inventoryId
			// is boxed as null.
			distributeInventoryShortageCaller.CallAsync(new object[] { inventoryId, users, comment }, resultHandler, errorHandler, null);
		}

		public void GetCostPricesByDateForPairs(global::System.Collections.Generic.HashSet<global::Brarovo.Data.V3.ProductSizeStoreKey> keys, global::System.Nullable<global::System.DateTime> date, bool withEstimatedPurchasePrices, AsyncErrorHandler errorHandler, global::System.Action<global::System.Collections.Generic.Dictionary<global::Brarovo.Data.V3.ProductSizeStoreKey, global::Brarovo.Data.V3.EvaluableDecimalValue>> resultHandler)
		{
			// Keys first, then date and flag. The generic type argument names the
			// ProductSizeStoreKey-keyed dictionary handed to resultHandler.
			getCostPricesByDateForPairsCaller.CallAsync<global::System.Collections.Generic.Dictionary<global::Brarovo.Data.V3.ProductSizeStoreKey, global::Brarovo.Data.V3.EvaluableDecimalValue>>(new object[] { keys, date, withEstimatedPurchasePrices }, resultHandler, errorHandler, null);
		}

		public void GetCostPricesByDateForProducts(global::System.Nullable<global::System.DateTime> date, global::Brarovo.Data.V3.Store store, global::System.Collections.Generic.ICollection<global::Brarovo.Data.V3.Product> products, bool withEstimatedPurchasePrices, AsyncErrorHandler errorHandler, global::System.Action<global::System.Collections.Generic.Dictionary<global::Brarovo.Data.V3.Product, global::Brarovo.Data.V3.EvaluableDecimalValue>> resultHandler)
		{
			// Four arguments in the same order as the other two overloads, followed by
			// resultHandler, errorHandler and null.
			getCostPricesByDateForProductsCaller.CallAsync<global::System.Collections.Generic.Dictionary<global::Brarovo.Data.V3.Product, global::Brarovo.Data.V3.EvaluableDecimalValue>>(new object[] { date, store, products, withEstimatedPurchasePrices }, resultHandler, errorHandler, null);
		}

		public void GetCostPricesByDepartments(global::System.Nullable<global::System.DateTime> dateOne, global::System.Nullable<global::System.DateTime> dateTwo, global::System.Collections.Generic.HashSet<global::Brarovo.Data.V3.DepartmentEntity> departments, bool withEstimatedPurchasePrices, AsyncErrorHandler errorHandler, global::System.Action<global::System.Collections.Generic.List<global::System.Collections.Generic.Dictionary<global::Brarovo.Data.V3.Product, global::Brarovo.Data.V3.CostPriceChangeItem>>> resultHandler)
		{
			// The list of Product-to-CostPriceChangeItem dictionaries is the type resultHandler
			// expects.
			getCostPricesByDepartmentsCaller.CallAsync<global::System.Collections.Generic.List<global::System.Collections.Generic.Dictionary<global::Brarovo.Data.V3.Product, global::Brarovo.Data.V3.CostPriceChangeItem>>>(new object[] { dateOne, dateTwo, departments, withEstimatedPurchasePrices }, resultHandler, errorHandler, null);
		}

		public void GetIngredientWiseProductCostsForProducts(global::System.Nullable<global::System.DateTime> date, global::Brarovo.Data.V3.Store store, global::System.Collections.Generic.ICollection<global::Brarovo.Data.V3.Product> products, bool withEstimatedPurchasePrices, AsyncErrorHandler errorHandler, global::System.Action<global::System.Collections.Generic.Dictionary<global::Brarovo.Data.V3.Product, global::Brarovo.Data.V3.EvaluableDecimalValue>> resultHandler)
		{
			// Same four-argument array as GetCostPricesByDateForProducts, on the ingredient-wise
			// caller.
			getIngredientWiseProductCostsForProductsCaller.CallAsync<global::System.Collections.Generic.Dictionary<global::Brarovo.Data.V3.Product, global::Brarovo.Data.V3.EvaluableDecimalValue>>(new object[] { date, store, products, withEstimatedPurchasePrices }, resultHandler, errorHandler, null);
		}

		public void GetInventoryPenalties(global::System.Nullable<global::System.Guid> inventoryId, AsyncErrorHandler errorHandler, global::System.Action<global::System.Collections.Generic.List<global::Brarovo.Data.V3.PenaltyOrBonusTransaction>> resultHandler)
		{
			// resultHandler receives the list of PenaltyOrBonusTransaction.
			getInventoryPenaltiesCaller.CallAsync<global::System.Collections.Generic.List<global::Brarovo.Data.V3.PenaltyOrBonusTransaction>>(new object[] { inventoryId }, resultHandler, errorHandler, null);
		}

		public void GetLastProductCostsByStores(global::System.Nullable<global::System.DateTime> date, global::System.Collections.Generic.ICollection<global::Brarovo.Data.V3.Store> stores, AsyncErrorHandler errorHandler, global::System.Action<global::System.Collections.Generic.Dictionary<global::Brarovo.Data.V3.Store, global::System.Collections.Generic.Dictionary<global::Brarovo.Data.V3.Product, global::Brarovo.Data.V3.EvaluableDecimalValue>>> resultHandler)
		{
			// The nested Store-keyed dictionary is the type argument and must agree with
			// resultHandler's Action type.
			getLastProductCostsByStoresCaller.CallAsync<global::System.Collections.Generic.Dictionary<global::Brarovo.Data.V3.Store, global::System.Collections.Generic.Dictionary<global::Brarovo.Data.V3.Product, global::Brarovo.Data.V3.EvaluableDecimalValue>>>(new object[] { date, stores }, resultHandler, errorHandler, null);
		}

		public void GetNonEstimatedProductsCost(global::System.Nullable<global::System.DateTime> date, AsyncErrorHandler errorHandler, global::System.Action<global::System.Collections.Generic.Dictionary<global::Brarovo.Data.V3.DepartmentEntity, global::System.Collections.Generic.Dictionary<global::Brarovo.Data.V3.Product, global::Brarovo.Data.V3.EvaluableDecimalValue>>> resultHandler)
		{
			// A one-element array with the date. resultHandler gets the DepartmentEntity-keyed
			// map.
			getNonEstimatedProductsCostCaller.CallAsync<global::System.Collections.Generic.Dictionary<global::Brarovo.Data.V3.DepartmentEntity, global::System.Collections.Generic.Dictionary<global::Brarovo.Data.V3.Product, global::Brarovo.Data.V3.EvaluableDecimalValue>>>(new object[] { date }, resultHandler, errorHandler, null);
		}

		public void GetNonEstimatedSlidingProductCosts(global::System.Nullable<global::System.DateTime> date, global::System.Collections.Generic.ICollection<global::Brarovo.Data.V3.Store> stores, AsyncErrorHandler errorHandler, global::System.Action<global::System.Collections.Generic.Dictionary<global::Brarovo.Data.V3.Product, decimal>> resultHandler)
		{
			// date and stores. resultHandler is an Action over a Product-to-decimal dictionary.
			getNonEstimatedSlidingProductCostsCaller.CallAsync<global::System.Collections.Generic.Dictionary<global::Brarovo.Data.V3.Product, decimal>>(new object[] { date, stores }, resultHandler, errorHandler, null);
		}

		public void GetNonEstimatedSlidingProductCostsForProducts(global::System.Nullable<global::System.DateTime> date, global::System.Collections.Generic.ICollection<global::Brarovo.Data.V3.Store> stores, global::System.Collections.Generic.ICollection<global::Brarovo.Data.V3.Product> products, AsyncErrorHandler errorHandler, global::System.Action<global::System.Collections.Generic.Dictionary<global::Brarovo.Data.V3.Product, decimal>> resultHandler)
		{
			// products at index 2, then the handlers in result-then-error order.
			getNonEstimatedSlidingProductCostsForProductsCaller.CallAsync<global::System.Collections.Generic.Dictionary<global::Brarovo.Data.V3.Product, decimal>>(new object[] { date, stores, products }, resultHandler, errorHandler, null);
		}

		public void GetOperatingCostsForDateAndDepartments(global::System.Nullable<global::System.DateTime> date, global::System.Collections.Generic.ICollection<global::Brarovo.Data.V3.DepartmentEntity> departments, AsyncErrorHandler errorHandler, global::System.Action<global::System.Collections.Generic.Dictionary<global::Brarovo.Data.V3.DepartmentEntity, global::System.Collections.Generic.Dictionary<global::Brarovo.Data.V3.Product, global::Brarovo.Data.V3.EvaluableDecimalValue>>> resultHandler)
		{
			// The departments go in as an ICollection, in line with this caller's registration.
			getOperatingCostsForDateAndDepartmentsCaller.CallAsync<global::System.Collections.Generic.Dictionary<global::Brarovo.Data.V3.DepartmentEntity, global::System.Collections.Generic.Dictionary<global::Brarovo.Data.V3.Product, global::Brarovo.Data.V3.EvaluableDecimalValue>>>(new object[] { date, departments }, resultHandler, errorHandler, null);
		}

		public void GetPreparedProductsOnStore(global::System.Nullable<global::System.DateTime> date, global::Brarovo.Data.V3.Store store, AsyncErrorHandler errorHandler, global::System.Action<global::System.Collections.Generic.HashSet<global::Brarovo.Data.V3.Product>> resultHandler)
		{
			// date and store. resultHandler receives a HashSet of Product.
			getPreparedProductsOnStoreCaller.CallAsync<global::System.Collections.Generic.HashSet<global::Brarovo.Data.V3.Product>>(new object[] { date, store }, resultHandler, errorHandler, null);
		}

		public void GetProductCostPricesByAssemblyChartsAndDate(global::Brarovo.Data.V3.DepartmentEntity department, global::Brarovo.Data.V3.AssemblyChart assemblyChart, global::System.Nullable<global::System.DateTime> date, bool withEstimatedPurchasePrices, AsyncErrorHandler errorHandler, global::System.Action<global::System.Collections.Generic.Dictionary<global::Brarovo.Data.V3.Product, global::Brarovo.Data.V3.ProductCostAndOutput>> resultHandler)
		{
			// Four arguments in constructor order, then resultHandler and errorHandler swapped
			// relative to the parameter list.
			getProductCostPricesByAssemblyChartsAndDateCaller.CallAsync<global::System.Collections.Generic.Dictionary<global::Brarovo.Data.V3.Product, global::Brarovo.Data.V3.ProductCostAndOutput>>(new object[] { department, assemblyChart, date, withEstimatedPurchasePrices }, resultHandler, errorHandler, null);
		}

		public void GetProductCostPricesByDepartment(global::Brarovo.Data.V3.DepartmentEntity department, bool withEstimatedPurchasePrices, AsyncErrorHandler errorHandler, global::System.Action<global::System.Collections.Generic.Dictionary<global::Brarovo.Data.V3.Product, global::Brarovo.Data.V3.ProductCostAndOutput>> resultHandler)
		{
			// department and flag only, through the getProductCostPricesByDepartment caller.
			getProductCostPricesByDepartmentCaller.CallAsync<global::System.Collections.Generic.Dictionary<global::Brarovo.Data.V3.Product, global::Brarovo.Data.V3.ProductCostAndOutput>>(new object[] { department, withEstimatedPurchasePrices }, resultHandler, errorHandler, null);
		}

		public void GetProductUsages(global::System.Nullable<global::System.DateTime> date, global::System.Collections.Generic.ICollection<global::Brarovo.Data.V3.Product> products, global::System.Collections.Generic.HashSet<global::Brarovo.Data.V3.DepartmentEntity> departments, AsyncErrorHandler errorHandler, global::System.Action<global::System.Collections.Generic.ICollection<global::Brarovo.Data.V3.Product>> resultHandler)
		{
			// resultHandler is an Action over an ICollection of Product, matching the declared
			// result type.
			getProductUsagesCaller.CallAsync<global::System.Collections.Generic.ICollection<global::Brarovo.Data.V3.Product>>(new object[] { date, products, departments }, resultHandler, errorHandler, null);
		}

		public void GetProductUsagesByProduct(global::Brarovo.Data.V3.DateInfo date, global::Brarovo.Data.V3.Product product, global::System.Collections.Generic.HashSet<global::Brarovo.Data.V3.DepartmentEntity> departments, AsyncErrorHandler errorHandler, global::System.Action<global::Brarovo.Data.V3.ProductEntryReport> resultHandler)
		{
			// DateInfo, Product and departments. resultHandler receives one ProductEntryReport.
			getProductUsagesByProductCaller.CallAsync<global::Brarovo.Data.V3.ProductEntryReport>(new object[] { date, product, departments }, resultHandler, errorHandler, null);
		}

		public void GetProductsBalanceForDate(global::Brarovo.Data.V3.DateInfo date, AsyncErrorHandler errorHandler, global::System.Action<global::System.Collections.Generic.Dictionary<global::Brarovo.Data.V3.Product, decimal>> resultHandler)
		{
			// Only the DateInfo goes into the array.
			getProductsBalanceForDateCaller.CallAsync<global::System.Collections.Generic.Dictionary<global::Brarovo.Data.V3.Product, decimal>>(new object[] { date }, resultHandler, errorHandler, null);
		}

		public void GetProductsOnStore(global::System.Nullable<global::System.DateTime> date, global::Brarovo.Data.V3.Store store, AsyncErrorHandler errorHandler, global::System.Action<global::System.Collections.Generic.HashSet<global::Brarovo.Data.V3.Product>> resultHandler)
		{
			// date and store, with the same shapes as GetPreparedProductsOnStore.
			getProductsOnStoreCaller.CallAsync<global::System.Collections.Generic.HashSet<global::Brarovo.Data.V3.Product>>(new object[] { date, store }, resultHandler, errorHandler, null);
		}

		public void GetSlidingAvgProductCosts(global::System.Nullable<global::System.DateTime> date, global::System.Collections.Generic.ICollection<global::Brarovo.Data.V3.Store> stores, bool withEstimatedPurchasePrices, AsyncErrorHandler errorHandler, global::System.Action<global::System.Collections.Generic.Dictionary<global::Brarovo.Data.V3.Product, global::Brarovo.Data.V3.EvaluableDecimalValue>> resultHandler)
		{
			// date, stores and flag, then the two handlers and the fixed null.
			getSlidingAvgProductCostsCaller.CallAsync<global::System.Collections.Generic.Dictionary<global::Brarovo.Data.V3.Product, global::Brarovo.Data.V3.EvaluableDecimalValue>>(new object[] { date, stores, withEstimatedPurchasePrices }, resultHandler, errorHandler, null);
		}

		public void GetSlidingAvgProductCostsForProducts(global::System.Nullable<global::System.DateTime> date, global::System.Collections.Generic.ICollection<global::Brarovo.Data.V3.Store> stores, global::System.Collections.Generic.ICollection<global::Brarovo.Data.V3.Product> products, bool withEstimatedPurchasePrices, AsyncErrorHandler errorHandler, global::System.Action<global::System.Collections.Generic.Dictionary<global::Brarovo.Data.V3.Product, global::Brarovo.Data.V3.EvaluableDecimalValue>> resultHandler)
		{
			// products stays at index 2 ahead of the flag.
			getSlidingAvgProductCostsForProductsCaller.CallAsync<global::System.Collections.Generic.Dictionary<global::Brarovo.Data.V3.Product, global::Brarovo.Data.V3.EvaluableDecimalValue>>(new object[] { date, stores, products, withEstimatedPurchasePrices }, resultHandler, errorHandler, null);
		}

		public void GetStoreBalance(global::System.Nullable<global::System.DateTime> timestamp, global::Brarovo.Data.V3.Store store, AsyncErrorHandler errorHandler, global::System.Action<global::Brarovo.Data.V3.StoreBalance> resultHandler)
		{
			// timestamp and store. resultHandler receives a StoreBalance.
			getStoreBalanceCaller.CallAsync<global::Brarovo.Data.V3.StoreBalance>(new object[] { timestamp, store }, resultHandler, errorHandler, null);
		}

		public void GetStoreProductsBalance(global::System.Nullable<global::System.DateTime> timestamp, global::Brarovo.Data.V3.Store store, global::System.Collections.Generic.ICollection<global::Brarovo.Data.V3.Product> products, AsyncErrorHandler errorHandler, global::System.Action<global::Brarovo.Data.V3.StoreBalance> resultHandler)
		{
			// timestamp, store and products. resultHandler receives a StoreBalance.
			getStoreProductsBalanceCaller.CallAsync<global::Brarovo.Data.V3.StoreBalance>(new object[] { timestamp, store, products }, resultHandler, errorHandler, null);
		}

		public void GetStoreTurnoverForProductsExceptDocument(global::System.Nullable<global::System.DateTime> dateFrom, global::Brarovo.Data.V3.Store store, global::System.Collections.Generic.ICollection<global::Brarovo.Data.V3.Product> products, global::System.Nullable<global::System.Guid> excludedDocumentId, AsyncErrorHandler errorHandler, global::System.Action<global::System.Collections.Generic.Dictionary<global::Brarovo.Data.V3.Product, decimal>> resultHandler)
		{
			// excludedDocumentId stays last among the four arguments.
			getStoreTurnoverForProductsExceptDocumentCaller.CallAsync<global::System.Collections.Generic.Dictionary<global::Brarovo.Data.V3.Product, decimal>>(new object[] { dateFrom, store, products, excludedDocumentId }, resultHandler, errorHandler, null);
		}

		public void GetStoresBalanceExceptDocument(global::System.Nullable<global::System.DateTime> timestamp, global::System.Nullable<global::System.Guid> documentId, AsyncErrorHandler errorHandler, global::System.Action<global::Brarovo.Data.V3.StoresProductsBalance> resultHandler)
		{
			// timestamp and documentId only. resultHandler receives a StoresProductsBalance.
			getStoresBalanceExceptDocumentCaller.CallAsync<global::Brarovo.Data.V3.StoresProductsBalance>(new object[] { timestamp, documentId }, resultHandler, errorHandler, null);
		}

		public void GetStoresBalanceExceptDocumentForProducts(global::System.Nullable<global::System.DateTime> timestamp, global::System.Nullable<global::System.Guid> documentId, global::System.Collections.Generic.ICollection<global::Brarovo.Data.V3.Store> stores, global::System.Collections.Generic.ICollection<global::Brarovo.Data.V3.Product> products, AsyncErrorHandler errorHandler, global::System.Action<global::Brarovo.Data.V3.StoresProductsBalance> resultHandler)
		{
			// documentId at index 1, before stores and products.
			getStoresBalanceExceptDocumentForProductsCaller.CallAsync<global::Brarovo.Data.V3.StoresProductsBalance>(new object[] { timestamp, documentId, stores, products }, resultHandler, errorHandler, null);
		}

		public void GetStoresProductsBalance(global::System.Nullable<global::System.DateTime> timestamp, AsyncErrorHandler errorHandler, global::System.Action<global::Brarovo.Data.V3.StoresProductsBalance> resultHandler)
		{
			// A one-element array with the timestamp.
			getStoresProductsBalanceCaller.CallAsync<global::Brarovo.Data.V3.StoresProductsBalance>(new object[] { timestamp }, resultHandler, errorHandler, null);
		}

		public void GetStoresProductsBalanceForStoresProducts(global::System.Nullable<global::System.DateTime> timestamp, global::System.Collections.Generic.ICollection<global::Brarovo.Data.V3.Store> stores, global::System.Collections.Generic.ICollection<global::Brarovo.Data.V3.Product> products, AsyncErrorHandler errorHandler, global::System.Action<global::Brarovo.Data.V3.StoresProductsBalance> resultHandler)
		{
			// timestamp, stores and products, then the handlers in result-then-error order.
			getStoresProductsBalanceForStoresProductsCaller.CallAsync<global::Brarovo.Data.V3.StoresProductsBalance>(new object[] { timestamp, stores, products }, resultHandler, errorHandler, null);
		}

		public void GetStoresProductsBalanceReportForDate(global::Brarovo.Data.V3.DateInfo date, AsyncErrorHandler errorHandler, global::System.Action<global::Brarovo.Data.V3.StoresProductsBalance> resultHandler)
		{
			// The DateInfo is the sole argument.
			getStoresProductsBalanceReportForDateCaller.CallAsync<global::Brarovo.Data.V3.StoresProductsBalance>(new object[] { date }, resultHandler, errorHandler, null);
		}

		public void SaveOrUpdateStoreInfo(global::Brarovo.Data.V3.StoreInfo storeInfo, AsyncErrorHandler errorHandler, global::System.Action<global::Brarovo.Data.V3.StoreInfo> resultHandler)
		{
			// The generic CallAsync hands resultHandler the StoreInfo result.
			saveOrUpdateStoreInfoCaller.CallAsync<global::Brarovo.Data.V3.StoreInfo>(new object[] { storeInfo }, resultHandler, errorHandler, null);
		}

		public void UndeleteStore(global::Brarovo.Data.V3.Store store, AsyncErrorHandler errorHandler, global::System.Action resultHandler)
		{
			// The non-generic CallAsync with a parameterless Action, the same form as DeleteStore
			// uses.
			undeleteStoreCaller.CallAsync(new object[] { store }, resultHandler, errorHandler, null);
		}

	}
}
