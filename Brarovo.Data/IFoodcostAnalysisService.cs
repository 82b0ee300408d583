/*
 * Declares three food-cost analyses, each in call-object, callback and Task forms. Every overload
 * is marked Obsolete, so each use draws a build warning but still compiles. The analyses share
 * date ranges, a department set, filters and a price source. CouldSave takes a base range and a
 * research range, PriceDynamics adds transaction sources and an expected losses percent, and
 * WhatIf takes one range with product and dish filters.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Brarovo.Framework.Data;

namespace Brarovo.Data {
    /// <summary>
    /// Сервис анализа фудкоста
    /// </summary>
    public interface IFoodcostAnalysisService {
        /// <summary>
        /// Takes two price sources, pricesSource and basePricesSource, of the same type, so
        /// swapping them still compiles.
        /// </summary>
        [Obsolete]
        IServiceMethodCall<FoodcostCouldSaveData> CouldSave(DateTime? baseDateFrom, DateTime? baseDateTo, DateTime? researchDateFrom,
            DateTime? researchDateTo, HashSet<DepartmentEntity> departments, ICollection<Guid> productGroupFilter, FoodcostPricesSource pricesSource, FoodcostPricesSource basePricesSource);

        /// <summary>
        /// expectedLossesPercent is a nullable decimal and may be left unset.
        /// </summary>
        [Obsolete]
        IServiceMethodCall<FoodcostPriceDynamicsData> PriceDynamics(DateTime? baseDateFrom, DateTime? baseDateTo, DateTime? researchDateFrom, DateTime? researchDateTo,
            HashSet<DepartmentEntity> departments, ICollection<Guid> productGroupFilter, FoodcostPricesSource pricesSource,
            ICollection<FoodcostTransactionSource> transactionSources, decimal? expectedLossesPercent);

        /// <summary>
        /// WhatIf alone takes a single date range and separate List&lt;Guid&gt; filters for
        /// products and dishes. The other two take an ICollection&lt;Guid&gt; product-group filter.
        /// </summary>
        [Obsolete]
        IServiceMethodCall<FoodcostWhatIfData> WhatIf(DateTime? dateFrom, DateTime? dateTo,
            HashSet<DepartmentEntity> departments, List<Guid> productFilter, List<Guid> dishFilter, FoodcostPricesSource pricesSource,
            ICollection<FoodcostTransactionSource> transactionSources);

        /// <summary>
        /// Callback forms append errorHandler and resultHandler after the full parameter list, in
        /// the same order as the deferred forms.
        /// </summary>
        [Obsolete]
        void CouldSave(DateTime? baseDateFrom, DateTime? baseDateTo, DateTime? researchDateFrom, DateTime? researchDateTo,
                       HashSet<DepartmentEntity> departments, ICollection<Guid> productGroupFilter, FoodcostPricesSource pricesSource, FoodcostPricesSource basePricesSource,
                       AsyncErrorHandler errorHandler, Action<FoodcostCouldSaveData> resultHandler);

        [Obsolete]
        void PriceDynamics(DateTime? baseDateFrom, DateTime? baseDateTo, DateTime? researchDateFrom, DateTime? researchDateTo,
                           HashSet<DepartmentEntity> departments, ICollection<Guid> productGroupFilter, FoodcostPricesSource pricesSource,
                           ICollection<FoodcostTransactionSource> transactionSources, decimal? expectedLossesPercent,
                           AsyncErrorHandler errorHandler, Action<FoodcostPriceDynamicsData> resultHandler);

        [Obsolete]
        void WhatIf(DateTime? dateFrom, DateTime? dateTo,
            HashSet<DepartmentEntity> departments, List<Guid> productFilter, List<Guid> dishFilter, FoodcostPricesSource pricesSource,
            ICollection<FoodcostTransactionSource> transactionSources,
            AsyncErrorHandler errorHandler, Action<FoodcostWhatIfData> resultHandler);

        /// <summary>
        /// Task forms append asyncState and the optional requestTimeout. Removing Obsolete from one
        /// form but not its siblings would leave the three call styles out of step.
        /// </summary>
        [Obsolete]
        Task<FoodcostCouldSaveData> CouldSave(DateTime? baseDateFrom, DateTime? baseDateTo, DateTime? researchDateFrom,
            DateTime? researchDateTo, HashSet<DepartmentEntity> departments, ICollection<Guid> productGroupFilter, FoodcostPricesSource pricesSource, FoodcostPricesSource basePricesSource,
            object asyncState, TimeSpan? requestTimeout = null);

        [Obsolete]
        Task<FoodcostPriceDynamicsData> PriceDynamics(DateTime? baseDateFrom, DateTime? baseDateTo, DateTime? researchDateFrom, DateTime? researchDateTo,
            HashSet<DepartmentEntity> departments, ICollection<Guid> productGroupFilter, FoodcostPricesSource pricesSource,
            ICollection<FoodcostTransactionSource> transactionSources, decimal? expectedLossesPercent, object asyncState,
            TimeSpan? requestTimeout = null);

        [Obsolete]
        Task<FoodcostWhatIfData> WhatIf(DateTime? dateFrom, DateTime? dateTo,
            HashSet<DepartmentEntity> departments, List<Guid> productFilter, List<Guid> dishFilter, FoodcostPricesSource pricesSource,
            ICollection<FoodcostTransactionSource> transactionSources, object asyncState, TimeSpan? requestTimeout = null);
    }
}
