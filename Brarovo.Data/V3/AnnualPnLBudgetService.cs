/*
 * Exposes the annual budget-plan operations of the remote service "AnnualPnLBudgetService"; each
 * method only packages its arguments and hands them to a RemoteMethodCaller built once in the
 * constructor. Every remote operation comes in three forms that share one caller. CreateCall
 * returns an IServiceMethodCall<T>, CallAsync reports through an error handler and a result
 * handler, and Call returns a Task<T> with caller state and an optional timeout. The AddArg
 * registrations in the constructor and the object arrays in the overloads describe the same
 * ordered parameter list, so the two must be kept in step.
 */
namespace Brarovo.Data.V3 {
	/// <summary>
	/// Implements IAnnualPnLBudgetService. The class and its constructor are internal, so instances
	/// come from code in the same assembly, and the class holds no state beyond the ten callers set
	/// up at construction.
	/// </summary>
	internal class AnnualPnLBudgetService : IAnnualPnLBudgetService {
		/// <summary>
		/// One RemoteMethodCaller per remote operation. Each is readonly and assigned once in the
		/// constructor, then reused by the CreateCall, callback and Task overloads of that
		/// operation, so no call rebuilds its argument description.
		/// </summary>
		private readonly RemoteMethodCaller copyOfBudgetPlanCaller;
		private readonly RemoteMethodCaller createBudgetPlanCaller;
		private readonly RemoteMethodCaller fillBudgetPlanWithFactsCaller;
		private readonly RemoteMethodCaller getBudgetPlanCaller;
		private readonly RemoteMethodCaller getBudgetPlanListCaller;
		private readonly RemoteMethodCaller getFullHierarchyCaller;
		private readonly RemoteMethodCaller getHierarchyCaller;
		private readonly RemoteMethodCaller saveBudgetPlanCaller;
		private readonly RemoteMethodCaller setDeletedStatusCaller;
		private readonly RemoteMethodCaller updateHierarchyUsageCaller;

		/// <summary>
		/// Builds every caller up front: the first string names the remote service and the second
		/// the remote operation. Each AddArg records one parameter name and declared type, in the
		/// order the overloads pass values.
		/// </summary>
		internal AnnualPnLBudgetService() {
			// The operation names are string literals in lower camel case, separate from the C#
			// method names. Renaming a C# method leaves the remote name it targets unchanged, and
			// a typo here is not caught by the compiler.
			copyOfBudgetPlanCaller = new RemoteMethodCaller("AnnualPnLBudgetService", "copyOfBudgetPlan");
			// Declared as a nullable Guid to match the Guid? parameter of CopyOfBudgetPlan; a
			// Guid? without a value is boxed into the argument array as a null reference.
			copyOfBudgetPlanCaller.AddArg("budgetPlan", typeof(System.Nullable<System.Guid>));
			copyOfBudgetPlanCaller.AddArg("departments", typeof(System.Collections.Generic.ICollection<DepartmentEntity>));
			createBudgetPlanCaller = new RemoteMethodCaller("AnnualPnLBudgetService", "createBudgetPlan");
			// The monthly service declares a nullable DateTime for this argument, but the annual
			// createBudgetPlan declares a plain int, so CreateBudgetPlan here can never pass null
			// for it.
			createBudgetPlanCaller.AddArg("date", typeof(int));
			createBudgetPlanCaller.AddArg("departments", typeof(System.Collections.Generic.ICollection<DepartmentEntity>));
			fillBudgetPlanWithFactsCaller = new RemoteMethodCaller("AnnualPnLBudgetService", "fillBudgetPlanWithFacts");
			fillBudgetPlanWithFactsCaller.AddArg("budgetPlan", typeof(BudgetPlanDocumentListRecord));
			fillBudgetPlanWithFactsCaller.AddArg("departments", typeof(System.Collections.Generic.ICollection<DepartmentEntity>));
			// The third argument of fillBudgetPlanWithFacts; every overload below puts this bool
			// last in its array, after the plan and the departments.
			fillBudgetPlanWithFactsCaller.AddArg("fillWithLastYearFacts", typeof(bool));
			getBudgetPlanCaller = new RemoteMethodCaller("AnnualPnLBudgetService", "getBudgetPlan");
			getBudgetPlanCaller.AddArg("budgetPlanId", typeof(System.Nullable<System.Guid>));
			getBudgetPlanCaller.AddArg("departments", typeof(System.Collections.Generic.ICollection<DepartmentEntity>));
			getBudgetPlanListCaller = new RemoteMethodCaller("AnnualPnLBudgetService", "getBudgetPlanList");
			// The list request takes nullable int bounds rather than the DateTime bounds of the
			// monthly service. Either bound may be omitted, so GetBudgetPlanList(2020, null) sends
			// a boxed 2020 followed by a null reference.
			getBudgetPlanListCaller.AddArg("yearFrom", typeof(System.Nullable<int>));
			getBudgetPlanListCaller.AddArg("yearTo", typeof(System.Nullable<int>));
			// getFullHierarchy and getHierarchy register no arguments. That is why their callback
			// and Task overloads pass new object[0] and their CreateCall forms pass nothing.
			getFullHierarchyCaller = new RemoteMethodCaller("AnnualPnLBudgetService", "getFullHierarchy");
			getHierarchyCaller = new RemoteMethodCaller("AnnualPnLBudgetService", "getHierarchy");
			saveBudgetPlanCaller = new RemoteMethodCaller("AnnualPnLBudgetService", "saveBudgetPlan");
			saveBudgetPlanCaller.AddArg("budgetPlan", typeof(BudgetPlanDocumentListRecord));
			setDeletedStatusCaller = new RemoteMethodCaller("AnnualPnLBudgetService", "setDeletedStatus");
			setDeletedStatusCaller.AddArg("budgetPlan", typeof(BudgetPlanDocumentListRecord));
			setDeletedStatusCaller.AddArg("deleted", typeof(bool));
			updateHierarchyUsageCaller = new RemoteMethodCaller("AnnualPnLBudgetService", "updateHierarchyUsage");
			// The only argument of updateHierarchyUsage is declared as the concrete List<Guid>, so
			// the public overloads take List<Guid> rather than an interface type.
			updateHierarchyUsageCaller.AddArg("disable", typeof(System.Collections.Generic.List<System.Guid>));
		}

		/// <summary>
		/// First form: returns the IServiceMethodCall&lt;T&gt; produced by CreateCall, passing the
		/// arguments as separate values in registration order. The type argument names the result
		/// type expected from the remote operation.
		/// </summary>
		public IServiceMethodCall<BudgetPlanDocumentListRecord> CopyOfBudgetPlan(System.Nullable<System.Guid> budgetPlan, System.Collections.Generic.ICollection<DepartmentEntity> departments) {
			return copyOfBudgetPlanCaller.CreateCall<BudgetPlanDocumentListRecord>(budgetPlan, departments);
		}

		public IServiceMethodCall<BudgetPlanDocumentListRecord> CreateBudgetPlan(int date, System.Collections.Generic.ICollection<DepartmentEntity> departments) {
			return createBudgetPlanCaller.CreateCall<BudgetPlanDocumentListRecord>(date, departments);
		}

		public IServiceMethodCall<BudgetPlanDocumentListRecord> FillBudgetPlanWithFacts(BudgetPlanDocumentListRecord budgetPlan, System.Collections.Generic.ICollection<DepartmentEntity> departments, bool fillWithLastYearFacts) {
			return fillBudgetPlanWithFactsCaller.CreateCall<BudgetPlanDocumentListRecord>(budgetPlan, departments, fillWithLastYearFacts);
		}

		public IServiceMethodCall<BudgetPlanDocumentListRecord> GetBudgetPlan(System.Nullable<System.Guid> budgetPlanId, System.Collections.Generic.ICollection<DepartmentEntity> departments) {
			return getBudgetPlanCaller.CreateCall<BudgetPlanDocumentListRecord>(budgetPlanId, departments);
		}

		/// <summary>
		/// The list overloads name ICollection&lt;BudgetPlanDocumentListRecord&gt; as the result
		/// type in all three forms, so any change to it must be made in each.
		/// </summary>
		public IServiceMethodCall<System.Collections.Generic.ICollection<BudgetPlanDocumentListRecord>> GetBudgetPlanList(System.Nullable<int> yearFrom, System.Nullable<int> yearTo) {
			return getBudgetPlanListCaller.CreateCall<System.Collections.Generic.ICollection<BudgetPlanDocumentListRecord>>(yearFrom, yearTo);
		}

		public IServiceMethodCall<BudgetPlanAccountHierarchy> GetFullHierarchy() {
			return getFullHierarchyCaller.CreateCall<BudgetPlanAccountHierarchy>();
		}

		public IServiceMethodCall<BudgetPlanAccountHierarchy> GetHierarchy() {
			return getHierarchyCaller.CreateCall<BudgetPlanAccountHierarchy>();
		}

		/// <summary>
		/// Save, SetDeletedStatus and UpdateHierarchyUsage use object as the result type here and
		/// in the Task form, and a parameterless System.Action in the callback form, so callers get
		/// no typed value back from these three.
		/// </summary>
		public IServiceMethodCall<object> SaveBudgetPlan(BudgetPlanDocumentListRecord budgetPlan) {
			return saveBudgetPlanCaller.CreateCall<object>(budgetPlan);
		}

		public IServiceMethodCall<object> SetDeletedStatus(BudgetPlanDocumentListRecord budgetPlan, bool deleted) {
			return setDeletedStatusCaller.CreateCall<object>(budgetPlan, deleted);
		}

		public IServiceMethodCall<object> UpdateHierarchyUsage(System.Collections.Generic.List<System.Guid> disable) {
			return updateHierarchyUsageCaller.CreateCall<object>(disable);
		}

		/// <summary>
		/// Second form: callback style, returning void. The public parameters list errorHandler
		/// before resultHandler, but CallAsync receives them in the opposite order, result first;
		/// keep that swap when adding an operation.
		/// </summary>
		public void CopyOfBudgetPlan(System.Nullable<System.Guid> budgetPlan, System.Collections.Generic.ICollection<DepartmentEntity> departments, AsyncErrorHandler errorHandler, System.Action<BudgetPlanDocumentListRecord> resultHandler) {
			copyOfBudgetPlanCaller.CallAsync(new object[] {budgetPlan, departments}, resultHandler, errorHandler);
		}

		public void CreateBudgetPlan(int date, System.Collections.Generic.ICollection<DepartmentEntity> departments, AsyncErrorHandler errorHandler, System.Action<BudgetPlanDocumentListRecord> resultHandler) {
			createBudgetPlanCaller.CallAsync(new object[] {date, departments}, resultHandler, errorHandler);
		}

		public void FillBudgetPlanWithFacts(BudgetPlanDocumentListRecord budgetPlan, System.Collections.Generic.ICollection<DepartmentEntity> departments, bool fillWithLastYearFacts, AsyncErrorHandler errorHandler, System.Action<BudgetPlanDocumentListRecord> resultHandler) {
			fillBudgetPlanWithFactsCaller.CallAsync(new object[] {budgetPlan, departments, fillWithLastYearFacts}, resultHandler, errorHandler);
		}

		public void GetBudgetPlan(System.Nullable<System.Guid> budgetPlanId, System.Collections.Generic.ICollection<DepartmentEntity> departments, AsyncErrorHandler errorHandler, System.Action<BudgetPlanDocumentListRecord> resultHandler) {
			getBudgetPlanCaller.CallAsync(new object[] {budgetPlanId, departments}, resultHandler, errorHandler);
		}

		public void GetBudgetPlanList(System.Nullable<int> yearFrom, System.Nullable<int> yearTo, AsyncErrorHandler errorHandler, System.Action<System.Collections.Generic.ICollection<BudgetPlanDocumentListRecord>> resultHandler) {
			getBudgetPlanListCaller.CallAsync(new object[] {yearFrom, yearTo}, resultHandler, errorHandler);
		}

		public void GetFullHierarchy(AsyncErrorHandler errorHandler, System.Action<BudgetPlanAccountHierarchy> resultHandler) {
			// An empty array rather than null, matching the zero arguments registered for
			// getFullHierarchy.
			getFullHierarchyCaller.CallAsync(new object[0], resultHandler, errorHandler);
		}

		public void GetHierarchy(AsyncErrorHandler errorHandler, System.Action<BudgetPlanAccountHierarchy> resultHandler) {
			getHierarchyCaller.CallAsync(new object[0], resultHandler, errorHandler);
		}

		public void SaveBudgetPlan(BudgetPlanDocumentListRecord budgetPlan, AsyncErrorHandler errorHandler, System.Action resultHandler) {
			saveBudgetPlanCaller.CallAsync(new object[] {budgetPlan}, resultHandler, errorHandler);
		}

		public void SetDeletedStatus(BudgetPlanDocumentListRecord budgetPlan, bool deleted, AsyncErrorHandler errorHandler, System.Action resultHandler) {
			setDeletedStatusCaller.CallAsync(new object[] {budgetPlan, deleted}, resultHandler, errorHandler);
		}

		public void UpdateHierarchyUsage(System.Collections.Generic.List<System.Guid> disable, AsyncErrorHandler errorHandler, System.Action resultHandler) {
			updateHierarchyUsageCaller.CallAsync(new object[] {disable}, resultHandler, errorHandler);
		}

		/// <summary>
		/// Third form: returns the Task from Call, forwarding asyncState unchanged along with
		/// requestTimeout, which is null when the caller omits it.
		/// </summary>
		public System.Threading.Tasks.Task<BudgetPlanDocumentListRecord> CopyOfBudgetPlan(System.Nullable<System.Guid> budgetPlan, System.Collections.Generic.ICollection<DepartmentEntity> departments, object asyncState, System.TimeSpan? requestTimeout = null) {
			return copyOfBudgetPlanCaller.Call<BudgetPlanDocumentListRecord>(new object[] {budgetPlan, departments}, asyncState, requestTimeout);
		}

		public System.Threading.Tasks.Task<BudgetPlanDocumentListRecord> CreateBudgetPlan(int date, System.Collections.Generic.ICollection<DepartmentEntity> departments, object asyncState, System.TimeSpan? requestTimeout = null) {
			return createBudgetPlanCaller.Call<BudgetPlanDocumentListRecord>(new object[] {date, departments}, asyncState, requestTimeout);
		}

		public System.Threading.Tasks.Task<BudgetPlanDocumentListRecord> FillBudgetPlanWithFacts(BudgetPlanDocumentListRecord budgetPlan, System.Collections.Generic.ICollection<DepartmentEntity> departments, bool fillWithLastYearFacts, object asyncState, System.TimeSpan? requestTimeout = null) {
			return fillBudgetPlanWithFactsCaller.Call<BudgetPlanDocumentListRecord>(new object[] {budgetPlan, departments, fillWithLastYearFacts}, asyncState, requestTimeout);
		}

		public System.Threading.Tasks.Task<BudgetPlanDocumentListRecord> GetBudgetPlan(System.Nullable<System.Guid> budgetPlanId, System.Collections.Generic.ICollection<DepartmentEntity> departments, object asyncState, System.TimeSpan? requestTimeout = null) {
			return getBudgetPlanCaller.Call<BudgetPlanDocumentListRecord>(new object[] {budgetPlanId, departments}, asyncState, requestTimeout);
		}

		public System.Threading.Tasks.Task<System.Collections.Generic.ICollection<BudgetPlanDocumentListRecord>> GetBudgetPlanList(System.Nullable<int> yearFrom, System.Nullable<int> yearTo, object asyncState, System.TimeSpan? requestTimeout = null) {
			return getBudgetPlanListCaller.Call<System.Collections.Generic.ICollection<BudgetPlanDocumentListRecord>>(new object[] {yearFrom, yearTo}, asyncState, requestTimeout);
		}

		public System.Threading.Tasks.Task<BudgetPlanAccountHierarchy> GetFullHierarchy(object asyncState, System.TimeSpan? requestTimeout = null) {
			return getFullHierarchyCaller.Call<BudgetPlanAccountHierarchy>(new object[0], asyncState, requestTimeout);
		}

		public System.Threading.Tasks.Task<BudgetPlanAccountHierarchy> GetHierarchy(object asyncState, System.TimeSpan? requestTimeout = null) {
			return getHierarchyCaller.Call<BudgetPlanAccountHierarchy>(new object[0], asyncState, requestTimeout);
		}

		public System.Threading.Tasks.Task<object> SaveBudgetPlan(BudgetPlanDocumentListRecord budgetPlan, object asyncState, System.TimeSpan? requestTimeout = null) {
			return saveBudgetPlanCaller.Call<object>(new object[] {budgetPlan}, asyncState, requestTimeout);
		}

		public System.Threading.Tasks.Task<object> SetDeletedStatus(BudgetPlanDocumentListRecord budgetPlan, bool deleted, object asyncState, System.TimeSpan? requestTimeout = null) {
			return setDeletedStatusCaller.Call<object>(new object[] {budgetPlan, deleted}, asyncState, requestTimeout);
		}

		public System.Threading.Tasks.Task<object> UpdateHierarchyUsage(System.Collections.Generic.List<System.Guid> disable, object asyncState, System.TimeSpan? requestTimeout = null) {
			// As in the other two forms, the single List<Guid> becomes a one-element array: the
			// list itself is one element and is not spread out.
			return updateHierarchyUsageCaller.Call<object>(new object[] {disable}, asyncState, requestTimeout);
		}
	}
}
