/*
 * Exposes the remote employees service to client code as typed proxy methods, with one readonly
 * RemoteMethodCaller field per remote operation. The constructor builds every caller from the
 * service name "EmployeesService", the remote method name and an ordered list of argument names
 * and types. Each public method packs its business arguments into an object array in that
 * registered order and gives it to its caller. The caller then serves the request in one of three
 * forms: as an IServiceMethodCall from CreateCall, as a callback request through CallAsync, or as
 * a Task from Call. Operations declared with object as their result type pair with a parameterless
 * Action in the callback form.
 */
using System;
using Brarovo.Framework.Data;
using System.Collections.Generic;

namespace Brarovo.Data.V3
{
	/// <summary>
	/// Implements IEmployeesService with up to three overloads per operation, which share that
	/// operation's caller and differ only in their trailing parameters: none, an AsyncErrorHandler
	/// with a result callback, or asyncState with an optional requestTimeout. Because the leading
	/// arguments and their order are repeated in every form and in the constructor's AddArg list, a
	/// signature change to one operation has to be made in all of those places together. The
	/// constructor is internal, so instances are created only inside this assembly.
	/// </summary>
	internal class EmployeesService : IEmployeesService
	{
		/// <summary>
		/// Each field is named after its remote method with a Caller suffix and is assigned exactly
		/// once, in the constructor. Being readonly, no field is replaced afterwards, so every
		/// request for one operation goes through the same RemoteMethodCaller instance.
		/// </summary>
		private readonly RemoteMethodCaller addAdvanceForListEmployeesCaller;
		private readonly RemoteMethodCaller addAttendanceEntryCaller;
		private readonly RemoteMethodCaller addAttendanceTypeCaller;
		private readonly RemoteMethodCaller addOrUpdateScheduleItemsCaller;
		private readonly RemoteMethodCaller addPenaltyOrBonusTransactionCaller;
		/// <summary>
		/// Serves the batch form of adding penalty or bonus transactions, where the amounts travel
		/// inside a User-to-decimal dictionary instead of a separate sum argument.
		/// </summary>
		private readonly RemoteMethodCaller addPenaltyOrBonusTransactionForListEmployeesCaller;
		private readonly RemoteMethodCaller addPenaltyOrBonusTypeCaller;
		private readonly RemoteMethodCaller addRoleCaller;
		private readonly RemoteMethodCaller addScheduleItemCaller;
		/// <summary>
		/// Differs from addScheduleItemCaller in taking one schedule date instead of a from/to
		/// range, with no role or unpaid-minutes argument.
		/// </summary>
		private readonly RemoteMethodCaller addScheduleItemByTypeCaller;
		private readonly RemoteMethodCaller addSessionTimetableCaller;
		private readonly RemoteMethodCaller cancelPenaltyOrBonusTransactionCaller;
		private readonly RemoteMethodCaller createMedicalAnalysisCaller;
		private readonly RemoteMethodCaller deleteAttendanceEntryCaller;
		private readonly RemoteMethodCaller deleteAttendanceTypeCaller;
		private readonly RemoteMethodCaller deletePenaltyOrBonusTypeCaller;
		private readonly RemoteMethodCaller deleteRoleCaller;
		private readonly RemoteMethodCaller deleteScheduleItemCaller;
		/// <summary>
		/// Plural counterpart of deleteScheduleItemCaller: it sends a collection of plain Guid
		/// values in one request rather than one nullable id.
		/// </summary>
		private readonly RemoteMethodCaller deleteScheduleItemsCaller;
		private readonly RemoteMethodCaller deleteSessionTimetableCaller;
		private readonly RemoteMethodCaller getAllAttendanceEntriesCaller;
		private readonly RemoteMethodCaller getScheduleItemsForDepartmentCaller;
		private readonly RemoteMethodCaller getAllAttendanceEntriesByEmployeeCaller;
		private readonly RemoteMethodCaller getAllAttendanceEntriesByIntersectionCaller;
		private readonly RemoteMethodCaller getAllScheduleItemsCaller;
		private readonly RemoteMethodCaller getAllScheduleItemsByEmployeeCaller;
		/// <summary>
		/// Takes a collection of employees, while getAllScheduleItemsByEmployeeCaller takes a
		/// single User.
		/// </summary>
		private readonly RemoteMethodCaller getAllScheduleItemsByEmployeesCaller;
		private readonly RemoteMethodCaller getDefaultAttendanceTypeForCaller;
		private readonly RemoteMethodCaller getDepositsForUsersCaller;
		private readonly RemoteMethodCaller getEmployeeAttendanceEntriesByIntersectionCaller;
		private readonly RemoteMethodCaller getPaymentStrategiesCaller;
		private readonly RemoteMethodCaller getPaymentStrategiesForDepartmentCaller;
		private readonly RemoteMethodCaller getPaymentStrategiesHistoryCaller;
		private readonly RemoteMethodCaller getPenaltyOrBonusTransactionsCaller;
		private readonly RemoteMethodCaller groupedUpdatePaymentStrategiesCaller;
		private readonly RemoteMethodCaller postSalaryForListEmployeesCaller;
		private readonly RemoteMethodCaller recomputeAllCaller;
		private readonly RemoteMethodCaller selectAllUsersBalancesCaller;
		private readonly RemoteMethodCaller setDeletedMedicalAnalysisCaller;
		private readonly RemoteMethodCaller setPaymentStrategiesCaller;
		private readonly RemoteMethodCaller undeletePenaltyOrBonusTypeCaller;
		private readonly RemoteMethodCaller undeleteRoleCaller;
		private readonly RemoteMethodCaller undeleteSessionTimetableCaller;
		private readonly RemoteMethodCaller updateAttendanceEntryCaller;
		private readonly RemoteMethodCaller updateAttendanceTypeCaller;
		private readonly RemoteMethodCaller updateMedicalAnalysisCaller;
		private readonly RemoteMethodCaller updatePenaltyOrBonusTransactionCaller;
		private readonly RemoteMethodCaller updatePenaltyOrBonusTypeCaller;
		private readonly RemoteMethodCaller updateRoleCaller;
		private readonly RemoteMethodCaller updateSalarySettingsCaller;
		private readonly RemoteMethodCaller updateScheduleItemCaller;
		private readonly RemoteMethodCaller updateSessionTimetableCaller;

		/// <summary>
		/// Builds every caller before any call method can run, since the callers are readonly and
		/// are assigned only here. For each operation the caller is created with the service name
		/// and the remote method name, and then its arguments are registered by name and type. The
		/// registration order is the positional order that the object arrays in the call methods
		/// follow, so the two lists have to change together.
		/// </summary>
		internal EmployeesService()
		{
			// Registers eight arguments. All per-employee amounts travel as one dictionary: a
			// batch of two users with advances 100 and 250 is still a single userAdvances value,
			// not two arguments. A null date or payrollId becomes a null element in the packed
			// array.
			addAdvanceForListEmployeesCaller = new RemoteMethodCaller("EmployeesService", "addAdvanceForListEmployees");
			addAdvanceForListEmployeesCaller.AddArg("userAdvances", typeof(Dictionary<User, decimal>));
			addAdvanceForListEmployeesCaller.AddArg("date", typeof(DateTime?));
			addAdvanceForListEmployeesCaller.AddArg("account", typeof(Account));
			addAdvanceForListEmployeesCaller.AddArg("counteragent", typeof(User));
			addAdvanceForListEmployeesCaller.AddArg("department", typeof(DepartmentEntity));
			addAdvanceForListEmployeesCaller.AddArg("comment", typeof(string));
			addAdvanceForListEmployeesCaller.AddArg("cashFlowCategory", typeof(CashFlowCategory));
			addAdvanceForListEmployeesCaller.AddArg("payrollId", typeof(Guid?));
			// One argument: the complete attendance entry object, sent as the caller built it.
			addAttendanceEntryCaller = new RemoteMethodCaller("EmployeesService", "addAttendanceEntry");
			addAttendanceEntryCaller.AddArg("attendanceEntry", typeof(EmployeeAttendanceEntry));
			// The only argument is registered under the name removalType with the wrapper type
			// ByValue<AttendanceType>. AddAttendanceType passes a parameter of that same name.
			addAttendanceTypeCaller = new RemoteMethodCaller("EmployeesService", "addAttendanceType");
			addAttendanceTypeCaller.AddArg("removalType", typeof(ByValue<AttendanceType>));
			// The whole map from schedule items to booleans is one argument. Nothing in this class
			// inspects its entries, so an empty or null dictionary is handed on as it is.
			addOrUpdateScheduleItemsCaller = new RemoteMethodCaller("EmployeesService", "addOrUpdateScheduleItems");
			addOrUpdateScheduleItemsCaller.AddArg("items", typeof(Dictionary<EmployeeScheduleItem, bool>));
			// Six arguments: the date is a DateInfo rather than DateTime?, and the sum is a
			// nullable decimal. When packed, a sum of 150.50m is boxed as a decimal and a null sum
			// becomes a null element.
			addPenaltyOrBonusTransactionCaller = new RemoteMethodCaller("EmployeesService", "addPenaltyOrBonusTransaction");
			addPenaltyOrBonusTransactionCaller.AddArg("user", typeof(User));
			addPenaltyOrBonusTransactionCaller.AddArg("date", typeof(DateInfo));
			addPenaltyOrBonusTransactionCaller.AddArg("type", typeof(PenaltyOrBonusType));
			addPenaltyOrBonusTransactionCaller.AddArg("sum", typeof(decimal?));
			addPenaltyOrBonusTransactionCaller.AddArg("comment", typeof(string));
			addPenaltyOrBonusTransactionCaller.AddArg("department", typeof(DepartmentEntity));
			// Batch variant of addPenaltyOrBonusTransactionCaller. It has no sum slot because each
			// employee's amount is the dictionary value in userPays. The date, type, comment and
			// department are sent once for all entries in the dictionary.
			addPenaltyOrBonusTransactionForListEmployeesCaller = new RemoteMethodCaller("EmployeesService", "addPenaltyOrBonusTransactionForListEmployees");
			addPenaltyOrBonusTransactionForListEmployeesCaller.AddArg("userPays", typeof(Dictionary<User, decimal>));
			addPenaltyOrBonusTransactionForListEmployeesCaller.AddArg("date", typeof(DateInfo));
			addPenaltyOrBonusTransactionForListEmployeesCaller.AddArg("type", typeof(PenaltyOrBonusType));
			addPenaltyOrBonusTransactionForListEmployeesCaller.AddArg("comment", typeof(string));
			addPenaltyOrBonusTransactionForListEmployeesCaller.AddArg("department", typeof(DepartmentEntity));
			// The penalty or bonus type is registered wrapped in ByValue<PenaltyOrBonusType>, as
			// in the update caller. The delete and undelete callers take the plain
			// PenaltyOrBonusType instead.
			addPenaltyOrBonusTypeCaller = new RemoteMethodCaller("EmployeesService", "addPenaltyOrBonusType");
			addPenaltyOrBonusTypeCaller.AddArg("penaltyOrBonusType", typeof(ByValue<PenaltyOrBonusType>));
			// addRoleCaller and updateRoleCaller take ByValue<Role>, while deleteRoleCaller and
			// undeleteRoleCaller take a plain Role. Of the four, only AddRole is declared with a
			// Role result; the others use object.
			addRoleCaller = new RemoteMethodCaller("EmployeesService", "addRole");
			addRoleCaller.AddArg("role", typeof(ByValue<Role>));
			// Nine arguments, in the order itemId, type, user, dateFrom, dateTo, role,
			// nonPaidMinutes, department, createAttendance. nonPaidMinutes and createAttendance
			// are non-nullable value types, so they always carry a value: passing 30 and false
			// puts a boxed 30 and a boxed false into the array, never null.
			addScheduleItemCaller = new RemoteMethodCaller("EmployeesService", "addScheduleItem");
			addScheduleItemCaller.AddArg("itemId", typeof(Guid?));
			addScheduleItemCaller.AddArg("type", typeof(ScheduleType));
			addScheduleItemCaller.AddArg("user", typeof(User));
			addScheduleItemCaller.AddArg("dateFrom", typeof(DateTime?));
			addScheduleItemCaller.AddArg("dateTo", typeof(DateTime?));
			addScheduleItemCaller.AddArg("role", typeof(Role));
			addScheduleItemCaller.AddArg("nonPaidMinutes", typeof(int));
			addScheduleItemCaller.AddArg("department", typeof(DepartmentEntity));
			addScheduleItemCaller.AddArg("createAttendance", typeof(bool));
			// Six arguments. scheduleDate replaces the dateFrom/dateTo pair, and there is no role
			// or nonPaidMinutes slot, so an argument array built for addScheduleItemCaller cannot
			// be reused here.
			addScheduleItemByTypeCaller = new RemoteMethodCaller("EmployeesService", "addScheduleItemByType");
			addScheduleItemByTypeCaller.AddArg("itemId", typeof(Guid?));
			addScheduleItemByTypeCaller.AddArg("type", typeof(ScheduleType));
			addScheduleItemByTypeCaller.AddArg("user", typeof(User));
			addScheduleItemByTypeCaller.AddArg("scheduleDate", typeof(DateTime?));
			addScheduleItemByTypeCaller.AddArg("department", typeof(DepartmentEntity));
			addScheduleItemByTypeCaller.AddArg("createAttendance", typeof(bool));
			// Registers one ByValue<ScheduleType> argument under the name product, as
			// updateSessionTimetableCaller does. The delete and undelete callers take a plain
			// ScheduleType named timetable.
			addSessionTimetableCaller = new RemoteMethodCaller("EmployeesService", "addSessionTimetable");
			addSessionTimetableCaller.AddArg("product", typeof(ByValue<ScheduleType>));
			// Identifies the transaction only by its nullable Guid id, plus a comment. The
			// declared result is PenaltyOrBonusInfo, the same type declared when a single
			// transaction is added or updated.
			cancelPenaltyOrBonusTransactionCaller = new RemoteMethodCaller("EmployeesService", "cancelPenaltyOrBonusTransaction");
			cancelPenaltyOrBonusTransactionCaller.AddArg("id", typeof(Guid?));
			cancelPenaltyOrBonusTransactionCaller.AddArg("comment", typeof(string));
			// Creating and updating a medical analysis type both send ByValue<MedicalAnalysisType>
			// under the name entity. setDeletedMedicalAnalysisCaller sends the plain type together
			// with a bool.
			createMedicalAnalysisCaller = new RemoteMethodCaller("EmployeesService", "createMedicalAnalysis");
			createMedicalAnalysisCaller.AddArg("entity", typeof(ByValue<MedicalAnalysisType>));
			// Deletes by a nullable Guid. Nothing here checks the value, so a null id is sent as a
			// null element.
			deleteAttendanceEntryCaller = new RemoteMethodCaller("EmployeesService", "deleteAttendanceEntry");
			deleteAttendanceEntryCaller.AddArg("attendanceEntryId", typeof(Guid?));
			// Two arguments: the attendance type object and a bool named delete, sent as given.
			// Unlike attendance-entry deletion, this passes the whole object rather than an id.
			deleteAttendanceTypeCaller = new RemoteMethodCaller("EmployeesService", "deleteAttendanceType");
			deleteAttendanceTypeCaller.AddArg("attendanceType", typeof(AttendanceType));
			deleteAttendanceTypeCaller.AddArg("delete", typeof(bool));
			// A single plain PenaltyOrBonusType argument, without the ByValue wrapper used for add
			// and update.
			deletePenaltyOrBonusTypeCaller = new RemoteMethodCaller("EmployeesService", "deletePenaltyOrBonusType");
			deletePenaltyOrBonusTypeCaller.AddArg("penaltyOrBonusType", typeof(PenaltyOrBonusType));
			deleteRoleCaller = new RemoteMethodCaller("EmployeesService", "deleteRole");
			deleteRoleCaller.AddArg("role", typeof(Role));
			deleteScheduleItemCaller = new RemoteMethodCaller("EmployeesService", "deleteScheduleItem");
			deleteScheduleItemCaller.AddArg("id", typeof(Guid?));
			// Registered as ICollection<Guid> under the name delete. Its Guid elements are
			// non-nullable, unlike the single Guid? id of deleteScheduleItemCaller.
			deleteScheduleItemsCaller = new RemoteMethodCaller("EmployeesService", "deleteScheduleItems");
			deleteScheduleItemsCaller.AddArg("delete", typeof(ICollection<Guid>));
			deleteSessionTimetableCaller = new RemoteMethodCaller("EmployeesService", "deleteSessionTimetable");
			deleteSessionTimetableCaller.AddArg("timetable", typeof(ScheduleType));
			// The department comes first here and the date range after it, whereas the other
			// schedule queries start with dateFrom and dateTo. The array in
			// GetScheduleItemsForDepartment follows this department-first order.
			getScheduleItemsForDepartmentCaller = new RemoteMethodCaller("EmployeesService", "getScheduleItemsForDepartment");
			getScheduleItemsForDepartmentCaller.AddArg("department", typeof(DepartmentEntity));
			getScheduleItemsForDepartmentCaller.AddArg("dateFrom", typeof(DateTime?));
			getScheduleItemsForDepartmentCaller.AddArg("dateTo", typeof(DateTime?));
			// includeAll is a nullable bool, so the packed value can be a boxed true, a boxed
			// false, or a null element when the caller passes null.
			getAllAttendanceEntriesCaller = new RemoteMethodCaller("EmployeesService", "getAllAttendanceEntries");
			getAllAttendanceEntriesCaller.AddArg("dateFrom", typeof(DateTime?));
			getAllAttendanceEntriesCaller.AddArg("dateTo", typeof(DateTime?));
			getAllAttendanceEntriesCaller.AddArg("includeAll", typeof(bool?));
			// The same date pair as getAllAttendanceEntriesCaller, followed by a single User; the
			// employee comes last in the array.
			getAllAttendanceEntriesByEmployeeCaller = new RemoteMethodCaller("EmployeesService", "getAllAttendanceEntriesByEmployee");
			getAllAttendanceEntriesByEmployeeCaller.AddArg("dateFrom", typeof(DateTime?));
			getAllAttendanceEntriesByEmployeeCaller.AddArg("dateTo", typeof(DateTime?));
			getAllAttendanceEntriesByEmployeeCaller.AddArg("employee", typeof(User));
			// Only the date range is registered, with no employee or includeAll argument.
			getAllAttendanceEntriesByIntersectionCaller = new RemoteMethodCaller("EmployeesService", "getAllAttendanceEntriesByIntersection");
			getAllAttendanceEntriesByIntersectionCaller.AddArg("dateFrom", typeof(DateTime?));
			getAllAttendanceEntriesByIntersectionCaller.AddArg("dateTo", typeof(DateTime?));
			// A query with just the two-date range. The employee-filtered variants below add a
			// User, or a collection of users, after the same two dates.
			getAllScheduleItemsCaller = new RemoteMethodCaller("EmployeesService", "getAllScheduleItems");
			getAllScheduleItemsCaller.AddArg("dateFrom", typeof(DateTime?));
			getAllScheduleItemsCaller.AddArg("dateTo", typeof(DateTime?));
			getAllScheduleItemsByEmployeeCaller = new RemoteMethodCaller("EmployeesService", "getAllScheduleItemsByEmployee");
			getAllScheduleItemsByEmployeeCaller.AddArg("dateFrom", typeof(DateTime?));
			getAllScheduleItemsByEmployeeCaller.AddArg("dateTo", typeof(DateTime?));
			getAllScheduleItemsByEmployeeCaller.AddArg("employee", typeof(User));
			// employees is declared as ICollection<User>, so any collection implementing that
			// interface can be passed. It is sent as one argument.
			getAllScheduleItemsByEmployeesCaller = new RemoteMethodCaller("EmployeesService", "getAllScheduleItemsByEmployees");
			getAllScheduleItemsByEmployeesCaller.AddArg("dateFrom", typeof(DateTime?));
			getAllScheduleItemsByEmployeesCaller.AddArg("dateTo", typeof(DateTime?));
			getAllScheduleItemsByEmployeesCaller.AddArg("employees", typeof(ICollection<User>));
			// Uses the same three-argument layout as the per-employee attendance query, but the
			// declared result is a single AttendanceType rather than a collection.
			getDefaultAttendanceTypeForCaller = new RemoteMethodCaller("EmployeesService", "getDefaultAttendanceTypeFor");
			getDefaultAttendanceTypeForCaller.AddArg("dateFrom", typeof(DateTime?));
			getDefaultAttendanceTypeForCaller.AddArg("dateTo", typeof(DateTime?));
			getDefaultAttendanceTypeForCaller.AddArg("employee", typeof(User));
			// The date comes first, then a HashSet<User>. The declared result is a User-to-decimal
			// dictionary, the same result type that SelectAllUsersBalances declares.
			getDepositsForUsersCaller = new RemoteMethodCaller("EmployeesService", "getDepositsForUsers");
			getDepositsForUsersCaller.AddArg("date", typeof(DateTime?));
			getDepositsForUsersCaller.AddArg("users", typeof(HashSet<User>));
			// Employee-restricted counterpart of getAllAttendanceEntriesByIntersectionCaller, with
			// the User placed after the two dates.
			getEmployeeAttendanceEntriesByIntersectionCaller = new RemoteMethodCaller("EmployeesService", "getEmployeeAttendanceEntriesByIntersection");
			getEmployeeAttendanceEntriesByIntersectionCaller.AddArg("dateFrom", typeof(DateTime?));
			getEmployeeAttendanceEntriesByIntersectionCaller.AddArg("dateTo", typeof(DateTime?));
			getEmployeeAttendanceEntriesByIntersectionCaller.AddArg("employee", typeof(User));
			// Takes users as ICollection<User>, while getDepositsForUsersCaller requires a
			// HashSet<User>. The declared result here is a collection of PaymentStrategy rather
			// than a per-user map.
			getPaymentStrategiesCaller = new RemoteMethodCaller("EmployeesService", "getPaymentStrategies");
			getPaymentStrategiesCaller.AddArg("date", typeof(DateTime?));
			getPaymentStrategiesCaller.AddArg("users", typeof(ICollection<User>));
			// Department-scoped form of the payment strategy lookup, declared to return a
			// User-to-PaymentStrategy dictionary.
			getPaymentStrategiesForDepartmentCaller = new RemoteMethodCaller("EmployeesService", "getPaymentStrategiesForDepartment");
			getPaymentStrategiesForDepartmentCaller.AddArg("date", typeof(DateTime?));
			getPaymentStrategiesForDepartmentCaller.AddArg("department", typeof(DepartmentEntity));
			// The argument is named user but typed Guid?, so callers pass an identifier rather
			// than a User object, unlike the other operations that take a user.
			getPaymentStrategiesHistoryCaller = new RemoteMethodCaller("EmployeesService", "getPaymentStrategiesHistory");
			getPaymentStrategiesHistoryCaller.AddArg("user", typeof(Guid?));
			// Five arguments: one User, a DateInfo range, a collection of departments and a
			// HashSet of PenaltyOrBonus values. PenaltyOrBonus is a different declared type from
			// the PenaltyOrBonusType passed when adding transactions.
			getPenaltyOrBonusTransactionsCaller = new RemoteMethodCaller("EmployeesService", "getPenaltyOrBonusTransactions");
			getPenaltyOrBonusTransactionsCaller.AddArg("user", typeof(User));
			getPenaltyOrBonusTransactionsCaller.AddArg("dateFrom", typeof(DateInfo));
			getPenaltyOrBonusTransactionsCaller.AddArg("dateTo", typeof(DateInfo));
			getPenaltyOrBonusTransactionsCaller.AddArg("departments", typeof(ICollection<DepartmentEntity>));
			getPenaltyOrBonusTransactionsCaller.AddArg("types", typeof(HashSet<PenaltyOrBonus>));
			// Four arguments: a set of employees, a single nullable start date with no end date, a
			// list of PaymentStrategyItemsToSave, and a set of roles named excludedRoles.
			groupedUpdatePaymentStrategiesCaller = new RemoteMethodCaller("EmployeesService", "groupedUpdatePaymentStrategies");
			groupedUpdatePaymentStrategiesCaller.AddArg("employees", typeof(HashSet<User>));
			groupedUpdatePaymentStrategiesCaller.AddArg("dateFrom", typeof(DateTime?));
			groupedUpdatePaymentStrategiesCaller.AddArg("strategyItemsToSave", typeof(List<PaymentStrategyItemsToSave>));
			groupedUpdatePaymentStrategiesCaller.AddArg("excludedRoles", typeof(HashSet<Role>));
			// Posting salary takes only the User-to-decimal amounts, a date and a department.
			// Unlike addAdvanceForListEmployeesCaller, it has no account, counteragent, comment,
			// category or payroll argument.
			postSalaryForListEmployeesCaller = new RemoteMethodCaller("EmployeesService", "postSalaryForListEmployees");
			postSalaryForListEmployeesCaller.AddArg("userPays", typeof(Dictionary<User, decimal>));
			postSalaryForListEmployeesCaller.AddArg("date", typeof(DateTime?));
			postSalaryForListEmployeesCaller.AddArg("department", typeof(DepartmentEntity));
			// A nullable date range plus one User, in that order.
			recomputeAllCaller = new RemoteMethodCaller("EmployeesService", "recomputeAll");
			recomputeAllCaller.AddArg("dateFrom", typeof(DateTime?));
			recomputeAllCaller.AddArg("dateTo", typeof(DateTime?));
			recomputeAllCaller.AddArg("user", typeof(User));
			// Registers dateAt and then account; the matching methods declare a User-to-decimal
			// dictionary as the result.
			selectAllUsersBalancesCaller = new RemoteMethodCaller("EmployeesService", "selectAllUsersBalances");
			selectAllUsersBalancesCaller.AddArg("dateAt", typeof(DateTime?));
			selectAllUsersBalancesCaller.AddArg("account", typeof(Account));
			// Passes the plain MedicalAnalysisType, without a wrapper, and a bool named deleted.
			setDeletedMedicalAnalysisCaller = new RemoteMethodCaller("EmployeesService", "setDeletedMedicalAnalysis");
			setDeletedMedicalAnalysisCaller.AddArg("entity", typeof(MedicalAnalysisType));
			setDeletedMedicalAnalysisCaller.AddArg("deleted", typeof(bool));
			// The whole List<PaymentStrategy> is one argument.
			// groupedUpdatePaymentStrategiesCaller is the other caller that writes strategies, and
			// it takes a different set of arguments.
			setPaymentStrategiesCaller = new RemoteMethodCaller("EmployeesService", "setPaymentStrategies");
			setPaymentStrategiesCaller.AddArg("strategies", typeof(List<PaymentStrategy>));
			// The undelete callers mirror their delete counterparts by taking the plain object,
			// not a ByValue wrapper.
			undeletePenaltyOrBonusTypeCaller = new RemoteMethodCaller("EmployeesService", "undeletePenaltyOrBonusType");
			undeletePenaltyOrBonusTypeCaller.AddArg("penaltyOrBonusType", typeof(PenaltyOrBonusType));
			undeleteRoleCaller = new RemoteMethodCaller("EmployeesService", "undeleteRole");
			undeleteRoleCaller.AddArg("role", typeof(Role));
			undeleteSessionTimetableCaller = new RemoteMethodCaller("EmployeesService", "undeleteSessionTimetable");
			undeleteSessionTimetableCaller.AddArg("timetable", typeof(ScheduleType));
			// Eight arguments. The attendance type is referenced by a nullable Guid,
			// attendanceTypeId, rather than by an AttendanceType object. confirmedManually is a
			// non-nullable bool, so it is always sent as true or false.
			updateAttendanceEntryCaller = new RemoteMethodCaller("EmployeesService", "updateAttendanceEntry");
			updateAttendanceEntryCaller.AddArg("id", typeof(Guid?));
			updateAttendanceEntryCaller.AddArg("dateFrom", typeof(DateTime?));
			updateAttendanceEntryCaller.AddArg("dateTo", typeof(DateTime?));
			updateAttendanceEntryCaller.AddArg("comment", typeof(string));
			updateAttendanceEntryCaller.AddArg("attendanceTypeId", typeof(Guid?));
			updateAttendanceEntryCaller.AddArg("department", typeof(DepartmentEntity));
			updateAttendanceEntryCaller.AddArg("role", typeof(Role));
			updateAttendanceEntryCaller.AddArg("confirmedManually", typeof(bool));
			// ByValue<AttendanceType> under the name attendanceType: the same wrapper type that
			// addAttendanceTypeCaller registers under the name removalType.
			updateAttendanceTypeCaller = new RemoteMethodCaller("EmployeesService", "updateAttendanceType");
			updateAttendanceTypeCaller.AddArg("attendanceType", typeof(ByValue<AttendanceType>));
			updateMedicalAnalysisCaller = new RemoteMethodCaller("EmployeesService", "updateMedicalAnalysis");
			updateMedicalAnalysisCaller.AddArg("entity", typeof(ByValue<MedicalAnalysisType>));
			// Four arguments: the transaction id, a nullable sum, a comment and a department. No
			// date or type argument is registered for an update.
			updatePenaltyOrBonusTransactionCaller = new RemoteMethodCaller("EmployeesService", "updatePenaltyOrBonusTransaction");
			updatePenaltyOrBonusTransactionCaller.AddArg("id", typeof(Guid?));
			updatePenaltyOrBonusTransactionCaller.AddArg("sum", typeof(decimal?));
			updatePenaltyOrBonusTransactionCaller.AddArg("comment", typeof(string));
			updatePenaltyOrBonusTransactionCaller.AddArg("department", typeof(DepartmentEntity));
			updatePenaltyOrBonusTypeCaller = new RemoteMethodCaller("EmployeesService", "updatePenaltyOrBonusType");
			updatePenaltyOrBonusTypeCaller.AddArg("penaltyOrBonusType", typeof(ByValue<PenaltyOrBonusType>));
			updateRoleCaller = new RemoteMethodCaller("EmployeesService", "updateRole");
			updateRoleCaller.AddArg("role", typeof(ByValue<Role>));
			// A single ByValue<SalarySettings> argument named settings.
			updateSalarySettingsCaller = new RemoteMethodCaller("EmployeesService", "updateSalarySettings");
			updateSalarySettingsCaller.AddArg("settings", typeof(ByValue<SalarySettings>));
			// Registers the same nine names and types in the same order as addScheduleItemCaller,
			// so UpdateScheduleItem and AddScheduleItem build arrays of identical layout.
			updateScheduleItemCaller = new RemoteMethodCaller("EmployeesService", "updateScheduleItem");
			updateScheduleItemCaller.AddArg("itemId", typeof(Guid?));
			updateScheduleItemCaller.AddArg("type", typeof(ScheduleType));
			updateScheduleItemCaller.AddArg("user", typeof(User));
			updateScheduleItemCaller.AddArg("dateFrom", typeof(DateTime?));
			updateScheduleItemCaller.AddArg("dateTo", typeof(DateTime?));
			updateScheduleItemCaller.AddArg("role", typeof(Role));
			updateScheduleItemCaller.AddArg("nonPaidMinutes", typeof(int));
			updateScheduleItemCaller.AddArg("department", typeof(DepartmentEntity));
			updateScheduleItemCaller.AddArg("createAttendance", typeof(bool));
			updateSessionTimetableCaller = new RemoteMethodCaller("EmployeesService", "updateSessionTimetable");
			updateSessionTimetableCaller.AddArg("product", typeof(ByValue<ScheduleType>));
		}

		/// <summary>
		/// Packs the eight arguments in registration order and returns the IServiceMethodCall that
		/// the caller creates from them. This form takes no handlers, state or timeout. The result
		/// is typed as a User-to-AccountingTransaction dictionary.
		/// </summary>
		public IServiceMethodCall<Dictionary<User, AccountingTransaction>> AddAdvanceForListEmployees(Dictionary<User, decimal> userAdvances, DateTime? date, Account account, User counteragent, DepartmentEntity department, string comment, CashFlowCategory cashFlowCategory, Guid? payrollId)
		{
			return addAdvanceForListEmployeesCaller.CreateCall<Dictionary<User, AccountingTransaction>>(new object[]{userAdvances, date, account, counteragent, department, comment, cashFlowCategory, payrollId});
		}

		/// <summary>
		/// Declared with object as its result type. The callback overload of the same operation
		/// takes a parameterless Action, so neither form gives the caller a typed value.
		/// </summary>
		public IServiceMethodCall<object> AddAttendanceEntry(EmployeeAttendanceEntry attendanceEntry)
		{
			return addAttendanceEntryCaller.CreateCall<object>(new object[]{attendanceEntry});
		}

		/// <summary>
		/// Passes removalType straight through as the only array element.
		/// </summary>
		public IServiceMethodCall<object> AddAttendanceType(ByValue<AttendanceType> removalType)
		{
			return addAttendanceTypeCaller.CreateCall<object>(new object[]{removalType});
		}

		/// <summary>
		/// The dictionary is wrapped in a one-element array; its keys and flags are not unpacked
		/// into separate arguments.
		/// </summary>
		public IServiceMethodCall<object> AddOrUpdateScheduleItems(Dictionary<EmployeeScheduleItem, bool> items)
		{
			return addOrUpdateScheduleItemsCaller.CreateCall<object>(new object[]{items});
		}

		/// <summary>
		/// Boxes the nullable sum into the array: 75m becomes a boxed decimal and null becomes a
		/// null element. The DateInfo date is passed as the reference it is.
		/// </summary>
		public IServiceMethodCall<PenaltyOrBonusInfo> AddPenaltyOrBonusTransaction(User user, DateInfo date, PenaltyOrBonusType type, decimal? sum, string comment, DepartmentEntity department)
		{
			return addPenaltyOrBonusTransactionCaller.CreateCall<PenaltyOrBonusInfo>(new object[]{user, date, type, sum, comment, department});
		}

		/// <summary>
		/// Five elements in the order userPays, date, type, comment, department, matching the five
		/// AddArg calls for this caller.
		/// </summary>
		public IServiceMethodCall<object> AddPenaltyOrBonusTransactionForListEmployees(Dictionary<User, decimal> userPays, DateInfo date, PenaltyOrBonusType type, string comment, DepartmentEntity department)
		{
			return addPenaltyOrBonusTransactionForListEmployeesCaller.CreateCall<object>(new object[]{userPays, date, type, comment, department});
		}

		public IServiceMethodCall<object> AddPenaltyOrBonusType(ByValue<PenaltyOrBonusType> penaltyOrBonusType)
		{
			return addPenaltyOrBonusTypeCaller.CreateCall<object>(new object[]{penaltyOrBonusType});
		}

		/// <summary>
		/// Typed with Role as its result, the only role operation that declares one.
		/// </summary>
		public IServiceMethodCall<Role> AddRole(ByValue<Role> role)
		{
			return addRoleCaller.CreateCall<Role>(new object[]{role});
		}

		/// <summary>
		/// The array lists all nine values in the constructor's order. nonPaidMinutes is boxed as
		/// an int, for example 45, and createAttendance as a bool.
		/// </summary>
		public IServiceMethodCall<EmployeeScheduleItem> AddScheduleItem(Guid? itemId, ScheduleType type, User user, DateTime? dateFrom, DateTime? dateTo, Role role, int nonPaidMinutes, DepartmentEntity department, bool createAttendance)
		{
			return addScheduleItemCaller.CreateCall<EmployeeScheduleItem>(new object[]{itemId, type, user, dateFrom, dateTo, role, nonPaidMinutes, department, createAttendance});
		}

		/// <summary>
		/// Six elements, with scheduleDate in the fourth position where AddScheduleItem has
		/// dateFrom.
		/// </summary>
		public IServiceMethodCall<EmployeeScheduleItem> AddScheduleItemByType(Guid? itemId, ScheduleType type, User user, DateTime? scheduleDate, DepartmentEntity department, bool createAttendance)
		{
			return addScheduleItemByTypeCaller.CreateCall<EmployeeScheduleItem>(new object[]{itemId, type, user, scheduleDate, department, createAttendance});
		}

		/// <summary>
		/// The ByValue-wrapped timetable goes in as product; the declared result is a plain
		/// ScheduleType.
		/// </summary>
		public IServiceMethodCall<ScheduleType> AddSessionTimetable(ByValue<ScheduleType> product)
		{
			return addSessionTimetableCaller.CreateCall<ScheduleType>(new object[]{product});
		}

		/// <summary>
		/// Only the id and the comment are sent; a null id is packed as a null element.
		/// </summary>
		public IServiceMethodCall<PenaltyOrBonusInfo> CancelPenaltyOrBonusTransaction(Guid? id, string comment)
		{
			return cancelPenaltyOrBonusTransactionCaller.CreateCall<PenaltyOrBonusInfo>(new object[]{id, comment});
		}

		public IServiceMethodCall<object> CreateMedicalAnalysis(ByValue<MedicalAnalysisType> entity)
		{
			return createMedicalAnalysisCaller.CreateCall<object>(new object[]{entity});
		}

		public IServiceMethodCall<object> DeleteAttendanceEntry(Guid? attendanceEntryId)
		{
			return deleteAttendanceEntryCaller.CreateCall<object>(new object[]{attendanceEntryId});
		}

		/// <summary>
		/// The bool delete is boxed alongside the AttendanceType reference, in that order.
		/// </summary>
		public IServiceMethodCall<object> DeleteAttendanceType(AttendanceType attendanceType, bool delete)
		{
			return deleteAttendanceTypeCaller.CreateCall<object>(new object[]{attendanceType, delete});
		}

		public IServiceMethodCall<object> DeletePenaltyOrBonusType(PenaltyOrBonusType penaltyOrBonusType)
		{
			return deletePenaltyOrBonusTypeCaller.CreateCall<object>(new object[]{penaltyOrBonusType});
		}

		public IServiceMethodCall<object> DeleteRole(Role role)
		{
			return deleteRoleCaller.CreateCall<object>(new object[]{role});
		}

		public IServiceMethodCall<object> DeleteScheduleItem(Guid? id)
		{
			return deleteScheduleItemCaller.CreateCall<object>(new object[]{id});
		}

		/// <summary>
		/// The whole Guid collection is one array element; an empty collection is still a single
		/// argument.
		/// </summary>
		public IServiceMethodCall<object> DeleteScheduleItems(ICollection<Guid> delete)
		{
			return deleteScheduleItemsCaller.CreateCall<object>(new object[]{delete});
		}

		public IServiceMethodCall<object> DeleteSessionTimetable(ScheduleType timetable)
		{
			return deleteSessionTimetableCaller.CreateCall<object>(new object[]{timetable});
		}

		/// <summary>
		/// Builds the array department-first to match this caller's registration, unlike the other
		/// schedule queries.
		/// </summary>
		public IServiceMethodCall<ICollection<EmployeeScheduleItem>> GetScheduleItemsForDepartment(DepartmentEntity department, DateTime? dateFrom, DateTime? dateTo)
		{
			return getScheduleItemsForDepartmentCaller.CreateCall<ICollection<EmployeeScheduleItem>>(new object[]{department, dateFrom, dateTo});
		}

		/// <summary>
		/// A null includeAll is packed as a null element, which is distinct from a boxed false.
		/// </summary>
		public IServiceMethodCall<ICollection<EmployeeAttendanceEntry>> GetAllAttendanceEntries(DateTime? dateFrom, DateTime? dateTo, bool? includeAll)
		{
			return getAllAttendanceEntriesCaller.CreateCall<ICollection<EmployeeAttendanceEntry>>(new object[]{dateFrom, dateTo, includeAll});
		}

		public IServiceMethodCall<ICollection<EmployeeAttendanceEntry>> GetAllAttendanceEntriesByEmployee(DateTime? dateFrom, DateTime? dateTo, User employee)
		{
			return getAllAttendanceEntriesByEmployeeCaller.CreateCall<ICollection<EmployeeAttendanceEntry>>(new object[]{dateFrom, dateTo, employee});
		}

		/// <summary>
		/// Only the two dates are packed, matching the two registered arguments.
		/// </summary>
		public IServiceMethodCall<ICollection<EmployeeAttendanceEntry>> GetAllAttendanceEntriesByIntersection(DateTime? dateFrom, DateTime? dateTo)
		{
			return getAllAttendanceEntriesByIntersectionCaller.CreateCall<ICollection<EmployeeAttendanceEntry>>(new object[]{dateFrom, dateTo});
		}

		public IServiceMethodCall<ICollection<EmployeeScheduleItem>> GetAllScheduleItems(DateTime? dateFrom, DateTime? dateTo)
		{
			return getAllScheduleItemsCaller.CreateCall<ICollection<EmployeeScheduleItem>>(new object[]{dateFrom, dateTo});
		}

		public IServiceMethodCall<ICollection<EmployeeScheduleItem>> GetAllScheduleItemsByEmployee(DateTime? dateFrom, DateTime? dateTo, User employee)
		{
			return getAllScheduleItemsByEmployeeCaller.CreateCall<ICollection<EmployeeScheduleItem>>(new object[]{dateFrom, dateTo, employee});
		}

		public IServiceMethodCall<ICollection<EmployeeScheduleItem>> GetAllScheduleItemsByEmployees(DateTime? dateFrom, DateTime? dateTo, ICollection<User> employees)
		{
			return getAllScheduleItemsByEmployeesCaller.CreateCall<ICollection<EmployeeScheduleItem>>(new object[]{dateFrom, dateTo, employees});
		}

		/// <summary>
		/// Returns a single AttendanceType call result, using the same three-element layout as the
		/// per-employee attendance query.
		/// </summary>
		public IServiceMethodCall<AttendanceType> GetDefaultAttendanceTypeFor(DateTime? dateFrom, DateTime? dateTo, User employee)
		{
			return getDefaultAttendanceTypeForCaller.CreateCall<AttendanceType>(new object[]{dateFrom, dateTo, employee});
		}

		/// <summary>
		/// The users set is sent as one argument; the result is declared as a per-User decimal map.
		/// </summary>
		public IServiceMethodCall<Dictionary<User, decimal>> GetDepositsForUsers(DateTime? date, HashSet<User> users)
		{
			return getDepositsForUsersCaller.CreateCall<Dictionary<User, decimal>>(new object[]{date, users});
		}

		public IServiceMethodCall<ICollection<EmployeeAttendanceEntry>> GetEmployeeAttendanceEntriesByIntersection(DateTime? dateFrom, DateTime? dateTo, User employee)
		{
			return getEmployeeAttendanceEntriesByIntersectionCaller.CreateCall<ICollection<EmployeeAttendanceEntry>>(new object[]{dateFrom, dateTo, employee});
		}

		public IServiceMethodCall<ICollection<PaymentStrategy>> GetPaymentStrategies(DateTime? date, ICollection<User> users)
		{
			return getPaymentStrategiesCaller.CreateCall<ICollection<PaymentStrategy>>(new object[]{date, users});
		}

		public IServiceMethodCall<Dictionary<User, PaymentStrategy>> GetPaymentStrategiesForDepartment(DateTime? date, DepartmentEntity department)
		{
			return getPaymentStrategiesForDepartmentCaller.CreateCall<Dictionary<User, PaymentStrategy>>(new object[]{date, department});
		}

		/// <summary>
		/// Takes the user as a nullable Guid, so a null value becomes a null element rather than a
		/// missing argument.
		/// </summary>
		public IServiceMethodCall<ICollection<PaymentStrategy>> GetPaymentStrategiesHistory(Guid? user)
		{
			return getPaymentStrategiesHistoryCaller.CreateCall<ICollection<PaymentStrategy>>(new object[]{user});
		}

		/// <summary>
		/// The filter values go in the order user, dateFrom, dateTo, departments, types; each
		/// DateInfo is passed as an object reference.
		/// </summary>
		public IServiceMethodCall<List<PenaltyOrBonusInfo>> GetPenaltyOrBonusTransactions(User user, DateInfo dateFrom, DateInfo dateTo, ICollection<DepartmentEntity> departments, HashSet<PenaltyOrBonus> types)
		{
			return getPenaltyOrBonusTransactionsCaller.CreateCall<List<PenaltyOrBonusInfo>>(new object[]{user, dateFrom, dateTo, departments, types});
		}

		/// <summary>
		/// Sends only a start date; no end date slot exists for this operation.
		/// </summary>
		public IServiceMethodCall<object> GroupedUpdatePaymentStrategies(HashSet<User> employees, DateTime? dateFrom, List<PaymentStrategyItemsToSave> strategyItemsToSave, HashSet<Role> excludedRoles)
		{
			return groupedUpdatePaymentStrategiesCaller.CreateCall<object>(new object[]{employees, dateFrom, strategyItemsToSave, excludedRoles});
		}

		public IServiceMethodCall<object> PostSalaryForListEmployees(Dictionary<User, decimal> userPays, DateTime? date, DepartmentEntity department)
		{
			return postSalaryForListEmployeesCaller.CreateCall<object>(new object[]{userPays, date, department});
		}

		public IServiceMethodCall<object> RecomputeAll(DateTime? dateFrom, DateTime? dateTo, User user)
		{
			return recomputeAllCaller.CreateCall<object>(new object[]{dateFrom, dateTo, user});
		}

		/// <summary>
		/// dateAt comes before account, matching this caller's registration order.
		/// </summary>
		public IServiceMethodCall<Dictionary<User, decimal>> SelectAllUsersBalances(DateTime? dateAt, Account account)
		{
			return selectAllUsersBalancesCaller.CreateCall<Dictionary<User, decimal>>(new object[]{dateAt, account});
		}

		public IServiceMethodCall<object> SetDeletedMedicalAnalysis(MedicalAnalysisType entity, bool deleted)
		{
			return setDeletedMedicalAnalysisCaller.CreateCall<object>(new object[]{entity, deleted});
		}

		public IServiceMethodCall<object> SetPaymentStrategies(List<PaymentStrategy> strategies)
		{
			return setPaymentStrategiesCaller.CreateCall<object>(new object[]{strategies});
		}

		public IServiceMethodCall<object> UndeletePenaltyOrBonusType(PenaltyOrBonusType penaltyOrBonusType)
		{
			return undeletePenaltyOrBonusTypeCaller.CreateCall<object>(new object[]{penaltyOrBonusType});
		}

		public IServiceMethodCall<object> UndeleteRole(Role role)
		{
			return undeleteRoleCaller.CreateCall<object>(new object[]{role});
		}

		public IServiceMethodCall<object> UndeleteSessionTimetable(ScheduleType timetable)
		{
			return undeleteSessionTimetableCaller.CreateCall<object>(new object[]{timetable});
		}

		/// <summary>
		/// Eight elements; confirmedManually is boxed and so is never null, while attendanceTypeId
		/// may be.
		/// </summary>
		public IServiceMethodCall<EmployeeAttendanceEntry> UpdateAttendanceEntry(Guid? id, DateTime? dateFrom, DateTime? dateTo, string comment, Guid? attendanceTypeId, DepartmentEntity department, Role role, bool confirmedManually)
		{
			return updateAttendanceEntryCaller.CreateCall<EmployeeAttendanceEntry>(new object[]{id, dateFrom, dateTo, comment, attendanceTypeId, department, role, confirmedManually});
		}

		public IServiceMethodCall<object> UpdateAttendanceType(ByValue<AttendanceType> attendanceType)
		{
			return updateAttendanceTypeCaller.CreateCall<object>(new object[]{attendanceType});
		}

		public IServiceMethodCall<object> UpdateMedicalAnalysis(ByValue<MedicalAnalysisType> entity)
		{
			return updateMedicalAnalysisCaller.CreateCall<object>(new object[]{entity});
		}

		/// <summary>
		/// The sum stays nullable; a null sum is packed as a null element.
		/// </summary>
		public IServiceMethodCall<PenaltyOrBonusInfo> UpdatePenaltyOrBonusTransaction(Guid? id, decimal? sum, string comment, DepartmentEntity department)
		{
			return updatePenaltyOrBonusTransactionCaller.CreateCall<PenaltyOrBonusInfo>(new object[]{id, sum, comment, department});
		}

		public IServiceMethodCall<object> UpdatePenaltyOrBonusType(ByValue<PenaltyOrBonusType> penaltyOrBonusType)
		{
			return updatePenaltyOrBonusTypeCaller.CreateCall<object>(new object[]{penaltyOrBonusType});
		}

		public IServiceMethodCall<object> UpdateRole(ByValue<Role> role)
		{
			return updateRoleCaller.CreateCall<object>(new object[]{role});
		}

		public IServiceMethodCall<object> UpdateSalarySettings(ByValue<SalarySettings> settings)
		{
			return updateSalarySettingsCaller.CreateCall<object>(new object[]{settings});
		}

		/// <summary>
		/// Same nine-element layout as AddScheduleItem, built from this method's own parameters.
		/// </summary>
		public IServiceMethodCall<EmployeeScheduleItem> UpdateScheduleItem(Guid? itemId, ScheduleType type, User user, DateTime? dateFrom, DateTime? dateTo, Role role, int nonPaidMinutes, DepartmentEntity department, bool createAttendance)
		{
			return updateScheduleItemCaller.CreateCall<EmployeeScheduleItem>(new object[]{itemId, type, user, dateFrom, dateTo, role, nonPaidMinutes, department, createAttendance});
		}

		public IServiceMethodCall<object> UpdateSessionTimetable(ByValue<ScheduleType> product)
		{
			return updateSessionTimetableCaller.CreateCall<object>(new object[]{product});
		}

		/// <summary>
		/// Callback form. The method lists errorHandler before resultHandler, but CallAsync
		/// receives them in the opposite order, after the argument array and followed by a null
		/// fourth argument. Keeping that swap correct is what routes the
		/// User-to-AccountingTransaction result and any error to the right delegate.
		/// </summary>
		public void AddAdvanceForListEmployees(Dictionary<User, decimal> userAdvances, DateTime? date, Account account, User counteragent, DepartmentEntity department, string comment, CashFlowCategory cashFlowCategory, Guid? payrollId, AsyncErrorHandler errorHandler, Action<Dictionary<User, AccountingTransaction>> resultHandler)
		{
			addAdvanceForListEmployeesCaller.CallAsync<Dictionary<User, AccountingTransaction>>(new object[]{userAdvances, date, account, counteragent, department, comment, cashFlowCategory, payrollId}, resultHandler, errorHandler, null);
		}

		/// <summary>
		/// Operations typed as object in the other forms use the non-generic CallAsync with a
		/// parameterless Action, so the callback receives no value.
		/// </summary>
		public void AddAttendanceEntry(EmployeeAttendanceEntry attendanceEntry, AsyncErrorHandler errorHandler, Action resultHandler)
		{
			addAttendanceEntryCaller.CallAsync(new object[]{attendanceEntry}, resultHandler, errorHandler, null);
		}

		public void AddAttendanceType(ByValue<AttendanceType> removalType, AsyncErrorHandler errorHandler, Action resultHandler)
		{
			addAttendanceTypeCaller.CallAsync(new object[]{removalType}, resultHandler, errorHandler, null);
		}

		public void AddOrUpdateScheduleItems(Dictionary<EmployeeScheduleItem, bool> items, AsyncErrorHandler errorHandler, Action resultHandler)
		{
			addOrUpdateScheduleItemsCaller.CallAsync(new object[]{items}, resultHandler, errorHandler, null);
		}

		/// <summary>
		/// Uses the generic CallAsync with PenaltyOrBonusInfo, so the result callback receives that
		/// type once the call completes.
		/// </summary>
		public void AddPenaltyOrBonusTransaction(User user, DateInfo date, PenaltyOrBonusType type, decimal? sum, string comment, DepartmentEntity department, AsyncErrorHandler errorHandler, Action<PenaltyOrBonusInfo> resultHandler)
		{
			addPenaltyOrBonusTransactionCaller.CallAsync<PenaltyOrBonusInfo>(new object[]{user, date, type, sum, comment, department}, resultHandler, errorHandler, null);
		}

		/// <summary>
		/// The batch variant is non-generic: its callback is a plain Action, unlike the
		/// single-transaction form, which delivers a PenaltyOrBonusInfo.
		/// </summary>
		public void AddPenaltyOrBonusTransactionForListEmployees(Dictionary<User, decimal> userPays, DateInfo date, PenaltyOrBonusType type, string comment, DepartmentEntity department, AsyncErrorHandler errorHandler, Action resultHandler)
		{
			addPenaltyOrBonusTransactionForListEmployeesCaller.CallAsync(new object[]{userPays, date, type, comment, department}, resultHandler, errorHandler, null);
		}

		public void AddPenaltyOrBonusType(ByValue<PenaltyOrBonusType> penaltyOrBonusType, AsyncErrorHandler errorHandler, Action resultHandler)
		{
			addPenaltyOrBonusTypeCaller.CallAsync(new object[]{penaltyOrBonusType}, resultHandler, errorHandler, null);
		}

		/// <summary>
		/// Generic on Role, so the resultHandler receives the Role value.
		/// </summary>
		public void AddRole(ByValue<Role> role, AsyncErrorHandler errorHandler, Action<Role> resultHandler)
		{
			addRoleCaller.CallAsync<Role>(new object[]{role}, resultHandler, errorHandler, null);
		}

		/// <summary>
		/// Packs the same nine values as the other AddScheduleItem forms, then passes resultHandler
		/// and errorHandler in CallAsync's order.
		/// </summary>
		public void AddScheduleItem(Guid? itemId, ScheduleType type, User user, DateTime? dateFrom, DateTime? dateTo, Role role, int nonPaidMinutes, DepartmentEntity department, bool createAttendance, AsyncErrorHandler errorHandler, Action<EmployeeScheduleItem> resultHandler)
		{
			addScheduleItemCaller.CallAsync<EmployeeScheduleItem>(new object[]{itemId, type, user, dateFrom, dateTo, role, nonPaidMinutes, department, createAttendance}, resultHandler, errorHandler, null);
		}

		/// <summary>
		/// Six values plus the handlers; the result callback is typed on EmployeeScheduleItem.
		/// </summary>
		public void AddScheduleItemByType(Guid? itemId, ScheduleType type, User user, DateTime? scheduleDate, DepartmentEntity department, bool createAttendance, AsyncErrorHandler errorHandler, Action<EmployeeScheduleItem> resultHandler)
		{
			addScheduleItemByTypeCaller.CallAsync<EmployeeScheduleItem>(new object[]{itemId, type, user, scheduleDate, department, createAttendance}, resultHandler, errorHandler, null);
		}

		/// <summary>
		/// The callback receives a ScheduleType, the declared result of adding a session timetable.
		/// </summary>
		public void AddSessionTimetable(ByValue<ScheduleType> product, AsyncErrorHandler errorHandler, Action<ScheduleType> resultHandler)
		{
			addSessionTimetableCaller.CallAsync<ScheduleType>(new object[]{product}, resultHandler, errorHandler, null);
		}

		/// <summary>
		/// Delivers a PenaltyOrBonusInfo to resultHandler; the id and comment are the only packed
		/// values.
		/// </summary>
		public void CancelPenaltyOrBonusTransaction(Guid? id, string comment, AsyncErrorHandler errorHandler, Action<PenaltyOrBonusInfo> resultHandler)
		{
			cancelPenaltyOrBonusTransactionCaller.CallAsync<PenaltyOrBonusInfo>(new object[]{id, comment}, resultHandler, errorHandler, null);
		}
		public void CreateMedicalAnalysis(ByValue<MedicalAnalysisType> entity, AsyncErrorHandler errorHandler, Action resultHandler)
		{
			createMedicalAnalysisCaller.CallAsync(new object[]{entity}, resultHandler, errorHandler, null);
		}

		public void DeleteAttendanceEntry(Guid? attendanceEntryId, AsyncErrorHandler errorHandler, Action resultHandler)
		{
			deleteAttendanceEntryCaller.CallAsync(new object[]{attendanceEntryId}, resultHandler, errorHandler, null);
		}

		/// <summary>
		/// Boxes the delete flag into the second array slot before the handlers are passed.
		/// </summary>
		public void DeleteAttendanceType(AttendanceType attendanceType, bool delete, AsyncErrorHandler errorHandler, Action resultHandler)
		{
			deleteAttendanceTypeCaller.CallAsync(new object[]{attendanceType, delete}, resultHandler, errorHandler, null);
		}

		public void DeletePenaltyOrBonusType(PenaltyOrBonusType penaltyOrBonusType, AsyncErrorHandler errorHandler, Action resultHandler)
		{
			deletePenaltyOrBonusTypeCaller.CallAsync(new object[]{penaltyOrBonusType}, resultHandler, errorHandler, null);
		}

		public void DeleteRole(Role role, AsyncErrorHandler errorHandler, Action resultHandler)
		{
			deleteRoleCaller.CallAsync(new object[]{role}, resultHandler, errorHandler, null);
		}

		public void DeleteScheduleItem(Guid? id, AsyncErrorHandler errorHandler, Action resultHandler)
		{
			deleteScheduleItemCaller.CallAsync(new object[]{id}, resultHandler, errorHandler, null);
		}

		/// <summary>
		/// The Guid collection is sent whole as one element; the callback is a plain Action.
		/// </summary>
		public void DeleteScheduleItems(ICollection<Guid> delete, AsyncErrorHandler errorHandler, Action resultHandler)
		{
			deleteScheduleItemsCaller.CallAsync(new object[]{delete}, resultHandler, errorHandler, null);
		}

		public void DeleteSessionTimetable(ScheduleType timetable, AsyncErrorHandler errorHandler, Action resultHandler)
		{
			deleteSessionTimetableCaller.CallAsync(new object[]{timetable}, resultHandler, errorHandler, null);
		}

		/// <summary>
		/// A three-element array with includeAll last; the callback receives a collection of
		/// attendance entries.
		/// </summary>
		public void GetAllAttendanceEntries(DateTime? dateFrom, DateTime? dateTo, bool? includeAll, AsyncErrorHandler errorHandler, Action<ICollection<EmployeeAttendanceEntry>> resultHandler)
		{
			getAllAttendanceEntriesCaller.CallAsync<ICollection<EmployeeAttendanceEntry>>(new object[]{dateFrom, dateTo, includeAll}, resultHandler, errorHandler, null);
		}

		public void GetAllAttendanceEntriesByEmployee(DateTime? dateFrom, DateTime? dateTo, User employee, AsyncErrorHandler errorHandler, Action<ICollection<EmployeeAttendanceEntry>> resultHandler)
		{
			getAllAttendanceEntriesByEmployeeCaller.CallAsync<ICollection<EmployeeAttendanceEntry>>(new object[]{dateFrom, dateTo, employee}, resultHandler, errorHandler, null);
		}

		/// <summary>
		/// Two dates only; the callback type is the same entry collection as in the other
		/// attendance queries.
		/// </summary>
		public void GetAllAttendanceEntriesByIntersection(DateTime? dateFrom, DateTime? dateTo, AsyncErrorHandler errorHandler, Action<ICollection<EmployeeAttendanceEntry>> resultHandler)
		{
			getAllAttendanceEntriesByIntersectionCaller.CallAsync<ICollection<EmployeeAttendanceEntry>>(new object[]{dateFrom, dateTo}, resultHandler, errorHandler, null);
		}

		public void GetAllScheduleItems(DateTime? dateFrom, DateTime? dateTo, AsyncErrorHandler errorHandler, Action<ICollection<EmployeeScheduleItem>> resultHandler)
		{
			getAllScheduleItemsCaller.CallAsync<ICollection<EmployeeScheduleItem>>(new object[]{dateFrom, dateTo}, resultHandler, errorHandler, null);
		}

		public void GetAllScheduleItemsByEmployee(DateTime? dateFrom, DateTime? dateTo, User employee, AsyncErrorHandler errorHandler, Action<ICollection<EmployeeScheduleItem>> resultHandler)
		{
			getAllScheduleItemsByEmployeeCaller.CallAsync<ICollection<EmployeeScheduleItem>>(new object[]{dateFrom, dateTo, employee}, resultHandler, errorHandler, null);
		}

		/// <summary>
		/// employees stays an ICollection&lt;User&gt; in the third slot, and the result callback
		/// receives a collection of schedule items.
		/// </summary>
		public void GetAllScheduleItemsByEmployees(DateTime? dateFrom, DateTime? dateTo, ICollection<User> employees, AsyncErrorHandler errorHandler, Action<ICollection<EmployeeScheduleItem>> resultHandler)
		{
			getAllScheduleItemsByEmployeesCaller.CallAsync<ICollection<EmployeeScheduleItem>>(new object[]{dateFrom, dateTo, employees}, resultHandler, errorHandler, null);
		}

		/// <summary>
		/// The callback receives a single AttendanceType rather than a collection.
		/// </summary>
		public void GetDefaultAttendanceTypeFor(DateTime? dateFrom, DateTime? dateTo, User employee, AsyncErrorHandler errorHandler, Action<AttendanceType> resultHandler)
		{
			getDefaultAttendanceTypeForCaller.CallAsync<AttendanceType>(new object[]{dateFrom, dateTo, employee}, resultHandler, errorHandler, null);
		}

		/// <summary>
		/// The callback receives the per-User decimal map declared for deposits.
		/// </summary>
		public void GetDepositsForUsers(DateTime? date, HashSet<User> users, AsyncErrorHandler errorHandler, Action<Dictionary<User, decimal>> resultHandler)
		{
			getDepositsForUsersCaller.CallAsync<Dictionary<User, decimal>>(new object[]{date, users}, resultHandler, errorHandler, null);
		}

		public void GetEmployeeAttendanceEntriesByIntersection(DateTime? dateFrom, DateTime? dateTo, User employee, AsyncErrorHandler errorHandler, Action<ICollection<EmployeeAttendanceEntry>> resultHandler)
		{
			getEmployeeAttendanceEntriesByIntersectionCaller.CallAsync<ICollection<EmployeeAttendanceEntry>>(new object[]{dateFrom, dateTo, employee}, resultHandler, errorHandler, null);
		}

		public void GetPaymentStrategies(DateTime? date, ICollection<User> users, AsyncErrorHandler errorHandler, Action<ICollection<PaymentStrategy>> resultHandler)
		{
			getPaymentStrategiesCaller.CallAsync<ICollection<PaymentStrategy>>(new object[]{date, users}, resultHandler, errorHandler, null);
		}

		/// <summary>
		/// The callback receives a User-to-PaymentStrategy dictionary scoped by the department
		/// argument.
		/// </summary>
		public void GetPaymentStrategiesForDepartment(DateTime? date, DepartmentEntity department, AsyncErrorHandler errorHandler, Action<Dictionary<User, PaymentStrategy>> resultHandler)
		{
			getPaymentStrategiesForDepartmentCaller.CallAsync<Dictionary<User, PaymentStrategy>>(new object[]{date, department}, resultHandler, errorHandler, null);
		}

		/// <summary>
		/// The Guid? user is the only packed value; the callback receives a collection of
		/// PaymentStrategy.
		/// </summary>
		public void GetPaymentStrategiesHistory(Guid? user, AsyncErrorHandler errorHandler, Action<ICollection<PaymentStrategy>> resultHandler)
		{
			getPaymentStrategiesHistoryCaller.CallAsync<ICollection<PaymentStrategy>>(new object[]{user}, resultHandler, errorHandler, null);
		}

		/// <summary>
		/// Five filter values are packed; the callback receives a List of PenaltyOrBonusInfo, not
		/// an ICollection.
		/// </summary>
		public void GetPenaltyOrBonusTransactions(User user, DateInfo dateFrom, DateInfo dateTo, ICollection<DepartmentEntity> departments, HashSet<PenaltyOrBonus> types, AsyncErrorHandler errorHandler, Action<List<PenaltyOrBonusInfo>> resultHandler)
		{
			getPenaltyOrBonusTransactionsCaller.CallAsync<List<PenaltyOrBonusInfo>>(new object[]{user, dateFrom, dateTo, departments, types}, resultHandler, errorHandler, null);
		}

		/// <summary>
		/// Non-generic CallAsync: the four values are sent and the Action is invoked without a
		/// result.
		/// </summary>
		public void GroupedUpdatePaymentStrategies(HashSet<User> employees, DateTime? dateFrom, List<PaymentStrategyItemsToSave> strategyItemsToSave, HashSet<Role> excludedRoles, AsyncErrorHandler errorHandler, Action resultHandler)
		{
			groupedUpdatePaymentStrategiesCaller.CallAsync(new object[]{employees, dateFrom, strategyItemsToSave, excludedRoles}, resultHandler, errorHandler, null);
		}

		public void PostSalaryForListEmployees(Dictionary<User, decimal> userPays, DateTime? date, DepartmentEntity department, AsyncErrorHandler errorHandler, Action resultHandler)
		{
			postSalaryForListEmployeesCaller.CallAsync(new object[]{userPays, date, department}, resultHandler, errorHandler, null);
		}

		/// <summary>
		/// Date range then user, and a plain Action callback.
		/// </summary>
		public void RecomputeAll(DateTime? dateFrom, DateTime? dateTo, User user, AsyncErrorHandler errorHandler, Action resultHandler)
		{
			recomputeAllCaller.CallAsync(new object[]{dateFrom, dateTo, user}, resultHandler, errorHandler, null);
		}

		/// <summary>
		/// The callback is typed on the same User-to-decimal dictionary as GetDepositsForUsers.
		/// </summary>
		public void SelectAllUsersBalances(DateTime? dateAt, Account account, AsyncErrorHandler errorHandler, Action<Dictionary<User, decimal>> resultHandler)
		{
			selectAllUsersBalancesCaller.CallAsync<Dictionary<User, decimal>>(new object[]{dateAt, account}, resultHandler, errorHandler, null);
		}

		public void SetDeletedMedicalAnalysis(MedicalAnalysisType entity, bool deleted, AsyncErrorHandler errorHandler, Action resultHandler)
		{
			setDeletedMedicalAnalysisCaller.CallAsync(new object[]{entity, deleted}, resultHandler, errorHandler, null);
		}

		public void SetPaymentStrategies(List<PaymentStrategy> strategies, AsyncErrorHandler errorHandler, Action resultHandler)
		{
			setPaymentStrategiesCaller.CallAsync(new object[]{strategies}, resultHandler, errorHandler, null);
		}

		public void UndeletePenaltyOrBonusType(PenaltyOrBonusType penaltyOrBonusType, AsyncErrorHandler errorHandler, Action resultHandler)
		{
			undeletePenaltyOrBonusTypeCaller.CallAsync(new object[]{penaltyOrBonusType}, resultHandler, errorHandler, null);
		}

		public void UndeleteRole(Role role, AsyncErrorHandler errorHandler, Action resultHandler)
		{
			undeleteRoleCaller.CallAsync(new object[]{role}, resultHandler, errorHandler, null);
		}

		public void UndeleteSessionTimetable(ScheduleType timetable, AsyncErrorHandler errorHandler, Action resultHandler)
		{
			undeleteSessionTimetableCaller.CallAsync(new object[]{timetable}, resultHandler, errorHandler, null);
		}

		/// <summary>
		/// Generic on EmployeeAttendanceEntry, so the callback receives an entry; the eight values
		/// precede the handlers.
		/// </summary>
		public void UpdateAttendanceEntry(Guid? id, DateTime? dateFrom, DateTime? dateTo, string comment, Guid? attendanceTypeId, DepartmentEntity department, Role role, bool confirmedManually, AsyncErrorHandler errorHandler, Action<EmployeeAttendanceEntry> resultHandler)
		{
			updateAttendanceEntryCaller.CallAsync<EmployeeAttendanceEntry>(new object[]{id, dateFrom, dateTo, comment, attendanceTypeId, department, role, confirmedManually}, resultHandler, errorHandler, null);
		}

		public void UpdateAttendanceType(ByValue<AttendanceType> attendanceType, AsyncErrorHandler errorHandler, Action resultHandler)
		{
			updateAttendanceTypeCaller.CallAsync(new object[]{attendanceType}, resultHandler, errorHandler, null);
		}

		public void UpdateMedicalAnalysis(ByValue<MedicalAnalysisType> entity, AsyncErrorHandler errorHandler, Action resultHandler)
		{
			updateMedicalAnalysisCaller.CallAsync(new object[]{entity}, resultHandler, errorHandler, null);
		}

		/// <summary>
		/// The callback gets a PenaltyOrBonusInfo; id, sum, comment and department fill the array.
		/// </summary>
		public void UpdatePenaltyOrBonusTransaction(Guid? id, decimal? sum, string comment, DepartmentEntity department, AsyncErrorHandler errorHandler, Action<PenaltyOrBonusInfo> resultHandler)
		{
			updatePenaltyOrBonusTransactionCaller.CallAsync<PenaltyOrBonusInfo>(new object[]{id, sum, comment, department}, resultHandler, errorHandler, null);
		}

		public void UpdatePenaltyOrBonusType(ByValue<PenaltyOrBonusType> penaltyOrBonusType, AsyncErrorHandler errorHandler, Action resultHandler)
		{
			updatePenaltyOrBonusTypeCaller.CallAsync(new object[]{penaltyOrBonusType}, resultHandler, errorHandler, null);
		}

		public void UpdateRole(ByValue<Role> role, AsyncErrorHandler errorHandler, Action resultHandler)
		{
			updateRoleCaller.CallAsync(new object[]{role}, resultHandler, errorHandler, null);
		}

		public void UpdateSalarySettings(ByValue<SalarySettings> settings, AsyncErrorHandler errorHandler, Action resultHandler)
		{
			updateSalarySettingsCaller.CallAsync(new object[]{settings}, resultHandler, errorHandler, null);
		}

		/// <summary>
		/// Same nine values as UpdateScheduleItem's other forms; the callback receives an
		/// EmployeeScheduleItem.
		/// </summary>
		public void UpdateScheduleItem(Guid? itemId, ScheduleType type, User user, DateTime? dateFrom, DateTime? dateTo, Role role, int nonPaidMinutes, DepartmentEntity department, bool createAttendance, AsyncErrorHandler errorHandler, Action<EmployeeScheduleItem> resultHandler)
		{
			updateScheduleItemCaller.CallAsync<EmployeeScheduleItem>(new object[]{itemId, type, user, dateFrom, dateTo, role, nonPaidMinutes, department, createAttendance}, resultHandler, errorHandler, null);
		}

		public void UpdateSessionTimetable(ByValue<ScheduleType> product, AsyncErrorHandler errorHandler, Action resultHandler)
		{
			updateSessionTimetableCaller.CallAsync(new object[]{product}, resultHandler, errorHandler, null);
		}

		/// <summary>
		/// Task form. Call gets the packed array, the asyncState object and requestTimeout; when
		/// requestTimeout is omitted it is passed as null. The returned Task is typed on the
		/// User-to-AccountingTransaction dictionary, matching the other two forms.
		/// </summary>
		public System.Threading.Tasks.Task<Dictionary<User, AccountingTransaction>> AddAdvanceForListEmployees(Dictionary<User, decimal> userAdvances, DateTime? date, Account account, User counteragent, DepartmentEntity department, string comment, CashFlowCategory cashFlowCategory, Guid? payrollId, object asyncState, TimeSpan? requestTimeout = null)
		{
return	addAdvanceForListEmployeesCaller.Call<Dictionary<User, AccountingTransaction>>(new object[]{userAdvances, date, account, counteragent, department, comment, cashFlowCategory, payrollId}, asyncState, requestTimeout);
		}

		/// <summary>
		/// Operations with no declared result return Task&lt;object&gt; here, matching object in
		/// the IServiceMethodCall form.
		/// </summary>
		public System.Threading.Tasks.Task<object> AddAttendanceEntry(EmployeeAttendanceEntry attendanceEntry, object asyncState, TimeSpan? requestTimeout = null)
		{
return	addAttendanceEntryCaller.Call<object>(new object[]{attendanceEntry}, asyncState, requestTimeout);
		}

		public System.Threading.Tasks.Task<object> AddAttendanceType(ByValue<AttendanceType> removalType, object asyncState, TimeSpan? requestTimeout = null)
		{
return	addAttendanceTypeCaller.Call<object>(new object[]{removalType}, asyncState, requestTimeout);
		}

		public System.Threading.Tasks.Task<object> AddOrUpdateScheduleItems(Dictionary<EmployeeScheduleItem, bool> items, object asyncState, TimeSpan? requestTimeout = null)
		{
return	addOrUpdateScheduleItemsCaller.Call<object>(new object[]{items}, asyncState, requestTimeout);
		}

		/// <summary>
		/// The Task result is a PenaltyOrBonusInfo; asyncState and requestTimeout are forwarded
		/// unchanged after the six packed arguments.
		/// </summary>
		public System.Threading.Tasks.Task<PenaltyOrBonusInfo> AddPenaltyOrBonusTransaction(User user, DateInfo date, PenaltyOrBonusType type, decimal? sum, string comment, DepartmentEntity department, object asyncState, TimeSpan? requestTimeout = null)
		{
return	addPenaltyOrBonusTransactionCaller.Call<PenaltyOrBonusInfo>(new object[]{user, date, type, sum, comment, department}, asyncState, requestTimeout);
		}

		public System.Threading.Tasks.Task<object> AddPenaltyOrBonusTransactionForListEmployees(Dictionary<User, decimal> userPays, DateInfo date, PenaltyOrBonusType type, string comment, DepartmentEntity department, object asyncState, TimeSpan? requestTimeout = null)
		{
return	addPenaltyOrBonusTransactionForListEmployeesCaller.Call<object>(new object[]{userPays, date, type, comment, department}, asyncState, requestTimeout);
		}

		public System.Threading.Tasks.Task<object> AddPenaltyOrBonusType(ByValue<PenaltyOrBonusType> penaltyOrBonusType, object asyncState, TimeSpan? requestTimeout = null)
		{
return	addPenaltyOrBonusTypeCaller.Call<object>(new object[]{penaltyOrBonusType}, asyncState, requestTimeout);
		}

		/// <summary>
		/// Returns Task&lt;Role&gt;, the only role operation with a typed result.
		/// </summary>
		public System.Threading.Tasks.Task<Role> AddRole(ByValue<Role> role, object asyncState, TimeSpan? requestTimeout = null)
		{
return	addRoleCaller.Call<Role>(new object[]{role}, asyncState, requestTimeout);
		}

		/// <summary>
		/// The nine values are packed exactly as in the other two AddScheduleItem forms; callers
		/// that omit requestTimeout get a null timeout.
		/// </summary>
		public System.Threading.Tasks.Task<EmployeeScheduleItem> AddScheduleItem(Guid? itemId, ScheduleType type, User user, DateTime? dateFrom, DateTime? dateTo, Role role, int nonPaidMinutes, DepartmentEntity department, bool createAttendance, object asyncState, TimeSpan? requestTimeout = null)
		{
return	addScheduleItemCaller.Call<EmployeeScheduleItem>(new object[]{itemId, type, user, dateFrom, dateTo, role, nonPaidMinutes, department, createAttendance}, asyncState, requestTimeout);
		}

		/// <summary>
		/// Six packed values; the Task is typed on EmployeeScheduleItem.
		/// </summary>
		public System.Threading.Tasks.Task<EmployeeScheduleItem> AddScheduleItemByType(Guid? itemId, ScheduleType type, User user, DateTime? scheduleDate, DepartmentEntity department, bool createAttendance, object asyncState, TimeSpan? requestTimeout = null)
		{
return	addScheduleItemByTypeCaller.Call<EmployeeScheduleItem>(new object[]{itemId, type, user, scheduleDate, department, createAttendance}, asyncState, requestTimeout);
		}

		/// <summary>
		/// Task&lt;ScheduleType&gt; carries the result of adding the timetable passed as product.
		/// </summary>
		public System.Threading.Tasks.Task<ScheduleType> AddSessionTimetable(ByValue<ScheduleType> product, object asyncState, TimeSpan? requestTimeout = null)
		{
return	addSessionTimetableCaller.Call<ScheduleType>(new object[]{product}, asyncState, requestTimeout);
		}

		/// <summary>
		/// Returns Task&lt;PenaltyOrBonusInfo&gt;; only id and comment are packed.
		/// </summary>
		public System.Threading.Tasks.Task<PenaltyOrBonusInfo> CancelPenaltyOrBonusTransaction(Guid? id, string comment, object asyncState, TimeSpan? requestTimeout = null)
		{
return	cancelPenaltyOrBonusTransactionCaller.Call<PenaltyOrBonusInfo>(new object[]{id, comment}, asyncState, requestTimeout);
		}

		public System.Threading.Tasks.Task<object> CreateMedicalAnalysis(ByValue<MedicalAnalysisType> entity, object asyncState, TimeSpan? requestTimeout = null)
		{
return	createMedicalAnalysisCaller.Call<object>(new object[]{entity}, asyncState, requestTimeout);
		}

		public System.Threading.Tasks.Task<object> DeleteAttendanceEntry(Guid? attendanceEntryId, object asyncState, TimeSpan? requestTimeout = null)
		{
return	deleteAttendanceEntryCaller.Call<object>(new object[]{attendanceEntryId}, asyncState, requestTimeout);
		}

		/// <summary>
		/// The delete flag is boxed into the second slot, and asyncState follows the array.
		/// </summary>
		public System.Threading.Tasks.Task<object> DeleteAttendanceType(AttendanceType attendanceType, bool delete, object asyncState, TimeSpan? requestTimeout = null)
		{
return	deleteAttendanceTypeCaller.Call<object>(new object[]{attendanceType, delete}, asyncState, requestTimeout);
		}

		public System.Threading.Tasks.Task<object> DeletePenaltyOrBonusType(PenaltyOrBonusType penaltyOrBonusType, object asyncState, TimeSpan? requestTimeout = null)
		{
return	deletePenaltyOrBonusTypeCaller.Call<object>(new object[]{penaltyOrBonusType}, asyncState, requestTimeout);
		}

		public System.Threading.Tasks.Task<object> DeleteRole(Role role, object asyncState, TimeSpan? requestTimeout = null)
		{
return	deleteRoleCaller.Call<object>(new object[]{role}, asyncState, requestTimeout);
		}

		public System.Threading.Tasks.Task<object> DeleteScheduleItem(Guid? id, object asyncState, TimeSpan? requestTimeout = null)
		{
return	deleteScheduleItemCaller.Call<object>(new object[]{id}, asyncState, requestTimeout);
		}

		/// <summary>
		/// The whole Guid collection is one element of the array given to Call.
		/// </summary>
		public System.Threading.Tasks.Task<object> DeleteScheduleItems(ICollection<Guid> delete, object asyncState, TimeSpan? requestTimeout = null)
		{
return	deleteScheduleItemsCaller.Call<object>(new object[]{delete}, asyncState, requestTimeout);
		}

		public System.Threading.Tasks.Task<object> DeleteSessionTimetable(ScheduleType timetable, object asyncState, TimeSpan? requestTimeout = null)
		{
return	deleteSessionTimetableCaller.Call<object>(new object[]{timetable}, asyncState, requestTimeout);
		}

		/// <summary>
		/// includeAll stays three-state here too: a null is packed as a null element.
		/// </summary>
		public System.Threading.Tasks.Task<ICollection<EmployeeAttendanceEntry>> GetAllAttendanceEntries(DateTime? dateFrom, DateTime? dateTo, bool? includeAll, object asyncState, TimeSpan? requestTimeout = null)
		{
return	getAllAttendanceEntriesCaller.Call<ICollection<EmployeeAttendanceEntry>>(new object[]{dateFrom, dateTo, includeAll}, asyncState, requestTimeout);
		}

		public System.Threading.Tasks.Task<ICollection<EmployeeAttendanceEntry>> GetAllAttendanceEntriesByEmployee(DateTime? dateFrom, DateTime? dateTo, User employee, object asyncState, TimeSpan? requestTimeout = null)
		{
return	getAllAttendanceEntriesByEmployeeCaller.Call<ICollection<EmployeeAttendanceEntry>>(new object[]{dateFrom, dateTo, employee}, asyncState, requestTimeout);
		}

		/// <summary>
		/// Only two dates are sent; the Task carries a collection of attendance entries.
		/// </summary>
		public System.Threading.Tasks.Task<ICollection<EmployeeAttendanceEntry>> GetAllAttendanceEntriesByIntersection(DateTime? dateFrom, DateTime? dateTo, object asyncState, TimeSpan? requestTimeout = null)
		{
return	getAllAttendanceEntriesByIntersectionCaller.Call<ICollection<EmployeeAttendanceEntry>>(new object[]{dateFrom, dateTo}, asyncState, requestTimeout);
		}

		public System.Threading.Tasks.Task<ICollection<EmployeeScheduleItem>> GetAllScheduleItems(DateTime? dateFrom, DateTime? dateTo, object asyncState, TimeSpan? requestTimeout = null)
		{
return	getAllScheduleItemsCaller.Call<ICollection<EmployeeScheduleItem>>(new object[]{dateFrom, dateTo}, asyncState, requestTimeout);
		}

		public System.Threading.Tasks.Task<ICollection<EmployeeScheduleItem>> GetAllScheduleItemsByEmployee(DateTime? dateFrom, DateTime? dateTo, User employee, object asyncState, TimeSpan? requestTimeout = null)
		{
return	getAllScheduleItemsByEmployeeCaller.Call<ICollection<EmployeeScheduleItem>>(new object[]{dateFrom, dateTo, employee}, asyncState, requestTimeout);
		}

		public System.Threading.Tasks.Task<ICollection<EmployeeScheduleItem>> GetAllScheduleItemsByEmployees(DateTime? dateFrom, DateTime? dateTo, ICollection<User> employees, object asyncState, TimeSpan? requestTimeout = null)
		{
return	getAllScheduleItemsByEmployeesCaller.Call<ICollection<EmployeeScheduleItem>>(new object[]{dateFrom, dateTo, employees}, asyncState, requestTimeout);
		}

		/// <summary>
		/// Task&lt;AttendanceType&gt; yields one attendance type for the range and employee.
		/// </summary>
		public System.Threading.Tasks.Task<AttendanceType> GetDefaultAttendanceTypeFor(DateTime? dateFrom, DateTime? dateTo, User employee, object asyncState, TimeSpan? requestTimeout = null)
		{
return	getDefaultAttendanceTypeForCaller.Call<AttendanceType>(new object[]{dateFrom, dateTo, employee}, asyncState, requestTimeout);
		}

		/// <summary>
		/// The HashSet of users is one argument; the Task yields a per-User decimal map.
		/// </summary>
		public System.Threading.Tasks.Task<Dictionary<User, decimal>> GetDepositsForUsers(DateTime? date, HashSet<User> users, object asyncState, TimeSpan? requestTimeout = null)
		{
return	getDepositsForUsersCaller.Call<Dictionary<User, decimal>>(new object[]{date, users}, asyncState, requestTimeout);
		}

		public System.Threading.Tasks.Task<ICollection<EmployeeAttendanceEntry>> GetEmployeeAttendanceEntriesByIntersection(DateTime? dateFrom, DateTime? dateTo, User employee, object asyncState, TimeSpan? requestTimeout = null)
		{
return	getEmployeeAttendanceEntriesByIntersectionCaller.Call<ICollection<EmployeeAttendanceEntry>>(new object[]{dateFrom, dateTo, employee}, asyncState, requestTimeout);
		}

		public System.Threading.Tasks.Task<ICollection<PaymentStrategy>> GetPaymentStrategies(DateTime? date, ICollection<User> users, object asyncState, TimeSpan? requestTimeout = null)
		{
return	getPaymentStrategiesCaller.Call<ICollection<PaymentStrategy>>(new object[]{date, users}, asyncState, requestTimeout);
		}

		/// <summary>
		/// Task typed on a User-to-PaymentStrategy dictionary for the given department and date.
		/// </summary>
		public System.Threading.Tasks.Task<Dictionary<User, PaymentStrategy>> GetPaymentStrategiesForDepartment(DateTime? date, DepartmentEntity department, object asyncState, TimeSpan? requestTimeout = null)
		{
return	getPaymentStrategiesForDepartmentCaller.Call<Dictionary<User, PaymentStrategy>>(new object[]{date, department}, asyncState, requestTimeout);
		}

		/// <summary>
		/// A single Guid? argument; the Task yields a collection of PaymentStrategy.
		/// </summary>
		public System.Threading.Tasks.Task<ICollection<PaymentStrategy>> GetPaymentStrategiesHistory(Guid? user, object asyncState, TimeSpan? requestTimeout = null)
		{
return	getPaymentStrategiesHistoryCaller.Call<ICollection<PaymentStrategy>>(new object[]{user}, asyncState, requestTimeout);
		}

		/// <summary>
		/// Five filter values in registration order; the Task yields a List of PenaltyOrBonusInfo.
		/// </summary>
		public System.Threading.Tasks.Task<List<PenaltyOrBonusInfo>> GetPenaltyOrBonusTransactions(User user, DateInfo dateFrom, DateInfo dateTo, ICollection<DepartmentEntity> departments, HashSet<PenaltyOrBonus> types, object asyncState, TimeSpan? requestTimeout = null)
		{
return	getPenaltyOrBonusTransactionsCaller.Call<List<PenaltyOrBonusInfo>>(new object[]{user, dateFrom, dateTo, departments, types}, asyncState, requestTimeout);
		}

		/// <summary>
		/// Four packed values with a single start date; the Task result is typed as object.
		/// </summary>
		public System.Threading.Tasks.Task<object> GroupedUpdatePaymentStrategies(HashSet<User> employees, DateTime? dateFrom, List<PaymentStrategyItemsToSave> strategyItemsToSave, HashSet<Role> excludedRoles, object asyncState, TimeSpan? requestTimeout = null)
		{
return	groupedUpdatePaymentStrategiesCaller.Call<object>(new object[]{employees, dateFrom, strategyItemsToSave, excludedRoles}, asyncState, requestTimeout);
		}

		public System.Threading.Tasks.Task<object> PostSalaryForListEmployees(Dictionary<User, decimal> userPays, DateTime? date, DepartmentEntity department, object asyncState, TimeSpan? requestTimeout = null)
		{
return	postSalaryForListEmployeesCaller.Call<object>(new object[]{userPays, date, department}, asyncState, requestTimeout);
		}

		/// <summary>
		/// The nullable dates and the user are forwarded in that order, with the state and timeout
		/// after them.
		/// </summary>
		public System.Threading.Tasks.Task<object> RecomputeAll(DateTime? dateFrom, DateTime? dateTo, User user, object asyncState, TimeSpan? requestTimeout = null)
		{
return	recomputeAllCaller.Call<object>(new object[]{dateFrom, dateTo, user}, asyncState, requestTimeout);
		}

		/// <summary>
		/// dateAt then account; the Task yields a per-User decimal map.
		/// </summary>
		public System.Threading.Tasks.Task<Dictionary<User, decimal>> SelectAllUsersBalances(DateTime? dateAt, Account account, object asyncState, TimeSpan? requestTimeout = null)
		{
return	selectAllUsersBalancesCaller.Call<Dictionary<User, decimal>>(new object[]{dateAt, account}, asyncState, requestTimeout);
		}

		public System.Threading.Tasks.Task<object> SetDeletedMedicalAnalysis(MedicalAnalysisType entity, bool deleted, object asyncState, TimeSpan? requestTimeout = null)
		{
return	setDeletedMedicalAnalysisCaller.Call<object>(new object[]{entity, deleted}, asyncState, requestTimeout);
		}

		public System.Threading.Tasks.Task<object> SetPaymentStrategies(List<PaymentStrategy> strategies, object asyncState, TimeSpan? requestTimeout = null)
		{
return	setPaymentStrategiesCaller.Call<object>(new object[]{strategies}, asyncState, requestTimeout);
		}

		public System.Threading.Tasks.Task<object> UndeletePenaltyOrBonusType(PenaltyOrBonusType penaltyOrBonusType, object asyncState, TimeSpan? requestTimeout = null)
		{
return	undeletePenaltyOrBonusTypeCaller.Call<object>(new object[]{penaltyOrBonusType}, asyncState, requestTimeout);
		}

		public System.Threading.Tasks.Task<object> UndeleteRole(Role role, object asyncState, TimeSpan? requestTimeout = null)
		{
return	undeleteRoleCaller.Call<object>(new object[]{role}, asyncState, requestTimeout);
		}

		public System.Threading.Tasks.Task<object> UndeleteSessionTimetable(ScheduleType timetable, object asyncState, TimeSpan? requestTimeout = null)
		{
return	undeleteSessionTimetableCaller.Call<object>(new object[]{timetable}, asyncState, requestTimeout);
		}

		/// <summary>
		/// Eight packed values; the Task yields an EmployeeAttendanceEntry.
		/// </summary>
		public System.Threading.Tasks.Task<EmployeeAttendanceEntry> UpdateAttendanceEntry(Guid? id, DateTime? dateFrom, DateTime? dateTo, string comment, Guid? attendanceTypeId, DepartmentEntity department, Role role, bool confirmedManually, object asyncState, TimeSpan? requestTimeout = null)
		{
return	updateAttendanceEntryCaller.Call<EmployeeAttendanceEntry>(new object[]{id, dateFrom, dateTo, comment, attendanceTypeId, department, role, confirmedManually}, asyncState, requestTimeout);
		}

		public System.Threading.Tasks.Task<object> UpdateAttendanceType(ByValue<AttendanceType> attendanceType, object asyncState, TimeSpan? requestTimeout = null)
		{
return	updateAttendanceTypeCaller.Call<object>(new object[]{attendanceType}, asyncState, requestTimeout);
		}

		public System.Threading.Tasks.Task<object> UpdateMedicalAnalysis(ByValue<MedicalAnalysisType> entity, object asyncState, TimeSpan? requestTimeout = null)
		{
return	updateMedicalAnalysisCaller.Call<object>(new object[]{entity}, asyncState, requestTimeout);
		}

		/// <summary>
		/// A nullable sum may be packed as null; the Task yields a PenaltyOrBonusInfo.
		/// </summary>
		public System.Threading.Tasks.Task<PenaltyOrBonusInfo> UpdatePenaltyOrBonusTransaction(Guid? id, decimal? sum, string comment, DepartmentEntity department, object asyncState, TimeSpan? requestTimeout = null)
		{
return	updatePenaltyOrBonusTransactionCaller.Call<PenaltyOrBonusInfo>(new object[]{id, sum, comment, department}, asyncState, requestTimeout);
		}

		public System.Threading.Tasks.Task<object> UpdatePenaltyOrBonusType(ByValue<PenaltyOrBonusType> penaltyOrBonusType, object asyncState, TimeSpan? requestTimeout = null)
		{
return	updatePenaltyOrBonusTypeCaller.Call<object>(new object[]{penaltyOrBonusType}, asyncState, requestTimeout);
		}

		public System.Threading.Tasks.Task<object> UpdateRole(ByValue<Role> role, object asyncState, TimeSpan? requestTimeout = null)
		{
return	updateRoleCaller.Call<object>(new object[]{role}, asyncState, requestTimeout);
		}

		public System.Threading.Tasks.Task<object> UpdateSalarySettings(ByValue<SalarySettings> settings, object asyncState, TimeSpan? requestTimeout = null)
		{
return	updateSalarySettingsCaller.Call<object>(new object[]{settings}, asyncState, requestTimeout);
		}

		/// <summary>
		/// Same nine-value layout as AddScheduleItem's Task form; the Task yields an
		/// EmployeeScheduleItem.
		/// </summary>
		public System.Threading.Tasks.Task<EmployeeScheduleItem> UpdateScheduleItem(Guid? itemId, ScheduleType type, User user, DateTime? dateFrom, DateTime? dateTo, Role role, int nonPaidMinutes, DepartmentEntity department, bool createAttendance, object asyncState, TimeSpan? requestTimeout = null)
		{
return	updateScheduleItemCaller.Call<EmployeeScheduleItem>(new object[]{itemId, type, user, dateFrom, dateTo, role, nonPaidMinutes, department, createAttendance}, asyncState, requestTimeout);
		}

		/// <summary>
		/// The ByValue-wrapped timetable is sent as product, and the Task result is typed as
		/// object.
		/// </summary>
		public System.Threading.Tasks.Task<object> UpdateSessionTimetable(ByValue<ScheduleType> product, object asyncState, TimeSpan? requestTimeout = null)
		{
return	updateSessionTimetableCaller.Call<object>(new object[]{product}, asyncState, requestTimeout);
		}
	}
}
