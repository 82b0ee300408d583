/*
 * Exposes the remote assembly chart operations through one client-side class, with one
 * RemoteMethodCaller per remote method. Each caller is built in the constructor from the service
 * name, a lower-camel-case remote method name and the argument names and types in call order.
 * Every operation has three overloads that share its caller: CreateCall returns a typed call
 * object, CallAsync delivers the result to a result handler and failures to an error handler, and
 * Call returns a Task and also takes an async state and an optional request timeout. Operations
 * with no result use object as the result type for CreateCall and Call, and the non-generic
 * CallAsync with a plain Action.
 */
using System;
using System.Collections.Generic;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.XmlSerialization.DeserializationContexts;
using System.Threading.Tasks;
namespace Brarovo.Data.V3
{
    /// <summary>
    /// Keeps no state besides the readonly callers. The three overloads of an operation differ only
    /// in how the result is handed back, not in the arguments sent.
    /// </summary>
    internal class ProductsAssemblyChartService : IProductsAssemblyChartService
    {
        /// <summary>
        /// There are twelve callers, one for each remote method registered in the constructor. A
        /// caller is bound to its remote method name by the string passed when it is created.
        /// </summary>
        private readonly Brarovo.Data.RemoteMethodCaller deleteAssemblyChartCaller;
        private readonly Brarovo.Data.RemoteMethodCaller getAllAssemblyChartsCaller;
        private readonly Brarovo.Data.RemoteMethodCaller getAllAssemblyChartsForProductCaller;
        private readonly Brarovo.Data.RemoteMethodCaller getAllAssemblyChartsForProductsCaller;
        private readonly Brarovo.Data.RemoteMethodCaller getAllAssemblyChartsRecursiveCaller;
        private readonly Brarovo.Data.RemoteMethodCaller getAssemblyChartsIntersectionCaller;
        private readonly Brarovo.Data.RemoteMethodCaller getAssemblyChartsTreeCaller;
        private readonly Brarovo.Data.RemoteMethodCaller getCurrentAssemblyChartForProductsCaller;
        private readonly Brarovo.Data.RemoteMethodCaller getLoadedAssemblyChartsCaller;
        private readonly Brarovo.Data.RemoteMethodCaller isAssemblyChartsEditableCaller;
        private readonly Brarovo.Data.RemoteMethodCaller saveAssemblyChartCaller;
        private readonly Brarovo.Data.RemoteMethodCaller saveAssemblyChartListCaller;

        /// <summary>
        /// Each group creates a caller and then registers its arguments. The registration order
        /// must match the order of the object arrays in every overload of that operation, because
        /// each overload builds its array by hand in that order.
        /// </summary>
        internal ProductsAssemblyChartService()
        {
            deleteAssemblyChartCaller = new Brarovo.Data.RemoteMethodCaller("ProductsAssemblyChartService", "deleteAssemblyChart");
            // Registered as Guid?, so a null chart id can be placed in the argument array.
            deleteAssemblyChartCaller.AddArg("chartId", typeof(Guid?));
            getAllAssemblyChartsCaller = new Brarovo.Data.RemoteMethodCaller("ProductsAssemblyChartService", "getAllAssemblyCharts");
            getAllAssemblyChartsCaller.AddArg("dateFrom", typeof(DateTime?));
            getAllAssemblyChartsCaller.AddArg("department", typeof(Brarovo.Data.DepartmentEntity));
            getAllAssemblyChartsForProductCaller = new Brarovo.Data.RemoteMethodCaller("ProductsAssemblyChartService", "getAllAssemblyChartsForProduct");
            getAllAssemblyChartsForProductCaller.AddArg("product", typeof(Brarovo.Data.Product));
            getAllAssemblyChartsForProductsCaller = new Brarovo.Data.RemoteMethodCaller("ProductsAssemblyChartService", "getAllAssemblyChartsForProducts");
            getAllAssemblyChartsForProductsCaller.AddArg("dateFrom", typeof(DateTime?));
            getAllAssemblyChartsForProductsCaller.AddArg("products", typeof(System.Collections.Generic.List<Brarovo.Data.Product>));
            getAllAssemblyChartsRecursiveCaller = new Brarovo.Data.RemoteMethodCaller("ProductsAssemblyChartService", "getAllAssemblyChartsRecursive");
            // The chart to start from is passed whole as an AssemblyChart object, not by id.
            getAllAssemblyChartsRecursiveCaller.AddArg("assemblyChart", typeof(Brarovo.Data.AssemblyChart));
            getAssemblyChartsIntersectionCaller = new Brarovo.Data.RemoteMethodCaller("ProductsAssemblyChartService", "getAssemblyChartsIntersection");
            getAssemblyChartsIntersectionCaller.AddArg("dateFrom", typeof(DateTime?));
            getAssemblyChartsIntersectionCaller.AddArg("dateTo", typeof(DateTime?));
            // Takes both ends of a date range as nullable DateTime, followed by the list of
            // dishes.
            getAssemblyChartsIntersectionCaller.AddArg("dishes", typeof(System.Collections.Generic.List<Brarovo.Data.Product>));
            getAssemblyChartsTreeCaller = new Brarovo.Data.RemoteMethodCaller("ProductsAssemblyChartService", "getAssemblyChartsTree");
            getAssemblyChartsTreeCaller.AddArg("dateFrom", typeof(DateTime?));
            getAssemblyChartsTreeCaller.AddArg("products", typeof(System.Collections.Generic.List<Brarovo.Data.Product>));
            getAssemblyChartsTreeCaller.AddArg("department", typeof(Brarovo.Data.DepartmentEntity));
            getCurrentAssemblyChartForProductsCaller = new Brarovo.Data.RemoteMethodCaller("ProductsAssemblyChartService", "getCurrentAssemblyChartForProducts");
            // Registered as HashSet rather than List, unlike the other product-list arguments, so
            // callers must build a set for this one operation.
            getCurrentAssemblyChartForProductsCaller.AddArg("products", typeof(System.Collections.Generic.HashSet<Brarovo.Data.Product>));
            getLoadedAssemblyChartsCaller = new Brarovo.Data.RemoteMethodCaller("ProductsAssemblyChartService", "getLoadedAssemblyCharts");
            getLoadedAssemblyChartsCaller.AddArg("dishes", typeof(System.Collections.Generic.List<Brarovo.Data.Product>));
            // Registers no arguments, so every overload of this operation sends an empty object
            // array.
            isAssemblyChartsEditableCaller = new Brarovo.Data.RemoteMethodCaller("ProductsAssemblyChartService", "isAssemblyChartsEditable");
            saveAssemblyChartCaller = new Brarovo.Data.RemoteMethodCaller("ProductsAssemblyChartService", "saveAssemblyChart");
            saveAssemblyChartCaller.AddArg("chart", typeof(Brarovo.Data.AssemblyChart));
            // Registered as System.Boolean, which is not nullable, unlike the date and id
            // arguments above.
            saveAssemblyChartCaller.AddArg("overwrite", typeof(System.Boolean));
            saveAssemblyChartListCaller = new Brarovo.Data.RemoteMethodCaller("ProductsAssemblyChartService", "saveAssemblyChartList");
            saveAssemblyChartListCaller.AddArg("charts", typeof(System.Collections.Generic.ICollection<Brarovo.Data.AssemblyChart>));
        }

        /// <summary>
        /// Uses object as the result type because the delete has nothing to return. The call object
        /// is built here, and how it is run is left to the caller.
        /// </summary>
        public IServiceMethodCall<object> DeleteAssemblyChart(Guid? chartId)
        {
            return deleteAssemblyChartCaller.CreateCall<object>(new object[] {chartId});
        }

        /// <summary>
        /// Returns, for each Product, a collection of its AssemblyChart entries, filtered by the
        /// date and department given here.
        /// </summary>
        public IServiceMethodCall<System.Collections.Generic.Dictionary<Brarovo.Data.Product, System.Collections.Generic.ICollection<Brarovo.Data.AssemblyChart>>> GetAllAssemblyCharts(DateTime? dateFrom, Brarovo.Data.DepartmentEntity department)
        {
            return getAllAssemblyChartsCaller.CreateCall<System.Collections.Generic.Dictionary<Brarovo.Data.Product, System.Collections.Generic.ICollection<Brarovo.Data.AssemblyChart>>>(new object[] {dateFrom, department});
        }

        /// <summary>
        /// The dictionary is keyed by AssemblyChart and carries an AssemblyChartVersionWarning
        /// value for each chart of the single product passed in.
        /// </summary>
        public IServiceMethodCall<System.Collections.Generic.Dictionary<Brarovo.Data.AssemblyChart, Brarovo.Data.AssemblyChartVersionWarning>> GetAllAssemblyChartsForProduct(Brarovo.Data.Product product)
        {
            return getAllAssemblyChartsForProductCaller.CreateCall<System.Collections.Generic.Dictionary<Brarovo.Data.AssemblyChart, Brarovo.Data.AssemblyChartVersionWarning>>(new object[] {product});
        }

        /// <summary>
        /// Same result shape as GetAllAssemblyCharts, but for an explicit list of products instead
        /// of a department. The date comes first in the array, matching the constructor.
        /// </summary>
        public IServiceMethodCall<System.Collections.Generic.Dictionary<Brarovo.Data.Product, System.Collections.Generic.ICollection<Brarovo.Data.AssemblyChart>>> GetAllAssemblyChartsForProducts(DateTime? dateFrom, System.Collections.Generic.List<Brarovo.Data.Product> products)
        {
            return getAllAssemblyChartsForProductsCaller.CreateCall<System.Collections.Generic.Dictionary<Brarovo.Data.Product, System.Collections.Generic.ICollection<Brarovo.Data.AssemblyChart>>>(new object[] {dateFrom, products});
        }

        /// <summary>
        /// Returns a single AssemblyChartsTree built from the given chart, not a dictionary.
        /// </summary>
        public IServiceMethodCall<Brarovo.Data.AssemblyChartsTree> GetAllAssemblyChartsRecursive(Brarovo.Data.AssemblyChart assemblyChart)
        {
            return getAllAssemblyChartsRecursiveCaller.CreateCall<Brarovo.Data.AssemblyChartsTree>(new object[] {assemblyChart});
        }

        /// <summary>
        /// Sends dateFrom, dateTo, then dishes, in that order, and gets back a collection of charts
        /// per Product.
        /// </summary>
        public IServiceMethodCall<System.Collections.Generic.Dictionary<Brarovo.Data.Product, System.Collections.Generic.ICollection<Brarovo.Data.AssemblyChart>>> GetAssemblyChartsIntersection(DateTime? dateFrom, DateTime? dateTo, System.Collections.Generic.List<Brarovo.Data.Product> dishes)
        {
            return getAssemblyChartsIntersectionCaller.CreateCall<System.Collections.Generic.Dictionary<Brarovo.Data.Product, System.Collections.Generic.ICollection<Brarovo.Data.AssemblyChart>>>(new object[] {dateFrom, dateTo, dishes});
        }

        /// <summary>
        /// The argument order is dateFrom, products, department, as registered. The result maps
        /// each Product to its own AssemblyChartsTree.
        /// </summary>
        public IServiceMethodCall<System.Collections.Generic.Dictionary<Brarovo.Data.Product, Brarovo.Data.AssemblyChartsTree>> GetAssemblyChartsTree(DateTime? dateFrom, System.Collections.Generic.List<Brarovo.Data.Product> products, Brarovo.Data.DepartmentEntity department)
        {
            return getAssemblyChartsTreeCaller.CreateCall<System.Collections.Generic.Dictionary<Brarovo.Data.Product, Brarovo.Data.AssemblyChartsTree>>(new object[] {dateFrom, products, department});
        }

        /// <summary>
        /// Maps each Product to a single AssemblyChart rather than a collection, and takes a
        /// HashSet of products as its argument.
        /// </summary>
        public IServiceMethodCall<System.Collections.Generic.Dictionary<Brarovo.Data.Product, Brarovo.Data.AssemblyChart>> GetCurrentAssemblyChartForProducts(System.Collections.Generic.HashSet<Brarovo.Data.Product> products)
        {
            return getCurrentAssemblyChartForProductsCaller.CreateCall<System.Collections.Generic.Dictionary<Brarovo.Data.Product, Brarovo.Data.AssemblyChart>>(new object[] {products});
        }

        /// <summary>
        /// Same result shape as the other list queries, taking only the dishes list.
        /// </summary>
        public IServiceMethodCall<System.Collections.Generic.Dictionary<Brarovo.Data.Product, System.Collections.Generic.ICollection<Brarovo.Data.AssemblyChart>>> GetLoadedAssemblyCharts(System.Collections.Generic.List<Brarovo.Data.Product> dishes)
        {
            return getLoadedAssemblyChartsCaller.CreateCall<System.Collections.Generic.Dictionary<Brarovo.Data.Product, System.Collections.Generic.ICollection<Brarovo.Data.AssemblyChart>>>(new object[] {dishes});
        }

        /// <summary>
        /// Sends an empty argument array and expects a bool result.
        /// </summary>
        public IServiceMethodCall<bool> IsAssemblyChartsEditable()
        {
            return isAssemblyChartsEditableCaller.CreateCall<bool>(new object[] { });
        }

        /// <summary>
        /// The overwrite flag is boxed into the array next to the chart, and the result comes back
        /// as an AssemblyChartSaveResult.
        /// </summary>
        public IServiceMethodCall<Brarovo.Data.AssemblyChartSaveResult> SaveAssemblyChart(Brarovo.Data.AssemblyChart chart, bool overwrite)
        {
            return saveAssemblyChartCaller.CreateCall<Brarovo.Data.AssemblyChartSaveResult>(new object[] {chart, overwrite});
        }

        /// <summary>
        /// Has no return value, so it uses object as the result type. The whole collection is sent
        /// as one argument.
        /// </summary>
        public IServiceMethodCall<object> SaveAssemblyChartList(System.Collections.Generic.ICollection<Brarovo.Data.AssemblyChart> charts)
        {
            return saveAssemblyChartListCaller.CreateCall<object>(new object[] {charts});
        }

        /// <summary>
        /// Uses the non-generic CallAsync because there is no result: resultHandler is a plain
        /// Action, and errorHandler receives failures.
        /// </summary>
        public void DeleteAssemblyChart(Guid? chartId, Brarovo.Data.AsyncErrorHandler errorHandler, Action resultHandler)
        {
            deleteAssemblyChartCaller.CallAsync(new object[] {chartId}, resultHandler, errorHandler, null);
        }

        public void GetAllAssemblyCharts(DateTime? dateFrom, Brarovo.Data.DepartmentEntity department, Brarovo.Data.AsyncErrorHandler errorHandler, Action<System.Collections.Generic.Dictionary<Brarovo.Data.Product, System.Collections.Generic.ICollection<Brarovo.Data.AssemblyChart>>> resultHandler)
        {
            getAllAssemblyChartsCaller.CallAsync<System.Collections.Generic.Dictionary<Brarovo.Data.Product, System.Collections.Generic.ICollection<Brarovo.Data.AssemblyChart>>>(new object[] {dateFrom, department}, resultHandler, errorHandler, null);
        }

        /// <summary>
        /// The handler receives the chart-to-warning dictionary for the one product.
        /// </summary>
        public void GetAllAssemblyChartsForProduct(Brarovo.Data.Product product, Brarovo.Data.AsyncErrorHandler errorHandler, Action<System.Collections.Generic.Dictionary<Brarovo.Data.AssemblyChart, Brarovo.Data.AssemblyChartVersionWarning>> resultHandler)
        {
            getAllAssemblyChartsForProductCaller.CallAsync<System.Collections.Generic.Dictionary<Brarovo.Data.AssemblyChart, Brarovo.Data.AssemblyChartVersionWarning>>(new object[] {product}, resultHandler, errorHandler, null);
        }

        public void GetAllAssemblyChartsForProducts(DateTime? dateFrom, System.Collections.Generic.List<Brarovo.Data.Product> products, Brarovo.Data.AsyncErrorHandler errorHandler, Action<System.Collections.Generic.Dictionary<Brarovo.Data.Product, System.Collections.Generic.ICollection<Brarovo.Data.AssemblyChart>>> resultHandler)
        {
            getAllAssemblyChartsForProductsCaller.CallAsync<System.Collections.Generic.Dictionary<Brarovo.Data.Product, System.Collections.Generic.ICollection<Brarovo.Data.AssemblyChart>>>(new object[] {dateFrom, products}, resultHandler, errorHandler, null);
        }

        /// <summary>
        /// The handler receives the AssemblyChartsTree for the given chart.
        /// </summary>
        public void GetAllAssemblyChartsRecursive(Brarovo.Data.AssemblyChart assemblyChart, Brarovo.Data.AsyncErrorHandler errorHandler, Action<Brarovo.Data.AssemblyChartsTree> resultHandler)
        {
            getAllAssemblyChartsRecursiveCaller.CallAsync<Brarovo.Data.AssemblyChartsTree>(new object[] {assemblyChart}, resultHandler, errorHandler, null);
        }

        public void GetAssemblyChartsIntersection(DateTime? dateFrom, DateTime? dateTo, System.Collections.Generic.List<Brarovo.Data.Product> dishes, Brarovo.Data.AsyncErrorHandler errorHandler, Action<System.Collections.Generic.Dictionary<Brarovo.Data.Product, System.Collections.Generic.ICollection<Brarovo.Data.AssemblyChart>>> resultHandler)
        {
            getAssemblyChartsIntersectionCaller.CallAsync<System.Collections.Generic.Dictionary<Brarovo.Data.Product, System.Collections.Generic.ICollection<Brarovo.Data.AssemblyChart>>>(new object[] {dateFrom, dateTo, dishes}, resultHandler, errorHandler, null);
        }

        public void GetAssemblyChartsTree(DateTime? dateFrom, System.Collections.Generic.List<Brarovo.Data.Product> products, Brarovo.Data.DepartmentEntity department, Brarovo.Data.AsyncErrorHandler errorHandler, Action<System.Collections.Generic.Dictionary<Brarovo.Data.Product, Brarovo.Data.AssemblyChartsTree>> resultHandler)
        {
            getAssemblyChartsTreeCaller.CallAsync<System.Collections.Generic.Dictionary<Brarovo.Data.Product, Brarovo.Data.AssemblyChartsTree>>(new object[] {dateFrom, products, department}, resultHandler, errorHandler, null);
        }

        /// <summary>
        /// The handler receives one current chart per product in the set.
        /// </summary>
        public void GetCurrentAssemblyChartForProducts(System.Collections.Generic.HashSet<Brarovo.Data.Product> products, Brarovo.Data.AsyncErrorHandler errorHandler, Action<System.Collections.Generic.Dictionary<Brarovo.Data.Product, Brarovo.Data.AssemblyChart>> resultHandler)
        {
            getCurrentAssemblyChartForProductsCaller.CallAsync<System.Collections.Generic.Dictionary<Brarovo.Data.Product, Brarovo.Data.AssemblyChart>>(new object[] {products}, resultHandler, errorHandler, null);
        }

        public void GetLoadedAssemblyCharts(System.Collections.Generic.List<Brarovo.Data.Product> dishes, Brarovo.Data.AsyncErrorHandler errorHandler, Action<System.Collections.Generic.Dictionary<Brarovo.Data.Product, System.Collections.Generic.ICollection<Brarovo.Data.AssemblyChart>>> resultHandler)
        {
            getLoadedAssemblyChartsCaller.CallAsync<System.Collections.Generic.Dictionary<Brarovo.Data.Product, System.Collections.Generic.ICollection<Brarovo.Data.AssemblyChart>>>(new object[] {dishes}, resultHandler, errorHandler, null);
        }

        /// <summary>
        /// Even with no inputs, an empty array is still passed so that CallAsync gets the same
        /// argument shape as in the other overloads.
        /// </summary>
        public void IsAssemblyChartsEditable(Brarovo.Data.AsyncErrorHandler errorHandler, Action<bool> resultHandler)
        {
            isAssemblyChartsEditableCaller.CallAsync<bool>(new object[] { }, resultHandler, errorHandler, null);
        }

        /// <summary>
        /// The handler receives the AssemblyChartSaveResult, and the overwrite flag is sent exactly
        /// as given.
        /// </summary>
        public void SaveAssemblyChart(Brarovo.Data.AssemblyChart chart, bool overwrite, Brarovo.Data.AsyncErrorHandler errorHandler, Action<Brarovo.Data.AssemblyChartSaveResult> resultHandler)
        {
            saveAssemblyChartCaller.CallAsync<Brarovo.Data.AssemblyChartSaveResult>(new object[] {chart, overwrite}, resultHandler, errorHandler, null);
        }

        /// <summary>
        /// The second void operation: like DeleteAssemblyChart, it uses the non-generic CallAsync
        /// with a plain Action handler.
        /// </summary>
        public void SaveAssemblyChartList(System.Collections.Generic.ICollection<Brarovo.Data.AssemblyChart> charts, Brarovo.Data.AsyncErrorHandler errorHandler, Action resultHandler)
        {
            saveAssemblyChartListCaller.CallAsync(new object[] {charts}, resultHandler, errorHandler, null);
        }

        /// <summary>
        /// Task form of the delete. The Task is typed to object because there is no result, and
        /// asyncState and requestTimeout go unchanged to Call.
        /// </summary>
        public Task<object> DeleteAssemblyChart(Guid? chartId, object asyncState, TimeSpan? requestTimeout = null)
        {
            return deleteAssemblyChartCaller.Call<object>(new object[] {chartId}, asyncState, requestTimeout);
        }

        public Task<System.Collections.Generic.Dictionary<Brarovo.Data.Product, System.Collections.Generic.ICollection<Brarovo.Data.AssemblyChart>>> GetAllAssemblyCharts(DateTime? dateFrom, Brarovo.Data.DepartmentEntity department, object asyncState, TimeSpan? requestTimeout = null)
        {
            return getAllAssemblyChartsCaller.Call<System.Collections.Generic.Dictionary<Brarovo.Data.Product, System.Collections.Generic.ICollection<Brarovo.Data.AssemblyChart>>>(new object[] {dateFrom, department}, asyncState, requestTimeout);
        }

        public Task<System.Collections.Generic.Dictionary<Brarovo.Data.AssemblyChart, Brarovo.Data.AssemblyChartVersionWarning>> GetAllAssemblyChartsForProduct(Brarovo.Data.Product product, object asyncState, TimeSpan? requestTimeout = null)
        {
            return getAllAssemblyChartsForProductCaller.Call<System.Collections.Generic.Dictionary<Brarovo.Data.AssemblyChart, Brarovo.Data.AssemblyChartVersionWarning>>(new object[] {product}, asyncState, requestTimeout);
        }

        public Task<System.Collections.Generic.Dictionary<Brarovo.Data.Product, System.Collections.Generic.ICollection<Brarovo.Data.AssemblyChart>>> GetAllAssemblyChartsForProducts(DateTime? dateFrom, System.Collections.Generic.List<Brarovo.Data.Product> products, object asyncState, TimeSpan? requestTimeout = null)
        {
            return getAllAssemblyChartsForProductsCaller.Call<System.Collections.Generic.Dictionary<Brarovo.Data.Product, System.Collections.Generic.ICollection<Brarovo.Data.AssemblyChart>>>(new object[] {dateFrom, products}, asyncState, requestTimeout);
        }

        /// <summary>
        /// Task form returning the AssemblyChartsTree, with the optional timeout left null unless
        /// given.
        /// </summary>
        public Task<Brarovo.Data.AssemblyChartsTree> GetAllAssemblyChartsRecursive(Brarovo.Data.AssemblyChart assemblyChart, object asyncState, TimeSpan? requestTimeout = null)
        {
            return getAllAssemblyChartsRecursiveCaller.Call<Brarovo.Data.AssemblyChartsTree>(new object[] {assemblyChart}, asyncState, requestTimeout);
        }

        public Task<System.Collections.Generic.Dictionary<Brarovo.Data.Product, System.Collections.Generic.ICollection<Brarovo.Data.AssemblyChart>>> GetAssemblyChartsIntersection(DateTime? dateFrom, DateTime? dateTo, System.Collections.Generic.List<Brarovo.Data.Product> dishes, object asyncState, TimeSpan? requestTimeout = null)
        {
            return getAssemblyChartsIntersectionCaller.Call<System.Collections.Generic.Dictionary<Brarovo.Data.Product, System.Collections.Generic.ICollection<Brarovo.Data.AssemblyChart>>>(new object[] {dateFrom, dateTo, dishes}, asyncState, requestTimeout);
        }

        /// <summary>
        /// Task form of the tree query. The array order is dateFrom, products, department, the same
        /// as in the other two overloads.
        /// </summary>
        public Task<System.Collections.Generic.Dictionary<Brarovo.Data.Product, Brarovo.Data.AssemblyChartsTree>> GetAssemblyChartsTree(DateTime? dateFrom, System.Collections.Generic.List<Brarovo.Data.Product> products, Brarovo.Data.DepartmentEntity department, object asyncState, TimeSpan? requestTimeout = null)
        {
            return getAssemblyChartsTreeCaller.Call<System.Collections.Generic.Dictionary<Brarovo.Data.Product, Brarovo.Data.AssemblyChartsTree>>(new object[] {dateFrom, products, department}, asyncState, requestTimeout);
        }

        public Task<System.Collections.Generic.Dictionary<Brarovo.Data.Product, Brarovo.Data.AssemblyChart>> GetCurrentAssemblyChartForProducts(System.Collections.Generic.HashSet<Brarovo.Data.Product> products, object asyncState, TimeSpan? requestTimeout = null)
        {
            return getCurrentAssemblyChartForProductsCaller.Call<System.Collections.Generic.Dictionary<Brarovo.Data.Product, Brarovo.Data.AssemblyChart>>(new object[] {products}, asyncState, requestTimeout);
        }

        public Task<System.Collections.Generic.Dictionary<Brarovo.Data.Product, System.Collections.Generic.ICollection<Brarovo.Data.AssemblyChart>>> GetLoadedAssemblyCharts(System.Collections.Generic.List<Brarovo.Data.Product> dishes, object asyncState, TimeSpan? requestTimeout = null)
        {
            return getLoadedAssemblyChartsCaller.Call<System.Collections.Generic.Dictionary<Brarovo.Data.Product, System.Collections.Generic.ICollection<Brarovo.Data.AssemblyChart>>>(new object[] {dishes}, asyncState, requestTimeout);
        }

        public Task<bool> IsAssemblyChartsEditable(object asyncState, TimeSpan? requestTimeout = null)
        {
            // Task form of the editability check, again with an empty argument array.
            return isAssemblyChartsEditableCaller.Call<bool>(new object[] { }, asyncState, requestTimeout);
        }

        public Task<Brarovo.Data.AssemblyChartSaveResult> SaveAssemblyChart(Brarovo.Data.AssemblyChart chart, bool overwrite, object asyncState, TimeSpan? requestTimeout = null)
        {
            // Task form of the single save, passing chart and overwrite in their registered order.
            return saveAssemblyChartCaller.Call<Brarovo.Data.AssemblyChartSaveResult>(new object[] {chart, overwrite}, asyncState, requestTimeout);
        }

        public Task<object> SaveAssemblyChartList(System.Collections.Generic.ICollection<Brarovo.Data.AssemblyChart> charts, object asyncState, TimeSpan? requestTimeout = null)
        {
            // Task form of the list save, typed to object because the operation returns nothing.
            return saveAssemblyChartListCaller.Call<object>(new object[] {charts}, asyncState, requestTimeout);
        }
    }
}
