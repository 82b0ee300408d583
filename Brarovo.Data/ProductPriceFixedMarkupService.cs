namespace Brarovo.Data 
{
    /// <summary>
    /// Авторазмечивание цен продуктов по заданной наценке
    /// </summary>
    internal class ProductPriceFixedMarkupService : IProductPriceFixedMarkupService
    {
        /// <summary>
        /// Both callers target the "priceMarkup" service; the second method name is long and must
        /// match the server's name character for character.
        /// </summary>
        readonly RemoteMethodCaller autoGenerateNewProductPricesCaller;
        readonly RemoteMethodCaller calculatePricesWithFixedMarkupAndThresholdForDepartmentsCaller;

        /// <exclude />
        internal ProductPriceFixedMarkupService()
        {
            autoGenerateNewProductPricesCaller = new RemoteMethodCaller("priceMarkup", "autoGenerateNewProductPrices");
            // One department per call; the prices returned apply to that department only.
            autoGenerateNewProductPricesCaller.AddArg("department", typeof(DepartmentEntity));
            // The threshold is a nullable decimal percent, passed through unchanged; what a null
            // threshold means is decided by the server.
            autoGenerateNewProductPricesCaller.AddArg("thresholdPercent", typeof(System.Nullable<decimal>));
            // When productionDocumentId is set, cost comes from the products in that document;
            // when it is null, current product cost is used.
            autoGenerateNewProductPricesCaller.AddArg("productionDocumentId", typeof(System.Nullable<System.Guid>));
            autoGenerateNewProductPricesCaller.AddArg("roundRule", typeof(RoundRule));
            calculatePricesWithFixedMarkupAndThresholdForDepartmentsCaller = new RemoteMethodCaller("priceMarkup", "calculatePricesWithFixedMarkupAndThresholdForDepartments");
            // Products are a set of size-product combo keys, so a duplicate key in the input
            // collapses to one entry before the call is made.
            calculatePricesWithFixedMarkupAndThresholdForDepartmentsCaller.AddArg("products", typeof(System.Collections.Generic.HashSet<ProductSizeComboKey>));
            // Departments are a general collection, unlike products, so duplicates are not removed
            // on this side.
            calculatePricesWithFixedMarkupAndThresholdForDepartmentsCaller.AddArg("departments", typeof(System.Collections.Generic.ICollection<DepartmentEntity>));
            calculatePricesWithFixedMarkupAndThresholdForDepartmentsCaller.AddArg("date", typeof(System.Nullable<System.DateTime>));
            calculatePricesWithFixedMarkupAndThresholdForDepartmentsCaller.AddArg("markupOptions", typeof(ProductPriceMarkupOptions));
            // The five arguments must stay in the order products, departments, date,
            // markupOptions, priceCategory to match the arrays passed below.
            calculatePricesWithFixedMarkupAndThresholdForDepartmentsCaller.AddArg("priceCategory", typeof(ClientPriceCategory));
        }

        /// <summary>
        /// Рассчитывает новые цены для всех продуктов в меню из заданного производственного документа по заданной наценке.
        /// </summary>
        /// <param name="department">
        /// <para>Подразделение, для которого рассчитываются цены.</para>
        /// </param>
        /// <param name="thresholdPercent">
        /// <para>Процент порога при расчете цен.</para>
        /// </param>
        /// <param name="productionDocumentId">
        /// <para>Номер документа, на основе которого рассчитываются цены. Если не null, берется себестоимость продуктов, содержащихся в документе. Если null, то берется текущая себестоимость продуктов.</para>
        /// </param>
        /// <param name="roundRule">
        /// <para>Правило округления цен продуктов.</para>
        /// </param>
        /// <returns>
        /// <para>Ассоциативный массив пары продукт - цена.</para>
        /// </returns>
        public IServiceMethodCall<System.Collections.Generic.Dictionary<ProductSizeComboKey, decimal>> AutoGenerateNewProductPrices(DepartmentEntity department, System.Nullable<decimal> thresholdPercent, System.Nullable<System.Guid> productionDocumentId, RoundRule roundRule)
        {
            // The result maps each product-size key to its new price for the given department.
            return autoGenerateNewProductPricesCaller.CreateCall<System.Collections.Generic.Dictionary<ProductSizeComboKey, decimal>>(new object[] { department, thresholdPercent, productionDocumentId, roundRule });
        }

        /// <summary>
        /// <para>Рассчитывает цены заданных продуктов для указанных подразделений и клиентской категории.</para>
        /// </summary>
        /// <param name="products">
        /// <para>Продукты, для которых необходимо рассчитать цены (в комбинации размер-продукт);</para>
        /// </param>
        /// <param name="departments">
        /// <para>Подразделения, для которых необходимо рассчитать цены;</para>
        /// </param>
        /// <param name="date">
        /// <para>Дата, на которую следует производить расчет;</para>
        /// </param>
        /// <param name="markupOptions">
        /// <para>Опции, влияющие на расчет;</para>
        /// </param>
        /// <param name="priceCategory">
        /// <para>Клиентская категория, по которой следует производить расчет.</para>
        /// </param>
        /// <returns>
        /// <para>Ассоциативный массив пара Подразделение - ассоциативный массив: пара Ключ Продукт\размер - цена Продукта.</para>
        /// </returns>
        public IServiceMethodCall<System.Collections.Generic.Dictionary<DepartmentEntity, System.Collections.Generic.Dictionary<ProductSizeComboKey, decimal>>> CalculatePricesWithFixedMarkupAndThresholdForDepartments(System.Collections.Generic.HashSet<ProductSizeComboKey> products, System.Collections.Generic.ICollection<DepartmentEntity> departments, System.Nullable<System.DateTime> date, ProductPriceMarkupOptions markupOptions, ClientPriceCategory priceCategory)
        {
            // The result is nested: the outer key is a department, and the inner map holds
            // product-size keys and their prices. For example, two departments and three products
            // give two inner maps of up to three entries each.
            return calculatePricesWithFixedMarkupAndThresholdForDepartmentsCaller.CreateCall<System.Collections.Generic.Dictionary<DepartmentEntity, System.Collections.Generic.Dictionary<ProductSizeComboKey, decimal>>>(new object[] { products, departments, date, markupOptions, priceCategory });
        }

        /// <summary>
        /// Рассчитывает новые цены для всех продуктов в меню из заданного производственного документа по заданной наценке.
        /// </summary>
        /// <param name="department">
        /// <para>Подразделение, для которого рассчитываются цены.</para>
        /// </param>
        /// <param name="thresholdPercent">
        /// <para>Процент порога при расчете цен.</para>
        /// </param>
        /// <param name="productionDocumentId">
        /// <para>Номер документа, на основе которого рассчитываются цены. Если не null, берется себестоимость продуктов, содержащихся в документе. Если null, то берется текущая себестоимость продуктов.</para>
        /// </param>
        /// <param name="roundRule">
        /// <para>Правило округления цен продуктов.</para>
        /// </param>
        /// <returns>
        /// <para>Ассоциативный массив пары продукт - цена.</para>
        /// </returns>
        public void AutoGenerateNewProductPrices(DepartmentEntity department, System.Nullable<decimal> thresholdPercent, System.Nullable<System.Guid> productionDocumentId, RoundRule roundRule, AsyncErrorHandler errorHandler, System.Action<System.Collections.Generic.Dictionary<ProductSizeComboKey, decimal>> resultHandler)
        {
            // As in the other callback overloads, the result handler is passed to CallAsync ahead
            // of the error handler.
            autoGenerateNewProductPricesCaller.CallAsync<System.Collections.Generic.Dictionary<ProductSizeComboKey, decimal>>(new object[] { department, thresholdPercent, productionDocumentId, roundRule }, resultHandler, errorHandler);
        }

        /// <summary>
        /// <para>Рассчитывает цены заданных продуктов для указанных подразделений и клиентской категории.</para>
        /// </summary>
        /// <param name="products">
        /// <para>Продукты, для которых необходимо рассчитать цены (в комбинации размер-продукт);</para>
        /// </param>
        /// <param name="departments">
        /// <para>Подразделения, для которых необходимо рассчитать цены;</para>
        /// </param>
        /// <param name="date">
        /// <para>Дата, на которую следует производить расчет;</para>
        /// </param>
        /// <param name="markupOptions">
        /// <para>Опции, влияющие на расчет;</para>
        /// </param>
        /// <param name="priceCategory">
        /// <para>Клиентская категория, по которой следует производить расчет.</para>
        /// </param>
        /// <returns>
        /// <para>Ассоциативный массив пара Подразделение - ассоциативный массив: пара Ключ Продукт\размер - цена Продукта.</para>
        /// </returns>
        public void CalculatePricesWithFixedMarkupAndThresholdForDepartments(System.Collections.Generic.HashSet<ProductSizeComboKey> products, System.Collections.Generic.ICollection<DepartmentEntity> departments, System.Nullable<System.DateTime> date, ProductPriceMarkupOptions markupOptions, ClientPriceCategory priceCategory, AsyncErrorHandler errorHandler, System.Action<System.Collections.Generic.Dictionary<DepartmentEntity, System.Collections.Generic.Dictionary<ProductSizeComboKey, decimal>>> resultHandler)
        {
            calculatePricesWithFixedMarkupAndThresholdForDepartmentsCaller.CallAsync<System.Collections.Generic.Dictionary<DepartmentEntity, System.Collections.Generic.Dictionary<ProductSizeComboKey, decimal>>>(new object[] { products, departments, date, markupOptions, priceCategory }, resultHandler, errorHandler);
        }

        public System.Threading.Tasks.Task<System.Collections.Generic.Dictionary<ProductSizeComboKey, decimal>> AutoGenerateNewProductPrices(DepartmentEntity department, System.Nullable<decimal> thresholdPercent, System.Nullable<System.Guid> productionDocumentId, RoundRule roundRule, object asyncState, System.Nullable<System.TimeSpan> requestTimeout = null)
        {
            return autoGenerateNewProductPricesCaller.Call<System.Collections.Generic.Dictionary<ProductSizeComboKey, decimal>>(new object[] { department, thresholdPercent, productionDocumentId, roundRule }, asyncState, requestTimeout);
        }

        public System.Threading.Tasks.Task<System.Collections.Generic.Dictionary<DepartmentEntity, System.Collections.Generic.Dictionary<ProductSizeComboKey, decimal>>> CalculatePricesWithFixedMarkupAndThresholdForDepartments(System.Collections.Generic.HashSet<ProductSizeComboKey> products, System.Collections.Generic.ICollection<DepartmentEntity> departments, System.Nullable<System.DateTime> date, ProductPriceMarkupOptions markupOptions, ClientPriceCategory priceCategory, object asyncState, System.Nullable<System.TimeSpan> requestTimeout = null)
        {
            // The array order here must match the constructor's AddArg order, just as in the
            // prepared-call and callback overloads.
            return calculatePricesWithFixedMarkupAndThresholdForDepartmentsCaller.Call<System.Collections.Generic.Dictionary<DepartmentEntity, System.Collections.Generic.Dictionary<ProductSizeComboKey, decimal>>>(new object[] { products, departments, date, markupOptions, priceCategory }, asyncState, requestTimeout);
        }
    }
}
