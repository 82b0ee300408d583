/*
 * Exposes a set of product-catalogue remote operations as typed C# methods, and each operation
 * forwards its arguments to one remote method of the "products" service. The constructor builds
 * one RemoteMethodCaller per operation, names the remote method and registers each argument's name
 * and declared type in a fixed order. Every operation is then offered in three styles: a
 * CreateCall wrapper returning IServiceMethodCall<T>, a callback wrapper using CallAsync with
 * result and error handlers, and a Task-returning wrapper using Call with an async state and an
 * optional timeout. All three styles share the same caller and pack their arguments into object
 * arrays in the order the constructor registered them.
 */
using System;
using System.Collections.Generic;
using Brarovo.Framework.Data;
using System.Threading.Tasks;
namespace Brarovo.Data {
  /// <summary>
  /// Implements IProductsService with no logic of its own: each public method only picks a prebuilt
  /// caller, wraps its parameters in an object array and returns or starts the call. The caller
  /// objects are the only state, and they are read-only once constructed. The constructor is
  /// internal, so instances come from code in the same assembly.
  /// </summary>
  internal class ProductsService : IProductsService {
    #region Private fields.

    /// <summary>
    /// One caller per remote operation. Each field is assigned once in the constructor and then
    /// reused by all three wrappers for that operation, so a change to an operation's argument list
    /// in the constructor affects every call style at once.
    /// </summary>
    private readonly RemoteMethodCaller addOrUpdateSourceNatureCaller;
    private readonly RemoteMethodCaller createOrUpdateAccountingCategoryCaller;
    private readonly RemoteMethodCaller createOrUpdateAllergenCaller;
    private readonly RemoteMethodCaller createOrUpdateItemCategoryCaller;
    private readonly RemoteMethodCaller createOrUpdateMeasureUnitCaller;
    private readonly RemoteMethodCaller createOrUpdateOuterEconomicActivityNomenclatureCodeCaller;
    private readonly RemoteMethodCaller createOrUpdateProductScaleCaller;
    private readonly RemoteMethodCaller createOrUpdateProductTagGroupCaller;
    /// <summary>
    /// The createProduct and createProductApiV3 callers register the same three arguments in the
    /// same order and differ only in the remote method name they target, so their wrappers are
    /// interchangeable in shape.
    /// </summary>
    private readonly RemoteMethodCaller createProductCaller;
    private readonly RemoteMethodCaller createProductApiV3Caller;
    private readonly RemoteMethodCaller createProductCategoryCaller;
    private readonly RemoteMethodCaller createProductGroupCaller;
    private readonly RemoteMethodCaller deleteProductScalesCaller;
    private readonly RemoteMethodCaller deleteProductTagGroupsCaller;
    private readonly RemoteMethodCaller deleteProductsCaller;
    private readonly RemoteMethodCaller deleteProductsAndGroupsCaller;
    private readonly RemoteMethodCaller fillProductGroupChildrenRecursiveCaller;
    private readonly RemoteMethodCaller getExpiredProductsCaller;
    /// <summary>
    /// This caller has no arguments registered, so its wrappers send an empty object array.
    /// </summary>
    private readonly RemoteMethodCaller getNomenclatureUpdateIntervalCaller;
    private readonly RemoteMethodCaller getPriceListItemsCaller;
    private readonly RemoteMethodCaller getPriceListItemsByDepartmentCaller;
    private readonly RemoteMethodCaller getSalePricesByPeriodCaller;
    private readonly RemoteMethodCaller getTopIngredientsCaller;
    private readonly RemoteMethodCaller getTopIngredientsWithLevelsCaller;
    private readonly RemoteMethodCaller mergeNutritionValuesCaller;
    private readonly RemoteMethodCaller moveProductsAndGroupsCaller;
    private readonly RemoteMethodCaller saveCustomProductCategoriesCaller;
    private readonly RemoteMethodCaller saveOrUpdateQuickLabelsCaller;
    private readonly RemoteMethodCaller setChoicesForProductsCaller;
    private readonly RemoteMethodCaller setDeletedAllergenCaller;
    private readonly RemoteMethodCaller setDeletedItemCategoryCaller;
    private readonly RemoteMethodCaller setDeletedOuterEconomicActivityNomenclatureCodeCaller;
    /// <summary>
    /// Like the nomenclature-interval caller, this one takes no arguments, and its wrappers pass an
    /// empty array.
    /// </summary>
    private readonly RemoteMethodCaller setModificatorsUnSaleableByChangeDocumentsCaller;
    private readonly RemoteMethodCaller setModifierSchemaRedefinitionsForProductsCaller;
    private readonly RemoteMethodCaller setProductsTagsCaller;
    private readonly RemoteMethodCaller undeleteProductsAndGroupsCaller;
    private readonly RemoteMethodCaller updateFoodValueForProductByCookingTypeCaller;
    private readonly RemoteMethodCaller updateFoodValueForProductCollectionCaller;
    private readonly RemoteMethodCaller updateOuterEconomicActivityNomenclatureCodesCaller;
    private readonly RemoteMethodCaller updateProductCaller;
    private readonly RemoteMethodCaller updateProductCategoryListCaller;
    private readonly RemoteMethodCaller updateProductGroupCaller;
    private readonly RemoteMethodCaller updateProductsCaller;
    private readonly RemoteMethodCaller updateProductsAndGroupsCaller;
    private readonly RemoteMethodCaller updateProductsCookingPlaceTypeCaller;
    private readonly RemoteMethodCaller updateProductsPositionsCaller;
    private readonly RemoteMethodCaller updateSupplierInfosCaller;
    private readonly RemoteMethodCaller updateSupplierProductCaller;
    private readonly RemoteMethodCaller updateTaxCategoryListCaller;
    #endregion Private fields.
    #region Constructors and destructor.

    /// <summary>
    /// Builds every caller up front, so by the time any wrapper runs its caller exists and is fully
    /// configured. Each caller receives the service name "products" and the remote method name, and
    /// the AddArg calls that follow fix the names, types and positions of its arguments. The
    /// wrappers below pass plain object arrays by position, so the order of AddArg calls here must
    /// stay the same as the element order in the matching arrays.
    /// </summary>
    internal ProductsService() {
      // A single argument typed as ByValue<SourceNature>. Its wrappers send a one-element array
      // holding that wrapped value.
      addOrUpdateSourceNatureCaller = new RemoteMethodCaller("products", "addOrUpdateSourceNature");
      addOrUpdateSourceNatureCaller.AddArg("sourceNature", typeof(ByValue<SourceNature>));
      // Two arguments are registered in this order: the wrapped category first, then a plain bool.
      // The wrappers place category at index 0 and deleted at index 1 to match.
      createOrUpdateAccountingCategoryCaller = new RemoteMethodCaller("products", "createOrUpdateAccountingCategory");
      createOrUpdateAccountingCategoryCaller.AddArg("category", typeof(ByValue<AccountingCategory>));
      createOrUpdateAccountingCategoryCaller.AddArg("deleted", typeof(bool));
      // The argument is registered under the name "allergenGroup" with a ByValue wrapper. The
      // later setDeletedAllergen caller uses the same name but with a bare AllergenGroup type.
      createOrUpdateAllergenCaller = new RemoteMethodCaller("products", "createOrUpdateAllergen");
      createOrUpdateAllergenCaller.AddArg("allergenGroup", typeof(ByValue<AllergenGroup>));
      createOrUpdateItemCategoryCaller = new RemoteMethodCaller("products", "createOrUpdateItemCategory");
      createOrUpdateItemCategoryCaller.AddArg("itemCategory", typeof(ByValue<ProductItemCategory>));
      // Same shape as the accounting-category caller: a wrapped entity followed by a bool
      // "deleted" flag. Unlike that operation, this one's wrappers declare no result (object), not
      // bool?.
      createOrUpdateMeasureUnitCaller = new RemoteMethodCaller("products", "createOrUpdateMeasureUnit");
      createOrUpdateMeasureUnitCaller.AddArg("unit", typeof(ByValue<MeasureUnit>));
      createOrUpdateMeasureUnitCaller.AddArg("deleted", typeof(bool));
      // The argument name here is "outerEanProduct", even though the type is
      // OuterEconomicActivityNomenclatureCode. The name is kept as written, because it is what
      // gets registered with the caller.
      createOrUpdateOuterEconomicActivityNomenclatureCodeCaller = new RemoteMethodCaller("products", "createOrUpdateOuterEconomicActivityNomenclatureCode");
      createOrUpdateOuterEconomicActivityNomenclatureCodeCaller.AddArg("outerEanProduct", typeof(ByValue<OuterEconomicActivityNomenclatureCode>));
      // The scale is wrapped in ByValue, and its sizes are sent as a List of individually wrapped
      // ProductSize values. Both go in one call, scale first.
      createOrUpdateProductScaleCaller = new RemoteMethodCaller("products", "createOrUpdateProductScale");
      createOrUpdateProductScaleCaller.AddArg("productScale", typeof(ByValue<ProductScale>));
      createOrUpdateProductScaleCaller.AddArg("sizes", typeof(List<ByValue<ProductSize>>));
      // The tags are a HashSet of ByValue<ProductTag>, so the collection type registered here
      // differs from the List used for scale sizes. The wrappers accept exactly HashSet to match.
      createOrUpdateProductTagGroupCaller = new RemoteMethodCaller("products", "createOrUpdateProductTagGroup");
      createOrUpdateProductTagGroupCaller.AddArg("productTagGroup", typeof(ByValue<ProductTagGroup>));
      createOrUpdateProductTagGroupCaller.AddArg("productTags", typeof(HashSet<ByValue<ProductTag>>));
      // Three positional arguments: the wrapped product, then overrideFastCode, then overrideCode.
      // The two bools are easy to swap by mistake, because they share a type and the array is
      // positional.
      createProductCaller = new RemoteMethodCaller("products", "createProduct");
      createProductCaller.AddArg("product", typeof(ByValue<Product>));
      createProductCaller.AddArg("overrideFastCode", typeof(bool));
      createProductCaller.AddArg("overrideCode", typeof(bool));
      // Registers the same argument list as createProduct, in the same order. Any change to one
      // list that should apply to both has to be made here too.
      createProductApiV3Caller = new RemoteMethodCaller("products", "createProductApiV3");
      createProductApiV3Caller.AddArg("product", typeof(ByValue<Product>));
      createProductApiV3Caller.AddArg("overrideFastCode", typeof(bool));
      createProductApiV3Caller.AddArg("overrideCode", typeof(bool));
      // The only argument is a plain string name; nothing here wraps or checks it, so an empty or
      // null name is forwarded as given.
      createProductCategoryCaller = new RemoteMethodCaller("products", "createProductCategory");
      createProductCategoryCaller.AddArg("name", typeof(string));
      createProductGroupCaller = new RemoteMethodCaller("products", "createProductGroup");
      createProductGroupCaller.AddArg("productGroup", typeof(ByValue<ProductGroup>));
      // The scales are sent as bare ProductScale references in a List, not ByValue, together with
      // a bool named "delete". The wrappers pass that bool through without interpreting it.
      deleteProductScalesCaller = new RemoteMethodCaller("products", "deleteProductScales");
      deleteProductScalesCaller.AddArg("productScales", typeof(List<ProductScale>));
      deleteProductScalesCaller.AddArg("delete", typeof(bool));
      // Mirrors deleteProductScales: a List of bare ProductTagGroup references followed by a
      // "delete" bool.
      deleteProductTagGroupsCaller = new RemoteMethodCaller("products", "deleteProductTagGroups");
      deleteProductTagGroupsCaller.AddArg("productTagGroups", typeof(List<ProductTagGroup>));
      deleteProductTagGroupsCaller.AddArg("delete", typeof(bool));
      // Takes only a List of bare products. Compare deleteProductsAndGroups below, which adds a
      // second list for groups.
      deleteProductsCaller = new RemoteMethodCaller("products", "deleteProducts");
      deleteProductsCaller.AddArg("products", typeof(List<Product>));
      // Products come first and groups second. The wrappers build their arrays in this same order.
      deleteProductsAndGroupsCaller = new RemoteMethodCaller("products", "deleteProductsAndGroups");
      deleteProductsAndGroupsCaller.AddArg("products", typeof(List<Product>));
      deleteProductsAndGroupsCaller.AddArg("groups", typeof(List<ProductGroup>));
      // Three arguments: a bare ProductGroup, a HashSet of ProductGroupChildrenFillInfo, and a
      // replaceValues bool. This caller registers no ByValue types.
      fillProductGroupChildrenRecursiveCaller = new RemoteMethodCaller("products", "fillProductGroupChildrenRecursive");
      fillProductGroupChildrenRecursiveCaller.AddArg("group", typeof(ProductGroup));
      fillProductGroupChildrenRecursiveCaller.AddArg("dataFillInfos", typeof(HashSet<ProductGroupChildrenFillInfo>));
      fillProductGroupChildrenRecursiveCaller.AddArg("replaceValues", typeof(bool));
      // The date is registered as DateTime?, so the wrappers can forward null. Stores and products
      // follow as HashSets in that order.
      getExpiredProductsCaller = new RemoteMethodCaller("products", "getExpiredProducts");
      getExpiredProductsCaller.AddArg("date", typeof(DateTime?));
      getExpiredProductsCaller.AddArg("stores", typeof(HashSet<Store>));
      getExpiredProductsCaller.AddArg("products", typeof(HashSet<Product>));
      // The caller is created but no AddArg follows. Its registration consists only of the remote
      // method name.
      getNomenclatureUpdateIntervalCaller = new RemoteMethodCaller("products", "getNomenclatureUpdateInterval");
      // Registers a nullable date range, a List of DepartmentEntity, and a bool
      // includeItemsWithSchedules, in that order. Both date bounds may be null because of the
      // DateTime? type.
      getPriceListItemsCaller = new RemoteMethodCaller("products", "getPriceListItems");
      getPriceListItemsCaller.AddArg("dateFrom", typeof(DateTime?));
      getPriceListItemsCaller.AddArg("dateTo", typeof(DateTime?));
      getPriceListItemsCaller.AddArg("departments", typeof(List<DepartmentEntity>));
      getPriceListItemsCaller.AddArg("includeItemsWithSchedules", typeof(bool));
      // A single nullable date plus one DepartmentEntity, compared with the range-and-list form of
      // getPriceListItems above.
      getPriceListItemsByDepartmentCaller = new RemoteMethodCaller("products", "getPriceListItemsByDepartment");
      getPriceListItemsByDepartmentCaller.AddArg("date", typeof(DateTime?));
      getPriceListItemsByDepartmentCaller.AddArg("department", typeof(DepartmentEntity));
      // Four arguments: nullable dateFrom and dateTo, a DateDetalization value, then the
      // department. The detalization sits between the dates and the department in the positional
      // array.
      getSalePricesByPeriodCaller = new RemoteMethodCaller("products", "getSalePricesByPeriod");
      getSalePricesByPeriodCaller.AddArg("dateFrom", typeof(DateTime?));
      getSalePricesByPeriodCaller.AddArg("dateTo", typeof(DateTime?));
      getSalePricesByPeriodCaller.AddArg("detalization", typeof(DateDetalization));
      getSalePricesByPeriodCaller.AddArg("department", typeof(DepartmentEntity));
      // The dishes set comes first, followed by the nullable date range.
      getTopIngredientsCaller = new RemoteMethodCaller("products", "getTopIngredients");
      getTopIngredientsCaller.AddArg("dishes", typeof(HashSet<Product>));
      getTopIngredientsCaller.AddArg("dateFrom", typeof(DateTime?));
      getTopIngredientsCaller.AddArg("dateTo", typeof(DateTime?));
      // Registers the same three arguments as getTopIngredients. Only the remote method name and
      // the declared result type of its wrappers differ.
      getTopIngredientsWithLevelsCaller = new RemoteMethodCaller("products", "getTopIngredientsWithLevels");
      getTopIngredientsWithLevelsCaller.AddArg("dishes", typeof(HashSet<Product>));
      getTopIngredientsWithLevelsCaller.AddArg("dateFrom", typeof(DateTime?));
      getTopIngredientsWithLevelsCaller.AddArg("dateTo", typeof(DateTime?));
      // A List of NutritionValue plus one separate NutritionValue, both bare references, in that
      // order.
      mergeNutritionValuesCaller = new RemoteMethodCaller("products", "mergeNutritionValues");
      mergeNutritionValuesCaller.AddArg("values", typeof(List<NutritionValue>));
      mergeNutritionValuesCaller.AddArg("value", typeof(NutritionValue));
      // Both lists are sent along with a single target ProductGroup registered last under the name
      // "group". The wrappers place it at index 2.
      moveProductsAndGroupsCaller = new RemoteMethodCaller("products", "moveProductsAndGroups");
      moveProductsAndGroupsCaller.AddArg("products", typeof(List<Product>));
      moveProductsAndGroupsCaller.AddArg("groups", typeof(List<ProductGroup>));
      moveProductsAndGroupsCaller.AddArg("group", typeof(ProductGroup));
      // The values collection is registered as ICollection<ByValue<CustomCategoryValue>>, so
      // wrappers accept any ICollection implementation rather than a specific List or HashSet.
      saveCustomProductCategoriesCaller = new RemoteMethodCaller("products", "saveCustomProductCategories");
      saveCustomProductCategoriesCaller.AddArg("categoryList", typeof(ByValue<CustomCategoryList>));
      saveCustomProductCategoriesCaller.AddArg("categoryValues", typeof(ICollection<ByValue<CustomCategoryValue>>));
      // A single ICollection of wrapped QuickLabels.
      saveOrUpdateQuickLabelsCaller = new RemoteMethodCaller("products", "saveOrUpdateQuickLabels");
      saveOrUpdateQuickLabelsCaller.AddArg("labels", typeof(ICollection<ByValue<QuickLabels>>));
      // The argument is registered under the name "product", but its type is a Dictionary from
      // Product to a List of ChoiceBinding. Several products can be covered in one call.
      setChoicesForProductsCaller = new RemoteMethodCaller("products", "setChoicesForProducts");
      setChoicesForProductsCaller.AddArg("product", typeof(Dictionary<Product, List<ChoiceBinding>>));
      // Takes a bare AllergenGroup and a bool "deletedFlag". The create-or-update counterpart
      // above sends the group wrapped in ByValue instead.
      setDeletedAllergenCaller = new RemoteMethodCaller("products", "setDeletedAllergen");
      setDeletedAllergenCaller.AddArg("allergenGroup", typeof(AllergenGroup));
      setDeletedAllergenCaller.AddArg("deletedFlag", typeof(bool));
      // Same bare-reference-plus-deletedFlag pattern as setDeletedAllergen, here for
      // ProductItemCategory.
      setDeletedItemCategoryCaller = new RemoteMethodCaller("products", "setDeletedItemCategory");
      setDeletedItemCategoryCaller.AddArg("itemCategory", typeof(ProductItemCategory));
      setDeletedItemCategoryCaller.AddArg("deletedFlag", typeof(bool));
      // Reuses the argument name "outerEanProduct" from the create-or-update caller, with the bare
      // type in place of a ByValue wrapper, followed by deletedFlag.
      setDeletedOuterEconomicActivityNomenclatureCodeCaller = new RemoteMethodCaller("products", "setDeletedOuterEconomicActivityNomenclatureCode");
      setDeletedOuterEconomicActivityNomenclatureCodeCaller.AddArg("outerEanProduct", typeof(OuterEconomicActivityNomenclatureCode));
      setDeletedOuterEconomicActivityNomenclatureCodeCaller.AddArg("deletedFlag", typeof(bool));
      // No arguments registered. Its wrappers send an empty array and declare no result.
      setModificatorsUnSaleableByChangeDocumentsCaller = new RemoteMethodCaller("products", "setModificatorsUnSaleableByChangeDocuments");
      // One Dictionary argument mapping each Product to a List of ChoiceBindingRedefinition, in
      // parallel to the setChoicesForProducts shape.
      setModifierSchemaRedefinitionsForProductsCaller = new RemoteMethodCaller("products", "setModifierSchemaRedefinitionsForProducts");
      setModifierSchemaRedefinitionsForProductsCaller.AddArg("schemaRedefinitions", typeof(Dictionary<Product, List<ChoiceBindingRedefinition>>));
      // The products set comes first, then a Dictionary from ProductTag to bool. Each tag carries
      // its own bool value in the one call.
      setProductsTagsCaller = new RemoteMethodCaller("products", "setProductsTags");
      setProductsTagsCaller.AddArg("products", typeof(HashSet<Product>));
      setProductsTagsCaller.AddArg("tags", typeof(Dictionary<ProductTag, bool>));
      // Products, then groups, then a "recursively" bool. It matches deleteProductsAndGroups plus
      // that trailing flag.
      undeleteProductsAndGroupsCaller = new RemoteMethodCaller("products", "undeleteProductsAndGroups");
      undeleteProductsAndGroupsCaller.AddArg("products", typeof(List<Product>));
      undeleteProductsAndGroupsCaller.AddArg("groups", typeof(List<ProductGroup>));
      undeleteProductsAndGroupsCaller.AddArg("recursively", typeof(bool));
      // Four bare arguments in this order: product, cookingType, department, productSize. The
      // wrappers must keep department before productSize.
      updateFoodValueForProductByCookingTypeCaller = new RemoteMethodCaller("products", "updateFoodValueForProductByCookingType");
      updateFoodValueForProductByCookingTypeCaller.AddArg("product", typeof(Product));
      updateFoodValueForProductByCookingTypeCaller.AddArg("cookingType", typeof(CookingType));
      updateFoodValueForProductByCookingTypeCaller.AddArg("department", typeof(DepartmentEntity));
      updateFoodValueForProductByCookingTypeCaller.AddArg("productSize", typeof(ProductSize));
      // Only a List of bare products.
      updateFoodValueForProductCollectionCaller = new RemoteMethodCaller("products", "updateFoodValueForProductCollection");
      updateFoodValueForProductCollectionCaller.AddArg("products", typeof(List<Product>));
      // The argument name is "outerEanProducts" and the type is ICollection of wrapped codes. It
      // is the collection form of the single-code create-or-update caller.
      updateOuterEconomicActivityNomenclatureCodesCaller = new RemoteMethodCaller("products", "updateOuterEconomicActivityNomenclatureCodes");
      updateOuterEconomicActivityNomenclatureCodesCaller.AddArg("outerEanProducts", typeof(ICollection<ByValue<OuterEconomicActivityNomenclatureCode>>));
      // Registers the same three arguments as createProduct and createProductApiV3.
      updateProductCaller = new RemoteMethodCaller("products", "updateProduct");
      updateProductCaller.AddArg("product", typeof(ByValue<Product>));
      updateProductCaller.AddArg("overrideFastCode", typeof(bool));
      updateProductCaller.AddArg("overrideCode", typeof(bool));
      // Three lists in order: new categories given only as strings, existing ones wrapped in
      // ByValue for update, and bare ones for deletion.
      updateProductCategoryListCaller = new RemoteMethodCaller("products", "updateProductCategoryList");
      updateProductCategoryListCaller.AddArg("listCreate", typeof(List<string>));
      updateProductCategoryListCaller.AddArg("listUpdate", typeof(List<ByValue<ProductCategory>>));
      updateProductCategoryListCaller.AddArg("listDelete", typeof(List<ProductCategory>));
      // Same single wrapped-group argument as createProductGroup. Its wrappers also declare a
      // ProductGroup result.
      updateProductGroupCaller = new RemoteMethodCaller("products", "updateProductGroup");
      updateProductGroupCaller.AddArg("productGroup", typeof(ByValue<ProductGroup>));
      // A List of wrapped products, and the wrappers declare no result. Compare updateProduct,
      // which returns a Product.
      updateProductsCaller = new RemoteMethodCaller("products", "updateProducts");
      updateProductsCaller.AddArg("products", typeof(List<ByValue<Product>>));
      // Nine arguments in three blocks of three: categories, then products, then groups. Within
      // each block the order is create-or-update (ByValue), delete, then undelete (bare
      // references). All nine go in one remote call, and both wrapper arrays below repeat this
      // exact order.
      updateProductsAndGroupsCaller = new RemoteMethodCaller("products", "updateProductsAndGroups");
      updateProductsAndGroupsCaller.AddArg("categoriesToCreateOrUpdate", typeof(List<ByValue<ProductCategory>>));
      updateProductsAndGroupsCaller.AddArg("categoriesToDelete", typeof(List<ProductCategory>));
      updateProductsAndGroupsCaller.AddArg("categoriesToUnDelete", typeof(List<ProductCategory>));
      updateProductsAndGroupsCaller.AddArg("productsToCreateOrUpdate", typeof(List<ByValue<Product>>));
      updateProductsAndGroupsCaller.AddArg("productsToDelete", typeof(List<Product>));
      updateProductsAndGroupsCaller.AddArg("productsToUnDelete", typeof(List<Product>));
      updateProductsAndGroupsCaller.AddArg("groupsToCreateOrUpdate", typeof(List<ByValue<ProductGroup>>));
      updateProductsAndGroupsCaller.AddArg("groupsToDelete", typeof(List<ProductGroup>));
      updateProductsAndGroupsCaller.AddArg("groupsToUnDelete", typeof(List<ProductGroup>));
      // A HashSet of products plus one CookingPlaceType applied through the same call.
      updateProductsCookingPlaceTypeCaller = new RemoteMethodCaller("products", "updateProductsCookingPlaceType");
      updateProductsCookingPlaceTypeCaller.AddArg("productSet", typeof(HashSet<Product>));
      updateProductsCookingPlaceTypeCaller.AddArg("type", typeof(CookingPlaceType));
      // One List of ProductTreeEntity under the name "list".
      updateProductsPositionsCaller = new RemoteMethodCaller("products", "updateProductsPositions");
      updateProductsPositionsCaller.AddArg("list", typeof(List<ProductTreeEntity>));
      // A List of wrapped SupplierInfo values.
      updateSupplierInfosCaller = new RemoteMethodCaller("products", "updateSupplierInfos");
      updateSupplierInfosCaller.AddArg("supplierInfoList", typeof(List<ByValue<SupplierInfo>>));
      // Registers a ByValue<Product> under the name "supplierProduct". The type is the same one
      // updateProduct uses, but there are no override flags.
      updateSupplierProductCaller = new RemoteMethodCaller("products", "updateSupplierProduct");
      updateSupplierProductCaller.AddArg("supplierProduct", typeof(ByValue<Product>));
      // Three ICollections: wrapped tax categories to create or update, then bare ones to delete
      // and to undelete. It follows the same create/delete/undelete order as
      // updateProductsAndGroups.
      updateTaxCategoryListCaller = new RemoteMethodCaller("products", "updateTaxCategoryList");
      updateTaxCategoryListCaller.AddArg("taxCategoriesToCreateOrUpdate", typeof(ICollection<ByValue<TaxCategory>>));
      updateTaxCategoryListCaller.AddArg("taxCategoriesToDelete", typeof(ICollection<TaxCategory>));
      updateTaxCategoryListCaller.AddArg("taxCategoriesToUnDelete", typeof(ICollection<TaxCategory>));
    }
    #endregion Constructors and destructor.
    #region IProductsService Members.

    /// <summary>
    /// First of the CreateCall-style wrappers. It returns the IServiceMethodCall&lt;T&gt; that the
    /// caller builds from the argument array. T is object here because this operation declares no
    /// typed result.
    /// </summary>
    public IServiceMethodCall<object> AddOrUpdateSourceNature(ByValue<SourceNature> sourceNature) {
      return addOrUpdateSourceNatureCaller.CreateCall<object>(new object[] {sourceNature});
    }

    /// <summary>
    /// First of the callback-style wrappers. The method takes errorHandler before resultHandler,
    /// but CallAsync receives them the other way round: arguments, then resultHandler, then
    /// errorHandler. Keep that order when adding wrappers. Operations typed as object take a plain
    /// Action, while typed ones take Action&lt;T&gt;.
    /// </summary>
    public void AddOrUpdateSourceNature(ByValue<SourceNature> sourceNature, AsyncErrorHandler errorHandler, Action resultHandler) {
      addOrUpdateSourceNatureCaller.CallAsync(new object[] {sourceNature}, resultHandler, errorHandler);
    }

    /// <summary>
    /// One of the few create-or-update operations with a typed result: it declares bool?, so the
    /// returned call's value may be null as well as true or false.
    /// </summary>
    public IServiceMethodCall<bool?> CreateOrUpdateAccountingCategory(ByValue<AccountingCategory> category, bool deleted) {
      return createOrUpdateAccountingCategoryCaller.CreateCall<bool?>(new object[] {category, deleted});
    }

    /// <summary>
    /// The handler is Action&lt;bool?&gt;, so it receives the nullable result rather than being
    /// called with no arguments.
    /// </summary>
    public void CreateOrUpdateAccountingCategory(ByValue<AccountingCategory> category, bool deleted, AsyncErrorHandler errorHandler, Action<bool?> resultHandler) {
      createOrUpdateAccountingCategoryCaller.CallAsync(new object[] {category, deleted}, resultHandler, errorHandler);
    }

    /// <summary>
    /// The group is forwarded still wrapped in ByValue, exactly as registered in the constructor.
    /// </summary>
    public IServiceMethodCall<object> CreateOrUpdateAllergen(ByValue<AllergenGroup> allergenGroup) {
      return createOrUpdateAllergenCaller.CreateCall<object>(new object[] {allergenGroup});
    }

    public void CreateOrUpdateAllergen(ByValue<AllergenGroup> allergenGroup, AsyncErrorHandler errorHandler, Action resultHandler) {
      createOrUpdateAllergenCaller.CallAsync(new object[] {allergenGroup}, resultHandler, errorHandler);
    }

    public IServiceMethodCall<object> CreateOrUpdateItemCategory(ByValue<ProductItemCategory> itemCategory) {
      return createOrUpdateItemCategoryCaller.CreateCall<object>(new object[] {itemCategory});
    }

    public void CreateOrUpdateItemCategory(ByValue<ProductItemCategory> itemCategory, AsyncErrorHandler errorHandler, Action resultHandler) {
      createOrUpdateItemCategoryCaller.CallAsync(new object[] {itemCategory}, resultHandler, errorHandler);
    }

    /// <summary>
    /// The unit is at index 0 and the deleted flag at index 1, matching the two AddArg calls for
    /// this caller.
    /// </summary>
    public IServiceMethodCall<object> CreateOrUpdateMeasureUnit(ByValue<MeasureUnit> unit, bool deleted) {
      return createOrUpdateMeasureUnitCaller.CreateCall<object>(new object[] {unit, deleted});
    }

    public void CreateOrUpdateMeasureUnit(ByValue<MeasureUnit> unit, bool deleted, AsyncErrorHandler errorHandler, Action resultHandler) {
      createOrUpdateMeasureUnitCaller.CallAsync(new object[] {unit, deleted}, resultHandler, errorHandler);
    }

    public IServiceMethodCall<object> CreateOrUpdateOuterEconomicActivityNomenclatureCode(ByValue<OuterEconomicActivityNomenclatureCode> outerEanProduct) {
      return createOrUpdateOuterEconomicActivityNomenclatureCodeCaller.CreateCall<object>(new object[] {outerEanProduct});
    }

    public void CreateOrUpdateOuterEconomicActivityNomenclatureCode(ByValue<OuterEconomicActivityNomenclatureCode> outerEanProduct, AsyncErrorHandler errorHandler, Action resultHandler) {
      createOrUpdateOuterEconomicActivityNomenclatureCodeCaller.CallAsync(new object[] {outerEanProduct}, resultHandler, errorHandler);
    }

    /// <summary>
    /// Both the wrapped scale and its list of wrapped sizes travel in the same array, scale first.
    /// </summary>
    public IServiceMethodCall<object> CreateOrUpdateProductScale(ByValue<ProductScale> productScale, List<ByValue<ProductSize>> sizes) {
      return createOrUpdateProductScaleCaller.CreateCall<object>(new object[] {productScale, sizes});
    }

    public void CreateOrUpdateProductScale(ByValue<ProductScale> productScale, List<ByValue<ProductSize>> sizes, AsyncErrorHandler errorHandler, Action resultHandler) {
      createOrUpdateProductScaleCaller.CallAsync(new object[] {productScale, sizes}, resultHandler, errorHandler);
    }

    /// <summary>
    /// The HashSet of wrapped tags is passed as given. Nothing here copies or filters it.
    /// </summary>
    public IServiceMethodCall<object> CreateOrUpdateProductTagGroup(ByValue<ProductTagGroup> productTagGroup, HashSet<ByValue<ProductTag>> productTags) {
      return createOrUpdateProductTagGroupCaller.CreateCall<object>(new object[] {productTagGroup, productTags});
    }

    public void CreateOrUpdateProductTagGroup(ByValue<ProductTagGroup> productTagGroup, HashSet<ByValue<ProductTag>> productTags, AsyncErrorHandler errorHandler, Action resultHandler) {
      createOrUpdateProductTagGroupCaller.CallAsync(new object[] {productTagGroup, productTags}, resultHandler, errorHandler);
    }

    /// <summary>
    /// Declares a Product result, the typed value the remote call yields for product creation, and
    /// places the two override flags after the product.
    /// </summary>
    public IServiceMethodCall<Product> CreateProduct(ByValue<Product> product, bool overrideFastCode, bool overrideCode) {
      return createProductCaller.CreateCall<Product>(new object[] {product, overrideFastCode, overrideCode});
    }

    public void CreateProduct(ByValue<Product> product, bool overrideFastCode, bool overrideCode, AsyncErrorHandler errorHandler, Action<Product> resultHandler) {
      createProductCaller.CallAsync(new object[] {product, overrideFastCode, overrideCode}, resultHandler, errorHandler);
    }

    /// <summary>
    /// Differs from CreateProduct only in which caller it uses. The parameters, array order and
    /// Product result type are the same.
    /// </summary>
    public IServiceMethodCall<Product> CreateProductApiV3(ByValue<Product> product, bool overrideFastCode, bool overrideCode) {
      return createProductApiV3Caller.CreateCall<Product>(new object[] {product, overrideFastCode, overrideCode});
    }

    public void CreateProductApiV3(ByValue<Product> product, bool overrideFastCode, bool overrideCode, AsyncErrorHandler errorHandler, Action<Product> resultHandler) {
      createProductApiV3Caller.CallAsync(new object[] {product, overrideFastCode, overrideCode}, resultHandler, errorHandler);
    }

    /// <summary>
    /// Returns a ProductCategory built from just a name string.
    /// </summary>
    public IServiceMethodCall<ProductCategory> CreateProductCategory(string name) {
      return createProductCategoryCaller.CreateCall<ProductCategory>(new object[] {name});
    }

    public void CreateProductCategory(string name, AsyncErrorHandler errorHandler, Action<ProductCategory> resultHandler) {
      createProductCategoryCaller.CallAsync(new object[] {name}, resultHandler, errorHandler);
    }

    /// <summary>
    /// The group goes in wrapped, and the call is typed to give back a ProductGroup.
    /// </summary>
    public IServiceMethodCall<ProductGroup> CreateProductGroup(ByValue<ProductGroup> productGroup) {
      return createProductGroupCaller.CreateCall<ProductGroup>(new object[] {productGroup});
    }

    public void CreateProductGroup(ByValue<ProductGroup> productGroup, AsyncErrorHandler errorHandler, Action<ProductGroup> resultHandler) {
      createProductGroupCaller.CallAsync(new object[] {productGroup}, resultHandler, errorHandler);
    }

    /// <summary>
    /// The delete flag is the second array element, after the list of scales.
    /// </summary>
    public IServiceMethodCall<object> DeleteProductScales(List<ProductScale> productScales, bool delete) {
      return deleteProductScalesCaller.CreateCall<object>(new object[] {productScales, delete});
    }

    public void DeleteProductScales(List<ProductScale> productScales, bool delete, AsyncErrorHandler errorHandler, Action resultHandler) {
      deleteProductScalesCaller.CallAsync(new object[] {productScales, delete}, resultHandler, errorHandler);
    }

    public IServiceMethodCall<object> DeleteProductTagGroups(List<ProductTagGroup> productTagGroups, bool delete) {
      return deleteProductTagGroupsCaller.CreateCall<object>(new object[] {productTagGroups, delete});
    }

    public void DeleteProductTagGroups(List<ProductTagGroup> productTagGroups, bool delete, AsyncErrorHandler errorHandler, Action resultHandler) {
      deleteProductTagGroupsCaller.CallAsync(new object[] {productTagGroups, delete}, resultHandler, errorHandler);
    }

    /// <summary>
    /// Sends only products, while DeleteProductsAndGroups below also sends a groups list.
    /// </summary>
    public IServiceMethodCall<object> DeleteProducts(List<Product> products) {
      return deleteProductsCaller.CreateCall<object>(new object[] {products});
    }

    public void DeleteProducts(List<Product> products, AsyncErrorHandler errorHandler, Action resultHandler) {
      deleteProductsCaller.CallAsync(new object[] {products}, resultHandler, errorHandler);
    }

    public IServiceMethodCall<object> DeleteProductsAndGroups(List<Product> products, List<ProductGroup> groups) {
      return deleteProductsAndGroupsCaller.CreateCall<object>(new object[] {products, groups});
    }

    public void DeleteProductsAndGroups(List<Product> products, List<ProductGroup> groups, AsyncErrorHandler errorHandler, Action resultHandler) {
      deleteProductsAndGroupsCaller.CallAsync(new object[] {products, groups}, resultHandler, errorHandler);
    }

    /// <summary>
    /// Forwards the group, the fill-info set and replaceValues in registration order, and declares
    /// no result.
    /// </summary>
    public IServiceMethodCall<object> FillProductGroupChildrenRecursive(ProductGroup group, HashSet<ProductGroupChildrenFillInfo> dataFillInfos, bool replaceValues) {
      return fillProductGroupChildrenRecursiveCaller.CreateCall<object>(new object[] {group, dataFillInfos, replaceValues});
    }

    public void FillProductGroupChildrenRecursive(ProductGroup group, HashSet<ProductGroupChildrenFillInfo> dataFillInfos, bool replaceValues, AsyncErrorHandler errorHandler, Action resultHandler) {
      fillProductGroupChildrenRecursiveCaller.CallAsync(new object[] {group, dataFillInfos, replaceValues}, resultHandler, errorHandler);
    }

    /// <summary>
    /// Typed as a Dictionary keyed by StoreProductPair with decimal values. The nullable date is
    /// forwarded as is, including null.
    /// </summary>
    public IServiceMethodCall<Dictionary<StoreProductPair, decimal>> GetExpiredProducts(DateTime? date, HashSet<Store> stores, HashSet<Product> products) {
      return getExpiredProductsCaller.CreateCall<Dictionary<StoreProductPair, decimal>>(new object[] {date, stores, products});
    }

    public void GetExpiredProducts(DateTime? date, HashSet<Store> stores, HashSet<Product> products, AsyncErrorHandler errorHandler, Action<Dictionary<StoreProductPair, decimal>> resultHandler) {
      getExpiredProductsCaller.CallAsync(new object[] {date, stores, products}, resultHandler, errorHandler);
    }

    /// <summary>
    /// Sends an empty array, because the caller registered no arguments, and declares an int
    /// result.
    /// </summary>
    public IServiceMethodCall<int> GetNomenclatureUpdateInterval() {
      return getNomenclatureUpdateIntervalCaller.CreateCall<int>(new object[] {});
    }

    public void GetNomenclatureUpdateInterval(AsyncErrorHandler errorHandler, Action<int> resultHandler) {
      getNomenclatureUpdateIntervalCaller.CallAsync(new object[] {}, resultHandler, errorHandler);
    }

    /// <summary>
    /// The result maps each PriceListItemKey to a List of PriceListItem, so one key can hold
    /// several items. The by-department form below maps each key to one item.
    /// </summary>
    public IServiceMethodCall<Dictionary<PriceListItemKey, List<PriceListItem>>> GetPriceListItems(DateTime? dateFrom, DateTime? dateTo, List<DepartmentEntity> departments, bool includeItemsWithSchedules) {
      return getPriceListItemsCaller.CreateCall<Dictionary<PriceListItemKey, List<PriceListItem>>>(new object[] {dateFrom, dateTo, departments, includeItemsWithSchedules});
    }

    public void GetPriceListItems(DateTime? dateFrom, DateTime? dateTo, List<DepartmentEntity> departments, bool includeItemsWithSchedules, AsyncErrorHandler errorHandler, Action<Dictionary<PriceListItemKey, List<PriceListItem>>> resultHandler) {
      getPriceListItemsCaller.CallAsync(new object[] {dateFrom, dateTo, departments, includeItemsWithSchedules}, resultHandler, errorHandler);
    }

    /// <summary>
    /// Typed as Dictionary&lt;PriceListItemKey, PriceListItem&gt;, with a single item per key, for
    /// one nullable date and one department.
    /// </summary>
    public IServiceMethodCall<Dictionary<PriceListItemKey, PriceListItem>> GetPriceListItemsByDepartment(DateTime? date, DepartmentEntity department) {
      return getPriceListItemsByDepartmentCaller.CreateCall<Dictionary<PriceListItemKey, PriceListItem>>(new object[] {date, department});
    }

    public void GetPriceListItemsByDepartment(DateTime? date, DepartmentEntity department, AsyncErrorHandler errorHandler, Action<Dictionary<PriceListItemKey, PriceListItem>> resultHandler) {
      getPriceListItemsByDepartmentCaller.CallAsync(new object[] {date, department}, resultHandler, errorHandler);
    }

    /// <summary>
    /// The result is keyed by DateTime, with a HashSet of PriceListItem per key. The
    /// DateDetalization argument is forwarded third, between the date range and the department.
    /// </summary>
    public IServiceMethodCall<Dictionary<DateTime, HashSet<PriceListItem>>> GetSalePricesByPeriod(DateTime? dateFrom, DateTime? dateTo, DateDetalization detalization, DepartmentEntity department) {
      return getSalePricesByPeriodCaller.CreateCall<Dictionary<DateTime, HashSet<PriceListItem>>>(new object[] {dateFrom, dateTo, detalization, department});
    }

    public void GetSalePricesByPeriod(DateTime? dateFrom, DateTime? dateTo, DateDetalization detalization, DepartmentEntity department, AsyncErrorHandler errorHandler, Action<Dictionary<DateTime, HashSet<PriceListItem>>> resultHandler) {
      getSalePricesByPeriodCaller.CallAsync(new object[] {dateFrom, dateTo, detalization, department}, resultHandler, errorHandler);
    }

    /// <summary>
    /// Typed as a HashSet of Product, while the WithLevels form returns an ICollection of
    /// TopIngredientDto for the same three inputs.
    /// </summary>
    public IServiceMethodCall<HashSet<Product>> GetTopIngredients(HashSet<Product> dishes, DateTime? dateFrom, DateTime? dateTo) {
      return getTopIngredientsCaller.CreateCall<HashSet<Product>>(new object[] {dishes, dateFrom, dateTo});
    }

    public void GetTopIngredients(HashSet<Product> dishes, DateTime? dateFrom, DateTime? dateTo, AsyncErrorHandler errorHandler, Action<HashSet<Product>> resultHandler) {
      getTopIngredientsCaller.CallAsync(new object[] {dishes, dateFrom, dateTo}, resultHandler, errorHandler);
    }

    /// <summary>
    /// Forwards the same array as GetTopIngredients but through its own caller, and types the
    /// result as ICollection&lt;TopIngredientDto&gt;.
    /// </summary>
    public IServiceMethodCall<ICollection<TopIngredientDto>> GetTopIngredientsWithLevels(HashSet<Product> dishes, DateTime? dateFrom, DateTime? dateTo) {
      return getTopIngredientsWithLevelsCaller.CreateCall<ICollection<TopIngredientDto>>(new object[] {dishes, dateFrom, dateTo});
    }

    public void GetTopIngredientsWithLevels(HashSet<Product> dishes, DateTime? dateFrom, DateTime? dateTo, AsyncErrorHandler errorHandler, Action<ICollection<TopIngredientDto>> resultHandler) {
      getTopIngredientsWithLevelsCaller.CallAsync(new object[] {dishes, dateFrom, dateTo}, resultHandler, errorHandler);
    }

    /// <summary>
    /// Sends the list and the single value in that order and declares a List&lt;NutritionValue&gt;
    /// result.
    /// </summary>
    public IServiceMethodCall<List<NutritionValue>> MergeNutritionValues(List<NutritionValue> values, NutritionValue value) {
      return mergeNutritionValuesCaller.CreateCall<List<NutritionValue>>(new object[] {values, value});
    }

    public void MergeNutritionValues(List<NutritionValue> values, NutritionValue value, AsyncErrorHandler errorHandler, Action<List<NutritionValue>> resultHandler) {
      mergeNutritionValuesCaller.CallAsync(new object[] {values, value}, resultHandler, errorHandler);
    }

    /// <summary>
    /// The destination group is the third element, after the products and groups lists.
    /// </summary>
    public IServiceMethodCall<object> MoveProductsAndGroups(List<Product> products, List<ProductGroup> groups, ProductGroup group) {
      return moveProductsAndGroupsCaller.CreateCall<object>(new object[] {products, groups, group});
    }

    public void MoveProductsAndGroups(List<Product> products, List<ProductGroup> groups, ProductGroup group, AsyncErrorHandler errorHandler, Action resultHandler) {
      moveProductsAndGroupsCaller.CallAsync(new object[] {products, groups, group}, resultHandler, errorHandler);
    }

    public IServiceMethodCall<object> SaveCustomProductCategories(ByValue<CustomCategoryList> categoryList, ICollection<ByValue<CustomCategoryValue>> categoryValues) {
      return saveCustomProductCategoriesCaller.CreateCall<object>(new object[] {categoryList, categoryValues});
    }

    public void SaveCustomProductCategories(ByValue<CustomCategoryList> categoryList, ICollection<ByValue<CustomCategoryValue>> categoryValues, AsyncErrorHandler errorHandler, Action resultHandler) {
      saveCustomProductCategoriesCaller.CallAsync(new object[] {categoryList, categoryValues}, resultHandler, errorHandler);
    }

    public IServiceMethodCall<object> SaveOrUpdateQuickLabels(ICollection<ByValue<QuickLabels>> labels) {
      return saveOrUpdateQuickLabelsCaller.CreateCall<object>(new object[] {labels});
    }

    public void SaveOrUpdateQuickLabels(ICollection<ByValue<QuickLabels>> labels, AsyncErrorHandler errorHandler, Action resultHandler) {
      saveOrUpdateQuickLabelsCaller.CallAsync(new object[] {labels}, resultHandler, errorHandler);
    }

    /// <summary>
    /// The parameter is named product but holds a whole Dictionary of products to choice-binding
    /// lists. It goes as the single array element.
    /// </summary>
    public IServiceMethodCall<object> SetChoicesForProducts(Dictionary<Product, List<ChoiceBinding>> product) {
      return setChoicesForProductsCaller.CreateCall<object>(new object[] {product});
    }

    public void SetChoicesForProducts(Dictionary<Product, List<ChoiceBinding>> product, AsyncErrorHandler errorHandler, Action resultHandler) {
      setChoicesForProductsCaller.CallAsync(new object[] {product}, resultHandler, errorHandler);
    }

    /// <summary>
    /// Sends the bare AllergenGroup and deletedFlag, as registered, with no ByValue wrapping.
    /// </summary>
    public IServiceMethodCall<object> SetDeletedAllergen(AllergenGroup allergenGroup, bool deletedFlag) {
      return setDeletedAllergenCaller.CreateCall<object>(new object[] {allergenGroup, deletedFlag});
    }

    public void SetDeletedAllergen(AllergenGroup allergenGroup, bool deletedFlag, AsyncErrorHandler errorHandler, Action resultHandler) {
      setDeletedAllergenCaller.CallAsync(new object[] {allergenGroup, deletedFlag}, resultHandler, errorHandler);
    }

    public IServiceMethodCall<object> SetDeletedItemCategory(ProductItemCategory itemCategory, bool deletedFlag) {
      return setDeletedItemCategoryCaller.CreateCall<object>(new object[] {itemCategory, deletedFlag});
    }

    public void SetDeletedItemCategory(ProductItemCategory itemCategory, bool deletedFlag, AsyncErrorHandler errorHandler, Action resultHandler) {
      setDeletedItemCategoryCaller.CallAsync(new object[] {itemCategory, deletedFlag}, resultHandler, errorHandler);
    }

    public IServiceMethodCall<object> SetDeletedOuterEconomicActivityNomenclatureCode(OuterEconomicActivityNomenclatureCode outerEanProduct, bool deletedFlag) {
      return setDeletedOuterEconomicActivityNomenclatureCodeCaller.CreateCall<object>(new object[] {outerEanProduct, deletedFlag});
    }

    public void SetDeletedOuterEconomicActivityNomenclatureCode(OuterEconomicActivityNomenclatureCode outerEanProduct, bool deletedFlag, AsyncErrorHandler errorHandler, Action resultHandler) {
      setDeletedOuterEconomicActivityNomenclatureCodeCaller.CallAsync(new object[] {outerEanProduct, deletedFlag}, resultHandler, errorHandler);
    }

    /// <summary>
    /// Takes no parameters and sends an empty array, matching the caller's empty argument list.
    /// </summary>
    public IServiceMethodCall<object> SetModificatorsUnSaleableByChangeDocuments() {
      return setModificatorsUnSaleableByChangeDocumentsCaller.CreateCall<object>(new object[] {});
    }

    public void SetModificatorsUnSaleableByChangeDocuments(AsyncErrorHandler errorHandler, Action resultHandler) {
      setModificatorsUnSaleableByChangeDocumentsCaller.CallAsync(new object[] {}, resultHandler, errorHandler);
    }

    public IServiceMethodCall<object> SetModifierSchemaRedefinitionsForProducts(Dictionary<Product, List<ChoiceBindingRedefinition>> schemaRedefinitions) {
      return setModifierSchemaRedefinitionsForProductsCaller.CreateCall<object>(new object[] {schemaRedefinitions});
    }

    public void SetModifierSchemaRedefinitionsForProducts(Dictionary<Product, List<ChoiceBindingRedefinition>> schemaRedefinitions, AsyncErrorHandler errorHandler, Action resultHandler) {
      setModifierSchemaRedefinitionsForProductsCaller.CallAsync(new object[] {schemaRedefinitions}, resultHandler, errorHandler);
    }

    /// <summary>
    /// The product set is first and the tag-to-bool dictionary second.
    /// </summary>
    public IServiceMethodCall<object> SetProductsTags(HashSet<Product> products, Dictionary<ProductTag, bool> tags) {
      return setProductsTagsCaller.CreateCall<object>(new object[] {products, tags});
    }

    public void SetProductsTags(HashSet<Product> products, Dictionary<ProductTag, bool> tags, AsyncErrorHandler errorHandler, Action resultHandler) {
      setProductsTagsCaller.CallAsync(new object[] {products, tags}, resultHandler, errorHandler);
    }

    /// <summary>
    /// The recursively flag is the third element, after products and groups.
    /// </summary>
    public IServiceMethodCall<object> UndeleteProductsAndGroups(List<Product> products, List<ProductGroup> groups, bool recursively) {
      return undeleteProductsAndGroupsCaller.CreateCall<object>(new object[] {products, groups, recursively});
    }

    public void UndeleteProductsAndGroups(List<Product> products, List<ProductGroup> groups, bool recursively, AsyncErrorHandler errorHandler, Action resultHandler) {
      undeleteProductsAndGroupsCaller.CallAsync(new object[] {products, groups, recursively}, resultHandler, errorHandler);
    }

    /// <summary>
    /// The array order product, cookingType, department, productSize must match the four AddArg
    /// calls for this caller.
    /// </summary>
    public IServiceMethodCall<object> UpdateFoodValueForProductByCookingType(Product product, CookingType cookingType, DepartmentEntity department, ProductSize productSize) {
      return updateFoodValueForProductByCookingTypeCaller.CreateCall<object>(new object[] {product, cookingType, department, productSize});
    }

    public void UpdateFoodValueForProductByCookingType(Product product, CookingType cookingType, DepartmentEntity department, ProductSize productSize, AsyncErrorHandler errorHandler, Action resultHandler) {
      updateFoodValueForProductByCookingTypeCaller.CallAsync(new object[] {product, cookingType, department, productSize}, resultHandler, errorHandler);
    }

    public IServiceMethodCall<object> UpdateFoodValueForProductCollection(List<Product> products) {
      return updateFoodValueForProductCollectionCaller.CreateCall<object>(new object[] {products});
    }

    public void UpdateFoodValueForProductCollection(List<Product> products, AsyncErrorHandler errorHandler, Action resultHandler) {
      updateFoodValueForProductCollectionCaller.CallAsync(new object[] {products}, resultHandler, errorHandler);
    }

    public IServiceMethodCall<object> UpdateOuterEconomicActivityNomenclatureCodes(ICollection<ByValue<OuterEconomicActivityNomenclatureCode>> outerEanProducts) {
      return updateOuterEconomicActivityNomenclatureCodesCaller.CreateCall<object>(new object[] {outerEanProducts});
    }

    public void UpdateOuterEconomicActivityNomenclatureCodes(ICollection<ByValue<OuterEconomicActivityNomenclatureCode>> outerEanProducts, AsyncErrorHandler errorHandler, Action resultHandler) {
      updateOuterEconomicActivityNomenclatureCodesCaller.CallAsync(new object[] {outerEanProducts}, resultHandler, errorHandler);
    }

    /// <summary>
    /// The same three-argument array as CreateProduct, sent through the update caller and typed to
    /// return a Product.
    /// </summary>
    public IServiceMethodCall<Product> UpdateProduct(ByValue<Product> product, bool overrideFastCode, bool overrideCode) {
      return updateProductCaller.CreateCall<Product>(new object[] {product, overrideFastCode, overrideCode});
    }

    public void UpdateProduct(ByValue<Product> product, bool overrideFastCode, bool overrideCode, AsyncErrorHandler errorHandler, Action<Product> resultHandler) {
      updateProductCaller.CallAsync(new object[] {product, overrideFastCode, overrideCode}, resultHandler, errorHandler);
    }

    /// <summary>
    /// Passes the three lists unchanged. New categories are plain strings, while updates are
    /// ByValue-wrapped.
    /// </summary>
    public IServiceMethodCall<object> UpdateProductCategoryList(List<string> listCreate, List<ByValue<ProductCategory>> listUpdate, List<ProductCategory> listDelete) {
      return updateProductCategoryListCaller.CreateCall<object>(new object[] {listCreate, listUpdate, listDelete});
    }

    public void UpdateProductCategoryList(List<string> listCreate, List<ByValue<ProductCategory>> listUpdate, List<ProductCategory> listDelete, AsyncErrorHandler errorHandler, Action resultHandler) {
      updateProductCategoryListCaller.CallAsync(new object[] {listCreate, listUpdate, listDelete}, resultHandler, errorHandler);
    }

    public IServiceMethodCall<ProductGroup> UpdateProductGroup(ByValue<ProductGroup> productGroup) {
      return updateProductGroupCaller.CreateCall<ProductGroup>(new object[] {productGroup});
    }

    public void UpdateProductGroup(ByValue<ProductGroup> productGroup, AsyncErrorHandler errorHandler, Action<ProductGroup> resultHandler) {
      updateProductGroupCaller.CallAsync(new object[] {productGroup}, resultHandler, errorHandler);
    }

    /// <summary>
    /// Sends a list of wrapped products, and unlike UpdateProduct declares no typed result.
    /// </summary>
    public IServiceMethodCall<object> UpdateProducts(List<ByValue<Product>> products) {
      return updateProductsCaller.CreateCall<object>(new object[] {products});
    }

    public void UpdateProducts(List<ByValue<Product>> products, AsyncErrorHandler errorHandler, Action resultHandler) {
      updateProductsCaller.CallAsync(new object[] {products}, resultHandler, errorHandler);
    }

    /// <summary>
    /// Packs all nine lists into one array in the constructor's order: categories, products,
    /// groups, each as create-or-update, delete, undelete. Any change to this order has to be made
    /// in both wrappers and the AddArg block together.
    /// </summary>
    public IServiceMethodCall<object> UpdateProductsAndGroups(List<ByValue<ProductCategory>> categoriesToCreateOrUpdate, List<ProductCategory> categoriesToDelete, List<ProductCategory> categoriesToUnDelete, List<ByValue<Product>> productsToCreateOrUpdate, List<Product> productsToDelete, List<Product> productsToUnDelete, List<ByValue<ProductGroup>> groupsToCreateOrUpdate, List<ProductGroup> groupsToDelete, List<ProductGroup> groupsToUnDelete) {
      return updateProductsAndGroupsCaller.CreateCall<object>(new object[] {categoriesToCreateOrUpdate, categoriesToDelete, categoriesToUnDelete, productsToCreateOrUpdate, productsToDelete, productsToUnDelete, groupsToCreateOrUpdate, groupsToDelete, groupsToUnDelete});
    }

    /// <summary>
    /// Callback form of the nine-list update. It builds the same array as the CreateCall form and
    /// then passes resultHandler before errorHandler to CallAsync.
    /// </summary>
    public void UpdateProductsAndGroups(List<ByValue<ProductCategory>> categoriesToCreateOrUpdate, List<ProductCategory> categoriesToDelete, List<ProductCategory> categoriesToUnDelete, List<ByValue<Product>> productsToCreateOrUpdate, List<Product> productsToDelete, List<Product> productsToUnDelete, List<ByValue<ProductGroup>> groupsToCreateOrUpdate, List<ProductGroup> groupsToDelete, List<ProductGroup> groupsToUnDelete, AsyncErrorHandler errorHandler, Action resultHandler) {
      updateProductsAndGroupsCaller.CallAsync(new object[] {categoriesToCreateOrUpdate, categoriesToDelete, categoriesToUnDelete, productsToCreateOrUpdate, productsToDelete, productsToUnDelete, groupsToCreateOrUpdate, groupsToDelete, groupsToUnDelete}, resultHandler, errorHandler);
    }

    /// <summary>
    /// The product set and the single CookingPlaceType are forwarded in that order.
    /// </summary>
    public IServiceMethodCall<object> UpdateProductsCookingPlaceType(HashSet<Product> productSet, CookingPlaceType type) {
      return updateProductsCookingPlaceTypeCaller.CreateCall<object>(new object[] {productSet, type});
    }

    public void UpdateProductsCookingPlaceType(HashSet<Product> productSet, CookingPlaceType type, AsyncErrorHandler errorHandler, Action resultHandler) {
      updateProductsCookingPlaceTypeCaller.CallAsync(new object[] {productSet, type}, resultHandler, errorHandler);
    }

    public IServiceMethodCall<object> UpdateProductsPositions(List<ProductTreeEntity> list) {
      return updateProductsPositionsCaller.CreateCall<object>(new object[] {list});
    }

    public void UpdateProductsPositions(List<ProductTreeEntity> list, AsyncErrorHandler errorHandler, Action resultHandler) {
      updateProductsPositionsCaller.CallAsync(new object[] {list}, resultHandler, errorHandler);
    }

    public IServiceMethodCall<object> UpdateSupplierInfos(List<ByValue<SupplierInfo>> supplierInfoList) {
      return updateSupplierInfosCaller.CreateCall<object>(new object[] {supplierInfoList});
    }

    public void UpdateSupplierInfos(List<ByValue<SupplierInfo>> supplierInfoList, AsyncErrorHandler errorHandler, Action resultHandler) {
      updateSupplierInfosCaller.CallAsync(new object[] {supplierInfoList}, resultHandler, errorHandler);
    }

    /// <summary>
    /// Sends only the wrapped supplier product. There are no override flags, and no typed result is
    /// declared.
    /// </summary>
    public IServiceMethodCall<object> UpdateSupplierProduct(ByValue<Product> supplierProduct) {
      return updateSupplierProductCaller.CreateCall<object>(new object[] {supplierProduct});
    }

    public void UpdateSupplierProduct(ByValue<Product> supplierProduct, AsyncErrorHandler errorHandler, Action resultHandler) {
      updateSupplierProductCaller.CallAsync(new object[] {supplierProduct}, resultHandler, errorHandler);
    }

    /// <summary>
    /// Forwards the three tax-category collections in create-or-update, delete, undelete order, as
    /// registered.
    /// </summary>
    public IServiceMethodCall<object> UpdateTaxCategoryList(ICollection<ByValue<TaxCategory>> taxCategoriesToCreateOrUpdate, ICollection<TaxCategory> taxCategoriesToDelete, ICollection<TaxCategory> taxCategoriesToUnDelete) {
      return updateTaxCategoryListCaller.CreateCall<object>(new object[] {taxCategoriesToCreateOrUpdate, taxCategoriesToDelete, taxCategoriesToUnDelete});
    }

    public void UpdateTaxCategoryList(ICollection<ByValue<TaxCategory>> taxCategoriesToCreateOrUpdate, ICollection<TaxCategory> taxCategoriesToDelete, ICollection<TaxCategory> taxCategoriesToUnDelete, AsyncErrorHandler errorHandler, Action resultHandler) {
      updateTaxCategoryListCaller.CallAsync(new object[] {taxCategoriesToCreateOrUpdate, taxCategoriesToDelete, taxCategoriesToUnDelete}, resultHandler, errorHandler);
    }

    /// <summary>
    /// First of the Task-style wrappers. It calls Call&lt;T&gt; with the same argument array plus
    /// asyncState and requestTimeout. The timeout defaults to null when the caller omits it, and
    /// whatever the caller does with a null timeout is left to RemoteMethodCaller.
    /// </summary>
    public Task<object> AddOrUpdateSourceNature(ByValue<SourceNature> sourceNature, object asyncState, TimeSpan? requestTimeout = null) {
      return addOrUpdateSourceNatureCaller.Call<object>(new object[] {sourceNature}, asyncState, requestTimeout);
    }

    /// <summary>
    /// The Task carries bool?, matching the CreateCall and callback forms of this operation.
    /// </summary>
    public Task<bool?> CreateOrUpdateAccountingCategory(ByValue<AccountingCategory> category, bool deleted, object asyncState, TimeSpan? requestTimeout = null) {
      return createOrUpdateAccountingCategoryCaller.Call<bool?>(new object[] {category, deleted}, asyncState, requestTimeout);
    }

    public Task<object> CreateOrUpdateAllergen(ByValue<AllergenGroup> allergenGroup, object asyncState, TimeSpan? requestTimeout = null) {
      return createOrUpdateAllergenCaller.Call<object>(new object[] {allergenGroup}, asyncState, requestTimeout);
    }

    public Task<object> CreateOrUpdateItemCategory(ByValue<ProductItemCategory> itemCategory, object asyncState, TimeSpan? requestTimeout = null) {
      return createOrUpdateItemCategoryCaller.Call<object>(new object[] {itemCategory}, asyncState, requestTimeout);
    }

    public Task<object> CreateOrUpdateMeasureUnit(ByValue<MeasureUnit> unit, bool deleted, object asyncState, TimeSpan? requestTimeout = null) {
      return createOrUpdateMeasureUnitCaller.Call<object>(new object[] {unit, deleted}, asyncState, requestTimeout);
    }

    public Task<object> CreateOrUpdateOuterEconomicActivityNomenclatureCode(ByValue<OuterEconomicActivityNomenclatureCode> outerEanProduct, object asyncState, TimeSpan? requestTimeout = null) {
      return createOrUpdateOuterEconomicActivityNomenclatureCodeCaller.Call<object>(new object[] {outerEanProduct}, asyncState, requestTimeout);
    }

    public Task<object> CreateOrUpdateProductScale(ByValue<ProductScale> productScale, List<ByValue<ProductSize>> sizes, object asyncState, TimeSpan? requestTimeout = null) {
      return createOrUpdateProductScaleCaller.Call<object>(new object[] {productScale, sizes}, asyncState, requestTimeout);
    }

    public Task<object> CreateOrUpdateProductTagGroup(ByValue<ProductTagGroup> productTagGroup, HashSet<ByValue<ProductTag>> productTags, object asyncState, TimeSpan? requestTimeout = null) {
      return createOrUpdateProductTagGroupCaller.Call<object>(new object[] {productTagGroup, productTags}, asyncState, requestTimeout);
    }

    /// <summary>
    /// Returns Task&lt;Product&gt;. The override flags keep their positions after the wrapped
    /// product.
    /// </summary>
    public Task<Product> CreateProduct(ByValue<Product> product, bool overrideFastCode, bool overrideCode, object asyncState, TimeSpan? requestTimeout = null) {
      return createProductCaller.Call<Product>(new object[] {product, overrideFastCode, overrideCode}, asyncState, requestTimeout);
    }

    /// <summary>
    /// Same array and Product result as CreateProduct's Task form, sent through the
    /// createProductApiV3 caller.
    /// </summary>
    public Task<Product> CreateProductApiV3(ByValue<Product> product, bool overrideFastCode, bool overrideCode, object asyncState, TimeSpan? requestTimeout = null) {
      return createProductApiV3Caller.Call<Product>(new object[] {product, overrideFastCode, overrideCode}, asyncState, requestTimeout);
    }

    public Task<ProductCategory> CreateProductCategory(string name, object asyncState, TimeSpan? requestTimeout = null) {
      return createProductCategoryCaller.Call<ProductCategory>(new object[] {name}, asyncState, requestTimeout);
    }

    public Task<ProductGroup> CreateProductGroup(ByValue<ProductGroup> productGroup, object asyncState, TimeSpan? requestTimeout = null) {
      return createProductGroupCaller.Call<ProductGroup>(new object[] {productGroup}, asyncState, requestTimeout);
    }

    public Task<object> DeleteProductScales(List<ProductScale> productScales, bool delete, object asyncState, TimeSpan? requestTimeout = null) {
      return deleteProductScalesCaller.Call<object>(new object[] {productScales, delete}, asyncState, requestTimeout);
    }

    public Task<object> DeleteProductTagGroups(List<ProductTagGroup> productTagGroups, bool delete, object asyncState, TimeSpan? requestTimeout = null) {
      return deleteProductTagGroupsCaller.Call<object>(new object[] {productTagGroups, delete}, asyncState, requestTimeout);
    }

    /// <summary>
    /// Task form of DeleteProducts. The single list is the only array element.
    /// </summary>
    public Task<object> DeleteProducts(List<Product> products, object asyncState, TimeSpan? requestTimeout = null) {
      return deleteProductsCaller.Call<object>(new object[] {products}, asyncState, requestTimeout);
    }

    public Task<object> DeleteProductsAndGroups(List<Product> products, List<ProductGroup> groups, object asyncState, TimeSpan? requestTimeout = null) {
      return deleteProductsAndGroupsCaller.Call<object>(new object[] {products, groups}, asyncState, requestTimeout);
    }

    public Task<object> FillProductGroupChildrenRecursive(ProductGroup group, HashSet<ProductGroupChildrenFillInfo> dataFillInfos, bool replaceValues, object asyncState, TimeSpan? requestTimeout = null) {
      return fillProductGroupChildrenRecursiveCaller.Call<object>(new object[] {group, dataFillInfos, replaceValues}, asyncState, requestTimeout);
    }

    /// <summary>
    /// Task form with a Dictionary&lt;StoreProductPair, decimal&gt; result. The nullable date,
    /// stores and products go in registration order.
    /// </summary>
    public Task<Dictionary<StoreProductPair, decimal>> GetExpiredProducts(DateTime? date, HashSet<Store> stores, HashSet<Product> products, object asyncState, TimeSpan? requestTimeout = null) {
      return getExpiredProductsCaller.Call<Dictionary<StoreProductPair, decimal>>(new object[] {date, stores, products}, asyncState, requestTimeout);
    }

    /// <summary>
    /// Passes an empty array along with asyncState and the optional timeout, and yields a
    /// Task&lt;int&gt;.
    /// </summary>
    public Task<int> GetNomenclatureUpdateInterval(object asyncState, TimeSpan? requestTimeout = null) {
      return getNomenclatureUpdateIntervalCaller.Call<int>(new object[] {}, asyncState, requestTimeout);
    }

    /// <summary>
    /// The Task result maps keys to lists of items, as in the CreateCall and callback forms.
    /// </summary>
    public Task<Dictionary<PriceListItemKey, List<PriceListItem>>> GetPriceListItems(DateTime? dateFrom, DateTime? dateTo, List<DepartmentEntity> departments, bool includeItemsWithSchedules, object asyncState, TimeSpan? requestTimeout = null) {
      return getPriceListItemsCaller.Call<Dictionary<PriceListItemKey, List<PriceListItem>>>(new object[] {dateFrom, dateTo, departments, includeItemsWithSchedules}, asyncState, requestTimeout);
    }

    public Task<Dictionary<PriceListItemKey, PriceListItem>> GetPriceListItemsByDepartment(DateTime? date, DepartmentEntity department, object asyncState, TimeSpan? requestTimeout = null) {
      return getPriceListItemsByDepartmentCaller.Call<Dictionary<PriceListItemKey, PriceListItem>>(new object[] {date, department}, asyncState, requestTimeout);
    }

    /// <summary>
    /// The detalization stays third in the array, and the Task is typed with DateTime keys.
    /// </summary>
    public Task<Dictionary<DateTime, HashSet<PriceListItem>>> GetSalePricesByPeriod(DateTime? dateFrom, DateTime? dateTo, DateDetalization detalization, DepartmentEntity department, object asyncState, TimeSpan? requestTimeout = null) {
      return getSalePricesByPeriodCaller.Call<Dictionary<DateTime, HashSet<PriceListItem>>>(new object[] {dateFrom, dateTo, detalization, department}, asyncState, requestTimeout);
    }

    public Task<HashSet<Product>> GetTopIngredients(HashSet<Product> dishes, DateTime? dateFrom, DateTime? dateTo, object asyncState, TimeSpan? requestTimeout = null) {
      return getTopIngredientsCaller.Call<HashSet<Product>>(new object[] {dishes, dateFrom, dateTo}, asyncState, requestTimeout);
    }

    public Task<ICollection<TopIngredientDto>> GetTopIngredientsWithLevels(HashSet<Product> dishes, DateTime? dateFrom, DateTime? dateTo, object asyncState, TimeSpan? requestTimeout = null) {
      return getTopIngredientsWithLevelsCaller.Call<ICollection<TopIngredientDto>>(new object[] {dishes, dateFrom, dateTo}, asyncState, requestTimeout);
    }

    /// <summary>
    /// Returns a Task of List&lt;NutritionValue&gt;, with the list and the single value in that
    /// order.
    /// </summary>
    public Task<List<NutritionValue>> MergeNutritionValues(List<NutritionValue> values, NutritionValue value, object asyncState, TimeSpan? requestTimeout = null) {
      return mergeNutritionValuesCaller.Call<List<NutritionValue>>(new object[] {values, value}, asyncState, requestTimeout);
    }

    public Task<object> MoveProductsAndGroups(List<Product> products, List<ProductGroup> groups, ProductGroup group, object asyncState, TimeSpan? requestTimeout = null) {
      return moveProductsAndGroupsCaller.Call<object>(new object[] {products, groups, group}, asyncState, requestTimeout);
    }

    public Task<object> SaveCustomProductCategories(ByValue<CustomCategoryList> categoryList, ICollection<ByValue<CustomCategoryValue>> categoryValues, object asyncState, TimeSpan? requestTimeout = null) {
      return saveCustomProductCategoriesCaller.Call<object>(new object[] {categoryList, categoryValues}, asyncState, requestTimeout);
    }

    public Task<object> SaveOrUpdateQuickLabels(ICollection<ByValue<QuickLabels>> labels, object asyncState, TimeSpan? requestTimeout = null) {
      return saveOrUpdateQuickLabelsCaller.Call<object>(new object[] {labels}, asyncState, requestTimeout);
    }

    public Task<object> SetChoicesForProducts(Dictionary<Product, List<ChoiceBinding>> product, object asyncState, TimeSpan? requestTimeout = null) {
      return setChoicesForProductsCaller.Call<object>(new object[] {product}, asyncState, requestTimeout);
    }

    public Task<object> SetDeletedAllergen(AllergenGroup allergenGroup, bool deletedFlag, object asyncState, TimeSpan? requestTimeout = null) {
      return setDeletedAllergenCaller.Call<object>(new object[] {allergenGroup, deletedFlag}, asyncState, requestTimeout);
    }

    public Task<object> SetDeletedItemCategory(ProductItemCategory itemCategory, bool deletedFlag, object asyncState, TimeSpan? requestTimeout = null) {
      return setDeletedItemCategoryCaller.Call<object>(new object[] {itemCategory, deletedFlag}, asyncState, requestTimeout);
    }

    public Task<object> SetDeletedOuterEconomicActivityNomenclatureCode(OuterEconomicActivityNomenclatureCode outerEanProduct, bool deletedFlag, object asyncState, TimeSpan? requestTimeout = null) {
      return setDeletedOuterEconomicActivityNomenclatureCodeCaller.Call<object>(new object[] {outerEanProduct, deletedFlag}, asyncState, requestTimeout);
    }

    /// <summary>
    /// An empty argument array plus asyncState and timeout, for the operation whose caller
    /// registered no arguments.
    /// </summary>
    public Task<object> SetModificatorsUnSaleableByChangeDocuments(object asyncState, TimeSpan? requestTimeout = null) {
      return setModificatorsUnSaleableByChangeDocumentsCaller.Call<object>(new object[] {}, asyncState, requestTimeout);
    }

    public Task<object> SetModifierSchemaRedefinitionsForProducts(Dictionary<Product, List<ChoiceBindingRedefinition>> schemaRedefinitions, object asyncState, TimeSpan? requestTimeout = null) {
      return setModifierSchemaRedefinitionsForProductsCaller.Call<object>(new object[] {schemaRedefinitions}, asyncState, requestTimeout);
    }

    public Task<object> SetProductsTags(HashSet<Product> products, Dictionary<ProductTag, bool> tags, object asyncState, TimeSpan? requestTimeout = null) {
      return setProductsTagsCaller.Call<object>(new object[] {products, tags}, asyncState, requestTimeout);
    }

    public Task<object> UndeleteProductsAndGroups(List<Product> products, List<ProductGroup> groups, bool recursively, object asyncState, TimeSpan? requestTimeout = null) {
      return undeleteProductsAndGroupsCaller.Call<object>(new object[] {products, groups, recursively}, asyncState, requestTimeout);
    }

    public Task<object> UpdateFoodValueForProductByCookingType(Product product, CookingType cookingType, DepartmentEntity department, ProductSize productSize, object asyncState, TimeSpan? requestTimeout = null) {
      return updateFoodValueForProductByCookingTypeCaller.Call<object>(new object[] {product, cookingType, department, productSize}, asyncState, requestTimeout);
    }

    public Task<object> UpdateFoodValueForProductCollection(List<Product> products, object asyncState, TimeSpan? requestTimeout = null) {
      return updateFoodValueForProductCollectionCaller.Call<object>(new object[] {products}, asyncState, requestTimeout);
    }

    public Task<object> UpdateOuterEconomicActivityNomenclatureCodes(ICollection<ByValue<OuterEconomicActivityNomenclatureCode>> outerEanProducts, object asyncState, TimeSpan? requestTimeout = null) {
      return updateOuterEconomicActivityNomenclatureCodesCaller.Call<object>(new object[] {outerEanProducts}, asyncState, requestTimeout);
    }

    /// <summary>
    /// Returns Task&lt;Product&gt; for an update, using the same argument order as the create
    /// methods.
    /// </summary>
    public Task<Product> UpdateProduct(ByValue<Product> product, bool overrideFastCode, bool overrideCode, object asyncState, TimeSpan? requestTimeout = null) {
      return updateProductCaller.Call<Product>(new object[] {product, overrideFastCode, overrideCode}, asyncState, requestTimeout);
    }

    public Task<object> UpdateProductCategoryList(List<string> listCreate, List<ByValue<ProductCategory>> listUpdate, List<ProductCategory> listDelete, object asyncState, TimeSpan? requestTimeout = null) {
      return updateProductCategoryListCaller.Call<object>(new object[] {listCreate, listUpdate, listDelete}, asyncState, requestTimeout);
    }

    public Task<ProductGroup> UpdateProductGroup(ByValue<ProductGroup> productGroup, object asyncState, TimeSpan? requestTimeout = null) {
      return updateProductGroupCaller.Call<ProductGroup>(new object[] {productGroup}, asyncState, requestTimeout);
    }

    public Task<object> UpdateProducts(List<ByValue<Product>> products, object asyncState, TimeSpan? requestTimeout = null) {
      return updateProductsCaller.Call<object>(new object[] {products}, asyncState, requestTimeout);
    }

    /// <summary>
    /// Task form of the nine-list update. The array repeats the exact nine-element order used by
    /// the other two forms, followed by asyncState and the optional timeout.
    /// </summary>
    public Task<object> UpdateProductsAndGroups(List<ByValue<ProductCategory>> categoriesToCreateOrUpdate, List<ProductCategory> categoriesToDelete, List<ProductCategory> categoriesToUnDelete, List<ByValue<Product>> productsToCreateOrUpdate, List<Product> productsToDelete, List<Product> productsToUnDelete, List<ByValue<ProductGroup>> groupsToCreateOrUpdate, List<ProductGroup> groupsToDelete, List<ProductGroup> groupsToUnDelete, object asyncState, TimeSpan? requestTimeout = null) {
      return updateProductsAndGroupsCaller.Call<object>(new object[] {categoriesToCreateOrUpdate, categoriesToDelete, categoriesToUnDelete, productsToCreateOrUpdate, productsToDelete, productsToUnDelete, groupsToCreateOrUpdate, groupsToDelete, groupsToUnDelete}, asyncState, requestTimeout);
    }

    public Task<object> UpdateProductsCookingPlaceType(HashSet<Product> productSet, CookingPlaceType type, object asyncState, TimeSpan? requestTimeout = null) {
      return updateProductsCookingPlaceTypeCaller.Call<object>(new object[] {productSet, type}, asyncState, requestTimeout);
    }

    public Task<object> UpdateProductsPositions(List<ProductTreeEntity> list, object asyncState, TimeSpan? requestTimeout = null) {
      return updateProductsPositionsCaller.Call<object>(new object[] {list}, asyncState, requestTimeout);
    }

    public Task<object> UpdateSupplierInfos(List<ByValue<SupplierInfo>> supplierInfoList, object asyncState, TimeSpan? requestTimeout = null) {
      return updateSupplierInfosCaller.Call<object>(new object[] {supplierInfoList}, asyncState, requestTimeout);
    }

    public Task<object> UpdateSupplierProduct(ByValue<Product> supplierProduct, object asyncState, TimeSpan? requestTimeout = null) {
      return updateSupplierProductCaller.Call<object>(new object[] {supplierProduct}, asyncState, requestTimeout);
    }

    /// <summary>
    /// Last Task wrapper. It forwards the three tax-category collections in registration order,
    /// with asyncState and an optional timeout.
    /// </summary>
    public Task<object> UpdateTaxCategoryList(ICollection<ByValue<TaxCategory>> taxCategoriesToCreateOrUpdate, ICollection<TaxCategory> taxCategoriesToDelete, ICollection<TaxCategory> taxCategoriesToUnDelete, object asyncState, TimeSpan? requestTimeout = null) {
      return updateTaxCategoryListCaller.Call<object>(new object[] {taxCategoriesToCreateOrUpdate, taxCategoriesToDelete, taxCategoriesToUnDelete}, asyncState, requestTimeout);
    }
    #endregion IProductsService Members.
  }
}
