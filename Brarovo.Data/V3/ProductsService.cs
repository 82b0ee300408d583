/*
 * Wraps the ProductsService operations for products, groups, categories, tags, prices, nutrition
 * values and related reference data behind client-side C# methods. Each operation gets one
 * RemoteMethodCaller, built once in the constructor from the service name, the operation name and
 * an ordered list of named, typed arguments. Every operation is then offered three ways, and all
 * three use that same caller. One overload returns an IServiceMethodCall<T> from CreateCall, one
 * passes an Action result handler and an AsyncErrorHandler to CallAsync, and one returns a Task<T>
 * from Call with an async state object and an optional timeout. The argument arrays are positional
 * and follow the AddArg order.
 */
namespace Brarovo.Data.V3 {
  using System;
  using System.Threading.Tasks;
  using Brarovo.Framework.Data;
  using Brarovo.Framework.Common.XmlSerialization;
  using Brarovo.Framework.Common.XmlSerialization.DeserializationContexts;
  using System.Collections.Generic;

  /// <summary>
  /// Implements IProductsService. The constructor is internal, so only code in the same assembly
  /// can create an instance. All instance state is the readonly caller fields below, and the
  /// constructor assigns every one of them, so no field is left null once construction finishes.
  /// The public methods come in three blocks of overloads with the same names, told apart by their
  /// trailing parameters. The CreateCall block returns IServiceMethodCall&lt;T&gt;. The callback
  /// block ends with an AsyncErrorHandler and an Action. The Task block ends with an object
  /// asyncState and an optional TimeSpan?.
  /// </summary>
  internal class ProductsService : IProductsService {
    /// <summary>
    /// Each field holds the caller for the operation whose name it carries, with "Caller" appended.
    /// Fields are readonly and assigned only in the constructor. Each is shared by the three
    /// overloads of its operation, so a change to its registered arguments affects all three at
    /// once.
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
    /// createProduct and createProductApiV3 are registered with identical argument names and types.
    /// Only the operation name given to the caller tells them apart, so the choice between these
    /// two fields decides which operation a wrapper targets.
    /// </summary>
    private readonly RemoteMethodCaller createProductCaller;
    private readonly RemoteMethodCaller createProductApiV3Caller;
    private readonly RemoteMethodCaller createProductCategoryCaller;
    private readonly RemoteMethodCaller createProductGroupCaller;
    private readonly RemoteMethodCaller deleteProductScalesCaller;
    private readonly RemoteMethodCaller deleteProductTagGroupsCaller;
    /// <summary>
    /// deleteProductsCaller takes only a product list. deleteProductsAndGroupsCaller takes products
    /// and groups together, so removing groups needs the second caller.
    /// </summary>
    private readonly RemoteMethodCaller deleteProductsCaller;
    private readonly RemoteMethodCaller deleteProductsAndGroupsCaller;
    /// <summary>
    /// The only caller here that takes a HashSet of ProductGroupChildrenFillInfo alongside a single
    /// ProductGroup and a replaceValues flag.
    /// </summary>
    private readonly RemoteMethodCaller fillProductGroupChildrenRecursiveCaller;
    private readonly RemoteMethodCaller getExpiredProductsCaller;
    /// <summary>
    /// Registered with no arguments in the constructor, so its wrappers build empty argument
    /// arrays.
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
    /// Like getNomenclatureUpdateIntervalCaller, this caller gets no AddArg calls, and its wrappers
    /// pass empty arrays.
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
    /// <summary>
    /// The caller with the longest argument list in the class. Its nine registered arguments are
    /// matched position by position by the arrays in the three UpdateProductsAndGroups overloads.
    /// </summary>
    private readonly RemoteMethodCaller updateProductsAndGroupsCaller;
    private readonly RemoteMethodCaller updateProductsCookingPlaceTypeCaller;
    private readonly RemoteMethodCaller updateProductsPositionsCaller;
    private readonly RemoteMethodCaller updateSupplierInfosCaller;
    private readonly RemoteMethodCaller updateSupplierProductCaller;
    private readonly RemoteMethodCaller updateTaxCategoryListCaller;

    /// <summary>
    /// Builds every caller with the fixed service name "ProductsService" and the operation's name
    /// in lower camel case. Each caller's arguments are then registered in the order the wrapper
    /// methods place them in their arrays. The C# method names are Pascal-case forms of these
    /// strings, but only the strings are handed to RemoteMethodCaller. Renaming a C# method
    /// therefore leaves the operation unchanged, while editing a string here changes it for all
    /// three overloads. When adding an operation, register its arguments here in the same order the
    /// new wrappers will use.
    /// </summary>
    internal ProductsService() {
      this.addOrUpdateSourceNatureCaller = new RemoteMethodCaller("ProductsService", "addOrUpdateSourceNature");
      // AddArg pairs an argument name with a Type. That Type matches the wrapper parameter at the
      // same position, here ByValue<SourceNature> as in every AddOrUpdateSourceNature overload.
      this.addOrUpdateSourceNatureCaller.AddArg("sourceNature", typeof(ByValue<SourceNature>));
      this.createOrUpdateAccountingCategoryCaller = new RemoteMethodCaller("ProductsService", "createOrUpdateAccountingCategory");
      // The category goes first and the deleted flag second. typeof(Boolean) is the same type as
      // the bool parameter in the wrapper signatures.
      this.createOrUpdateAccountingCategoryCaller.AddArg("category", typeof(ByValue<AccountingCategory>));
      this.createOrUpdateAccountingCategoryCaller.AddArg("deleted", typeof(Boolean));
      this.createOrUpdateAllergenCaller = new RemoteMethodCaller("ProductsService", "createOrUpdateAllergen");
      // Registered as a ByValue<AllergenGroup>. setDeletedAllergen, further down, registers a
      // plain AllergenGroup instead.
      this.createOrUpdateAllergenCaller.AddArg("allergenGroup", typeof(ByValue<AllergenGroup>));
      this.createOrUpdateItemCategoryCaller = new RemoteMethodCaller("ProductsService", "createOrUpdateItemCategory");
      // Uses ByValue<ProductItemCategory>. setDeletedItemCategory later takes an unwrapped
      // ProductItemCategory.
      this.createOrUpdateItemCategoryCaller.AddArg("itemCategory", typeof(ByValue<ProductItemCategory>));
      this.createOrUpdateMeasureUnitCaller = new RemoteMethodCaller("ProductsService", "createOrUpdateMeasureUnit");
      // Same two-argument shape as createOrUpdateAccountingCategory: a ByValue entity followed by
      // a Boolean named "deleted".
      this.createOrUpdateMeasureUnitCaller.AddArg("unit", typeof(ByValue<MeasureUnit>));
      this.createOrUpdateMeasureUnitCaller.AddArg("deleted", typeof(Boolean));
      this.createOrUpdateOuterEconomicActivityNomenclatureCodeCaller = new RemoteMethodCaller("ProductsService", "createOrUpdateOuterEconomicActivityNomenclatureCode");
      // The argument name "outerEanProduct" is reused verbatim by the wrappers and by
      // setDeletedOuterEconomicActivityNomenclatureCode.
      this.createOrUpdateOuterEconomicActivityNomenclatureCodeCaller.AddArg("outerEanProduct", typeof(ByValue<OuterEconomicActivityNomenclatureCode>));
      this.createOrUpdateProductScaleCaller = new RemoteMethodCaller("ProductsService", "createOrUpdateProductScale");
      // The scale comes first and its sizes second. The sizes are a List of ByValue<ProductSize>,
      // so one call carries the scale together with all of its sizes.
      this.createOrUpdateProductScaleCaller.AddArg("productScale", typeof(ByValue<ProductScale>));
      this.createOrUpdateProductScaleCaller.AddArg("sizes", typeof(List<ByValue<ProductSize>>));
      this.createOrUpdateProductTagGroupCaller = new RemoteMethodCaller("ProductsService", "createOrUpdateProductTagGroup");
      // The tags go in as a HashSet<ByValue<ProductTag>>, so the collection type registered here
      // is a set rather than a list.
      this.createOrUpdateProductTagGroupCaller.AddArg("productTagGroup", typeof(ByValue<ProductTagGroup>));
      this.createOrUpdateProductTagGroupCaller.AddArg("productTags", typeof(HashSet<ByValue<ProductTag>>));
      this.createProductCaller = new RemoteMethodCaller("ProductsService", "createProduct");
      this.createProductCaller.AddArg("product", typeof(ByValue<Product>));
      // overrideFastCode and overrideCode are both Boolean, so swapping them in a wrapper's array
      // would still compile. For example, CreateProduct(p, true, false, ...) builds {p, true,
      // false}, which sets overrideFastCode true and overrideCode false.
      this.createProductCaller.AddArg("overrideFastCode", typeof(Boolean));
      this.createProductCaller.AddArg("overrideCode", typeof(Boolean));
      this.createProductApiV3Caller = new RemoteMethodCaller("ProductsService", "createProductApiV3");
      // Same three arguments, in the same order, as createProduct just above.
      this.createProductApiV3Caller.AddArg("product", typeof(ByValue<Product>));
      this.createProductApiV3Caller.AddArg("overrideFastCode", typeof(Boolean));
      this.createProductApiV3Caller.AddArg("overrideCode", typeof(Boolean));
      this.createProductCategoryCaller = new RemoteMethodCaller("ProductsService", "createProductCategory");
      // The only argument is a plain string name, with no ByValue wrapper.
      this.createProductCategoryCaller.AddArg("name", typeof(string));
      this.createProductGroupCaller = new RemoteMethodCaller("ProductsService", "createProductGroup");
      // The typed overloads of CreateProductGroup return a ProductGroup, unlike most operations
      // here, whose typed result is object.
      this.createProductGroupCaller.AddArg("productGroup", typeof(ByValue<ProductGroup>));
      this.deleteProductScalesCaller = new RemoteMethodCaller("ProductsService", "deleteProductScales");
      // Takes plain ProductScale references rather than ByValue wrappers, plus a Boolean named
      // "delete" in second place.
      this.deleteProductScalesCaller.AddArg("productScales", typeof(List<ProductScale>));
      this.deleteProductScalesCaller.AddArg("delete", typeof(Boolean));
      this.deleteProductTagGroupsCaller = new RemoteMethodCaller("ProductsService", "deleteProductTagGroups");
      // Same shape as deleteProductScales: a list of plain entities followed by a "delete"
      // Boolean.
      this.deleteProductTagGroupsCaller.AddArg("productTagGroups", typeof(List<ProductTagGroup>));
      this.deleteProductTagGroupsCaller.AddArg("delete", typeof(Boolean));
      this.deleteProductsCaller = new RemoteMethodCaller("ProductsService", "deleteProducts");
      // A single List<Product> argument.
      this.deleteProductsCaller.AddArg("products", typeof(List<Product>));
      this.deleteProductsAndGroupsCaller = new RemoteMethodCaller("ProductsService", "deleteProductsAndGroups");
      this.deleteProductsAndGroupsCaller.AddArg("products", typeof(List<Product>));
      // Products come first and groups second. The wrappers build {products, groups} in that
      // order.
      this.deleteProductsAndGroupsCaller.AddArg("groups", typeof(List<ProductGroup>));
      this.fillProductGroupChildrenRecursiveCaller = new RemoteMethodCaller("ProductsService", "fillProductGroupChildrenRecursive");
      // The group is a plain ProductGroup, the fill infos are a set, and replaceValues is a
      // trailing Boolean. The wrappers pass them in this order.
      this.fillProductGroupChildrenRecursiveCaller.AddArg("group", typeof(ProductGroup));
      this.fillProductGroupChildrenRecursiveCaller.AddArg("dataFillInfos", typeof(HashSet<ProductGroupChildrenFillInfo>));
      this.fillProductGroupChildrenRecursiveCaller.AddArg("replaceValues", typeof(Boolean));
      this.getExpiredProductsCaller = new RemoteMethodCaller("ProductsService", "getExpiredProducts");
      // The date is registered as DateTime?, so the wrappers accept null for it. Stores and
      // products follow as HashSets.
      this.getExpiredProductsCaller.AddArg("date", typeof(DateTime?));
      this.getExpiredProductsCaller.AddArg("stores", typeof(HashSet<Store>));
      this.getExpiredProductsCaller.AddArg("products", typeof(HashSet<Product>));
      // No AddArg calls follow. GetNomenclatureUpdateInterval passes new object[] {} in all three
      // overloads, and its typed result is int.
      this.getNomenclatureUpdateIntervalCaller = new RemoteMethodCaller("ProductsService", "getNomenclatureUpdateInterval");
      this.getPriceListItemsCaller = new RemoteMethodCaller("ProductsService", "getPriceListItems");
      // The period bounds are both DateTime?, followed by a list of DepartmentEntity and the
      // includeItemsWithSchedules Boolean. Together these are four positional arguments.
      this.getPriceListItemsCaller.AddArg("dateFrom", typeof(DateTime?));
      this.getPriceListItemsCaller.AddArg("dateTo", typeof(DateTime?));
      this.getPriceListItemsCaller.AddArg("departments", typeof(List<DepartmentEntity>));
      this.getPriceListItemsCaller.AddArg("includeItemsWithSchedules", typeof(Boolean));
      this.getPriceListItemsByDepartmentCaller = new RemoteMethodCaller("ProductsService", "getPriceListItemsByDepartment");
      // A single nullable date plus a single DepartmentEntity. getPriceListItems takes a period
      // and a list of departments instead.
      this.getPriceListItemsByDepartmentCaller.AddArg("date", typeof(DateTime?));
      this.getPriceListItemsByDepartmentCaller.AddArg("department", typeof(DepartmentEntity));
      this.getSalePricesByPeriodCaller = new RemoteMethodCaller("ProductsService", "getSalePricesByPeriod");
      this.getSalePricesByPeriodCaller.AddArg("dateFrom", typeof(DateTime?));
      this.getSalePricesByPeriodCaller.AddArg("dateTo", typeof(DateTime?));
      // detalization sits third, between the two period dates and the department. The typed result
      // is a dictionary keyed by DateTime.
      this.getSalePricesByPeriodCaller.AddArg("detalization", typeof(DateDetalization));
      this.getSalePricesByPeriodCaller.AddArg("department", typeof(DepartmentEntity));
      this.getTopIngredientsCaller = new RemoteMethodCaller("ProductsService", "getTopIngredients");
      // The dishes set comes first and the optional period follows, both as DateTime?.
      this.getTopIngredientsCaller.AddArg("dishes", typeof(HashSet<Product>));
      this.getTopIngredientsCaller.AddArg("dateFrom", typeof(DateTime?));
      this.getTopIngredientsCaller.AddArg("dateTo", typeof(DateTime?));
      this.getTopIngredientsWithLevelsCaller = new RemoteMethodCaller("ProductsService", "getTopIngredientsWithLevels");
      // Same argument names, types and order as getTopIngredients. The wrappers differ only in
      // result type: ICollection<TopIngredientDto> here, HashSet<Product> there.
      this.getTopIngredientsWithLevelsCaller.AddArg("dishes", typeof(HashSet<Product>));
      this.getTopIngredientsWithLevelsCaller.AddArg("dateFrom", typeof(DateTime?));
      this.getTopIngredientsWithLevelsCaller.AddArg("dateTo", typeof(DateTime?));
      this.mergeNutritionValuesCaller = new RemoteMethodCaller("ProductsService", "mergeNutritionValues");
      // A list named "values" followed by a single NutritionValue named "value". The typed result
      // is another List<NutritionValue>.
      this.mergeNutritionValuesCaller.AddArg("values", typeof(List<NutritionValue>));
      this.mergeNutritionValuesCaller.AddArg("value", typeof(NutritionValue));
      this.moveProductsAndGroupsCaller = new RemoteMethodCaller("ProductsService", "moveProductsAndGroups");
      // Three arguments: the products list, the groups list, and last a single ProductGroup named
      // "group".
      this.moveProductsAndGroupsCaller.AddArg("products", typeof(List<Product>));
      this.moveProductsAndGroupsCaller.AddArg("groups", typeof(List<ProductGroup>));
      this.moveProductsAndGroupsCaller.AddArg("group", typeof(ProductGroup));
      this.saveCustomProductCategoriesCaller = new RemoteMethodCaller("ProductsService", "saveCustomProductCategories");
      // The list is wrapped in ByValue, and the values go in an ICollection of
      // ByValue<CustomCategoryValue>, not a List.
      this.saveCustomProductCategoriesCaller.AddArg("categoryList", typeof(ByValue<CustomCategoryList>));
      this.saveCustomProductCategoriesCaller.AddArg("categoryValues", typeof(ICollection<ByValue<CustomCategoryValue>>));
      this.saveOrUpdateQuickLabelsCaller = new RemoteMethodCaller("ProductsService", "saveOrUpdateQuickLabels");
      // A single ICollection<ByValue<QuickLabels>>.
      this.saveOrUpdateQuickLabelsCaller.AddArg("labels", typeof(ICollection<ByValue<QuickLabels>>));
      this.setChoicesForProductsCaller = new RemoteMethodCaller("ProductsService", "setChoicesForProducts");
      // The sole argument is named "product" but is typed as a Dictionary from Product to
      // List<ChoiceBinding>. The wrappers keep the same parameter name.
      this.setChoicesForProductsCaller.AddArg("product", typeof(Dictionary<Product, List<ChoiceBinding>>));
      this.setDeletedAllergenCaller = new RemoteMethodCaller("ProductsService", "setDeletedAllergen");
      // Unlike createOrUpdateAllergen, the allergen group here is passed unwrapped, together with
      // a Boolean "deletedFlag".
      this.setDeletedAllergenCaller.AddArg("allergenGroup", typeof(AllergenGroup));
      this.setDeletedAllergenCaller.AddArg("deletedFlag", typeof(Boolean));
      this.setDeletedItemCategoryCaller = new RemoteMethodCaller("ProductsService", "setDeletedItemCategory");
      this.setDeletedItemCategoryCaller.AddArg("itemCategory", typeof(ProductItemCategory));
      this.setDeletedItemCategoryCaller.AddArg("deletedFlag", typeof(Boolean));
      this.setDeletedOuterEconomicActivityNomenclatureCodeCaller = new RemoteMethodCaller("ProductsService", "setDeletedOuterEconomicActivityNomenclatureCode");
      // Plain OuterEconomicActivityNomenclatureCode plus "deletedFlag". This matches the pattern
      // of the two setDeleted callers above.
      this.setDeletedOuterEconomicActivityNomenclatureCodeCaller.AddArg("outerEanProduct", typeof(OuterEconomicActivityNomenclatureCode));
      this.setDeletedOuterEconomicActivityNomenclatureCodeCaller.AddArg("deletedFlag", typeof(Boolean));
      // Takes no arguments. Its wrappers pass empty arrays, and its typed result is object.
      this.setModificatorsUnSaleableByChangeDocumentsCaller = new RemoteMethodCaller("ProductsService", "setModificatorsUnSaleableByChangeDocuments");
      this.setModifierSchemaRedefinitionsForProductsCaller = new RemoteMethodCaller("ProductsService", "setModifierSchemaRedefinitionsForProducts");
      // A Dictionary from Product to List<ChoiceBindingRedefinition>, registered under the name
      // "schemaRedefinitions".
      this.setModifierSchemaRedefinitionsForProductsCaller.AddArg("schemaRedefinitions", typeof(Dictionary<Product, List<ChoiceBindingRedefinition>>));
      this.setProductsTagsCaller = new RemoteMethodCaller("ProductsService", "setProductsTags");
      this.setProductsTagsCaller.AddArg("products", typeof(HashSet<Product>));
      // The products are a HashSet and the tags a Dictionary<ProductTag, bool>, so each tag
      // carries its own bool value in the same call.
      this.setProductsTagsCaller.AddArg("tags", typeof(Dictionary<ProductTag, bool>));
      this.undeleteProductsAndGroupsCaller = new RemoteMethodCaller("ProductsService", "undeleteProductsAndGroups");
      this.undeleteProductsAndGroupsCaller.AddArg("products", typeof(List<Product>));
      this.undeleteProductsAndGroupsCaller.AddArg("groups", typeof(List<ProductGroup>));
      // Products, then groups, then a Boolean "recursively". Same list order as
      // deleteProductsAndGroups with one extra flag.
      this.undeleteProductsAndGroupsCaller.AddArg("recursively", typeof(Boolean));
      this.updateFoodValueForProductByCookingTypeCaller = new RemoteMethodCaller("ProductsService", "updateFoodValueForProductByCookingType");
      // Four positional arguments: a plain Product, a CookingType, a DepartmentEntity and a
      // ProductSize. The wrappers repeat this order.
      this.updateFoodValueForProductByCookingTypeCaller.AddArg("product", typeof(Product));
      this.updateFoodValueForProductByCookingTypeCaller.AddArg("cookingType", typeof(CookingType));
      this.updateFoodValueForProductByCookingTypeCaller.AddArg("department", typeof(DepartmentEntity));
      this.updateFoodValueForProductByCookingTypeCaller.AddArg("productSize", typeof(ProductSize));
      this.updateFoodValueForProductCollectionCaller = new RemoteMethodCaller("ProductsService", "updateFoodValueForProductCollection");
      // A single List<Product>, without ByValue wrapping.
      this.updateFoodValueForProductCollectionCaller.AddArg("products", typeof(List<Product>));
      this.updateOuterEconomicActivityNomenclatureCodesCaller = new RemoteMethodCaller("ProductsService", "updateOuterEconomicActivityNomenclatureCodes");
      // Takes an ICollection of ByValue codes, where
      // createOrUpdateOuterEconomicActivityNomenclatureCode takes a single one.
      this.updateOuterEconomicActivityNomenclatureCodesCaller.AddArg("outerEanProducts", typeof(ICollection<ByValue<OuterEconomicActivityNomenclatureCode>>));
      this.updateProductCaller = new RemoteMethodCaller("ProductsService", "updateProduct");
      // Same arguments and Boolean order as createProduct. The typed result is also Product.
      this.updateProductCaller.AddArg("product", typeof(ByValue<Product>));
      this.updateProductCaller.AddArg("overrideFastCode", typeof(Boolean));
      this.updateProductCaller.AddArg("overrideCode", typeof(Boolean));
      this.updateProductCategoryListCaller = new RemoteMethodCaller("ProductsService", "updateProductCategoryList");
      // Three lists with different element types: plain strings for creation,
      // ByValue<ProductCategory> for updates, and plain ProductCategory for deletion.
      this.updateProductCategoryListCaller.AddArg("listCreate", typeof(List<string>));
      this.updateProductCategoryListCaller.AddArg("listUpdate", typeof(List<ByValue<ProductCategory>>));
      this.updateProductCategoryListCaller.AddArg("listDelete", typeof(List<ProductCategory>));
      this.updateProductGroupCaller = new RemoteMethodCaller("ProductsService", "updateProductGroup");
      // One ByValue<ProductGroup>. Like createProductGroup, the typed result is a ProductGroup.
      this.updateProductGroupCaller.AddArg("productGroup", typeof(ByValue<ProductGroup>));
      this.updateProductsCaller = new RemoteMethodCaller("ProductsService", "updateProducts");
      // A List<ByValue<Product>>, the list form of the single product passed to updateProduct. Its
      // typed result is object, not Product.
      this.updateProductsCaller.AddArg("products", typeof(List<ByValue<Product>>));
      this.updateProductsAndGroupsCaller = new RemoteMethodCaller("ProductsService", "updateProductsAndGroups");
      // Nine arguments, ordered as categories, then products, then groups. Each entity kind lists
      // create-or-update (ByValue), delete and undelete in that order. Several adjacent arguments
      // share a type, for example categoriesToDelete and categoriesToUnDelete, so an out-of-order
      // array would still compile.
      this.updateProductsAndGroupsCaller.AddArg("categoriesToCreateOrUpdate", typeof(List<ByValue<ProductCategory>>));
      this.updateProductsAndGroupsCaller.AddArg("categoriesToDelete", typeof(List<ProductCategory>));
      this.updateProductsAndGroupsCaller.AddArg("categoriesToUnDelete", typeof(List<ProductCategory>));
      this.updateProductsAndGroupsCaller.AddArg("productsToCreateOrUpdate", typeof(List<ByValue<Product>>));
      this.updateProductsAndGroupsCaller.AddArg("productsToDelete", typeof(List<Product>));
      this.updateProductsAndGroupsCaller.AddArg("productsToUnDelete", typeof(List<Product>));
      this.updateProductsAndGroupsCaller.AddArg("groupsToCreateOrUpdate", typeof(List<ByValue<ProductGroup>>));
      this.updateProductsAndGroupsCaller.AddArg("groupsToDelete", typeof(List<ProductGroup>));
      this.updateProductsAndGroupsCaller.AddArg("groupsToUnDelete", typeof(List<ProductGroup>));
      this.updateProductsCookingPlaceTypeCaller = new RemoteMethodCaller("ProductsService", "updateProductsCookingPlaceType");
      // A HashSet<Product> named "productSet" followed by a CookingPlaceType named "type".
      this.updateProductsCookingPlaceTypeCaller.AddArg("productSet", typeof(HashSet<Product>));
      this.updateProductsCookingPlaceTypeCaller.AddArg("type", typeof(CookingPlaceType));
      this.updateProductsPositionsCaller = new RemoteMethodCaller("ProductsService", "updateProductsPositions");
      // A single List<ProductTreeEntity> named "list".
      this.updateProductsPositionsCaller.AddArg("list", typeof(List<ProductTreeEntity>));
      this.updateSupplierInfosCaller = new RemoteMethodCaller("ProductsService", "updateSupplierInfos");
      // A List<ByValue<SupplierInfo>>.
      this.updateSupplierInfosCaller.AddArg("supplierInfoList", typeof(List<ByValue<SupplierInfo>>));
      this.updateSupplierProductCaller = new RemoteMethodCaller("ProductsService", "updateSupplierProduct");
      // Typed as ByValue<Product> under the name "supplierProduct". The typed result is object,
      // unlike updateProduct.
      this.updateSupplierProductCaller.AddArg("supplierProduct", typeof(ByValue<Product>));
      this.updateTaxCategoryListCaller = new RemoteMethodCaller("ProductsService", "updateTaxCategoryList");
      // All three arguments are ICollection, not List. Create-or-update entries are
      // ByValue-wrapped, while delete and undelete entries are plain TaxCategory.
      this.updateTaxCategoryListCaller.AddArg("taxCategoriesToCreateOrUpdate", typeof(ICollection<ByValue<TaxCategory>>));
      this.updateTaxCategoryListCaller.AddArg("taxCategoriesToDelete", typeof(ICollection<TaxCategory>));
      this.updateTaxCategoryListCaller.AddArg("taxCategoriesToUnDelete", typeof(ICollection<TaxCategory>));
    }

    /// <summary>
    /// Start of the CreateCall overloads. Each one packs its parameters into a new object array in
    /// the registered order and returns the IServiceMethodCall&lt;T&gt; that CreateCall produces. T
    /// is object for operations whose other overloads take a plain Action or return
    /// Task&lt;object&gt;.
    /// </summary>
    public IServiceMethodCall<object> AddOrUpdateSourceNature(ByValue<SourceNature> sourceNature) {
      return this.addOrUpdateSourceNatureCaller.CreateCall<object>(new object[] {sourceNature});
    }

    /// <summary>
    /// T is bool? here, the same type used by the matching CallAsync&lt;bool?&gt; and
    /// Task&lt;bool?&gt; overloads, so all three forms expose one result type.
    /// </summary>
    public IServiceMethodCall<bool?> CreateOrUpdateAccountingCategory(ByValue<AccountingCategory> category, bool deleted) {
      return this.createOrUpdateAccountingCategoryCaller.CreateCall<bool?>(new object[] {category, deleted});
    }

    public IServiceMethodCall<object> CreateOrUpdateAllergen(ByValue<AllergenGroup> allergenGroup) {
      return this.createOrUpdateAllergenCaller.CreateCall<object>(new object[] {allergenGroup});
    }

    /// <summary>
    /// Argument array {itemCategory}, with one element to match the single AddArg for this caller.
    /// </summary>
    public IServiceMethodCall<object> CreateOrUpdateItemCategory(ByValue<ProductItemCategory> itemCategory) {
      return this.createOrUpdateItemCategoryCaller.CreateCall<object>(new object[] {itemCategory});
    }

    /// <summary>
    /// The array {unit, deleted} places the flag second, matching its registration.
    /// </summary>
    public IServiceMethodCall<object> CreateOrUpdateMeasureUnit(ByValue<MeasureUnit> unit, bool deleted) {
      return this.createOrUpdateMeasureUnitCaller.CreateCall<object>(new object[] {unit, deleted});
    }

    public IServiceMethodCall<object> CreateOrUpdateOuterEconomicActivityNomenclatureCode(ByValue<OuterEconomicActivityNomenclatureCode> outerEanProduct) {
      return this.createOrUpdateOuterEconomicActivityNomenclatureCodeCaller.CreateCall<object>(new object[] {outerEanProduct});
    }

    /// <summary>
    /// The scale comes first and the sizes list second, as registered.
    /// </summary>
    public IServiceMethodCall<object> CreateOrUpdateProductScale(ByValue<ProductScale> productScale, List<ByValue<ProductSize>> sizes) {
      return this.createOrUpdateProductScaleCaller.CreateCall<object>(new object[] {productScale, sizes});
    }

    public IServiceMethodCall<object> CreateOrUpdateProductTagGroup(ByValue<ProductTagGroup> productTagGroup, HashSet<ByValue<ProductTag>> productTags) {
      return this.createOrUpdateProductTagGroupCaller.CreateCall<object>(new object[] {productTagGroup, productTags});
    }

    /// <summary>
    /// The typed result is Product. The two bools keep the registered order overrideFastCode,
    /// overrideCode.
    /// </summary>
    public IServiceMethodCall<Product> CreateProduct(ByValue<Product> product, bool overrideFastCode, bool overrideCode) {
      return this.createProductCaller.CreateCall<Product>(new object[] {product, overrideFastCode, overrideCode});
    }

    /// <summary>
    /// Identical array layout to CreateProduct above. Only the caller field differs.
    /// </summary>
    public IServiceMethodCall<Product> CreateProductApiV3(ByValue<Product> product, bool overrideFastCode, bool overrideCode) {
      return this.createProductApiV3Caller.CreateCall<Product>(new object[] {product, overrideFastCode, overrideCode});
    }

    /// <summary>
    /// The typed result is ProductCategory, built from the single name string.
    /// </summary>
    public IServiceMethodCall<ProductCategory> CreateProductCategory(string name) {
      return this.createProductCategoryCaller.CreateCall<ProductCategory>(new object[] {name});
    }

    public IServiceMethodCall<ProductGroup> CreateProductGroup(ByValue<ProductGroup> productGroup) {
      return this.createProductGroupCaller.CreateCall<ProductGroup>(new object[] {productGroup});
    }

    /// <summary>
    /// Array {productScales, delete}, following the registration order.
    /// </summary>
    public IServiceMethodCall<object> DeleteProductScales(List<ProductScale> productScales, bool delete) {
      return this.deleteProductScalesCaller.CreateCall<object>(new object[] {productScales, delete});
    }

    public IServiceMethodCall<object> DeleteProductTagGroups(List<ProductTagGroup> productTagGroups, bool delete) {
      return this.deleteProductTagGroupsCaller.CreateCall<object>(new object[] {productTagGroups, delete});
    }

    /// <summary>
    /// A one-element array holding the product list.
    /// </summary>
    public IServiceMethodCall<object> DeleteProducts(List<Product> products) {
      return this.deleteProductsCaller.CreateCall<object>(new object[] {products});
    }

    public IServiceMethodCall<object> DeleteProductsAndGroups(List<Product> products, List<ProductGroup> groups) {
      return this.deleteProductsAndGroupsCaller.CreateCall<object>(new object[] {products, groups});
    }

    /// <summary>
    /// Array {group, dataFillInfos, replaceValues}, three positional values.
    /// </summary>
    public IServiceMethodCall<object> FillProductGroupChildrenRecursive(ProductGroup group, HashSet<ProductGroupChildrenFillInfo> dataFillInfos, bool replaceValues) {
      return this.fillProductGroupChildrenRecursiveCaller.CreateCall<object>(new object[] {group, dataFillInfos, replaceValues});
    }

    /// <summary>
    /// The typed result is Dictionary&lt;StoreProductPair, decimal&gt;. The nullable date goes
    /// first, so null is carried in the array as an element.
    /// </summary>
    public IServiceMethodCall<Dictionary<StoreProductPair, decimal>> GetExpiredProducts(DateTime? date, HashSet<Store> stores, HashSet<Product> products) {
      return this.getExpiredProductsCaller.CreateCall<Dictionary<StoreProductPair, decimal>>(new object[] {date, stores, products});
    }

    /// <summary>
    /// Empty argument array, matching the caller's empty registration. The typed result is int.
    /// </summary>
    public IServiceMethodCall<int> GetNomenclatureUpdateInterval() {
      return this.getNomenclatureUpdateIntervalCaller.CreateCall<int>(new object[] {});
    }

    /// <summary>
    /// The result maps each PriceListItemKey to a List of PriceListItem. The by-department variant
    /// below maps each key to a single item.
    /// </summary>
    public IServiceMethodCall<Dictionary<PriceListItemKey, List<PriceListItem>>> GetPriceListItems(DateTime? dateFrom, DateTime? dateTo, List<DepartmentEntity> departments, bool includeItemsWithSchedules) {
      return this.getPriceListItemsCaller.CreateCall<Dictionary<PriceListItemKey, List<PriceListItem>>>(new object[] {dateFrom, dateTo, departments, includeItemsWithSchedules});
    }

    /// <summary>
    /// Two-element array {date, department}.
    /// </summary>
    public IServiceMethodCall<Dictionary<PriceListItemKey, PriceListItem>> GetPriceListItemsByDepartment(DateTime? date, DepartmentEntity department) {
      return this.getPriceListItemsByDepartmentCaller.CreateCall<Dictionary<PriceListItemKey, PriceListItem>>(new object[] {date, department});
    }

    /// <summary>
    /// Array {dateFrom, dateTo, detalization, department}. The result groups PriceListItem sets by
    /// DateTime.
    /// </summary>
    public IServiceMethodCall<Dictionary<DateTime, HashSet<PriceListItem>>> GetSalePricesByPeriod(DateTime? dateFrom, DateTime? dateTo, DateDetalization detalization, DepartmentEntity department) {
      return this.getSalePricesByPeriodCaller.CreateCall<Dictionary<DateTime, HashSet<PriceListItem>>>(new object[] {dateFrom, dateTo, detalization, department});
    }

    /// <summary>
    /// The result is a HashSet&lt;Product&gt;. GetTopIngredientsWithLevels takes the same arguments
    /// but returns TopIngredientDto items.
    /// </summary>
    public IServiceMethodCall<HashSet<Product>> GetTopIngredients(HashSet<Product> dishes, DateTime? dateFrom, DateTime? dateTo) {
      return this.getTopIngredientsCaller.CreateCall<HashSet<Product>>(new object[] {dishes, dateFrom, dateTo});
    }

    public IServiceMethodCall<ICollection<TopIngredientDto>> GetTopIngredientsWithLevels(HashSet<Product> dishes, DateTime? dateFrom, DateTime? dateTo) {
      return this.getTopIngredientsWithLevelsCaller.CreateCall<ICollection<TopIngredientDto>>(new object[] {dishes, dateFrom, dateTo});
    }

    /// <summary>
    /// The typed result is List&lt;NutritionValue&gt;.
    /// </summary>
    public IServiceMethodCall<List<NutritionValue>> MergeNutritionValues(List<NutritionValue> values, NutritionValue value) {
      return this.mergeNutritionValuesCaller.CreateCall<List<NutritionValue>>(new object[] {values, value});
    }

    /// <summary>
    /// The destination group is the last element, after the products and groups lists.
    /// </summary>
    public IServiceMethodCall<object> MoveProductsAndGroups(List<Product> products, List<ProductGroup> groups, ProductGroup group) {
      return this.moveProductsAndGroupsCaller.CreateCall<object>(new object[] {products, groups, group});
    }

    /// <summary>
    /// The list comes first and the values second.
    /// </summary>
    public IServiceMethodCall<object> SaveCustomProductCategories(ByValue<CustomCategoryList> categoryList, ICollection<ByValue<CustomCategoryValue>> categoryValues) {
      return this.saveCustomProductCategoriesCaller.CreateCall<object>(new object[] {categoryList, categoryValues});
    }

    public IServiceMethodCall<object> SaveOrUpdateQuickLabels(ICollection<ByValue<QuickLabels>> labels) {
      return this.saveOrUpdateQuickLabelsCaller.CreateCall<object>(new object[] {labels});
    }

    /// <summary>
    /// The dictionary is passed as a single array element under the registered name "product".
    /// </summary>
    public IServiceMethodCall<object> SetChoicesForProducts(Dictionary<Product, List<ChoiceBinding>> product) {
      return this.setChoicesForProductsCaller.CreateCall<object>(new object[] {product});
    }

    /// <summary>
    /// The setDeleted overloads all place the entity first and the deletedFlag second.
    /// </summary>
    public IServiceMethodCall<object> SetDeletedAllergen(AllergenGroup allergenGroup, bool deletedFlag) {
      return this.setDeletedAllergenCaller.CreateCall<object>(new object[] {allergenGroup, deletedFlag});
    }

    public IServiceMethodCall<object> SetDeletedItemCategory(ProductItemCategory itemCategory, bool deletedFlag) {
      return this.setDeletedItemCategoryCaller.CreateCall<object>(new object[] {itemCategory, deletedFlag});
    }

    public IServiceMethodCall<object> SetDeletedOuterEconomicActivityNomenclatureCode(OuterEconomicActivityNomenclatureCode outerEanProduct, bool deletedFlag) {
      return this.setDeletedOuterEconomicActivityNomenclatureCodeCaller.CreateCall<object>(new object[] {outerEanProduct, deletedFlag});
    }

    /// <summary>
    /// Empty argument array, as for GetNomenclatureUpdateInterval, but the typed result is object.
    /// </summary>
    public IServiceMethodCall<object> SetModificatorsUnSaleableByChangeDocuments() {
      return this.setModificatorsUnSaleableByChangeDocumentsCaller.CreateCall<object>(new object[] {});
    }

    public IServiceMethodCall<object> SetModifierSchemaRedefinitionsForProducts(Dictionary<Product, List<ChoiceBindingRedefinition>> schemaRedefinitions) {
      return this.setModifierSchemaRedefinitionsForProductsCaller.CreateCall<object>(new object[] {schemaRedefinitions});
    }

    /// <summary>
    /// Array {products, tags}. The tags dictionary travels as one element.
    /// </summary>
    public IServiceMethodCall<object> SetProductsTags(HashSet<Product> products, Dictionary<ProductTag, bool> tags) {
      return this.setProductsTagsCaller.CreateCall<object>(new object[] {products, tags});
    }

    /// <summary>
    /// The recursively flag is third, after both lists.
    /// </summary>
    public IServiceMethodCall<object> UndeleteProductsAndGroups(List<Product> products, List<ProductGroup> groups, bool recursively) {
      return this.undeleteProductsAndGroupsCaller.CreateCall<object>(new object[] {products, groups, recursively});
    }

    /// <summary>
    /// Array {product, cookingType, department, productSize}, four elements in registered order.
    /// </summary>
    public IServiceMethodCall<object> UpdateFoodValueForProductByCookingType(Product product, CookingType cookingType, DepartmentEntity department, ProductSize productSize) {
      return this.updateFoodValueForProductByCookingTypeCaller.CreateCall<object>(new object[] {product, cookingType, department, productSize});
    }

    public IServiceMethodCall<object> UpdateFoodValueForProductCollection(List<Product> products) {
      return this.updateFoodValueForProductCollectionCaller.CreateCall<object>(new object[] {products});
    }

    public IServiceMethodCall<object> UpdateOuterEconomicActivityNomenclatureCodes(ICollection<ByValue<OuterEconomicActivityNomenclatureCode>> outerEanProducts) {
      return this.updateOuterEconomicActivityNomenclatureCodesCaller.CreateCall<object>(new object[] {outerEanProducts});
    }

    /// <summary>
    /// The typed result is Product, like CreateProduct. The bool order is unchanged.
    /// </summary>
    public IServiceMethodCall<Product> UpdateProduct(ByValue<Product> product, bool overrideFastCode, bool overrideCode) {
      return this.updateProductCaller.CreateCall<Product>(new object[] {product, overrideFastCode, overrideCode});
    }

    /// <summary>
    /// Array {listCreate, listUpdate, listDelete}.
    /// </summary>
    public IServiceMethodCall<object> UpdateProductCategoryList(List<string> listCreate, List<ByValue<ProductCategory>> listUpdate, List<ProductCategory> listDelete) {
      return this.updateProductCategoryListCaller.CreateCall<object>(new object[] {listCreate, listUpdate, listDelete});
    }

    /// <summary>
    /// The typed result is ProductGroup.
    /// </summary>
    public IServiceMethodCall<ProductGroup> UpdateProductGroup(ByValue<ProductGroup> productGroup) {
      return this.updateProductGroupCaller.CreateCall<ProductGroup>(new object[] {productGroup});
    }

    public IServiceMethodCall<object> UpdateProducts(List<ByValue<Product>> products) {
      return this.updateProductsCaller.CreateCall<object>(new object[] {products});
    }

    /// <summary>
    /// The nine-element array repeats the constructor's order exactly: categories, products,
    /// groups, each as create-or-update, delete, undelete. Any change to this operation's arguments
    /// must be made at the same position here, in the constructor and in the other two
    /// UpdateProductsAndGroups overloads.
    /// </summary>
    public IServiceMethodCall<object> UpdateProductsAndGroups(List<ByValue<ProductCategory>> categoriesToCreateOrUpdate, List<ProductCategory> categoriesToDelete, List<ProductCategory> categoriesToUnDelete, List<ByValue<Product>> productsToCreateOrUpdate, List<Product> productsToDelete, List<Product> productsToUnDelete, List<ByValue<ProductGroup>> groupsToCreateOrUpdate, List<ProductGroup> groupsToDelete, List<ProductGroup> groupsToUnDelete) {
      return this.updateProductsAndGroupsCaller.CreateCall<object>(new object[] {categoriesToCreateOrUpdate, categoriesToDelete, categoriesToUnDelete, productsToCreateOrUpdate, productsToDelete, productsToUnDelete, groupsToCreateOrUpdate, groupsToDelete, groupsToUnDelete});
    }

    public IServiceMethodCall<object> UpdateProductsCookingPlaceType(HashSet<Product> productSet, CookingPlaceType type) {
      return this.updateProductsCookingPlaceTypeCaller.CreateCall<object>(new object[] {productSet, type});
    }

    /// <summary>
    /// One-element array with the ProductTreeEntity list.
    /// </summary>
    public IServiceMethodCall<object> UpdateProductsPositions(List<ProductTreeEntity> list) {
      return this.updateProductsPositionsCaller.CreateCall<object>(new object[] {list});
    }

    public IServiceMethodCall<object> UpdateSupplierInfos(List<ByValue<SupplierInfo>> supplierInfoList) {
      return this.updateSupplierInfosCaller.CreateCall<object>(new object[] {supplierInfoList});
    }

    public IServiceMethodCall<object> UpdateSupplierProduct(ByValue<Product> supplierProduct) {
      return this.updateSupplierProductCaller.CreateCall<object>(new object[] {supplierProduct});
    }

    /// <summary>
    /// Last CreateCall overload. The array order is create-or-update, delete, undelete, as
    /// registered.
    /// </summary>
    public IServiceMethodCall<object> UpdateTaxCategoryList(ICollection<ByValue<TaxCategory>> taxCategoriesToCreateOrUpdate, ICollection<TaxCategory> taxCategoriesToDelete, ICollection<TaxCategory> taxCategoriesToUnDelete) {
      return this.updateTaxCategoryListCaller.CreateCall<object>(new object[] {taxCategoriesToCreateOrUpdate, taxCategoriesToDelete, taxCategoriesToUnDelete});
    }

    /// <summary>
    /// Start of the callback overloads. The wrapper takes errorHandler before resultHandler, but
    /// CallAsync receives them reversed: arguments, resultHandler, errorHandler. Every CallAsync
    /// call in this class passes null as its fourth argument. The non-generic CallAsync is used
    /// where resultHandler is a plain Action.
    /// </summary>
    public void AddOrUpdateSourceNature(ByValue<SourceNature> sourceNature, AsyncErrorHandler errorHandler, Action resultHandler) {
      this.addOrUpdateSourceNatureCaller.CallAsync(new object[] {sourceNature}, resultHandler, errorHandler, null);
    }

    /// <summary>
    /// The generic CallAsync&lt;bool?&gt; form is used because the result handler is an
    /// Action&lt;bool?&gt;, matching the bool? type of the other two
    /// CreateOrUpdateAccountingCategory overloads.
    /// </summary>
    public void CreateOrUpdateAccountingCategory(ByValue<AccountingCategory> category, bool deleted, AsyncErrorHandler errorHandler, Action<bool?> resultHandler) {
      this.createOrUpdateAccountingCategoryCaller.CallAsync<bool?>(new object[] {category, deleted}, resultHandler, errorHandler, null);
    }

    /// <summary>
    /// Plain Action result handler, so the non-generic CallAsync is used.
    /// </summary>
    public void CreateOrUpdateAllergen(ByValue<AllergenGroup> allergenGroup, AsyncErrorHandler errorHandler, Action resultHandler) {
      this.createOrUpdateAllergenCaller.CallAsync(new object[] {allergenGroup}, resultHandler, errorHandler, null);
    }

    public void CreateOrUpdateItemCategory(ByValue<ProductItemCategory> itemCategory, AsyncErrorHandler errorHandler, Action resultHandler) {
      this.createOrUpdateItemCategoryCaller.CallAsync(new object[] {itemCategory}, resultHandler, errorHandler, null);
    }

    public void CreateOrUpdateMeasureUnit(ByValue<MeasureUnit> unit, bool deleted, AsyncErrorHandler errorHandler, Action resultHandler) {
      this.createOrUpdateMeasureUnitCaller.CallAsync(new object[] {unit, deleted}, resultHandler, errorHandler, null);
    }

    public void CreateOrUpdateOuterEconomicActivityNomenclatureCode(ByValue<OuterEconomicActivityNomenclatureCode> outerEanProduct, AsyncErrorHandler errorHandler, Action resultHandler) {
      this.createOrUpdateOuterEconomicActivityNomenclatureCodeCaller.CallAsync(new object[] {outerEanProduct}, resultHandler, errorHandler, null);
    }

    /// <summary>
    /// Array {productScale, sizes} followed by the handlers in CallAsync's order.
    /// </summary>
    public void CreateOrUpdateProductScale(ByValue<ProductScale> productScale, List<ByValue<ProductSize>> sizes, AsyncErrorHandler errorHandler, Action resultHandler) {
      this.createOrUpdateProductScaleCaller.CallAsync(new object[] {productScale, sizes}, resultHandler, errorHandler, null);
    }

    public void CreateOrUpdateProductTagGroup(ByValue<ProductTagGroup> productTagGroup, HashSet<ByValue<ProductTag>> productTags, AsyncErrorHandler errorHandler, Action resultHandler) {
      this.createOrUpdateProductTagGroupCaller.CallAsync(new object[] {productTagGroup, productTags}, resultHandler, errorHandler, null);
    }

    /// <summary>
    /// CallAsync&lt;Product&gt; matches the Action&lt;Product&gt; result handler. The bools stay in
    /// registered order.
    /// </summary>
    public void CreateProduct(ByValue<Product> product, bool overrideFastCode, bool overrideCode, AsyncErrorHandler errorHandler, Action<Product> resultHandler) {
      this.createProductCaller.CallAsync<Product>(new object[] {product, overrideFastCode, overrideCode}, resultHandler, errorHandler, null);
    }

    /// <summary>
    /// Same layout as CreateProduct, with the createProductApiV3 caller.
    /// </summary>
    public void CreateProductApiV3(ByValue<Product> product, bool overrideFastCode, bool overrideCode, AsyncErrorHandler errorHandler, Action<Product> resultHandler) {
      this.createProductApiV3Caller.CallAsync<Product>(new object[] {product, overrideFastCode, overrideCode}, resultHandler, errorHandler, null);
    }

    /// <summary>
    /// Generic CallAsync&lt;ProductCategory&gt; for the typed handler.
    /// </summary>
    public void CreateProductCategory(string name, AsyncErrorHandler errorHandler, Action<ProductCategory> resultHandler) {
      this.createProductCategoryCaller.CallAsync<ProductCategory>(new object[] {name}, resultHandler, errorHandler, null);
    }

    /// <summary>
    /// CallAsync&lt;ProductGroup&gt; matches the Action&lt;ProductGroup&gt; handler.
    /// </summary>
    public void CreateProductGroup(ByValue<ProductGroup> productGroup, AsyncErrorHandler errorHandler, Action<ProductGroup> resultHandler) {
      this.createProductGroupCaller.CallAsync<ProductGroup>(new object[] {productGroup}, resultHandler, errorHandler, null);
    }

    /// <summary>
    /// Array {productScales, delete} with a plain Action handler.
    /// </summary>
    public void DeleteProductScales(List<ProductScale> productScales, bool delete, AsyncErrorHandler errorHandler, Action resultHandler) {
      this.deleteProductScalesCaller.CallAsync(new object[] {productScales, delete}, resultHandler, errorHandler, null);
    }

    public void DeleteProductTagGroups(List<ProductTagGroup> productTagGroups, bool delete, AsyncErrorHandler errorHandler, Action resultHandler) {
      this.deleteProductTagGroupsCaller.CallAsync(new object[] {productTagGroups, delete}, resultHandler, errorHandler, null);
    }

    /// <summary>
    /// One-element array and a plain Action handler.
    /// </summary>
    public void DeleteProducts(List<Product> products, AsyncErrorHandler errorHandler, Action resultHandler) {
      this.deleteProductsCaller.CallAsync(new object[] {products}, resultHandler, errorHandler, null);
    }

    public void DeleteProductsAndGroups(List<Product> products, List<ProductGroup> groups, AsyncErrorHandler errorHandler, Action resultHandler) {
      this.deleteProductsAndGroupsCaller.CallAsync(new object[] {products, groups}, resultHandler, errorHandler, null);
    }

    /// <summary>
    /// Three-element array followed by the handlers.
    /// </summary>
    public void FillProductGroupChildrenRecursive(ProductGroup group, HashSet<ProductGroupChildrenFillInfo> dataFillInfos, bool replaceValues, AsyncErrorHandler errorHandler, Action resultHandler) {
      this.fillProductGroupChildrenRecursiveCaller.CallAsync(new object[] {group, dataFillInfos, replaceValues}, resultHandler, errorHandler, null);
    }

    /// <summary>
    /// The handler receives a Dictionary&lt;StoreProductPair, decimal&gt;, the same type as the
    /// Task and CreateCall forms.
    /// </summary>
    public void GetExpiredProducts(DateTime? date, HashSet<Store> stores, HashSet<Product> products, AsyncErrorHandler errorHandler, Action<Dictionary<StoreProductPair, decimal>> resultHandler) {
      this.getExpiredProductsCaller.CallAsync<Dictionary<StoreProductPair, decimal>>(new object[] {date, stores, products}, resultHandler, errorHandler, null);
    }

    /// <summary>
    /// Empty argument array. The handler receives an int.
    /// </summary>
    public void GetNomenclatureUpdateInterval(AsyncErrorHandler errorHandler, Action<int> resultHandler) {
      this.getNomenclatureUpdateIntervalCaller.CallAsync<int>(new object[] {}, resultHandler, errorHandler, null);
    }

    /// <summary>
    /// The generic type parameter repeats the full dictionary type of the Action handler.
    /// </summary>
    public void GetPriceListItems(DateTime? dateFrom, DateTime? dateTo, List<DepartmentEntity> departments, bool includeItemsWithSchedules, AsyncErrorHandler errorHandler, Action<Dictionary<PriceListItemKey, List<PriceListItem>>> resultHandler) {
      this.getPriceListItemsCaller.CallAsync<Dictionary<PriceListItemKey, List<PriceListItem>>>(new object[] {dateFrom, dateTo, departments, includeItemsWithSchedules}, resultHandler, errorHandler, null);
    }

    /// <summary>
    /// Array {date, department}, with the handler typed on a single-item dictionary.
    /// </summary>
    public void GetPriceListItemsByDepartment(DateTime? date, DepartmentEntity department, AsyncErrorHandler errorHandler, Action<Dictionary<PriceListItemKey, PriceListItem>> resultHandler) {
      this.getPriceListItemsByDepartmentCaller.CallAsync<Dictionary<PriceListItemKey, PriceListItem>>(new object[] {date, department}, resultHandler, errorHandler, null);
    }

    /// <summary>
    /// Four-element array. The handler receives the DateTime-keyed dictionary of PriceListItem
    /// sets.
    /// </summary>
    public void GetSalePricesByPeriod(DateTime? dateFrom, DateTime? dateTo, DateDetalization detalization, DepartmentEntity department, AsyncErrorHandler errorHandler, Action<Dictionary<DateTime, HashSet<PriceListItem>>> resultHandler) {
      this.getSalePricesByPeriodCaller.CallAsync<Dictionary<DateTime, HashSet<PriceListItem>>>(new object[] {dateFrom, dateTo, detalization, department}, resultHandler, errorHandler, null);
    }

    /// <summary>
    /// The handler receives a HashSet&lt;Product&gt;.
    /// </summary>
    public void GetTopIngredients(HashSet<Product> dishes, DateTime? dateFrom, DateTime? dateTo, AsyncErrorHandler errorHandler, Action<HashSet<Product>> resultHandler) {
      this.getTopIngredientsCaller.CallAsync<HashSet<Product>>(new object[] {dishes, dateFrom, dateTo}, resultHandler, errorHandler, null);
    }

    /// <summary>
    /// The handler receives an ICollection&lt;TopIngredientDto&gt;.
    /// </summary>
    public void GetTopIngredientsWithLevels(HashSet<Product> dishes, DateTime? dateFrom, DateTime? dateTo, AsyncErrorHandler errorHandler, Action<ICollection<TopIngredientDto>> resultHandler) {
      this.getTopIngredientsWithLevelsCaller.CallAsync<ICollection<TopIngredientDto>>(new object[] {dishes, dateFrom, dateTo}, resultHandler, errorHandler, null);
    }

    /// <summary>
    /// The handler receives the List&lt;NutritionValue&gt; result.
    /// </summary>
    public void MergeNutritionValues(List<NutritionValue> values, NutritionValue value, AsyncErrorHandler errorHandler, Action<List<NutritionValue>> resultHandler) {
      this.mergeNutritionValuesCaller.CallAsync<List<NutritionValue>>(new object[] {values, value}, resultHandler, errorHandler, null);
    }

    /// <summary>
    /// Array {products, groups, group} with a plain Action handler.
    /// </summary>
    public void MoveProductsAndGroups(List<Product> products, List<ProductGroup> groups, ProductGroup group, AsyncErrorHandler errorHandler, Action resultHandler) {
      this.moveProductsAndGroupsCaller.CallAsync(new object[] {products, groups, group}, resultHandler, errorHandler, null);
    }

    public void SaveCustomProductCategories(ByValue<CustomCategoryList> categoryList, ICollection<ByValue<CustomCategoryValue>> categoryValues, AsyncErrorHandler errorHandler, Action resultHandler) {
      this.saveCustomProductCategoriesCaller.CallAsync(new object[] {categoryList, categoryValues}, resultHandler, errorHandler, null);
    }

    public void SaveOrUpdateQuickLabels(ICollection<ByValue<QuickLabels>> labels, AsyncErrorHandler errorHandler, Action resultHandler) {
      this.saveOrUpdateQuickLabelsCaller.CallAsync(new object[] {labels}, resultHandler, errorHandler, null);
    }

    /// <summary>
    /// The dictionary goes in as the only array element.
    /// </summary>
    public void SetChoicesForProducts(Dictionary<Product, List<ChoiceBinding>> product, AsyncErrorHandler errorHandler, Action resultHandler) {
      this.setChoicesForProductsCaller.CallAsync(new object[] {product}, resultHandler, errorHandler, null);
    }

    /// <summary>
    /// Entity first, deletedFlag second, plain Action handler.
    /// </summary>
    public void SetDeletedAllergen(AllergenGroup allergenGroup, bool deletedFlag, AsyncErrorHandler errorHandler, Action resultHandler) {
      this.setDeletedAllergenCaller.CallAsync(new object[] {allergenGroup, deletedFlag}, resultHandler, errorHandler, null);
    }

    public void SetDeletedItemCategory(ProductItemCategory itemCategory, bool deletedFlag, AsyncErrorHandler errorHandler, Action resultHandler) {
      this.setDeletedItemCategoryCaller.CallAsync(new object[] {itemCategory, deletedFlag}, resultHandler, errorHandler, null);
    }

    public void SetDeletedOuterEconomicActivityNomenclatureCode(OuterEconomicActivityNomenclatureCode outerEanProduct, bool deletedFlag, AsyncErrorHandler errorHandler, Action resultHandler) {
      this.setDeletedOuterEconomicActivityNomenclatureCodeCaller.CallAsync(new object[] {outerEanProduct, deletedFlag}, resultHandler, errorHandler, null);
    }

    /// <summary>
    /// Empty argument array. Only the two handlers and the null fourth argument follow.
    /// </summary>
    public void SetModificatorsUnSaleableByChangeDocuments(AsyncErrorHandler errorHandler, Action resultHandler) {
      this.setModificatorsUnSaleableByChangeDocumentsCaller.CallAsync(new object[] {}, resultHandler, errorHandler, null);
    }

    public void SetModifierSchemaRedefinitionsForProducts(Dictionary<Product, List<ChoiceBindingRedefinition>> schemaRedefinitions, AsyncErrorHandler errorHandler, Action resultHandler) {
      this.setModifierSchemaRedefinitionsForProductsCaller.CallAsync(new object[] {schemaRedefinitions}, resultHandler, errorHandler, null);
    }

    /// <summary>
    /// Array {products, tags}.
    /// </summary>
    public void SetProductsTags(HashSet<Product> products, Dictionary<ProductTag, bool> tags, AsyncErrorHandler errorHandler, Action resultHandler) {
      this.setProductsTagsCaller.CallAsync(new object[] {products, tags}, resultHandler, errorHandler, null);
    }

    /// <summary>
    /// The recursively flag is third in the array.
    /// </summary>
    public void UndeleteProductsAndGroups(List<Product> products, List<ProductGroup> groups, bool recursively, AsyncErrorHandler errorHandler, Action resultHandler) {
      this.undeleteProductsAndGroupsCaller.CallAsync(new object[] {products, groups, recursively}, resultHandler, errorHandler, null);
    }

    /// <summary>
    /// Four-element array in registered order.
    /// </summary>
    public void UpdateFoodValueForProductByCookingType(Product product, CookingType cookingType, DepartmentEntity department, ProductSize productSize, AsyncErrorHandler errorHandler, Action resultHandler) {
      this.updateFoodValueForProductByCookingTypeCaller.CallAsync(new object[] {product, cookingType, department, productSize}, resultHandler, errorHandler, null);
    }

    public void UpdateFoodValueForProductCollection(List<Product> products, AsyncErrorHandler errorHandler, Action resultHandler) {
      this.updateFoodValueForProductCollectionCaller.CallAsync(new object[] {products}, resultHandler, errorHandler, null);
    }

    public void UpdateOuterEconomicActivityNomenclatureCodes(ICollection<ByValue<OuterEconomicActivityNomenclatureCode>> outerEanProducts, AsyncErrorHandler errorHandler, Action resultHandler) {
      this.updateOuterEconomicActivityNomenclatureCodesCaller.CallAsync(new object[] {outerEanProducts}, resultHandler, errorHandler, null);
    }

    /// <summary>
    /// CallAsync&lt;Product&gt; with the typed handler. The bool order is unchanged.
    /// </summary>
    public void UpdateProduct(ByValue<Product> product, bool overrideFastCode, bool overrideCode, AsyncErrorHandler errorHandler, Action<Product> resultHandler) {
      this.updateProductCaller.CallAsync<Product>(new object[] {product, overrideFastCode, overrideCode}, resultHandler, errorHandler, null);
    }

    /// <summary>
    /// Array {listCreate, listUpdate, listDelete}.
    /// </summary>
    public void UpdateProductCategoryList(List<string> listCreate, List<ByValue<ProductCategory>> listUpdate, List<ProductCategory> listDelete, AsyncErrorHandler errorHandler, Action resultHandler) {
      this.updateProductCategoryListCaller.CallAsync(new object[] {listCreate, listUpdate, listDelete}, resultHandler, errorHandler, null);
    }

    /// <summary>
    /// CallAsync&lt;ProductGroup&gt; with the typed handler.
    /// </summary>
    public void UpdateProductGroup(ByValue<ProductGroup> productGroup, AsyncErrorHandler errorHandler, Action<ProductGroup> resultHandler) {
      this.updateProductGroupCaller.CallAsync<ProductGroup>(new object[] {productGroup}, resultHandler, errorHandler, null);
    }

    public void UpdateProducts(List<ByValue<Product>> products, AsyncErrorHandler errorHandler, Action resultHandler) {
      this.updateProductsCaller.CallAsync(new object[] {products}, resultHandler, errorHandler, null);
    }

    /// <summary>
    /// The nine lists are passed in the registered order, then the handlers follow in CallAsync's
    /// order of resultHandler then errorHandler.
    /// </summary>
    public void UpdateProductsAndGroups(List<ByValue<ProductCategory>> categoriesToCreateOrUpdate, List<ProductCategory> categoriesToDelete, List<ProductCategory> categoriesToUnDelete, List<ByValue<Product>> productsToCreateOrUpdate, List<Product> productsToDelete, List<Product> productsToUnDelete, List<ByValue<ProductGroup>> groupsToCreateOrUpdate, List<ProductGroup> groupsToDelete, List<ProductGroup> groupsToUnDelete, AsyncErrorHandler errorHandler, Action resultHandler) {
      this.updateProductsAndGroupsCaller.CallAsync(new object[] {categoriesToCreateOrUpdate, categoriesToDelete, categoriesToUnDelete, productsToCreateOrUpdate, productsToDelete, productsToUnDelete, groupsToCreateOrUpdate, groupsToDelete, groupsToUnDelete}, resultHandler, errorHandler, null);
    }

    public void UpdateProductsCookingPlaceType(HashSet<Product> productSet, CookingPlaceType type, AsyncErrorHandler errorHandler, Action resultHandler) {
      this.updateProductsCookingPlaceTypeCaller.CallAsync(new object[] {productSet, type}, resultHandler, errorHandler, null);
    }

    /// <summary>
    /// One-element array with the tree entity list.
    /// </summary>
    public void UpdateProductsPositions(List<ProductTreeEntity> list, AsyncErrorHandler errorHandler, Action resultHandler) {
      this.updateProductsPositionsCaller.CallAsync(new object[] {list}, resultHandler, errorHandler, null);
    }

    public void UpdateSupplierInfos(List<ByValue<SupplierInfo>> supplierInfoList, AsyncErrorHandler errorHandler, Action resultHandler) {
      this.updateSupplierInfosCaller.CallAsync(new object[] {supplierInfoList}, resultHandler, errorHandler, null);
    }

    public void UpdateSupplierProduct(ByValue<Product> supplierProduct, AsyncErrorHandler errorHandler, Action resultHandler) {
      this.updateSupplierProductCaller.CallAsync(new object[] {supplierProduct}, resultHandler, errorHandler, null);
    }

    /// <summary>
    /// Last callback overload. The three tax category collections follow the registered order.
    /// </summary>
    public void UpdateTaxCategoryList(ICollection<ByValue<TaxCategory>> taxCategoriesToCreateOrUpdate, ICollection<TaxCategory> taxCategoriesToDelete, ICollection<TaxCategory> taxCategoriesToUnDelete, AsyncErrorHandler errorHandler, Action resultHandler) {
      this.updateTaxCategoryListCaller.CallAsync(new object[] {taxCategoriesToCreateOrUpdate, taxCategoriesToDelete, taxCategoriesToUnDelete}, resultHandler, errorHandler, null);
    }

    /// <summary>
    /// Start of the Task overloads. Each one passes the argument array, the caller-supplied
    /// asyncState and the optional requestTimeout to Call&lt;T&gt;, and returns its Task.
    /// requestTimeout defaults to null when omitted.
    /// </summary>
    public Task<object> AddOrUpdateSourceNature(ByValue<SourceNature> sourceNature, object asyncState, TimeSpan? requestTimeout = null) {
      return this.addOrUpdateSourceNatureCaller.Call<object>(new object[] {sourceNature}, asyncState, requestTimeout);
    }

    /// <summary>
    /// Returns Task&lt;bool?&gt;, the same result type as the other two
    /// CreateOrUpdateAccountingCategory forms.
    /// </summary>
    public Task<bool?> CreateOrUpdateAccountingCategory(ByValue<AccountingCategory> category, bool deleted, object asyncState, TimeSpan? requestTimeout = null) {
      return this.createOrUpdateAccountingCategoryCaller.Call<bool?>(new object[] {category, deleted}, asyncState, requestTimeout);
    }

    /// <summary>
    /// Task&lt;object&gt;, for an operation whose callback form takes a plain Action.
    /// </summary>
    public Task<object> CreateOrUpdateAllergen(ByValue<AllergenGroup> allergenGroup, object asyncState, TimeSpan? requestTimeout = null) {
      return this.createOrUpdateAllergenCaller.Call<object>(new object[] {allergenGroup}, asyncState, requestTimeout);
    }

    public Task<object> CreateOrUpdateItemCategory(ByValue<ProductItemCategory> itemCategory, object asyncState, TimeSpan? requestTimeout = null) {
      return this.createOrUpdateItemCategoryCaller.Call<object>(new object[] {itemCategory}, asyncState, requestTimeout);
    }

    /// <summary>
    /// Array {unit, deleted}, then asyncState and the timeout.
    /// </summary>
    public Task<object> CreateOrUpdateMeasureUnit(ByValue<MeasureUnit> unit, bool deleted, object asyncState, TimeSpan? requestTimeout = null) {
      return this.createOrUpdateMeasureUnitCaller.Call<object>(new object[] {unit, deleted}, asyncState, requestTimeout);
    }

    public Task<object> CreateOrUpdateOuterEconomicActivityNomenclatureCode(ByValue<OuterEconomicActivityNomenclatureCode> outerEanProduct, object asyncState, TimeSpan? requestTimeout = null) {
      return this.createOrUpdateOuterEconomicActivityNomenclatureCodeCaller.Call<object>(new object[] {outerEanProduct}, asyncState, requestTimeout);
    }

    /// <summary>
    /// Array {productScale, sizes}.
    /// </summary>
    public Task<object> CreateOrUpdateProductScale(ByValue<ProductScale> productScale, List<ByValue<ProductSize>> sizes, object asyncState, TimeSpan? requestTimeout = null) {
      return this.createOrUpdateProductScaleCaller.Call<object>(new object[] {productScale, sizes}, asyncState, requestTimeout);
    }

    public Task<object> CreateOrUpdateProductTagGroup(ByValue<ProductTagGroup> productTagGroup, HashSet<ByValue<ProductTag>> productTags, object asyncState, TimeSpan? requestTimeout = null) {
      return this.createOrUpdateProductTagGroupCaller.Call<object>(new object[] {productTagGroup, productTags}, asyncState, requestTimeout);
    }

    /// <summary>
    /// Returns Task&lt;Product&gt;. The bools keep the order overrideFastCode, overrideCode.
    /// </summary>
    public Task<Product> CreateProduct(ByValue<Product> product, bool overrideFastCode, bool overrideCode, object asyncState, TimeSpan? requestTimeout = null) {
      return this.createProductCaller.Call<Product>(new object[] {product, overrideFastCode, overrideCode}, asyncState, requestTimeout);
    }

    /// <summary>
    /// Same as CreateProduct but through createProductApiV3Caller.
    /// </summary>
    public Task<Product> CreateProductApiV3(ByValue<Product> product, bool overrideFastCode, bool overrideCode, object asyncState, TimeSpan? requestTimeout = null) {
      return this.createProductApiV3Caller.Call<Product>(new object[] {product, overrideFastCode, overrideCode}, asyncState, requestTimeout);
    }

    /// <summary>
    /// Returns Task&lt;ProductCategory&gt;.
    /// </summary>
    public Task<ProductCategory> CreateProductCategory(string name, object asyncState, TimeSpan? requestTimeout = null) {
      return this.createProductCategoryCaller.Call<ProductCategory>(new object[] {name}, asyncState, requestTimeout);
    }

    /// <summary>
    /// Returns Task&lt;ProductGroup&gt;.
    /// </summary>
    public Task<ProductGroup> CreateProductGroup(ByValue<ProductGroup> productGroup, object asyncState, TimeSpan? requestTimeout = null) {
      return this.createProductGroupCaller.Call<ProductGroup>(new object[] {productGroup}, asyncState, requestTimeout);
    }

    /// <summary>
    /// Array {productScales, delete}.
    /// </summary>
    public Task<object> DeleteProductScales(List<ProductScale> productScales, bool delete, object asyncState, TimeSpan? requestTimeout = null) {
      return this.deleteProductScalesCaller.Call<object>(new object[] {productScales, delete}, asyncState, requestTimeout);
    }

    public Task<object> DeleteProductTagGroups(List<ProductTagGroup> productTagGroups, bool delete, object asyncState, TimeSpan? requestTimeout = null) {
      return this.deleteProductTagGroupsCaller.Call<object>(new object[] {productTagGroups, delete}, asyncState, requestTimeout);
    }

    public Task<object> DeleteProducts(List<Product> products, object asyncState, TimeSpan? requestTimeout = null) {
      return this.deleteProductsCaller.Call<object>(new object[] {products}, asyncState, requestTimeout);
    }

    /// <summary>
    /// Array {products, groups}.
    /// </summary>
    public Task<object> DeleteProductsAndGroups(List<Product> products, List<ProductGroup> groups, object asyncState, TimeSpan? requestTimeout = null) {
      return this.deleteProductsAndGroupsCaller.Call<object>(new object[] {products, groups}, asyncState, requestTimeout);
    }

    /// <summary>
    /// Three-element array, then asyncState and the timeout.
    /// </summary>
    public Task<object> FillProductGroupChildrenRecursive(ProductGroup group, HashSet<ProductGroupChildrenFillInfo> dataFillInfos, bool replaceValues, object asyncState, TimeSpan? requestTimeout = null) {
      return this.fillProductGroupChildrenRecursiveCaller.Call<object>(new object[] {group, dataFillInfos, replaceValues}, asyncState, requestTimeout);
    }

    /// <summary>
    /// Returns Task&lt;Dictionary&lt;StoreProductPair, decimal&gt;&gt;.
    /// </summary>
    public Task<Dictionary<StoreProductPair, decimal>> GetExpiredProducts(DateTime? date, HashSet<Store> stores, HashSet<Product> products, object asyncState, TimeSpan? requestTimeout = null) {
      return this.getExpiredProductsCaller.Call<Dictionary<StoreProductPair, decimal>>(new object[] {date, stores, products}, asyncState, requestTimeout);
    }

    /// <summary>
    /// Empty argument array. Only asyncState and the optional timeout are passed on.
    /// </summary>
    public Task<int> GetNomenclatureUpdateInterval(object asyncState, TimeSpan? requestTimeout = null) {
      return this.getNomenclatureUpdateIntervalCaller.Call<int>(new object[] {}, asyncState, requestTimeout);
    }

    /// <summary>
    /// Four-element array. The Task's result type spells out the full dictionary type.
    /// </summary>
    public Task<Dictionary<PriceListItemKey, List<PriceListItem>>> GetPriceListItems(DateTime? dateFrom, DateTime? dateTo, List<DepartmentEntity> departments, bool includeItemsWithSchedules, object asyncState, TimeSpan? requestTimeout = null) {
      return this.getPriceListItemsCaller.Call<Dictionary<PriceListItemKey, List<PriceListItem>>>(new object[] {dateFrom, dateTo, departments, includeItemsWithSchedules}, asyncState, requestTimeout);
    }

    /// <summary>
    /// Two-element array {date, department}.
    /// </summary>
    public Task<Dictionary<PriceListItemKey, PriceListItem>> GetPriceListItemsByDepartment(DateTime? date, DepartmentEntity department, object asyncState, TimeSpan? requestTimeout = null) {
      return this.getPriceListItemsByDepartmentCaller.Call<Dictionary<PriceListItemKey, PriceListItem>>(new object[] {date, department}, asyncState, requestTimeout);
    }

    /// <summary>
    /// Four-element array with detalization third.
    /// </summary>
    public Task<Dictionary<DateTime, HashSet<PriceListItem>>> GetSalePricesByPeriod(DateTime? dateFrom, DateTime? dateTo, DateDetalization detalization, DepartmentEntity department, object asyncState, TimeSpan? requestTimeout = null) {
      return this.getSalePricesByPeriodCaller.Call<Dictionary<DateTime, HashSet<PriceListItem>>>(new object[] {dateFrom, dateTo, detalization, department}, asyncState, requestTimeout);
    }

    /// <summary>
    /// Returns Task&lt;HashSet&lt;Product&gt;&gt;.
    /// </summary>
    public Task<HashSet<Product>> GetTopIngredients(HashSet<Product> dishes, DateTime? dateFrom, DateTime? dateTo, object asyncState, TimeSpan? requestTimeout = null) {
      return this.getTopIngredientsCaller.Call<HashSet<Product>>(new object[] {dishes, dateFrom, dateTo}, asyncState, requestTimeout);
    }

    /// <summary>
    /// Returns Task&lt;ICollection&lt;TopIngredientDto&gt;&gt;, the levels variant of
    /// GetTopIngredients.
    /// </summary>
    public Task<ICollection<TopIngredientDto>> GetTopIngredientsWithLevels(HashSet<Product> dishes, DateTime? dateFrom, DateTime? dateTo, object asyncState, TimeSpan? requestTimeout = null) {
      return this.getTopIngredientsWithLevelsCaller.Call<ICollection<TopIngredientDto>>(new object[] {dishes, dateFrom, dateTo}, asyncState, requestTimeout);
    }

    /// <summary>
    /// Returns Task&lt;List&lt;NutritionValue&gt;&gt;.
    /// </summary>
    public Task<List<NutritionValue>> MergeNutritionValues(List<NutritionValue> values, NutritionValue value, object asyncState, TimeSpan? requestTimeout = null) {
      return this.mergeNutritionValuesCaller.Call<List<NutritionValue>>(new object[] {values, value}, asyncState, requestTimeout);
    }

    /// <summary>
    /// The destination group is the last array element.
    /// </summary>
    public Task<object> MoveProductsAndGroups(List<Product> products, List<ProductGroup> groups, ProductGroup group, object asyncState, TimeSpan? requestTimeout = null) {
      return this.moveProductsAndGroupsCaller.Call<object>(new object[] {products, groups, group}, asyncState, requestTimeout);
    }

    public Task<object> SaveCustomProductCategories(ByValue<CustomCategoryList> categoryList, ICollection<ByValue<CustomCategoryValue>> categoryValues, object asyncState, TimeSpan? requestTimeout = null) {
      return this.saveCustomProductCategoriesCaller.Call<object>(new object[] {categoryList, categoryValues}, asyncState, requestTimeout);
    }

    public Task<object> SaveOrUpdateQuickLabels(ICollection<ByValue<QuickLabels>> labels, object asyncState, TimeSpan? requestTimeout = null) {
      return this.saveOrUpdateQuickLabelsCaller.Call<object>(new object[] {labels}, asyncState, requestTimeout);
    }

    /// <summary>
    /// The dictionary is the only array element.
    /// </summary>
    public Task<object> SetChoicesForProducts(Dictionary<Product, List<ChoiceBinding>> product, object asyncState, TimeSpan? requestTimeout = null) {
      return this.setChoicesForProductsCaller.Call<object>(new object[] {product}, asyncState, requestTimeout);
    }

    /// <summary>
    /// Entity, then deletedFlag.
    /// </summary>
    public Task<object> SetDeletedAllergen(AllergenGroup allergenGroup, bool deletedFlag, object asyncState, TimeSpan? requestTimeout = null) {
      return this.setDeletedAllergenCaller.Call<object>(new object[] {allergenGroup, deletedFlag}, asyncState, requestTimeout);
    }

    public Task<object> SetDeletedItemCategory(ProductItemCategory itemCategory, bool deletedFlag, object asyncState, TimeSpan? requestTimeout = null) {
      return this.setDeletedItemCategoryCaller.Call<object>(new object[] {itemCategory, deletedFlag}, asyncState, requestTimeout);
    }

    public Task<object> SetDeletedOuterEconomicActivityNomenclatureCode(OuterEconomicActivityNomenclatureCode outerEanProduct, bool deletedFlag, object asyncState, TimeSpan? requestTimeout = null) {
      return this.setDeletedOuterEconomicActivityNomenclatureCodeCaller.Call<object>(new object[] {outerEanProduct, deletedFlag}, asyncState, requestTimeout);
    }

    /// <summary>
    /// Empty argument array.
    /// </summary>
    public Task<object> SetModificatorsUnSaleableByChangeDocuments(object asyncState, TimeSpan? requestTimeout = null) {
      return this.setModificatorsUnSaleableByChangeDocumentsCaller.Call<object>(new object[] {}, asyncState, requestTimeout);
    }

    public Task<object> SetModifierSchemaRedefinitionsForProducts(Dictionary<Product, List<ChoiceBindingRedefinition>> schemaRedefinitions, object asyncState, TimeSpan? requestTimeout = null) {
      return this.setModifierSchemaRedefinitionsForProductsCaller.Call<object>(new object[] {schemaRedefinitions}, asyncState, requestTimeout);
    }

    /// <summary>
    /// Array {products, tags}.
    /// </summary>
    public Task<object> SetProductsTags(HashSet<Product> products, Dictionary<ProductTag, bool> tags, object asyncState, TimeSpan? requestTimeout = null) {
      return this.setProductsTagsCaller.Call<object>(new object[] {products, tags}, asyncState, requestTimeout);
    }

    /// <summary>
    /// The recursively flag is third.
    /// </summary>
    public Task<object> UndeleteProductsAndGroups(List<Product> products, List<ProductGroup> groups, bool recursively, object asyncState, TimeSpan? requestTimeout = null) {
      return this.undeleteProductsAndGroupsCaller.Call<object>(new object[] {products, groups, recursively}, asyncState, requestTimeout);
    }

    /// <summary>
    /// Four-element array in registered order.
    /// </summary>
    public Task<object> UpdateFoodValueForProductByCookingType(Product product, CookingType cookingType, DepartmentEntity department, ProductSize productSize, object asyncState, TimeSpan? requestTimeout = null) {
      return this.updateFoodValueForProductByCookingTypeCaller.Call<object>(new object[] {product, cookingType, department, productSize}, asyncState, requestTimeout);
    }

    public Task<object> UpdateFoodValueForProductCollection(List<Product> products, object asyncState, TimeSpan? requestTimeout = null) {
      return this.updateFoodValueForProductCollectionCaller.Call<object>(new object[] {products}, asyncState, requestTimeout);
    }

    public Task<object> UpdateOuterEconomicActivityNomenclatureCodes(ICollection<ByValue<OuterEconomicActivityNomenclatureCode>> outerEanProducts, object asyncState, TimeSpan? requestTimeout = null) {
      return this.updateOuterEconomicActivityNomenclatureCodesCaller.Call<object>(new object[] {outerEanProducts}, asyncState, requestTimeout);
    }

    /// <summary>
    /// Returns Task&lt;Product&gt;. The bool order is unchanged.
    /// </summary>
    public Task<Product> UpdateProduct(ByValue<Product> product, bool overrideFastCode, bool overrideCode, object asyncState, TimeSpan? requestTimeout = null) {
      return this.updateProductCaller.Call<Product>(new object[] {product, overrideFastCode, overrideCode}, asyncState, requestTimeout);
    }

    /// <summary>
    /// Array {listCreate, listUpdate, listDelete}.
    /// </summary>
    public Task<object> UpdateProductCategoryList(List<string> listCreate, List<ByValue<ProductCategory>> listUpdate, List<ProductCategory> listDelete, object asyncState, TimeSpan? requestTimeout = null) {
      return this.updateProductCategoryListCaller.Call<object>(new object[] {listCreate, listUpdate, listDelete}, asyncState, requestTimeout);
    }

    /// <summary>
    /// Returns Task&lt;ProductGroup&gt;.
    /// </summary>
    public Task<ProductGroup> UpdateProductGroup(ByValue<ProductGroup> productGroup, object asyncState, TimeSpan? requestTimeout = null) {
      return this.updateProductGroupCaller.Call<ProductGroup>(new object[] {productGroup}, asyncState, requestTimeout);
    }

    public Task<object> UpdateProducts(List<ByValue<Product>> products, object asyncState, TimeSpan? requestTimeout = null) {
      return this.updateProductsCaller.Call<object>(new object[] {products}, asyncState, requestTimeout);
    }

    /// <summary>
    /// Nine-element array in the constructor's order, followed by asyncState and the optional
    /// timeout.
    /// </summary>
    public Task<object> UpdateProductsAndGroups(List<ByValue<ProductCategory>> categoriesToCreateOrUpdate, List<ProductCategory> categoriesToDelete, List<ProductCategory> categoriesToUnDelete, List<ByValue<Product>> productsToCreateOrUpdate, List<Product> productsToDelete, List<Product> productsToUnDelete, List<ByValue<ProductGroup>> groupsToCreateOrUpdate, List<ProductGroup> groupsToDelete, List<ProductGroup> groupsToUnDelete, object asyncState, TimeSpan? requestTimeout = null) {
      return this.updateProductsAndGroupsCaller.Call<object>(new object[] {categoriesToCreateOrUpdate, categoriesToDelete, categoriesToUnDelete, productsToCreateOrUpdate, productsToDelete, productsToUnDelete, groupsToCreateOrUpdate, groupsToDelete, groupsToUnDelete}, asyncState, requestTimeout);
    }

    public Task<object> UpdateProductsCookingPlaceType(HashSet<Product> productSet, CookingPlaceType type, object asyncState, TimeSpan? requestTimeout = null) {
      return this.updateProductsCookingPlaceTypeCaller.Call<object>(new object[] {productSet, type}, asyncState, requestTimeout);
    }

    /// <summary>
    /// One-element array with the tree entity list.
    /// </summary>
    public Task<object> UpdateProductsPositions(List<ProductTreeEntity> list, object asyncState, TimeSpan? requestTimeout = null) {
      return this.updateProductsPositionsCaller.Call<object>(new object[] {list}, asyncState, requestTimeout);
    }

    public Task<object> UpdateSupplierInfos(List<ByValue<SupplierInfo>> supplierInfoList, object asyncState, TimeSpan? requestTimeout = null) {
      return this.updateSupplierInfosCaller.Call<object>(new object[] {supplierInfoList}, asyncState, requestTimeout);
    }

    /// <summary>
    /// Returns Task&lt;object&gt;, even though the argument is a ByValue&lt;Product&gt;.
    /// </summary>
    public Task<object> UpdateSupplierProduct(ByValue<Product> supplierProduct, object asyncState, TimeSpan? requestTimeout = null) {
      return this.updateSupplierProductCaller.Call<object>(new object[] {supplierProduct}, asyncState, requestTimeout);
    }

    /// <summary>
    /// Last Task overload. The collections follow the registered create-or-update, delete, undelete
    /// order.
    /// </summary>
    public Task<object> UpdateTaxCategoryList(ICollection<ByValue<TaxCategory>> taxCategoriesToCreateOrUpdate, ICollection<TaxCategory> taxCategoriesToDelete, ICollection<TaxCategory> taxCategoriesToUnDelete, object asyncState, TimeSpan? requestTimeout = null) {
      return this.updateTaxCategoryListCaller.Call<object>(new object[] {taxCategoriesToCreateOrUpdate, taxCategoriesToDelete, taxCategoriesToUnDelete}, asyncState, requestTimeout);
    }
  }
}
