/*
 * Exposes two remote pricing operations through one client-side class, each backed by a
 * RemoteMethodCaller built in the constructor with a service name, a remote method name and an
 * ordered list of named, typed arguments. Every operation comes in three calling styles that share
 * the same caller: a call object from CreateCall, a callback form through CallAsync, and a Task
 * form through Call that also takes an async state and an optional timeout. Every style packs the
 * arguments into an object array in the same order as the constructor registered them.
 */
using System;
using System.Collections.Generic;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.XmlSerialization.DeserializationContexts;
using System.Threading.Tasks;
namespace Brarovo.Data.V3
{
    /// <summary>
    /// Holds no state besides the two callers, which are created once per instance and reused by
    /// every overload of the matching operation.
    /// </summary>
    internal class ProductPriceFixedMarkupService : IProductPriceFixedMarkupService
    {
        /// <summary>
        /// Targets the remote method given by the string literal in the constructor, not by the C#
        /// member name, so renaming the C# methods does not change which remote method is called.
        /// </summary>
        private readonly Brarovo.Data.RemoteMethodCaller autoGenerateNewProductPricesCaller;
        private readonly Brarovo.Data.RemoteMethodCaller calculatePricesWithFixedMarkupAndThresholdForDepartmentsCaller;

        /// <summary>
        /// Registers the arguments in a fixed order that the object arrays below repeat exactly.
        /// Adding, removing or reordering a parameter means changing both the AddArg list and every
        /// array for that operation in the same order.
        /// </summary>
        internal ProductPriceFixedMarkupService()
        {
            autoGenerateNewProductPricesCaller = new Brarovo.Data.RemoteMethodCaller("ProductPriceFixedMarkupService", "autoGenerateNewProductPrices");
            autoGenerateNewProductPricesCaller.AddArg("department", typeof(Brarovo.Data.DepartmentEntity));
            autoGenerateNewProductPricesCaller.AddArg("thresholdPercent", typeof(decimal?));
            autoGenerateNewProductPricesCaller.AddArg("productionDocumentId", typeof(Guid?));
            autoGenerateNewProductPricesCaller.AddArg("roundRule", typeof(Brarovo.Data.RoundRule));
            calculatePricesWithFixedMarkupAndThresholdForDepartmentsCaller = new Brarovo.Data.RemoteMethodCaller("ProductPriceFixedMarkupService", "calculatePricesWithFixedMarkupAndThresholdForDepartments");
            calculatePricesWithFixedMarkupAndThresholdForDepartmentsCaller.AddArg("products", typeof(System.Collections.Generic.HashSet<Brarovo.Data.ProductSizeComboKey>));
            calculatePricesWithFixedMarkupAndThresholdForDepartmentsCaller.AddArg("departments", typeof(System.Collections.Generic.ICollection<Brarovo.Data.DepartmentEntity>));
            calculatePricesWithFixedMarkupAndThresholdForDepartmentsCaller.AddArg("date", typeof(System.Nullable<DateTime>));
            calculatePricesWithFixedMarkupAndThresholdForDepartmentsCaller.AddArg("markupOptions", typeof(Brarovo.Data.ProductPriceMarkupOptions));
            calculatePricesWithFixedMarkupAndThresholdForDepartmentsCaller.AddArg("priceCategory", typeof(Brarovo.Data.ClientPriceCategory));
        }

        /// <summary>
        /// Returns a call object typed to the result, a dictionary of ProductSizeComboKey to
        /// decimal, without a callback or Task. The nullable threshold and document id can go into
        /// the array as null.
        /// </summary>
        public IServiceMethodCall<System.Collections.Generic.Dictionary<Brarovo.Data.ProductSizeComboKey, decimal>> AutoGenerateNewProductPrices(Brarovo.Data.DepartmentEntity department, decimal? thresholdPercent, Guid? productionDocumentId, Brarovo.Data.RoundRule roundRule)
        {
            return autoGenerateNewProductPricesCaller.CreateCall<System.Collections.Generic.Dictionary<Brarovo.Data.ProductSizeComboKey, decimal>>(new object[] {department, thresholdPercent, productionDocumentId, roundRule});
        }

        /// <summary>
        /// The result is nested: the outer dictionary is keyed by DepartmentEntity and each value
        /// is a dictionary of ProductSizeComboKey to decimal.
        /// </summary>
        public IServiceMethodCall<System.Collections.Generic.Dictionary<Brarovo.Data.DepartmentEntity, System.Collections.Generic.Dictionary<Brarovo.Data.ProductSizeComboKey, decimal>>> CalculatePricesWithFixedMarkupAndThresholdForDepartments(System.Collections.Generic.HashSet<Brarovo.Data.ProductSizeComboKey> products, System.Collections.Generic.ICollection<Brarovo.Data.DepartmentEntity> departments, DateTime? date, Brarovo.Data.ProductPriceMarkupOptions markupOptions, Brarovo.Data.ClientPriceCategory priceCategory)
        {
            return calculatePricesWithFixedMarkupAndThresholdForDepartmentsCaller.CreateCall<System.Collections.Generic.Dictionary<Brarovo.Data.DepartmentEntity, System.Collections.Generic.Dictionary<Brarovo.Data.ProductSizeComboKey, decimal>>>(new object[] {products, departments, date, markupOptions, priceCategory});
        }

        /// <summary>
        /// Callback form of the same operation: the result goes to resultHandler and failures go to
        /// errorHandler.
        /// </summary>
        public void AutoGenerateNewProductPrices(Brarovo.Data.DepartmentEntity department, decimal? thresholdPercent, Guid? productionDocumentId, Brarovo.Data.RoundRule roundRule, Brarovo.Data.AsyncErrorHandler errorHandler, Action<System.Collections.Generic.Dictionary<Brarovo.Data.ProductSizeComboKey, decimal>> resultHandler)
        {
            autoGenerateNewProductPricesCaller.CallAsync<System.Collections.Generic.Dictionary<Brarovo.Data.ProductSizeComboKey, decimal>>(new object[] {department, thresholdPercent, productionDocumentId, roundRule}, resultHandler, errorHandler, null);
        }

        public void CalculatePricesWithFixedMarkupAndThresholdForDepartments(System.Collections.Generic.HashSet<Brarovo.Data.ProductSizeComboKey> products, System.Collections.Generic.ICollection<Brarovo.Data.DepartmentEntity> departments, DateTime? date, Brarovo.Data.ProductPriceMarkupOptions markupOptions, Brarovo.Data.ClientPriceCategory priceCategory, Brarovo.Data.AsyncErrorHandler errorHandler, Action<System.Collections.Generic.Dictionary<Brarovo.Data.DepartmentEntity, System.Collections.Generic.Dictionary<Brarovo.Data.ProductSizeComboKey, decimal>>> resultHandler)
        {
            calculatePricesWithFixedMarkupAndThresholdForDepartmentsCaller.CallAsync<System.Collections.Generic.Dictionary<Brarovo.Data.DepartmentEntity, System.Collections.Generic.Dictionary<Brarovo.Data.ProductSizeComboKey, decimal>>>(new object[] {products, departments, date, markupOptions, priceCategory}, resultHandler, errorHandler, null);
        }

        /// <summary>
        /// Task form: asyncState and requestTimeout go straight to Call, and a null timeout is
        /// passed on as null.
        /// </summary>
        public Task<System.Collections.Generic.Dictionary<Brarovo.Data.ProductSizeComboKey, decimal>> AutoGenerateNewProductPrices(Brarovo.Data.DepartmentEntity department, decimal? thresholdPercent, Guid? productionDocumentId, Brarovo.Data.RoundRule roundRule, object asyncState, TimeSpan? requestTimeout = null)
        {
            return autoGenerateNewProductPricesCaller.Call<System.Collections.Generic.Dictionary<Brarovo.Data.ProductSizeComboKey, decimal>>(new object[] {department, thresholdPercent, productionDocumentId, roundRule}, asyncState, requestTimeout);
        }

        public Task<System.Collections.Generic.Dictionary<Brarovo.Data.DepartmentEntity, System.Collections.Generic.Dictionary<Brarovo.Data.ProductSizeComboKey, decimal>>> CalculatePricesWithFixedMarkupAndThresholdForDepartments(System.Collections.Generic.HashSet<Brarovo.Data.ProductSizeComboKey> products, System.Collections.Generic.ICollection<Brarovo.Data.DepartmentEntity> departments, DateTime? date, Brarovo.Data.ProductPriceMarkupOptions markupOptions, Brarovo.Data.ClientPriceCategory priceCategory, object asyncState, TimeSpan? requestTimeout = null)
        {
            return calculatePricesWithFixedMarkupAndThresholdForDepartmentsCaller.Call<System.Collections.Generic.Dictionary<Brarovo.Data.DepartmentEntity, System.Collections.Generic.Dictionary<Brarovo.Data.ProductSizeComboKey, decimal>>>(new object[] {products, departments, date, markupOptions, priceCategory}, asyncState, requestTimeout);
        }
    }
}
