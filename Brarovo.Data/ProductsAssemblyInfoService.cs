namespace Brarovo.Data {
	/// <summary>
	/// Proxy for the "productsInfo" service. It uses the same three-form pattern as the chart
	/// service: deferred, callback and Task. Each remote method has one caller, configured once in
	/// the constructor.
	/// </summary>
	internal class ProductsAssemblyInfoService : IProductsAssemblyInfoService {
		private readonly RemoteMethodCaller getAllergenGroupsCaller;
		private readonly RemoteMethodCaller getAllProductsWithAllergenGroupsCaller;

		private readonly RemoteMethodCaller getDisassembledAmountsCaller;

		private readonly RemoteMethodCaller getModifiersContainingProductCaller;

		private readonly RemoteMethodCaller getProductOutcomesCaller;

		private readonly RemoteMethodCaller getProductOutputCommentsCaller;

		private readonly RemoteMethodCaller getProductsFromModifierAssemblyChartContainingThatSameModifierCaller;

		private readonly RemoteMethodCaller getProductsWithDeprecatedProductScaleCaller;

		/// <summary>
		/// Argument registration order here fixes the positional array order for every overload.
		/// Some methods put department first and others put it last, so check each one before
		/// editing.
		/// </summary>
		internal ProductsAssemblyInfoService() {
			// Here department is registered first, then products, then date. This order is unlike
			// GetModifiersContainingProduct, where department comes last.
			getAllergenGroupsCaller = new RemoteMethodCaller("productsInfo", "getAllergenGroups");
			getAllergenGroupsCaller.AddArg("department", typeof(DepartmentEntity));
			getAllergenGroupsCaller.AddArg("products", typeof(System.Collections.Generic.List<Product>));
			getAllergenGroupsCaller.AddArg("date", typeof(System.Nullable<System.DateTime>));
			getAllProductsWithAllergenGroupsCaller = new RemoteMethodCaller("productsInfo", "getAllProductsWithAllergenGroups");
			getAllProductsWithAllergenGroupsCaller.AddArg("department", typeof(DepartmentEntity));

			getDisassembledAmountsCaller = new RemoteMethodCaller("productsInfo", "getDisassembledAmounts");
			// The first argument is a dictionary from ProductSizeKey to decimal. The result is
			// keyed by Product, so the request key and the result key are different types.
			getDisassembledAmountsCaller.AddArg("productSizeSet", typeof(System.Collections.Generic.Dictionary<ProductSizeKey, decimal>));
			getDisassembledAmountsCaller.AddArg("date", typeof(System.Nullable<System.DateTime>));
			// store is registered last, after date. Call sites pass {productSizeSet, date, store}.
			getDisassembledAmountsCaller.AddArg("store", typeof(Store));

			getModifiersContainingProductCaller = new RemoteMethodCaller("productsInfo", "getModifiersContainingProduct");
			// The modifier list comes before the single product, and department is last.
			getModifiersContainingProductCaller.AddArg("modifiers", typeof(System.Collections.Generic.List<Product>));
			getModifiersContainingProductCaller.AddArg("product", typeof(Product));
			getModifiersContainingProductCaller.AddArg("department", typeof(DepartmentEntity));

			getProductOutcomesCaller = new RemoteMethodCaller("productsInfo", "getProductOutcomes");
			// The only argument is a nullable date, so this query is not narrowed by a product
			// list.
			getProductOutcomesCaller.AddArg("date", typeof(System.Nullable<System.DateTime>));

			getProductOutputCommentsCaller = new RemoteMethodCaller("productsInfo", "getProductOutputComments");
			getProductOutputCommentsCaller.AddArg("date", typeof(System.Nullable<System.DateTime>));
			// Registered as ICollection, so any product collection matches. Note that date comes
			// first here.
			getProductOutputCommentsCaller.AddArg("products", typeof(System.Collections.Generic.ICollection<Product>));

			getProductsFromModifierAssemblyChartContainingThatSameModifierCaller = new RemoteMethodCaller("productsInfo", "getProductsFromModifierAssemblyChartContainingThatSameModifier");
			// The single modifier comes first, then the list of products, then department.
			getProductsFromModifierAssemblyChartContainingThatSameModifierCaller.AddArg("modifier", typeof(Product));
			getProductsFromModifierAssemblyChartContainingThatSameModifierCaller.AddArg("modifierProducts", typeof(System.Collections.Generic.List<Product>));
			getProductsFromModifierAssemblyChartContainingThatSameModifierCaller.AddArg("department", typeof(DepartmentEntity));

			getProductsWithDeprecatedProductScaleCaller = new RemoteMethodCaller("productsInfo", "getProductsWithDeprecatedProductScale");
			// Date then products, the same order as GetProductOutputComments.
			getProductsWithDeprecatedProductScaleCaller.AddArg("date", typeof(System.Nullable<System.DateTime>));
			getProductsWithDeprecatedProductScaleCaller.AddArg("products", typeof(System.Collections.Generic.List<Product>));
		}

		/// <summary>
		/// Метод, возвращающий аллергенные группы для списка блюд.
		/// </summary>
		/// <param name="department">Department.</param>
		/// <param name="products">Список блюд, для которых нужно вытащить аллергенные группы</param>
		/// <param name="date"> дата, на которую нужно получить аллергенные группы</param>
		/// <returns>Словарь [блюдо - список четырехзначных кодов аллергенной группы с иерархией]</returns>
		public IServiceMethodCall<System.Collections.Generic.Dictionary<Product, System.Collections.Generic.HashSet<AllergenGroup>>> GetAllergenGroups(DepartmentEntity department, System.Collections.Generic.List<Product> products, System.Nullable<System.DateTime> date) {
			// The values go in the order {department, products, date}, matching the unusual
			// registration order above. The result maps each product to a set of allergen groups.
			return getAllergenGroupsCaller.CreateCall<System.Collections.Generic.Dictionary<Product, System.Collections.Generic.HashSet<AllergenGroup>>>(new object[]{department, products, date});
		}

		/// <summary>
		/// The department's products with their allergen groups, as the front keeps them.
		/// </summary>
		public IServiceMethodCall<AllergenGroupsFrontDto> GetAllProductsWithAllergenGroups(DepartmentEntity department) {
			return getAllProductsWithAllergenGroupsCaller.CreateCall<AllergenGroupsFrontDto>(new object[]{department});
		}

		/// <summary>
		/// Возвращает словарь с суммами по (разумным) коэффицентам для указанных блюд и их весов.
		/// </summary>
		/// <param name="productSizeSet">Передается список блюд с размерами.</param>
		/// <param name="date">Дата, для которой нужно вернуть значения.</param>
		/// <param name="store">Store.</param>
		/// <returns>Словарь [Блюдо/Коэффициент - суммы]</returns>
		public IServiceMethodCall<System.Collections.Generic.Dictionary<Product, decimal>> GetDisassembledAmounts(System.Collections.Generic.Dictionary<ProductSizeKey, decimal> productSizeSet, System.Nullable<System.DateTime> date, Store store) {
			// The result maps each product to a decimal amount computed from the sized input.
			return getDisassembledAmountsCaller.CreateCall<System.Collections.Generic.Dictionary<Product, decimal>>(new object[]{productSizeSet, date, store});
		}

		/// <summary>
		/// Метод, возвращающий список названий модификаторов, содержащихся в технологических картах данного блюда
		/// </summary>
		/// <param name="modifiers">Модификаторы.</param>
		/// <param name="product">Блюдо - модификация, для которого нужно получить информацию.</param>
		/// <param name="department">Department.</param>
		/// <returns>Collection of strings with modifiers lines.</returns>
		public IServiceMethodCall<System.Collections.Generic.ICollection<string>> GetModifiersContainingProduct(System.Collections.Generic.List<Product> modifiers, Product product, DepartmentEntity department) {
			// Returns display strings rather than products.
			return getModifiersContainingProductCaller.CreateCall<System.Collections.Generic.ICollection<string>>(new object[]{modifiers, product, department});
		}

		/// <summary>
		/// Метод, возвращающий словарь [товар - себестоимость потребления за данный день]
		/// </summary>
		/// <param name="date">дата, для которой нужно получить информацию о себестоимости потребления</param>
		public IServiceMethodCall<System.Collections.Generic.Dictionary<Product, decimal>> GetProductOutcomes(System.Nullable<System.DateTime> date) {
			// Only the date is sent.
			return getProductOutcomesCaller.CreateCall<System.Collections.Generic.Dictionary<Product, decimal>>(new object[]{date});
		}

		/// <summary>
		/// Метод, возвращающий словарь [товар - комментарий (услуга/списание/продажа)]
		/// </summary>
		/// <param name="date">дата, на которую необходимо получить комментарии</param>
		/// <param name="products">отфильтрованный список товаров</param>
		public IServiceMethodCall<System.Collections.Generic.Dictionary<Product, string>> GetProductOutputComments(System.Nullable<System.DateTime> date, System.Collections.Generic.ICollection<Product> products) {
			// The values go in the order {date, products}.
			return getProductOutputCommentsCaller.CreateCall<System.Collections.Generic.Dictionary<Product, string>>(new object[]{date, products});
		}

		/// <summary>
		/// Метод, возвращающий название блюд, технологической карты которых содержат указанные модификаторы
		/// </summary>
		/// <param name="modifier">Проверяемый модификатор</param>
		/// <param name="modifierProducts">Список блюд (не модификаций) содержащих модификатор из модификаторной карты.</param>
		/// <param name="department">Department.</param>
		/// <returns>Набор названий блюд</returns>
		public IServiceMethodCall<System.Collections.Generic.List<string>> GetProductsFromModifierAssemblyChartContainingThatSameModifier(Product modifier, System.Collections.Generic.List<Product> modifierProducts, DepartmentEntity department) {
			// The values go in the order {modifier, modifierProducts, department}. The result is a
			// list of names.
			return getProductsFromModifierAssemblyChartContainingThatSameModifierCaller.CreateCall<System.Collections.Generic.List<string>>(new object[]{modifier, modifierProducts, department});
		}

		/// <summary>
		/// Метод, возвращающий список имен блюд, для которых есть описание фактических значений денег НЕ за единицу
		/// </summary>
		/// <param name="date">начальная дата, за которую возвращать блюда с дефолтным значением</param>
		/// <param name="products">список указанных блюд</param>
		/// <returns>множество строк</returns>
		public IServiceMethodCall<System.Collections.Generic.HashSet<string>> GetProductsWithDeprecatedProductScale(System.Nullable<System.DateTime> date, System.Collections.Generic.List<Product> products) {
			// Returns a set of names, so duplicates are collapsed.
			return getProductsWithDeprecatedProductScaleCaller.CreateCall<System.Collections.Generic.HashSet<string>>(new object[]{date, products});
		}

		/// <summary>
		/// Метод, возвращающий аллергенные группы для списка блюд.
		/// </summary>
		/// <param name="department">Department.</param>
		/// <param name="products">Список блюд, для которых нужно вытащить аллергенные группы</param>
		/// <param name="date"> дата, на которую нужно получить аллергенные группы</param>
		/// <param name="errorHandler">Стандартный обработчик ошибок</param>
		/// <param name="resultHandler">функция, вызываемая при приходе ответа от сервера. Параметр - Словарь [блюдо - список четырехзначных кодов аллергенной группы с иерархией]</param>
		public void GetAllergenGroups(DepartmentEntity department, System.Collections.Generic.List<Product> products, System.Nullable<System.DateTime> date, AsyncErrorHandler errorHandler, System.Action<System.Collections.Generic.Dictionary<Product, System.Collections.Generic.HashSet<AllergenGroup>>> resultHandler) {
			// Callback form. The handlers are passed to CallAsync as result then error, which is
			// the reverse of this method's parameter order.
			getAllergenGroupsCaller.CallAsync<System.Collections.Generic.Dictionary<Product, System.Collections.Generic.HashSet<AllergenGroup>>>(new object[]{department, products, date}, resultHandler, errorHandler);
		}

		/// <summary>
		/// Возвращает словарь с суммами по (разумным) коэффицентам для указанных блюд и их весов.
		/// </summary>
		/// <param name="productSizeSet">Передается список блюд с размерами.</param>
		/// <param name="date">Дата, для которой нужно вернуть значения.</param>
		/// <param name="store">Store.</param>
		/// <param name="errorHandler">Стандартный обработчик ошибок</param>
		/// <param name="resultHandler">Возвращаемое значение.</param>
		public void GetDisassembledAmounts(System.Collections.Generic.Dictionary<ProductSizeKey, decimal> productSizeSet, System.Nullable<System.DateTime> date, Store store, AsyncErrorHandler errorHandler, System.Action<System.Collections.Generic.Dictionary<Product, decimal>> resultHandler) {
			// Three values in registration order, with store last.
			getDisassembledAmountsCaller.CallAsync<System.Collections.Generic.Dictionary<Product, decimal>>(new object[]{productSizeSet, date, store}, resultHandler, errorHandler);
		}

		/// <summary>
		/// Метод, возвращающий список названий модификаторов, содержащихся в технологических картах данного блюда
		/// </summary>
		/// <param name="modifiers">Модификаторы.</param>
		/// <param name="product">Блюдо - модификация, для которого нужно получить информацию.</param>
		/// <param name="department">Department.</param>
		/// <param name="errorHandler">Стандартный обработчик ошибок</param>
		/// <param name="resultHandler">Метод, в которые будет передан результат операции - Collection of strings with modifiers lines.</param>
		public void GetModifiersContainingProduct(System.Collections.Generic.List<Product> modifiers, Product product, DepartmentEntity department, AsyncErrorHandler errorHandler, System.Action<System.Collections.Generic.ICollection<string>> resultHandler) {
			// The modifiers list comes first and department last, matching the registration.
			getModifiersContainingProductCaller.CallAsync<System.Collections.Generic.ICollection<string>>(new object[]{modifiers, product, department}, resultHandler, errorHandler);
		}

		/// <summary>
		/// Метод, возвращающий словарь [товар - себестоимость потребления за данный день]
		/// </summary>
		/// <param name="date">дата, для которой нужно получить информацию о себестоимости потребления</param>
		/// <param name="errorHandler">Стандартный обработчик ошибок</param>
		/// <param name="resultHandler">Метод, в который будет передан результат операции - результат работы метода</param>
		public void GetProductOutcomes(System.Nullable<System.DateTime> date, AsyncErrorHandler errorHandler, System.Action<System.Collections.Generic.Dictionary<Product, decimal>> resultHandler) {
			// A single date value. The callback receives the product-to-cost map.
			getProductOutcomesCaller.CallAsync<System.Collections.Generic.Dictionary<Product, decimal>>(new object[]{date}, resultHandler, errorHandler);
		}

		/// <summary>
		/// Метод, возвращающий словарь [товар - комментарий (услуга/списание/продажа)]
		/// </summary>
		/// <param name="date">дата, на которую необходимо получить комментарии</param>
		/// <param name="products">отфильтрованный список товаров</param>
		/// <param name="errorHandler">Стандартный обработчик ошибок</param>
		/// <param name="resultHandler">Метод, в который будет передан результат операции - результат работы метода</param>
		public void GetProductOutputComments(System.Nullable<System.DateTime> date, System.Collections.Generic.ICollection<Product> products, AsyncErrorHandler errorHandler, System.Action<System.Collections.Generic.Dictionary<Product, string>> resultHandler) {
			// The values go in the order {date, products}.
			getProductOutputCommentsCaller.CallAsync<System.Collections.Generic.Dictionary<Product, string>>(new object[]{date, products}, resultHandler, errorHandler);
		}

		/// <summary>
		/// Метод, возвращающий название блюд, технологической карты которых содержат указанные модификаторы
		/// </summary>
		/// <param name="modifier">Проверяемый модификатор</param>
		/// <param name="modifierProducts">Список блюд (не модификаций) содержащих модификатор из модификаторной карты.</param>
		/// <param name="department">Department.</param>
		/// <param name="errorHandler">Стандартный обработчик ошибок</param>
		/// <param name="resultHandler">Метод, в которые будет передан результат операции - Набор названий блюд</param>
		public void GetProductsFromModifierAssemblyChartContainingThatSameModifier(Product modifier, System.Collections.Generic.List<Product> modifierProducts, DepartmentEntity department, AsyncErrorHandler errorHandler, System.Action<System.Collections.Generic.List<string>> resultHandler) {
			// The same three-value order as the deferred form.
			getProductsFromModifierAssemblyChartContainingThatSameModifierCaller.CallAsync<System.Collections.Generic.List<string>>(new object[]{modifier, modifierProducts, department}, resultHandler, errorHandler);
		}

		/// <summary>
		/// Метод, возвращающий список имен блюд, для которых есть описание фактических значений денег НЕ за единицу
		/// </summary>
		/// <param name="date">начальная дата, за которую возвращать блюда с дефолтным значением</param>
		/// <param name="products">список указанных блюд</param>
		/// <param name="errorHandler">Стандартный обработчик ошибок</param>
		/// <param name="resultHandler">множество строк</param>
		public void GetProductsWithDeprecatedProductScale(System.Nullable<System.DateTime> date, System.Collections.Generic.List<Product> products, AsyncErrorHandler errorHandler, System.Action<System.Collections.Generic.HashSet<string>> resultHandler) {
			// The callback receives a set of names.
			getProductsWithDeprecatedProductScaleCaller.CallAsync<System.Collections.Generic.HashSet<string>>(new object[]{date, products}, resultHandler, errorHandler);
		}

		/// <summary>
		/// Метод, возвращающий аллергенные группы для списка блюд.
		/// </summary>
		/// <param name="department">Department.</param>
		/// <param name="products">Список блюд, для которых нужно вытащить аллергенные группы</param>
		/// <param name="date"> дата, на которую нужно получить аллергенные группы</param>
		/// <param name="asyncState">Пользовательский объект дополнительной информации, возвращаемый свойством <see cref="System.IAsyncResult.AsyncState"/>.</param>
		/// <param name="requestTimeout">Максимальное время ожидания завершения операции на сервере. Если не указано (<c>null</c>), то используется значение по умолчанию.</param>
		/// <returns>Словарь [блюдо - список четырехзначных кодов аллергенной группы с иерархией]</returns>
		public System.Threading.Tasks.Task<System.Collections.Generic.Dictionary<Product, System.Collections.Generic.HashSet<AllergenGroup>>> GetAllergenGroups(DepartmentEntity department, System.Collections.Generic.List<Product> products, System.Nullable<System.DateTime> date, object asyncState, System.Nullable<System.TimeSpan> requestTimeout = default) {
			// Task form. department stays first, and state and timeout are appended after the
			// three arguments.
			return getAllergenGroupsCaller.Call<System.Collections.Generic.Dictionary<Product, System.Collections.Generic.HashSet<AllergenGroup>>>(new object[]{department, products, date}, asyncState, requestTimeout);
		}

		/// <summary>
		/// Возвращает словарь с суммами по (разумным) коэффицентам для указанных блюд и их весов.
		/// </summary>
		/// <param name="productSizeSet">Передается список блюд с размерами.</param>
		/// <param name="date">Дата, для которой нужно вернуть значения.</param>
		/// <param name="store">Store.</param>
		/// <param name="asyncState">Пользовательский объект дополнительной информации, возвращаемый свойством <see cref="System.IAsyncResult.AsyncState"/>.</param>
		/// <param name="requestTimeout">Максимальное время ожидания завершения операции на сервере. Если не указано (<c>null</c>), то используется значение по умолчанию.</param>
		/// <returns>Словарь [Блюдо/Коэффициент - суммы]</returns>
		public System.Threading.Tasks.Task<System.Collections.Generic.Dictionary<Product, decimal>> GetDisassembledAmounts(System.Collections.Generic.Dictionary<ProductSizeKey, decimal> productSizeSet, System.Nullable<System.DateTime> date, Store store, object asyncState, System.Nullable<System.TimeSpan> requestTimeout = default) {
			// Sized input, then date, then store.
			return getDisassembledAmountsCaller.Call<System.Collections.Generic.Dictionary<Product, decimal>>(new object[]{productSizeSet, date, store}, asyncState, requestTimeout);
		}

		/// <summary>
		/// Метод, возвращающий список названий модификаторов, содержащихся в технологических картах данного блюда
		/// </summary>
		/// <param name="modifiers">Модификаторы.</param>
		/// <param name="product">Блюдо - модификация, для которого нужно получить информацию.</param>
		/// <param name="department">Department.</param>
		/// <param name="asyncState">Пользовательский объект дополнительной информации, возвращаемый свойством <see cref="System.IAsyncResult.AsyncState"/>.</param>
		/// <param name="requestTimeout">Максимальное время ожидания завершения операции на сервере. Если не указано (<c>null</c>), то используется значение по умолчанию.</param>
		/// <returns>Collection of strings with modifiers lines.</returns>
		public System.Threading.Tasks.Task<System.Collections.Generic.ICollection<string>> GetModifiersContainingProduct(System.Collections.Generic.List<Product> modifiers, Product product, DepartmentEntity department, object asyncState, System.Nullable<System.TimeSpan> requestTimeout = default) {
			// Registration order, then state and timeout.
			return getModifiersContainingProductCaller.Call<System.Collections.Generic.ICollection<string>>(new object[]{modifiers, product, department}, asyncState, requestTimeout);
		}

		/// <summary>
		/// Метод, возвращающий словарь [товар - себестоимость потребления за данный день]
		/// </summary>
		/// <param name="date">дата, для которой нужно получить информацию о себестоимости потребления</param>
		/// <param name="asyncState">Пользовательский объект дополнительной информации, возвращаемый свойством <see cref="System.IAsyncResult.AsyncState"/>.</param>
		/// <param name="requestTimeout">Максимальное время ожидания завершения операции на сервере. Если не указано (<c>null</c>), то используется значение по умолчанию.</param>
		/// <returns>результат работы метода</returns>
		public System.Threading.Tasks.Task<System.Collections.Generic.Dictionary<Product, decimal>> GetProductOutcomes(System.Nullable<System.DateTime> date, object asyncState, System.Nullable<System.TimeSpan> requestTimeout = default) {
			// The date only, then state and timeout.
			return getProductOutcomesCaller.Call<System.Collections.Generic.Dictionary<Product, decimal>>(new object[]{date}, asyncState, requestTimeout);
		}

		/// <summary>
		/// Метод, возвращающий словарь [товар - комментарий (услуга/списание/продажа)]
		/// </summary>
		/// <param name="date">дата, на которую необходимо получить комментарии</param>
		/// <param name="products">отфильтрованный список товаров</param>
		/// <param name="asyncState">Пользовательский объект дополнительной информации, возвращаемый свойством <see cref="System.IAsyncResult.AsyncState"/>.</param>
		/// <param name="requestTimeout">Максимальное время ожидания завершения операции на сервере. Если не указано (<c>null</c>), то используется значение по умолчанию.</param>
		/// <returns>результат работы метода</returns>
		public System.Threading.Tasks.Task<System.Collections.Generic.Dictionary<Product, string>> GetProductOutputComments(System.Nullable<System.DateTime> date, System.Collections.Generic.ICollection<Product> products, object asyncState, System.Nullable<System.TimeSpan> requestTimeout = default) {
			// The values go in the order {date, products}.
			return getProductOutputCommentsCaller.Call<System.Collections.Generic.Dictionary<Product, string>>(new object[]{date, products}, asyncState, requestTimeout);
		}

		/// <summary>
		/// Метод, возвращающий название блюд, технологической карты которых содержат указанные модификаторы
		/// </summary>
		/// <param name="modifier">Проверяемый модификатор</param>
		/// <param name="modifierProducts">Список блюд (не модификаций) содержащих модификатор из модификаторной карты.</param>
		/// <param name="department">Department.</param>
		/// <param name="asyncState">Пользовательский объект дополнительной информации, возвращаемый свойством <see cref="System.IAsyncResult.AsyncState"/>.</param>
		/// <param name="requestTimeout">Максимальное время ожидания завершения операции на сервере. Если не указано (<c>null</c>), то используется значение по умолчанию.</param>
		/// <returns>Набор названий блюд</returns>
		public System.Threading.Tasks.Task<System.Collections.Generic.List<string>> GetProductsFromModifierAssemblyChartContainingThatSameModifier(Product modifier, System.Collections.Generic.List<Product> modifierProducts, DepartmentEntity department, object asyncState, System.Nullable<System.TimeSpan> requestTimeout = default) {
			// Three values in registration order.
			return getProductsFromModifierAssemblyChartContainingThatSameModifierCaller.Call<System.Collections.Generic.List<string>>(new object[]{modifier, modifierProducts, department}, asyncState, requestTimeout);
		}

		/// <summary>
		/// Метод, возвращающий список имен блюд, для которых есть описание фактических значений денег НЕ за единицу
		/// </summary>
		/// <param name="date">начальная дата, за которую возвращать блюда с дефолтным значением</param>
		/// <param name="products">список указанных блюд</param>
		/// <param name="asyncState">Пользовательский объект дополнительной информации, возвращаемый свойством <see cref="System.IAsyncResult.AsyncState"/>.</param>
		/// <param name="requestTimeout">Максимальное время ожидания завершения операции на сервере. Если не указано (<c>null</c>), то используется значение по умолчанию.</param>
		/// <returns>множество строк</returns>
		public System.Threading.Tasks.Task<System.Collections.Generic.HashSet<string>> GetProductsWithDeprecatedProductScale(System.Nullable<System.DateTime> date, System.Collections.Generic.List<Product> products, object asyncState, System.Nullable<System.TimeSpan> requestTimeout = default) {
			// Date then products. The result is a set of names.
			return getProductsWithDeprecatedProductScaleCaller.Call<System.Collections.Generic.HashSet<string>>(new object[]{date, products}, asyncState, requestTimeout);
		}
	}
}
