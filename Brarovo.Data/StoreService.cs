/*
 * Exposes the store operations of IStoreService by handing each one to its own RemoteMethodCaller,
 * bound to the "store" name plus a method name and given an ordered list of argument names and
 * types in the constructor. Every public method only packs its parameters into an object array in
 * that same order and passes it to the matching caller, so no data is read or changed here. Each
 * operation comes in three overloads that share one caller: CreateCall returns an
 * IServiceMethodCall<T>, CallAsync reports through an error handler and a result handler, and Call
 * returns a Task<T> with an async state and an optional timeout. Operations with no result use
 * object as T, or a plain Action as the result handler.
 */
using Brarovo.Framework;
using Brarovo.Framework.Data;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;


namespace Brarovo.Data {

	/// <summary>
	/// Its only state is the readonly callers assigned in the constructor, and no method reassigns
	/// them. Every call of one operation, through any of its three overloads, therefore goes
	/// through the same caller and the same argument list registered once.
	/// </summary>
	internal class StoreService : IStoreService {

		/// <summary>
		/// Caller for computeProductCostPricesByDepartment, registered with a department and a
		/// withEstimatedPurchasePrices flag; it serves the IServiceMethodCall, callback and Task
		/// overloads of ComputeProductCostPricesByDepartment.
		/// </summary>
		private readonly RemoteMethodCaller computeProductCostPricesByDepartmentCaller;

		/// <summary>
		/// Caller for createInternalTransfersForStores; it takes three values (goods list,
		/// department, default store) and yields a dictionary of InternalTransfer keyed by Store.
		/// </summary>
		private readonly RemoteMethodCaller createInternalTransfersForStoresCaller;

		/// <summary>
		/// Caller for createOrUpdateCertificate; its single argument is registered as
		/// ByValue&lt;Certificate&gt;, not as a bare Certificate, and the public overloads take
		/// that wrapper type.
		/// </summary>
		private readonly RemoteMethodCaller createOrUpdateCertificateCaller;

		/// <summary>
		/// Caller for deleteCertificate, registered with a plain Certificate and a Boolean named
		/// "delete"; it has no result, so its overloads use object or a plain Action.
		/// </summary>
		private readonly RemoteMethodCaller deleteCertificateCaller;

		/// <summary>
		/// Caller for deleteStore, with one Store argument and no result; its counterpart for the
		/// reverse operation is undeleteStoreCaller at the end of the list.
		/// </summary>
		private readonly RemoteMethodCaller deleteStoreCaller;

		/// <summary>
		/// Caller for distributeInventoryShortage, taking a nullable inventory id, a per-User
		/// decimal dictionary and a comment string, with no result.
		/// </summary>
		private readonly RemoteMethodCaller distributeInventoryShortageCaller;

		/// <summary>
		/// Caller for getCostPricesByDateForPairs; unlike the other cost lookups its first argument
		/// is a set of ProductSizeStoreKey rather than a date, and results are keyed by the same
		/// key type.
		/// </summary>
		private readonly RemoteMethodCaller getCostPricesByDateForPairsCaller;

		/// <summary>
		/// Caller for getCostPricesByDateForProducts: date, one store, a product collection and the
		/// estimate flag, giving EvaluableDecimalValue per Product.
		/// </summary>
		private readonly RemoteMethodCaller getCostPricesByDateForProductsCaller;

		/// <summary>
		/// Caller for getCostPricesByDepartments, the only operation here that takes two dates; the
		/// result is a list of per-Product dictionaries of CostPriceChangeItem.
		/// </summary>
		private readonly RemoteMethodCaller getCostPricesByDepartmentsCaller;

		/// <summary>
		/// Caller for getIngredientWiseProductCostsForProducts; it registers the same four argument
		/// names and types, in the same order, as getCostPricesByDateForProductsCaller.
		/// </summary>
		private readonly RemoteMethodCaller getIngredientWiseProductCostsForProductsCaller;

		/// <summary>
		/// Caller for getInventoryPenalties, with a nullable inventory id as its only argument and
		/// a list of PenaltyOrBonusTransaction as its result.
		/// </summary>
		private readonly RemoteMethodCaller getInventoryPenaltiesCaller;

		/// <summary>
		/// Caller for getLastProductCostsByStores, returning a two-level dictionary: Store, then
		/// Product, then EvaluableDecimalValue.
		/// </summary>
		private readonly RemoteMethodCaller getLastProductCostsByStoresCaller;

		/// <summary>
		/// Caller for getNonEstimatedProductsCost; it takes only a date and returns values grouped
		/// first by DepartmentEntity, then by Product.
		/// </summary>
		private readonly RemoteMethodCaller getNonEstimatedProductsCostCaller;

		/// <summary>
		/// Caller for getNonEstimatedSlidingProductCosts; it has no estimate flag, and its result
		/// values are plain decimals rather than EvaluableDecimalValue.
		/// </summary>
		private readonly RemoteMethodCaller getNonEstimatedSlidingProductCostsCaller;

		/// <summary>
		/// Caller for getNonEstimatedSlidingProductCostsForProducts, the same as the previous
		/// caller with a product collection appended as a third argument.
		/// </summary>
		private readonly RemoteMethodCaller getNonEstimatedSlidingProductCostsForProductsCaller;

		/// <summary>
		/// Caller for getOperatingCostsForDateAndDepartments; its departments argument is an
		/// ICollection, while other department lists in this class are registered as HashSet.
		/// </summary>
		private readonly RemoteMethodCaller getOperatingCostsForDateAndDepartmentsCaller;

		/// <summary>
		/// Caller for getPreparedProductsOnStore, taking a date and a store and returning a HashSet
		/// of Product.
		/// </summary>
		private readonly RemoteMethodCaller getPreparedProductsOnStoreCaller;

		/// <summary>
		/// Caller for getProductCostPricesByAssemblyChartsAndDate; it takes a department, an
		/// AssemblyChart, a date and the estimate flag, and yields ProductCostAndOutput per
		/// Product.
		/// </summary>
		private readonly RemoteMethodCaller getProductCostPricesByAssemblyChartsAndDateCaller;

		/// <summary>
		/// Caller for getProductCostPricesByDepartment; same argument list and result type as
		/// computeProductCostPricesByDepartmentCaller, under a different method name.
		/// </summary>
		private readonly RemoteMethodCaller getProductCostPricesByDepartmentCaller;

		/// <summary>
		/// Caller for getProductUsages: date, product collection and a department set, returning an
		/// ICollection of Product.
		/// </summary>
		private readonly RemoteMethodCaller getProductUsagesCaller;

		/// <summary>
		/// Caller for getProductUsagesByProduct; its date is registered as DateInfo, not
		/// Nullable&lt;DateTime&gt;, and it returns a single ProductEntryReport.
		/// </summary>
		private readonly RemoteMethodCaller getProductUsagesByProductCaller;

		/// <summary>
		/// Caller for getProductsBalanceForDate, with one DateInfo argument and decimal quantities
		/// per Product as the result.
		/// </summary>
		private readonly RemoteMethodCaller getProductsBalanceForDateCaller;

		/// <summary>
		/// Caller for getProductsOnStore; same arguments and result type as
		/// getPreparedProductsOnStoreCaller.
		/// </summary>
		private readonly RemoteMethodCaller getProductsOnStoreCaller;

		/// <summary>
		/// Caller for getSlidingAvgProductCosts: date, store collection and the estimate flag.
		/// </summary>
		private readonly RemoteMethodCaller getSlidingAvgProductCostsCaller;

		/// <summary>
		/// Caller for getSlidingAvgProductCostsForProducts; as the previous caller, with a product
		/// collection placed before the flag.
		/// </summary>
		private readonly RemoteMethodCaller getSlidingAvgProductCostsForProductsCaller;

		/// <summary>
		/// Caller for getStoreBalance; its date argument is named "timestamp", and it returns a
		/// StoreBalance for a single store.
		/// </summary>
		private readonly RemoteMethodCaller getStoreBalanceCaller;

		/// <summary>
		/// Caller for getStoreProductsBalance, the getStoreBalance argument list plus a product
		/// collection, with the same StoreBalance result.
		/// </summary>
		private readonly RemoteMethodCaller getStoreProductsBalanceCaller;

		/// <summary>
		/// Caller for getStoreTurnoverForProductsExceptDocument, whose date is named "dateFrom" and
		/// whose document id is named "excludedDocumentId".
		/// </summary>
		private readonly RemoteMethodCaller getStoreTurnoverForProductsExceptDocumentCaller;

		/// <summary>
		/// Caller for getStoresBalanceExceptDocument, taking a timestamp and a nullable document id
		/// and returning StoresProductsBalance.
		/// </summary>
		private readonly RemoteMethodCaller getStoresBalanceExceptDocumentCaller;

		/// <summary>
		/// Caller for getStoresBalanceExceptDocumentForProducts; it extends the previous caller's
		/// arguments with store and product collections.
		/// </summary>
		private readonly RemoteMethodCaller getStoresBalanceExceptDocumentForProductsCaller;

		/// <summary>
		/// Caller for getStoresProductsBalance, taking only a timestamp.
		/// </summary>
		private readonly RemoteMethodCaller getStoresProductsBalanceCaller;

		/// <summary>
		/// Caller for getStoresProductsBalanceForStoresProducts: timestamp, then stores, then
		/// products.
		/// </summary>
		private readonly RemoteMethodCaller getStoresProductsBalanceForStoresProductsCaller;

		/// <summary>
		/// Caller for getStoresProductsBalanceReportForDate; like the other report-style calls it
		/// takes a DateInfo, not a nullable DateTime.
		/// </summary>
		private readonly RemoteMethodCaller getStoresProductsBalanceReportForDateCaller;

		/// <summary>
		/// Caller for saveOrUpdateStoreInfo, the only write operation here that returns a value, a
		/// StoreInfo.
		/// </summary>
		private readonly RemoteMethodCaller saveOrUpdateStoreInfoCaller;

		/// <summary>
		/// Caller for undeleteStore, taking one Store and returning nothing.
		/// </summary>
		private readonly RemoteMethodCaller undeleteStoreCaller;

		/// <summary>
		/// Internal, so instances are created only inside this assembly. Every caller is built and
		/// given its arguments here, before any public method can use it; because the fields are
		/// readonly, this is the only place a method name or argument list can change. Each AddArg
		/// sequence fixes the position of every value in the object arrays built below, so adding,
		/// removing or reordering a parameter means editing the AddArg calls and all three
		/// overloads of that operation together.
		/// </summary>
		internal StoreService() {
			// The pattern in full for one operation: ComputeProductCostPricesByDepartment(dept,
			// true) builds {dept, true}, which lines up with "department" at index 0 and
			// "withEstimatedPurchasePrices" at index 1 as registered on the next two lines.
			this.computeProductCostPricesByDepartmentCaller = new RemoteMethodCaller("store", "computeProductCostPricesByDepartment");
			this.computeProductCostPricesByDepartmentCaller.AddArg("department", typeof(DepartmentEntity));
			this.computeProductCostPricesByDepartmentCaller.AddArg("withEstimatedPurchasePrices", typeof(System.Boolean));
			// Three arguments, in the order goods list, department, default store; the public
			// methods build {goodRecords, department, defaultStore} in exactly this order.
			this.createInternalTransfersForStoresCaller = new RemoteMethodCaller("store", "createInternalTransfersForStores");
			this.createInternalTransfersForStoresCaller.AddArg("goodRecords", typeof(System.Collections.Generic.List<GoodRecord>));
			this.createInternalTransfersForStoresCaller.AddArg("department", typeof(DepartmentEntity));
			this.createInternalTransfersForStoresCaller.AddArg("defaultStore", typeof(Store));
			// The certificate is registered as ByValue<Certificate>, so the value placed in the
			// array must be that wrapper; a bare Certificate would not match the declared type.
			this.createOrUpdateCertificateCaller = new RemoteMethodCaller("store", "createOrUpdateCertificate");
			this.createOrUpdateCertificateCaller.AddArg("certificate", typeof(Brarovo.Framework.Data.ByValue<Certificate>));
			// Here the same certificate type is registered unwrapped, together with a Boolean, so
			// the two certificate operations expect different argument shapes.
			this.deleteCertificateCaller = new RemoteMethodCaller("store", "deleteCertificate");
			this.deleteCertificateCaller.AddArg("certificate", typeof(Certificate));
			this.deleteCertificateCaller.AddArg("delete", typeof(System.Boolean));
			this.deleteStoreCaller = new RemoteMethodCaller("store", "deleteStore");
			this.deleteStoreCaller.AddArg("store", typeof(Store));
			// When a caller passes no value for inventoryId, the nullable Guid boxes to a null
			// reference in the argument array, not to an empty Guid.
			this.distributeInventoryShortageCaller = new RemoteMethodCaller("store", "distributeInventoryShortage");
			this.distributeInventoryShortageCaller.AddArg("inventoryId", typeof(System.Nullable<System.Guid>));
			// The users argument is a Dictionary from User to decimal; it is placed in the array
			// as the same reference the caller supplied.
			this.distributeInventoryShortageCaller.AddArg("users", typeof(System.Collections.Generic.Dictionary<User, System.Decimal>));
			this.distributeInventoryShortageCaller.AddArg("comment", typeof(System.String));
			// The key set comes first and the date second, the reverse of most other cost lookups,
			// so the array for this operation is {keys, date, withEstimatedPurchasePrices}.
			this.getCostPricesByDateForPairsCaller = new RemoteMethodCaller("store", "getCostPricesByDateForPairs");
			this.getCostPricesByDateForPairsCaller.AddArg("keys", typeof(System.Collections.Generic.HashSet<ProductSizeStoreKey>));
			this.getCostPricesByDateForPairsCaller.AddArg("date", typeof(System.Nullable<System.DateTime>));
			this.getCostPricesByDateForPairsCaller.AddArg("withEstimatedPurchasePrices", typeof(System.Boolean));
			this.getCostPricesByDateForProductsCaller = new RemoteMethodCaller("store", "getCostPricesByDateForProducts");
			this.getCostPricesByDateForProductsCaller.AddArg("date", typeof(System.Nullable<System.DateTime>));
			this.getCostPricesByDateForProductsCaller.AddArg("store", typeof(Store));
			this.getCostPricesByDateForProductsCaller.AddArg("products", typeof(System.Collections.Generic.ICollection<Product>));
			this.getCostPricesByDateForProductsCaller.AddArg("withEstimatedPurchasePrices", typeof(System.Boolean));
			// dateOne is registered before dateTwo, and the public methods keep that order, so
			// swapping the two arguments in a call swaps them on the wire as well.
			this.getCostPricesByDepartmentsCaller = new RemoteMethodCaller("store", "getCostPricesByDepartments");
			this.getCostPricesByDepartmentsCaller.AddArg("dateOne", typeof(System.Nullable<System.DateTime>));
			this.getCostPricesByDepartmentsCaller.AddArg("dateTwo", typeof(System.Nullable<System.DateTime>));
			this.getCostPricesByDepartmentsCaller.AddArg("departments", typeof(System.Collections.Generic.HashSet<DepartmentEntity>));
			this.getCostPricesByDepartmentsCaller.AddArg("withEstimatedPurchasePrices", typeof(System.Boolean));
			// Same order as getCostPricesByDateForProducts: date, store, products, flag; the two
			// share a signature, so a call can be switched between them by changing only the
			// caller.
			this.getIngredientWiseProductCostsForProductsCaller = new RemoteMethodCaller("store", "getIngredientWiseProductCostsForProducts");
			this.getIngredientWiseProductCostsForProductsCaller.AddArg("date", typeof(System.Nullable<System.DateTime>));
			this.getIngredientWiseProductCostsForProductsCaller.AddArg("store", typeof(Store));
			this.getIngredientWiseProductCostsForProductsCaller.AddArg("products", typeof(System.Collections.Generic.ICollection<Product>));
			this.getIngredientWiseProductCostsForProductsCaller.AddArg("withEstimatedPurchasePrices", typeof(System.Boolean));
			// A single-argument operation; its arrays always hold exactly one element, the
			// nullable id.
			this.getInventoryPenaltiesCaller = new RemoteMethodCaller("store", "getInventoryPenalties");
			this.getInventoryPenaltiesCaller.AddArg("inventoryId", typeof(System.Nullable<System.Guid>));
			this.getLastProductCostsByStoresCaller = new RemoteMethodCaller("store", "getLastProductCostsByStores");
			this.getLastProductCostsByStoresCaller.AddArg("date", typeof(System.Nullable<System.DateTime>));
			this.getLastProductCostsByStoresCaller.AddArg("stores", typeof(System.Collections.Generic.ICollection<Store>));
			// Takes only a date; no store or department filter is registered, so the whole result
			// comes back grouped by DepartmentEntity.
			this.getNonEstimatedProductsCostCaller = new RemoteMethodCaller("store", "getNonEstimatedProductsCost");
			this.getNonEstimatedProductsCostCaller.AddArg("date", typeof(System.Nullable<System.DateTime>));
			this.getNonEstimatedSlidingProductCostsCaller = new RemoteMethodCaller("store", "getNonEstimatedSlidingProductCosts");
			this.getNonEstimatedSlidingProductCostsCaller.AddArg("date", typeof(System.Nullable<System.DateTime>));
			this.getNonEstimatedSlidingProductCostsCaller.AddArg("stores", typeof(System.Collections.Generic.ICollection<Store>));
			// Three arguments with no estimate flag; the products collection is the third element,
			// after stores.
			this.getNonEstimatedSlidingProductCostsForProductsCaller = new RemoteMethodCaller("store", "getNonEstimatedSlidingProductCostsForProducts");
			this.getNonEstimatedSlidingProductCostsForProductsCaller.AddArg("date", typeof(System.Nullable<System.DateTime>));
			this.getNonEstimatedSlidingProductCostsForProductsCaller.AddArg("stores", typeof(System.Collections.Generic.ICollection<Store>));
			this.getNonEstimatedSlidingProductCostsForProductsCaller.AddArg("products", typeof(System.Collections.Generic.ICollection<Product>));
			// Departments are registered as ICollection<DepartmentEntity>, unlike the HashSet used
			// by getProductUsages and getCostPricesByDepartments, and the public methods follow
			// that type.
			this.getOperatingCostsForDateAndDepartmentsCaller = new RemoteMethodCaller("store", "getOperatingCostsForDateAndDepartments");
			this.getOperatingCostsForDateAndDepartmentsCaller.AddArg("date", typeof(System.Nullable<System.DateTime>));
			this.getOperatingCostsForDateAndDepartmentsCaller.AddArg("departments", typeof(System.Collections.Generic.ICollection<DepartmentEntity>));
			this.getPreparedProductsOnStoreCaller = new RemoteMethodCaller("store", "getPreparedProductsOnStore");
			this.getPreparedProductsOnStoreCaller.AddArg("date", typeof(System.Nullable<System.DateTime>));
			this.getPreparedProductsOnStoreCaller.AddArg("store", typeof(Store));
			// Four arguments in the order department, assemblyChart, date, flag; the date is third
			// here rather than first.
			this.getProductCostPricesByAssemblyChartsAndDateCaller = new RemoteMethodCaller("store", "getProductCostPricesByAssemblyChartsAndDate");
			this.getProductCostPricesByAssemblyChartsAndDateCaller.AddArg("department", typeof(DepartmentEntity));
			this.getProductCostPricesByAssemblyChartsAndDateCaller.AddArg("assemblyChart", typeof(AssemblyChart));
			this.getProductCostPricesByAssemblyChartsAndDateCaller.AddArg("date", typeof(System.Nullable<System.DateTime>));
			this.getProductCostPricesByAssemblyChartsAndDateCaller.AddArg("withEstimatedPurchasePrices", typeof(System.Boolean));
			this.getProductCostPricesByDepartmentCaller = new RemoteMethodCaller("store", "getProductCostPricesByDepartment");
			this.getProductCostPricesByDepartmentCaller.AddArg("department", typeof(DepartmentEntity));
			this.getProductCostPricesByDepartmentCaller.AddArg("withEstimatedPurchasePrices", typeof(System.Boolean));
			// departments is a HashSet<DepartmentEntity>; the public overloads take that concrete
			// type, so a plain list has to be copied into a set first.
			this.getProductUsagesCaller = new RemoteMethodCaller("store", "getProductUsages");
			this.getProductUsagesCaller.AddArg("date", typeof(System.Nullable<System.DateTime>));
			this.getProductUsagesCaller.AddArg("products", typeof(System.Collections.Generic.ICollection<Product>));
			this.getProductUsagesCaller.AddArg("departments", typeof(System.Collections.Generic.HashSet<DepartmentEntity>));
			// The date here is a DateInfo object; getProductUsagesByProduct,
			// getProductsBalanceForDate and getStoresProductsBalanceReportForDate are the
			// operations registered with DateInfo.
			this.getProductUsagesByProductCaller = new RemoteMethodCaller("store", "getProductUsagesByProduct");
			this.getProductUsagesByProductCaller.AddArg("date", typeof(DateInfo));
			this.getProductUsagesByProductCaller.AddArg("product", typeof(Product));
			this.getProductUsagesByProductCaller.AddArg("departments", typeof(System.Collections.Generic.HashSet<DepartmentEntity>));
			this.getProductsBalanceForDateCaller = new RemoteMethodCaller("store", "getProductsBalanceForDate");
			this.getProductsBalanceForDateCaller.AddArg("date", typeof(DateInfo));
			this.getProductsOnStoreCaller = new RemoteMethodCaller("store", "getProductsOnStore");
			this.getProductsOnStoreCaller.AddArg("date", typeof(System.Nullable<System.DateTime>));
			this.getProductsOnStoreCaller.AddArg("store", typeof(Store));
			// Estimate flag last, after the store collection; for example
			// GetSlidingAvgProductCosts(d, stores, false) sends {d, stores, false}.
			this.getSlidingAvgProductCostsCaller = new RemoteMethodCaller("store", "getSlidingAvgProductCosts");
			this.getSlidingAvgProductCostsCaller.AddArg("date", typeof(System.Nullable<System.DateTime>));
			this.getSlidingAvgProductCostsCaller.AddArg("stores", typeof(System.Collections.Generic.ICollection<Store>));
			this.getSlidingAvgProductCostsCaller.AddArg("withEstimatedPurchasePrices", typeof(System.Boolean));
			this.getSlidingAvgProductCostsForProductsCaller = new RemoteMethodCaller("store", "getSlidingAvgProductCostsForProducts");
			this.getSlidingAvgProductCostsForProductsCaller.AddArg("date", typeof(System.Nullable<System.DateTime>));
			this.getSlidingAvgProductCostsForProductsCaller.AddArg("stores", typeof(System.Collections.Generic.ICollection<Store>));
			this.getSlidingAvgProductCostsForProductsCaller.AddArg("products", typeof(System.Collections.Generic.ICollection<Product>));
			this.getSlidingAvgProductCostsForProductsCaller.AddArg("withEstimatedPurchasePrices", typeof(System.Boolean));
			// The first argument is named "timestamp"; the balance operations use that name, while
			// the cost and usage operations use "date".
			this.getStoreBalanceCaller = new RemoteMethodCaller("store", "getStoreBalance");
			this.getStoreBalanceCaller.AddArg("timestamp", typeof(System.Nullable<System.DateTime>));
			this.getStoreBalanceCaller.AddArg("store", typeof(Store));
			this.getStoreProductsBalanceCaller = new RemoteMethodCaller("store", "getStoreProductsBalance");
			this.getStoreProductsBalanceCaller.AddArg("timestamp", typeof(System.Nullable<System.DateTime>));
			this.getStoreProductsBalanceCaller.AddArg("store", typeof(Store));
			this.getStoreProductsBalanceCaller.AddArg("products", typeof(System.Collections.Generic.ICollection<Product>));
			// Four arguments, ending with the document id to leave out, registered under the name
			// "excludedDocumentId".
			this.getStoreTurnoverForProductsExceptDocumentCaller = new RemoteMethodCaller("store", "getStoreTurnoverForProductsExceptDocument");
			this.getStoreTurnoverForProductsExceptDocumentCaller.AddArg("dateFrom", typeof(System.Nullable<System.DateTime>));
			this.getStoreTurnoverForProductsExceptDocumentCaller.AddArg("store", typeof(Store));
			this.getStoreTurnoverForProductsExceptDocumentCaller.AddArg("products", typeof(System.Collections.Generic.ICollection<Product>));
			this.getStoreTurnoverForProductsExceptDocumentCaller.AddArg("excludedDocumentId", typeof(System.Nullable<System.Guid>));
			// Here the id is registered as "documentId"; the public parameter uses the same name.
			this.getStoresBalanceExceptDocumentCaller = new RemoteMethodCaller("store", "getStoresBalanceExceptDocument");
			this.getStoresBalanceExceptDocumentCaller.AddArg("timestamp", typeof(System.Nullable<System.DateTime>));
			this.getStoresBalanceExceptDocumentCaller.AddArg("documentId", typeof(System.Nullable<System.Guid>));
			// timestamp and documentId come first, then stores, then products, so the stores and
			// products filters follow the document id.
			this.getStoresBalanceExceptDocumentForProductsCaller = new RemoteMethodCaller("store", "getStoresBalanceExceptDocumentForProducts");
			this.getStoresBalanceExceptDocumentForProductsCaller.AddArg("timestamp", typeof(System.Nullable<System.DateTime>));
			this.getStoresBalanceExceptDocumentForProductsCaller.AddArg("documentId", typeof(System.Nullable<System.Guid>));
			this.getStoresBalanceExceptDocumentForProductsCaller.AddArg("stores", typeof(System.Collections.Generic.ICollection<Store>));
			this.getStoresBalanceExceptDocumentForProductsCaller.AddArg("products", typeof(System.Collections.Generic.ICollection<Product>));
			// Only a timestamp, so the request names no store or product filter.
			this.getStoresProductsBalanceCaller = new RemoteMethodCaller("store", "getStoresProductsBalance");
			this.getStoresProductsBalanceCaller.AddArg("timestamp", typeof(System.Nullable<System.DateTime>));
			this.getStoresProductsBalanceForStoresProductsCaller = new RemoteMethodCaller("store", "getStoresProductsBalanceForStoresProducts");
			this.getStoresProductsBalanceForStoresProductsCaller.AddArg("timestamp", typeof(System.Nullable<System.DateTime>));
			this.getStoresProductsBalanceForStoresProductsCaller.AddArg("stores", typeof(System.Collections.Generic.ICollection<Store>));
			this.getStoresProductsBalanceForStoresProductsCaller.AddArg("products", typeof(System.Collections.Generic.ICollection<Product>));
			this.getStoresProductsBalanceReportForDateCaller = new RemoteMethodCaller("store", "getStoresProductsBalanceReportForDate");
			this.getStoresProductsBalanceReportForDateCaller.AddArg("date", typeof(DateInfo));
			// The store info is sent as the only argument and a StoreInfo is expected back.
			this.saveOrUpdateStoreInfoCaller = new RemoteMethodCaller("store", "saveOrUpdateStoreInfo");
			this.saveOrUpdateStoreInfoCaller.AddArg("storeInfo", typeof(StoreInfo));
			this.undeleteStoreCaller = new RemoteMethodCaller("store", "undeleteStore");
			this.undeleteStoreCaller.AddArg("store", typeof(Store));
		}

		/// <summary>
		/// Returns whatever CreateCall builds without awaiting or handling anything here; the type
		/// argument Dictionary&lt;Product, ProductCostAndOutput&gt; is the only place this overload
		/// states the result type.
		/// </summary>
		public IServiceMethodCall<System.Collections.Generic.Dictionary<Product, ProductCostAndOutput>> ComputeProductCostPricesByDepartment(DepartmentEntity department, System.Boolean withEstimatedPurchasePrices) {
			return this.computeProductCostPricesByDepartmentCaller.CreateCall<System.Collections.Generic.Dictionary<Product,ProductCostAndOutput>>(new object[]{department, withEstimatedPurchasePrices});
		}

		/// <summary>
		/// The array {goodRecords, department, defaultStore} matches the registration order; the
		/// result is keyed by Store, one InternalTransfer per key.
		/// </summary>
		public IServiceMethodCall<System.Collections.Generic.Dictionary<Store, InternalTransfer>> CreateInternalTransfersForStores(System.Collections.Generic.List<GoodRecord> goodRecords, DepartmentEntity department, Store defaultStore) {
			return this.createInternalTransfersForStoresCaller.CreateCall<System.Collections.Generic.Dictionary<Store,InternalTransfer>>(new object[]{goodRecords, department, defaultStore});
		}

		/// <summary>
		/// Uses object as the result type because the operation yields no value; the certificate
		/// wrapper is passed through unchanged.
		/// </summary>
		public IServiceMethodCall<object> CreateOrUpdateCertificate(Brarovo.Framework.Data.ByValue<Certificate> certificate) {
			return this.createOrUpdateCertificateCaller.CreateCall<object>(new object[]{certificate});
		}

		/// <summary>
		/// The delete flag is boxed into the array after the certificate; true and false both
		/// travel as a Boolean.
		/// </summary>
		public IServiceMethodCall<object> DeleteCertificate(Certificate certificate, System.Boolean delete) {
			return this.deleteCertificateCaller.CreateCall<object>(new object[]{certificate, delete});
		}

		/// <summary>
		/// A one-element array; with object as the result type the returned call carries no useful
		/// value.
		/// </summary>
		public IServiceMethodCall<object> DeleteStore(Store store) {
			return this.deleteStoreCaller.CreateCall<object>(new object[]{store});
		}

		/// <summary>
		/// inventoryId, users and comment are placed in the registered order; a null comment stays
		/// null in the array.
		/// </summary>
		public IServiceMethodCall<object> DistributeInventoryShortage(System.Nullable<System.Guid> inventoryId, System.Collections.Generic.Dictionary<User, System.Decimal> users, System.String comment) {
			return this.distributeInventoryShortageCaller.CreateCall<object>(new object[]{inventoryId, users, comment});
		}

		/// <summary>
		/// The key set leads the array, as registered; for keys K and date D with the flag off, the
		/// array is {K, D, false}.
		/// </summary>
		public IServiceMethodCall<System.Collections.Generic.Dictionary<ProductSizeStoreKey, EvaluableDecimalValue>> GetCostPricesByDateForPairs(System.Collections.Generic.HashSet<ProductSizeStoreKey> keys, System.Nullable<System.DateTime> date, System.Boolean withEstimatedPurchasePrices) {
			return this.getCostPricesByDateForPairsCaller.CreateCall<System.Collections.Generic.Dictionary<ProductSizeStoreKey,EvaluableDecimalValue>>(new object[]{keys, date, withEstimatedPurchasePrices});
		}

		/// <summary>
		/// Four values go in the order date, store, products, flag, matching the four AddArg calls
		/// for this caller.
		/// </summary>
		public IServiceMethodCall<System.Collections.Generic.Dictionary<Product, EvaluableDecimalValue>> GetCostPricesByDateForProducts(System.Nullable<System.DateTime> date, Store store, System.Collections.Generic.ICollection<Product> products, System.Boolean withEstimatedPurchasePrices) {
			return this.getCostPricesByDateForProductsCaller.CreateCall<System.Collections.Generic.Dictionary<Product,EvaluableDecimalValue>>(new object[]{date, store, products, withEstimatedPurchasePrices});
		}

		/// <summary>
		/// The result type is a list of dictionaries, passed as the CreateCall type argument; both
		/// dates are sent even when one is null.
		/// </summary>
		public IServiceMethodCall<System.Collections.Generic.List<System.Collections.Generic.Dictionary<Product, CostPriceChangeItem>>> GetCostPricesByDepartments(System.Nullable<System.DateTime> dateOne, System.Nullable<System.DateTime> dateTwo, System.Collections.Generic.HashSet<DepartmentEntity> departments, System.Boolean withEstimatedPurchasePrices) {
			return this.getCostPricesByDepartmentsCaller.CreateCall<System.Collections.Generic.List<System.Collections.Generic.Dictionary<Product,CostPriceChangeItem>>>(new object[]{dateOne, dateTwo, departments, withEstimatedPurchasePrices});
		}

		/// <summary>
		/// Same parameter list and result type as GetCostPricesByDateForProducts; only the caller,
		/// and so the method name, differs.
		/// </summary>
		public IServiceMethodCall<System.Collections.Generic.Dictionary<Product, EvaluableDecimalValue>> GetIngredientWiseProductCostsForProducts(System.Nullable<System.DateTime> date, Store store, System.Collections.Generic.ICollection<Product> products, System.Boolean withEstimatedPurchasePrices) {
			return this.getIngredientWiseProductCostsForProductsCaller.CreateCall<System.Collections.Generic.Dictionary<Product,EvaluableDecimalValue>>(new object[]{date, store, products, withEstimatedPurchasePrices});
		}

		/// <summary>
		/// Single nullable id in, list of PenaltyOrBonusTransaction out.
		/// </summary>
		public IServiceMethodCall<System.Collections.Generic.List<PenaltyOrBonusTransaction>> GetInventoryPenalties(System.Nullable<System.Guid> inventoryId) {
			return this.getInventoryPenaltiesCaller.CreateCall<System.Collections.Generic.List<PenaltyOrBonusTransaction>>(new object[]{inventoryId});
		}

		/// <summary>
		/// The nested dictionary type in the CreateCall type argument must match the declared
		/// return type of this method, or the code does not compile.
		/// </summary>
		public IServiceMethodCall<System.Collections.Generic.Dictionary<Store, System.Collections.Generic.Dictionary<Product, EvaluableDecimalValue>>> GetLastProductCostsByStores(System.Nullable<System.DateTime> date, System.Collections.Generic.ICollection<Store> stores) {
			return this.getLastProductCostsByStoresCaller.CreateCall<System.Collections.Generic.Dictionary<Store,System.Collections.Generic.Dictionary<Product,EvaluableDecimalValue>>>(new object[]{date, stores});
		}

		/// <summary>
		/// Only the date is sent; a null date goes into the array as a null reference.
		/// </summary>
		public IServiceMethodCall<System.Collections.Generic.Dictionary<DepartmentEntity, System.Collections.Generic.Dictionary<Product, EvaluableDecimalValue>>> GetNonEstimatedProductsCost(System.Nullable<System.DateTime> date) {
			return this.getNonEstimatedProductsCostCaller.CreateCall<System.Collections.Generic.Dictionary<DepartmentEntity,System.Collections.Generic.Dictionary<Product,EvaluableDecimalValue>>>(new object[]{date});
		}

		/// <summary>
		/// Results are plain decimals here, not EvaluableDecimalValue, and no estimate flag is
		/// sent.
		/// </summary>
		public IServiceMethodCall<System.Collections.Generic.Dictionary<Product, System.Decimal>> GetNonEstimatedSlidingProductCosts(System.Nullable<System.DateTime> date, System.Collections.Generic.ICollection<Store> stores) {
			return this.getNonEstimatedSlidingProductCostsCaller.CreateCall<System.Collections.Generic.Dictionary<Product,System.Decimal>>(new object[]{date, stores});
		}

		/// <summary>
		/// Like GetNonEstimatedSlidingProductCosts with products appended as the third array
		/// element.
		/// </summary>
		public IServiceMethodCall<System.Collections.Generic.Dictionary<Product, System.Decimal>> GetNonEstimatedSlidingProductCostsForProducts(System.Nullable<System.DateTime> date, System.Collections.Generic.ICollection<Store> stores, System.Collections.Generic.ICollection<Product> products) {
			return this.getNonEstimatedSlidingProductCostsForProductsCaller.CreateCall<System.Collections.Generic.Dictionary<Product,System.Decimal>>(new object[]{date, stores, products});
		}

		/// <summary>
		/// departments travels as the ICollection given by the caller, in second position.
		/// </summary>
		public IServiceMethodCall<System.Collections.Generic.Dictionary<DepartmentEntity, System.Collections.Generic.Dictionary<Product, EvaluableDecimalValue>>> GetOperatingCostsForDateAndDepartments(System.Nullable<System.DateTime> date, System.Collections.Generic.ICollection<DepartmentEntity> departments) {
			return this.getOperatingCostsForDateAndDepartmentsCaller.CreateCall<System.Collections.Generic.Dictionary<DepartmentEntity,System.Collections.Generic.Dictionary<Product,EvaluableDecimalValue>>>(new object[]{date, departments});
		}

		/// <summary>
		/// Returns a call whose result is a HashSet of Product for the given date and store.
		/// </summary>
		public IServiceMethodCall<System.Collections.Generic.HashSet<Product>> GetPreparedProductsOnStore(System.Nullable<System.DateTime> date, Store store) {
			return this.getPreparedProductsOnStoreCaller.CreateCall<System.Collections.Generic.HashSet<Product>>(new object[]{date, store});
		}

		/// <summary>
		/// Array order department, assemblyChart, date, flag; this is the only operation here that
		/// takes an AssemblyChart.
		/// </summary>
		public IServiceMethodCall<System.Collections.Generic.Dictionary<Product, ProductCostAndOutput>> GetProductCostPricesByAssemblyChartsAndDate(DepartmentEntity department, AssemblyChart assemblyChart, System.Nullable<System.DateTime> date, System.Boolean withEstimatedPurchasePrices) {
			return this.getProductCostPricesByAssemblyChartsAndDateCaller.CreateCall<System.Collections.Generic.Dictionary<Product,ProductCostAndOutput>>(new object[]{department, assemblyChart, date, withEstimatedPurchasePrices});
		}

		/// <summary>
		/// Same arguments and result as ComputeProductCostPricesByDepartment, sent to
		/// getProductCostPricesByDepartment instead.
		/// </summary>
		public IServiceMethodCall<System.Collections.Generic.Dictionary<Product, ProductCostAndOutput>> GetProductCostPricesByDepartment(DepartmentEntity department, System.Boolean withEstimatedPurchasePrices) {
			return this.getProductCostPricesByDepartmentCaller.CreateCall<System.Collections.Generic.Dictionary<Product,ProductCostAndOutput>>(new object[]{department, withEstimatedPurchasePrices});
		}

		/// <summary>
		/// Result type is ICollection&lt;Product&gt;, the interface rather than a concrete
		/// collection.
		/// </summary>
		public IServiceMethodCall<System.Collections.Generic.ICollection<Product>> GetProductUsages(System.Nullable<System.DateTime> date, System.Collections.Generic.ICollection<Product> products, System.Collections.Generic.HashSet<DepartmentEntity> departments) {
			return this.getProductUsagesCaller.CreateCall<System.Collections.Generic.ICollection<Product>>(new object[]{date, products, departments});
		}

		/// <summary>
		/// Takes a DateInfo rather than a nullable DateTime and returns a single
		/// ProductEntryReport.
		/// </summary>
		public IServiceMethodCall<ProductEntryReport> GetProductUsagesByProduct(DateInfo date, Product product, System.Collections.Generic.HashSet<DepartmentEntity> departments) {
			return this.getProductUsagesByProductCaller.CreateCall<ProductEntryReport>(new object[]{date, product, departments});
		}

		/// <summary>
		/// One DateInfo in; decimal per Product out.
		/// </summary>
		public IServiceMethodCall<System.Collections.Generic.Dictionary<Product, System.Decimal>> GetProductsBalanceForDate(DateInfo date) {
			return this.getProductsBalanceForDateCaller.CreateCall<System.Collections.Generic.Dictionary<Product,System.Decimal>>(new object[]{date});
		}

		/// <summary>
		/// Same shape as GetPreparedProductsOnStore but bound to getProductsOnStore.
		/// </summary>
		public IServiceMethodCall<System.Collections.Generic.HashSet<Product>> GetProductsOnStore(System.Nullable<System.DateTime> date, Store store) {
			return this.getProductsOnStoreCaller.CreateCall<System.Collections.Generic.HashSet<Product>>(new object[]{date, store});
		}

		/// <summary>
		/// Three values: date, stores, flag.
		/// </summary>
		public IServiceMethodCall<System.Collections.Generic.Dictionary<Product, EvaluableDecimalValue>> GetSlidingAvgProductCosts(System.Nullable<System.DateTime> date, System.Collections.Generic.ICollection<Store> stores, System.Boolean withEstimatedPurchasePrices) {
			return this.getSlidingAvgProductCostsCaller.CreateCall<System.Collections.Generic.Dictionary<Product,EvaluableDecimalValue>>(new object[]{date, stores, withEstimatedPurchasePrices});
		}

		/// <summary>
		/// Four values: date, stores, products, flag.
		/// </summary>
		public IServiceMethodCall<System.Collections.Generic.Dictionary<Product, EvaluableDecimalValue>> GetSlidingAvgProductCostsForProducts(System.Nullable<System.DateTime> date, System.Collections.Generic.ICollection<Store> stores, System.Collections.Generic.ICollection<Product> products, System.Boolean withEstimatedPurchasePrices) {
			return this.getSlidingAvgProductCostsForProductsCaller.CreateCall<System.Collections.Generic.Dictionary<Product,EvaluableDecimalValue>>(new object[]{date, stores, products, withEstimatedPurchasePrices});
		}

		/// <summary>
		/// For timestamp T and store S the array is {T, S}; the result is a single StoreBalance.
		/// </summary>
		public IServiceMethodCall<StoreBalance> GetStoreBalance(System.Nullable<System.DateTime> timestamp, Store store) {
			return this.getStoreBalanceCaller.CreateCall<StoreBalance>(new object[]{timestamp, store});
		}

		/// <summary>
		/// Adds the product collection as third element to the GetStoreBalance array.
		/// </summary>
		public IServiceMethodCall<StoreBalance> GetStoreProductsBalance(System.Nullable<System.DateTime> timestamp, Store store, System.Collections.Generic.ICollection<Product> products) {
			return this.getStoreProductsBalanceCaller.CreateCall<StoreBalance>(new object[]{timestamp, store, products});
		}

		/// <summary>
		/// The excluded id is the fourth element; a null id is sent as a null reference.
		/// </summary>
		public IServiceMethodCall<System.Collections.Generic.Dictionary<Product, System.Decimal>> GetStoreTurnoverForProductsExceptDocument(System.Nullable<System.DateTime> dateFrom, Store store, System.Collections.Generic.ICollection<Product> products, System.Nullable<System.Guid> excludedDocumentId) {
			return this.getStoreTurnoverForProductsExceptDocumentCaller.CreateCall<System.Collections.Generic.Dictionary<Product,System.Decimal>>(new object[]{dateFrom, store, products, excludedDocumentId});
		}

		/// <summary>
		/// Two values, timestamp then documentId.
		/// </summary>
		public IServiceMethodCall<StoresProductsBalance> GetStoresBalanceExceptDocument(System.Nullable<System.DateTime> timestamp, System.Nullable<System.Guid> documentId) {
			return this.getStoresBalanceExceptDocumentCaller.CreateCall<StoresProductsBalance>(new object[]{timestamp, documentId});
		}

		/// <summary>
		/// Four values: timestamp, documentId, stores, products.
		/// </summary>
		public IServiceMethodCall<StoresProductsBalance> GetStoresBalanceExceptDocumentForProducts(System.Nullable<System.DateTime> timestamp, System.Nullable<System.Guid> documentId, System.Collections.Generic.ICollection<Store> stores, System.Collections.Generic.ICollection<Product> products) {
			return this.getStoresBalanceExceptDocumentForProductsCaller.CreateCall<StoresProductsBalance>(new object[]{timestamp, documentId, stores, products});
		}

		/// <summary>
		/// A one-element array with only the timestamp.
		/// </summary>
		public IServiceMethodCall<StoresProductsBalance> GetStoresProductsBalance(System.Nullable<System.DateTime> timestamp) {
			return this.getStoresProductsBalanceCaller.CreateCall<StoresProductsBalance>(new object[]{timestamp});
		}

		/// <summary>
		/// timestamp, stores, products; no document is excluded in this variant.
		/// </summary>
		public IServiceMethodCall<StoresProductsBalance> GetStoresProductsBalanceForStoresProducts(System.Nullable<System.DateTime> timestamp, System.Collections.Generic.ICollection<Store> stores, System.Collections.Generic.ICollection<Product> products) {
			return this.getStoresProductsBalanceForStoresProductsCaller.CreateCall<StoresProductsBalance>(new object[]{timestamp, stores, products});
		}

		/// <summary>
		/// DateInfo in, StoresProductsBalance out, the same result type as the timestamp-based
		/// balance calls.
		/// </summary>
		public IServiceMethodCall<StoresProductsBalance> GetStoresProductsBalanceReportForDate(DateInfo date) {
			return this.getStoresProductsBalanceReportForDateCaller.CreateCall<StoresProductsBalance>(new object[]{date});
		}

		/// <summary>
		/// The only write call here with a typed result; it returns the StoreInfo produced by the
		/// call, which may differ from the one passed in.
		/// </summary>
		public IServiceMethodCall<StoreInfo> SaveOrUpdateStoreInfo(StoreInfo storeInfo) {
			return this.saveOrUpdateStoreInfoCaller.CreateCall<StoreInfo>(new object[]{storeInfo});
		}

		/// <summary>
		/// Mirrors DeleteStore with the same single Store argument and object as the result type.
		/// </summary>
		public IServiceMethodCall<object> UndeleteStore(Store store) {
			return this.undeleteStoreCaller.CreateCall<object>(new object[]{store});
		}

#pragma warning disable 612

		/// <summary>
		/// This block of callback overloads sits between directives that suppress warning 612, the
		/// compiler warning for using a member marked Obsolete without a message, so such uses in
		/// these methods compile silently. Each one takes errorHandler before resultHandler but
		/// passes them to CallAsync as resultHandler then errorHandler; keep that swap when adding
		/// an operation.
		/// </summary>
		public void
			ComputeProductCostPricesByDepartment(DepartmentEntity department,
				System.Boolean withEstimatedPurchasePrices,
				AsyncErrorHandler errorHandler,
				Action<System.Collections.Generic.Dictionary<Product, ProductCostAndOutput>> resultHandler) {
				// The generic argument of CallAsync sets the type the resultHandler receives; it
				// matches the Action parameter type declared above.
				computeProductCostPricesByDepartmentCaller.CallAsync<System.Collections.Generic.Dictionary<Product, ProductCostAndOutput>>(new object[] { department, withEstimatedPurchasePrices }, resultHandler, errorHandler);
			}

		/// <summary>
		/// Same array as the IServiceMethodCall overload, with the handler pair appended as
		/// separate CallAsync arguments rather than array elements.
		/// </summary>
		public void
			CreateInternalTransfersForStores(System.Collections.Generic.List<GoodRecord> goodRecords,
				DepartmentEntity department,
				Store defaultStore,
				AsyncErrorHandler errorHandler,
				Action<System.Collections.Generic.Dictionary<Store, InternalTransfer>> resultHandler) {
				createInternalTransfersForStoresCaller.CallAsync<System.Collections.Generic.Dictionary<Store, InternalTransfer>>(new object[] { goodRecords, department, defaultStore }, resultHandler, errorHandler);
			}

		/// <summary>
		/// An operation with no result uses the non-generic CallAsync and a plain Action, so the
		/// handler receives no value.
		/// </summary>
		public void
			CreateOrUpdateCertificate(Brarovo.Framework.Data.ByValue<Certificate> certificate,
				AsyncErrorHandler errorHandler,
				Action resultHandler) {
				// Only the certificate wrapper goes in the array; the handlers are never part of
				// the argument list sent to the caller.
				createOrUpdateCertificateCaller.CallAsync(new object[] { certificate }, resultHandler, errorHandler);
			}

		/// <summary>
		/// Non-generic CallAsync again; the delete flag is the second array element.
		/// </summary>
		public void
			DeleteCertificate(Certificate certificate,
				System.Boolean delete,
				AsyncErrorHandler errorHandler,
				Action resultHandler) {
				deleteCertificateCaller.CallAsync(new object[] { certificate, delete }, resultHandler, errorHandler);
			}

		/// <summary>
		/// No result, so resultHandler is a parameterless Action.
		/// </summary>
		public void
			DeleteStore(Store store,
				AsyncErrorHandler errorHandler,
				Action resultHandler) {
				deleteStoreCaller.CallAsync(new object[] { store }, resultHandler, errorHandler);
			}

		/// <summary>
		/// The three operation arguments form the array; the comment string is last.
		/// </summary>
		public void
			DistributeInventoryShortage(System.Nullable<System.Guid> inventoryId,
				System.Collections.Generic.Dictionary<User, System.Decimal> users,
				System.String comment,
				AsyncErrorHandler errorHandler,
				Action resultHandler) {
				distributeInventoryShortageCaller.CallAsync(new object[] { inventoryId, users, comment }, resultHandler, errorHandler);
			}

		/// <summary>
		/// The key set comes first in the array here as in the other overloads for this operation.
		/// </summary>
		public void
			GetCostPricesByDateForPairs(System.Collections.Generic.HashSet<ProductSizeStoreKey> keys,
				System.Nullable<System.DateTime> date,
				System.Boolean withEstimatedPurchasePrices,
				AsyncErrorHandler errorHandler,
				Action<System.Collections.Generic.Dictionary<ProductSizeStoreKey, EvaluableDecimalValue>> resultHandler) {
				getCostPricesByDateForPairsCaller.CallAsync<System.Collections.Generic.Dictionary<ProductSizeStoreKey, EvaluableDecimalValue>>(new object[] { keys, date, withEstimatedPurchasePrices }, resultHandler, errorHandler);
			}

		/// <summary>
		/// Four array values, then the handlers; the handler receives a Dictionary&lt;Product,
		/// EvaluableDecimalValue&gt;.
		/// </summary>
		public void
			GetCostPricesByDateForProducts(System.Nullable<System.DateTime> date,
				Store store,
				System.Collections.Generic.ICollection<Product> products,
				System.Boolean withEstimatedPurchasePrices,
				AsyncErrorHandler errorHandler,
				Action<System.Collections.Generic.Dictionary<Product, EvaluableDecimalValue>> resultHandler) {
				getCostPricesByDateForProductsCaller.CallAsync<System.Collections.Generic.Dictionary<Product, EvaluableDecimalValue>>(new object[] { date, store, products, withEstimatedPurchasePrices }, resultHandler, errorHandler);
			}

		/// <summary>
		/// Both dates are sent in order; the handler gets the list of per-Product dictionaries.
		/// </summary>
		public void
			GetCostPricesByDepartments(System.Nullable<System.DateTime> dateOne,
				System.Nullable<System.DateTime> dateTwo,
				System.Collections.Generic.HashSet<DepartmentEntity> departments,
				System.Boolean withEstimatedPurchasePrices,
				AsyncErrorHandler errorHandler,
				Action<System.Collections.Generic.List<System.Collections.Generic.Dictionary<Product, CostPriceChangeItem>>> resultHandler) {
				getCostPricesByDepartmentsCaller.CallAsync<System.Collections.Generic.List<System.Collections.Generic.Dictionary<Product, CostPriceChangeItem>>>(new object[] { dateOne, dateTwo, departments, withEstimatedPurchasePrices }, resultHandler, errorHandler);
			}

		/// <summary>
		/// Same array order as GetCostPricesByDateForProducts, bound to the ingredient-wise caller.
		/// </summary>
		public void
			GetIngredientWiseProductCostsForProducts(System.Nullable<System.DateTime> date,
				Store store,
				System.Collections.Generic.ICollection<Product> products,
				System.Boolean withEstimatedPurchasePrices,
				AsyncErrorHandler errorHandler,
				Action<System.Collections.Generic.Dictionary<Product, EvaluableDecimalValue>> resultHandler) {
				getIngredientWiseProductCostsForProductsCaller.CallAsync<System.Collections.Generic.Dictionary<Product, EvaluableDecimalValue>>(new object[] { date, store, products, withEstimatedPurchasePrices }, resultHandler, errorHandler);
			}

		/// <summary>
		/// Single-id array; the handler receives a List&lt;PenaltyOrBonusTransaction&gt;.
		/// </summary>
		public void
			GetInventoryPenalties(System.Nullable<System.Guid> inventoryId,
				AsyncErrorHandler errorHandler,
				Action<System.Collections.Generic.List<PenaltyOrBonusTransaction>> resultHandler) {
				getInventoryPenaltiesCaller.CallAsync<System.Collections.Generic.List<PenaltyOrBonusTransaction>>(new object[] { inventoryId }, resultHandler, errorHandler);
			}

		/// <summary>
		/// The handler receives the two-level Store and Product dictionary.
		/// </summary>
		public void
			GetLastProductCostsByStores(System.Nullable<System.DateTime> date,
				System.Collections.Generic.ICollection<Store> stores,
				AsyncErrorHandler errorHandler,
				Action<System.Collections.Generic.Dictionary<Store, System.Collections.Generic.Dictionary<Product, EvaluableDecimalValue>>> resultHandler) {
				getLastProductCostsByStoresCaller.CallAsync<System.Collections.Generic.Dictionary<Store, System.Collections.Generic.Dictionary<Product, EvaluableDecimalValue>>>(new object[] { date, stores }, resultHandler, errorHandler);
			}

		/// <summary>
		/// Date-only array; the handler receives values grouped by DepartmentEntity.
		/// </summary>
		public void
			GetNonEstimatedProductsCost(System.Nullable<System.DateTime> date,
				AsyncErrorHandler errorHandler,
				Action<System.Collections.Generic.Dictionary<DepartmentEntity, System.Collections.Generic.Dictionary<Product, EvaluableDecimalValue>>> resultHandler) {
				getNonEstimatedProductsCostCaller.CallAsync<System.Collections.Generic.Dictionary<DepartmentEntity, System.Collections.Generic.Dictionary<Product, EvaluableDecimalValue>>>(new object[] { date }, resultHandler, errorHandler);
			}

		/// <summary>
		/// Handler receives decimals per Product, not EvaluableDecimalValue.
		/// </summary>
		public void
			GetNonEstimatedSlidingProductCosts(System.Nullable<System.DateTime> date,
				System.Collections.Generic.ICollection<Store> stores,
				AsyncErrorHandler errorHandler,
				Action<System.Collections.Generic.Dictionary<Product, System.Decimal>> resultHandler) {
				getNonEstimatedSlidingProductCostsCaller.CallAsync<System.Collections.Generic.Dictionary<Product, System.Decimal>>(new object[] { date, stores }, resultHandler, errorHandler);
			}

		/// <summary>
		/// Adds products as third array element to the previous overload's array.
		/// </summary>
		public void
			GetNonEstimatedSlidingProductCostsForProducts(System.Nullable<System.DateTime> date,
				System.Collections.Generic.ICollection<Store> stores,
				System.Collections.Generic.ICollection<Product> products,
				AsyncErrorHandler errorHandler,
				Action<System.Collections.Generic.Dictionary<Product, System.Decimal>> resultHandler) {
				getNonEstimatedSlidingProductCostsForProductsCaller.CallAsync<System.Collections.Generic.Dictionary<Product, System.Decimal>>(new object[] { date, stores, products }, resultHandler, errorHandler);
			}

		/// <summary>
		/// departments stays an ICollection here, as registered.
		/// </summary>
		public void
			GetOperatingCostsForDateAndDepartments(System.Nullable<System.DateTime> date,
				System.Collections.Generic.ICollection<DepartmentEntity> departments,
				AsyncErrorHandler errorHandler,
				Action<System.Collections.Generic.Dictionary<DepartmentEntity, System.Collections.Generic.Dictionary<Product, EvaluableDecimalValue>>> resultHandler) {
				getOperatingCostsForDateAndDepartmentsCaller.CallAsync<System.Collections.Generic.Dictionary<DepartmentEntity, System.Collections.Generic.Dictionary<Product, EvaluableDecimalValue>>>(new object[] { date, departments }, resultHandler, errorHandler);
			}

		/// <summary>
		/// Handler receives a HashSet&lt;Product&gt;.
		/// </summary>
		public void
			GetPreparedProductsOnStore(System.Nullable<System.DateTime> date,
				Store store,
				AsyncErrorHandler errorHandler,
				Action<System.Collections.Generic.HashSet<Product>> resultHandler) {
				getPreparedProductsOnStoreCaller.CallAsync<System.Collections.Generic.HashSet<Product>>(new object[] { date, store }, resultHandler, errorHandler);
			}

		/// <summary>
		/// Four array values ending with the estimate flag.
		/// </summary>
		public void
			GetProductCostPricesByAssemblyChartsAndDate(DepartmentEntity department,
				AssemblyChart assemblyChart,
				System.Nullable<System.DateTime> date,
				System.Boolean withEstimatedPurchasePrices,
				AsyncErrorHandler errorHandler,
				Action<System.Collections.Generic.Dictionary<Product, ProductCostAndOutput>> resultHandler) {
				getProductCostPricesByAssemblyChartsAndDateCaller.CallAsync<System.Collections.Generic.Dictionary<Product, ProductCostAndOutput>>(new object[] { department, assemblyChart, date, withEstimatedPurchasePrices }, resultHandler, errorHandler);
			}

		/// <summary>
		/// Two array values, department then flag.
		/// </summary>
		public void
			GetProductCostPricesByDepartment(DepartmentEntity department,
				System.Boolean withEstimatedPurchasePrices,
				AsyncErrorHandler errorHandler,
				Action<System.Collections.Generic.Dictionary<Product, ProductCostAndOutput>> resultHandler) {
				getProductCostPricesByDepartmentCaller.CallAsync<System.Collections.Generic.Dictionary<Product, ProductCostAndOutput>>(new object[] { department, withEstimatedPurchasePrices }, resultHandler, errorHandler);
			}

		/// <summary>
		/// Handler receives an ICollection&lt;Product&gt;.
		/// </summary>
		public void
			GetProductUsages(System.Nullable<System.DateTime> date,
				System.Collections.Generic.ICollection<Product> products,
				System.Collections.Generic.HashSet<DepartmentEntity> departments,
				AsyncErrorHandler errorHandler,
				Action<System.Collections.Generic.ICollection<Product>> resultHandler) {
				getProductUsagesCaller.CallAsync<System.Collections.Generic.ICollection<Product>>(new object[] { date, products, departments }, resultHandler, errorHandler);
			}

		/// <summary>
		/// DateInfo is the first array element; the handler gets a ProductEntryReport.
		/// </summary>
		public void
			GetProductUsagesByProduct(DateInfo date,
				Product product,
				System.Collections.Generic.HashSet<DepartmentEntity> departments,
				AsyncErrorHandler errorHandler,
				Action<ProductEntryReport> resultHandler) {
				getProductUsagesByProductCaller.CallAsync<ProductEntryReport>(new object[] { date, product, departments }, resultHandler, errorHandler);
			}

		/// <summary>
		/// Single DateInfo array; handler receives decimals per Product.
		/// </summary>
		public void
			GetProductsBalanceForDate(DateInfo date,
				AsyncErrorHandler errorHandler,
				Action<System.Collections.Generic.Dictionary<Product, System.Decimal>> resultHandler) {
				getProductsBalanceForDateCaller.CallAsync<System.Collections.Generic.Dictionary<Product, System.Decimal>>(new object[] { date }, resultHandler, errorHandler);
			}

		/// <summary>
		/// date and store, in that order.
		/// </summary>
		public void
			GetProductsOnStore(System.Nullable<System.DateTime> date,
				Store store,
				AsyncErrorHandler errorHandler,
				Action<System.Collections.Generic.HashSet<Product>> resultHandler) {
				getProductsOnStoreCaller.CallAsync<System.Collections.Generic.HashSet<Product>>(new object[] { date, store }, resultHandler, errorHandler);
			}

		/// <summary>
		/// date, stores, flag.
		/// </summary>
		public void
			GetSlidingAvgProductCosts(System.Nullable<System.DateTime> date,
				System.Collections.Generic.ICollection<Store> stores,
				System.Boolean withEstimatedPurchasePrices,
				AsyncErrorHandler errorHandler,
				Action<System.Collections.Generic.Dictionary<Product, EvaluableDecimalValue>> resultHandler) {
				getSlidingAvgProductCostsCaller.CallAsync<System.Collections.Generic.Dictionary<Product, EvaluableDecimalValue>>(new object[] { date, stores, withEstimatedPurchasePrices }, resultHandler, errorHandler);
			}

		/// <summary>
		/// date, stores, products, flag.
		/// </summary>
		public void
			GetSlidingAvgProductCostsForProducts(System.Nullable<System.DateTime> date,
				System.Collections.Generic.ICollection<Store> stores,
				System.Collections.Generic.ICollection<Product> products,
				System.Boolean withEstimatedPurchasePrices,
				AsyncErrorHandler errorHandler,
				Action<System.Collections.Generic.Dictionary<Product, EvaluableDecimalValue>> resultHandler) {
				getSlidingAvgProductCostsForProductsCaller.CallAsync<System.Collections.Generic.Dictionary<Product, EvaluableDecimalValue>>(new object[] { date, stores, products, withEstimatedPurchasePrices }, resultHandler, errorHandler);
			}

		/// <summary>
		/// timestamp then store; the handler gets a StoreBalance.
		/// </summary>
		public void
			GetStoreBalance(System.Nullable<System.DateTime> timestamp,
				Store store,
				AsyncErrorHandler errorHandler,
				Action<StoreBalance> resultHandler) {
				getStoreBalanceCaller.CallAsync<StoreBalance>(new object[] { timestamp, store }, resultHandler, errorHandler);
			}

		/// <summary>
		/// timestamp, store, products.
		/// </summary>
		public void
			GetStoreProductsBalance(System.Nullable<System.DateTime> timestamp,
				Store store,
				System.Collections.Generic.ICollection<Product> products,
				AsyncErrorHandler errorHandler,
				Action<StoreBalance> resultHandler) {
				getStoreProductsBalanceCaller.CallAsync<StoreBalance>(new object[] { timestamp, store, products }, resultHandler, errorHandler);
			}

		/// <summary>
		/// dateFrom, store, products, excludedDocumentId.
		/// </summary>
		public void
			GetStoreTurnoverForProductsExceptDocument(System.Nullable<System.DateTime> dateFrom,
				Store store,
				System.Collections.Generic.ICollection<Product> products,
				System.Nullable<System.Guid> excludedDocumentId,
				AsyncErrorHandler errorHandler,
				Action<System.Collections.Generic.Dictionary<Product, System.Decimal>> resultHandler) {
				getStoreTurnoverForProductsExceptDocumentCaller.CallAsync<System.Collections.Generic.Dictionary<Product, System.Decimal>>(new object[] { dateFrom, store, products, excludedDocumentId }, resultHandler, errorHandler);
			}

		/// <summary>
		/// timestamp then documentId.
		/// </summary>
		public void
			GetStoresBalanceExceptDocument(System.Nullable<System.DateTime> timestamp,
				System.Nullable<System.Guid> documentId,
				AsyncErrorHandler errorHandler,
				Action<StoresProductsBalance> resultHandler) {
				getStoresBalanceExceptDocumentCaller.CallAsync<StoresProductsBalance>(new object[] { timestamp, documentId }, resultHandler, errorHandler);
			}

		/// <summary>
		/// timestamp, documentId, stores, products.
		/// </summary>
		public void
			GetStoresBalanceExceptDocumentForProducts(System.Nullable<System.DateTime> timestamp,
				System.Nullable<System.Guid> documentId,
				System.Collections.Generic.ICollection<Store> stores,
				System.Collections.Generic.ICollection<Product> products,
				AsyncErrorHandler errorHandler,
				Action<StoresProductsBalance> resultHandler) {
				getStoresBalanceExceptDocumentForProductsCaller.CallAsync<StoresProductsBalance>(new object[] { timestamp, documentId, stores, products }, resultHandler, errorHandler);
			}

		/// <summary>
		/// Timestamp only.
		/// </summary>
		public void
			GetStoresProductsBalance(System.Nullable<System.DateTime> timestamp,
				AsyncErrorHandler errorHandler,
				Action<StoresProductsBalance> resultHandler) {
				getStoresProductsBalanceCaller.CallAsync<StoresProductsBalance>(new object[] { timestamp }, resultHandler, errorHandler);
			}

		/// <summary>
		/// timestamp, stores, products.
		/// </summary>
		public void
			GetStoresProductsBalanceForStoresProducts(System.Nullable<System.DateTime> timestamp,
				System.Collections.Generic.ICollection<Store> stores,
				System.Collections.Generic.ICollection<Product> products,
				AsyncErrorHandler errorHandler,
				Action<StoresProductsBalance> resultHandler) {
				getStoresProductsBalanceForStoresProductsCaller.CallAsync<StoresProductsBalance>(new object[] { timestamp, stores, products }, resultHandler, errorHandler);
			}

		/// <summary>
		/// DateInfo only; handler receives a StoresProductsBalance.
		/// </summary>
		public void
			GetStoresProductsBalanceReportForDate(DateInfo date,
				AsyncErrorHandler errorHandler,
				Action<StoresProductsBalance> resultHandler) {
				getStoresProductsBalanceReportForDateCaller.CallAsync<StoresProductsBalance>(new object[] { date }, resultHandler, errorHandler);
			}

		/// <summary>
		/// Generic CallAsync, because this operation returns the saved StoreInfo to the handler.
		/// </summary>
		public void
			SaveOrUpdateStoreInfo(StoreInfo storeInfo,
				AsyncErrorHandler errorHandler,
				Action<StoreInfo> resultHandler) {
				saveOrUpdateStoreInfoCaller.CallAsync<StoreInfo>(new object[] { storeInfo }, resultHandler, errorHandler);
			}

		/// <summary>
		/// Non-generic CallAsync, like DeleteStore, since nothing is returned.
		/// </summary>
		public void
			UndeleteStore(Store store,
				AsyncErrorHandler errorHandler,
				Action resultHandler) {
				undeleteStoreCaller.CallAsync(new object[] { store }, resultHandler, errorHandler);
			}

#pragma warning restore 612

		/// <summary>
		/// Task-based overload: asyncState and requestTimeout are passed to Call as separate
		/// arguments after the array, not inside it. A null requestTimeout, the default, is
		/// forwarded unchanged. The Task&lt;T&gt; result type matches the type argument given to
		/// Call.
		/// </summary>
		public Task<System.Collections.Generic.Dictionary<Product, ProductCostAndOutput>> ComputeProductCostPricesByDepartment(
			DepartmentEntity department,
			bool withEstimatedPurchasePrices,
			object asyncState,
			TimeSpan? requestTimeout = null) {
			// Same {department, withEstimatedPurchasePrices} array as the other two overloads of
			// this operation.
			return computeProductCostPricesByDepartmentCaller.Call<System.Collections.Generic.Dictionary<Product, ProductCostAndOutput>>(new object[]{department, withEstimatedPurchasePrices}, asyncState, requestTimeout);
		}

		/// <summary>
		/// goodRecords, department and defaultStore go into the array; asyncState travels beside
		/// it.
		/// </summary>
		public Task<System.Collections.Generic.Dictionary<Store, InternalTransfer>> CreateInternalTransfersForStores(
			System.Collections.Generic.List<GoodRecord> goodRecords,
			DepartmentEntity department,
			Store defaultStore,
			object asyncState,
			TimeSpan? requestTimeout = null) {
			return createInternalTransfersForStoresCaller.Call<System.Collections.Generic.Dictionary<Store, InternalTransfer>>(new object[]{goodRecords, department, defaultStore}, asyncState, requestTimeout);
		}

		/// <summary>
		/// With no result, the Task is typed as Task&lt;object&gt; via Call&lt;object&gt;, not as a
		/// plain Task.
		/// </summary>
		public Task<object> CreateOrUpdateCertificate(
			Brarovo.Framework.Data.ByValue<Certificate> certificate,
			object asyncState,
			TimeSpan? requestTimeout = null) {
			return createOrUpdateCertificateCaller.Call<object>(new object[]{certificate}, asyncState, requestTimeout);
		}

		/// <summary>
		/// The delete flag is passed as a C# bool, the same type as System.Boolean in the other
		/// overloads.
		/// </summary>
		public Task<object> DeleteCertificate(
			Certificate certificate,
			bool delete,
			object asyncState,
			TimeSpan? requestTimeout = null) {
			return deleteCertificateCaller.Call<object>(new object[]{certificate, delete}, asyncState, requestTimeout);
		}

		/// <summary>
		/// One-element array plus state and optional timeout.
		/// </summary>
		public Task<object> DeleteStore(
			Store store,
			object asyncState,
			TimeSpan? requestTimeout = null) {
			return deleteStoreCaller.Call<object>(new object[]{store}, asyncState, requestTimeout);
		}

		/// <summary>
		/// comment is typed string here and System.String in the other overloads, which is the same
		/// type.
		/// </summary>
		public Task<object> DistributeInventoryShortage(
			System.Nullable<System.Guid> inventoryId,
			System.Collections.Generic.Dictionary<User, System.Decimal> users,
			string comment,
			object asyncState,
			TimeSpan? requestTimeout = null) {
			return distributeInventoryShortageCaller.Call<object>(new object[]{inventoryId, users, comment}, asyncState, requestTimeout);
		}

		/// <summary>
		/// Key set first in the array, as registered.
		/// </summary>
		public Task<System.Collections.Generic.Dictionary<ProductSizeStoreKey, EvaluableDecimalValue>> GetCostPricesByDateForPairs(
			System.Collections.Generic.HashSet<ProductSizeStoreKey> keys,
			System.Nullable<System.DateTime> date,
			bool withEstimatedPurchasePrices,
			object asyncState,
			TimeSpan? requestTimeout = null) {
			return getCostPricesByDateForPairsCaller.Call<System.Collections.Generic.Dictionary<ProductSizeStoreKey, EvaluableDecimalValue>>(new object[]{keys, date, withEstimatedPurchasePrices}, asyncState, requestTimeout);
		}

		/// <summary>
		/// Four array values; the Task yields EvaluableDecimalValue per Product.
		/// </summary>
		public Task<System.Collections.Generic.Dictionary<Product, EvaluableDecimalValue>> GetCostPricesByDateForProducts(
			System.Nullable<System.DateTime> date,
			Store store,
			System.Collections.Generic.ICollection<Product> products,
			bool withEstimatedPurchasePrices,
			object asyncState,
			TimeSpan? requestTimeout = null) {
			return getCostPricesByDateForProductsCaller.Call<System.Collections.Generic.Dictionary<Product, EvaluableDecimalValue>>(new object[]{date, store, products, withEstimatedPurchasePrices}, asyncState, requestTimeout);
		}

		/// <summary>
		/// Both dates are sent; the Task yields the list of per-Product dictionaries.
		/// </summary>
		public Task<System.Collections.Generic.List<System.Collections.Generic.Dictionary<Product, CostPriceChangeItem>>> GetCostPricesByDepartments(
			System.Nullable<System.DateTime> dateOne,
			System.Nullable<System.DateTime> dateTwo,
			System.Collections.Generic.HashSet<DepartmentEntity> departments,
			bool withEstimatedPurchasePrices,
			object asyncState,
			TimeSpan? requestTimeout = null) {
			return getCostPricesByDepartmentsCaller.Call<System.Collections.Generic.List<System.Collections.Generic.Dictionary<Product, CostPriceChangeItem>>>(new object[]{dateOne, dateTwo, departments, withEstimatedPurchasePrices}, asyncState, requestTimeout);
		}

		/// <summary>
		/// Same order as GetCostPricesByDateForProducts.
		/// </summary>
		public Task<System.Collections.Generic.Dictionary<Product, EvaluableDecimalValue>> GetIngredientWiseProductCostsForProducts(
			System.Nullable<System.DateTime> date,
			Store store,
			System.Collections.Generic.ICollection<Product> products,
			bool withEstimatedPurchasePrices,
			object asyncState,
			TimeSpan? requestTimeout = null) {
			return getIngredientWiseProductCostsForProductsCaller.Call<System.Collections.Generic.Dictionary<Product, EvaluableDecimalValue>>(new object[]{date, store, products, withEstimatedPurchasePrices}, asyncState, requestTimeout);
		}

		/// <summary>
		/// Single id; the Task yields a list of PenaltyOrBonusTransaction.
		/// </summary>
		public Task<System.Collections.Generic.List<PenaltyOrBonusTransaction>> GetInventoryPenalties(
			System.Nullable<System.Guid> inventoryId,
			object asyncState,
			TimeSpan? requestTimeout = null) {
			return getInventoryPenaltiesCaller.Call<System.Collections.Generic.List<PenaltyOrBonusTransaction>>(new object[]{inventoryId}, asyncState, requestTimeout);
		}

		/// <summary>
		/// The Task yields the nested Store and Product dictionary.
		/// </summary>
		public Task<System.Collections.Generic.Dictionary<Store, System.Collections.Generic.Dictionary<Product, EvaluableDecimalValue>>> GetLastProductCostsByStores(
			System.Nullable<System.DateTime> date,
			System.Collections.Generic.ICollection<Store> stores,
			object asyncState,
			TimeSpan? requestTimeout = null) {
			return getLastProductCostsByStoresCaller.Call<System.Collections.Generic.Dictionary<Store, System.Collections.Generic.Dictionary<Product, EvaluableDecimalValue>>>(new object[]{date, stores}, asyncState, requestTimeout);
		}

		/// <summary>
		/// Date only; the Task yields values grouped by DepartmentEntity.
		/// </summary>
		public Task<System.Collections.Generic.Dictionary<DepartmentEntity, System.Collections.Generic.Dictionary<Product, EvaluableDecimalValue>>> GetNonEstimatedProductsCost(
			System.Nullable<System.DateTime> date,
			object asyncState,
			TimeSpan? requestTimeout = null) {
			return getNonEstimatedProductsCostCaller.Call<System.Collections.Generic.Dictionary<DepartmentEntity, System.Collections.Generic.Dictionary<Product, EvaluableDecimalValue>>>(new object[]{date}, asyncState, requestTimeout);
		}

		/// <summary>
		/// The Task yields plain decimal values per Product.
		/// </summary>
		public Task<System.Collections.Generic.Dictionary<Product, decimal>> GetNonEstimatedSlidingProductCosts(
			System.Nullable<System.DateTime> date,
			System.Collections.Generic.ICollection<Store> stores,
			object asyncState,
			TimeSpan? requestTimeout = null) {
			return getNonEstimatedSlidingProductCostsCaller.Call<System.Collections.Generic.Dictionary<Product, decimal>>(new object[]{date, stores}, asyncState, requestTimeout);
		}

		/// <summary>
		/// Adds products after stores.
		/// </summary>
		public Task<System.Collections.Generic.Dictionary<Product, decimal>> GetNonEstimatedSlidingProductCostsForProducts(
			System.Nullable<System.DateTime> date,
			System.Collections.Generic.ICollection<Store> stores,
			System.Collections.Generic.ICollection<Product> products,
			object asyncState,
			TimeSpan? requestTimeout = null) {
			return getNonEstimatedSlidingProductCostsForProductsCaller.Call<System.Collections.Generic.Dictionary<Product, decimal>>(new object[]{date, stores, products}, asyncState, requestTimeout);
		}

		/// <summary>
		/// departments as ICollection, second in the array.
		/// </summary>
		public Task<System.Collections.Generic.Dictionary<DepartmentEntity, System.Collections.Generic.Dictionary<Product, EvaluableDecimalValue>>> GetOperatingCostsForDateAndDepartments(
			System.Nullable<System.DateTime> date,
			System.Collections.Generic.ICollection<DepartmentEntity> departments,
			object asyncState,
			TimeSpan? requestTimeout = null) {
			return getOperatingCostsForDateAndDepartmentsCaller.Call<System.Collections.Generic.Dictionary<DepartmentEntity, System.Collections.Generic.Dictionary<Product, EvaluableDecimalValue>>>(new object[]{date, departments}, asyncState, requestTimeout);
		}

		/// <summary>
		/// The Task yields a HashSet&lt;Product&gt;.
		/// </summary>
		public Task<System.Collections.Generic.HashSet<Product>> GetPreparedProductsOnStore(
			System.Nullable<System.DateTime> date,
			Store store,
			object asyncState,
			TimeSpan? requestTimeout = null) {
			return getPreparedProductsOnStoreCaller.Call<System.Collections.Generic.HashSet<Product>>(new object[]{date, store}, asyncState, requestTimeout);
		}

		/// <summary>
		/// department, assemblyChart, date, flag.
		/// </summary>
		public Task<System.Collections.Generic.Dictionary<Product, ProductCostAndOutput>> GetProductCostPricesByAssemblyChartsAndDate(
			DepartmentEntity department,
			AssemblyChart assemblyChart,
			System.Nullable<System.DateTime> date,
			bool withEstimatedPurchasePrices,
			object asyncState,
			TimeSpan? requestTimeout = null) {
			return getProductCostPricesByAssemblyChartsAndDateCaller.Call<System.Collections.Generic.Dictionary<Product, ProductCostAndOutput>>(new object[]{department, assemblyChart, date, withEstimatedPurchasePrices}, asyncState, requestTimeout);
		}

		/// <summary>
		/// department then flag.
		/// </summary>
		public Task<System.Collections.Generic.Dictionary<Product, ProductCostAndOutput>> GetProductCostPricesByDepartment(
			DepartmentEntity department,
			bool withEstimatedPurchasePrices,
			object asyncState,
			TimeSpan? requestTimeout = null) {
			return getProductCostPricesByDepartmentCaller.Call<System.Collections.Generic.Dictionary<Product, ProductCostAndOutput>>(new object[]{department, withEstimatedPurchasePrices}, asyncState, requestTimeout);
		}

		/// <summary>
		/// The Task yields an ICollection&lt;Product&gt;.
		/// </summary>
		public Task<System.Collections.Generic.ICollection<Product>> GetProductUsages(
			System.Nullable<System.DateTime> date,
			System.Collections.Generic.ICollection<Product> products,
			System.Collections.Generic.HashSet<DepartmentEntity> departments,
			object asyncState,
			TimeSpan? requestTimeout = null) {
			return getProductUsagesCaller.Call<System.Collections.Generic.ICollection<Product>>(new object[]{date, products, departments}, asyncState, requestTimeout);
		}

		/// <summary>
		/// DateInfo, product, departments.
		/// </summary>
		public Task<ProductEntryReport> GetProductUsagesByProduct(
			DateInfo date,
			Product product,
			System.Collections.Generic.HashSet<DepartmentEntity> departments,
			object asyncState,
			TimeSpan? requestTimeout = null) {
			return getProductUsagesByProductCaller.Call<ProductEntryReport>(new object[]{date, product, departments}, asyncState, requestTimeout);
		}

		/// <summary>
		/// DateInfo only; decimals per Product.
		/// </summary>
		public Task<System.Collections.Generic.Dictionary<Product, decimal>> GetProductsBalanceForDate(
			DateInfo date,
			object asyncState,
			TimeSpan? requestTimeout = null) {
			return getProductsBalanceForDateCaller.Call<System.Collections.Generic.Dictionary<Product, decimal>>(new object[]{date}, asyncState, requestTimeout);
		}

		/// <summary>
		/// date then store.
		/// </summary>
		public Task<System.Collections.Generic.HashSet<Product>> GetProductsOnStore(
			System.Nullable<System.DateTime> date,
			Store store,
			object asyncState,
			TimeSpan? requestTimeout = null) {
			return getProductsOnStoreCaller.Call<System.Collections.Generic.HashSet<Product>>(new object[]{date, store}, asyncState, requestTimeout);
		}

		/// <summary>
		/// date, stores, flag.
		/// </summary>
		public Task<System.Collections.Generic.Dictionary<Product, EvaluableDecimalValue>> GetSlidingAvgProductCosts(
			System.Nullable<System.DateTime> date,
			System.Collections.Generic.ICollection<Store> stores,
			bool withEstimatedPurchasePrices,
			object asyncState,
			TimeSpan? requestTimeout = null) {
			return getSlidingAvgProductCostsCaller.Call<System.Collections.Generic.Dictionary<Product, EvaluableDecimalValue>>(new object[]{date, stores, withEstimatedPurchasePrices}, asyncState, requestTimeout);
		}

		/// <summary>
		/// date, stores, products, flag.
		/// </summary>
		public Task<System.Collections.Generic.Dictionary<Product, EvaluableDecimalValue>> GetSlidingAvgProductCostsForProducts(
			System.Nullable<System.DateTime> date,
			System.Collections.Generic.ICollection<Store> stores,
			System.Collections.Generic.ICollection<Product> products,
			bool withEstimatedPurchasePrices,
			object asyncState,
			TimeSpan? requestTimeout = null) {
			return getSlidingAvgProductCostsForProductsCaller.Call<System.Collections.Generic.Dictionary<Product, EvaluableDecimalValue>>(new object[]{date, stores, products, withEstimatedPurchasePrices}, asyncState, requestTimeout);
		}

		/// <summary>
		/// timestamp then store; the Task yields a StoreBalance.
		/// </summary>
		public Task<StoreBalance> GetStoreBalance(
			System.Nullable<System.DateTime> timestamp,
			Store store,
			object asyncState,
			TimeSpan? requestTimeout = null) {
			return getStoreBalanceCaller.Call<StoreBalance>(new object[]{timestamp, store}, asyncState, requestTimeout);
		}

		/// <summary>
		/// timestamp, store, products.
		/// </summary>
		public Task<StoreBalance> GetStoreProductsBalance(
			System.Nullable<System.DateTime> timestamp,
			Store store,
			System.Collections.Generic.ICollection<Product> products,
			object asyncState,
			TimeSpan? requestTimeout = null) {
			return getStoreProductsBalanceCaller.Call<StoreBalance>(new object[]{timestamp, store, products}, asyncState, requestTimeout);
		}

		/// <summary>
		/// The excluded document id is the last array element.
		/// </summary>
		public Task<System.Collections.Generic.Dictionary<Product, decimal>> GetStoreTurnoverForProductsExceptDocument(
			System.Nullable<System.DateTime> dateFrom,
			Store store,
			System.Collections.Generic.ICollection<Product> products,
			System.Nullable<System.Guid> excludedDocumentId,
			object asyncState,
			TimeSpan? requestTimeout = null) {
			return getStoreTurnoverForProductsExceptDocumentCaller.Call<System.Collections.Generic.Dictionary<Product, decimal>>(new object[]{dateFrom, store, products, excludedDocumentId}, asyncState, requestTimeout);
		}

		/// <summary>
		/// timestamp then documentId.
		/// </summary>
		public Task<StoresProductsBalance> GetStoresBalanceExceptDocument(
			System.Nullable<System.DateTime> timestamp,
			System.Nullable<System.Guid> documentId,
			object asyncState,
			TimeSpan? requestTimeout = null) {
			return getStoresBalanceExceptDocumentCaller.Call<StoresProductsBalance>(new object[]{timestamp, documentId}, asyncState, requestTimeout);
		}

		/// <summary>
		/// timestamp, documentId, stores, products.
		/// </summary>
		public Task<StoresProductsBalance> GetStoresBalanceExceptDocumentForProducts(
			System.Nullable<System.DateTime> timestamp,
			System.Nullable<System.Guid> documentId,
			System.Collections.Generic.ICollection<Store> stores,
			System.Collections.Generic.ICollection<Product> products,
			object asyncState,
			TimeSpan? requestTimeout = null) {
			return getStoresBalanceExceptDocumentForProductsCaller.Call<StoresProductsBalance>(new object[]{timestamp, documentId, stores, products}, asyncState, requestTimeout);
		}

		/// <summary>
		/// Timestamp only.
		/// </summary>
		public Task<StoresProductsBalance> GetStoresProductsBalance(
			System.Nullable<System.DateTime> timestamp,
			object asyncState,
			TimeSpan? requestTimeout = null) {
			return getStoresProductsBalanceCaller.Call<StoresProductsBalance>(new object[]{timestamp}, asyncState, requestTimeout);
		}

		/// <summary>
		/// timestamp, stores, products.
		/// </summary>
		public Task<StoresProductsBalance> GetStoresProductsBalanceForStoresProducts(
			System.Nullable<System.DateTime> timestamp,
			System.Collections.Generic.ICollection<Store> stores,
			System.Collections.Generic.ICollection<Product> products,
			object asyncState,
			TimeSpan? requestTimeout = null) {
			return getStoresProductsBalanceForStoresProductsCaller.Call<StoresProductsBalance>(new object[]{timestamp, stores, products}, asyncState, requestTimeout);
		}

		/// <summary>
		/// DateInfo only.
		/// </summary>
		public Task<StoresProductsBalance> GetStoresProductsBalanceReportForDate(
			DateInfo date,
			object asyncState,
			TimeSpan? requestTimeout = null) {
			return getStoresProductsBalanceReportForDateCaller.Call<StoresProductsBalance>(new object[]{date}, asyncState, requestTimeout);
		}

		/// <summary>
		/// The Task yields the StoreInfo returned by the operation.
		/// </summary>
		public Task<StoreInfo> SaveOrUpdateStoreInfo(
			StoreInfo storeInfo,
			object asyncState,
			TimeSpan? requestTimeout = null) {
			return saveOrUpdateStoreInfoCaller.Call<StoreInfo>(new object[]{storeInfo}, asyncState, requestTimeout);
		}

		/// <summary>
		/// Task&lt;object&gt;, as for the other operations that return nothing.
		/// </summary>
		public Task<object> UndeleteStore(
			Store store,
			object asyncState,
			TimeSpan? requestTimeout = null) {
			return undeleteStoreCaller.Call<object>(new object[]{store}, asyncState, requestTimeout);
		}

	}
	
}
