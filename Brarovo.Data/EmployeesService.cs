/*
 * Forwards calls for a group of operations, all registered under the service name "employees". The
 * constructor builds one RemoteMethodCaller per operation and registers each argument's name and
 * declared type in order. Every operation is then offered three ways, and all three share that
 * operation's caller. The first returns an IServiceMethodCall<T> from CreateCall. The second is
 * void and hands result and error handlers to CallAsync. The third returns a Task<T> from Call,
 * with an async state and an optional timeout. The methods keep no state of their own: each packs
 * its parameters into an object array, in registration order, and passes it on.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Brarovo.Data
{
	/// <summary>
	/// Implements IEmployeesService by delegating every member to a per-operation caller field. The
	/// class and its constructor are internal, so only code in this assembly can create one.
	/// </summary>
	internal class EmployeesService : IEmployeesService
	{
		internal EmployeesService()
		{
			#pragma warning disable 612
			// Registers eight arguments. Each AddAdvanceForListEmployees overload packs its array
			// in this same order, from userAdvances through payrollId, so a new argument must be
			// inserted at the same position in all four places.
			addAdvanceForListEmployeesCaller = new RemoteMethodCaller("employees", "addAdvanceForListEmployees");
			// The advances are sent as one dictionary keyed by user, so a call can carry only one
			// amount per user. For example, {first: 100, second: 250} becomes a single argument
			// with two entries, not two requests.
			addAdvanceForListEmployeesCaller.AddArg("userAdvances", typeof(Dictionary<User, decimal>));
			addAdvanceForListEmployeesCaller.AddArg("date", typeof(DateTime?));
			// account and counteragent are reference types. A null here is forwarded as a null
			// array element.
			addAdvanceForListEmployeesCaller.AddArg("account", typeof(Account));
			addAdvanceForListEmployeesCaller.AddArg("counteragent", typeof(User));
			addAdvanceForListEmployeesCaller.AddArg("department", typeof(DepartmentEntity));
			addAdvanceForListEmployeesCaller.AddArg("comment", typeof(string));
			// cashFlowCategory is registered after comment and before payrollId. The order is
			// positional, so moving it here means moving it in every array below.
			addAdvanceForListEmployeesCaller.AddArg("cashFlowCategory", typeof(CashFlowCategory));
			// payrollId is a nullable Guid. When it has no value it boxes to a null reference in
			// the argument array, not to Guid.Empty.
			addAdvanceForListEmployeesCaller.AddArg("payrollId", typeof(Guid?));
			// Registers the whole attendance entry object as the only argument. The delete
			// counterpart sends just an id.
			addAttendanceEntryCaller = new RemoteMethodCaller("employees", "addAttendanceEntry");
			addAttendanceEntryCaller.AddArg("attendanceEntry", typeof(EmployeeAttendanceEntry));
			// The single argument is registered under the name removalType, using the ByValue
			// wrapper type rather than the bare AttendanceType. This matches the parameter of all
			// three AddAttendanceType overloads.
			addAttendanceTypeCaller = new RemoteMethodCaller("employees", "addAttendanceType");
			addAttendanceTypeCaller.AddArg("removalType", typeof(Framework.Data.ByValue<AttendanceType>));
			// Each schedule item maps to a bool. Because the items are dictionary keys, an item
			// can appear only once per call, and the item type's equality decides what counts as
			// the same item.
			addOrUpdateScheduleItemsCaller = new RemoteMethodCaller("employees", "addOrUpdateScheduleItems");
			addOrUpdateScheduleItemsCaller.AddArg("items", typeof(Dictionary<EmployeeScheduleItem, bool>));
			// The single-employee penalty or bonus operation registers six arguments. Its date
			// uses DateInfo rather than DateTime?, as do the list and query variants further down.
			addPenaltyOrBonusTransactionCaller = new RemoteMethodCaller("employees", "addPenaltyOrBonusTransaction");
			addPenaltyOrBonusTransactionCaller.AddArg("user", typeof(User));
			addPenaltyOrBonusTransactionCaller.AddArg("date", typeof(DateInfo));
			addPenaltyOrBonusTransactionCaller.AddArg("type", typeof(PenaltyOrBonusType));
			// sum is a nullable decimal. Without a value it goes into the array as a null
			// reference, so "no amount" and 0m are sent differently.
			addPenaltyOrBonusTransactionCaller.AddArg("sum", typeof(decimal?));
			addPenaltyOrBonusTransactionCaller.AddArg("comment", typeof(string));
			addPenaltyOrBonusTransactionCaller.AddArg("department", typeof(DepartmentEntity));
			// The list variant drops user and sum in favour of one dictionary of per-user amounts,
			// so it registers five arguments instead of six. Date, type, comment and department
			// are sent once for the whole dictionary.
			addPenaltyOrBonusTransactionForListEmployeesCaller = new RemoteMethodCaller("employees", "addPenaltyOrBonusTransactionForListEmployees");
			addPenaltyOrBonusTransactionForListEmployeesCaller.AddArg("userPays", typeof(Dictionary<User, decimal>));
			addPenaltyOrBonusTransactionForListEmployeesCaller.AddArg("date", typeof(DateInfo));
			addPenaltyOrBonusTransactionForListEmployeesCaller.AddArg("type", typeof(PenaltyOrBonusType));
			addPenaltyOrBonusTransactionForListEmployeesCaller.AddArg("comment", typeof(string));
			addPenaltyOrBonusTransactionForListEmployeesCaller.AddArg("department", typeof(DepartmentEntity));
			// Adding a penalty or bonus type sends the ByValue wrapper. The delete and undelete
			// callers register the bare PenaltyOrBonusType instead.
			addPenaltyOrBonusTypeCaller = new RemoteMethodCaller("employees", "addPenaltyOrBonusType");
			addPenaltyOrBonusTypeCaller.AddArg("penaltyOrBonusType", typeof(Framework.Data.ByValue<PenaltyOrBonusType>));
			// The argument is named role in the add, update, delete and undelete callers alike.
			// Only add and update register the ByValue<Role> wrapper.
			addRoleCaller = new RemoteMethodCaller("employees", "addRole");
			addRoleCaller.AddArg("role", typeof(Framework.Data.ByValue<Role>));
			// Registers nine arguments, led by a nullable itemId. updateScheduleItemCaller repeats
			// this exact list, so the two must change together.
			addScheduleItemCaller = new RemoteMethodCaller("employees", "addScheduleItem");
			addScheduleItemCaller.AddArg("itemId", typeof(Guid?));
			addScheduleItemCaller.AddArg("type", typeof(ScheduleType));
			addScheduleItemCaller.AddArg("user", typeof(User));
			addScheduleItemCaller.AddArg("dateFrom", typeof(DateTime?));
			addScheduleItemCaller.AddArg("dateTo", typeof(DateTime?));
			addScheduleItemCaller.AddArg("role", typeof(Role));
			// nonPaidMinutes is a plain int, not nullable, so every call carries a number, boxed
			// into the array. A value of 30 travels as a boxed 30 at index 6.
			addScheduleItemCaller.AddArg("nonPaidMinutes", typeof(int));
			addScheduleItemCaller.AddArg("department", typeof(DepartmentEntity));
			// createAttendance is a non-nullable bool, so it is always sent as either true or
			// false.
			addScheduleItemCaller.AddArg("createAttendance", typeof(bool));
			// The by-type variant registers six arguments. A single scheduleDate takes the place
			// of the dateFrom/dateTo range, and role and nonPaidMinutes are not sent.
			addScheduleItemByTypeCaller = new RemoteMethodCaller("employees", "addScheduleItemByType");
			addScheduleItemByTypeCaller.AddArg("itemId", typeof(Guid?));
			addScheduleItemByTypeCaller.AddArg("type", typeof(ScheduleType));
			addScheduleItemByTypeCaller.AddArg("user", typeof(User));
			addScheduleItemByTypeCaller.AddArg("scheduleDate", typeof(DateTime?));
			addScheduleItemByTypeCaller.AddArg("department", typeof(DepartmentEntity));
			addScheduleItemByTypeCaller.AddArg("createAttendance", typeof(bool));
			// The ScheduleType wrapper is registered under the name product. The add and update
			// session-timetable methods use the same parameter name.
			addSessionTimetableCaller = new RemoteMethodCaller("employees", "addSessionTimetable");
			addSessionTimetableCaller.AddArg("product", typeof(Framework.Data.ByValue<ScheduleType>));
			// Cancelling identifies the transaction by a nullable id plus a comment, rather than
			// sending the transaction object.
			cancelPenaltyOrBonusTransactionCaller = new RemoteMethodCaller("employees", "cancelPenaltyOrBonusTransaction");
			cancelPenaltyOrBonusTransactionCaller.AddArg("id", typeof(Guid?));
			cancelPenaltyOrBonusTransactionCaller.AddArg("comment", typeof(string));
			// Creating and updating a medical analysis register the ByValue wrapper under entity.
			// The soft-delete caller registers the bare type together with a flag.
			createMedicalAnalysisCaller = new RemoteMethodCaller("employees", "createMedicalAnalysis");
			createMedicalAnalysisCaller.AddArg("entity", typeof(Framework.Data.ByValue<MedicalAnalysisType>));
			// Deletes by nullable id alone. A null id becomes a null array element.
			deleteAttendanceEntryCaller = new RemoteMethodCaller("employees", "deleteAttendanceEntry");
			deleteAttendanceEntryCaller.AddArg("attendanceEntryId", typeof(Guid?));
			// The attendance type is sent together with a bool named delete. Both are forwarded
			// unchanged, so the effect of the flag is decided by the receiving operation.
			deleteAttendanceTypeCaller = new RemoteMethodCaller("employees", "deleteAttendanceType");
			deleteAttendanceTypeCaller.AddArg("attendanceType", typeof(AttendanceType));
			deleteAttendanceTypeCaller.AddArg("delete", typeof(bool));
			deletePenaltyOrBonusTypeCaller = new RemoteMethodCaller("employees", "deletePenaltyOrBonusType");
			deletePenaltyOrBonusTypeCaller.AddArg("penaltyOrBonusType", typeof(PenaltyOrBonusType));
			// deleteRole and undeleteRole register the same single bare Role argument and differ
			// only in the operation name.
			deleteRoleCaller = new RemoteMethodCaller("employees", "deleteRole");
			deleteRoleCaller.AddArg("role", typeof(Role));
			// This is the single-id delete. The batch form below takes a collection instead.
			deleteScheduleItemCaller = new RemoteMethodCaller("employees", "deleteScheduleItem");
			deleteScheduleItemCaller.AddArg("id", typeof(Guid?));
			// The batch delete takes an ICollection<Guid>, which, unlike a set, can hold the same
			// id twice. It is forwarded as given, without removing duplicates.
			deleteScheduleItemsCaller = new RemoteMethodCaller("employees", "deleteScheduleItems");
			deleteScheduleItemsCaller.AddArg("delete", typeof(ICollection<Guid>));
			// Deleting, and later undeleting, a session timetable registers the bare ScheduleType
			// under the name timetable, not product.
			deleteSessionTimetableCaller = new RemoteMethodCaller("employees", "deleteSessionTimetable");
			deleteSessionTimetableCaller.AddArg("timetable", typeof(ScheduleType));
			// The department comes before the date range here. In the employee-filtered queries
			// the dates come first.
			getScheduleItemsForDepartmentCaller = new RemoteMethodCaller("employees", "getScheduleItemsForDepartment");
			getScheduleItemsForDepartmentCaller.AddArg("department", typeof(DepartmentEntity));
			getScheduleItemsForDepartmentCaller.AddArg("dateFrom", typeof(DateTime?));
			getScheduleItemsForDepartmentCaller.AddArg("dateTo", typeof(DateTime?));
			// includeAll is a nullable bool, so three states reach the array: true, false, or a
			// null element.
			getAllAttendanceEntriesCaller = new RemoteMethodCaller("employees", "getAllAttendanceEntries");
			getAllAttendanceEntriesCaller.AddArg("dateFrom", typeof(DateTime?));
			getAllAttendanceEntriesCaller.AddArg("dateTo", typeof(DateTime?));
			getAllAttendanceEntriesCaller.AddArg("includeAll", typeof(bool?));
			// The employee filter is the last argument, after both dates. This is the reverse of
			// the penalty or bonus query, where the user comes first.
			getAllAttendanceEntriesByEmployeeCaller = new RemoteMethodCaller("employees", "getAllAttendanceEntriesByEmployee");
			getAllAttendanceEntriesByEmployeeCaller.AddArg("dateFrom", typeof(DateTime?));
			getAllAttendanceEntriesByEmployeeCaller.AddArg("dateTo", typeof(DateTime?));
			getAllAttendanceEntriesByEmployeeCaller.AddArg("employee", typeof(User));
			// The intersection query takes only the date range. Its per-employee form at
			// getEmployeeAttendanceEntriesByIntersection adds an employee third.
			getAllAttendanceEntriesByIntersectionCaller = new RemoteMethodCaller("employees", "getAllAttendanceEntriesByIntersection");
			getAllAttendanceEntriesByIntersectionCaller.AddArg("dateFrom", typeof(DateTime?));
			getAllAttendanceEntriesByIntersectionCaller.AddArg("dateTo", typeof(DateTime?));
			// Takes only the date range and no employee filter.
			getAllScheduleItemsCaller = new RemoteMethodCaller("employees", "getAllScheduleItems");
			getAllScheduleItemsCaller.AddArg("dateFrom", typeof(DateTime?));
			getAllScheduleItemsCaller.AddArg("dateTo", typeof(DateTime?));
			getAllScheduleItemsByEmployeeCaller = new RemoteMethodCaller("employees", "getAllScheduleItemsByEmployee");
			getAllScheduleItemsByEmployeeCaller.AddArg("dateFrom", typeof(DateTime?));
			getAllScheduleItemsByEmployeeCaller.AddArg("dateTo", typeof(DateTime?));
			getAllScheduleItemsByEmployeeCaller.AddArg("employee", typeof(User));
			// The plural form takes an ICollection<User>, so a single request can cover several
			// employees.
			getAllScheduleItemsByEmployeesCaller = new RemoteMethodCaller("employees", "getAllScheduleItemsByEmployees");
			getAllScheduleItemsByEmployeesCaller.AddArg("dateFrom", typeof(DateTime?));
			getAllScheduleItemsByEmployeesCaller.AddArg("dateTo", typeof(DateTime?));
			getAllScheduleItemsByEmployeesCaller.AddArg("employees", typeof(ICollection<User>));
			// Uses the same argument order as the per-employee attendance query: dateFrom, dateTo,
			// employee.
			getDefaultAttendanceTypeForCaller = new RemoteMethodCaller("employees", "getDefaultAttendanceTypeFor");
			getDefaultAttendanceTypeForCaller.AddArg("dateFrom", typeof(DateTime?));
			getDefaultAttendanceTypeForCaller.AddArg("dateTo", typeof(DateTime?));
			getDefaultAttendanceTypeForCaller.AddArg("employee", typeof(User));
			// Users arrive as a HashSet, so duplicates have already collapsed, by the set's
			// comparer, before the call is made.
			getDepositsForUsersCaller = new RemoteMethodCaller("employees", "getDepositsForUsers");
			getDepositsForUsersCaller.AddArg("date", typeof(DateTime?));
			getDepositsForUsersCaller.AddArg("users", typeof(HashSet<User>));
			getEmployeeAttendanceEntriesByIntersectionCaller = new RemoteMethodCaller("employees", "getEmployeeAttendanceEntriesByIntersection");
			getEmployeeAttendanceEntriesByIntersectionCaller.AddArg("dateFrom", typeof(DateTime?));
			getEmployeeAttendanceEntriesByIntersectionCaller.AddArg("dateTo", typeof(DateTime?));
			getEmployeeAttendanceEntriesByIntersectionCaller.AddArg("employee", typeof(User));
			// getPaymentStrategies accepts an ICollection<User>, which may repeat a user.
			// getDepositsForUsers, by contrast, requires a HashSet.
			getPaymentStrategiesCaller = new RemoteMethodCaller("employees", "getPaymentStrategies");
			getPaymentStrategiesCaller.AddArg("date", typeof(DateTime?));
			getPaymentStrategiesCaller.AddArg("users", typeof(ICollection<User>));
			getPaymentStrategiesForDepartmentCaller = new RemoteMethodCaller("employees", "getPaymentStrategiesForDepartment");
			getPaymentStrategiesForDepartmentCaller.AddArg("date", typeof(DateTime?));
			getPaymentStrategiesForDepartmentCaller.AddArg("department", typeof(DepartmentEntity));
			// History is looked up by a nullable Guid registered under the name user, not by a
			// User object.
			getPaymentStrategiesHistoryCaller = new RemoteMethodCaller("employees", "getPaymentStrategiesHistory");
			getPaymentStrategiesHistoryCaller.AddArg("user", typeof(Guid?));
			// Registers five arguments: user, DateInfo bounds, a collection of departments, and a
			// HashSet of PenaltyOrBonus values for the types filter.
			getPenaltyOrBonusTransactionsCaller = new RemoteMethodCaller("employees", "getPenaltyOrBonusTransactions");
			getPenaltyOrBonusTransactionsCaller.AddArg("user", typeof(User));
			getPenaltyOrBonusTransactionsCaller.AddArg("dateFrom", typeof(DateInfo));
			getPenaltyOrBonusTransactionsCaller.AddArg("dateTo", typeof(DateInfo));
			getPenaltyOrBonusTransactionsCaller.AddArg("departments", typeof(ICollection<DepartmentEntity>));
			getPenaltyOrBonusTransactionsCaller.AddArg("types", typeof(HashSet<PenaltyOrBonus>));
			// The grouped update sends a set of employees, a start date with no end date, the
			// ordered list of items to save, and a set of roles to exclude.
			groupedUpdatePaymentStrategiesCaller = new RemoteMethodCaller("employees", "groupedUpdatePaymentStrategies");
			groupedUpdatePaymentStrategiesCaller.AddArg("employees", typeof(HashSet<User>));
			groupedUpdatePaymentStrategiesCaller.AddArg("dateFrom", typeof(DateTime?));
			groupedUpdatePaymentStrategiesCaller.AddArg("strategyItemsToSave", typeof(List<PaymentStrategyItemsToSave>));
			groupedUpdatePaymentStrategiesCaller.AddArg("excludedRoles", typeof(HashSet<Role>));
			// Salary amounts are sent as one dictionary keyed by user, so each employee gets at
			// most one amount per call.
			postSalaryForListEmployeesCaller = new RemoteMethodCaller("employees", "postSalaryForListEmployees");
			postSalaryForListEmployeesCaller.AddArg("userPays", typeof(Dictionary<User, decimal>));
			postSalaryForListEmployeesCaller.AddArg("date", typeof(DateTime?));
			postSalaryForListEmployeesCaller.AddArg("department", typeof(DepartmentEntity));
			// The recompute is scoped by a date range and one user, in that order.
			recomputeAllCaller = new RemoteMethodCaller("employees", "recomputeAll");
			recomputeAllCaller.AddArg("dateFrom", typeof(DateTime?));
			recomputeAllCaller.AddArg("dateTo", typeof(DateTime?));
			recomputeAllCaller.AddArg("user", typeof(User));
			// Balances are requested at a single point in time, dateAt, for one account.
			selectAllUsersBalancesCaller = new RemoteMethodCaller("employees", "selectAllUsersBalances");
			selectAllUsersBalancesCaller.AddArg("dateAt", typeof(DateTime?));
			selectAllUsersBalancesCaller.AddArg("account", typeof(Account));
			// Soft deletion sends the entity together with a bool named deleted, so one caller
			// covers both directions of the flag.
			setDeletedMedicalAnalysisCaller = new RemoteMethodCaller("employees", "setDeletedMedicalAnalysis");
			setDeletedMedicalAnalysisCaller.AddArg("entity", typeof(MedicalAnalysisType));
			setDeletedMedicalAnalysisCaller.AddArg("deleted", typeof(bool));
			// Strategies are sent as a List, which keeps the caller's order and allows duplicates.
			setPaymentStrategiesCaller = new RemoteMethodCaller("employees", "setPaymentStrategies");
			setPaymentStrategiesCaller.AddArg("strategies", typeof(List<PaymentStrategy>));
			undeletePenaltyOrBonusTypeCaller = new RemoteMethodCaller("employees", "undeletePenaltyOrBonusType");
			undeletePenaltyOrBonusTypeCaller.AddArg("penaltyOrBonusType", typeof(PenaltyOrBonusType));
			undeleteRoleCaller = new RemoteMethodCaller("employees", "undeleteRole");
			undeleteRoleCaller.AddArg("role", typeof(Role));
			// Uses the same timetable name and bare type as deleteSessionTimetableCaller.
			undeleteSessionTimetableCaller = new RemoteMethodCaller("employees", "undeleteSessionTimetable");
			undeleteSessionTimetableCaller.AddArg("timetable", typeof(ScheduleType));
			// Registers eight arguments. The attendance type travels as a nullable Guid, while
			// department and role are sent as objects. confirmedManually is a non-nullable bool
			// and is always present.
			updateAttendanceEntryCaller = new RemoteMethodCaller("employees", "updateAttendanceEntry");
			updateAttendanceEntryCaller.AddArg("id", typeof(Guid?));
			updateAttendanceEntryCaller.AddArg("dateFrom", typeof(DateTime?));
			updateAttendanceEntryCaller.AddArg("dateTo", typeof(DateTime?));
			updateAttendanceEntryCaller.AddArg("comment", typeof(string));
			updateAttendanceEntryCaller.AddArg("attendanceTypeId", typeof(Guid?));
			updateAttendanceEntryCaller.AddArg("department", typeof(DepartmentEntity));
			updateAttendanceEntryCaller.AddArg("role", typeof(Role));
			updateAttendanceEntryCaller.AddArg("confirmedManually", typeof(bool));
			// Updating an attendance type uses the wrapper type, the same as adding one.
			updateAttendanceTypeCaller = new RemoteMethodCaller("employees", "updateAttendanceType");
			updateAttendanceTypeCaller.AddArg("attendanceType", typeof(Framework.Data.ByValue<AttendanceType>));
			updateMedicalAnalysisCaller = new RemoteMethodCaller("employees", "updateMedicalAnalysis");
			updateMedicalAnalysisCaller.AddArg("entity", typeof(Framework.Data.ByValue<MedicalAnalysisType>));
			// Updating a transaction sends only id, sum, comment and department. Date and type are
			// not part of this call.
			updatePenaltyOrBonusTransactionCaller = new RemoteMethodCaller("employees", "updatePenaltyOrBonusTransaction");
			updatePenaltyOrBonusTransactionCaller.AddArg("id", typeof(Guid?));
			updatePenaltyOrBonusTransactionCaller.AddArg("sum", typeof(decimal?));
			updatePenaltyOrBonusTransactionCaller.AddArg("comment", typeof(string));
			updatePenaltyOrBonusTransactionCaller.AddArg("department", typeof(DepartmentEntity));
			updatePenaltyOrBonusTypeCaller = new RemoteMethodCaller("employees", "updatePenaltyOrBonusType");
			updatePenaltyOrBonusTypeCaller.AddArg("penaltyOrBonusType", typeof(Framework.Data.ByValue<PenaltyOrBonusType>));
			updateRoleCaller = new RemoteMethodCaller("employees", "updateRole");
			updateRoleCaller.AddArg("role", typeof(Framework.Data.ByValue<Role>));
			// Salary settings are sent as a single wrapped object.
			updateSalarySettingsCaller = new RemoteMethodCaller("employees", "updateSalarySettings");
			updateSalarySettingsCaller.AddArg("settings", typeof(Framework.Data.ByValue<SalarySettings>));
			// This list must stay identical to addScheduleItemCaller's nine registrations, because
			// the update methods build the same nine-element array.
			updateScheduleItemCaller = new RemoteMethodCaller("employees", "updateScheduleItem");
			updateScheduleItemCaller.AddArg("itemId", typeof(Guid?));
			updateScheduleItemCaller.AddArg("type", typeof(ScheduleType));
			updateScheduleItemCaller.AddArg("user", typeof(User));
			updateScheduleItemCaller.AddArg("dateFrom", typeof(DateTime?));
			updateScheduleItemCaller.AddArg("dateTo", typeof(DateTime?));
			updateScheduleItemCaller.AddArg("role", typeof(Role));
			updateScheduleItemCaller.AddArg("nonPaidMinutes", typeof(int));
			updateScheduleItemCaller.AddArg("department", typeof(DepartmentEntity));
			updateScheduleItemCaller.AddArg("createAttendance", typeof(bool));
			// Registers the wrapper under the name product, just as addSessionTimetableCaller
			// does.
			updateSessionTimetableCaller = new RemoteMethodCaller("employees", "updateSessionTimetable");
			updateSessionTimetableCaller.AddArg("product", typeof(Framework.Data.ByValue<ScheduleType>));
			#pragma warning restore 612
		}

		/// <summary>
		/// The deferred form packs the eight values in registration order and returns what
		/// CreateCall builds, typed as a per-user dictionary of AccountingTransaction. This method
		/// does nothing further with it.
		/// </summary>
		public IServiceMethodCall<Dictionary<User, AccountingTransaction>> AddAdvanceForListEmployees(Dictionary<User, decimal> userAdvances, DateTime? date, Account account, User counteragent, DepartmentEntity department, string comment, CashFlowCategory cashFlowCategory, Guid? payrollId)
		{
			return addAdvanceForListEmployeesCaller.CreateCall<Dictionary<User, AccountingTransaction>>(new object[] { userAdvances, date, account, counteragent, department, comment, cashFlowCategory, payrollId });
		}

		/// <summary>
		/// Returns the call object typed as object. In the callback overload the same operation
		/// uses a parameterless Action.
		/// </summary>
		public IServiceMethodCall<object> AddAttendanceEntry(EmployeeAttendanceEntry attendanceEntry)
		{
			return addAttendanceEntryCaller.CreateCall<object>(new object[] { attendanceEntry });
		}

		/// <summary>
		/// The removalType parameter becomes element 0, the one slot registered for this operation.
		/// </summary>
		public IServiceMethodCall<object> AddAttendanceType(Framework.Data.ByValue<AttendanceType> removalType)
		{
			return addAttendanceTypeCaller.CreateCall<object>(new object[] { removalType });
		}

		/// <summary>
		/// The dictionary is placed into the array as-is. It is not copied here, so the caller
		/// should not change it while the call is still in use.
		/// </summary>
		public IServiceMethodCall<object> AddOrUpdateScheduleItems(Dictionary<EmployeeScheduleItem, bool> items)
		{
			return addOrUpdateScheduleItemsCaller.CreateCall<object>(new object[] { items });
		}

		/// <summary>
		/// The six values go in user, date, type, sum, comment, department order. A null sum
		/// becomes a null element at index 3.
		/// </summary>
		public IServiceMethodCall<PenaltyOrBonusInfo> AddPenaltyOrBonusTransaction(User user, DateInfo date, PenaltyOrBonusType type, decimal? sum, string comment, DepartmentEntity department)
		{
			return addPenaltyOrBonusTransactionCaller.CreateCall<PenaltyOrBonusInfo>(new object[] { user, date, type, sum, comment, department });
		}

		/// <summary>
		/// Five elements, in userPays, date, type, comment, department order, matching the five
		/// registrations.
		/// </summary>
		public IServiceMethodCall<object> AddPenaltyOrBonusTransactionForListEmployees(Dictionary<User, decimal> userPays, DateInfo date, PenaltyOrBonusType type, string comment, DepartmentEntity department)
		{
			return addPenaltyOrBonusTransactionForListEmployeesCaller.CreateCall<object>(new object[] { userPays, date, type, comment, department });
		}

		public IServiceMethodCall<object> AddPenaltyOrBonusType(Framework.Data.ByValue<PenaltyOrBonusType> penaltyOrBonusType)
		{
			return addPenaltyOrBonusTypeCaller.CreateCall<object>(new object[] { penaltyOrBonusType });
		}

		/// <summary>
		/// This is the only role operation whose call is typed with Role. Update and delete are
		/// typed as object.
		/// </summary>
		public IServiceMethodCall<Role> AddRole(Framework.Data.ByValue<Role> role)
		{
			return addRoleCaller.CreateCall<Role>(new object[] { role });
		}

		/// <summary>
		/// Worked example: AddScheduleItem(null, t, u, from, to, r, 30, d, true) builds [null, t,
		/// u, from, to, r, 30, d, true]. These are nine elements, with the int and bool boxed at
		/// indexes 6 and 8.
		/// </summary>
		public IServiceMethodCall<EmployeeScheduleItem> AddScheduleItem(Guid? itemId, ScheduleType type, User user, DateTime? dateFrom, DateTime? dateTo, Role role, int nonPaidMinutes, DepartmentEntity department, bool createAttendance)
		{
			return addScheduleItemCaller.CreateCall<EmployeeScheduleItem>(new object[] { itemId, type, user, dateFrom, dateTo, role, nonPaidMinutes, department, createAttendance });
		}

		/// <summary>
		/// Six elements. scheduleDate sits at index 3, where the ranged form has dateFrom.
		/// </summary>
		public IServiceMethodCall<EmployeeScheduleItem> AddScheduleItemByType(Guid? itemId, ScheduleType type, User user, DateTime? scheduleDate, DepartmentEntity department, bool createAttendance)
		{
			return addScheduleItemByTypeCaller.CreateCall<EmployeeScheduleItem>(new object[] { itemId, type, user, scheduleDate, department, createAttendance });
		}

		/// <summary>
		/// Returns a call typed as ScheduleType, so the result can be a timetable rather than
		/// nothing.
		/// </summary>
		public IServiceMethodCall<ScheduleType> AddSessionTimetable(Framework.Data.ByValue<ScheduleType> product)
		{
			return addSessionTimetableCaller.CreateCall<ScheduleType>(new object[] { product });
		}

		/// <summary>
		/// Two elements, id then comment. The result is typed as PenaltyOrBonusInfo, just like
		/// adding a transaction.
		/// </summary>
		public IServiceMethodCall<PenaltyOrBonusInfo> CancelPenaltyOrBonusTransaction(Guid? id, string comment)
		{
			return cancelPenaltyOrBonusTransactionCaller.CreateCall<PenaltyOrBonusInfo>(new object[] { id, comment });
		}

		public IServiceMethodCall<object> CreateMedicalAnalysis(Framework.Data.ByValue<MedicalAnalysisType> entity)
		{
			return createMedicalAnalysisCaller.CreateCall<object>(new object[] { entity });
		}

		/// <summary>
		/// A null attendanceEntryId is forwarded as a null element. No check is made here.
		/// </summary>
		public IServiceMethodCall<object> DeleteAttendanceEntry(Guid? attendanceEntryId)
		{
			return deleteAttendanceEntryCaller.CreateCall<object>(new object[] { attendanceEntryId });
		}

		/// <summary>
		/// Both the entity and the flag are passed through. false is boxed like true, not dropped.
		/// </summary>
		public IServiceMethodCall<object> DeleteAttendanceType(AttendanceType attendanceType, bool delete)
		{
			return deleteAttendanceTypeCaller.CreateCall<object>(new object[] { attendanceType, delete });
		}

		public IServiceMethodCall<object> DeletePenaltyOrBonusType(PenaltyOrBonusType penaltyOrBonusType)
		{
			return deletePenaltyOrBonusTypeCaller.CreateCall<object>(new object[] { penaltyOrBonusType });
		}

		public IServiceMethodCall<object> DeleteRole(Role role)
		{
			return deleteRoleCaller.CreateCall<object>(new object[] { role });
		}

		public IServiceMethodCall<object> DeleteScheduleItem(Guid? id)
		{
			return deleteScheduleItemCaller.CreateCall<object>(new object[] { id });
		}

		/// <summary>
		/// The collection is wrapped as the array's single element, so its contents are not
		/// expanded into separate arguments.
		/// </summary>
		public IServiceMethodCall<object> DeleteScheduleItems(ICollection<Guid> delete)
		{
			return deleteScheduleItemsCaller.CreateCall<object>(new object[] { delete });
		}

		public IServiceMethodCall<object> DeleteSessionTimetable(ScheduleType timetable)
		{
			return deleteSessionTimetableCaller.CreateCall<object>(new object[] { timetable });
		}

		/// <summary>
		/// Note that department comes first here. Passing the dates first would put them in the
		/// wrong registered slots.
		/// </summary>
		public IServiceMethodCall<ICollection<EmployeeScheduleItem>> GetScheduleItemsForDepartment(DepartmentEntity department, DateTime? dateFrom, DateTime? dateTo)
		{
			return getScheduleItemsForDepartmentCaller.CreateCall<ICollection<EmployeeScheduleItem>>(new object[] { department, dateFrom, dateTo });
		}

		/// <summary>
		/// includeAll keeps its null state: a bool? with no value boxes to null, not to false.
		/// </summary>
		public IServiceMethodCall<ICollection<EmployeeAttendanceEntry>> GetAllAttendanceEntries(DateTime? dateFrom, DateTime? dateTo, bool? includeAll)
		{
			return getAllAttendanceEntriesCaller.CreateCall<ICollection<EmployeeAttendanceEntry>>(new object[] { dateFrom, dateTo, includeAll });
		}

		public IServiceMethodCall<ICollection<EmployeeAttendanceEntry>> GetAllAttendanceEntriesByEmployee(DateTime? dateFrom, DateTime? dateTo, User employee)
		{
			return getAllAttendanceEntriesByEmployeeCaller.CreateCall<ICollection<EmployeeAttendanceEntry>>(new object[] { dateFrom, dateTo, employee });
		}

		/// <summary>
		/// Only two elements, matching the two registrations.
		/// </summary>
		public IServiceMethodCall<ICollection<EmployeeAttendanceEntry>> GetAllAttendanceEntriesByIntersection(DateTime? dateFrom, DateTime? dateTo)
		{
			return getAllAttendanceEntriesByIntersectionCaller.CreateCall<ICollection<EmployeeAttendanceEntry>>(new object[] { dateFrom, dateTo });
		}

		public IServiceMethodCall<ICollection<EmployeeScheduleItem>> GetAllScheduleItems(DateTime? dateFrom, DateTime? dateTo)
		{
			return getAllScheduleItemsCaller.CreateCall<ICollection<EmployeeScheduleItem>>(new object[] { dateFrom, dateTo });
		}

		public IServiceMethodCall<ICollection<EmployeeScheduleItem>> GetAllScheduleItemsByEmployee(DateTime? dateFrom, DateTime? dateTo, User employee)
		{
			return getAllScheduleItemsByEmployeeCaller.CreateCall<ICollection<EmployeeScheduleItem>>(new object[] { dateFrom, dateTo, employee });
		}

		/// <summary>
		/// The employees collection is a single element at index 2, whatever its size, including
		/// when it is empty.
		/// </summary>
		public IServiceMethodCall<ICollection<EmployeeScheduleItem>> GetAllScheduleItemsByEmployees(DateTime? dateFrom, DateTime? dateTo, ICollection<User> employees)
		{
			return getAllScheduleItemsByEmployeesCaller.CreateCall<ICollection<EmployeeScheduleItem>>(new object[] { dateFrom, dateTo, employees });
		}

		/// <summary>
		/// Typed as a single AttendanceType, not a collection.
		/// </summary>
		public IServiceMethodCall<AttendanceType> GetDefaultAttendanceTypeFor(DateTime? dateFrom, DateTime? dateTo, User employee)
		{
			return getDefaultAttendanceTypeForCaller.CreateCall<AttendanceType>(new object[] { dateFrom, dateTo, employee });
		}

		/// <summary>
		/// Returns a call typed as a per-user decimal dictionary. The HashSet argument means each
		/// user can be asked for at most once.
		/// </summary>
		public IServiceMethodCall<Dictionary<User, decimal>> GetDepositsForUsers(DateTime? date, HashSet<User> users)
		{
			return getDepositsForUsersCaller.CreateCall<Dictionary<User, decimal>>(new object[] { date, users });
		}

		public IServiceMethodCall<ICollection<EmployeeAttendanceEntry>> GetEmployeeAttendanceEntriesByIntersection(DateTime? dateFrom, DateTime? dateTo, User employee)
		{
			return getEmployeeAttendanceEntriesByIntersectionCaller.CreateCall<ICollection<EmployeeAttendanceEntry>>(new object[] { dateFrom, dateTo, employee });
		}

		/// <summary>
		/// The users collection can repeat a user, since it is an ICollection rather than a set.
		/// </summary>
		public IServiceMethodCall<ICollection<PaymentStrategy>> GetPaymentStrategies(DateTime? date, ICollection<User> users)
		{
			return getPaymentStrategiesCaller.CreateCall<ICollection<PaymentStrategy>>(new object[] { date, users });
		}

		/// <summary>
		/// The result is typed as a dictionary from User to PaymentStrategy, one entry per key.
		/// </summary>
		public IServiceMethodCall<Dictionary<User, PaymentStrategy>> GetPaymentStrategiesForDepartment(DateTime? date, DepartmentEntity department)
		{
			return getPaymentStrategiesForDepartmentCaller.CreateCall<Dictionary<User, PaymentStrategy>>(new object[] { date, department });
		}

		/// <summary>
		/// The nullable Guid is boxed directly. A Guid without a value becomes null.
		/// </summary>
		public IServiceMethodCall<ICollection<PaymentStrategy>> GetPaymentStrategiesHistory(Guid? user)
		{
			return getPaymentStrategiesHistoryCaller.CreateCall<ICollection<PaymentStrategy>>(new object[] { user });
		}

		/// <summary>
		/// Five elements in user, dateFrom, dateTo, departments, types order. Any of the reference
		/// arguments may be null and is forwarded that way.
		/// </summary>
		public IServiceMethodCall<List<PenaltyOrBonusInfo>> GetPenaltyOrBonusTransactions(User user, DateInfo dateFrom, DateInfo dateTo, ICollection<DepartmentEntity> departments, HashSet<PenaltyOrBonus> types)
		{
			return getPenaltyOrBonusTransactionsCaller.CreateCall<List<PenaltyOrBonusInfo>>(new object[] { user, dateFrom, dateTo, departments, types });
		}

		/// <summary>
		/// The employee set, start date, item list and excluded-role set are forwarded in that
		/// order as four elements.
		/// </summary>
		public IServiceMethodCall<object> GroupedUpdatePaymentStrategies(HashSet<User> employees, DateTime? dateFrom, List<PaymentStrategyItemsToSave> strategyItemsToSave, HashSet<Role> excludedRoles)
		{
			return groupedUpdatePaymentStrategiesCaller.CreateCall<object>(new object[] { employees, dateFrom, strategyItemsToSave, excludedRoles });
		}

		/// <summary>
		/// Three elements: the salary dictionary, the date and the department.
		/// </summary>
		public IServiceMethodCall<object> PostSalaryForListEmployees(Dictionary<User, decimal> userPays, DateTime? date, DepartmentEntity department)
		{
			return postSalaryForListEmployeesCaller.CreateCall<object>(new object[] { userPays, date, department });
		}

		public IServiceMethodCall<object> RecomputeAll(DateTime? dateFrom, DateTime? dateTo, User user)
		{
			return recomputeAllCaller.CreateCall<object>(new object[] { dateFrom, dateTo, user });
		}

		/// <summary>
		/// dateAt comes first and account second, as registered. The result is typed as a per-user
		/// decimal dictionary.
		/// </summary>
		public IServiceMethodCall<Dictionary<User, decimal>> SelectAllUsersBalances(DateTime? dateAt, Account account)
		{
			return selectAllUsersBalancesCaller.CreateCall<Dictionary<User, decimal>>(new object[] { dateAt, account });
		}

		public IServiceMethodCall<object> SetDeletedMedicalAnalysis(MedicalAnalysisType entity, bool deleted)
		{
			return setDeletedMedicalAnalysisCaller.CreateCall<object>(new object[] { entity, deleted });
		}

		/// <summary>
		/// The list is forwarded as one element, so its order is kept.
		/// </summary>
		public IServiceMethodCall<object> SetPaymentStrategies(List<PaymentStrategy> strategies)
		{
			return setPaymentStrategiesCaller.CreateCall<object>(new object[] { strategies });
		}

		public IServiceMethodCall<object> UndeletePenaltyOrBonusType(PenaltyOrBonusType penaltyOrBonusType)
		{
			return undeletePenaltyOrBonusTypeCaller.CreateCall<object>(new object[] { penaltyOrBonusType });
		}

		public IServiceMethodCall<object> UndeleteRole(Role role)
		{
			return undeleteRoleCaller.CreateCall<object>(new object[] { role });
		}

		public IServiceMethodCall<object> UndeleteSessionTimetable(ScheduleType timetable)
		{
			return undeleteSessionTimetableCaller.CreateCall<object>(new object[] { timetable });
		}

		/// <summary>
		/// Eight elements. attendanceTypeId at index 4 is a nullable Guid, so a missing type goes
		/// in as null.
		/// </summary>
		public IServiceMethodCall<EmployeeAttendanceEntry> UpdateAttendanceEntry(Guid? id, DateTime? dateFrom, DateTime? dateTo, string comment, Guid? attendanceTypeId, DepartmentEntity department, Role role, bool confirmedManually)
		{
			return updateAttendanceEntryCaller.CreateCall<EmployeeAttendanceEntry>(new object[] { id, dateFrom, dateTo, comment, attendanceTypeId, department, role, confirmedManually });
		}

		public IServiceMethodCall<object> UpdateAttendanceType(Framework.Data.ByValue<AttendanceType> attendanceType)
		{
			return updateAttendanceTypeCaller.CreateCall<object>(new object[] { attendanceType });
		}

		public IServiceMethodCall<object> UpdateMedicalAnalysis(Framework.Data.ByValue<MedicalAnalysisType> entity)
		{
			return updateMedicalAnalysisCaller.CreateCall<object>(new object[] { entity });
		}

		/// <summary>
		/// Four elements: id, sum, comment, department. A null sum becomes a null element at index
		/// 1.
		/// </summary>
		public IServiceMethodCall<PenaltyOrBonusInfo> UpdatePenaltyOrBonusTransaction(Guid? id, decimal? sum, string comment, DepartmentEntity department)
		{
			return updatePenaltyOrBonusTransactionCaller.CreateCall<PenaltyOrBonusInfo>(new object[] { id, sum, comment, department });
		}

		public IServiceMethodCall<object> UpdatePenaltyOrBonusType(Framework.Data.ByValue<PenaltyOrBonusType> penaltyOrBonusType)
		{
			return updatePenaltyOrBonusTypeCaller.CreateCall<object>(new object[] { penaltyOrBonusType });
		}

		public IServiceMethodCall<object> UpdateRole(Framework.Data.ByValue<Role> role)
		{
			return updateRoleCaller.CreateCall<object>(new object[] { role });
		}

		public IServiceMethodCall<object> UpdateSalarySettings(Framework.Data.ByValue<SalarySettings> settings)
		{
			return updateSalarySettingsCaller.CreateCall<object>(new object[] { settings });
		}

		/// <summary>
		/// Builds the same nine-slot array as AddScheduleItem and differs only in the caller it
		/// uses.
		/// </summary>
		public IServiceMethodCall<EmployeeScheduleItem> UpdateScheduleItem(Guid? itemId, ScheduleType type, User user, DateTime? dateFrom, DateTime? dateTo, Role role, int nonPaidMinutes, DepartmentEntity department, bool createAttendance)
		{
			return updateScheduleItemCaller.CreateCall<EmployeeScheduleItem>(new object[] { itemId, type, user, dateFrom, dateTo, role, nonPaidMinutes, department, createAttendance });
		}

		public IServiceMethodCall<object> UpdateSessionTimetable(Framework.Data.ByValue<ScheduleType> product)
		{
			return updateSessionTimetableCaller.CreateCall<object>(new object[] { product });
		}

		/// <summary>
		/// The callback form passes resultHandler before errorHandler to CallAsync, the opposite of
		/// the public parameter order. Keep that swap when adding overloads.
		/// </summary>
		public void AddAdvanceForListEmployees(Dictionary<User, decimal> userAdvances, DateTime? date, Account account, User counteragent, DepartmentEntity department, string comment, CashFlowCategory cashFlowCategory, Guid? payrollId, AsyncErrorHandler errorHandler, Action<Dictionary<User, AccountingTransaction>> resultHandler)
		{
			addAdvanceForListEmployeesCaller.CallAsync(new object[] { userAdvances, date, account, counteragent, department, comment, cashFlowCategory, payrollId }, resultHandler, errorHandler);
		}

		/// <summary>
		/// Operations typed as object take a parameterless Action as their result handler, so a
		/// success carries no value.
		/// </summary>
		public void AddAttendanceEntry(EmployeeAttendanceEntry attendanceEntry, AsyncErrorHandler errorHandler, Action resultHandler)
		{
			addAttendanceEntryCaller.CallAsync(new object[] { attendanceEntry }, resultHandler, errorHandler);
		}

		public void AddAttendanceType(Framework.Data.ByValue<AttendanceType> removalType, AsyncErrorHandler errorHandler, Action resultHandler)
		{
			addAttendanceTypeCaller.CallAsync(new object[] { removalType }, resultHandler, errorHandler);
		}

		public void AddOrUpdateScheduleItems(Dictionary<EmployeeScheduleItem, bool> items, AsyncErrorHandler errorHandler, Action resultHandler)
		{
			addOrUpdateScheduleItemsCaller.CallAsync(new object[] { items }, resultHandler, errorHandler);
		}

		/// <summary>
		/// The handler receives a PenaltyOrBonusInfo, the same type the deferred and Task forms are
		/// typed with.
		/// </summary>
		public void AddPenaltyOrBonusTransaction(User user, DateInfo date, PenaltyOrBonusType type, decimal? sum, string comment, DepartmentEntity department, AsyncErrorHandler errorHandler, Action<PenaltyOrBonusInfo> resultHandler)
		{
			addPenaltyOrBonusTransactionCaller.CallAsync(new object[] { user, date, type, sum, comment, department }, resultHandler, errorHandler);
		}

		public void AddPenaltyOrBonusTransactionForListEmployees(Dictionary<User, decimal> userPays, DateInfo date, PenaltyOrBonusType type, string comment, DepartmentEntity department, AsyncErrorHandler errorHandler, Action resultHandler)
		{
			addPenaltyOrBonusTransactionForListEmployeesCaller.CallAsync(new object[] { userPays, date, type, comment, department }, resultHandler, errorHandler);
		}

		public void AddPenaltyOrBonusType(Framework.Data.ByValue<PenaltyOrBonusType> penaltyOrBonusType, AsyncErrorHandler errorHandler, Action resultHandler)
		{
			addPenaltyOrBonusTypeCaller.CallAsync(new object[] { penaltyOrBonusType }, resultHandler, errorHandler);
		}

		/// <summary>
		/// The result handler is an Action&lt;Role&gt;, matching the Role typing of the other two
		/// AddRole forms.
		/// </summary>
		public void AddRole(Framework.Data.ByValue<Role> role, AsyncErrorHandler errorHandler, Action<Role> resultHandler)
		{
			addRoleCaller.CallAsync(new object[] { role }, resultHandler, errorHandler);
		}

		/// <summary>
		/// The same nine values as the deferred form, followed by both handlers.
		/// </summary>
		public void AddScheduleItem(Guid? itemId, ScheduleType type, User user, DateTime? dateFrom, DateTime? dateTo, Role role, int nonPaidMinutes, DepartmentEntity department, bool createAttendance, AsyncErrorHandler errorHandler, Action<EmployeeScheduleItem> resultHandler)
		{
			addScheduleItemCaller.CallAsync(new object[] { itemId, type, user, dateFrom, dateTo, role, nonPaidMinutes, department, createAttendance }, resultHandler, errorHandler);
		}

		public void AddScheduleItemByType(Guid? itemId, ScheduleType type, User user, DateTime? scheduleDate, DepartmentEntity department, bool createAttendance, AsyncErrorHandler errorHandler, Action<EmployeeScheduleItem> resultHandler)
		{
			addScheduleItemByTypeCaller.CallAsync(new object[] { itemId, type, user, scheduleDate, department, createAttendance }, resultHandler, errorHandler);
		}

		public void AddSessionTimetable(Framework.Data.ByValue<ScheduleType> product, AsyncErrorHandler errorHandler, Action<ScheduleType> resultHandler)
		{
			addSessionTimetableCaller.CallAsync(new object[] { product }, resultHandler, errorHandler);
		}

		/// <summary>
		/// Cancel reports a PenaltyOrBonusInfo to its handler, like add and update do.
		/// </summary>
		public void CancelPenaltyOrBonusTransaction(Guid? id, string comment, AsyncErrorHandler errorHandler, Action<PenaltyOrBonusInfo> resultHandler)
		{
			cancelPenaltyOrBonusTransactionCaller.CallAsync(new object[] { id, comment }, resultHandler, errorHandler);
		}

		public void CreateMedicalAnalysis(Framework.Data.ByValue<MedicalAnalysisType> entity, AsyncErrorHandler errorHandler, Action resultHandler)
		{
			createMedicalAnalysisCaller.CallAsync(new object[] { entity }, resultHandler, errorHandler);
		}

		public void DeleteAttendanceEntry(Guid? attendanceEntryId, AsyncErrorHandler errorHandler, Action resultHandler)
		{
			deleteAttendanceEntryCaller.CallAsync(new object[] { attendanceEntryId }, resultHandler, errorHandler);
		}

		public void DeleteAttendanceType(AttendanceType attendanceType, bool delete, AsyncErrorHandler errorHandler, Action resultHandler)
		{
			deleteAttendanceTypeCaller.CallAsync(new object[] { attendanceType, delete }, resultHandler, errorHandler);
		}

		public void DeletePenaltyOrBonusType(PenaltyOrBonusType penaltyOrBonusType, AsyncErrorHandler errorHandler, Action resultHandler)
		{
			deletePenaltyOrBonusTypeCaller.CallAsync(new object[] { penaltyOrBonusType }, resultHandler, errorHandler);
		}

		public void DeleteRole(Role role, AsyncErrorHandler errorHandler, Action resultHandler)
		{
			deleteRoleCaller.CallAsync(new object[] { role }, resultHandler, errorHandler);
		}

		public void DeleteScheduleItem(Guid? id, AsyncErrorHandler errorHandler, Action resultHandler)
		{
			deleteScheduleItemCaller.CallAsync(new object[] { id }, resultHandler, errorHandler);
		}

		/// <summary>
		/// The id collection goes to CallAsync unchanged, as element 0.
		/// </summary>
		public void DeleteScheduleItems(ICollection<Guid> delete, AsyncErrorHandler errorHandler, Action resultHandler)
		{
			deleteScheduleItemsCaller.CallAsync(new object[] { delete }, resultHandler, errorHandler);
		}

		public void DeleteSessionTimetable(ScheduleType timetable, AsyncErrorHandler errorHandler, Action resultHandler)
		{
			deleteSessionTimetableCaller.CallAsync(new object[] { timetable }, resultHandler, errorHandler);
		}

		/// <summary>
		/// The three-state includeAll is forwarded unchanged into the handler-based call.
		/// </summary>
		public void GetAllAttendanceEntries(DateTime? dateFrom, DateTime? dateTo, bool? includeAll, AsyncErrorHandler errorHandler, Action<ICollection<EmployeeAttendanceEntry>> resultHandler)
		{
			getAllAttendanceEntriesCaller.CallAsync(new object[] { dateFrom, dateTo, includeAll }, resultHandler, errorHandler);
		}

		public void GetAllAttendanceEntriesByEmployee(DateTime? dateFrom, DateTime? dateTo, User employee, AsyncErrorHandler errorHandler, Action<ICollection<EmployeeAttendanceEntry>> resultHandler)
		{
			getAllAttendanceEntriesByEmployeeCaller.CallAsync(new object[] { dateFrom, dateTo, employee }, resultHandler, errorHandler);
		}

		public void GetAllAttendanceEntriesByIntersection(DateTime? dateFrom, DateTime? dateTo, AsyncErrorHandler errorHandler, Action<ICollection<EmployeeAttendanceEntry>> resultHandler)
		{
			getAllAttendanceEntriesByIntersectionCaller.CallAsync(new object[] { dateFrom, dateTo }, resultHandler, errorHandler);
		}

		public void GetAllScheduleItems(DateTime? dateFrom, DateTime? dateTo, AsyncErrorHandler errorHandler, Action<ICollection<EmployeeScheduleItem>> resultHandler)
		{
			getAllScheduleItemsCaller.CallAsync(new object[] { dateFrom, dateTo }, resultHandler, errorHandler);
		}

		public void GetAllScheduleItemsByEmployee(DateTime? dateFrom, DateTime? dateTo, User employee, AsyncErrorHandler errorHandler, Action<ICollection<EmployeeScheduleItem>> resultHandler)
		{
			getAllScheduleItemsByEmployeeCaller.CallAsync(new object[] { dateFrom, dateTo, employee }, resultHandler, errorHandler);
		}

		public void GetAllScheduleItemsByEmployees(DateTime? dateFrom, DateTime? dateTo, ICollection<User> employees, AsyncErrorHandler errorHandler, Action<ICollection<EmployeeScheduleItem>> resultHandler)
		{
			getAllScheduleItemsByEmployeesCaller.CallAsync(new object[] { dateFrom, dateTo, employees }, resultHandler, errorHandler);
		}

		public void GetDefaultAttendanceTypeFor(DateTime? dateFrom, DateTime? dateTo, User employee, AsyncErrorHandler errorHandler, Action<AttendanceType> resultHandler)
		{
			getDefaultAttendanceTypeForCaller.CallAsync(new object[] { dateFrom, dateTo, employee }, resultHandler, errorHandler);
		}

		/// <summary>
		/// The handler receives a dictionary keyed by user.
		/// </summary>
		public void GetDepositsForUsers(DateTime? date, HashSet<User> users, AsyncErrorHandler errorHandler, Action<Dictionary<User, decimal>> resultHandler)
		{
			getDepositsForUsersCaller.CallAsync(new object[] { date, users }, resultHandler, errorHandler);
		}

		public void GetEmployeeAttendanceEntriesByIntersection(DateTime? dateFrom, DateTime? dateTo, User employee, AsyncErrorHandler errorHandler, Action<ICollection<EmployeeAttendanceEntry>> resultHandler)
		{
			getEmployeeAttendanceEntriesByIntersectionCaller.CallAsync(new object[] { dateFrom, dateTo, employee }, resultHandler, errorHandler);
		}

		public void GetPaymentStrategies(DateTime? date, ICollection<User> users, AsyncErrorHandler errorHandler, Action<ICollection<PaymentStrategy>> resultHandler)
		{
			getPaymentStrategiesCaller.CallAsync(new object[] { date, users }, resultHandler, errorHandler);
		}

		public void GetPaymentStrategiesForDepartment(DateTime? date, DepartmentEntity department, AsyncErrorHandler errorHandler, Action<Dictionary<User, PaymentStrategy>> resultHandler)
		{
			getPaymentStrategiesForDepartmentCaller.CallAsync(new object[] { date, department }, resultHandler, errorHandler);
		}

		public void GetPaymentStrategiesHistory(Guid? user, AsyncErrorHandler errorHandler, Action<ICollection<PaymentStrategy>> resultHandler)
		{
			getPaymentStrategiesHistoryCaller.CallAsync(new object[] { user }, resultHandler, errorHandler);
		}

		/// <summary>
		/// The filter values are forwarded in the same five-slot order as the deferred form.
		/// </summary>
		public void GetPenaltyOrBonusTransactions(User user, DateInfo dateFrom, DateInfo dateTo, ICollection<DepartmentEntity> departments, HashSet<PenaltyOrBonus> types, AsyncErrorHandler errorHandler, Action<List<PenaltyOrBonusInfo>> resultHandler)
		{
			getPenaltyOrBonusTransactionsCaller.CallAsync(new object[] { user, dateFrom, dateTo, departments, types }, resultHandler, errorHandler);
		}

		/// <summary>
		/// No value is delivered on success. Errors go to errorHandler.
		/// </summary>
		public void GroupedUpdatePaymentStrategies(HashSet<User> employees, DateTime? dateFrom, List<PaymentStrategyItemsToSave> strategyItemsToSave, HashSet<Role> excludedRoles, AsyncErrorHandler errorHandler, Action resultHandler)
		{
			groupedUpdatePaymentStrategiesCaller.CallAsync(new object[] { employees, dateFrom, strategyItemsToSave, excludedRoles }, resultHandler, errorHandler);
		}

		public void PostSalaryForListEmployees(Dictionary<User, decimal> userPays, DateTime? date, DepartmentEntity department, AsyncErrorHandler errorHandler, Action resultHandler)
		{
			postSalaryForListEmployeesCaller.CallAsync(new object[] { userPays, date, department }, resultHandler, errorHandler);
		}

		public void RecomputeAll(DateTime? dateFrom, DateTime? dateTo, User user, AsyncErrorHandler errorHandler, Action resultHandler)
		{
			recomputeAllCaller.CallAsync(new object[] { dateFrom, dateTo, user }, resultHandler, errorHandler);
		}

		/// <summary>
		/// The handler receives the per-user balances dictionary.
		/// </summary>
		public void SelectAllUsersBalances(DateTime? dateAt, Account account, AsyncErrorHandler errorHandler, Action<Dictionary<User, decimal>> resultHandler)
		{
			selectAllUsersBalancesCaller.CallAsync(new object[] { dateAt, account }, resultHandler, errorHandler);
		}

		public void SetDeletedMedicalAnalysis(MedicalAnalysisType entity, bool deleted, AsyncErrorHandler errorHandler, Action resultHandler)
		{
			setDeletedMedicalAnalysisCaller.CallAsync(new object[] { entity, deleted }, resultHandler, errorHandler);
		}

		public void SetPaymentStrategies(List<PaymentStrategy> strategies, AsyncErrorHandler errorHandler, Action resultHandler)
		{
			setPaymentStrategiesCaller.CallAsync(new object[] { strategies }, resultHandler, errorHandler);
		}

		public void UndeletePenaltyOrBonusType(PenaltyOrBonusType penaltyOrBonusType, AsyncErrorHandler errorHandler, Action resultHandler)
		{
			undeletePenaltyOrBonusTypeCaller.CallAsync(new object[] { penaltyOrBonusType }, resultHandler, errorHandler);
		}

		public void UndeleteRole(Role role, AsyncErrorHandler errorHandler, Action resultHandler)
		{
			undeleteRoleCaller.CallAsync(new object[] { role }, resultHandler, errorHandler);
		}

		public void UndeleteSessionTimetable(ScheduleType timetable, AsyncErrorHandler errorHandler, Action resultHandler)
		{
			undeleteSessionTimetableCaller.CallAsync(new object[] { timetable }, resultHandler, errorHandler);
		}

		/// <summary>
		/// The handler receives the EmployeeAttendanceEntry the operation is typed with.
		/// </summary>
		public void UpdateAttendanceEntry(Guid? id, DateTime? dateFrom, DateTime? dateTo, string comment, Guid? attendanceTypeId, DepartmentEntity department, Role role, bool confirmedManually, AsyncErrorHandler errorHandler, Action<EmployeeAttendanceEntry> resultHandler)
		{
			updateAttendanceEntryCaller.CallAsync(new object[] { id, dateFrom, dateTo, comment, attendanceTypeId, department, role, confirmedManually }, resultHandler, errorHandler);
		}

		public void UpdateAttendanceType(Framework.Data.ByValue<AttendanceType> attendanceType, AsyncErrorHandler errorHandler, Action resultHandler)
		{
			updateAttendanceTypeCaller.CallAsync(new object[] { attendanceType }, resultHandler, errorHandler);
		}

		public void UpdateMedicalAnalysis(Framework.Data.ByValue<MedicalAnalysisType> entity, AsyncErrorHandler errorHandler, Action resultHandler)
		{
			updateMedicalAnalysisCaller.CallAsync(new object[] { entity }, resultHandler, errorHandler);
		}

		/// <summary>
		/// Same four values as the deferred form. The result handler takes a PenaltyOrBonusInfo.
		/// </summary>
		public void UpdatePenaltyOrBonusTransaction(Guid? id, decimal? sum, string comment, DepartmentEntity department, AsyncErrorHandler errorHandler, Action<PenaltyOrBonusInfo> resultHandler)
		{
			updatePenaltyOrBonusTransactionCaller.CallAsync(new object[] { id, sum, comment, department }, resultHandler, errorHandler);
		}

		public void UpdatePenaltyOrBonusType(Framework.Data.ByValue<PenaltyOrBonusType> penaltyOrBonusType, AsyncErrorHandler errorHandler, Action resultHandler)
		{
			updatePenaltyOrBonusTypeCaller.CallAsync(new object[] { penaltyOrBonusType }, resultHandler, errorHandler);
		}

		public void UpdateRole(Framework.Data.ByValue<Role> role, AsyncErrorHandler errorHandler, Action resultHandler)
		{
			updateRoleCaller.CallAsync(new object[] { role }, resultHandler, errorHandler);
		}

		public void UpdateSalarySettings(Framework.Data.ByValue<SalarySettings> settings, AsyncErrorHandler errorHandler, Action resultHandler)
		{
			updateSalarySettingsCaller.CallAsync(new object[] { settings }, resultHandler, errorHandler);
		}

		/// <summary>
		/// The handler receives an EmployeeScheduleItem, as with AddScheduleItem.
		/// </summary>
		public void UpdateScheduleItem(Guid? itemId, ScheduleType type, User user, DateTime? dateFrom, DateTime? dateTo, Role role, int nonPaidMinutes, DepartmentEntity department, bool createAttendance, AsyncErrorHandler errorHandler, Action<EmployeeScheduleItem> resultHandler)
		{
			updateScheduleItemCaller.CallAsync(new object[] { itemId, type, user, dateFrom, dateTo, role, nonPaidMinutes, department, createAttendance }, resultHandler, errorHandler);
		}

		public void UpdateSessionTimetable(Framework.Data.ByValue<ScheduleType> product, AsyncErrorHandler errorHandler, Action resultHandler)
		{
			updateSessionTimetableCaller.CallAsync(new object[] { product }, resultHandler, errorHandler);
		}

		/// <summary>
		/// The Task form forwards asyncState and requestTimeout to Call. The timeout defaults to
		/// null, so callers can leave it out and let Call decide.
		/// </summary>
		public Task<Dictionary<User, AccountingTransaction>> AddAdvanceForListEmployees(Dictionary<User, decimal> userAdvances, DateTime? date, Account account, User counteragent, DepartmentEntity department, string comment, CashFlowCategory cashFlowCategory, Guid? payrollId, object asyncState, TimeSpan? requestTimeout = null)
		{
			return addAdvanceForListEmployeesCaller.Call<Dictionary<User, AccountingTransaction>>(new object[] { userAdvances, date, account, counteragent, department, comment, cashFlowCategory, payrollId }, asyncState, requestTimeout);
		}

		/// <summary>
		/// A call with only attendanceEntry and asyncState binds here, because the timeout is
		/// optional.
		/// </summary>
		public Task<object> AddAttendanceEntry(EmployeeAttendanceEntry attendanceEntry, object asyncState, TimeSpan? requestTimeout = null)
		{
			return addAttendanceEntryCaller.Call<object>(new object[] { attendanceEntry }, asyncState, requestTimeout);
		}

		public Task<object> AddAttendanceType(Framework.Data.ByValue<AttendanceType> removalType, object asyncState, TimeSpan? requestTimeout = null)
		{
			return addAttendanceTypeCaller.Call<object>(new object[] { removalType }, asyncState, requestTimeout);
		}

		public Task<object> AddOrUpdateScheduleItems(Dictionary<EmployeeScheduleItem, bool> items, object asyncState, TimeSpan? requestTimeout = null)
		{
			return addOrUpdateScheduleItemsCaller.Call<object>(new object[] { items }, asyncState, requestTimeout);
		}

		public Task<PenaltyOrBonusInfo> AddPenaltyOrBonusTransaction(User user, DateInfo date, PenaltyOrBonusType type, decimal? sum, string comment, DepartmentEntity department, object asyncState, TimeSpan? requestTimeout = null)
		{
			return addPenaltyOrBonusTransactionCaller.Call<PenaltyOrBonusInfo>(new object[] { user, date, type, sum, comment, department }, asyncState, requestTimeout);
		}

		/// <summary>
		/// The Task is typed as object because this operation has no typed result in any of the
		/// three forms.
		/// </summary>
		public Task<object> AddPenaltyOrBonusTransactionForListEmployees(Dictionary<User, decimal> userPays, DateInfo date, PenaltyOrBonusType type, string comment, DepartmentEntity department, object asyncState, TimeSpan? requestTimeout = null)
		{
			return addPenaltyOrBonusTransactionForListEmployeesCaller.Call<object>(new object[] { userPays, date, type, comment, department }, asyncState, requestTimeout);
		}

		public Task<object> AddPenaltyOrBonusType(Framework.Data.ByValue<PenaltyOrBonusType> penaltyOrBonusType, object asyncState, TimeSpan? requestTimeout = null)
		{
			return addPenaltyOrBonusTypeCaller.Call<object>(new object[] { penaltyOrBonusType }, asyncState, requestTimeout);
		}

		public Task<Role> AddRole(Framework.Data.ByValue<Role> role, object asyncState, TimeSpan? requestTimeout = null)
		{
			return addRoleCaller.Call<Role>(new object[] { role }, asyncState, requestTimeout);
		}

		/// <summary>
		/// The nine schedule values come first, then asyncState and requestTimeout. Those two are
		/// not part of the argument array.
		/// </summary>
		public Task<EmployeeScheduleItem> AddScheduleItem(Guid? itemId, ScheduleType type, User user, DateTime? dateFrom, DateTime? dateTo, Role role, int nonPaidMinutes, DepartmentEntity department, bool createAttendance, object asyncState, TimeSpan? requestTimeout = null)
		{
			return addScheduleItemCaller.Call<EmployeeScheduleItem>(new object[] { itemId, type, user, dateFrom, dateTo, role, nonPaidMinutes, department, createAttendance }, asyncState, requestTimeout);
		}

		public Task<EmployeeScheduleItem> AddScheduleItemByType(Guid? itemId, ScheduleType type, User user, DateTime? scheduleDate, DepartmentEntity department, bool createAttendance, object asyncState, TimeSpan? requestTimeout = null)
		{
			return addScheduleItemByTypeCaller.Call<EmployeeScheduleItem>(new object[] { itemId, type, user, scheduleDate, department, createAttendance }, asyncState, requestTimeout);
		}

		public Task<ScheduleType> AddSessionTimetable(Framework.Data.ByValue<ScheduleType> product, object asyncState, TimeSpan? requestTimeout = null)
		{
			return addSessionTimetableCaller.Call<ScheduleType>(new object[] { product }, asyncState, requestTimeout);
		}

		public Task<PenaltyOrBonusInfo> CancelPenaltyOrBonusTransaction(Guid? id, string comment, object asyncState, TimeSpan? requestTimeout = null)
		{
			return cancelPenaltyOrBonusTransactionCaller.Call<PenaltyOrBonusInfo>(new object[] { id, comment }, asyncState, requestTimeout);
		}

		public Task<object> CreateMedicalAnalysis(Framework.Data.ByValue<MedicalAnalysisType> entity, object asyncState, TimeSpan? requestTimeout = null)
		{
			return createMedicalAnalysisCaller.Call<object>(new object[] { entity }, asyncState, requestTimeout);
		}

		public Task<object> DeleteAttendanceEntry(Guid? attendanceEntryId, object asyncState, TimeSpan? requestTimeout = null)
		{
			return deleteAttendanceEntryCaller.Call<object>(new object[] { attendanceEntryId }, asyncState, requestTimeout);
		}

		public Task<object> DeleteAttendanceType(AttendanceType attendanceType, bool delete, object asyncState, TimeSpan? requestTimeout = null)
		{
			return deleteAttendanceTypeCaller.Call<object>(new object[] { attendanceType, delete }, asyncState, requestTimeout);
		}

		public Task<object> DeletePenaltyOrBonusType(PenaltyOrBonusType penaltyOrBonusType, object asyncState, TimeSpan? requestTimeout = null)
		{
			return deletePenaltyOrBonusTypeCaller.Call<object>(new object[] { penaltyOrBonusType }, asyncState, requestTimeout);
		}

		public Task<object> DeleteRole(Role role, object asyncState, TimeSpan? requestTimeout = null)
		{
			return deleteRoleCaller.Call<object>(new object[] { role }, asyncState, requestTimeout);
		}

		public Task<object> DeleteScheduleItem(Guid? id, object asyncState, TimeSpan? requestTimeout = null)
		{
			return deleteScheduleItemCaller.Call<object>(new object[] { id }, asyncState, requestTimeout);
		}

		/// <summary>
		/// The id collection becomes element 0, and the timeout is passed separately.
		/// </summary>
		public Task<object> DeleteScheduleItems(ICollection<Guid> delete, object asyncState, TimeSpan? requestTimeout = null)
		{
			return deleteScheduleItemsCaller.Call<object>(new object[] { delete }, asyncState, requestTimeout);
		}

		public Task<object> DeleteSessionTimetable(ScheduleType timetable, object asyncState, TimeSpan? requestTimeout = null)
		{
			return deleteSessionTimetableCaller.Call<object>(new object[] { timetable }, asyncState, requestTimeout);
		}

		/// <summary>
		/// The Task result is an ICollection of attendance entries.
		/// </summary>
		public Task<ICollection<EmployeeAttendanceEntry>> GetAllAttendanceEntries(DateTime? dateFrom, DateTime? dateTo, bool? includeAll, object asyncState, TimeSpan? requestTimeout = null)
		{
			return getAllAttendanceEntriesCaller.Call<ICollection<EmployeeAttendanceEntry>>(new object[] { dateFrom, dateTo, includeAll }, asyncState, requestTimeout);
		}

		public Task<ICollection<EmployeeAttendanceEntry>> GetAllAttendanceEntriesByEmployee(DateTime? dateFrom, DateTime? dateTo, User employee, object asyncState, TimeSpan? requestTimeout = null)
		{
			return getAllAttendanceEntriesByEmployeeCaller.Call<ICollection<EmployeeAttendanceEntry>>(new object[] { dateFrom, dateTo, employee }, asyncState, requestTimeout);
		}

		public Task<ICollection<EmployeeAttendanceEntry>> GetAllAttendanceEntriesByIntersection(DateTime? dateFrom, DateTime? dateTo, object asyncState, TimeSpan? requestTimeout = null)
		{
			return getAllAttendanceEntriesByIntersectionCaller.Call<ICollection<EmployeeAttendanceEntry>>(new object[] { dateFrom, dateTo }, asyncState, requestTimeout);
		}

		public Task<ICollection<EmployeeScheduleItem>> GetAllScheduleItems(DateTime? dateFrom, DateTime? dateTo, object asyncState, TimeSpan? requestTimeout = null)
		{
			return getAllScheduleItemsCaller.Call<ICollection<EmployeeScheduleItem>>(new object[] { dateFrom, dateTo }, asyncState, requestTimeout);
		}

		public Task<ICollection<EmployeeScheduleItem>> GetAllScheduleItemsByEmployee(DateTime? dateFrom, DateTime? dateTo, User employee, object asyncState, TimeSpan? requestTimeout = null)
		{
			return getAllScheduleItemsByEmployeeCaller.Call<ICollection<EmployeeScheduleItem>>(new object[] { dateFrom, dateTo, employee }, asyncState, requestTimeout);
		}

		public Task<ICollection<EmployeeScheduleItem>> GetAllScheduleItemsByEmployees(DateTime? dateFrom, DateTime? dateTo, ICollection<User> employees, object asyncState, TimeSpan? requestTimeout = null)
		{
			return getAllScheduleItemsByEmployeesCaller.Call<ICollection<EmployeeScheduleItem>>(new object[] { dateFrom, dateTo, employees }, asyncState, requestTimeout);
		}

		public Task<AttendanceType> GetDefaultAttendanceTypeFor(DateTime? dateFrom, DateTime? dateTo, User employee, object asyncState, TimeSpan? requestTimeout = null)
		{
			return getDefaultAttendanceTypeForCaller.Call<AttendanceType>(new object[] { dateFrom, dateTo, employee }, asyncState, requestTimeout);
		}

		/// <summary>
		/// Awaiting the Task yields the per-user decimal dictionary.
		/// </summary>
		public Task<Dictionary<User, decimal>> GetDepositsForUsers(DateTime? date, HashSet<User> users, object asyncState, TimeSpan? requestTimeout = null)
		{
			return getDepositsForUsersCaller.Call<Dictionary<User, decimal>>(new object[] { date, users }, asyncState, requestTimeout);
		}

		public Task<ICollection<EmployeeAttendanceEntry>> GetEmployeeAttendanceEntriesByIntersection(DateTime? dateFrom, DateTime? dateTo, User employee, object asyncState, TimeSpan? requestTimeout = null)
		{
			return getEmployeeAttendanceEntriesByIntersectionCaller.Call<ICollection<EmployeeAttendanceEntry>>(new object[] { dateFrom, dateTo, employee }, asyncState, requestTimeout);
		}

		public Task<ICollection<PaymentStrategy>> GetPaymentStrategies(DateTime? date, ICollection<User> users, object asyncState, TimeSpan? requestTimeout = null)
		{
			return getPaymentStrategiesCaller.Call<ICollection<PaymentStrategy>>(new object[] { date, users }, asyncState, requestTimeout);
		}

		public Task<Dictionary<User, PaymentStrategy>> GetPaymentStrategiesForDepartment(DateTime? date, DepartmentEntity department, object asyncState, TimeSpan? requestTimeout = null)
		{
			return getPaymentStrategiesForDepartmentCaller.Call<Dictionary<User, PaymentStrategy>>(new object[] { date, department }, asyncState, requestTimeout);
		}

		public Task<ICollection<PaymentStrategy>> GetPaymentStrategiesHistory(Guid? user, object asyncState, TimeSpan? requestTimeout = null)
		{
			return getPaymentStrategiesHistoryCaller.Call<ICollection<PaymentStrategy>>(new object[] { user }, asyncState, requestTimeout);
		}

		/// <summary>
		/// The five filter values fill the array. asyncState and the timeout are passed outside it.
		/// </summary>
		public Task<List<PenaltyOrBonusInfo>> GetPenaltyOrBonusTransactions(User user, DateInfo dateFrom, DateInfo dateTo, ICollection<DepartmentEntity> departments, HashSet<PenaltyOrBonus> types, object asyncState, TimeSpan? requestTimeout = null)
		{
			return getPenaltyOrBonusTransactionsCaller.Call<List<PenaltyOrBonusInfo>>(new object[] { user, dateFrom, dateTo, departments, types }, asyncState, requestTimeout);
		}

		/// <summary>
		/// Same array as the other two grouped-update forms, with the optional timeout appended.
		/// </summary>
		public Task<object> GroupedUpdatePaymentStrategies(HashSet<User> employees, DateTime? dateFrom, List<PaymentStrategyItemsToSave> strategyItemsToSave, HashSet<Role> excludedRoles, object asyncState, TimeSpan? requestTimeout = null)
		{
			return groupedUpdatePaymentStrategiesCaller.Call<object>(new object[] { employees, dateFrom, strategyItemsToSave, excludedRoles }, asyncState, requestTimeout);
		}

		public Task<object> PostSalaryForListEmployees(Dictionary<User, decimal> userPays, DateTime? date, DepartmentEntity department, object asyncState, TimeSpan? requestTimeout = null)
		{
			return postSalaryForListEmployeesCaller.Call<object>(new object[] { userPays, date, department }, asyncState, requestTimeout);
		}

		public Task<object> RecomputeAll(DateTime? dateFrom, DateTime? dateTo, User user, object asyncState, TimeSpan? requestTimeout = null)
		{
			return recomputeAllCaller.Call<object>(new object[] { dateFrom, dateTo, user }, asyncState, requestTimeout);
		}

		/// <summary>
		/// Returns a Task of the per-user balances dictionary.
		/// </summary>
		public Task<Dictionary<User, decimal>> SelectAllUsersBalances(DateTime? dateAt, Account account, object asyncState, TimeSpan? requestTimeout = null)
		{
			return selectAllUsersBalancesCaller.Call<Dictionary<User, decimal>>(new object[] { dateAt, account }, asyncState, requestTimeout);
		}

		public Task<object> SetDeletedMedicalAnalysis(MedicalAnalysisType entity, bool deleted, object asyncState, TimeSpan? requestTimeout = null)
		{
			return setDeletedMedicalAnalysisCaller.Call<object>(new object[] { entity, deleted }, asyncState, requestTimeout);
		}

		public Task<object> SetPaymentStrategies(List<PaymentStrategy> strategies, object asyncState, TimeSpan? requestTimeout = null)
		{
			return setPaymentStrategiesCaller.Call<object>(new object[] { strategies }, asyncState, requestTimeout);
		}

		public Task<object> UndeletePenaltyOrBonusType(PenaltyOrBonusType penaltyOrBonusType, object asyncState, TimeSpan? requestTimeout = null)
		{
			return undeletePenaltyOrBonusTypeCaller.Call<object>(new object[] { penaltyOrBonusType }, asyncState, requestTimeout);
		}

		public Task<object> UndeleteRole(Role role, object asyncState, TimeSpan? requestTimeout = null)
		{
			return undeleteRoleCaller.Call<object>(new object[] { role }, asyncState, requestTimeout);
		}

		public Task<object> UndeleteSessionTimetable(ScheduleType timetable, object asyncState, TimeSpan? requestTimeout = null)
		{
			return undeleteSessionTimetableCaller.Call<object>(new object[] { timetable }, asyncState, requestTimeout);
		}

		/// <summary>
		/// The eight attendance values fill the array, and the timeout goes to Call on its own.
		/// </summary>
		public Task<EmployeeAttendanceEntry> UpdateAttendanceEntry(Guid? id, DateTime? dateFrom, DateTime? dateTo, string comment, Guid? attendanceTypeId, DepartmentEntity department, Role role, bool confirmedManually, object asyncState, TimeSpan? requestTimeout = null)
		{
			return updateAttendanceEntryCaller.Call<EmployeeAttendanceEntry>(new object[] { id, dateFrom, dateTo, comment, attendanceTypeId, department, role, confirmedManually }, asyncState, requestTimeout);
		}

		public Task<object> UpdateAttendanceType(Framework.Data.ByValue<AttendanceType> attendanceType, object asyncState, TimeSpan? requestTimeout = null)
		{
			return updateAttendanceTypeCaller.Call<object>(new object[] { attendanceType }, asyncState, requestTimeout);
		}

		public Task<object> UpdateMedicalAnalysis(Framework.Data.ByValue<MedicalAnalysisType> entity, object asyncState, TimeSpan? requestTimeout = null)
		{
			return updateMedicalAnalysisCaller.Call<object>(new object[] { entity }, asyncState, requestTimeout);
		}

		public Task<PenaltyOrBonusInfo> UpdatePenaltyOrBonusTransaction(Guid? id, decimal? sum, string comment, DepartmentEntity department, object asyncState, TimeSpan? requestTimeout = null)
		{
			return updatePenaltyOrBonusTransactionCaller.Call<PenaltyOrBonusInfo>(new object[] { id, sum, comment, department }, asyncState, requestTimeout);
		}

		public Task<object> UpdatePenaltyOrBonusType(Framework.Data.ByValue<PenaltyOrBonusType> penaltyOrBonusType, object asyncState, TimeSpan? requestTimeout = null)
		{
			return updatePenaltyOrBonusTypeCaller.Call<object>(new object[] { penaltyOrBonusType }, asyncState, requestTimeout);
		}

		public Task<object> UpdateRole(Framework.Data.ByValue<Role> role, object asyncState, TimeSpan? requestTimeout = null)
		{
			return updateRoleCaller.Call<object>(new object[] { role }, asyncState, requestTimeout);
		}

		public Task<object> UpdateSalarySettings(Framework.Data.ByValue<SalarySettings> settings, object asyncState, TimeSpan? requestTimeout = null)
		{
			return updateSalarySettingsCaller.Call<object>(new object[] { settings }, asyncState, requestTimeout);
		}

		/// <summary>
		/// Same array as the Task form of AddScheduleItem. Only the caller differs.
		/// </summary>
		public Task<EmployeeScheduleItem> UpdateScheduleItem(Guid? itemId, ScheduleType type, User user, DateTime? dateFrom, DateTime? dateTo, Role role, int nonPaidMinutes, DepartmentEntity department, bool createAttendance, object asyncState, TimeSpan? requestTimeout = null)
		{
			return updateScheduleItemCaller.Call<EmployeeScheduleItem>(new object[] { itemId, type, user, dateFrom, dateTo, role, nonPaidMinutes, department, createAttendance }, asyncState, requestTimeout);
		}

		public Task<object> UpdateSessionTimetable(Framework.Data.ByValue<ScheduleType> product, object asyncState, TimeSpan? requestTimeout = null)
		{
			return updateSessionTimetableCaller.Call<object>(new object[] { product }, asyncState, requestTimeout);
		}

		/// <summary>
		/// Every caller field is readonly and set only in the constructor, so all three call forms
		/// of an operation always use the same registration.
		/// </summary>
		private readonly RemoteMethodCaller addAdvanceForListEmployeesCaller;

		private readonly RemoteMethodCaller addAttendanceEntryCaller;

		private readonly RemoteMethodCaller addAttendanceTypeCaller;

		private readonly RemoteMethodCaller addOrUpdateScheduleItemsCaller;

		private readonly RemoteMethodCaller addPenaltyOrBonusTransactionCaller;

		private readonly RemoteMethodCaller addPenaltyOrBonusTransactionForListEmployeesCaller;

		private readonly RemoteMethodCaller addPenaltyOrBonusTypeCaller;

		private readonly RemoteMethodCaller addRoleCaller;

		private readonly RemoteMethodCaller addScheduleItemCaller;

		private readonly RemoteMethodCaller addScheduleItemByTypeCaller;

		private readonly RemoteMethodCaller addSessionTimetableCaller;

		private readonly RemoteMethodCaller cancelPenaltyOrBonusTransactionCaller;

		private readonly RemoteMethodCaller createMedicalAnalysisCaller;

		private readonly RemoteMethodCaller deleteAttendanceEntryCaller;

		private readonly RemoteMethodCaller deleteAttendanceTypeCaller;

		private readonly RemoteMethodCaller deletePenaltyOrBonusTypeCaller;

		private readonly RemoteMethodCaller deleteRoleCaller;

		private readonly RemoteMethodCaller deleteScheduleItemCaller;

		private readonly RemoteMethodCaller deleteScheduleItemsCaller;

		private readonly RemoteMethodCaller deleteSessionTimetableCaller;

		/// <summary>
		/// getAllAttendanceEntriesCaller serves the three GetAllAttendanceEntries overloads, each
		/// forwarding dateFrom, dateTo and includeAll.
		/// </summary>
		private readonly RemoteMethodCaller getAllAttendanceEntriesCaller;
		/// <summary>
		/// getScheduleItemsForDepartmentCaller is the field behind GetScheduleItemsForDepartment
		/// and expects the department, then the dates.
		/// </summary>
		private readonly RemoteMethodCaller getScheduleItemsForDepartmentCaller;

		private readonly RemoteMethodCaller getAllAttendanceEntriesByEmployeeCaller;

		private readonly RemoteMethodCaller getAllAttendanceEntriesByIntersectionCaller;

		private readonly RemoteMethodCaller getAllScheduleItemsCaller;

		private readonly RemoteMethodCaller getAllScheduleItemsByEmployeeCaller;

		private readonly RemoteMethodCaller getAllScheduleItemsByEmployeesCaller;

		private readonly RemoteMethodCaller getDefaultAttendanceTypeForCaller;

		private readonly RemoteMethodCaller getDepositsForUsersCaller;

		private readonly RemoteMethodCaller getEmployeeAttendanceEntriesByIntersectionCaller;

		private readonly RemoteMethodCaller getPaymentStrategiesCaller;

		private readonly RemoteMethodCaller getPaymentStrategiesForDepartmentCaller;

		private readonly RemoteMethodCaller getPaymentStrategiesHistoryCaller;

		private readonly RemoteMethodCaller getPenaltyOrBonusTransactionsCaller;

		/// <summary>
		/// Backs the three GroupedUpdatePaymentStrategies overloads, each sending four arguments.
		/// </summary>
		private readonly RemoteMethodCaller groupedUpdatePaymentStrategiesCaller;

		private readonly RemoteMethodCaller postSalaryForListEmployeesCaller;

		private readonly RemoteMethodCaller recomputeAllCaller;

		private readonly RemoteMethodCaller selectAllUsersBalancesCaller;

		private readonly RemoteMethodCaller setDeletedMedicalAnalysisCaller;

		private readonly RemoteMethodCaller setPaymentStrategiesCaller;

		private readonly RemoteMethodCaller undeletePenaltyOrBonusTypeCaller;

		private readonly RemoteMethodCaller undeleteRoleCaller;

		private readonly RemoteMethodCaller undeleteSessionTimetableCaller;

		/// <summary>
		/// Used by all three UpdateAttendanceEntry overloads, which all send the same eight-element
		/// array.
		/// </summary>
		private readonly RemoteMethodCaller updateAttendanceEntryCaller;

		private readonly RemoteMethodCaller updateAttendanceTypeCaller;

		private readonly RemoteMethodCaller updateMedicalAnalysisCaller;

		private readonly RemoteMethodCaller updatePenaltyOrBonusTransactionCaller;

		private readonly RemoteMethodCaller updatePenaltyOrBonusTypeCaller;

		private readonly RemoteMethodCaller updateRoleCaller;

		private readonly RemoteMethodCaller updateSalarySettingsCaller;

		/// <summary>
		/// Shares its argument list with addScheduleItemCaller. The two differ only in the
		/// operation name they were created with.
		/// </summary>
		private readonly RemoteMethodCaller updateScheduleItemCaller;

		private readonly RemoteMethodCaller updateSessionTimetableCaller;
	}
}
