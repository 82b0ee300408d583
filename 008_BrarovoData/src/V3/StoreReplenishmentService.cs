/*
 * Wraps the single remote calculateReplenishments method, which returns a collection of
 * DocumentReplenishmentDto, in three client forms: a call object, a callback call and a Task call.
 * The constructor registers ten named, typed arguments on one RemoteMethodCaller. Each overload
 * packs its ten parameters into an object array in exactly that order before delegating to the
 * caller.
 */
using Brarovo.Framework.Common.Services;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Brarovo.Framework.Common.XmlSerialization.DeserializationContexts;
using Brarovo.Framework.Common.XmlSerialization;

namespace Brarovo.Data.V3
{
    internal class StoreReplenishmentService : IStoreReplenishmentService {
        
        /// <summary>
        /// Created once in the constructor and shared by every call made through this instance.
        /// </summary>
        private readonly RemoteMethodCaller calculateReplenishmentsCaller;
        
        /// <summary>
        /// Four bool arguments are registered back to back, from excludeZeroAmounts through
        /// groupBySupplier, and a fifth comes last. A reordering mistake among them compiles
        /// cleanly and only shows up as values sent under the wrong names.
        /// </summary>
        internal StoreReplenishmentService() {
            this.calculateReplenishmentsCaller = new RemoteMethodCaller("StoreReplenishmentService", "calculateReplenishments");
            // date is registered as a nullable DateTime, so a caller may omit the date and the
            // array element becomes null.
            this.calculateReplenishmentsCaller.AddArg("date", typeof(System.Nullable<System.DateTime>));
            this.calculateReplenishmentsCaller.AddArg("supplier", typeof(User));
            this.calculateReplenishmentsCaller.AddArg("productsAndStores", typeof(System.Collections.Generic.ICollection<Brarovo.Framework.Data.Pair>));
            this.calculateReplenishmentsCaller.AddArg("excludeZeroAmounts", typeof(bool));
            this.calculateReplenishmentsCaller.AddArg("useSupplierPrices", typeof(bool));
            this.calculateReplenishmentsCaller.AddArg("groupByStore", typeof(bool));
            this.calculateReplenishmentsCaller.AddArg("groupBySupplier", typeof(bool));
            this.calculateReplenishmentsCaller.AddArg("type", typeof(StoreReplenishmentAlgorithmType));
            this.calculateReplenishmentsCaller.AddArg("averageAlgorithmParameters", typeof(AverageAlgorithmParameters));
            this.calculateReplenishmentsCaller.AddArg("includeStoreRemains", typeof(bool));
        }
        
        /// <summary>
        /// Returns the IServiceMethodCall built by CreateCall from the same ten-element array the
        /// other two overloads use.
        /// </summary>
        public IServiceMethodCall<System.Collections.Generic.ICollection<DocumentReplenishmentDto>> CalculateReplenishments(System.Nullable<System.DateTime> date, User supplier, System.Collections.Generic.ICollection<Brarovo.Framework.Data.Pair> productsAndStores, bool excludeZeroAmounts, bool useSupplierPrices, bool groupByStore, bool groupBySupplier, StoreReplenishmentAlgorithmType type, AverageAlgorithmParameters averageAlgorithmParameters, bool includeStoreRemains) {
            return this.calculateReplenishmentsCaller.CreateCall<System.Collections.Generic.ICollection<DocumentReplenishmentDto>>(new object[] {
                        date,
                        supplier,
                        productsAndStores,
                        excludeZeroAmounts,
                        useSupplierPrices,
                        groupByStore,
                        groupBySupplier,
                        type,
                        averageAlgorithmParameters,
                        includeStoreRemains});
        }
        
        /// <summary>
        /// errorHandler and resultHandler arrive in that order but are passed to CallAsync as
        /// resultHandler then errorHandler. The generic form delivers the DocumentReplenishmentDto
        /// collection to resultHandler.
        /// </summary>
        public void CalculateReplenishments(System.Nullable<System.DateTime> date, User supplier, System.Collections.Generic.ICollection<Brarovo.Framework.Data.Pair> productsAndStores, bool excludeZeroAmounts, bool useSupplierPrices, bool groupByStore, bool groupBySupplier, StoreReplenishmentAlgorithmType type, AverageAlgorithmParameters averageAlgorithmParameters, bool includeStoreRemains, AsyncErrorHandler errorHandler, System.Action<System.Collections.Generic.ICollection<DocumentReplenishmentDto>> resultHandler) {
            this.calculateReplenishmentsCaller.CallAsync<System.Collections.Generic.ICollection<DocumentReplenishmentDto>>(new object[] {
                        date,
                        supplier,
                        productsAndStores,
                        excludeZeroAmounts,
                        useSupplierPrices,
                        groupByStore,
                        groupBySupplier,
                        type,
                        averageAlgorithmParameters,
                        includeStoreRemains}, resultHandler, errorHandler, null);
        }
        
        /// <summary>
        /// asyncState and requestTimeout go straight to Call, and requestTimeout defaults to null
        /// when omitted. Example: with groupByStore true and groupBySupplier false, positions six
        /// and seven of the array hold true and false, after date, supplier, productsAndStores,
        /// excludeZeroAmounts and useSupplierPrices.
        /// </summary>
        public Task<System.Collections.Generic.ICollection<DocumentReplenishmentDto>> CalculateReplenishments(System.Nullable<System.DateTime> date, User supplier, System.Collections.Generic.ICollection<Brarovo.Framework.Data.Pair> productsAndStores, bool excludeZeroAmounts, bool useSupplierPrices, bool groupByStore, bool groupBySupplier, StoreReplenishmentAlgorithmType type, AverageAlgorithmParameters averageAlgorithmParameters, bool includeStoreRemains, object asyncState, System.Nullable<System.TimeSpan> requestTimeout = default) {
            return this.calculateReplenishmentsCaller.Call<System.Collections.Generic.ICollection<DocumentReplenishmentDto>>(new object[] {
                        date,
                        supplier,
                        productsAndStores,
                        excludeZeroAmounts,
                        useSupplierPrices,
                        groupByStore,
                        groupBySupplier,
                        type,
                        averageAlgorithmParameters,
                        includeStoreRemains}, asyncState, requestTimeout);
        }
    }
}
