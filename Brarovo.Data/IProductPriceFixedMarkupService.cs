/*
 * Declares two fixed-markup price operations. The first generates new product prices for one
 * department from an optional threshold percent, an optional production document id and a
 * RoundRule. The second calculates prices with a fixed markup and threshold for a set of products
 * across several departments, for an optional date and a ClientPriceCategory. Results are decimals
 * keyed by ProductSizeComboKey, nested under the department for the multi-department call. Both
 * come as an IServiceMethodCall, a callback pair, or a Task with an optional timeout.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    public interface IProductPriceFixedMarkupService
    {
        IServiceMethodCall<Dictionary<ProductSizeComboKey, decimal>> AutoGenerateNewProductPrices(DepartmentEntity department, decimal? thresholdPercent, Guid? productionDocumentId, RoundRule roundRule);
        /// <summary>
        /// products is a HashSet, so each ProductSizeComboKey is requested only once even if the
        /// caller added it twice.
        /// </summary>
        IServiceMethodCall<Dictionary<DepartmentEntity, Dictionary<ProductSizeComboKey, decimal>>> CalculatePricesWithFixedMarkupAndThresholdForDepartments(HashSet<ProductSizeComboKey> products, ICollection<DepartmentEntity> departments, DateTime? date, ProductPriceMarkupOptions markupOptions, ClientPriceCategory priceCategory);
        void AutoGenerateNewProductPrices(DepartmentEntity department, decimal? thresholdPercent, Guid? productionDocumentId, RoundRule roundRule, AsyncErrorHandler errorHandler, Action<Dictionary<ProductSizeComboKey, decimal>> resultHandler);
        void CalculatePricesWithFixedMarkupAndThresholdForDepartments(HashSet<ProductSizeComboKey> products, ICollection<DepartmentEntity> departments, DateTime? date, ProductPriceMarkupOptions markupOptions, ClientPriceCategory priceCategory, AsyncErrorHandler errorHandler, Action<Dictionary<DepartmentEntity, Dictionary<ProductSizeComboKey, decimal>>> resultHandler);
        Task<Dictionary<ProductSizeComboKey, decimal>> AutoGenerateNewProductPrices(DepartmentEntity department, decimal? thresholdPercent, Guid? productionDocumentId, RoundRule roundRule, object asyncState, TimeSpan? requestTimeout = null);
        Task<Dictionary<DepartmentEntity, Dictionary<ProductSizeComboKey, decimal>>> CalculatePricesWithFixedMarkupAndThresholdForDepartments(HashSet<ProductSizeComboKey> products, ICollection<DepartmentEntity> departments, DateTime? date, ProductPriceMarkupOptions markupOptions, ClientPriceCategory priceCategory, object asyncState, TimeSpan? requestTimeout = null);
    }
}
