/*
 * Exposes the monthly budget-plan operations of the remote service "MonthlyPnLBudgetService"
 * through seven RemoteMethodCaller fields built in the constructor, each used by three overloads.
 * CreateCall returns an IServiceMethodCall<T>, CallAsync reports through handlers, and Call
 * returns a Task<T>. The shape mirrors the annual service, but here dates are nullable DateTime
 * values, the facts operation is fillBudgetPlanWithFactsNew with a fillPrevYear flag, and there
 * are no hierarchy operations. The constructor's argument registrations and the overloads' object
 * arrays describe the same ordered parameter list and must change together.
 */
namespace Brarovo.Data.V3 {
	/// <summary>
	/// Implements IMonthlyPnLBudgetService. It keeps no state other than the seven readonly
	/// callers, and no method here modifies them after construction.
	/// </summary>
	internal class MonthlyPnLBudgetService : IMonthlyPnLBudgetService {
		/// <summary>
		/// Each field is assigned only in the constructor. The remote operation it targets is fixed
		/// by the string passed there, not by the field name.
		/// </summary>
		private readonly RemoteMethodCaller copyOfBudgetPlanCaller;
		private readonly RemoteMethodCaller createBudgetPlanCaller;
		private readonly RemoteMethodCaller fillBudgetPlanWithFactsNewCaller;
		private readonly RemoteMethodCaller getBudgetPlanCaller;
		private readonly RemoteMethodCaller getBudgetPlanListCaller;
		private readonly RemoteMethodCaller saveBudgetPlanCaller;
		private readonly RemoteMethodCaller setDeletedStatusCaller;

		/// <summary>
		/// Registers each operation's parameters as name and type pairs. For each caller, the order
		/// of AddArg calls is the order in which the overloads place values in their arrays.
		/// </summary>
		internal MonthlyPnLBudgetService() {
			copyOfBudgetPlanCaller = new RemoteMethodCaller("MonthlyPnLBudgetService", "copyOfBudgetPlan");
			copyOfBudgetPlanCaller.AddArg("budgetPlan", typeof(System.Nullable<System.Guid>));
			copyOfBudgetPlanCaller.AddArg("departments", typeof(System.Collections.Generic.ICollection<DepartmentEntity>));
			createBudgetPlanCaller = new RemoteMethodCaller("MonthlyPnLBudgetService", "createBudgetPlan");
			// createBudgetPlan takes a nullable DateTime here, where the annual service declares
			// an int, so CreateBudgetPlan(null, departments) is allowed and sends a null reference
			// for the date.
			createBudgetPlanCaller.AddArg("date", typeof(System.Nullable<System.DateTime>));
			createBudgetPlanCaller.AddArg("departments", typeof(System.Collections.Generic.ICollection<DepartmentEntity>));
			// The remote operation name carries the New suffix and differs from the
			// fillBudgetPlanWithFacts name used by the annual service; the C# method names follow
			// the same suffix.
			fillBudgetPlanWithFactsNewCaller = new RemoteMethodCaller("MonthlyPnLBudgetService", "fillBudgetPlanWithFactsNew");
			fillBudgetPlanWithFactsNewCaller.AddArg("budgetPlan", typeof(BudgetPlanDocumentListRecord));
			fillBudgetPlanWithFactsNewCaller.AddArg("departments", typeof(System.Collections.Generic.ICollection<DepartmentEntity>));
			// The third argument, a bool; all three FillBudgetPlanWithFactsNew overloads put it
			// after the plan and the departments.
			fillBudgetPlanWithFactsNewCaller.AddArg("fillPrevYear", typeof(bool));
			getBudgetPlanCaller = new RemoteMethodCaller("MonthlyPnLBudgetService", "getBudgetPlan");
			getBudgetPlanCaller.AddArg("budgetPlanId", typeof(System.Nullable<System.Guid>));
			getBudgetPlanCaller.AddArg("departments", typeof(System.Collections.Generic.ICollection<DepartmentEntity>));
			getBudgetPlanListCaller = new RemoteMethodCaller("MonthlyPnLBudgetService", "getBudgetPlanList");
			// The list bounds are nullable DateTime values rather than the annual service's
			// nullable int bounds, and either may be left without a value.
			getBudgetPlanListCaller.AddArg("dateFrom", typeof(System.Nullable<System.DateTime>));
			getBudgetPlanListCaller.AddArg("dateTo", typeof(System.Nullable<System.DateTime>));
			saveBudgetPlanCaller = new RemoteMethodCaller("MonthlyPnLBudgetService", "saveBudgetPlan");
			saveBudgetPlanCaller.AddArg("budgetPlan", typeof(BudgetPlanDocumentListRecord));
			setDeletedStatusCaller = new RemoteMethodCaller("MonthlyPnLBudgetService", "setDeletedStatus");
			setDeletedStatusCaller.AddArg("budgetPlan", typeof(BudgetPlanDocumentListRecord));
			setDeletedStatusCaller.AddArg("deleted", typeof(bool));
		}

		/// <summary>
		/// CreateCall form: passes the arguments as separate values in registration order, names
		/// the expected result type, and returns the IServiceMethodCall&lt;T&gt; that CreateCall
		/// produces.
		/// </summary>
		public IServiceMethodCall<BudgetPlanDocumentListRecord> CopyOfBudgetPlan(System.Nullable<System.Guid> budgetPlan, System.Collections.Generic.ICollection<DepartmentEntity> departments) {
			return copyOfBudgetPlanCaller.CreateCall<BudgetPlanDocumentListRecord>(budgetPlan, departments);
		}

		public IServiceMethodCall<BudgetPlanDocumentListRecord> CreateBudgetPlan(System.Nullable<System.DateTime> date, System.Collections.Generic.ICollection<DepartmentEntity> departments) {
			return createBudgetPlanCaller.CreateCall<BudgetPlanDocumentListRecord>(date, departments);
		}

		public IServiceMethodCall<BudgetPlanDocumentListRecord> FillBudgetPlanWithFactsNew(BudgetPlanDocumentListRecord budgetPlan, System.Collections.Generic.ICollection<DepartmentEntity> departments, bool fillPrevYear) {
			return fillBudgetPlanWithFactsNewCaller.CreateCall<BudgetPlanDocumentListRecord>(budgetPlan, departments, fillPrevYear);
		}

		public IServiceMethodCall<BudgetPlanDocumentListRecord> GetBudgetPlan(System.Nullable<System.Guid> budgetPlanId, System.Collections.Generic.ICollection<DepartmentEntity> departments) {
			return getBudgetPlanCaller.CreateCall<BudgetPlanDocumentListRecord>(budgetPlanId, departments);
		}

		public IServiceMethodCall<System.Collections.Generic.ICollection<BudgetPlanDocumentListRecord>> GetBudgetPlanList(System.Nullable<System.DateTime> dateFrom, System.Nullable<System.DateTime> dateTo) {
			return getBudgetPlanListCaller.CreateCall<System.Collections.Generic.ICollection<BudgetPlanDocumentListRecord>>(dateFrom, dateTo);
		}

		/// <summary>
		/// Save and SetDeletedStatus use object as their result type in this form and the Task
		/// form, and a parameterless System.Action in the callback form.
		/// </summary>
		public IServiceMethodCall<object> SaveBudgetPlan(BudgetPlanDocumentListRecord budgetPlan) {
			return saveBudgetPlanCaller.CreateCall<object>(budgetPlan);
		}

		public IServiceMethodCall<object> SetDeletedStatus(BudgetPlanDocumentListRecord budgetPlan, bool deleted) {
			return setDeletedStatusCaller.CreateCall<object>(budgetPlan, deleted);
		}

		/// <summary>
		/// Callback form: the public signature takes errorHandler then resultHandler, while
		/// CallAsync receives them as resultHandler then errorHandler.
		/// </summary>
		public void CopyOfBudgetPlan(System.Nullable<System.Guid> budgetPlan, System.Collections.Generic.ICollection<DepartmentEntity> departments, AsyncErrorHandler errorHandler, System.Action<BudgetPlanDocumentListRecord> resultHandler) {
			copyOfBudgetPlanCaller.CallAsync(new object[] {budgetPlan, departments}, resultHandler, errorHandler);
		}

		public void CreateBudgetPlan(System.Nullable<System.DateTime> date, System.Collections.Generic.ICollection<DepartmentEntity> departments, AsyncErrorHandler errorHandler, System.Action<BudgetPlanDocumentListRecord> resultHandler) {
			createBudgetPlanCaller.CallAsync(new object[] {date, departments}, resultHandler, errorHandler);
		}

		/// <summary>
		/// Packs the plan, the departments and fillPrevYear into a three-element array in
		/// registration order; reordering it here would break the match with the registered names.
		/// </summary>
		public void FillBudgetPlanWithFactsNew(BudgetPlanDocumentListRecord budgetPlan, System.Collections.Generic.ICollection<DepartmentEntity> departments, bool fillPrevYear, AsyncErrorHandler errorHandler, System.Action<BudgetPlanDocumentListRecord> resultHandler) {
			fillBudgetPlanWithFactsNewCaller.CallAsync(new object[] {budgetPlan, departments, fillPrevYear}, resultHandler, errorHandler);
		}

		public void GetBudgetPlan(System.Nullable<System.Guid> budgetPlanId, System.Collections.Generic.ICollection<DepartmentEntity> departments, AsyncErrorHandler errorHandler, System.Action<BudgetPlanDocumentListRecord> resultHandler) {
			getBudgetPlanCaller.CallAsync(new object[] {budgetPlanId, departments}, resultHandler, errorHandler);
		}

		public void GetBudgetPlanList(System.Nullable<System.DateTime> dateFrom, System.Nullable<System.DateTime> dateTo, AsyncErrorHandler errorHandler, System.Action<System.Collections.Generic.ICollection<BudgetPlanDocumentListRecord>> resultHandler) {
			getBudgetPlanListCaller.CallAsync(new object[] {dateFrom, dateTo}, resultHandler, errorHandler);
		}

		public void SaveBudgetPlan(BudgetPlanDocumentListRecord budgetPlan, AsyncErrorHandler errorHandler, System.Action resultHandler) {
			saveBudgetPlanCaller.CallAsync(new object[] {budgetPlan}, resultHandler, errorHandler);
		}

		public void SetDeletedStatus(BudgetPlanDocumentListRecord budgetPlan, bool deleted, AsyncErrorHandler errorHandler, System.Action resultHandler) {
			setDeletedStatusCaller.CallAsync(new object[] {budgetPlan, deleted}, resultHandler, errorHandler);
		}

		/// <summary>
		/// Task form: returns the Task from Call, passing asyncState through unchanged along with
		/// requestTimeout, which is null when omitted.
		/// </summary>
		public System.Threading.Tasks.Task<BudgetPlanDocumentListRecord> CopyOfBudgetPlan(System.Nullable<System.Guid> budgetPlan, System.Collections.Generic.ICollection<DepartmentEntity> departments, object asyncState, System.TimeSpan? requestTimeout = null) {
			return copyOfBudgetPlanCaller.Call<BudgetPlanDocumentListRecord>(new object[] {budgetPlan, departments}, asyncState, requestTimeout);
		}

		public System.Threading.Tasks.Task<BudgetPlanDocumentListRecord> CreateBudgetPlan(System.Nullable<System.DateTime> date, System.Collections.Generic.ICollection<DepartmentEntity> departments, object asyncState, System.TimeSpan? requestTimeout = null) {
			return createBudgetPlanCaller.Call<BudgetPlanDocumentListRecord>(new object[] {date, departments}, asyncState, requestTimeout);
		}

		public System.Threading.Tasks.Task<BudgetPlanDocumentListRecord> FillBudgetPlanWithFactsNew(BudgetPlanDocumentListRecord budgetPlan, System.Collections.Generic.ICollection<DepartmentEntity> departments, bool fillPrevYear, object asyncState, System.TimeSpan? requestTimeout = null) {
			return fillBudgetPlanWithFactsNewCaller.Call<BudgetPlanDocumentListRecord>(new object[] {budgetPlan, departments, fillPrevYear}, asyncState, requestTimeout);
		}

		public System.Threading.Tasks.Task<BudgetPlanDocumentListRecord> GetBudgetPlan(System.Nullable<System.Guid> budgetPlanId, System.Collections.Generic.ICollection<DepartmentEntity> departments, object asyncState, System.TimeSpan? requestTimeout = null) {
			return getBudgetPlanCaller.Call<BudgetPlanDocumentListRecord>(new object[] {budgetPlanId, departments}, asyncState, requestTimeout);
		}

		public System.Threading.Tasks.Task<System.Collections.Generic.ICollection<BudgetPlanDocumentListRecord>> GetBudgetPlanList(System.Nullable<System.DateTime> dateFrom, System.Nullable<System.DateTime> dateTo, object asyncState, System.TimeSpan? requestTimeout = null) {
			// This result type argument must match the ICollection<BudgetPlanDocumentListRecord>
			// used by the other two list forms.
			return getBudgetPlanListCaller.Call<System.Collections.Generic.ICollection<BudgetPlanDocumentListRecord>>(new object[] {dateFrom, dateTo}, asyncState, requestTimeout);
		}

		public System.Threading.Tasks.Task<object> SaveBudgetPlan(BudgetPlanDocumentListRecord budgetPlan, object asyncState, System.TimeSpan? requestTimeout = null) {
			return saveBudgetPlanCaller.Call<object>(new object[] {budgetPlan}, asyncState, requestTimeout);
		}

		public System.Threading.Tasks.Task<object> SetDeletedStatus(BudgetPlanDocumentListRecord budgetPlan, bool deleted, object asyncState, System.TimeSpan? requestTimeout = null) {
			// A two-element array, the plan first and the boxed bool second, in the order
			// registered for setDeletedStatus.
			return setDeletedStatusCaller.Call<object>(new object[] {budgetPlan, deleted}, asyncState, requestTimeout);
		}
	}
}
