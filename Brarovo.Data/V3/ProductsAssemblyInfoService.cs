/*
 * Client-side proxy for a remote "ProductsAssemblyInfoService": each remote method gets its own
 * RemoteMethodCaller, built once in the constructor with the method's name and its argument names
 * and types registered in a fixed order. Every public method packs its parameters into an object
 * array in that same order and hands it to its caller. Most remote methods are offered in three
 * forms: CreateCall returns an IServiceMethodCall, CallAsync reports through an error handler and
 * a result callback, and Call returns a Task that also takes an asyncState object and an optional
 * timeout. Only the CreateCall form exists here for getAllProductsWithAllergenGroups.
 */
namespace Brarovo.Data.V3 {
    // Ignore Spelling: outcomes

    #pragma warning disable 169, 1591

    internal class ProductsAssemblyInfoService : IProductsAssemblyInfoService {
        /// <summary>
        /// One readonly caller per remote method, assigned only in the constructor and reused by
        /// all three forms of the matching public method, so its argument list is fixed for the
        /// life of the service.
        /// </summary>
        private readonly RemoteMethodCaller getAllergenGroupsCaller;
        private readonly RemoteMethodCaller getAllProductsWithAllergenGroupsCaller;

        /// <summary>
        /// Serves GetDisassembledAmounts, whose remote signature takes a size-keyed quantity map, a
        /// date and a store.
        /// </summary>
        private readonly RemoteMethodCaller getDisassembledAmountsCaller;

        /// <summary>
        /// Serves GetModifiersContainingProduct; the remote answer is typed as a collection of
        /// strings rather than products.
        /// </summary>
        private readonly RemoteMethodCaller getModifiersContainingProductCaller;

        private readonly RemoteMethodCaller getProductOutcomesCaller;

        private readonly RemoteMethodCaller getProductOutputCommentsCaller;

        /// <summary>
        /// The field name follows the remote method name
        /// "getProductsFromModifierAssemblyChartContainingThatSameModifier" given in the
        /// constructor.
        /// </summary>
        private readonly RemoteMethodCaller getProductsFromModifierAssemblyChartContainingThatSameModifierCaller;

        private readonly RemoteMethodCaller getProductsWithDeprecatedProductScaleCaller;

        /// <summary>
        /// Builds every caller before any public method can run, so no public method needs a null
        /// check on its caller field.
        /// </summary>
        internal ProductsAssemblyInfoService() {
            // The first string names the remote service and is the same for every caller; the
            // second is the remote method name, camel-cased, while the public C# methods are
            // Pascal-cased.
            getAllergenGroupsCaller = new RemoteMethodCaller("ProductsAssemblyInfoService", "getAllergenGroups");
            // AddArg order is positional: the object arrays below list department, products, date
            // in exactly this order, so a change here must be made in all three GetAllergenGroups
            // forms too.
            getAllergenGroupsCaller.AddArg("department", typeof(DepartmentEntity));
            getAllergenGroupsCaller.AddArg("products", typeof(System.Collections.Generic.List<Product>));
            // The date is registered as Nullable<DateTime>; a null date is boxed to a plain null
            // reference when it goes into the object array.
            getAllergenGroupsCaller.AddArg("date", typeof(System.Nullable<System.DateTime>));
            // Only one argument is registered, matching the single-element array in
            // GetAllProductsWithAllergenGroups.
            getAllProductsWithAllergenGroupsCaller = new RemoteMethodCaller("ProductsAssemblyInfoService", "getAllProductsWithAllergenGroups");
            getAllProductsWithAllergenGroupsCaller.AddArg("department", typeof(DepartmentEntity));
            getDisassembledAmountsCaller = new RemoteMethodCaller("ProductsAssemblyInfoService", "getDisassembledAmounts");
            // Registered with the concrete Dictionary<ProductSizeKey, decimal> type, the same type
            // the public parameter uses.
            getDisassembledAmountsCaller.AddArg("productSizeSet", typeof(System.Collections.Generic.Dictionary<ProductSizeKey, decimal>));
            getDisassembledAmountsCaller.AddArg("date", typeof(System.Nullable<System.DateTime>));
            getDisassembledAmountsCaller.AddArg("store", typeof(Store));
            getModifiersContainingProductCaller = new RemoteMethodCaller("ProductsAssemblyInfoService", "getModifiersContainingProduct");
            getModifiersContainingProductCaller.AddArg("modifiers", typeof(System.Collections.Generic.List<Product>));
            getModifiersContainingProductCaller.AddArg("product", typeof(Product));
            getModifiersContainingProductCaller.AddArg("department", typeof(DepartmentEntity));
            // getProductOutcomes and getProductOutputComments both take the date first;
            // getProductOutputComments adds a product collection second.
            getProductOutcomesCaller = new RemoteMethodCaller("ProductsAssemblyInfoService", "getProductOutcomes");
            getProductOutcomesCaller.AddArg("date", typeof(System.Nullable<System.DateTime>));
            getProductOutputCommentsCaller = new RemoteMethodCaller("ProductsAssemblyInfoService", "getProductOutputComments");
            getProductOutputCommentsCaller.AddArg("date", typeof(System.Nullable<System.DateTime>));
            // This is the one product argument registered as ICollection<Product> instead of
            // List<Product>, matching the parameter type of GetProductOutputComments.
            getProductOutputCommentsCaller.AddArg("products", typeof(System.Collections.Generic.ICollection<Product>));
            // The modifier comes first and its product list second; the public methods pass
            // modifier, modifierProducts, department to match.
            getProductsFromModifierAssemblyChartContainingThatSameModifierCaller = new RemoteMethodCaller("ProductsAssemblyInfoService", "getProductsFromModifierAssemblyChartContainingThatSameModifier");
            getProductsFromModifierAssemblyChartContainingThatSameModifierCaller.AddArg("modifier", typeof(Product));
            getProductsFromModifierAssemblyChartContainingThatSameModifierCaller.AddArg("modifierProducts", typeof(System.Collections.Generic.List<Product>));
            getProductsFromModifierAssemblyChartContainingThatSameModifierCaller.AddArg("department", typeof(DepartmentEntity));
            // Takes date then products, the reverse of getAllergenGroups, where products come
            // before date.
            getProductsWithDeprecatedProductScaleCaller = new RemoteMethodCaller("ProductsAssemblyInfoService", "getProductsWithDeprecatedProductScale");
            getProductsWithDeprecatedProductScaleCaller.AddArg("date", typeof(System.Nullable<System.DateTime>));
            getProductsWithDeprecatedProductScaleCaller.AddArg("products", typeof(System.Collections.Generic.List<Product>));
        }

        /// <summary>
        /// The result is typed as a map from each product to its set of allergen groups; the type
        /// argument given to CreateCall must match the other two GetAllergenGroups forms.
        /// </summary>
        public IServiceMethodCall<System.Collections.Generic.Dictionary<Product, System.Collections.Generic.HashSet<AllergenGroup>>> GetAllergenGroups(DepartmentEntity department, System.Collections.Generic.List<Product> products, System.Nullable<System.DateTime> date) {
            // Builds a call object without running it here; the array positions 0, 1, 2 line up
            // with department, products, date as registered.
            return getAllergenGroupsCaller.CreateCall<System.Collections.Generic.Dictionary<Product, System.Collections.Generic.HashSet<AllergenGroup>>>(new object[] { department, products, date });
        }

        /// <summary>
        /// Its result type is AllergenGroupsFrontDto rather than a collection.
        /// </summary>
        public IServiceMethodCall<AllergenGroupsFrontDto> GetAllProductsWithAllergenGroups(DepartmentEntity department) {
            return getAllProductsWithAllergenGroupsCaller.CreateCall<AllergenGroupsFrontDto>(new object[] { department });
        }

        /// <summary>
        /// Example: productSizeSet, date and store go into slots 0, 1 and 2 of the array; if date
        /// is null, slot 1 holds a null reference.
        /// </summary>
        public IServiceMethodCall<System.Collections.Generic.Dictionary<Product, decimal>> GetDisassembledAmounts(System.Collections.Generic.Dictionary<ProductSizeKey, decimal> productSizeSet, System.Nullable<System.DateTime> date, Store store) {
            return getDisassembledAmountsCaller.CreateCall<System.Collections.Generic.Dictionary<Product, decimal>>(new object[] { productSizeSet, date, store });
        }

        /// <summary>
        /// The result type ICollection&lt;string&gt; is used identically in the callback and Task
        /// forms below.
        /// </summary>
        public IServiceMethodCall<System.Collections.Generic.ICollection<string>> GetModifiersContainingProduct(System.Collections.Generic.List<Product> modifiers, Product product, DepartmentEntity department) {
            return getModifiersContainingProductCaller.CreateCall<System.Collections.Generic.ICollection<string>>(new object[] { modifiers, product, department });
        }

        /// <summary>
        /// The date is the only input, so the array has one element; a null date makes it a
        /// one-element array holding null.
        /// </summary>
        public IServiceMethodCall<System.Collections.Generic.Dictionary<Product, decimal>> GetProductOutcomes(System.Nullable<System.DateTime> date) {
            return getProductOutcomesCaller.CreateCall<System.Collections.Generic.Dictionary<Product, decimal>>(new object[] { date });
        }

        public IServiceMethodCall<System.Collections.Generic.Dictionary<Product, string>> GetProductOutputComments(System.Nullable<System.DateTime> date, System.Collections.Generic.ICollection<Product> products) {
            return getProductOutputCommentsCaller.CreateCall<System.Collections.Generic.Dictionary<Product, string>>(new object[] { date, products });
        }

        /// <summary>
        /// Passes modifier, modifierProducts, department in the order registered.
        /// </summary>
        public IServiceMethodCall<System.Collections.Generic.List<string>> GetProductsFromModifierAssemblyChartContainingThatSameModifier(Product modifier, System.Collections.Generic.List<Product> modifierProducts, DepartmentEntity department) {
            return getProductsFromModifierAssemblyChartContainingThatSameModifierCaller.CreateCall<System.Collections.Generic.List<string>>(new object[] { modifier, modifierProducts, department });
        }

        /// <summary>
        /// The result is a HashSet&lt;string&gt;, so the names it returns carry no order or
        /// duplicates.
        /// </summary>
        public IServiceMethodCall<System.Collections.Generic.HashSet<string>> GetProductsWithDeprecatedProductScale(System.Nullable<System.DateTime> date, System.Collections.Generic.List<Product> products) {
            return getProductsWithDeprecatedProductScaleCaller.CreateCall<System.Collections.Generic.HashSet<string>>(new object[] { date, products });
        }

        /// <summary>
        /// Callback form: no value is returned; the outcome arrives through resultHandler or
        /// errorHandler, and the handlers follow the data arguments in the parameter list.
        /// </summary>
        public void GetAllergenGroups(DepartmentEntity department, System.Collections.Generic.List<Product> products, System.Nullable<System.DateTime> date, AsyncErrorHandler errorHandler, System.Action<System.Collections.Generic.Dictionary<Product, System.Collections.Generic.HashSet<AllergenGroup>>> resultHandler) {
            // CallAsync receives the argument array, then the result handler, then the error
            // handler (the reverse of the public parameter order), and a null fourth argument in
            // every callback form here.
            getAllergenGroupsCaller.CallAsync<System.Collections.Generic.Dictionary<Product, System.Collections.Generic.HashSet<AllergenGroup>>>(new object[] { department, products, date }, resultHandler, errorHandler, null);
        }

        /// <summary>
        /// Same argument array as the deferred form, so both send identical data for the same
        /// inputs.
        /// </summary>
        public void GetDisassembledAmounts(System.Collections.Generic.Dictionary<ProductSizeKey, decimal> productSizeSet, System.Nullable<System.DateTime> date, Store store, AsyncErrorHandler errorHandler, System.Action<System.Collections.Generic.Dictionary<Product, decimal>> resultHandler) {
            getDisassembledAmountsCaller.CallAsync<System.Collections.Generic.Dictionary<Product, decimal>>(new object[] { productSizeSet, date, store }, resultHandler, errorHandler, null);
        }

        public void GetModifiersContainingProduct(System.Collections.Generic.List<Product> modifiers, Product product, DepartmentEntity department, AsyncErrorHandler errorHandler, System.Action<System.Collections.Generic.ICollection<string>> resultHandler) {
            getModifiersContainingProductCaller.CallAsync<System.Collections.Generic.ICollection<string>>(new object[] { modifiers, product, department }, resultHandler, errorHandler, null);
        }

        /// <summary>
        /// The one-element array mirrors GetProductOutcomes above.
        /// </summary>
        public void GetProductOutcomes(System.Nullable<System.DateTime> date, AsyncErrorHandler errorHandler, System.Action<System.Collections.Generic.Dictionary<Product, decimal>> resultHandler) {
            getProductOutcomesCaller.CallAsync<System.Collections.Generic.Dictionary<Product, decimal>>(new object[] { date }, resultHandler, errorHandler, null);
        }

        /// <summary>
        /// The products argument may be any ICollection&lt;Product&gt;, not only a List.
        /// </summary>
        public void GetProductOutputComments(System.Nullable<System.DateTime> date, System.Collections.Generic.ICollection<Product> products, AsyncErrorHandler errorHandler, System.Action<System.Collections.Generic.Dictionary<Product, string>> resultHandler) {
            getProductOutputCommentsCaller.CallAsync<System.Collections.Generic.Dictionary<Product, string>>(new object[] { date, products }, resultHandler, errorHandler, null);
        }

        /// <summary>
        /// Result handler receives a List&lt;string&gt;, the same type as the Task and deferred
        /// forms.
        /// </summary>
        public void GetProductsFromModifierAssemblyChartContainingThatSameModifier(Product modifier, System.Collections.Generic.List<Product> modifierProducts, DepartmentEntity department, AsyncErrorHandler errorHandler, System.Action<System.Collections.Generic.List<string>> resultHandler) {
            getProductsFromModifierAssemblyChartContainingThatSameModifierCaller.CallAsync<System.Collections.Generic.List<string>>(new object[] { modifier, modifierProducts, department }, resultHandler, errorHandler, null);
        }

        /// <summary>
        /// Date first, products second, as registered for getProductsWithDeprecatedProductScale.
        /// </summary>
        public void GetProductsWithDeprecatedProductScale(System.Nullable<System.DateTime> date, System.Collections.Generic.List<Product> products, AsyncErrorHandler errorHandler, System.Action<System.Collections.Generic.HashSet<string>> resultHandler) {
            getProductsWithDeprecatedProductScaleCaller.CallAsync<System.Collections.Generic.HashSet<string>>(new object[] { date, products }, resultHandler, errorHandler, null);
        }

        /// <summary>
        /// Task form: asyncState and requestTimeout are passed through unchanged to Call;
        /// requestTimeout defaults to null when omitted.
        /// </summary>
        public System.Threading.Tasks.Task<System.Collections.Generic.Dictionary<Product, System.Collections.Generic.HashSet<AllergenGroup>>> GetAllergenGroups(DepartmentEntity department, System.Collections.Generic.List<Product> products, System.Nullable<System.DateTime> date, object asyncState, System.Nullable<System.TimeSpan> requestTimeout = null) {
            // Uses the same argument array layout as the two other GetAllergenGroups forms.
            return getAllergenGroupsCaller.Call<System.Collections.Generic.Dictionary<Product, System.Collections.Generic.HashSet<AllergenGroup>>>(new object[] { department, products, date }, asyncState, requestTimeout);
        }

        /// <summary>
        /// Returns the caller's Task directly without awaiting or wrapping it.
        /// </summary>
        public System.Threading.Tasks.Task<System.Collections.Generic.Dictionary<Product, decimal>> GetDisassembledAmounts(System.Collections.Generic.Dictionary<ProductSizeKey, decimal> productSizeSet, System.Nullable<System.DateTime> date, Store store, object asyncState, System.Nullable<System.TimeSpan> requestTimeout = null) {
            return getDisassembledAmountsCaller.Call<System.Collections.Generic.Dictionary<Product, decimal>>(new object[] { productSizeSet, date, store }, asyncState, requestTimeout);
        }

        /// <summary>
        /// The extra asyncState and requestTimeout parameters come after the data arguments, so
        /// existing positional callers break if new data arguments are inserted before them.
        /// </summary>
        public System.Threading.Tasks.Task<System.Collections.Generic.ICollection<string>> GetModifiersContainingProduct(System.Collections.Generic.List<Product> modifiers, Product product, DepartmentEntity department, object asyncState, System.Nullable<System.TimeSpan> requestTimeout = null) {
            return getModifiersContainingProductCaller.Call<System.Collections.Generic.ICollection<string>>(new object[] { modifiers, product, department }, asyncState, requestTimeout);
        }

        /// <summary>
        /// With only a date to send, this is the smallest Task form in the class.
        /// </summary>
        public System.Threading.Tasks.Task<System.Collections.Generic.Dictionary<Product, decimal>> GetProductOutcomes(System.Nullable<System.DateTime> date, object asyncState, System.Nullable<System.TimeSpan> requestTimeout = null) {
            return getProductOutcomesCaller.Call<System.Collections.Generic.Dictionary<Product, decimal>>(new object[] { date }, asyncState, requestTimeout);
        }

        /// <summary>
        /// The result type Dictionary&lt;Product, string&gt; matches the other two
        /// GetProductOutputComments forms.
        /// </summary>
        public System.Threading.Tasks.Task<System.Collections.Generic.Dictionary<Product, string>> GetProductOutputComments(System.Nullable<System.DateTime> date, System.Collections.Generic.ICollection<Product> products, object asyncState, System.Nullable<System.TimeSpan> requestTimeout = null) {
            return getProductOutputCommentsCaller.Call<System.Collections.Generic.Dictionary<Product, string>>(new object[] { date, products }, asyncState, requestTimeout);
        }

        /// <summary>
        /// Passes the same three-element array as its deferred and callback forms.
        /// </summary>
        public System.Threading.Tasks.Task<System.Collections.Generic.List<string>> GetProductsFromModifierAssemblyChartContainingThatSameModifier(Product modifier, System.Collections.Generic.List<Product> modifierProducts, DepartmentEntity department, object asyncState, System.Nullable<System.TimeSpan> requestTimeout = null) {
            return getProductsFromModifierAssemblyChartContainingThatSameModifierCaller.Call<System.Collections.Generic.List<string>>(new object[] { modifier, modifierProducts, department }, asyncState, requestTimeout);
        }

        /// <summary>
        /// Last Task form; like the others it adds no argument checks, so null inputs go to the
        /// caller as they are.
        /// </summary>
        public System.Threading.Tasks.Task<System.Collections.Generic.HashSet<string>> GetProductsWithDeprecatedProductScale(System.Nullable<System.DateTime> date, System.Collections.Generic.List<Product> products, object asyncState, System.Nullable<System.TimeSpan> requestTimeout = null) {
            return getProductsWithDeprecatedProductScaleCaller.Call<System.Collections.Generic.HashSet<string>>(new object[] { date, products }, asyncState, requestTimeout);
        }
    }

    #pragma warning restore 169, 1591
}
