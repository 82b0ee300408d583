/*
 * Declares the accounting operations on accounts, register records, transactions, pay-ins and
 * pay-outs, balances, bank statement import, and the payment, removal, order and pay-in/out type
 * catalogues. Each operation is declared in three forms that share the same leading parameters.
 * The first form returns an IServiceMethodCall<T>. The second takes an AsyncErrorHandler and a
 * result callback and returns void. The third returns a Task and adds an asyncState object and an
 * optional requestTimeout. The overloads differ only in their trailing parameters, so a parameter
 * added to one form has to be added to the other two to keep them aligned.
 */
using System;
using System.Collections.Generic;
using System.Reactive.Linq;

namespace Brarovo.Data
{
    public partial interface IAccountingService
    {
        /// <summary>
        /// Add and Update methods for the catalogue types take a Framework.Data.ByValue wrapper,
        /// while the Delete and Undelete methods take the entity itself. A result typed object
        /// carries no typed value back to the caller.
        /// </summary>
        IServiceMethodCall<object> AddOrderType(Framework.Data.ByValue<OrderType> orderType);

        /// <summary>
        /// departmentSumMap pairs each department with an amount, so one call covers several
        /// departments for the same account, counteragents, pay-in/out type, category and
        /// conception. The result is a collection of AccountingTransaction rather than a single
        /// one. The date and payrollId parameters are nullable.
        /// </summary>
        IServiceMethodCall<ICollection<AccountingTransaction>> AddPayInOrOutByDepartments(Account account, User counterAgentTo, PayInOutType payInOutType, DateTime? date, User counterAgent, Account corrAccount, Dictionary<DepartmentEntity, decimal> departmentSumMap, CashFlowCategory cashFlowCategory, Conception conception, Guid? payrollId, string cashOrderNumber, string comment);

        /// <summary>
        /// Here the amounts are keyed by employee in userPays and a single department is given. The
        /// result is keyed by User, the same key type as userPays, so a caller can look up the
        /// transaction returned for an employee. Unlike the by-departments variant, there is no
        /// separate counterAgent parameter.
        /// </summary>
        IServiceMethodCall<Dictionary<User, AccountingTransaction>> AddPayInOrOutForListEmployees(Dictionary<User, decimal> userPays, Account account, User counterAgentTo, PayInOutType payInOutType, DateTime? date, Account corrAccount, DepartmentEntity department, CashFlowCategory cashFlowCategory, Conception conception, Guid? payrollId, string cashOrderNumber, string comment);

        IServiceMethodCall<object> AddPayInOutType(Framework.Data.ByValue<PayInOutType> payInOutType);

        /// <summary>
        /// AddPaymentType, AddRemovalType and their Update counterparts take an extra nullable
        /// LocalId next to the wrapped entity; AddOrderType and AddPayInOutType do not.
        /// </summary>
        IServiceMethodCall<object> AddPaymentType(Framework.Data.ByValue<PaymentType> paymentType, int? LocalId);

        IServiceMethodCall<object> AddRemovalType(Framework.Data.ByValue<RemovalType> removalType, int? LocalId);

        /// <summary>
        /// CreateAccount is the only account creation call here and, unlike the Add methods, it
        /// yields the Account. The deleted flag, openingDate and openingBalance are passed beside
        /// the wrapped account.
        /// </summary>
        IServiceMethodCall<Account> CreateAccount(Framework.Data.ByValue<Account> account, bool deleted, DateTime? openingDate, decimal? openingBalance);

        /// <summary>
        /// Takes a list of wrapped payment types in one call, whereas AddPaymentType and
        /// UpdatePaymentType each take one payment type plus a LocalId.
        /// </summary>
        IServiceMethodCall<object> CreateOrUpdatePaymentTypes(List<Framework.Data.ByValue<PaymentType>> paymentType);

        /// <summary>
        /// Order types and pay-in/out types are removed by DeleteOrderType and DeletePayInOutType
        /// and restored by the matching Undelete methods.
        /// </summary>
        IServiceMethodCall<object> DeleteOrderType(OrderType orderType);

        IServiceMethodCall<object> DeletePayInOutType(PayInOutType payInOutType);

        /// <summary>
        /// Payment and removal types have no Undelete method in this interface; instead, their
        /// Delete methods take a bool delete flag next to the entity.
        /// </summary>
        IServiceMethodCall<object> DeletePaymentType(PaymentType paymentType, bool delete);

        /// <summary>
        /// The single-record form takes a nullable Guid. The batch form takes a HashSet, so the
        /// same id cannot appear twice in one request.
        /// </summary>
        IServiceMethodCall<object> DeleteRegisterRecord(Guid? id);

        IServiceMethodCall<object> DeleteRegisterRecords(HashSet<Guid> records);

        IServiceMethodCall<object> DeleteRemovalType(RemovalType removalType, bool delete);

        /// <summary>
        /// The three single-balance queries return decimal? as of dateAt for one account, narrowed
        /// by counteragent, by department, or by both.
        /// </summary>
        IServiceMethodCall<decimal?> GetAccountBalanceForCounteragent(DateTime? dateAt, Account account, User counteragent);

        IServiceMethodCall<decimal?> GetAccountBalanceForDepartment(DateTime? dateAt, Account account, DepartmentEntity department);

        IServiceMethodCall<decimal?> GetAccountBalanceForDepartmentAndCounteragent(DateTime? dateAt, Account account, DepartmentEntity department, User counteragent);

        /// <summary>
        /// Takes a list of departments but returns one map keyed only by Account, with no
        /// department key. GetCashAccountsBalanceByDepartments instead keys its outer map by
        /// DepartmentEntity, so its balances stay separated per department.
        /// </summary>
        IServiceMethodCall<Dictionary<Account, decimal>> GetAccountsBalanceForDepartments(DateTime? dateAt, List<DepartmentEntity> department);

        IServiceMethodCall<Dictionary<DepartmentEntity, Dictionary<Account, decimal>>> GetCashAccountsBalanceByDepartments(DateTime? dateAt, List<DepartmentEntity> departments);

        /// <summary>
        /// Returns a nullable DateTime for an account and counteragent pair.
        /// </summary>
        IServiceMethodCall<DateTime?> GetLastAccountUpdate(Account account, User counteragent);

        /// <summary>
        /// Takes sets of accounts, departments and conceptions and returns a list of
        /// AccountRecordList. GetRegisterRecordsByDepartments takes one account plus a counteragent
        /// and returns a single AccountRecordList. Both take a nullable date range.
        /// </summary>
        IServiceMethodCall<List<AccountRecordList>> GetRegisterRecordLists(HashSet<Account> accounts, DateTime? dateFrom, DateTime? dateTo, HashSet<DepartmentEntity> departments, HashSet<Conception> conceptions);

        IServiceMethodCall<AccountRecordList> GetRegisterRecordsByDepartments(Account account, DateTime? dateFrom, DateTime? dateTo, User counteragent, HashSet<DepartmentEntity> departments);

        /// <summary>
        /// Selects register records by payroll id and a collection of employees rather than by
        /// account or date.
        /// </summary>
        IServiceMethodCall<AccountRecordList> GetRegisterRecordsByPayroll(Guid? payrollId, ICollection<User> employees);

        IServiceMethodCall<ICollection<AccountingTransaction>> GetTransactionsByDocumentId(Guid? documentId);

        /// <summary>
        /// Takes a List of ids, which, unlike the HashSet taken by DeleteRegisterRecords, does not
        /// itself exclude duplicates. GetTransactionsByDocumentId takes a single nullable document
        /// id instead.
        /// </summary>
        IServiceMethodCall<ICollection<AccountingTransaction>> GetTransactionsById(List<Guid> transactionIds);

        /// <summary>
        /// Takes no account; the query is narrowed only by a date range, a counteragent and a set
        /// of departments.
        /// </summary>
        IServiceMethodCall<AccountRecordList> GetVerificationActRecordList(DateTime? dateFrom, DateTime? dateTo, User counteragent, HashSet<DepartmentEntity> departments);

        IServiceMethodCall<object> ImportBankStatements(List<BankStatementTransaction> bankStatementTransaction);

        /// <summary>
        /// Takes both a deleted flag and an undoDelete flag, whereas CreateAccount takes only
        /// deleted.
        /// </summary>
        IServiceMethodCall<object> SetAccountDeleted(Account account, bool deleted, bool undoDelete);

        IServiceMethodCall<object> UndeleteOrderType(OrderType orderType);

        IServiceMethodCall<object> UndeletePayInOutType(PayInOutType payInOutType);

        /// <summary>
        /// The start balance sum, start balance date and startBalanceChanged flag are all nullable
        /// and are passed beside the wrapped account.
        /// </summary>
        IServiceMethodCall<object> UpdateAccount(Framework.Data.ByValue<Account> account, decimal? startBalanceSum, DateTime? startBalanceDate, bool? startBalanceChanged);

        IServiceMethodCall<object> UpdateOrderType(Framework.Data.ByValue<OrderType> orderType);

        IServiceMethodCall<object> UpdatePayInOutType(Framework.Data.ByValue<PayInOutType> payInOutType);

        IServiceMethodCall<object> UpdatePaymentSystem(Framework.Data.ByValue<PaymentSystem> paymentSystem);

        IServiceMethodCall<object> UpdatePaymentType(Framework.Data.ByValue<PaymentType> paymentType, int? LocalId);

        /// <summary>
        /// For one account, the records to update and the records to add arrive as separate lists.
        /// There is no list of records to delete; DeleteRegisterRecord and DeleteRegisterRecords
        /// cover that.
        /// </summary>
        IServiceMethodCall<object> UpdateRegisterRecords(Account account, List<AccountRegisterRecord> recordsToUpdate, List<AccountRegisterRecord> recordsToAdd);

        IServiceMethodCall<object> UpdateRemovalType(Framework.Data.ByValue<RemovalType> removalType, int? LocalId);

        /// <summary>
        /// Callback forms take the same leading parameters as the IServiceMethodCall forms,
        /// followed by an AsyncErrorHandler and a result handler, and return nothing. Where the
        /// other forms yield object, the handler is a plain Action, so no value reaches it.
        /// Otherwise, it is an Action of the same result type.
        /// </summary>
        void AddOrderType(Framework.Data.ByValue<OrderType> orderType, AsyncErrorHandler errorHandler, Action resultHandler);

        /// <summary>
        /// resultHandler receives the collection of transactions, matching the result type of the
        /// other two forms.
        /// </summary>
        void AddPayInOrOutByDepartments(Account account, User counterAgentTo, PayInOutType payInOutType, DateTime? date, User counterAgent, Account corrAccount, Dictionary<DepartmentEntity, decimal> departmentSumMap, CashFlowCategory cashFlowCategory, Conception conception, Guid? payrollId, string cashOrderNumber, string comment, AsyncErrorHandler errorHandler, Action<ICollection<AccountingTransaction>> resultHandler);

        void AddPayInOrOutForListEmployees(Dictionary<User, decimal> userPays, Account account, User counterAgentTo, PayInOutType payInOutType, DateTime? date, Account corrAccount, DepartmentEntity department, CashFlowCategory cashFlowCategory, Conception conception, Guid? payrollId, string cashOrderNumber, string comment, AsyncErrorHandler errorHandler, Action<Dictionary<User, AccountingTransaction>> resultHandler);

        void AddPayInOutType(Framework.Data.ByValue<PayInOutType> payInOutType, AsyncErrorHandler errorHandler, Action resultHandler);

        void AddPaymentType(Framework.Data.ByValue<PaymentType> paymentType, int? LocalId, AsyncErrorHandler errorHandler, Action resultHandler);

        void AddRemovalType(Framework.Data.ByValue<RemovalType> removalType, int? LocalId, AsyncErrorHandler errorHandler, Action resultHandler);

        /// <summary>
        /// resultHandler receives the created Account.
        /// </summary>
        void CreateAccount(Framework.Data.ByValue<Account> account, bool deleted, DateTime? openingDate, decimal? openingBalance, AsyncErrorHandler errorHandler, Action<Account> resultHandler);

        void CreateOrUpdatePaymentTypes(List<Framework.Data.ByValue<PaymentType>> paymentType, AsyncErrorHandler errorHandler, Action resultHandler);

        void DeleteOrderType(OrderType orderType, AsyncErrorHandler errorHandler, Action resultHandler);

        void DeletePayInOutType(PayInOutType payInOutType, AsyncErrorHandler errorHandler, Action resultHandler);

        void DeletePaymentType(PaymentType paymentType, bool delete, AsyncErrorHandler errorHandler, Action resultHandler);

        void DeleteRegisterRecord(Guid? id, AsyncErrorHandler errorHandler, Action resultHandler);

        void DeleteRegisterRecords(HashSet<Guid> records, AsyncErrorHandler errorHandler, Action resultHandler);

        void DeleteRemovalType(RemovalType removalType, bool delete, AsyncErrorHandler errorHandler, Action resultHandler);

        void GetAccountBalanceForCounteragent(DateTime? dateAt, Account account, User counteragent, AsyncErrorHandler errorHandler, Action<decimal?> resultHandler);

        void GetAccountBalanceForDepartment(DateTime? dateAt, Account account, DepartmentEntity department, AsyncErrorHandler errorHandler, Action<decimal?> resultHandler);

        void GetAccountBalanceForDepartmentAndCounteragent(DateTime? dateAt, Account account, DepartmentEntity department, User counteragent, AsyncErrorHandler errorHandler, Action<decimal?> resultHandler);

        void GetAccountsBalanceForDepartments(DateTime? dateAt, List<DepartmentEntity> department, AsyncErrorHandler errorHandler, Action<Dictionary<Account, decimal>> resultHandler);

        void GetCashAccountsBalanceByDepartments(DateTime? dateAt, List<DepartmentEntity> departments, AsyncErrorHandler errorHandler, Action<Dictionary<DepartmentEntity, Dictionary<Account, decimal>>> resultHandler);

        void GetLastAccountUpdate(Account account, User counteragent, AsyncErrorHandler errorHandler, Action<DateTime?> resultHandler);

        void GetRegisterRecordLists(HashSet<Account> accounts, DateTime? dateFrom, DateTime? dateTo, HashSet<DepartmentEntity> departments, HashSet<Conception> conceptions, AsyncErrorHandler errorHandler, Action<List<AccountRecordList>> resultHandler);

        void GetRegisterRecordsByDepartments(Account account, DateTime? dateFrom, DateTime? dateTo, User counteragent, HashSet<DepartmentEntity> departments, AsyncErrorHandler errorHandler, Action<AccountRecordList> resultHandler);

        void GetRegisterRecordsByPayroll(Guid? payrollId, ICollection<User> employees, AsyncErrorHandler errorHandler, Action<AccountRecordList> resultHandler);

        void GetTransactionsByDocumentId(Guid? documentId, AsyncErrorHandler errorHandler, Action<ICollection<AccountingTransaction>> resultHandler);

        void GetTransactionsById(List<Guid> transactionIds, AsyncErrorHandler errorHandler, Action<ICollection<AccountingTransaction>> resultHandler);

        void GetVerificationActRecordList(DateTime? dateFrom, DateTime? dateTo, User counteragent, HashSet<DepartmentEntity> departments, AsyncErrorHandler errorHandler, Action<AccountRecordList> resultHandler);

        void ImportBankStatements(List<BankStatementTransaction> bankStatementTransaction, AsyncErrorHandler errorHandler, Action resultHandler);

        void SetAccountDeleted(Account account, bool deleted, bool undoDelete, AsyncErrorHandler errorHandler, Action resultHandler);

        void UndeleteOrderType(OrderType orderType, AsyncErrorHandler errorHandler, Action resultHandler);

        void UndeletePayInOutType(PayInOutType payInOutType, AsyncErrorHandler errorHandler, Action resultHandler);

        void UpdateAccount(Framework.Data.ByValue<Account> account, decimal? startBalanceSum, DateTime? startBalanceDate, bool? startBalanceChanged, AsyncErrorHandler errorHandler, Action resultHandler);

        void UpdateOrderType(Framework.Data.ByValue<OrderType> orderType, AsyncErrorHandler errorHandler, Action resultHandler);

        void UpdatePayInOutType(Framework.Data.ByValue<PayInOutType> payInOutType, AsyncErrorHandler errorHandler, Action resultHandler);

        void UpdatePaymentSystem(Framework.Data.ByValue<PaymentSystem> paymentSystem, AsyncErrorHandler errorHandler, Action resultHandler);

        void UpdatePaymentType(Framework.Data.ByValue<PaymentType> paymentType, int? LocalId, AsyncErrorHandler errorHandler, Action resultHandler);

        void UpdateRegisterRecords(Account account, List<AccountRegisterRecord> recordsToUpdate, List<AccountRegisterRecord> recordsToAdd, AsyncErrorHandler errorHandler, Action resultHandler);

        void UpdateRemovalType(Framework.Data.ByValue<RemovalType> removalType, int? LocalId, AsyncErrorHandler errorHandler, Action resultHandler);
    }

    partial interface IAccountingService
    {
        /// <summary>
        /// Task forms append an asyncState object and an optional requestTimeout that is null when
        /// omitted. Because asyncState is typed object, a call such as AddOrderType(orderType,
        /// null) binds to this form: the IServiceMethodCall form takes one argument and the
        /// callback form needs three.
        /// </summary>
        System.Threading.Tasks.Task<object> AddOrderType(Framework.Data.ByValue<OrderType> orderType, object asyncState, TimeSpan? requestTimeout = null);

        /// <summary>
        /// asyncState follows comment, the last shared parameter, so the leading arguments keep the
        /// same positions as in the other two forms.
        /// </summary>
        System.Threading.Tasks.Task<ICollection<AccountingTransaction>> AddPayInOrOutByDepartments(Account account, User counterAgentTo, PayInOutType payInOutType, DateTime? date, User counterAgent, Account corrAccount, Dictionary<DepartmentEntity, decimal> departmentSumMap, CashFlowCategory cashFlowCategory, Conception conception, Guid? payrollId, string cashOrderNumber, string comment, object asyncState, TimeSpan? requestTimeout = null);

        System.Threading.Tasks.Task<Dictionary<User, AccountingTransaction>> AddPayInOrOutForListEmployees(Dictionary<User, decimal> userPays, Account account, User counterAgentTo, PayInOutType payInOutType, DateTime? date, Account corrAccount, DepartmentEntity department, CashFlowCategory cashFlowCategory, Conception conception, Guid? payrollId, string cashOrderNumber, string comment, object asyncState, TimeSpan? requestTimeout = null);

        System.Threading.Tasks.Task<object> AddPayInOutType(Framework.Data.ByValue<PayInOutType> payInOutType, object asyncState, TimeSpan? requestTimeout = null);

        System.Threading.Tasks.Task<object> AddPaymentType(Framework.Data.ByValue<PaymentType> paymentType, int? LocalId, object asyncState, TimeSpan? requestTimeout = null);

        System.Threading.Tasks.Task<object> AddRemovalType(Framework.Data.ByValue<RemovalType> removalType, int? LocalId, object asyncState, TimeSpan? requestTimeout = null);

        /// <summary>
        /// The Task yields the created Account.
        /// </summary>
        System.Threading.Tasks.Task<Account> CreateAccount(Framework.Data.ByValue<Account> account, bool deleted, DateTime? openingDate, decimal? openingBalance, object asyncState, TimeSpan? requestTimeout = null);

        System.Threading.Tasks.Task<object> CreateOrUpdatePaymentTypes(List<Framework.Data.ByValue<PaymentType>> paymentType, object asyncState, TimeSpan? requestTimeout = null);

        System.Threading.Tasks.Task<object> DeleteOrderType(OrderType orderType, object asyncState, TimeSpan? requestTimeout = null);

        System.Threading.Tasks.Task<object> DeletePayInOutType(PayInOutType payInOutType, object asyncState, TimeSpan? requestTimeout = null);

        System.Threading.Tasks.Task<object> DeletePaymentType(PaymentType paymentType, bool delete, object asyncState, TimeSpan? requestTimeout = null);

        System.Threading.Tasks.Task<object> DeleteRegisterRecord(Guid? id, object asyncState, TimeSpan? requestTimeout = null);

        System.Threading.Tasks.Task<object> DeleteRegisterRecords(HashSet<Guid> records, object asyncState, TimeSpan? requestTimeout = null);

        System.Threading.Tasks.Task<object> DeleteRemovalType(RemovalType removalType, bool delete, object asyncState, TimeSpan? requestTimeout = null);

        System.Threading.Tasks.Task<decimal?> GetAccountBalanceForCounteragent(DateTime? dateAt, Account account, User counteragent, object asyncState, TimeSpan? requestTimeout = null);

        System.Threading.Tasks.Task<decimal?> GetAccountBalanceForDepartment(DateTime? dateAt, Account account, DepartmentEntity department, object asyncState, TimeSpan? requestTimeout = null);

        System.Threading.Tasks.Task<decimal?> GetAccountBalanceForDepartmentAndCounteragent(DateTime? dateAt, Account account, DepartmentEntity department, User counteragent, object asyncState, TimeSpan? requestTimeout = null);

        System.Threading.Tasks.Task<Dictionary<Account, decimal>> GetAccountsBalanceForDepartments(DateTime? dateAt, List<DepartmentEntity> department, object asyncState, TimeSpan? requestTimeout = null);

        System.Threading.Tasks.Task<Dictionary<DepartmentEntity, Dictionary<Account, decimal>>> GetCashAccountsBalanceByDepartments(DateTime? dateAt, List<DepartmentEntity> departments, object asyncState, TimeSpan? requestTimeout = null);

        System.Threading.Tasks.Task<DateTime?> GetLastAccountUpdate(Account account, User counteragent, object asyncState, TimeSpan? requestTimeout = null);

        System.Threading.Tasks.Task<List<AccountRecordList>> GetRegisterRecordLists(HashSet<Account> accounts, DateTime? dateFrom, DateTime? dateTo, HashSet<DepartmentEntity> departments, HashSet<Conception> conceptions, object asyncState, TimeSpan? requestTimeout = null);

        System.Threading.Tasks.Task<AccountRecordList> GetRegisterRecordsByDepartments(Account account, DateTime? dateFrom, DateTime? dateTo, User counteragent, HashSet<DepartmentEntity> departments, object asyncState, TimeSpan? requestTimeout = null);

        System.Threading.Tasks.Task<AccountRecordList> GetRegisterRecordsByPayroll(Guid? payrollId, ICollection<User> employees, object asyncState, TimeSpan? requestTimeout = null);

        System.Threading.Tasks.Task<ICollection<AccountingTransaction>> GetTransactionsByDocumentId(Guid? documentId, object asyncState, TimeSpan? requestTimeout = null);

        System.Threading.Tasks.Task<ICollection<AccountingTransaction>> GetTransactionsById(List<Guid> transactionIds, object asyncState, TimeSpan? requestTimeout = null);

        System.Threading.Tasks.Task<AccountRecordList> GetVerificationActRecordList(DateTime? dateFrom, DateTime? dateTo, User counteragent, HashSet<DepartmentEntity> departments, object asyncState, TimeSpan? requestTimeout = null);

        System.Threading.Tasks.Task<object> ImportBankStatements(List<BankStatementTransaction> bankStatementTransaction, object asyncState, TimeSpan? requestTimeout = null);

        System.Threading.Tasks.Task<object> SetAccountDeleted(Account account, bool deleted, bool undoDelete, object asyncState, TimeSpan? requestTimeout = null);

        System.Threading.Tasks.Task<object> UndeleteOrderType(OrderType orderType, object asyncState, TimeSpan? requestTimeout = null);

        System.Threading.Tasks.Task<object> UndeletePayInOutType(PayInOutType payInOutType, object asyncState, TimeSpan? requestTimeout = null);

        System.Threading.Tasks.Task<object> UpdateAccount(Framework.Data.ByValue<Account> account, decimal? startBalanceSum, DateTime? startBalanceDate, bool? startBalanceChanged, object asyncState, TimeSpan? requestTimeout = null);

        System.Threading.Tasks.Task<object> UpdateOrderType(Framework.Data.ByValue<OrderType> orderType, object asyncState, TimeSpan? requestTimeout = null);

        System.Threading.Tasks.Task<object> UpdatePayInOutType(Framework.Data.ByValue<PayInOutType> payInOutType, object asyncState, TimeSpan? requestTimeout = null);

        System.Threading.Tasks.Task<object> UpdatePaymentSystem(Framework.Data.ByValue<PaymentSystem> paymentSystem, object asyncState, TimeSpan? requestTimeout = null);

        System.Threading.Tasks.Task<object> UpdatePaymentType(Framework.Data.ByValue<PaymentType> paymentType, int? LocalId, object asyncState, TimeSpan? requestTimeout = null);

        System.Threading.Tasks.Task<object> UpdateRegisterRecords(Account account, List<AccountRegisterRecord> recordsToUpdate, List<AccountRegisterRecord> recordsToAdd, object asyncState, TimeSpan? requestTimeout = null);

        System.Threading.Tasks.Task<object> UpdateRemovalType(Framework.Data.ByValue<RemovalType> removalType, int? LocalId, object asyncState, TimeSpan? requestTimeout = null);
    }
}
