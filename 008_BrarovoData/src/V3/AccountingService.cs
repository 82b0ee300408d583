/*
 * Client-side proxy for the remote "AccountingService". Each remote operation gets one
 * RemoteMethodCaller, which the constructor builds once with the remote method name and its
 * ordered argument names and types. Three public entry points then share that caller. CreateCall
 * returns an IServiceMethodCall<T>, CallAsync runs with a result callback and an
 * AsyncErrorHandler, and Call returns a Task with caller state and an optional request timeout.
 * Every entry point only packs its parameters into an object array in registration order and
 * passes it on; no checks or conversions happen here. The callers are readonly and set only in the
 * constructor, so the remote method names and argument lists stay fixed for the life of an
 * instance.
 */
namespace Brarovo.Data.V3
{
    using System;
    using System.Threading.Tasks;
    using System.Collections.Generic;

    using ErrorHandling;
    using Infrastructure.Client;
    using Brarovo.Framework.Data;

    /// <summary>
    /// Implements IAccountingService by forwarding each call to a remote method. Both the class and
    /// its constructor are internal, so only code in the same assembly can create an instance. It
    /// holds one RemoteMethodCaller per remote operation and reuses it on every call rather than
    /// building one per call, so argument names and types are registered only once.
    /// </summary>
    internal class AccountingService : IAccountingService
    {
        /// <summary>
        /// Caller for the remote addOrderType, shared by the three AddOrderType overloads. Every
        /// field below follows the same pattern: one readonly caller per remote method, named after
        /// that method and assigned once in the constructor.
        /// </summary>
        private readonly RemoteMethodCaller addOrderTypeCaller;

        /// <summary>
        /// Shared by the AddPayInOrOutByDepartments overloads, which send twelve arguments and are
        /// typed to get a collection of AccountingTransaction back.
        /// </summary>
        private readonly RemoteMethodCaller addPayInOrOutByDepartmentsCaller;

        /// <summary>
        /// Shared by the AddPayInOrOutForListEmployees overloads, whose result is keyed by User
        /// rather than being a flat collection.
        /// </summary>
        private readonly RemoteMethodCaller addPayInOrOutForListEmployeesCaller;

        private readonly RemoteMethodCaller addPayInOutTypeCaller;

        private readonly RemoteMethodCaller addPaymentTypeCaller;

        private readonly RemoteMethodCaller addRemovalTypeCaller;

        private readonly RemoteMethodCaller createAccountCaller;

        private readonly RemoteMethodCaller createOrUpdatePaymentTypesCaller;

        private readonly RemoteMethodCaller deleteOrderTypeCaller;

        private readonly RemoteMethodCaller deletePayInOutTypeCaller;

        private readonly RemoteMethodCaller deletePaymentTypeCaller;

        /// <summary>
        /// Single-record delete; the field two below handles a batch of record ids through a
        /// separate remote method.
        /// </summary>
        private readonly RemoteMethodCaller deleteRegisterRecordCaller;

        private readonly RemoteMethodCaller deleteRegisterRecordsCaller;

        private readonly RemoteMethodCaller deleteRemovalTypeCaller;

        private readonly RemoteMethodCaller getAccountBalanceForCounteragentCaller;

        private readonly RemoteMethodCaller getAccountBalanceForDepartmentCaller;

        private readonly RemoteMethodCaller getAccountBalanceForDepartmentAndCounteragentCaller;

        private readonly RemoteMethodCaller getAccountsBalanceForDepartmentsCaller;

        private readonly RemoteMethodCaller getCashAccountsBalanceByDepartmentsCaller;

        private readonly RemoteMethodCaller getLastAccountUpdateCaller;

        /// <summary>
        /// The only caller whose overloads return a List of AccountRecordList; the other record
        /// queries return a single AccountRecordList.
        /// </summary>
        private readonly RemoteMethodCaller getRegisterRecordListsCaller;

        private readonly RemoteMethodCaller getRegisterRecordsByDepartmentsCaller;

        private readonly RemoteMethodCaller getRegisterRecordsByPayrollCaller;

        private readonly RemoteMethodCaller getTransactionsByDocumentIdCaller;

        private readonly RemoteMethodCaller getTransactionsByIdCaller;

        private readonly RemoteMethodCaller getVerificationActRecordListCaller;

        private readonly RemoteMethodCaller importBankStatementsCaller;

        private readonly RemoteMethodCaller setAccountDeletedCaller;

        private readonly RemoteMethodCaller undeleteOrderTypeCaller;

        private readonly RemoteMethodCaller undeletePayInOutTypeCaller;

        private readonly RemoteMethodCaller updateAccountCaller;

        private readonly RemoteMethodCaller updateOrderTypeCaller;

        private readonly RemoteMethodCaller updatePayInOutTypeCaller;

        private readonly RemoteMethodCaller updatePaymentSystemCaller;

        private readonly RemoteMethodCaller updatePaymentTypeCaller;

        /// <summary>
        /// Takes both the records to change and the records to create in one remote call.
        /// </summary>
        private readonly RemoteMethodCaller updateRegisterRecordsCaller;

        private readonly RemoteMethodCaller updateRemovalTypeCaller;

        /// <summary>
        /// Builds every caller before any public method can run. Because the fields are readonly,
        /// this is the only place a remote method name or argument list can be set. Each block
        /// creates a caller for the service name "AccountingService" and one remote method name,
        /// then registers argument names and types with AddArg. The registration order is the same
        /// order in which the public methods later pack their values.
        /// </summary>
        internal AccountingService()
        {
            // addOrderType takes one argument, the order type wrapped in ByValue. The registered
            // type is the wrapper itself, matching the parameter type on all three AddOrderType
            // overloads.
            this.addOrderTypeCaller = new RemoteMethodCaller("AccountingService", "addOrderType");
            this.addOrderTypeCaller.AddArg("orderType", typeof(Brarovo.Framework.Data.ByValue<OrderType>));
            // Registers twelve arguments for addPayInOrOutByDepartments. Several neighbours share
            // a type: account and corrAccount are both Account, counterAgentTo and counterAgent
            // are both User, and cashOrderNumber and comment are both string. Reordering here
            // still compiles but pairs names with the wrong values unless all three overloads are
            // reordered to match.
            this.addPayInOrOutByDepartmentsCaller = new RemoteMethodCaller("AccountingService", "addPayInOrOutByDepartments");
            this.addPayInOrOutByDepartmentsCaller.AddArg("account", typeof(Account));
            this.addPayInOrOutByDepartmentsCaller.AddArg("counterAgentTo", typeof(User));
            this.addPayInOrOutByDepartmentsCaller.AddArg("payInOutType", typeof(PayInOutType));
            // Registered as Nullable<DateTime>. The Task overloads spell it DateTime?, which is
            // the same type.
            this.addPayInOrOutByDepartmentsCaller.AddArg("date", typeof(Nullable<System.DateTime>));
            this.addPayInOrOutByDepartmentsCaller.AddArg("counterAgent", typeof(User));
            this.addPayInOrOutByDepartmentsCaller.AddArg("corrAccount", typeof(Account));
            // Per-department amounts travel as one dictionary keyed by DepartmentEntity, so any
            // department can appear at most once in a single call.
            this.addPayInOrOutByDepartmentsCaller.AddArg("departmentSumMap", typeof(Dictionary<DepartmentEntity, decimal>));
            this.addPayInOrOutByDepartmentsCaller.AddArg("cashFlowCategory", typeof(CashFlowCategory));
            this.addPayInOrOutByDepartmentsCaller.AddArg("conception", typeof(Conception));
            this.addPayInOrOutByDepartmentsCaller.AddArg("payrollId", typeof(Nullable<System.Guid>));
            this.addPayInOrOutByDepartmentsCaller.AddArg("cashOrderNumber", typeof(string));
            this.addPayInOrOutByDepartmentsCaller.AddArg("comment", typeof(string));
            // Same shape as addPayInOrOutByDepartments but keyed per user. userPays comes first, a
            // single department replaces the department map, and there is no separate counterAgent
            // argument.
            this.addPayInOrOutForListEmployeesCaller = new RemoteMethodCaller("AccountingService", "addPayInOrOutForListEmployees");
            // Amounts keyed by User, so the dictionary holds at most one amount per user. The
            // overloads' result dictionary is keyed by User as well.
            this.addPayInOrOutForListEmployeesCaller.AddArg("userPays", typeof(Dictionary<User, decimal>));
            this.addPayInOrOutForListEmployeesCaller.AddArg("account", typeof(Account));
            this.addPayInOrOutForListEmployeesCaller.AddArg("counterAgentTo", typeof(User));
            this.addPayInOrOutForListEmployeesCaller.AddArg("payInOutType", typeof(PayInOutType));
            this.addPayInOrOutForListEmployeesCaller.AddArg("date", typeof(Nullable<System.DateTime>));
            this.addPayInOrOutForListEmployeesCaller.AddArg("corrAccount", typeof(Account));
            this.addPayInOrOutForListEmployeesCaller.AddArg("department", typeof(DepartmentEntity));
            this.addPayInOrOutForListEmployeesCaller.AddArg("cashFlowCategory", typeof(CashFlowCategory));
            this.addPayInOrOutForListEmployeesCaller.AddArg("conception", typeof(Conception));
            this.addPayInOrOutForListEmployeesCaller.AddArg("payrollId", typeof(Nullable<System.Guid>));
            this.addPayInOrOutForListEmployeesCaller.AddArg("cashOrderNumber", typeof(string));
            this.addPayInOrOutForListEmployeesCaller.AddArg("comment", typeof(string));
            // The add and update callers for PayInOutType register the ByValue wrapper. The delete
            // and undelete callers for the same entity register the bare PayInOutType.
            this.addPayInOutTypeCaller = new RemoteMethodCaller("AccountingService", "addPayInOutType");
            this.addPayInOutTypeCaller.AddArg("payInOutType", typeof(Brarovo.Framework.Data.ByValue<PayInOutType>));
            // addPaymentType sends the wrapped payment type plus a nullable int named LocalId.
            // updatePaymentType registers the same pair, and the removal type callers follow the
            // same pattern.
            this.addPaymentTypeCaller = new RemoteMethodCaller("AccountingService", "addPaymentType");
            this.addPaymentTypeCaller.AddArg("paymentType", typeof(Brarovo.Framework.Data.ByValue<PaymentType>));
            this.addPaymentTypeCaller.AddArg("LocalId", typeof(Nullable<int>));
            this.addRemovalTypeCaller = new RemoteMethodCaller("AccountingService", "addRemovalType");
            this.addRemovalTypeCaller.AddArg("removalType", typeof(Brarovo.Framework.Data.ByValue<RemovalType>));
            this.addRemovalTypeCaller.AddArg("LocalId", typeof(Nullable<int>));
            // createAccount registers four arguments. deleted is a plain bool, so it is always
            // packed as a value, while openingDate and openingBalance are nullable and a missing
            // value is packed as a null array element.
            this.createAccountCaller = new RemoteMethodCaller("AccountingService", "createAccount");
            this.createAccountCaller.AddArg("account", typeof(Brarovo.Framework.Data.ByValue<Account>));
            this.createAccountCaller.AddArg("deleted", typeof(bool));
            this.createAccountCaller.AddArg("openingDate", typeof(Nullable<System.DateTime>));
            this.createAccountCaller.AddArg("openingBalance", typeof(Nullable<decimal>));
            // createOrUpdatePaymentTypes takes a List of ByValue-wrapped payment types under the
            // single name paymentType, so a whole batch goes in one remote call.
            this.createOrUpdatePaymentTypesCaller = new RemoteMethodCaller("AccountingService", "createOrUpdatePaymentTypes");
            this.createOrUpdatePaymentTypesCaller.AddArg("paymentType", typeof(List<Brarovo.Framework.Data.ByValue<PaymentType>>));
            // deleteOrderType registers the bare OrderType, not the ByValue wrapper that
            // addOrderType and updateOrderType use. undeleteOrderType below does the same.
            this.deleteOrderTypeCaller = new RemoteMethodCaller("AccountingService", "deleteOrderType");
            this.deleteOrderTypeCaller.AddArg("orderType", typeof(OrderType));
            this.deletePayInOutTypeCaller = new RemoteMethodCaller("AccountingService", "deletePayInOutType");
            this.deletePayInOutTypeCaller.AddArg("payInOutType", typeof(PayInOutType));
            // deletePaymentType carries a bool named delete after the entity. deleteRemovalType
            // has the same pair, while deleteOrderType and deletePayInOutType have no such flag.
            this.deletePaymentTypeCaller = new RemoteMethodCaller("AccountingService", "deletePaymentType");
            this.deletePaymentTypeCaller.AddArg("paymentType", typeof(PaymentType));
            this.deletePaymentTypeCaller.AddArg("delete", typeof(bool));
            // The single-record delete takes a nullable Guid. The batch form below takes a
            // HashSet<Guid>, which cannot hold duplicates, so a batch never repeats an id.
            this.deleteRegisterRecordCaller = new RemoteMethodCaller("AccountingService", "deleteRegisterRecord");
            this.deleteRegisterRecordCaller.AddArg("id", typeof(Nullable<System.Guid>));
            this.deleteRegisterRecordsCaller = new RemoteMethodCaller("AccountingService", "deleteRegisterRecords");
            this.deleteRegisterRecordsCaller.AddArg("records", typeof(HashSet<Guid>));
            // Mirrors deletePaymentType: the bare entity followed by the delete flag.
            this.deleteRemovalTypeCaller = new RemoteMethodCaller("AccountingService", "deleteRemovalType");
            this.deleteRemovalTypeCaller.AddArg("removalType", typeof(RemovalType));
            this.deleteRemovalTypeCaller.AddArg("delete", typeof(bool));
            // The three single-balance callers share a leading dateAt and account. They differ
            // only in the filters that follow: a counteragent, a department, or a department then
            // a counteragent.
            this.getAccountBalanceForCounteragentCaller = new RemoteMethodCaller("AccountingService", "getAccountBalanceForCounteragent");
            this.getAccountBalanceForCounteragentCaller.AddArg("dateAt", typeof(Nullable<System.DateTime>));
            this.getAccountBalanceForCounteragentCaller.AddArg("account", typeof(Account));
            this.getAccountBalanceForCounteragentCaller.AddArg("counteragent", typeof(User));
            this.getAccountBalanceForDepartmentCaller = new RemoteMethodCaller("AccountingService", "getAccountBalanceForDepartment");
            this.getAccountBalanceForDepartmentCaller.AddArg("dateAt", typeof(Nullable<System.DateTime>));
            this.getAccountBalanceForDepartmentCaller.AddArg("account", typeof(Account));
            this.getAccountBalanceForDepartmentCaller.AddArg("department", typeof(DepartmentEntity));
            // Four arguments, with department before counteragent.
            // GetAccountBalanceForDepartmentAndCounteragent packs them in that order in every
            // overload.
            this.getAccountBalanceForDepartmentAndCounteragentCaller = new RemoteMethodCaller("AccountingService", "getAccountBalanceForDepartmentAndCounteragent");
            this.getAccountBalanceForDepartmentAndCounteragentCaller.AddArg("dateAt", typeof(Nullable<System.DateTime>));
            this.getAccountBalanceForDepartmentAndCounteragentCaller.AddArg("account", typeof(Account));
            this.getAccountBalanceForDepartmentAndCounteragentCaller.AddArg("department", typeof(DepartmentEntity));
            this.getAccountBalanceForDepartmentAndCounteragentCaller.AddArg("counteragent", typeof(User));
            // Registered under the singular name department although the type is
            // List<DepartmentEntity>. The next caller uses the plural name departments for the
            // same type; keep each name string as written.
            this.getAccountsBalanceForDepartmentsCaller = new RemoteMethodCaller("AccountingService", "getAccountsBalanceForDepartments");
            this.getAccountsBalanceForDepartmentsCaller.AddArg("dateAt", typeof(Nullable<System.DateTime>));
            this.getAccountsBalanceForDepartmentsCaller.AddArg("department", typeof(List<DepartmentEntity>));
            // The overloads type this result as a nested dictionary: for each DepartmentEntity, a
            // map from Account to decimal.
            this.getCashAccountsBalanceByDepartmentsCaller = new RemoteMethodCaller("AccountingService", "getCashAccountsBalanceByDepartments");
            this.getCashAccountsBalanceByDepartmentsCaller.AddArg("dateAt", typeof(Nullable<System.DateTime>));
            this.getCashAccountsBalanceByDepartmentsCaller.AddArg("departments", typeof(List<DepartmentEntity>));
            // getLastAccountUpdate takes an account and a counteragent but no date. Its overloads
            // expect a nullable DateTime back.
            this.getLastAccountUpdateCaller = new RemoteMethodCaller("AccountingService", "getLastAccountUpdate");
            this.getLastAccountUpdateCaller.AddArg("account", typeof(Account));
            this.getLastAccountUpdateCaller.AddArg("counteragent", typeof(User));
            // getRegisterRecordLists filters by sets of accounts, departments and conceptions
            // within a dateFrom/dateTo pair. The three sets are HashSets, so none of them can
            // contain duplicates.
            this.getRegisterRecordListsCaller = new RemoteMethodCaller("AccountingService", "getRegisterRecordLists");
            this.getRegisterRecordListsCaller.AddArg("accounts", typeof(HashSet<Account>));
            // dateFrom and dateTo are both nullable DateTime and sit next to each other, so
            // swapping them at a call site compiles without complaint. The same holds for every
            // date pair in this class.
            this.getRegisterRecordListsCaller.AddArg("dateFrom", typeof(Nullable<System.DateTime>));
            this.getRegisterRecordListsCaller.AddArg("dateTo", typeof(Nullable<System.DateTime>));
            this.getRegisterRecordListsCaller.AddArg("departments", typeof(HashSet<DepartmentEntity>));
            this.getRegisterRecordListsCaller.AddArg("conceptions", typeof(HashSet<Conception>));
            // A single account with a date range, one counteragent and a set of departments.
            // getVerificationActRecordList below has the same tail without the account.
            this.getRegisterRecordsByDepartmentsCaller = new RemoteMethodCaller("AccountingService", "getRegisterRecordsByDepartments");
            this.getRegisterRecordsByDepartmentsCaller.AddArg("account", typeof(Account));
            this.getRegisterRecordsByDepartmentsCaller.AddArg("dateFrom", typeof(Nullable<System.DateTime>));
            this.getRegisterRecordsByDepartmentsCaller.AddArg("dateTo", typeof(Nullable<System.DateTime>));
            this.getRegisterRecordsByDepartmentsCaller.AddArg("counteragent", typeof(User));
            this.getRegisterRecordsByDepartmentsCaller.AddArg("departments", typeof(HashSet<DepartmentEntity>));
            // employees is registered as ICollection<User>, so callers can pass any collection
            // that implements that interface. The payroll id comes first.
            this.getRegisterRecordsByPayrollCaller = new RemoteMethodCaller("AccountingService", "getRegisterRecordsByPayroll");
            this.getRegisterRecordsByPayrollCaller.AddArg("payrollId", typeof(Nullable<System.Guid>));
            this.getRegisterRecordsByPayrollCaller.AddArg("employees", typeof(ICollection<User>));
            // The two transaction lookups use either one nullable document id or, in the next
            // caller, a List<Guid> of transaction ids. Both overload sets return a collection of
            // AccountingTransaction.
            this.getTransactionsByDocumentIdCaller = new RemoteMethodCaller("AccountingService", "getTransactionsByDocumentId");
            this.getTransactionsByDocumentIdCaller.AddArg("documentId", typeof(Nullable<System.Guid>));
            this.getTransactionsByIdCaller = new RemoteMethodCaller("AccountingService", "getTransactionsById");
            this.getTransactionsByIdCaller.AddArg("transactionIds", typeof(List<Guid>));
            // Same date range, counteragent and department set as getRegisterRecordsByDepartments,
            // but without an account argument.
            this.getVerificationActRecordListCaller = new RemoteMethodCaller("AccountingService", "getVerificationActRecordList");
            this.getVerificationActRecordListCaller.AddArg("dateFrom", typeof(Nullable<System.DateTime>));
            this.getVerificationActRecordListCaller.AddArg("dateTo", typeof(Nullable<System.DateTime>));
            this.getVerificationActRecordListCaller.AddArg("counteragent", typeof(User));
            this.getVerificationActRecordListCaller.AddArg("departments", typeof(HashSet<DepartmentEntity>));
            // importBankStatements sends the whole List<BankStatementTransaction> as one argument,
            // and its overloads expect no typed result.
            this.importBankStatementsCaller = new RemoteMethodCaller("AccountingService", "importBankStatements");
            this.importBankStatementsCaller.AddArg("bankStatementTransaction", typeof(List<BankStatementTransaction>));
            // setAccountDeleted registers two separate bools, deleted and undoDelete, after the
            // account. Both are boxed as plain values, so false is packed as a value and never as
            // null.
            this.setAccountDeletedCaller = new RemoteMethodCaller("AccountingService", "setAccountDeleted");
            this.setAccountDeletedCaller.AddArg("account", typeof(Account));
            this.setAccountDeletedCaller.AddArg("deleted", typeof(bool));
            this.setAccountDeletedCaller.AddArg("undoDelete", typeof(bool));
            // The two undelete callers take bare entities, as the matching delete callers do.
            // There is no undelete caller for payment or removal types here; their delete callers
            // carry a bool delete flag.
            this.undeleteOrderTypeCaller = new RemoteMethodCaller("AccountingService", "undeleteOrderType");
            this.undeleteOrderTypeCaller.AddArg("orderType", typeof(OrderType));
            this.undeletePayInOutTypeCaller = new RemoteMethodCaller("AccountingService", "undeletePayInOutType");
            this.undeletePayInOutTypeCaller.AddArg("payInOutType", typeof(PayInOutType));
            // updateAccount registers the wrapped account and three nullable start-balance values:
            // sum, date and a changed flag. Any of the three may be packed as null.
            this.updateAccountCaller = new RemoteMethodCaller("AccountingService", "updateAccount");
            this.updateAccountCaller.AddArg("account", typeof(Brarovo.Framework.Data.ByValue<Account>));
            this.updateAccountCaller.AddArg("startBalanceSum", typeof(Nullable<decimal>));
            this.updateAccountCaller.AddArg("startBalanceDate", typeof(Nullable<System.DateTime>));
            this.updateAccountCaller.AddArg("startBalanceChanged", typeof(Nullable<bool>));
            // Each update caller for an entity registers the same ByValue-wrapped type as its add
            // caller, so the same wrapped object fits both.
            this.updateOrderTypeCaller = new RemoteMethodCaller("AccountingService", "updateOrderType");
            this.updateOrderTypeCaller.AddArg("orderType", typeof(Brarovo.Framework.Data.ByValue<OrderType>));
            this.updatePayInOutTypeCaller = new RemoteMethodCaller("AccountingService", "updatePayInOutType");
            this.updatePayInOutTypeCaller.AddArg("payInOutType", typeof(Brarovo.Framework.Data.ByValue<PayInOutType>));
            // PaymentSystem has only this update caller in this class, with no add or delete
            // counterpart.
            this.updatePaymentSystemCaller = new RemoteMethodCaller("AccountingService", "updatePaymentSystem");
            this.updatePaymentSystemCaller.AddArg("paymentSystem", typeof(Brarovo.Framework.Data.ByValue<PaymentSystem>));
            this.updatePaymentTypeCaller = new RemoteMethodCaller("AccountingService", "updatePaymentType");
            this.updatePaymentTypeCaller.AddArg("paymentType", typeof(Brarovo.Framework.Data.ByValue<PaymentType>));
            this.updatePaymentTypeCaller.AddArg("LocalId", typeof(Nullable<int>));
            // updateRegisterRecords takes the account and then two lists of the same type,
            // recordsToUpdate before recordsToAdd. Because the types match, only their position
            // tells them apart.
            this.updateRegisterRecordsCaller = new RemoteMethodCaller("AccountingService", "updateRegisterRecords");
            this.updateRegisterRecordsCaller.AddArg("account", typeof(Account));
            this.updateRegisterRecordsCaller.AddArg("recordsToUpdate", typeof(List<AccountRegisterRecord>));
            this.updateRegisterRecordsCaller.AddArg("recordsToAdd", typeof(List<AccountRegisterRecord>));
            // Registered last. Fields, constructor blocks and each method group all follow the
            // alphabetical order of the remote method names, so a missing registration stands out
            // when the lists are compared.
            this.updateRemovalTypeCaller = new RemoteMethodCaller("AccountingService", "updateRemovalType");
            this.updateRemovalTypeCaller.AddArg("removalType", typeof(Brarovo.Framework.Data.ByValue<RemovalType>));
            this.updateRemovalTypeCaller.AddArg("LocalId", typeof(Nullable<int>));
        }

        /// <summary>
        /// First of three entry styles. This method only builds the argument array and returns the
        /// IServiceMethodCall&lt;object&gt; that CreateCall gives back. The callback overloads
        /// start at the AddOrderType that takes an error handler, and the Task overloads come after
        /// those.
        /// </summary>
        public IServiceMethodCall<object> AddOrderType(Brarovo.Framework.Data.ByValue<OrderType> orderType)
        {
            return this.addOrderTypeCaller.CreateCall<object>(new object[] {
                        orderType});
        }

        /// <summary>
        /// Packs the twelve values in the constructor's registration order and returns a call typed
        /// to ICollection&lt;AccountingTransaction&gt;. A null date or payrollId becomes a null
        /// element, because a Nullable with no value boxes to null.
        /// </summary>
        public IServiceMethodCall<ICollection<AccountingTransaction>> AddPayInOrOutByDepartments(Account account, User counterAgentTo, PayInOutType payInOutType, Nullable<System.DateTime> date, User counterAgent, Account corrAccount, Dictionary<DepartmentEntity, decimal> departmentSumMap, CashFlowCategory cashFlowCategory, Conception conception, Nullable<System.Guid> payrollId, string cashOrderNumber, string comment)
        {
            return this.addPayInOrOutByDepartmentsCaller.CreateCall<ICollection<AccountingTransaction>>(new object[] {
                        account,
                        counterAgentTo,
                        payInOutType,
                        date,
                        counterAgent,
                        corrAccount,
                        departmentSumMap,
                        cashFlowCategory,
                        conception,
                        payrollId,
                        cashOrderNumber,
                        comment});
        }

        /// <summary>
        /// userPays leads the array, matching its first place in the registration. The result is a
        /// Dictionary keyed by User, the same key type as userPays.
        /// </summary>
        public IServiceMethodCall<Dictionary<User, AccountingTransaction>> AddPayInOrOutForListEmployees(Dictionary<User, decimal> userPays, Account account, User counterAgentTo, PayInOutType payInOutType, Nullable<System.DateTime> date, Account corrAccount, DepartmentEntity department, CashFlowCategory cashFlowCategory, Conception conception, Nullable<System.Guid> payrollId, string cashOrderNumber, string comment)
        {
            return this.addPayInOrOutForListEmployeesCaller.CreateCall<Dictionary<User, AccountingTransaction>>(new object[] {
                        userPays,
                        account,
                        counterAgentTo,
                        payInOutType,
                        date,
                        corrAccount,
                        department,
                        cashFlowCategory,
                        conception,
                        payrollId,
                        cashOrderNumber,
                        comment});
        }

        /// <summary>
        /// Returns an untyped call (object) because addPayInOutType has no declared result here.
        /// Only the wrapped PayInOutType is packed.
        /// </summary>
        public IServiceMethodCall<object> AddPayInOutType(Brarovo.Framework.Data.ByValue<PayInOutType> payInOutType)
        {
            return this.addPayInOutTypeCaller.CreateCall<object>(new object[] {
                        payInOutType});
        }

        /// <summary>
        /// LocalId is packed after the payment type; a null LocalId becomes a null element.
        /// </summary>
        public IServiceMethodCall<object> AddPaymentType(Brarovo.Framework.Data.ByValue<PaymentType> paymentType, Nullable<int> LocalId)
        {
            return this.addPaymentTypeCaller.CreateCall<object>(new object[] {
                        paymentType,
                        LocalId});
        }

        /// <summary>
        /// Same two-value layout as AddPaymentType, applied to removal types.
        /// </summary>
        public IServiceMethodCall<object> AddRemovalType(Brarovo.Framework.Data.ByValue<RemovalType> removalType, Nullable<int> LocalId)
        {
            return this.addRemovalTypeCaller.CreateCall<object>(new object[] {
                        removalType,
                        LocalId});
        }

        /// <summary>
        /// The only create operation with a typed result: the call is typed to Account. deleted is
        /// boxed as a bool, so that element is never null.
        /// </summary>
        public IServiceMethodCall<Account> CreateAccount(Brarovo.Framework.Data.ByValue<Account> account, bool deleted, Nullable<System.DateTime> openingDate, Nullable<decimal> openingBalance)
        {
            return this.createAccountCaller.CreateCall<Account>(new object[] {
                        account,
                        deleted,
                        openingDate,
                        openingBalance});
        }

        /// <summary>
        /// The whole list becomes one array element. An empty list is still packed as that single
        /// element and is not expanded.
        /// </summary>
        public IServiceMethodCall<object> CreateOrUpdatePaymentTypes(List<Brarovo.Framework.Data.ByValue<PaymentType>> paymentType)
        {
            return this.createOrUpdatePaymentTypesCaller.CreateCall<object>(new object[] {
                        paymentType});
        }

        /// <summary>
        /// Passes the bare OrderType, not a ByValue wrapper, as registered for deleteOrderType.
        /// </summary>
        public IServiceMethodCall<object> DeleteOrderType(OrderType orderType)
        {
            return this.deleteOrderTypeCaller.CreateCall<object>(new object[] {
                        orderType});
        }

        /// <summary>
        /// Bare PayInOutType, one element, untyped result.
        /// </summary>
        public IServiceMethodCall<object> DeletePayInOutType(PayInOutType payInOutType)
        {
            return this.deletePayInOutTypeCaller.CreateCall<object>(new object[] {
                        payInOutType});
        }

        /// <summary>
        /// The delete flag is forwarded unchanged after the entity; this class gives it no meaning
        /// of its own.
        /// </summary>
        public IServiceMethodCall<object> DeletePaymentType(PaymentType paymentType, bool delete)
        {
            return this.deletePaymentTypeCaller.CreateCall<object>(new object[] {
                        paymentType,
                        delete});
        }

        /// <summary>
        /// Single-id variant. id is a nullable Guid, so a null id is packed as a null element.
        /// </summary>
        public IServiceMethodCall<object> DeleteRegisterRecord(Nullable<System.Guid> id)
        {
            return this.deleteRegisterRecordCaller.CreateCall<object>(new object[] {
                        id});
        }

        /// <summary>
        /// Batch variant: the HashSet of ids is packed as one element.
        /// </summary>
        public IServiceMethodCall<object> DeleteRegisterRecords(HashSet<Guid> records)
        {
            return this.deleteRegisterRecordsCaller.CreateCall<object>(new object[] {
                        records});
        }

        /// <summary>
        /// Same entity-plus-flag layout as DeletePaymentType.
        /// </summary>
        public IServiceMethodCall<object> DeleteRemovalType(RemovalType removalType, bool delete)
        {
            return this.deleteRemovalTypeCaller.CreateCall<object>(new object[] {
                        removalType,
                        delete});
        }

        /// <summary>
        /// The result type is decimal?, so the call can complete with no balance value and callers
        /// must allow for null.
        /// </summary>
        public IServiceMethodCall<Nullable<decimal>> GetAccountBalanceForCounteragent(Nullable<System.DateTime> dateAt, Account account, User counteragent)
        {
            return this.getAccountBalanceForCounteragentCaller.CreateCall<Nullable<decimal>>(new object[] {
                        dateAt,
                        account,
                        counteragent});
        }

        /// <summary>
        /// Same as the counteragent variant, but filtered by one DepartmentEntity; the result is
        /// again a nullable decimal.
        /// </summary>
        public IServiceMethodCall<Nullable<decimal>> GetAccountBalanceForDepartment(Nullable<System.DateTime> dateAt, Account account, DepartmentEntity department)
        {
            return this.getAccountBalanceForDepartmentCaller.CreateCall<Nullable<decimal>>(new object[] {
                        dateAt,
                        account,
                        department});
        }

        /// <summary>
        /// Packs dateAt, account, department, counteragent in that order; the result is a nullable
        /// decimal.
        /// </summary>
        public IServiceMethodCall<Nullable<decimal>> GetAccountBalanceForDepartmentAndCounteragent(Nullable<System.DateTime> dateAt, Account account, DepartmentEntity department, User counteragent)
        {
            return this.getAccountBalanceForDepartmentAndCounteragentCaller.CreateCall<Nullable<decimal>>(new object[] {
                        dateAt,
                        account,
                        department,
                        counteragent});
        }

        /// <summary>
        /// Returns a Dictionary from Account to decimal. The department list is packed as one
        /// element under the registered name department.
        /// </summary>
        public IServiceMethodCall<Dictionary<Account, decimal>> GetAccountsBalanceForDepartments(Nullable<System.DateTime> dateAt, List<DepartmentEntity> department)
        {
            return this.getAccountsBalanceForDepartmentsCaller.CreateCall<Dictionary<Account, decimal>>(new object[] {
                        dateAt,
                        department});
        }

        /// <summary>
        /// Nested result: the outer key is DepartmentEntity and the inner map goes from Account to
        /// decimal.
        /// </summary>
        public IServiceMethodCall<Dictionary<DepartmentEntity, Dictionary<Account, decimal>>> GetCashAccountsBalanceByDepartments(Nullable<System.DateTime> dateAt, List<DepartmentEntity> departments)
        {
            return this.getCashAccountsBalanceByDepartmentsCaller.CreateCall<Dictionary<DepartmentEntity, Dictionary<Account, decimal>>>(new object[] {
                        dateAt,
                        departments});
        }

        /// <summary>
        /// Packs account then counteragent; the result is a nullable DateTime.
        /// </summary>
        public IServiceMethodCall<Nullable<System.DateTime>> GetLastAccountUpdate(Account account, User counteragent)
        {
            return this.getLastAccountUpdateCaller.CreateCall<Nullable<System.DateTime>>(new object[] {
                        account,
                        counteragent});
        }

        /// <summary>
        /// Five values: the three sets each go as a single element, with dateFrom and dateTo placed
        /// between accounts and departments.
        /// </summary>
        public IServiceMethodCall<List<AccountRecordList>> GetRegisterRecordLists(HashSet<Account> accounts, Nullable<System.DateTime> dateFrom, Nullable<System.DateTime> dateTo, HashSet<DepartmentEntity> departments, HashSet<Conception> conceptions)
        {
            return this.getRegisterRecordListsCaller.CreateCall<List<AccountRecordList>>(new object[] {
                        accounts,
                        dateFrom,
                        dateTo,
                        departments,
                        conceptions});
        }

        /// <summary>
        /// Returns one AccountRecordList for the account, date range, counteragent and department
        /// set, packed in that order.
        /// </summary>
        public IServiceMethodCall<AccountRecordList> GetRegisterRecordsByDepartments(Account account, Nullable<System.DateTime> dateFrom, Nullable<System.DateTime> dateTo, User counteragent, HashSet<DepartmentEntity> departments)
        {
            return this.getRegisterRecordsByDepartmentsCaller.CreateCall<AccountRecordList>(new object[] {
                        account,
                        dateFrom,
                        dateTo,
                        counteragent,
                        departments});
        }

        /// <summary>
        /// Payroll id first, then the employee collection; the result is one AccountRecordList.
        /// </summary>
        public IServiceMethodCall<AccountRecordList> GetRegisterRecordsByPayroll(Nullable<System.Guid> payrollId, ICollection<User> employees)
        {
            return this.getRegisterRecordsByPayrollCaller.CreateCall<AccountRecordList>(new object[] {
                        payrollId,
                        employees});
        }

        /// <summary>
        /// One nullable document id in, and a collection of AccountingTransaction typed for the
        /// result.
        /// </summary>
        public IServiceMethodCall<ICollection<AccountingTransaction>> GetTransactionsByDocumentId(Nullable<System.Guid> documentId)
        {
            return this.getTransactionsByDocumentIdCaller.CreateCall<ICollection<AccountingTransaction>>(new object[] {
                        documentId});
        }

        /// <summary>
        /// The id list is packed as one element, with the same result type as the document-id
        /// lookup.
        /// </summary>
        public IServiceMethodCall<ICollection<AccountingTransaction>> GetTransactionsById(List<Guid> transactionIds)
        {
            return this.getTransactionsByIdCaller.CreateCall<ICollection<AccountingTransaction>>(new object[] {
                        transactionIds});
        }

        /// <summary>
        /// Four values, starting with the date range; the result is one AccountRecordList.
        /// </summary>
        public IServiceMethodCall<AccountRecordList> GetVerificationActRecordList(Nullable<System.DateTime> dateFrom, Nullable<System.DateTime> dateTo, User counteragent, HashSet<DepartmentEntity> departments)
        {
            return this.getVerificationActRecordListCaller.CreateCall<AccountRecordList>(new object[] {
                        dateFrom,
                        dateTo,
                        counteragent,
                        departments});
        }

        /// <summary>
        /// The statement list is packed as a single element and the result is untyped.
        /// </summary>
        public IServiceMethodCall<object> ImportBankStatements(List<BankStatementTransaction> bankStatementTransaction)
        {
            return this.importBankStatementsCaller.CreateCall<object>(new object[] {
                        bankStatementTransaction});
        }

        /// <summary>
        /// deleted comes before undoDelete in the array. Both are plain bools, so swapping the two
        /// at a call site compiles.
        /// </summary>
        public IServiceMethodCall<object> SetAccountDeleted(Account account, bool deleted, bool undoDelete)
        {
            return this.setAccountDeletedCaller.CreateCall<object>(new object[] {
                        account,
                        deleted,
                        undoDelete});
        }

        /// <summary>
        /// Bare OrderType, matching the registration for undeleteOrderType.
        /// </summary>
        public IServiceMethodCall<object> UndeleteOrderType(OrderType orderType)
        {
            return this.undeleteOrderTypeCaller.CreateCall<object>(new object[] {
                        orderType});
        }

        /// <summary>
        /// Bare PayInOutType, matching the registration for undeletePayInOutType.
        /// </summary>
        public IServiceMethodCall<object> UndeletePayInOutType(PayInOutType payInOutType)
        {
            return this.undeletePayInOutTypeCaller.CreateCall<object>(new object[] {
                        payInOutType});
        }

        /// <summary>
        /// Four values. startBalanceChanged is a nullable bool, so three states can be packed:
        /// true, false or null.
        /// </summary>
        public IServiceMethodCall<object> UpdateAccount(Brarovo.Framework.Data.ByValue<Account> account, Nullable<decimal> startBalanceSum, Nullable<System.DateTime> startBalanceDate, Nullable<bool> startBalanceChanged)
        {
            return this.updateAccountCaller.CreateCall<object>(new object[] {
                        account,
                        startBalanceSum,
                        startBalanceDate,
                        startBalanceChanged});
        }

        /// <summary>
        /// Wrapped OrderType, one element, untyped result.
        /// </summary>
        public IServiceMethodCall<object> UpdateOrderType(Brarovo.Framework.Data.ByValue<OrderType> orderType)
        {
            return this.updateOrderTypeCaller.CreateCall<object>(new object[] {
                        orderType});
        }

        /// <summary>
        /// Wrapped PayInOutType, one element, untyped result.
        /// </summary>
        public IServiceMethodCall<object> UpdatePayInOutType(Brarovo.Framework.Data.ByValue<PayInOutType> payInOutType)
        {
            return this.updatePayInOutTypeCaller.CreateCall<object>(new object[] {
                        payInOutType});
        }

        /// <summary>
        /// Wrapped PaymentSystem, one element, untyped result.
        /// </summary>
        public IServiceMethodCall<object> UpdatePaymentSystem(Brarovo.Framework.Data.ByValue<PaymentSystem> paymentSystem)
        {
            return this.updatePaymentSystemCaller.CreateCall<object>(new object[] {
                        paymentSystem});
        }

        /// <summary>
        /// Wrapped payment type then LocalId, the same layout as AddPaymentType.
        /// </summary>
        public IServiceMethodCall<object> UpdatePaymentType(Brarovo.Framework.Data.ByValue<PaymentType> paymentType, Nullable<int> LocalId)
        {
            return this.updatePaymentTypeCaller.CreateCall<object>(new object[] {
                        paymentType,
                        LocalId});
        }

        /// <summary>
        /// The account, then recordsToUpdate, then recordsToAdd. Passing the lists in the wrong
        /// order compiles because both have the same type.
        /// </summary>
        public IServiceMethodCall<object> UpdateRegisterRecords(Account account, List<AccountRegisterRecord> recordsToUpdate, List<AccountRegisterRecord> recordsToAdd)
        {
            return this.updateRegisterRecordsCaller.CreateCall<object>(new object[] {
                        account,
                        recordsToUpdate,
                        recordsToAdd});
        }

        /// <summary>
        /// Wrapped removal type then LocalId, the same layout as AddRemovalType.
        /// </summary>
        public IServiceMethodCall<object> UpdateRemovalType(Brarovo.Framework.Data.ByValue<RemovalType> removalType, Nullable<int> LocalId)
        {
            return this.updateRemovalTypeCaller.CreateCall<object>(new object[] {
                        removalType,
                        LocalId});
        }

        /// <summary>
        /// Second entry style. CallAsync receives the argument array, the resultHandler, the
        /// errorHandler and a trailing null, in that order; this method's own parameters list
        /// errorHandler first. Operations with no typed result use the non-generic CallAsync with a
        /// plain Action.
        /// </summary>
        public void AddOrderType(Brarovo.Framework.Data.ByValue<OrderType> orderType, AsyncErrorHandler errorHandler, Action resultHandler)
        {
            this.addOrderTypeCaller.CallAsync(new object[] {
                        orderType}, resultHandler, errorHandler, null);
        }

        /// <summary>
        /// The generic CallAsync is typed to ICollection&lt;AccountingTransaction&gt;, so
        /// resultHandler receives the collection. The twelve values keep the registration order.
        /// </summary>
        public void AddPayInOrOutByDepartments(Account account, User counterAgentTo, PayInOutType payInOutType, Nullable<System.DateTime> date, User counterAgent, Account corrAccount, Dictionary<DepartmentEntity, decimal> departmentSumMap, CashFlowCategory cashFlowCategory, Conception conception, Nullable<System.Guid> payrollId, string cashOrderNumber, string comment, AsyncErrorHandler errorHandler, Action<ICollection<AccountingTransaction>> resultHandler)
        {
            this.addPayInOrOutByDepartmentsCaller.CallAsync<ICollection<AccountingTransaction>>(new object[] {
                        account,
                        counterAgentTo,
                        payInOutType,
                        date,
                        counterAgent,
                        corrAccount,
                        departmentSumMap,
                        cashFlowCategory,
                        conception,
                        payrollId,
                        cashOrderNumber,
                        comment}, resultHandler, errorHandler, null);
        }

        /// <summary>
        /// resultHandler receives the Dictionary keyed by User; the values keep the registration
        /// order with userPays first.
        /// </summary>
        public void AddPayInOrOutForListEmployees(Dictionary<User, decimal> userPays, Account account, User counterAgentTo, PayInOutType payInOutType, Nullable<System.DateTime> date, Account corrAccount, DepartmentEntity department, CashFlowCategory cashFlowCategory, Conception conception, Nullable<System.Guid> payrollId, string cashOrderNumber, string comment, AsyncErrorHandler errorHandler, Action<Dictionary<User, AccountingTransaction>> resultHandler)
        {
            this.addPayInOrOutForListEmployeesCaller.CallAsync<Dictionary<User, AccountingTransaction>>(new object[] {
                        userPays,
                        account,
                        counterAgentTo,
                        payInOutType,
                        date,
                        corrAccount,
                        department,
                        cashFlowCategory,
                        conception,
                        payrollId,
                        cashOrderNumber,
                        comment}, resultHandler, errorHandler, null);
        }

        /// <summary>
        /// Non-generic CallAsync with a plain Action, since no result is typed.
        /// </summary>
        public void AddPayInOutType(Brarovo.Framework.Data.ByValue<PayInOutType> payInOutType, AsyncErrorHandler errorHandler, Action resultHandler)
        {
            this.addPayInOutTypeCaller.CallAsync(new object[] {
                        payInOutType}, resultHandler, errorHandler, null);
        }

        /// <summary>
        /// Packs the wrapped payment type and LocalId before the handlers.
        /// </summary>
        public void AddPaymentType(Brarovo.Framework.Data.ByValue<PaymentType> paymentType, Nullable<int> LocalId, AsyncErrorHandler errorHandler, Action resultHandler)
        {
            this.addPaymentTypeCaller.CallAsync(new object[] {
                        paymentType,
                        LocalId}, resultHandler, errorHandler, null);
        }

        /// <summary>
        /// Same as the payment type callback, for removal types.
        /// </summary>
        public void AddRemovalType(Brarovo.Framework.Data.ByValue<RemovalType> removalType, Nullable<int> LocalId, AsyncErrorHandler errorHandler, Action resultHandler)
        {
            this.addRemovalTypeCaller.CallAsync(new object[] {
                        removalType,
                        LocalId}, resultHandler, errorHandler, null);
        }

        /// <summary>
        /// The one create operation whose callback receives a value: an Account produced by the
        /// remote createAccount.
        /// </summary>
        public void CreateAccount(Brarovo.Framework.Data.ByValue<Account> account, bool deleted, Nullable<System.DateTime> openingDate, Nullable<decimal> openingBalance, AsyncErrorHandler errorHandler, Action<Account> resultHandler)
        {
            this.createAccountCaller.CallAsync<Account>(new object[] {
                        account,
                        deleted,
                        openingDate,
                        openingBalance}, resultHandler, errorHandler, null);
        }

        /// <summary>
        /// The batch list is one element; the callback gets no value.
        /// </summary>
        public void CreateOrUpdatePaymentTypes(List<Brarovo.Framework.Data.ByValue<PaymentType>> paymentType, AsyncErrorHandler errorHandler, Action resultHandler)
        {
            this.createOrUpdatePaymentTypesCaller.CallAsync(new object[] {
                        paymentType}, resultHandler, errorHandler, null);
        }

        /// <summary>
        /// Bare OrderType; resultHandler is a plain Action.
        /// </summary>
        public void DeleteOrderType(OrderType orderType, AsyncErrorHandler errorHandler, Action resultHandler)
        {
            this.deleteOrderTypeCaller.CallAsync(new object[] {
                        orderType}, resultHandler, errorHandler, null);
        }

        /// <summary>
        /// Bare PayInOutType; resultHandler is a plain Action.
        /// </summary>
        public void DeletePayInOutType(PayInOutType payInOutType, AsyncErrorHandler errorHandler, Action resultHandler)
        {
            this.deletePayInOutTypeCaller.CallAsync(new object[] {
                        payInOutType}, resultHandler, errorHandler, null);
        }

        /// <summary>
        /// Entity then delete flag, followed by the handlers.
        /// </summary>
        public void DeletePaymentType(PaymentType paymentType, bool delete, AsyncErrorHandler errorHandler, Action resultHandler)
        {
            this.deletePaymentTypeCaller.CallAsync(new object[] {
                        paymentType,
                        delete}, resultHandler, errorHandler, null);
        }

        /// <summary>
        /// A nullable id, boxed to null when it has no value.
        /// </summary>
        public void DeleteRegisterRecord(Nullable<System.Guid> id, AsyncErrorHandler errorHandler, Action resultHandler)
        {
            this.deleteRegisterRecordCaller.CallAsync(new object[] {
                        id}, resultHandler, errorHandler, null);
        }

        /// <summary>
        /// The set of ids goes as one element.
        /// </summary>
        public void DeleteRegisterRecords(HashSet<Guid> records, AsyncErrorHandler errorHandler, Action resultHandler)
        {
            this.deleteRegisterRecordsCaller.CallAsync(new object[] {
                        records}, resultHandler, errorHandler, null);
        }

        /// <summary>
        /// Same layout as the payment type delete callback.
        /// </summary>
        public void DeleteRemovalType(RemovalType removalType, bool delete, AsyncErrorHandler errorHandler, Action resultHandler)
        {
            this.deleteRemovalTypeCaller.CallAsync(new object[] {
                        removalType,
                        delete}, resultHandler, errorHandler, null);
        }

        /// <summary>
        /// resultHandler takes a decimal?, so a handler must accept null.
        /// </summary>
        public void GetAccountBalanceForCounteragent(Nullable<System.DateTime> dateAt, Account account, User counteragent, AsyncErrorHandler errorHandler, Action<Nullable<decimal>> resultHandler)
        {
            this.getAccountBalanceForCounteragentCaller.CallAsync<Nullable<decimal>>(new object[] {
                        dateAt,
                        account,
                        counteragent}, resultHandler, errorHandler, null);
        }

        /// <summary>
        /// The handler again takes decimal?; the department replaces the counteragent filter.
        /// </summary>
        public void GetAccountBalanceForDepartment(Nullable<System.DateTime> dateAt, Account account, DepartmentEntity department, AsyncErrorHandler errorHandler, Action<Nullable<decimal>> resultHandler)
        {
            this.getAccountBalanceForDepartmentCaller.CallAsync<Nullable<decimal>>(new object[] {
                        dateAt,
                        account,
                        department}, resultHandler, errorHandler, null);
        }

        /// <summary>
        /// Four filters packed before the handlers; the handler takes decimal?.
        /// </summary>
        public void GetAccountBalanceForDepartmentAndCounteragent(Nullable<System.DateTime> dateAt, Account account, DepartmentEntity department, User counteragent, AsyncErrorHandler errorHandler, Action<Nullable<decimal>> resultHandler)
        {
            this.getAccountBalanceForDepartmentAndCounteragentCaller.CallAsync<Nullable<decimal>>(new object[] {
                        dateAt,
                        account,
                        department,
                        counteragent}, resultHandler, errorHandler, null);
        }

        /// <summary>
        /// The handler receives the Account-to-decimal dictionary.
        /// </summary>
        public void GetAccountsBalanceForDepartments(Nullable<System.DateTime> dateAt, List<DepartmentEntity> department, AsyncErrorHandler errorHandler, Action<Dictionary<Account, decimal>> resultHandler)
        {
            this.getAccountsBalanceForDepartmentsCaller.CallAsync<Dictionary<Account, decimal>>(new object[] {
                        dateAt,
                        department}, resultHandler, errorHandler, null);
        }

        /// <summary>
        /// The handler receives the nested dictionary keyed first by DepartmentEntity.
        /// </summary>
        public void GetCashAccountsBalanceByDepartments(Nullable<System.DateTime> dateAt, List<DepartmentEntity> departments, AsyncErrorHandler errorHandler, Action<Dictionary<DepartmentEntity, Dictionary<Account, decimal>>> resultHandler)
        {
            this.getCashAccountsBalanceByDepartmentsCaller.CallAsync<Dictionary<DepartmentEntity, Dictionary<Account, decimal>>>(new object[] {
                        dateAt,
                        departments}, resultHandler, errorHandler, null);
        }

        /// <summary>
        /// The handler receives a nullable DateTime.
        /// </summary>
        public void GetLastAccountUpdate(Account account, User counteragent, AsyncErrorHandler errorHandler, Action<Nullable<System.DateTime>> resultHandler)
        {
            this.getLastAccountUpdateCaller.CallAsync<Nullable<System.DateTime>>(new object[] {
                        account,
                        counteragent}, resultHandler, errorHandler, null);
        }

        /// <summary>
        /// The handler receives a List of AccountRecordList, one list type for several accounts.
        /// </summary>
        public void GetRegisterRecordLists(HashSet<Account> accounts, Nullable<System.DateTime> dateFrom, Nullable<System.DateTime> dateTo, HashSet<DepartmentEntity> departments, HashSet<Conception> conceptions, AsyncErrorHandler errorHandler, Action<List<AccountRecordList>> resultHandler)
        {
            this.getRegisterRecordListsCaller.CallAsync<List<AccountRecordList>>(new object[] {
                        accounts,
                        dateFrom,
                        dateTo,
                        departments,
                        conceptions}, resultHandler, errorHandler, null);
        }

        /// <summary>
        /// The handler receives a single AccountRecordList.
        /// </summary>
        public void GetRegisterRecordsByDepartments(Account account, Nullable<System.DateTime> dateFrom, Nullable<System.DateTime> dateTo, User counteragent, HashSet<DepartmentEntity> departments, AsyncErrorHandler errorHandler, Action<AccountRecordList> resultHandler)
        {
            this.getRegisterRecordsByDepartmentsCaller.CallAsync<AccountRecordList>(new object[] {
                        account,
                        dateFrom,
                        dateTo,
                        counteragent,
                        departments}, resultHandler, errorHandler, null);
        }

        /// <summary>
        /// The payroll id and employee collection go in, and the handler receives an
        /// AccountRecordList.
        /// </summary>
        public void GetRegisterRecordsByPayroll(Nullable<System.Guid> payrollId, ICollection<User> employees, AsyncErrorHandler errorHandler, Action<AccountRecordList> resultHandler)
        {
            this.getRegisterRecordsByPayrollCaller.CallAsync<AccountRecordList>(new object[] {
                        payrollId,
                        employees}, resultHandler, errorHandler, null);
        }

        /// <summary>
        /// The handler receives the transactions for the document id.
        /// </summary>
        public void GetTransactionsByDocumentId(Nullable<System.Guid> documentId, AsyncErrorHandler errorHandler, Action<ICollection<AccountingTransaction>> resultHandler)
        {
            this.getTransactionsByDocumentIdCaller.CallAsync<ICollection<AccountingTransaction>>(new object[] {
                        documentId}, resultHandler, errorHandler, null);
        }

        /// <summary>
        /// The handler receives the transactions for the id list.
        /// </summary>
        public void GetTransactionsById(List<Guid> transactionIds, AsyncErrorHandler errorHandler, Action<ICollection<AccountingTransaction>> resultHandler)
        {
            this.getTransactionsByIdCaller.CallAsync<ICollection<AccountingTransaction>>(new object[] {
                        transactionIds}, resultHandler, errorHandler, null);
        }

        /// <summary>
        /// The date range, counteragent and departments go in; the handler receives an
        /// AccountRecordList.
        /// </summary>
        public void GetVerificationActRecordList(Nullable<System.DateTime> dateFrom, Nullable<System.DateTime> dateTo, User counteragent, HashSet<DepartmentEntity> departments, AsyncErrorHandler errorHandler, Action<AccountRecordList> resultHandler)
        {
            this.getVerificationActRecordListCaller.CallAsync<AccountRecordList>(new object[] {
                        dateFrom,
                        dateTo,
                        counteragent,
                        departments}, resultHandler, errorHandler, null);
        }

        /// <summary>
        /// The statement list is one element and the handler gets no value.
        /// </summary>
        public void ImportBankStatements(List<BankStatementTransaction> bankStatementTransaction, AsyncErrorHandler errorHandler, Action resultHandler)
        {
            this.importBankStatementsCaller.CallAsync(new object[] {
                        bankStatementTransaction}, resultHandler, errorHandler, null);
        }

        /// <summary>
        /// Both bool flags are packed in the order deleted, undoDelete.
        /// </summary>
        public void SetAccountDeleted(Account account, bool deleted, bool undoDelete, AsyncErrorHandler errorHandler, Action resultHandler)
        {
            this.setAccountDeletedCaller.CallAsync(new object[] {
                        account,
                        deleted,
                        undoDelete}, resultHandler, errorHandler, null);
        }

        /// <summary>
        /// Bare OrderType; untyped callback.
        /// </summary>
        public void UndeleteOrderType(OrderType orderType, AsyncErrorHandler errorHandler, Action resultHandler)
        {
            this.undeleteOrderTypeCaller.CallAsync(new object[] {
                        orderType}, resultHandler, errorHandler, null);
        }

        /// <summary>
        /// Bare PayInOutType; untyped callback.
        /// </summary>
        public void UndeletePayInOutType(PayInOutType payInOutType, AsyncErrorHandler errorHandler, Action resultHandler)
        {
            this.undeletePayInOutTypeCaller.CallAsync(new object[] {
                        payInOutType}, resultHandler, errorHandler, null);
        }

        /// <summary>
        /// The wrapped account and three nullable start-balance values precede the handlers.
        /// </summary>
        public void UpdateAccount(Brarovo.Framework.Data.ByValue<Account> account, Nullable<decimal> startBalanceSum, Nullable<System.DateTime> startBalanceDate, Nullable<bool> startBalanceChanged, AsyncErrorHandler errorHandler, Action resultHandler)
        {
            this.updateAccountCaller.CallAsync(new object[] {
                        account,
                        startBalanceSum,
                        startBalanceDate,
                        startBalanceChanged}, resultHandler, errorHandler, null);
        }

        /// <summary>
        /// Wrapped OrderType; untyped callback.
        /// </summary>
        public void UpdateOrderType(Brarovo.Framework.Data.ByValue<OrderType> orderType, AsyncErrorHandler errorHandler, Action resultHandler)
        {
            this.updateOrderTypeCaller.CallAsync(new object[] {
                        orderType}, resultHandler, errorHandler, null);
        }

        /// <summary>
        /// Wrapped PayInOutType; untyped callback.
        /// </summary>
        public void UpdatePayInOutType(Brarovo.Framework.Data.ByValue<PayInOutType> payInOutType, AsyncErrorHandler errorHandler, Action resultHandler)
        {
            this.updatePayInOutTypeCaller.CallAsync(new object[] {
                        payInOutType}, resultHandler, errorHandler, null);
        }

        /// <summary>
        /// Wrapped PaymentSystem; untyped callback.
        /// </summary>
        public void UpdatePaymentSystem(Brarovo.Framework.Data.ByValue<PaymentSystem> paymentSystem, AsyncErrorHandler errorHandler, Action resultHandler)
        {
            this.updatePaymentSystemCaller.CallAsync(new object[] {
                        paymentSystem}, resultHandler, errorHandler, null);
        }

        /// <summary>
        /// Wrapped payment type then LocalId; untyped callback.
        /// </summary>
        public void UpdatePaymentType(Brarovo.Framework.Data.ByValue<PaymentType> paymentType, Nullable<int> LocalId, AsyncErrorHandler errorHandler, Action resultHandler)
        {
            this.updatePaymentTypeCaller.CallAsync(new object[] {
                        paymentType,
                        LocalId}, resultHandler, errorHandler, null);
        }

        /// <summary>
        /// The account, then the update list, then the add list, before the handlers.
        /// </summary>
        public void UpdateRegisterRecords(Account account, List<AccountRegisterRecord> recordsToUpdate, List<AccountRegisterRecord> recordsToAdd, AsyncErrorHandler errorHandler, Action resultHandler)
        {
            this.updateRegisterRecordsCaller.CallAsync(new object[] {
                        account,
                        recordsToUpdate,
                        recordsToAdd}, resultHandler, errorHandler, null);
        }

        /// <summary>
        /// Last callback overload: the wrapped removal type and LocalId.
        /// </summary>
        public void UpdateRemovalType(Brarovo.Framework.Data.ByValue<RemovalType> removalType, Nullable<int> LocalId, AsyncErrorHandler errorHandler, Action resultHandler)
        {
            this.updateRemovalTypeCaller.CallAsync(new object[] {
                        removalType,
                        LocalId}, resultHandler, errorHandler, null);
        }

        /// <summary>
        /// Third entry style. Call returns a Task and passes asyncState through unchanged.
        /// requestTimeout defaults to null when omitted, since default for TimeSpan? is null.
        /// Operations without a typed result return Task&lt;object&gt;.
        /// </summary>
        public Task<object> AddOrderType(Brarovo.Framework.Data.ByValue<OrderType> orderType, object asyncState, TimeSpan? requestTimeout = default)
        {
            return this.addOrderTypeCaller.Call<object>(new object[]{ orderType}, asyncState, requestTimeout);
        }

        /// <summary>
        /// The same twelve values on one line. The parameter types are written DateTime? and Guid?,
        /// identical to the Nullable&lt;&gt; forms used in the other two groups.
        /// </summary>
        public Task<ICollection<AccountingTransaction>> AddPayInOrOutByDepartments(Account account, User counterAgentTo, PayInOutType payInOutType, DateTime? date, User counterAgent, Account corrAccount, Dictionary<DepartmentEntity, decimal> departmentSumMap, CashFlowCategory cashFlowCategory, Conception conception, Guid? payrollId, string cashOrderNumber, string comment, object asyncState, TimeSpan? requestTimeout = default)
        {
            return this.addPayInOrOutByDepartmentsCaller.Call<ICollection<AccountingTransaction>>(new object[]{ account, counterAgentTo, payInOutType, date, counterAgent, corrAccount, departmentSumMap, cashFlowCategory, conception, payrollId, cashOrderNumber, comment}, asyncState, requestTimeout);
        }

        /// <summary>
        /// The Task result is the Dictionary keyed by User; userPays leads the array.
        /// </summary>
        public Task<Dictionary<User, AccountingTransaction>> AddPayInOrOutForListEmployees(Dictionary<User, decimal> userPays, Account account, User counterAgentTo, PayInOutType payInOutType, DateTime? date, Account corrAccount, DepartmentEntity department, CashFlowCategory cashFlowCategory, Conception conception, Guid? payrollId, string cashOrderNumber, string comment, object asyncState, TimeSpan? requestTimeout = default)
        {
            return this.addPayInOrOutForListEmployeesCaller.Call<Dictionary<User, AccountingTransaction>>(new object[]{ userPays, account, counterAgentTo, payInOutType, date, corrAccount, department, cashFlowCategory, conception, payrollId, cashOrderNumber, comment}, asyncState, requestTimeout);
        }

        /// <summary>
        /// Wrapped PayInOutType, returned as Task&lt;object&gt;.
        /// </summary>
        public Task<object> AddPayInOutType(Brarovo.Framework.Data.ByValue<PayInOutType> payInOutType, object asyncState, TimeSpan? requestTimeout = default)
        {
            return this.addPayInOutTypeCaller.Call<object>(new object[]{ payInOutType}, asyncState, requestTimeout);
        }

        /// <summary>
        /// LocalId is int? here, the same type as the Nullable&lt;int&gt; registered in the
        /// constructor.
        /// </summary>
        public Task<object> AddPaymentType(Brarovo.Framework.Data.ByValue<PaymentType> paymentType, int? LocalId, object asyncState, TimeSpan? requestTimeout = default)
        {
            return this.addPaymentTypeCaller.Call<object>(new object[]{ paymentType, LocalId}, asyncState, requestTimeout);
        }

        /// <summary>
        /// Wrapped removal type and LocalId, returned as Task&lt;object&gt;.
        /// </summary>
        public Task<object> AddRemovalType(Brarovo.Framework.Data.ByValue<RemovalType> removalType, int? LocalId, object asyncState, TimeSpan? requestTimeout = default)
        {
            return this.addRemovalTypeCaller.Call<object>(new object[]{ removalType, LocalId}, asyncState, requestTimeout);
        }

        /// <summary>
        /// The only Task here typed to Account.
        /// </summary>
        public Task<Account> CreateAccount(Brarovo.Framework.Data.ByValue<Account> account, bool deleted, DateTime? openingDate, decimal? openingBalance, object asyncState, TimeSpan? requestTimeout = default)
        {
            return this.createAccountCaller.Call<Account>(new object[]{ account, deleted, openingDate, openingBalance}, asyncState, requestTimeout);
        }

        /// <summary>
        /// The list goes as one element; the result is Task&lt;object&gt;.
        /// </summary>
        public Task<object> CreateOrUpdatePaymentTypes(List<Brarovo.Framework.Data.ByValue<PaymentType>> paymentType, object asyncState, TimeSpan? requestTimeout = default)
        {
            return this.createOrUpdatePaymentTypesCaller.Call<object>(new object[]{ paymentType}, asyncState, requestTimeout);
        }

        /// <summary>
        /// Bare OrderType, returned as Task&lt;object&gt;.
        /// </summary>
        public Task<object> DeleteOrderType(OrderType orderType, object asyncState, TimeSpan? requestTimeout = default)
        {
            return this.deleteOrderTypeCaller.Call<object>(new object[]{ orderType}, asyncState, requestTimeout);
        }

        /// <summary>
        /// Bare PayInOutType, returned as Task&lt;object&gt;.
        /// </summary>
        public Task<object> DeletePayInOutType(PayInOutType payInOutType, object asyncState, TimeSpan? requestTimeout = default)
        {
            return this.deletePayInOutTypeCaller.Call<object>(new object[]{ payInOutType}, asyncState, requestTimeout);
        }

        /// <summary>
        /// Entity then delete flag, returned as Task&lt;object&gt;.
        /// </summary>
        public Task<object> DeletePaymentType(PaymentType paymentType, bool delete, object asyncState, TimeSpan? requestTimeout = default)
        {
            return this.deletePaymentTypeCaller.Call<object>(new object[]{ paymentType, delete}, asyncState, requestTimeout);
        }

        /// <summary>
        /// A nullable id, boxed to null when empty.
        /// </summary>
        public Task<object> DeleteRegisterRecord(Guid? id, object asyncState, TimeSpan? requestTimeout = default)
        {
            return this.deleteRegisterRecordCaller.Call<object>(new object[]{ id}, asyncState, requestTimeout);
        }

        /// <summary>
        /// The id set goes as one element.
        /// </summary>
        public Task<object> DeleteRegisterRecords(HashSet<Guid> records, object asyncState, TimeSpan? requestTimeout = default)
        {
            return this.deleteRegisterRecordsCaller.Call<object>(new object[]{ records}, asyncState, requestTimeout);
        }

        /// <summary>
        /// Entity then delete flag, the same as the payment type variant.
        /// </summary>
        public Task<object> DeleteRemovalType(RemovalType removalType, bool delete, object asyncState, TimeSpan? requestTimeout = default)
        {
            return this.deleteRemovalTypeCaller.Call<object>(new object[]{ removalType, delete}, asyncState, requestTimeout);
        }

        /// <summary>
        /// Task&lt;decimal?&gt;: an awaited result may be null.
        /// </summary>
        public Task<decimal?> GetAccountBalanceForCounteragent(DateTime? dateAt, Account account, User counteragent, object asyncState, TimeSpan? requestTimeout = default)
        {
            return this.getAccountBalanceForCounteragentCaller.Call<decimal?>(new object[]{ dateAt, account, counteragent}, asyncState, requestTimeout);
        }

        /// <summary>
        /// Task&lt;decimal?&gt; filtered by department instead of counteragent.
        /// </summary>
        public Task<decimal?> GetAccountBalanceForDepartment(DateTime? dateAt, Account account, DepartmentEntity department, object asyncState, TimeSpan? requestTimeout = default)
        {
            return this.getAccountBalanceForDepartmentCaller.Call<decimal?>(new object[]{ dateAt, account, department}, asyncState, requestTimeout);
        }

        /// <summary>
        /// Task&lt;decimal?&gt; with both filters, department before counteragent.
        /// </summary>
        public Task<decimal?> GetAccountBalanceForDepartmentAndCounteragent(DateTime? dateAt, Account account, DepartmentEntity department, User counteragent, object asyncState, TimeSpan? requestTimeout = default)
        {
            return this.getAccountBalanceForDepartmentAndCounteragentCaller.Call<decimal?>(new object[]{ dateAt, account, department, counteragent}, asyncState, requestTimeout);
        }

        /// <summary>
        /// The awaited result maps Account to decimal.
        /// </summary>
        public Task<Dictionary<Account, decimal>> GetAccountsBalanceForDepartments(DateTime? dateAt, List<DepartmentEntity> department, object asyncState, TimeSpan? requestTimeout = default)
        {
            return this.getAccountsBalanceForDepartmentsCaller.Call<Dictionary<Account, decimal>>(new object[]{ dateAt, department}, asyncState, requestTimeout);
        }

        /// <summary>
        /// The awaited result is the nested per-department dictionary.
        /// </summary>
        public Task<Dictionary<DepartmentEntity, Dictionary<Account, decimal>>> GetCashAccountsBalanceByDepartments(DateTime? dateAt, List<DepartmentEntity> departments, object asyncState, TimeSpan? requestTimeout = default)
        {
            return this.getCashAccountsBalanceByDepartmentsCaller.Call<Dictionary<DepartmentEntity, Dictionary<Account, decimal>>>(new object[]{ dateAt, departments}, asyncState, requestTimeout);
        }

        /// <summary>
        /// The awaited result is a nullable DateTime.
        /// </summary>
        public Task<DateTime?> GetLastAccountUpdate(Account account, User counteragent, object asyncState, TimeSpan? requestTimeout = default)
        {
            return this.getLastAccountUpdateCaller.Call<DateTime?>(new object[]{ account, counteragent}, asyncState, requestTimeout);
        }

        /// <summary>
        /// The awaited result is a List of AccountRecordList.
        /// </summary>
        public Task<List<AccountRecordList>> GetRegisterRecordLists(HashSet<Account> accounts, DateTime? dateFrom, DateTime? dateTo, HashSet<DepartmentEntity> departments, HashSet<Conception> conceptions, object asyncState, TimeSpan? requestTimeout = default)
        {
            return this.getRegisterRecordListsCaller.Call<List<AccountRecordList>>(new object[]{ accounts, dateFrom, dateTo, departments, conceptions}, asyncState, requestTimeout);
        }

        /// <summary>
        /// The awaited result is one AccountRecordList.
        /// </summary>
        public Task<AccountRecordList> GetRegisterRecordsByDepartments(Account account, DateTime? dateFrom, DateTime? dateTo, User counteragent, HashSet<DepartmentEntity> departments, object asyncState, TimeSpan? requestTimeout = default)
        {
            return this.getRegisterRecordsByDepartmentsCaller.Call<AccountRecordList>(new object[]{ account, dateFrom, dateTo, counteragent, departments}, asyncState, requestTimeout);
        }

        /// <summary>
        /// Payroll id first; the awaited result is one AccountRecordList.
        /// </summary>
        public Task<AccountRecordList> GetRegisterRecordsByPayroll(Guid? payrollId, ICollection<User> employees, object asyncState, TimeSpan? requestTimeout = default)
        {
            return this.getRegisterRecordsByPayrollCaller.Call<AccountRecordList>(new object[]{ payrollId, employees}, asyncState, requestTimeout);
        }

        /// <summary>
        /// The awaited result is a collection of AccountingTransaction.
        /// </summary>
        public Task<ICollection<AccountingTransaction>> GetTransactionsByDocumentId(Guid? documentId, object asyncState, TimeSpan? requestTimeout = default)
        {
            return this.getTransactionsByDocumentIdCaller.Call<ICollection<AccountingTransaction>>(new object[]{ documentId}, asyncState, requestTimeout);
        }

        /// <summary>
        /// Same result type as the document-id lookup, keyed by a list of ids.
        /// </summary>
        public Task<ICollection<AccountingTransaction>> GetTransactionsById(List<Guid> transactionIds, object asyncState, TimeSpan? requestTimeout = default)
        {
            return this.getTransactionsByIdCaller.Call<ICollection<AccountingTransaction>>(new object[]{ transactionIds}, asyncState, requestTimeout);
        }

        /// <summary>
        /// Four values, starting with the date range.
        /// </summary>
        public Task<AccountRecordList> GetVerificationActRecordList(DateTime? dateFrom, DateTime? dateTo, User counteragent, HashSet<DepartmentEntity> departments, object asyncState, TimeSpan? requestTimeout = default)
        {
            return this.getVerificationActRecordListCaller.Call<AccountRecordList>(new object[]{ dateFrom, dateTo, counteragent, departments}, asyncState, requestTimeout);
        }

        /// <summary>
        /// The statement list is packed as one element.
        /// </summary>
        public Task<object> ImportBankStatements(List<BankStatementTransaction> bankStatementTransaction, object asyncState, TimeSpan? requestTimeout = default)
        {
            return this.importBankStatementsCaller.Call<object>(new object[]{ bankStatementTransaction}, asyncState, requestTimeout);
        }

        /// <summary>
        /// deleted precedes undoDelete, the same as in the registration.
        /// </summary>
        public Task<object> SetAccountDeleted(Account account, bool deleted, bool undoDelete, object asyncState, TimeSpan? requestTimeout = default)
        {
            return this.setAccountDeletedCaller.Call<object>(new object[]{ account, deleted, undoDelete}, asyncState, requestTimeout);
        }

        /// <summary>
        /// Bare OrderType, returned as Task&lt;object&gt;.
        /// </summary>
        public Task<object> UndeleteOrderType(OrderType orderType, object asyncState, TimeSpan? requestTimeout = default)
        {
            return this.undeleteOrderTypeCaller.Call<object>(new object[]{ orderType}, asyncState, requestTimeout);
        }

        /// <summary>
        /// Bare PayInOutType, returned as Task&lt;object&gt;.
        /// </summary>
        public Task<object> UndeletePayInOutType(PayInOutType payInOutType, object asyncState, TimeSpan? requestTimeout = default)
        {
            return this.undeletePayInOutTypeCaller.Call<object>(new object[]{ payInOutType}, asyncState, requestTimeout);
        }

        /// <summary>
        /// startBalanceChanged is bool? here, the same as the registered Nullable&lt;bool&gt;.
        /// </summary>
        public Task<object> UpdateAccount(Brarovo.Framework.Data.ByValue<Account> account, decimal? startBalanceSum, DateTime? startBalanceDate, bool? startBalanceChanged, object asyncState, TimeSpan? requestTimeout = default)
        {
            return this.updateAccountCaller.Call<object>(new object[]{ account, startBalanceSum, startBalanceDate, startBalanceChanged}, asyncState, requestTimeout);
        }

        /// <summary>
        /// Wrapped OrderType, returned as Task&lt;object&gt;.
        /// </summary>
        public Task<object> UpdateOrderType(Brarovo.Framework.Data.ByValue<OrderType> orderType, object asyncState, TimeSpan? requestTimeout = default)
        {
            return this.updateOrderTypeCaller.Call<object>(new object[]{ orderType}, asyncState, requestTimeout);
        }

        /// <summary>
        /// Wrapped PayInOutType, returned as Task&lt;object&gt;.
        /// </summary>
        public Task<object> UpdatePayInOutType(Brarovo.Framework.Data.ByValue<PayInOutType> payInOutType, object asyncState, TimeSpan? requestTimeout = default)
        {
            return this.updatePayInOutTypeCaller.Call<object>(new object[]{ payInOutType}, asyncState, requestTimeout);
        }

        /// <summary>
        /// Wrapped PaymentSystem, returned as Task&lt;object&gt;.
        /// </summary>
        public Task<object> UpdatePaymentSystem(Brarovo.Framework.Data.ByValue<PaymentSystem> paymentSystem, object asyncState, TimeSpan? requestTimeout = default)
        {
            return this.updatePaymentSystemCaller.Call<object>(new object[]{ paymentSystem}, asyncState, requestTimeout);
        }

        /// <summary>
        /// Wrapped payment type then LocalId.
        /// </summary>
        public Task<object> UpdatePaymentType(Brarovo.Framework.Data.ByValue<PaymentType> paymentType, int? LocalId, object asyncState, TimeSpan? requestTimeout = default)
        {
            return this.updatePaymentTypeCaller.Call<object>(new object[]{ paymentType, LocalId}, asyncState, requestTimeout);
        }

        /// <summary>
        /// recordsToUpdate must come before recordsToAdd; both are lists of AccountRegisterRecord.
        /// </summary>
        public Task<object> UpdateRegisterRecords(Account account, List<AccountRegisterRecord> recordsToUpdate, List<AccountRegisterRecord> recordsToAdd, object asyncState, TimeSpan? requestTimeout = default)
        {
            return this.updateRegisterRecordsCaller.Call<object>(new object[]{ account, recordsToUpdate, recordsToAdd}, asyncState, requestTimeout);
        }

        /// <summary>
        /// Last Task overload: the wrapped removal type and LocalId, returned as
        /// Task&lt;object&gt;.
        /// </summary>
        public Task<object> UpdateRemovalType(Brarovo.Framework.Data.ByValue<RemovalType> removalType, int? LocalId, object asyncState, TimeSpan? requestTimeout = default)
        {
            return this.updateRemovalTypeCaller.Call<object>(new object[]{ removalType, LocalId}, asyncState, requestTimeout);
        }
    }
}
