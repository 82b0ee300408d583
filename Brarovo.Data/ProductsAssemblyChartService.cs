namespace Brarovo.Data {
	/// <summary>
	/// Thin client proxy for the "productCharts" remote service. Each remote method has one caller,
	/// built once in the constructor. That caller is shared by three public forms: a deferred
	/// IServiceMethodCall, a callback form and a Task form. A change to a remote method's arguments
	/// therefore has to be made in the constructor and in all three overloads.
	/// </summary>
	internal class ProductsAssemblyChartService : IProductsAssemblyChartService {
		/// <summary>
		/// Callers are readonly and assigned only in the constructor, so every overload of a method
		/// talks to the same configured caller for the lifetime of the service.
		/// </summary>
		private readonly RemoteMethodCaller deleteAssemblyChartCaller;
		
		private readonly RemoteMethodCaller getAllAssemblyChartsCaller;

		private readonly RemoteMethodCaller getAllAssemblyChartsForProductCaller;

		private readonly RemoteMethodCaller getAllAssemblyChartsForProductsCaller;

		private readonly RemoteMethodCaller getAllAssemblyChartsRecursiveCaller;

		private readonly RemoteMethodCaller getAssemblyChartsIntersectionCaller;

		private readonly RemoteMethodCaller getAssemblyChartsTreeCaller;

		private readonly RemoteMethodCaller getCurrentAssemblyChartForProductsCaller;

		private readonly RemoteMethodCaller getLoadedAssemblyChartsCaller;

		private readonly RemoteMethodCaller isAssemblyChartsEditableCaller;

		private readonly RemoteMethodCaller saveAssemblyChartCaller;

		private readonly RemoteMethodCaller saveAssemblyChartListCaller;
		
		/// <summary>
		/// Registers each remote method under the "productCharts" service name, with its arguments
		/// in a fixed order. Every call site below builds a positional object array in exactly this
		/// order. Reordering, adding or removing an AddArg without doing the same in all three
		/// overloads would send values under the wrong argument names or types.
		/// </summary>
		internal ProductsAssemblyChartService() {
			// The method name string must match the remote side exactly. It is not checked against
			// anything here, so a typo only surfaces when the call is made.
			deleteAssemblyChartCaller = new RemoteMethodCaller("productCharts", "deleteAssemblyChart");
			// Declared as nullable Guid so that a null id can be passed through. The existing
			// documentation says a null id makes the delete do nothing.
			deleteAssemblyChartCaller.AddArg("chartId", typeof(System.Nullable<System.Guid>));

			getAllAssemblyChartsCaller = new RemoteMethodCaller("productCharts", "getAllAssemblyCharts");
			// The first argument is dateFrom and the second is department. GetAllAssemblyCharts
			// passes them in that same order in every overload.
			getAllAssemblyChartsCaller.AddArg("dateFrom", typeof(System.Nullable<System.DateTime>));
			getAllAssemblyChartsCaller.AddArg("department", typeof(DepartmentEntity));

			getAllAssemblyChartsForProductCaller = new RemoteMethodCaller("productCharts", "getAllAssemblyChartsForProduct");
			// This is the only chart query keyed by a single product rather than a collection.
			getAllAssemblyChartsForProductCaller.AddArg("product", typeof(Product));

			getAllAssemblyChartsForProductsCaller = new RemoteMethodCaller("productCharts", "getAllAssemblyChartsForProducts");
			// Here dateFrom comes before the product list. The order differs from
			// GetAssemblyChartsTree below, which also adds a department last.
			getAllAssemblyChartsForProductsCaller.AddArg("dateFrom", typeof(System.Nullable<System.DateTime>));
			getAllAssemblyChartsForProductsCaller.AddArg("products", typeof(System.Collections.Generic.List<Product>));

			getAllAssemblyChartsRecursiveCaller = new RemoteMethodCaller("productCharts", "getAllAssemblyChartsRecursive");
			// The argument is a whole chart, not a product, because the walk starts from that
			// chart's modifiers.
			getAllAssemblyChartsRecursiveCaller.AddArg("assemblyChart", typeof(AssemblyChart));

			getAssemblyChartsIntersectionCaller = new RemoteMethodCaller("productCharts", "getAssemblyChartsIntersection");
			// Both ends of the period are nullable and are registered in from, to order. Swapping
			// them at a call site would not be caught by the compiler, since both have the same
			// type.
			getAssemblyChartsIntersectionCaller.AddArg("dateFrom", typeof(System.Nullable<System.DateTime>));
			getAssemblyChartsIntersectionCaller.AddArg("dateTo", typeof(System.Nullable<System.DateTime>));
			getAssemblyChartsIntersectionCaller.AddArg("dishes", typeof(System.Collections.Generic.List<Product>));

			getAssemblyChartsTreeCaller = new RemoteMethodCaller("productCharts", "getAssemblyChartsTree");
			getAssemblyChartsTreeCaller.AddArg("dateFrom", typeof(System.Nullable<System.DateTime>));
			getAssemblyChartsTreeCaller.AddArg("products", typeof(System.Collections.Generic.List<Product>));
			// department is registered third, after dateFrom and products. The tree overloads pass
			// exactly three values in this order.
			getAssemblyChartsTreeCaller.AddArg("department", typeof(DepartmentEntity));

			getCurrentAssemblyChartForProductsCaller = new RemoteMethodCaller("productCharts", "getCurrentAssemblyChartForProducts");
			// Registered as HashSet rather than List. The declared type is given to the caller
			// here, so passing a different collection type from a call site would not match this
			// registration.
			getCurrentAssemblyChartForProductsCaller.AddArg("products", typeof(System.Collections.Generic.HashSet<Product>));

			getLoadedAssemblyChartsCaller = new RemoteMethodCaller("productCharts", "getLoadedAssemblyCharts");
			getLoadedAssemblyChartsCaller.AddArg("dishes", typeof(System.Collections.Generic.List<Product>));

			// No AddArg calls, because this remote method takes no arguments. Its call sites pass
			// an empty object array to match.
			isAssemblyChartsEditableCaller = new RemoteMethodCaller("productCharts", "isAssemblyChartsEditable");

			saveAssemblyChartCaller = new RemoteMethodCaller("productCharts", "saveAssemblyChart");
			saveAssemblyChartCaller.AddArg("chart", typeof(AssemblyChart));
			// overwrite is a plain bool, so it is always sent. The documentation describes true as
			// replacing the latest version of the chart and false as creating a new version from
			// the given chart.
			saveAssemblyChartCaller.AddArg("overwrite", typeof(bool));

			saveAssemblyChartListCaller = new RemoteMethodCaller("productCharts", "saveAssemblyChartList");
			// Registered as ICollection, the broadest collection type used in this class. Any
			// collection of charts matches the declared parameter.
			saveAssemblyChartListCaller.AddArg("charts", typeof(System.Collections.Generic.ICollection<AssemblyChart>));
		}

		/// <summary>
		/// Метод, удаляющий данную технологическую карту из БД.
		/// </summary>
		/// <param name="chartId">Ид. технологической карты, которую нужно удалить. Если равен null, то ничего не происходит.</param>
		public IServiceMethodCall<object> DeleteAssemblyChart(System.Nullable<System.Guid> chartId) {
			// Deferred form. It only creates the call object; nothing runs here. The result type
			// is object because the remote delete returns no useful value.
			return deleteAssemblyChartCaller.CreateCall<object>(new object[]{chartId});
		}

		/// <summary>
		/// Возвращает список всех технологических карт (аналог «чтения из файла») начиная с указанной даты.
		/// </summary>
		/// <param name="dateFrom">начальная дата (дата, начиная с которой ытаскиваются карты). Если null, то делается попытка извлечь все карточки.</param>
		/// <returns>словарь [блюдо - [карта]]</returns>
		public IServiceMethodCall<System.Collections.Generic.Dictionary<Product, System.Collections.Generic.ICollection<AssemblyChart>>> GetAllAssemblyCharts(System.Nullable<System.DateTime> dateFrom, DepartmentEntity department) {
			// The array must stay {dateFrom, department}, matching the constructor registration.
			// The result maps each dish to its collection of charts.
			return getAllAssemblyChartsCaller.CreateCall<System.Collections.Generic.Dictionary<Product, System.Collections.Generic.ICollection<AssemblyChart>>>(new object[]{dateFrom, department});
		}

		/// <summary>
		/// Возвращает список всех технологических карт (аналог «чтения из файла») для заданного блюда.
		/// </summary>
		/// <param name="product">блюдо, для которого нужно вытащить карты.</param>
		/// <returns>словарь [карта - предупреждение о версии карты. Если карта загружена из базы, то это будет объект "none"]</returns>
		public IServiceMethodCall<System.Collections.Generic.Dictionary<AssemblyChart, AssemblyChartVersionWarning>> GetAllAssemblyChartsForProduct(Product product) {
			// The result is keyed by chart, not by product. Each value is the version warning for
			// that chart.
			return getAllAssemblyChartsForProductCaller.CreateCall<System.Collections.Generic.Dictionary<AssemblyChart, AssemblyChartVersionWarning>>(new object[]{product});
		}

		/// <summary>
		/// Возвращает список всех технологических карт (аналог «чтения из файла») для заданных блюд.
		/// </summary>
		/// <param name="dateFrom">Дата, соответствующая изменениям в загружаемых картах.</param>
		/// <param name="products">блюда, для котрых нужно вытащить карты</param>
		/// <returns>словарь [блюдо - [карта]]</returns>
		public IServiceMethodCall<System.Collections.Generic.Dictionary<Product, System.Collections.Generic.ICollection<AssemblyChart>>> GetAllAssemblyChartsForProducts(System.Nullable<System.DateTime> dateFrom, System.Collections.Generic.List<Product> products) {
			// The array order {dateFrom, products} mirrors the constructor registration.
			return getAllAssemblyChartsForProductsCaller.CreateCall<System.Collections.Generic.Dictionary<Product, System.Collections.Generic.ICollection<AssemblyChart>>>(new object[]{dateFrom, products});
		}

		/// <summary>
		/// Возвращает список всех технологических карт (аналог «чтения из файла») для всех модификаторов из корневой карты (рекурсивно вниз).
		/// </summary>
		/// <param name="assemblyChart">технологическая карта, с которой начинают рекурсивный поиск (указанного блюда)</param>
		/// <returns>Словарь [id карты - [карта]]</returns>
		public IServiceMethodCall<AssemblyChartsTree> GetAllAssemblyChartsRecursive(AssemblyChart assemblyChart) {
			// Returns an AssemblyChartsTree rather than a dictionary, even though the
			// documentation describes a map.
			return getAllAssemblyChartsRecursiveCaller.CreateCall<AssemblyChartsTree>(new object[]{assemblyChart});
		}

		/// <summary>
		/// Возвращает список технологических карт за указанный период (пересечение - часть открытого периода). Интересуют только карты, появившиеся не ранее чем за два месяца до начала периода.
		/// </summary>
		/// <param name="dateFrom">Начало временного прометка. Если это значение равно null, то извлекаются записи независимо от времени начала действия.</param>
		/// <param name="dateTo">Конец временного промежутка. Если это значение равно null, то извлекаются записи до текущего момента.</param>
		/// <param name="dishes">Список блюд.</param>
		/// <returns>Словарь [блюдо - [карта]].</returns>
		public IServiceMethodCall<System.Collections.Generic.Dictionary<Product, System.Collections.Generic.ICollection<AssemblyChart>>> GetAssemblyChartsIntersection(System.Nullable<System.DateTime> dateFrom, System.Nullable<System.DateTime> dateTo, System.Collections.Generic.List<Product> dishes) {
			// The array order {dateFrom, dateTo, dishes} mirrors the constructor. Both dates are
			// nullable and have the same type, so a swap here would compile silently.
			return getAssemblyChartsIntersectionCaller.CreateCall<System.Collections.Generic.Dictionary<Product, System.Collections.Generic.ICollection<AssemblyChart>>>(new object[]{dateFrom, dateTo, dishes});
		}

		/// <summary>
		/// Возвращает список всех технологических карт (аналог «чтения из файла») c указанной даты действия - одну на начально указанное и вложенные блюда (в т.ч. и рекурсивно вниз)
		/// </summary>
		/// <param name="dateFrom">с какой даты действия карточки</param>
		/// <param name="products">Блюда, для которых нужно найти технологические карты на дату</param>
		/// <returns>Словарь[блюдо - последовательность карт]</returns>
		public IServiceMethodCall<System.Collections.Generic.Dictionary<Product, AssemblyChartsTree>> GetAssemblyChartsTree(System.Nullable<System.DateTime> dateFrom, System.Collections.Generic.List<Product> products, DepartmentEntity department) {
			// Three values in registration order: dateFrom, products, department.
			return getAssemblyChartsTreeCaller.CreateCall<System.Collections.Generic.Dictionary<Product, AssemblyChartsTree>>(new object[]{dateFrom, products, department});
		}

		/// <summary>
		/// Возвращает список текущих технологических карт для указанных блюд.
		/// </summary>
		/// <param name="products">список блюд, для которых нужно вытащить текущие карты</param>
		/// <returns>словарь, где ключ - продукт, значение - [карта] (текущие карта блюда)</returns>
		public IServiceMethodCall<System.Collections.Generic.Dictionary<Product, AssemblyChart>> GetCurrentAssemblyChartForProducts(System.Collections.Generic.HashSet<Product> products) {
			// Each product maps to a single chart here, unlike the other queries, which map to
			// collections.
			return getCurrentAssemblyChartForProductsCaller.CreateCall<System.Collections.Generic.Dictionary<Product, AssemblyChart>>(new object[]{products});
		}

		/// <summary>
		/// Возвращает список всех загруженных технологических карт для указанных блюд
		/// </summary>
		/// <param name="dishes">Блюда, для которых нужно вернуть карты.</param>
		/// <returns>Словарь [блюдо - список карт].</returns>
		public IServiceMethodCall<System.Collections.Generic.Dictionary<Product, System.Collections.Generic.ICollection<AssemblyChart>>> GetLoadedAssemblyCharts(System.Collections.Generic.List<Product> dishes) {
			// Takes no date, unlike most other chart queries; only the dish list is sent.
			return getLoadedAssemblyChartsCaller.CreateCall<System.Collections.Generic.Dictionary<Product, System.Collections.Generic.ICollection<AssemblyChart>>>(new object[]{dishes});
		}

		/// <summary>
		/// Метод, возвращающий возможность редактирования технологических карт
		/// </summary>
		/// <returns>resultHandler - функция, принимающая флаг возможности редактирования технологических карт</returns>
		public IServiceMethodCall<bool> IsAssemblyChartsEditable() {
			// An empty array is passed because no arguments were registered for this method.
			// Passing any values would not match the registration.
			return isAssemblyChartsEditableCaller.CreateCall<bool>(new object[0]);
		}

		/// <summary>
		/// Метод, сохраняющий технологическую карту в БД (и отправляющий её копию в аггрегатор), опционально перезаписывая версию карты.
		/// </summary>
		/// <param name="chart">технологическая карта, которую нужно сохранить</param>
		/// <param name="overwrite"><code>true</code> - перезаписать последнюю версию карты, <code>false</code> - создать новую версию карты на основе данной</param>
		/// <returns>Статус вставки карты.</returns>
		public IServiceMethodCall<AssemblyChartSaveResult> SaveAssemblyChart(AssemblyChart chart, bool overwrite) {
			// The values go in the order {chart, overwrite}. overwrite is boxed into the object
			// array.
			return saveAssemblyChartCaller.CreateCall<AssemblyChartSaveResult>(new object[]{chart, overwrite});
		}

		/// <summary>
		/// Метод, сохраняющий список технологических карт в БД.
		/// </summary>
		/// <param name="charts">список технологических карт, которые нужно сохранить</param>
		public IServiceMethodCall<object> SaveAssemblyChartList(System.Collections.Generic.ICollection<AssemblyChart> charts) {
			// Deferred form with an object result, because the remote save of a list returns
			// nothing useful.
			return saveAssemblyChartListCaller.CreateCall<object>(new object[]{charts});
		}

		/// <summary>
		/// Метод, удаляющий данную технологическую карту из БД.
		/// </summary>
		/// <param name="chartId">Ид. технологической карты, которую нужно удалить. Если равен null, то ничего не происходит.</param>
		/// <param name="errorHandler">Стандартный обработчик ошибок</param>
		/// <param name="resultHandler">Метод, вызываемый по завершении операции</param>
		public void DeleteAssemblyChart(System.Nullable<System.Guid> chartId, AsyncErrorHandler errorHandler, System.Action resultHandler) {
			// Callback form. It uses the non-generic CallAsync because resultHandler is a plain
			// Action with no result. Note the argument order: resultHandler comes before
			// errorHandler in the call, although the method parameters list errorHandler first.
			deleteAssemblyChartCaller.CallAsync(new object[]{chartId}, resultHandler, errorHandler);
		}

		/// <summary>
		/// Возвращает список всех технологических карт (аналог «чтения из файла») начиная с указанной даты.
		/// </summary>
		/// <param name="dateFrom">начальная дата (дата, начиная с которой ытаскиваются карты). Если null, то делается попытка извлечь все карточки.</param>
		/// <param name="errorHandler">Стандартный обработчик ошибок</param>
		/// <param name="resultHandler">Метод, в который посылается результат - словарь [блюдо - [карта]]</param>
		public void GetAllAssemblyCharts(System.Nullable<System.DateTime> dateFrom, DepartmentEntity department, AsyncErrorHandler errorHandler, System.Action<System.Collections.Generic.Dictionary<Product, System.Collections.Generic.ICollection<AssemblyChart>>> resultHandler) {
			// CallAsync takes resultHandler and then errorHandler, the reverse of this method's
			// parameter order. Keep that swap when editing any callback overload.
			getAllAssemblyChartsCaller.CallAsync<System.Collections.Generic.Dictionary<Product, System.Collections.Generic.ICollection<AssemblyChart>>>(new object[]{dateFrom, department}, resultHandler, errorHandler);
		}

		/// <summary>
		/// Возвращает список всех технологических карт (аналог «чтения из файла») для заданного блюда.
		/// </summary>
		/// <param name="product">блюдо, для которого нужно вытащить карты.</param>
		/// <param name="errorHandler">Стандартный обработчик ошибок</param>
		/// <param name="resultHandler">Метод, в который посылается результат - словарь [карта - предупреждение о версии карты. Если карта загружена из базы, то это будет объект "none"]</param>
		public void GetAllAssemblyChartsForProduct(Product product, AsyncErrorHandler errorHandler, System.Action<System.Collections.Generic.Dictionary<AssemblyChart, AssemblyChartVersionWarning>> resultHandler) {
			// The generic argument must equal the type the deferred and Task forms use, so that
			// all three forms decode the same result type.
			getAllAssemblyChartsForProductCaller.CallAsync<System.Collections.Generic.Dictionary<AssemblyChart, AssemblyChartVersionWarning>>(new object[]{product}, resultHandler, errorHandler);
		}

		/// <summary>
		/// Возвращает список всех технологических карт (аналог «чтения из файла») для заданных блюд.
		/// </summary>
		/// <param name="dateFrom">Дата, соответствующая изменениям в загружаемых картах.</param>
		/// <param name="products">блюда, для котрых нужно вытащить карты</param>
		/// <param name="errorHandler">Стандартный обработчик ошибок</param>
		/// <param name="resultHandler">Метод, в который посылается результат - словарь [блюдо - [карта]].</param>
		public void GetAllAssemblyChartsForProducts(System.Nullable<System.DateTime> dateFrom, System.Collections.Generic.List<Product> products, AsyncErrorHandler errorHandler, System.Action<System.Collections.Generic.Dictionary<Product, System.Collections.Generic.ICollection<AssemblyChart>>> resultHandler) {
			// Same {dateFrom, products} order as the other two overloads of this method.
			getAllAssemblyChartsForProductsCaller.CallAsync<System.Collections.Generic.Dictionary<Product, System.Collections.Generic.ICollection<AssemblyChart>>>(new object[]{dateFrom, products}, resultHandler, errorHandler);
		}

		/// <summary>
		/// Возвращает список всех технологических карт (аналог «чтения из файла») для всех модификаторов из корневой карты (рекурсивно вниз).
		/// </summary>
		/// <param name="assemblyChart">технологическая карта, с которой начинают рекурсивный поиск (указанного блюда)</param>
		/// <param name="errorHandler">Стандартный обработчик ошибок</param>
		/// <param name="resultHandler">Метод, в который посылается результат - Словарь [технологическая карта - для каждого вложенного модификатора его список карт].</param>
		public void GetAllAssemblyChartsRecursive(AssemblyChart assemblyChart, AsyncErrorHandler errorHandler, System.Action<AssemblyChartsTree> resultHandler) {
			// The callback receives the same AssemblyChartsTree type the other forms return.
			getAllAssemblyChartsRecursiveCaller.CallAsync<AssemblyChartsTree>(new object[]{assemblyChart}, resultHandler, errorHandler);
		}

		/// <summary>
		/// Возвращает список технологических карт за указанный период (пересечение - часть открытого периода). Интересуют только карты, появившиеся не ранее чем за два месяца до начала периода.
		/// </summary>
		/// <param name="dateFrom">Начало временного прометка. Если это значение равно null, то извлекаются записи независимо от времени начала действия.</param>
		/// <param name="dateTo">Конец временного промежутка. Если это значение равно null, то извлекаются записи до текущего момента.</param>
		/// <param name="dishes">Список блюд.</param>
		/// <param name="errorHandler">Стандартный обработчик ошибок</param>
		/// <param name="resultHandler">Метод, в который посылается результат - словарь [блюдо - [карта]].</param>
		public void GetAssemblyChartsIntersection(System.Nullable<System.DateTime> dateFrom, System.Nullable<System.DateTime> dateTo, System.Collections.Generic.List<Product> dishes, AsyncErrorHandler errorHandler, System.Action<System.Collections.Generic.Dictionary<Product, System.Collections.Generic.ICollection<AssemblyChart>>> resultHandler) {
			// Three positional values, with handlers swapped into result-then-error order.
			getAssemblyChartsIntersectionCaller.CallAsync<System.Collections.Generic.Dictionary<Product, System.Collections.Generic.ICollection<AssemblyChart>>>(new object[]{dateFrom, dateTo, dishes}, resultHandler, errorHandler);
		}

		/// <summary>
		/// Возвращает список всех технологических карт (аналог «чтения из файла») c указанной даты действия - одну на начально указанное и вложенные блюда (в т.ч. и рекурсивно вниз)
		/// </summary>
		/// <param name="dateFrom">с какой даты действия карточки</param>
		/// <param name="products">Блюда, для которых нужно найти технологические карты на дату</param>
		/// <param name="errorHandler">Стандартный обработчик ошибок</param>
		/// <param name="resultHandler">Метод с результатом - Словарь[блюдо - последовательность карт]</param>
		public void GetAssemblyChartsTree(System.Nullable<System.DateTime> dateFrom, System.Collections.Generic.List<Product> products, DepartmentEntity department, AsyncErrorHandler errorHandler, System.Action<System.Collections.Generic.Dictionary<Product, AssemblyChartsTree>> resultHandler) {
			// The department value is passed third, after products, matching the constructor.
			getAssemblyChartsTreeCaller.CallAsync<System.Collections.Generic.Dictionary<Product, AssemblyChartsTree>>(new object[]{dateFrom, products, department}, resultHandler, errorHandler);
		}

		/// <summary>
		/// Возвращает список текущих технологических карт для указанных блюд.
		/// </summary>
		/// <param name="products">список блюд, для которых нужно вытащить текущие карты</param>
		/// <param name="errorHandler">Стандартный обработчик ошибок</param>
		/// <param name="resultHandler">словарь, где ключ - продукт, значение - [карта] (текущие карта блюда)</param>
		public void GetCurrentAssemblyChartForProducts(System.Collections.Generic.HashSet<Product> products, AsyncErrorHandler errorHandler, System.Action<System.Collections.Generic.Dictionary<Product, AssemblyChart>> resultHandler) {
			// The HashSet parameter is forwarded unchanged, matching the HashSet registration.
			getCurrentAssemblyChartForProductsCaller.CallAsync<System.Collections.Generic.Dictionary<Product, AssemblyChart>>(new object[]{products}, resultHandler, errorHandler);
		}

		/// <summary>
		/// Возвращает список всех загруженных технологических карт для указанных блюд
		/// </summary>
		/// <param name="dishes">Блюда, для которых нужно вернуть карты.</param>
		/// <param name="errorHandler">Стандартный обработчик ошибок</param>
		/// <param name="resultHandler">Метод, в который отправляется результат - Словарь [блюдо - список карт].</param>
		public void GetLoadedAssemblyCharts(System.Collections.Generic.List<Product> dishes, AsyncErrorHandler errorHandler, System.Action<System.Collections.Generic.Dictionary<Product, System.Collections.Generic.ICollection<AssemblyChart>>> resultHandler) {
			// Only the dish list is sent.
			getLoadedAssemblyChartsCaller.CallAsync<System.Collections.Generic.Dictionary<Product, System.Collections.Generic.ICollection<AssemblyChart>>>(new object[]{dishes}, resultHandler, errorHandler);
		}

		/// <summary>
		/// Метод, возвращающий возможность редактирования технологических карт
		/// </summary>
		/// <param name="errorHandler">Стандартный обработчик ошибок</param>
		/// <param name="resultHandler">функция, принимающая флаг возможности редактирования технологических карт</param>
		public void IsAssemblyChartsEditable(AsyncErrorHandler errorHandler, System.Action<bool> resultHandler) {
			// An empty argument array, as in the other overloads of this parameterless method.
			isAssemblyChartsEditableCaller.CallAsync<bool>(new object[0], resultHandler, errorHandler);
		}

		/// <summary>
		/// Метод, сохраняющий технологическую карту в БД (и отправляющий её копию в аггрегатор), опционально перезаписывая версию карты.
		/// </summary>
		/// <param name="chart">технологическая карта, которую нужно сохранить</param>
		/// <param name="overwrite"><code>true</code> - перезаписать последнюю версию карты, <code>false</code> - создать новую версию карты на основе данной</param>
		/// <param name="errorHandler">Стандартный обработчик ошибок</param>
		/// <param name="resultHandler">Collection of overwritten charts.</param>
		public void SaveAssemblyChart(AssemblyChart chart, bool overwrite, AsyncErrorHandler errorHandler, System.Action<AssemblyChartSaveResult> resultHandler) {
			// The array order {chart, overwrite} is the same in all three overloads.
			saveAssemblyChartCaller.CallAsync<AssemblyChartSaveResult>(new object[]{chart, overwrite}, resultHandler, errorHandler);
		}

		/// <summary>
		/// Метод, сохраняющий список технологических карт в БД.
		/// </summary>
		/// <param name="charts">список технологических карт, которые нужно сохранить</param>
		/// <param name="errorHandler">Стандартный обработчик ошибок</param>
		/// <param name="resultHandler">Метод, вызываемый по завершении операции</param>
		public void SaveAssemblyChartList(System.Collections.Generic.ICollection<AssemblyChart> charts, AsyncErrorHandler errorHandler, System.Action resultHandler) {
			// Non-generic CallAsync, because the completion handler takes no result.
			saveAssemblyChartListCaller.CallAsync(new object[]{charts}, resultHandler, errorHandler);
		}

		/// <summary>
		/// Метод, удаляющий данную технологическую карту из БД.
		/// </summary>
		/// <param name="chartId">Ид. технологической карты, которую нужно удалить. Если равен null, то ничего не происходит.</param>
		/// <param name="asyncState">Пользовательский объект дополнительной информации, возвращаемый свойством <see cref="System.IAsyncResult.AsyncState"/>.</param>
		/// <param name="requestTimeout">Максимальное время ожидания завершения операции на сервере. Если не указано (<c>null</c>), то используется значение по умолчанию.</param>
		public System.Threading.Tasks.Task<object> DeleteAssemblyChart(System.Nullable<System.Guid> chartId, object asyncState, System.Nullable<System.TimeSpan> requestTimeout = default) {
			// Task form. asyncState is passed through for IAsyncResult.AsyncState. requestTimeout
			// defaults to null, which the documentation says means the default timeout.
			return deleteAssemblyChartCaller.Call<object>(new object[]{chartId}, asyncState, requestTimeout);
		}

		/// <summary>
		/// Возвращает список всех технологических карт (аналог «чтения из файла») начиная с указанной даты.
		/// </summary>
		/// <param name="dateFrom">начальная дата (дата, начиная с которой ытаскиваются карты). Если null, то делается попытка извлечь все карточки.</param>
		/// <param name="asyncState">Пользовательский объект дополнительной информации, возвращаемый свойством <see cref="System.IAsyncResult.AsyncState"/>.</param>
		/// <param name="requestTimeout">Максимальное время ожидания завершения операции на сервере. Если не указано (<c>null</c>), то используется значение по умолчанию.</param>
		/// <returns>словарь [блюдо - [карта]]</returns>
		public System.Threading.Tasks.Task<System.Collections.Generic.Dictionary<Product, System.Collections.Generic.ICollection<AssemblyChart>>> GetAllAssemblyCharts(System.Nullable<System.DateTime> dateFrom, DepartmentEntity department, object asyncState, System.Nullable<System.TimeSpan> requestTimeout = default) {
			// Task form of the date and department query. Arguments follow registration order, and
			// state and timeout are appended after them.
			return getAllAssemblyChartsCaller.Call<System.Collections.Generic.Dictionary<Product, System.Collections.Generic.ICollection<AssemblyChart>>>(new object[]{dateFrom, department}, asyncState, requestTimeout);
		}

		/// <summary>
		/// Возвращает список всех технологических карт (аналог «чтения из файла») для заданного блюда.
		/// </summary>
		/// <param name="product">блюдо, для которого нужно вытащить карты.</param>
		/// <param name="asyncState">Пользовательский объект дополнительной информации, возвращаемый свойством <see cref="System.IAsyncResult.AsyncState"/>.</param>
		/// <param name="requestTimeout">Максимальное время ожидания завершения операции на сервере. Если не указано (<c>null</c>), то используется значение по умолчанию.</param>
		/// <returns>словарь [карта - предупреждение о версии карты. Если карта загружена из базы, то это будет объект "none"]</returns>
		public System.Threading.Tasks.Task<System.Collections.Generic.Dictionary<AssemblyChart, AssemblyChartVersionWarning>> GetAllAssemblyChartsForProduct(Product product, object asyncState, System.Nullable<System.TimeSpan> requestTimeout = default) {
			// The result type matches the other two forms: chart mapped to version warning.
			return getAllAssemblyChartsForProductCaller.Call<System.Collections.Generic.Dictionary<AssemblyChart, AssemblyChartVersionWarning>>(new object[]{product}, asyncState, requestTimeout);
		}

		/// <summary>
		/// Возвращает список всех технологических карт (аналог «чтения из файла») для заданных блюд.
		/// </summary>
		/// <param name="dateFrom">Дата, соответствующая изменениям в загружаемых картах.</param>
		/// <param name="products">блюда, для котрых нужно вытащить карты</param>
		/// <param name="asyncState">Пользовательский объект дополнительной информации, возвращаемый свойством <see cref="System.IAsyncResult.AsyncState"/>.</param>
		/// <param name="requestTimeout">Максимальное время ожидания завершения операции на сервере. Если не указано (<c>null</c>), то используется значение по умолчанию.</param>
		/// <returns>словарь [блюдо - [карта]]</returns>
		public System.Threading.Tasks.Task<System.Collections.Generic.Dictionary<Product, System.Collections.Generic.ICollection<AssemblyChart>>> GetAllAssemblyChartsForProducts(System.Nullable<System.DateTime> dateFrom, System.Collections.Generic.List<Product> products, object asyncState, System.Nullable<System.TimeSpan> requestTimeout = default) {
			// Same argument order as the constructor registration.
			return getAllAssemblyChartsForProductsCaller.Call<System.Collections.Generic.Dictionary<Product, System.Collections.Generic.ICollection<AssemblyChart>>>(new object[]{dateFrom, products}, asyncState, requestTimeout);
		}

		/// <summary>
		/// Возвращает список всех технологических карт (аналог «чтения из файла») для всех модификаторов из корневой карты (рекурсивно вниз).
		/// </summary>
		/// <param name="assemblyChart">технологическая карта, с которой начинают рекурсивный поиск (указанного блюда)</param>
		/// <param name="asyncState">Пользовательский объект дополнительной информации, возвращаемый свойством <see cref="System.IAsyncResult.AsyncState"/>.</param>
		/// <param name="requestTimeout">Максимальное время ожидания завершения операции на сервере. Если не указано (<c>null</c>), то используется значение по умолчанию.</param>
		/// <returns>Словарь [id карты - [карта]]</returns>
		public System.Threading.Tasks.Task<AssemblyChartsTree> GetAllAssemblyChartsRecursive(AssemblyChart assemblyChart, object asyncState, System.Nullable<System.TimeSpan> requestTimeout = default) {
			// The Task result is AssemblyChartsTree, like the other forms.
			return getAllAssemblyChartsRecursiveCaller.Call<AssemblyChartsTree>(new object[]{assemblyChart}, asyncState, requestTimeout);
		}

		/// <summary>
		/// Возвращает список технологических карт за указанный период (пересечение - часть открытого периода). Интересуют только карты, появившиеся не ранее чем за два месяца до начала периода.
		/// </summary>
		/// <param name="dateFrom">Начало временного прометка. Если это значение равно null, то извлекаются записи независимо от времени начала действия.</param>
		/// <param name="dateTo">Конец временного промежутка. Если это значение равно null, то извлекаются записи до текущего момента.</param>
		/// <param name="dishes">Список блюд.</param>
		/// <param name="asyncState">Пользовательский объект дополнительной информации, возвращаемый свойством <see cref="System.IAsyncResult.AsyncState"/>.</param>
		/// <param name="requestTimeout">Максимальное время ожидания завершения операции на сервере. Если не указано (<c>null</c>), то используется значение по умолчанию.</param>
		/// <returns>Словарь [блюдо - [карта]].</returns>
		public System.Threading.Tasks.Task<System.Collections.Generic.Dictionary<Product, System.Collections.Generic.ICollection<AssemblyChart>>> GetAssemblyChartsIntersection(System.Nullable<System.DateTime> dateFrom, System.Nullable<System.DateTime> dateTo, System.Collections.Generic.List<Product> dishes, object asyncState, System.Nullable<System.TimeSpan> requestTimeout = default) {
			// The period ends are passed as {dateFrom, dateTo}. A null in either is forwarded as
			// null.
			return getAssemblyChartsIntersectionCaller.Call<System.Collections.Generic.Dictionary<Product, System.Collections.Generic.ICollection<AssemblyChart>>>(new object[]{dateFrom, dateTo, dishes}, asyncState, requestTimeout);
		}

		/// <summary>
		/// Возвращает список всех технологических карт (аналог «чтения из файла») c указанной даты действия - одну на начально указанное и вложенные блюда (в т.ч. и рекурсивно вниз)
		/// </summary>
		/// <param name="dateFrom">с какой даты действия карточки</param>
		/// <param name="products">Блюда, для которых нужно найти технологические карты на дату</param>
		/// <param name="asyncState">Пользовательский объект дополнительной информации, возвращаемый свойством <see cref="System.IAsyncResult.AsyncState"/>.</param>
		/// <param name="requestTimeout">Максимальное время ожидания завершения операции на сервере. Если не указано (<c>null</c>), то используется значение по умолчанию.</param>
		/// <returns>Словарь[блюдо - последовательность карт]</returns>
		public System.Threading.Tasks.Task<System.Collections.Generic.Dictionary<Product, AssemblyChartsTree>> GetAssemblyChartsTree(System.Nullable<System.DateTime> dateFrom, System.Collections.Generic.List<Product> products, DepartmentEntity department, object asyncState, System.Nullable<System.TimeSpan> requestTimeout = default) {
			// Three values in registration order, followed by state and timeout.
			return getAssemblyChartsTreeCaller.Call<System.Collections.Generic.Dictionary<Product, AssemblyChartsTree>>(new object[]{dateFrom, products, department}, asyncState, requestTimeout);
		}

		/// <summary>
		/// Возвращает список текущих технологических карт для указанных блюд.
		/// </summary>
		/// <param name="products">список блюд, для которых нужно вытащить текущие карты</param>
		/// <param name="asyncState">Пользовательский объект дополнительной информации, возвращаемый свойством <see cref="System.IAsyncResult.AsyncState"/>.</param>
		/// <param name="requestTimeout">Максимальное время ожидания завершения операции на сервере. Если не указано (<c>null</c>), то используется значение по умолчанию.</param>
		/// <returns>словарь, где ключ - продукт, значение - [карта] (текущие карта блюда)</returns>
		public System.Threading.Tasks.Task<System.Collections.Generic.Dictionary<Product, AssemblyChart>> GetCurrentAssemblyChartForProducts(System.Collections.Generic.HashSet<Product> products, object asyncState, System.Nullable<System.TimeSpan> requestTimeout = default) {
			// The HashSet is forwarded unchanged.
			return getCurrentAssemblyChartForProductsCaller.Call<System.Collections.Generic.Dictionary<Product, AssemblyChart>>(new object[]{products}, asyncState, requestTimeout);
		}

		/// <summary>
		/// Возвращает список всех загруженных технологических карт для указанных блюд
		/// </summary>
		/// <param name="dishes">Блюда, для которых нужно вернуть карты.</param>
		/// <param name="asyncState">Пользовательский объект дополнительной информации, возвращаемый свойством <see cref="System.IAsyncResult.AsyncState"/>.</param>
		/// <param name="requestTimeout">Максимальное время ожидания завершения операции на сервере. Если не указано (<c>null</c>), то используется значение по умолчанию.</param>
		/// <returns>Словарь [блюдо - список карт].</returns>
		public System.Threading.Tasks.Task<System.Collections.Generic.Dictionary<Product, System.Collections.Generic.ICollection<AssemblyChart>>> GetLoadedAssemblyCharts(System.Collections.Generic.List<Product> dishes, object asyncState, System.Nullable<System.TimeSpan> requestTimeout = default) {
			// Only the dish list is sent as an argument.
			return getLoadedAssemblyChartsCaller.Call<System.Collections.Generic.Dictionary<Product, System.Collections.Generic.ICollection<AssemblyChart>>>(new object[]{dishes}, asyncState, requestTimeout);
		}

		/// <summary>
		/// Метод, возвращающий возможность редактирования технологических карт
		/// </summary>
		/// <param name="asyncState">Пользовательский объект дополнительной информации, возвращаемый свойством <see cref="System.IAsyncResult.AsyncState"/>.</param>
		/// <param name="requestTimeout">Максимальное время ожидания завершения операции на сервере. Если не указано (<c>null</c>), то используется значение по умолчанию.</param>
		/// <returns>функция, принимающая флаг возможности редактирования технологических карт</returns>
		public System.Threading.Tasks.Task<bool> IsAssemblyChartsEditable(object asyncState, System.Nullable<System.TimeSpan> requestTimeout = default) {
			// Empty argument array with state and timeout. The result is the editability flag.
			return isAssemblyChartsEditableCaller.Call<bool>(new object[0], asyncState, requestTimeout);
		}

		/// <summary>
		/// Метод, сохраняющий технологическую карту в БД (и отправляющий её копию в аггрегатор), опционально перезаписывая версию карты.
		/// </summary>
		/// <param name="chart">технологическая карта, которую нужно сохранить</param>
		/// <param name="overwrite"><code>true</code> - перезаписать последнюю версию карты, <code>false</code> - создать новую версию карты на основе данной</param>
		/// <param name="asyncState">Пользовательский объект дополнительной информации, возвращаемый свойством <see cref="System.IAsyncResult.AsyncState"/>.</param>
		/// <param name="requestTimeout">Максимальное время ожидания завершения операции на сервере. Если не указано (<c>null</c>), то используется значение по умолчанию.</param>
		/// <returns>Объект, представляющий результат выполнения операции (в зависимости от overwrite): - если overwrite = true:  {Collection of overwritten charts}  - если overwrite = false:  {List of result versions (including changed one)}   Если на сервере отключено сохранение в агрегаторе, то вернется пустой список/копия сохраняемой карты.</returns>
		public System.Threading.Tasks.Task<AssemblyChartSaveResult> SaveAssemblyChart(AssemblyChart chart, bool overwrite, object asyncState, System.Nullable<System.TimeSpan> requestTimeout = default) {
			// The returned AssemblyChartSaveResult depends on overwrite, as the documentation
			// above describes.
			return saveAssemblyChartCaller.Call<AssemblyChartSaveResult>(new object[]{chart, overwrite}, asyncState, requestTimeout);
		}

		/// <summary>
		/// Метод, сохраняющий список технологических карт в БД.
		/// </summary>
		/// <param name="charts">список технологических карт, которые нужно сохранить</param>
		/// <param name="asyncState">Пользовательский объект дополнительной информации, возвращаемый свойством <see cref="System.IAsyncResult.AsyncState"/>.</param>
		/// <param name="requestTimeout">Максимальное время ожидания завершения операции на сервере. Если не указано (<c>null</c>), то используется значение по умолчанию.</param>
		public System.Threading.Tasks.Task<object> SaveAssemblyChartList(System.Collections.Generic.ICollection<AssemblyChart> charts, object asyncState, System.Nullable<System.TimeSpan> requestTimeout = default) {
			// The Task result is object, because the list save yields nothing useful.
			return saveAssemblyChartListCaller.Call<object>(new object[]{charts}, asyncState, requestTimeout);
		}
	}
}
