/*
 * Declares the asynchronous contract for maintaining a product catalogue: products, groups,
 * categories, scales and sizes, tags, allergens, measure units, tax and accounting categories,
 * supplier data, price lists and nutrition values. Each operation is declared three times with the
 * same domain parameters in the same order. The first form returns an IServiceMethodCall<T>. The
 * second returns void and reports through an AsyncErrorHandler and a result Action. The third
 * returns a Task<T> and adds an asyncState object and an optional requestTimeout. Payloads to
 * create or update come wrapped in ByValue<>, while delete, undelete, move and flag-setting calls
 * take bare entities.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Brarovo.Framework.Data;

namespace Brarovo.Data {
    /// <summary>
    /// Implementers must supply all three forms of every operation. When an operation changes, the
    /// three signatures must be edited together. The forms differ only in their trailing
    /// parameters: none, an error handler plus a result handler, or asyncState plus requestTimeout.
    /// If only one form gets a new domain parameter, overload resolution can quietly bind callers
    /// to another form.
    /// </summary>
    public interface IProductsService {
        /// <summary>
        /// Operations whose result type is object carry no meaningful value. Their callback form
        /// takes a plain Action, while operations with a real result type take Action&lt;T&gt; with
        /// that same T.
        /// </summary>
        IServiceMethodCall<object> AddOrUpdateSourceNature(ByValue<SourceNature> sourceNature);

        /// <summary>
        /// The create-or-update calls return object, except this one, which yields a nullable bool.
        /// The deleted flag travels with the category, so a single call can save it and set its
        /// deleted state together.
        /// </summary>
        IServiceMethodCall<bool?> CreateOrUpdateAccountingCategory(ByValue<AccountingCategory> category, bool deleted);

        IServiceMethodCall<object> CreateOrUpdateAllergen(ByValue<AllergenGroup> allergenGroup);

        IServiceMethodCall<object> CreateOrUpdateItemCategory(ByValue<ProductItemCategory> itemCategory);

        /// <summary>
        /// Like CreateOrUpdateAccountingCategory, this takes a deleted flag next to the payload.
        /// Its result, however, is object.
        /// </summary>
        IServiceMethodCall<object> CreateOrUpdateMeasureUnit(ByValue<MeasureUnit> unit, bool deleted);

        IServiceMethodCall<object> CreateOrUpdateOuterEconomicActivityNomenclatureCode(
            ByValue<OuterEconomicActivityNomenclatureCode> outerEanProduct);

        /// <summary>
        /// The scale and its sizes are sent in one call. The sizes are a List, so their order and
        /// any duplicates reach the implementation unchanged.
        /// </summary>
        IServiceMethodCall<object> CreateOrUpdateProductScale(
            ByValue<ProductScale> productScale, List<ByValue<ProductSize>> sizes);

        /// <summary>
        /// Tags come in a HashSet, so entries that ByValue&lt;ProductTag&gt; equality treats as
        /// equal are collapsed before the call.
        /// </summary>
        IServiceMethodCall<object> CreateOrUpdateProductTagGroup(
            ByValue<ProductTagGroup> productTagGroup, HashSet<ByValue<ProductTag>> productTags);

        /// <summary>
        /// Returns the Product produced by the call, which is separate from the ByValue payload
        /// passed in. Callers that need the saved state should read the result rather than the
        /// argument.
        /// </summary>
        IServiceMethodCall<Product> CreateProduct(ByValue<Product> product, bool overrideFastCode, bool overrideCode);

        /// <summary>
        /// Has exactly the same parameters and result type as CreateProduct. The two can only be
        /// told apart by name, so a caller has to choose the right one explicitly.
        /// </summary>
        IServiceMethodCall<Product> CreateProductApiV3(ByValue<Product> product, bool overrideFastCode, bool overrideCode);

        /// <summary>
        /// Unlike other create calls, this takes only a name string, not a ByValue payload, and
        /// returns the resulting category.
        /// </summary>
        IServiceMethodCall<ProductCategory> CreateProductCategory(string name);

        IServiceMethodCall<ProductGroup> CreateProductGroup(ByValue<ProductGroup> productGroup);

        /// <summary>
        /// Unlike DeleteProducts, both this and DeleteProductTagGroups take an explicit bool
        /// alongside the list.
        /// </summary>
        IServiceMethodCall<object> DeleteProductScales(List<ProductScale> productScales, bool delete);

        IServiceMethodCall<object> DeleteProductTagGroups(List<ProductTagGroup> productTagGroups, bool delete);

        /// <summary>
        /// Products only. DeleteProductsAndGroups removes products and groups in one call.
        /// </summary>
        IServiceMethodCall<object> DeleteProducts(List<Product> products);

        IServiceMethodCall<object> DeleteProductsAndGroups(List<Product> products, List<ProductGroup> groups);

        /// <summary>
        /// Takes a set of fill infos and a replaceValues flag together with the root group. The set
        /// collapses fill infos that are equal under ProductGroupChildrenFillInfo equality.
        /// </summary>
        IServiceMethodCall<object> FillProductGroupChildrenRecursive(
            ProductGroup group, 
            HashSet<ProductGroupChildrenFillInfo> dataFillInfos, 
            bool replaceValues);

        /// <summary>
        /// The result maps each store-and-product pair to a decimal quantity. Stores and products
        /// are sets, so duplicates are dropped before sending. The date is nullable, so null is a
        /// legal argument here.
        /// </summary>
        IServiceMethodCall<Dictionary<StoreProductPair, decimal>>
            GetExpiredProducts(DateTime? date, HashSet<Store> stores, HashSet<Product> products);

        /// <summary>
        /// Returns a bare int. No unit is fixed by this contract, so check the implementation
        /// before converting it to a TimeSpan.
        /// </summary>
        IServiceMethodCall<int> GetNomenclatureUpdateInterval();

        /// <summary>
        /// One key can hold several price list items, which is why the values are Lists.
        /// includeItemsWithSchedules controls whether scheduled items are part of the request. Both
        /// date bounds are nullable.
        /// </summary>
        IServiceMethodCall<Dictionary<PriceListItemKey, List<PriceListItem>>>
            GetPriceListItems(
                DateTime? dateFrom, DateTime? dateTo, List<DepartmentEntity> departments, bool includeItemsWithSchedules);

        /// <summary>
        /// For a single department and date, each key maps to at most one item. Compare this with
        /// GetPriceListItems, which returns a list per key.
        /// </summary>
        IServiceMethodCall<Dictionary<PriceListItemKey, PriceListItem>> GetPriceListItemsByDepartment(
            DateTime? date, DepartmentEntity department);

        /// <summary>
        /// Results are grouped by DateTime keys. The detalization argument is passed to choose the
        /// granularity of those buckets inside the requested period.
        /// </summary>
        IServiceMethodCall<Dictionary<DateTime, HashSet<PriceListItem>>> GetSalePricesByPeriod(
            DateTime? dateFrom, DateTime? dateTo, DateDetalization detalization, DepartmentEntity department);

        /// <summary>
        /// Returns only the set of ingredient products. GetTopIngredientsWithLevels returns
        /// TopIngredientDto entries for the same inputs instead.
        /// </summary>
        IServiceMethodCall<HashSet<Product>> GetTopIngredients(
            HashSet<Product> dishes, DateTime? dateFrom, DateTime? dateTo);

        IServiceMethodCall<ICollection<TopIngredientDto>> GetTopIngredientsWithLevels(
            HashSet<Product> dishes, DateTime? dateFrom, DateTime? dateTo);

        /// <summary>
        /// Takes an existing list and one extra value, and returns a new
        /// List&lt;NutritionValue&gt;. Use the returned list rather than assuming the input list
        /// was changed in place.
        /// </summary>
        IServiceMethodCall<List<NutritionValue>> MergeNutritionValues(
            List<NutritionValue> values, NutritionValue value);

        IServiceMethodCall<object> MoveProductsAndGroups(
            List<Product> products, List<ProductGroup> groups, ProductGroup @group);

        /// <summary>
        /// A category list and its values are saved together. The values are an ICollection of
        /// ByValue payloads, so any collection type will do.
        /// </summary>
        IServiceMethodCall<object> SaveCustomProductCategories(
            ByValue<CustomCategoryList> categoryList, ICollection<ByValue<CustomCategoryValue>> categoryValues);

        IServiceMethodCall<object> SaveOrUpdateQuickLabels(ICollection<ByValue<QuickLabels>> labels);

        /// <summary>
        /// The dictionary maps each product to its full list of choice bindings. Despite its
        /// singular name, the parameter carries every product in the batch.
        /// </summary>
        IServiceMethodCall<object> SetChoicesForProducts(
            Dictionary<Product, List<ChoiceBinding>> product);

        /// <summary>
        /// These SetDeleted calls take the entity and a target deletedFlag, so one method covers
        /// both directions. They are separate from the CreateOrUpdate calls for the same types.
        /// </summary>
        IServiceMethodCall<object> SetDeletedAllergen(AllergenGroup allergenGroup, bool deletedFlag);

        IServiceMethodCall<object> SetDeletedItemCategory(ProductItemCategory itemCategory, bool deletedFlag);

        IServiceMethodCall<object> SetDeletedOuterEconomicActivityNomenclatureCode(
            OuterEconomicActivityNomenclatureCode outerEanProduct, bool deletedFlag);

        /// <summary>
        /// Takes no domain arguments at all. Its callback and Task forms carry only the handlers or
        /// the asyncState and timeout.
        /// </summary>
        IServiceMethodCall<object> SetModificatorsUnSaleableByChangeDocuments();

        IServiceMethodCall<object> SetModifierSchemaRedefinitionsForProducts(
            Dictionary<Product, List<ChoiceBindingRedefinition>> schemaRedefinitions);

        /// <summary>
        /// Each tag is paired with a bool in the dictionary, and the products come as a set.
        /// Duplicate products collapse under Product equality.
        /// </summary>
        IServiceMethodCall<object> SetProductsTags(HashSet<Product> products, Dictionary<ProductTag, bool> tags);

        /// <summary>
        /// Unlike DeleteProductsAndGroups, this takes a recursively flag after the two lists.
        /// </summary>
        IServiceMethodCall<object> UndeleteProductsAndGroups(
            List<Product> products, List<ProductGroup> groups, bool recursively);

        /// <summary>
        /// Takes product, cooking type, department and size in this fixed order. All four are bare
        /// entity types, so arguments of the wrong type fail to compile.
        /// </summary>
        IServiceMethodCall<object> UpdateFoodValueForProductByCookingType(
            Product product, CookingType cookingType, DepartmentEntity department, ProductSize productSize);

        IServiceMethodCall<object> UpdateFoodValueForProductCollection(List<Product> products);

        IServiceMethodCall<object> UpdateOuterEconomicActivityNomenclatureCodes(
            ICollection<ByValue<OuterEconomicActivityNomenclatureCode>> outerEanProducts);

        /// <summary>
        /// Same parameter shape as CreateProduct, including both override flags. It returns the
        /// resulting Product as well.
        /// </summary>
        IServiceMethodCall<Product> UpdateProduct(ByValue<Product> product, bool overrideFastCode, bool overrideCode);

        /// <summary>
        /// Creates, updates and deletes in one call. New categories are given only as names,
        /// updates as ByValue payloads, and deletions as bare entities.
        /// </summary>
        IServiceMethodCall<object> UpdateProductCategoryList(
            List<string> listCreate, List<ByValue<ProductCategory>> listUpdate, List<ProductCategory> listDelete);

        IServiceMethodCall<ProductGroup> UpdateProductGroup(ByValue<ProductGroup> productGroup);

        IServiceMethodCall<object> UpdateProducts(List<ByValue<Product>> products);

        /// <summary>
        /// Nine lists are passed positionally: for categories, then products, then groups, each in
        /// create-or-update, delete, undelete order. The delete and undelete lists of a kind share
        /// one element type, so swapping them still compiles and silently inverts the request. Keep
        /// this order identical across all three forms.
        /// </summary>
        IServiceMethodCall<object> UpdateProductsAndGroups(
            List<ByValue<ProductCategory>> categoriesToCreateOrUpdate, List<ProductCategory> categoriesToDelete,
            List<ProductCategory> categoriesToUnDelete, List<ByValue<Product>> productsToCreateOrUpdate,
            List<Product> productsToDelete, List<Product> productsToUnDelete,
            List<ByValue<ProductGroup>> groupsToCreateOrUpdate, List<ProductGroup> groupsToDelete,
            List<ProductGroup> groupsToUnDelete);

        IServiceMethodCall<object> UpdateProductsCookingPlaceType(
            HashSet<Product> productSet, CookingPlaceType type);

        /// <summary>
        /// Takes ProductTreeEntity items, so products and groups can share one position list.
        /// </summary>
        IServiceMethodCall<object> UpdateProductsPositions(List<ProductTreeEntity> list);
        IServiceMethodCall<object> UpdateSupplierInfos(List<ByValue<SupplierInfo>> supplierInfoList);
        IServiceMethodCall<object> UpdateSupplierProduct(ByValue<Product> supplierProduct);
        /// <summary>
        /// The delete and undelete collections share the TaxCategory type. As in
        /// UpdateProductsAndGroups, swapping them compiles without any warning.
        /// </summary>
        IServiceMethodCall<object> UpdateTaxCategoryList(
            ICollection<ByValue<TaxCategory>> taxCategoriesToCreateOrUpdate, ICollection<TaxCategory> taxCategoriesToDelete, ICollection<TaxCategory> taxCategoriesToUnDelete);

        /// <summary>
        /// Callback forms start here. Each returns void and takes the error handler and then the
        /// result handler after the domain parameters, always in that order.
        /// </summary>
        void AddOrUpdateSourceNature(
            ByValue<SourceNature> sourceNature, AsyncErrorHandler errorHandler, Action resultHandler);

        /// <summary>
        /// The result handler receives the nullable bool from the first form. Null is a possible
        /// value, so handlers must not treat it as false without checking.
        /// </summary>
        void CreateOrUpdateAccountingCategory(
            ByValue<AccountingCategory> category, bool deleted, AsyncErrorHandler errorHandler,
            Action<bool?> resultHandler);

        void CreateOrUpdateAllergen(
            ByValue<AllergenGroup> allergenGroup, AsyncErrorHandler errorHandler, Action resultHandler);

        void CreateOrUpdateItemCategory(
            ByValue<ProductItemCategory> itemCategory, AsyncErrorHandler errorHandler, Action resultHandler);

        void CreateOrUpdateMeasureUnit(
            ByValue<MeasureUnit> unit, bool deleted, AsyncErrorHandler errorHandler, Action resultHandler);

        void CreateOrUpdateOuterEconomicActivityNomenclatureCode(
            ByValue<OuterEconomicActivityNomenclatureCode> outerEanProduct, AsyncErrorHandler errorHandler,
            Action resultHandler);

        void CreateOrUpdateProductScale(
            ByValue<ProductScale> productScale, List<ByValue<ProductSize>> sizes, AsyncErrorHandler errorHandler,
            Action resultHandler);

        void CreateOrUpdateProductTagGroup(
            ByValue<ProductTagGroup> productTagGroup, HashSet<ByValue<ProductTag>> productTags,
            AsyncErrorHandler errorHandler, Action resultHandler);

        /// <summary>
        /// The handler receives the resulting Product, matching the
        /// IServiceMethodCall&lt;Product&gt; form.
        /// </summary>
        void CreateProduct(
            ByValue<Product> product, bool overrideFastCode, bool overrideCode, AsyncErrorHandler errorHandler,
            Action<Product> resultHandler);

        void CreateProductApiV3(ByValue<Product> product, bool overrideFastCode, bool overrideCode, AsyncErrorHandler errorHandler, Action<Product> resultHandler);

        void CreateProductCategory(
            string name, AsyncErrorHandler errorHandler, Action<ProductCategory> resultHandler);

        void CreateProductGroup(
            ByValue<ProductGroup> productGroup, AsyncErrorHandler errorHandler, Action<ProductGroup> resultHandler);

        void DeleteProductScales(
            List<ProductScale> productScales, bool delete, AsyncErrorHandler errorHandler, Action resultHandler);

        void DeleteProductTagGroups(
            List<ProductTagGroup> productTagGroups, bool delete, AsyncErrorHandler errorHandler, Action resultHandler);

        void DeleteProducts(List<Product> products, AsyncErrorHandler errorHandler, Action resultHandler);

        void DeleteProductsAndGroups(
            List<Product> products, List<ProductGroup> groups, AsyncErrorHandler errorHandler, Action resultHandler);

        /// <summary>
        /// Parameters are listed one per line, but the order matches the other two forms: group,
        /// fill infos, replaceValues, then the handlers.
        /// </summary>
        void FillProductGroupChildrenRecursive(
            ProductGroup group,
            HashSet<ProductGroupChildrenFillInfo> dataFillInfos,
            bool replaceValues,
            AsyncErrorHandler errorHandler,
            Action resultHandler);

        void GetExpiredProducts(
            DateTime? date,
            HashSet<Store> stores,
            HashSet<Product> products,
            AsyncErrorHandler errorHandler,
            Action<Dictionary<StoreProductPair, decimal>> resultHandler);

        /// <summary>
        /// Has no domain arguments. The handler gets the int interval.
        /// </summary>
        void GetNomenclatureUpdateInterval(AsyncErrorHandler errorHandler, Action<int> resultHandler);

        /// <summary>
        /// Mirrors GetPriceListItems, with the four query parameters first and the dictionary of
        /// lists delivered to the handler.
        /// </summary>
        void GetPriceListItems(
            DateTime? dateFrom, DateTime? dateTo, List<DepartmentEntity> departments, bool includeItemsWithSchedules,
            AsyncErrorHandler errorHandler, Action<Dictionary<PriceListItemKey, List<PriceListItem>>> resultHandler);

        void GetPriceListItemsByDepartment(
            DateTime? date, DepartmentEntity department, AsyncErrorHandler errorHandler,
            Action<Dictionary<PriceListItemKey, PriceListItem>> resultHandler);

        void GetSalePricesByPeriod(
            DateTime? dateFrom, DateTime? dateTo, DateDetalization detalization, DepartmentEntity department,
            AsyncErrorHandler errorHandler, Action<Dictionary<DateTime, HashSet<PriceListItem>>> resultHandler);

        void GetTopIngredients(
            HashSet<Product> dishes, DateTime? dateFrom, DateTime? dateTo,
            AsyncErrorHandler errorHandler, Action<HashSet<Product>> resultHandler);

        void GetTopIngredientsWithLevels(
            HashSet<Product> dishes, DateTime? dateFrom, DateTime? dateTo,
            AsyncErrorHandler errorHandler, Action<ICollection<TopIngredientDto>> resultHandler);

        void MergeNutritionValues(
            List<NutritionValue> values, NutritionValue value,
            AsyncErrorHandler errorHandler, Action<List<NutritionValue>> resultHandler);

        void MoveProductsAndGroups(
            List<Product> products, List<ProductGroup> groups, ProductGroup group, AsyncErrorHandler errorHandler,
            Action resultHandler);

        void SaveCustomProductCategories(
            ByValue<CustomCategoryList> categoryList, ICollection<ByValue<CustomCategoryValue>> categoryValues,
            AsyncErrorHandler errorHandler, Action resultHandler);

        void SaveOrUpdateQuickLabels(
            ICollection<ByValue<QuickLabels>> labels, AsyncErrorHandler errorHandler, Action resultHandler);

        void SetChoicesForProducts(
            Dictionary<Product, List<ChoiceBinding>> product,
            AsyncErrorHandler errorHandler, Action resultHandler);

        void SetDeletedAllergen(
            AllergenGroup allergenGroup, bool deletedFlag, AsyncErrorHandler errorHandler, Action resultHandler);

        void SetDeletedItemCategory(
            ProductItemCategory itemCategory, bool deletedFlag, AsyncErrorHandler errorHandler, Action resultHandler);

        void SetDeletedOuterEconomicActivityNomenclatureCode(
            OuterEconomicActivityNomenclatureCode outerEanProduct, bool deletedFlag, AsyncErrorHandler errorHandler,
            Action resultHandler);

        void SetModificatorsUnSaleableByChangeDocuments(
            AsyncErrorHandler errorHandler, Action resultHandler);

        void SetModifierSchemaRedefinitionsForProducts(
            Dictionary<Product, List<ChoiceBindingRedefinition>> schemaRedefinitions, AsyncErrorHandler errorHandler,
            Action resultHandler);

        void SetProductsTags(
            HashSet<Product> products, Dictionary<ProductTag, bool> tags, AsyncErrorHandler errorHandler,
            Action resultHandler);

        void UndeleteProductsAndGroups(
            List<Product> products, List<ProductGroup> groups, bool recursively, AsyncErrorHandler errorHandler,
            Action resultHandler);

        void UpdateFoodValueForProductByCookingType(
            Product product, CookingType cookingType, DepartmentEntity department, ProductSize productSize,
            AsyncErrorHandler errorHandler, Action resultHandler);

        void UpdateFoodValueForProductCollection(
            List<Product> products, AsyncErrorHandler errorHandler, Action resultHandler);

        void UpdateOuterEconomicActivityNomenclatureCodes(
            ICollection<ByValue<OuterEconomicActivityNomenclatureCode>> outerEanProducts,
            AsyncErrorHandler errorHandler, Action resultHandler);

        void UpdateProduct(
            ByValue<Product> product, bool overrideFastCode, bool overrideCode, AsyncErrorHandler errorHandler,
            Action<Product> resultHandler);

        void UpdateProductCategoryList(
            List<string> listCreate, List<ByValue<ProductCategory>> listUpdate, List<ProductCategory> listDelete,
            AsyncErrorHandler errorHandler, Action resultHandler);

        void UpdateProductGroup(
            ByValue<ProductGroup> productGroup, AsyncErrorHandler errorHandler, Action<ProductGroup> resultHandler);

        void UpdateProducts(List<ByValue<Product>> products, AsyncErrorHandler errorHandler, Action resultHandler);

        /// <summary>
        /// The same nine lists in the same positional order as the first form, followed by the two
        /// handlers.
        /// </summary>
        void UpdateProductsAndGroups(
            List<ByValue<ProductCategory>> categoriesToCreateOrUpdate, List<ProductCategory> categoriesToDelete,
            List<ProductCategory> categoriesToUnDelete, List<ByValue<Product>> productsToCreateOrUpdate,
            List<Product> productsToDelete, List<Product> productsToUnDelete,
            List<ByValue<ProductGroup>> groupsToCreateOrUpdate, List<ProductGroup> groupsToDelete,
            List<ProductGroup> groupsToUnDelete, AsyncErrorHandler errorHandler, Action resultHandler);

        void UpdateProductsCookingPlaceType(
            HashSet<Product> productSet, CookingPlaceType type, AsyncErrorHandler errorHandler, Action resultHandler);
        void UpdateProductsPositions(List<ProductTreeEntity> list, AsyncErrorHandler errorHandler, Action resultHandler);
        void UpdateSupplierInfos(List<ByValue<SupplierInfo>> supplierInfoList, AsyncErrorHandler errorHandler, Action resultHandler);
        void UpdateSupplierProduct(ByValue<Product> supplierProduct, AsyncErrorHandler errorHandler, Action resultHandler);
        void UpdateTaxCategoryList(
            ICollection<ByValue<TaxCategory>> taxCategoriesToCreateOrUpdate, ICollection<TaxCategory> taxCategoriesToDelete, 
            ICollection<TaxCategory> taxCategoriesToUnDelete, AsyncErrorHandler errorHandler, Action resultHandler);

        /// <summary>
        /// Task forms start here. asyncState is required, not optional, so a call that gives only
        /// the domain arguments binds to the IServiceMethodCall form instead. requestTimeout
        /// defaults to null when omitted.
        /// </summary>
        Task<object> AddOrUpdateSourceNature(
            ByValue<SourceNature> sourceNature,
            object asyncState, 
            TimeSpan? requestTimeout = null);

        /// <summary>
        /// Completes with the nullable bool result. The Task forms with object results complete
        /// with object.
        /// </summary>
        Task<bool?> CreateOrUpdateAccountingCategory(
            ByValue<AccountingCategory> category, 
            bool deleted,
            object asyncState, 
            TimeSpan? requestTimeout = null);

        Task<object> CreateOrUpdateAllergen(
            ByValue<AllergenGroup> allergenGroup,
            object asyncState, 
            TimeSpan? requestTimeout = null);

        Task<object> CreateOrUpdateItemCategory(
            ByValue<ProductItemCategory> itemCategory,
            object asyncState, 
            TimeSpan? requestTimeout = null);

        Task<object> CreateOrUpdateMeasureUnit(
            ByValue<MeasureUnit> unit, 
            bool deleted,
            object asyncState, 
            TimeSpan? requestTimeout = null);

        Task<object> CreateOrUpdateOuterEconomicActivityNomenclatureCode(
            ByValue<OuterEconomicActivityNomenclatureCode> outerEanProduct,
            object asyncState, 
            TimeSpan? requestTimeout = null);

        Task<object> CreateOrUpdateProductScale(
            ByValue<ProductScale> productScale, 
            List<ByValue<ProductSize>> sizes,
            object asyncState, 
            TimeSpan? requestTimeout = null);

        Task<object> CreateOrUpdateProductTagGroup(
            ByValue<ProductTagGroup> productTagGroup,
            HashSet<ByValue<ProductTag>> productTags,
            object asyncState, 
            TimeSpan? requestTimeout = null);

        Task<Product> CreateProduct(
            ByValue<Product> product, 
            bool overrideFastCode,
            bool overrideCode,
            object asyncState, 
            TimeSpan? requestTimeout = null);

        Task<Product> CreateProductApiV3(ByValue<Product> product, bool overrideFastCode,
            bool overrideCode, object asyncState, TimeSpan? requestTimeout = null);

        Task<ProductCategory> CreateProductCategory(
            string name,
            object asyncState, 
            TimeSpan? requestTimeout = null);

        Task<ProductGroup> CreateProductGroup(
            ByValue<ProductGroup> productGroup,
            object asyncState, 
            TimeSpan? requestTimeout = null);

        Task<object> DeleteProductScales(
            List<ProductScale> productScales, 
            bool delete,
            object asyncState, 
            TimeSpan? requestTimeout = null);

        Task<object> DeleteProductTagGroups(
            List<ProductTagGroup> productTagGroups, 
            bool delete,
            object asyncState, 
            TimeSpan? requestTimeout = null);

        Task<object> DeleteProducts(
            List<Product> products,
            object asyncState, 
            TimeSpan? requestTimeout = null);

        Task<object> DeleteProductsAndGroups(
            List<Product> products, 
            List<ProductGroup> groups,
            object asyncState, 
            TimeSpan? requestTimeout = null);

        Task<object> FillProductGroupChildrenRecursive(
            ProductGroup group, 
            HashSet<ProductGroupChildrenFillInfo> dataFillInfos,
            bool replaceValues, 
            object asyncState, 
            TimeSpan? requestTimeout = null);

        Task<Dictionary<StoreProductPair, decimal>> GetExpiredProducts(
            DateTime? date, HashSet<Store> stores, HashSet<Product> products, object asyncState,
            TimeSpan? requestTimeout = null);

        /// <summary>
        /// Only asyncState and the optional timeout follow, since the operation takes no domain
        /// arguments.
        /// </summary>
        Task<int> GetNomenclatureUpdateInterval(object asyncState, TimeSpan? requestTimeout = null);

        Task<Dictionary<PriceListItemKey, List<PriceListItem>>> GetPriceListItems(
            DateTime? dateFrom, DateTime? dateTo, List<DepartmentEntity> departments, bool includeItemsWithSchedules,
            object asyncState, TimeSpan? requestTimeout = null);

        Task<Dictionary<PriceListItemKey, PriceListItem>> GetPriceListItemsByDepartment(
            DateTime? date, DepartmentEntity department, object asyncState, TimeSpan? requestTimeout = null);

        Task<Dictionary<DateTime, HashSet<PriceListItem>>> GetSalePricesByPeriod(
            DateTime? dateFrom, DateTime? dateTo, DateDetalization detalization, DepartmentEntity department,
            object asyncState, TimeSpan? requestTimeout = null);

        Task<HashSet<Product>> GetTopIngredients(
            HashSet<Product> dishes, DateTime? dateFrom, DateTime? dateTo, object asyncState,
            TimeSpan? requestTimeout = null);

        Task<ICollection<TopIngredientDto>> GetTopIngredientsWithLevels(
            HashSet<Product> dishes, DateTime? dateFrom, DateTime? dateTo, object asyncState,
            TimeSpan? requestTimeout = null);

        Task<List<NutritionValue>> MergeNutritionValues(
            List<NutritionValue> values, NutritionValue value, object asyncState, TimeSpan? requestTimeout = null);

        Task<object> MoveProductsAndGroups(
            List<Product> products, List<ProductGroup> groups, ProductGroup @group, object asyncState,
            TimeSpan? requestTimeout = null);

        Task<object> SaveCustomProductCategories(
            ByValue<CustomCategoryList> categoryList, ICollection<ByValue<CustomCategoryValue>> categoryValues,
            object asyncState, TimeSpan? requestTimeout = null);

        Task<object> SaveOrUpdateQuickLabels(
            ICollection<ByValue<QuickLabels>> labels, object asyncState, TimeSpan? requestTimeout = null);

        Task<object> SetChoicesForProducts(
            Dictionary<Product, List<ChoiceBinding>> product, object asyncState, TimeSpan? requestTimeout = null);

        Task<object> SetDeletedAllergen(
            AllergenGroup allergenGroup, bool deletedFlag, object asyncState, TimeSpan? requestTimeout = null);

        Task<object> SetDeletedItemCategory(
            ProductItemCategory itemCategory, bool deletedFlag, object asyncState, TimeSpan? requestTimeout = null);

        Task<object> SetDeletedOuterEconomicActivityNomenclatureCode(
            OuterEconomicActivityNomenclatureCode outerEanProduct, bool deletedFlag, object asyncState,
            TimeSpan? requestTimeout = null);

        Task<object> SetModificatorsUnSaleableByChangeDocuments(
            object asyncState, TimeSpan? requestTimeout = null);

        Task<object> SetModifierSchemaRedefinitionsForProducts(
            Dictionary<Product, List<ChoiceBindingRedefinition>> schemaRedefinitions, object asyncState,
            TimeSpan? requestTimeout = null);

        Task<object> SetProductsTags(
            HashSet<Product> products, Dictionary<ProductTag, bool> tags, object asyncState,
            TimeSpan? requestTimeout = null);

        Task<object> UndeleteProductsAndGroups(
            List<Product> products, List<ProductGroup> groups, bool recursively, object asyncState,
            TimeSpan? requestTimeout = null);

        Task<object> UpdateFoodValueForProductByCookingType(
            Product product, CookingType cookingType, DepartmentEntity department, ProductSize productSize,
            object asyncState, TimeSpan? requestTimeout = null);

        Task<object> UpdateFoodValueForProductCollection(
            List<Product> products, object asyncState, TimeSpan? requestTimeout = null);

        Task<object> UpdateOuterEconomicActivityNomenclatureCodes(
            ICollection<ByValue<OuterEconomicActivityNomenclatureCode>> outerEanProducts,
            object asyncState, TimeSpan? requestTimeout = null);

        Task<Product> UpdateProduct(
            ByValue<Product> product, bool overrideFastCode, bool overrideCode, object asyncState,
            TimeSpan? requestTimeout = null);

        Task<object> UpdateProductCategoryList(
            List<string> listCreate, List<ByValue<ProductCategory>> listUpdate, List<ProductCategory> listDelete,
            object asyncState, TimeSpan? requestTimeout = null);

        Task<ProductGroup> UpdateProductGroup(
            ByValue<ProductGroup> productGroup, object asyncState, TimeSpan? requestTimeout = null);

        Task<object> UpdateProducts(
            List<ByValue<Product>> products, object asyncState, TimeSpan? requestTimeout = null);

        /// <summary>
        /// The nine lists keep the same order as the other two forms, followed by asyncState and
        /// the optional timeout.
        /// </summary>
        Task<object> UpdateProductsAndGroups(
            List<ByValue<ProductCategory>> categoriesToCreateOrUpdate, List<ProductCategory> categoriesToDelete,
            List<ProductCategory> categoriesToUnDelete, List<ByValue<Product>> productsToCreateOrUpdate,
            List<Product> productsToDelete, List<Product> productsToUnDelete,
            List<ByValue<ProductGroup>> groupsToCreateOrUpdate, List<ProductGroup> groupsToDelete,
            List<ProductGroup> groupsToUnDelete,
            object asyncState, TimeSpan? requestTimeout = null);

        Task<object> UpdateProductsCookingPlaceType(
            HashSet<Product> productSet, CookingPlaceType type, object asyncState,
            TimeSpan? requestTimeout = null);
        Task<object> UpdateProductsPositions(List<ProductTreeEntity> list, object asyncState,
            TimeSpan? requestTimeout = null);
        Task<object> UpdateSupplierInfos(List<ByValue<SupplierInfo>> supplierInfoList, object asyncState,
            TimeSpan? requestTimeout = null);
        Task<object> UpdateSupplierProduct(ByValue<Product> supplierProduct, object asyncState,
            TimeSpan? requestTimeout = null);
        /// <summary>
        /// Last of the Task forms. The delete and undelete collections again share TaxCategory, so
        /// their order must match the other two forms.
        /// </summary>
        Task<object> UpdateTaxCategoryList(
            ICollection<ByValue<TaxCategory>> taxCategoriesToCreateOrUpdate, ICollection<TaxCategory> taxCategoriesToDelete,
            ICollection<TaxCategory> taxCategoriesToUnDelete, object asyncState, TimeSpan? requestTimeout = null);
    }
}
