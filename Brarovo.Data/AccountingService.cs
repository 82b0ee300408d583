using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Data.Linq;
using System.Xml.Serialization;
using Brarovo.Framework.Attributes;
using Brarovo.Framework.Attributes.JetBrains;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.Caching;
using Brarovo.Framework.Data;
using Brarovo.Framework.Data.Commands;
using Brarovo.Framework.Data.RpcClient;
using Brarovo.Framework.Linq;
using Brarovo.Framework.Serialization;
using Brarovo.Framework.Security;
using Brarovo.Framework.Serialization.Xml;
using Brarovo.Framework.Utils;
using IxteMex.Api;
using IxteMex.Api.Exceptions;


namespace Brarovo.Data
{
	#pragma warning disable 1591
	
	[GeneratedCode("XMLServicesGenerator", "2.0.0.0")]
	[ClientOf("/RpcServices/AccountingService")]
	internal class AccountingService : IAccountingService
	{
		internal AccountingService()
		{
			addOrderTypeCaller = new RemoteMethodCaller("accounts", "addOrderType");
			addOrderTypeCaller.AddArg("orderType", typeof(ByValue<OrderType>));
			
			addPayInOrOutByDepartmentsCaller = new RemoteMethodCaller("accounts", "addPayInOrOutByDepartments");
			addPayInOrOutByDepartmentsCaller.AddArg("account", typeof(Account));
			addPayInOrOutByDepartmentsCaller.AddArg("counterAgentTo", typeof(User));
			addPayInOrOutByDepartmentsCaller.AddArg("payInOutType", typeof(PayInOutType));
			addPayInOrOutByDepartmentsCaller.AddArg("date", typeof(DateTime?));
			addPayInOrOutByDepartmentsCaller.AddArg("counterAgent", typeof(User));
			addPayInOrOutByDepartmentsCaller.AddArg("corrAccount", typeof(Account));
			addPayInOrOutByDepartmentsCaller.AddArg("departmentSumMap", typeof(Dictionary<DepartmentEntity, decimal>));
			addPayInOrOutByDepartmentsCaller.AddArg("cashFlowCategory", typeof(CashFlowCategory));
			addPayInOrOutByDepartmentsCaller.AddArg("conception", typeof(Conception));
			addPayInOrOutByDepartmentsCaller.AddArg("payrollId", typeof(Guid?));
			addPayInOrOutByDepartmentsCaller.AddArg("cashOrderNumber", typeof(string));
			addPayInOrOutByDepartmentsCaller.AddArg("comment", typeof(string));
			
			addPayInOrOutForListEmployeesCaller = new RemoteMethodCaller("accounts", "addPayInOrOutForListEmployees");
			addPayInOrOutForListEmployeesCaller.AddArg("userPays", typeof(Dictionary<User, decimal>));
			addPayInOrOutForListEmployeesCaller.AddArg("account", typeof(Account));
			addPayInOrOutForListEmployeesCaller.AddArg("counterAgentTo", typeof(User));
			addPayInOrOutForListEmployeesCaller.AddArg("payInOutType", typeof(PayInOutType));
			addPayInOrOutForListEmployeesCaller.AddArg("date", typeof(DateTime?));
			addPayInOrOutForListEmployeesCaller.AddArg("corrAccount", typeof(Account));
			addPayInOrOutForListEmployeesCaller.AddArg("department", typeof(DepartmentEntity));
			addPayInOrOutForListEmployeesCaller.AddArg("cashFlowCategory", typeof(CashFlowCategory));
			addPayInOrOutForListEmployeesCaller.AddArg("conception", typeof(Conception));
			addPayInOrOutForListEmployeesCaller.AddArg("payrollId", typeof(Guid?));
			addPayInOrOutForListEmployeesCaller.AddArg("cashOrderNumber", typeof(string));
			addPayInOrOutForListEmployeesCaller.AddArg("comment", typeof(string));
			
			addPayInOutTypeCaller = new RemoteMethodCaller("accounts", "addPayInOutType");
			addPayInOutTypeCaller.AddArg("payInOutType", typeof(ByValue<PayInOutType>));
			
			addPaymentTypeCaller = new RemoteMethodCaller("accounts", "addPaymentType");
			addPaymentTypeCaller.AddArg("paymentType", typeof(ByValue<PaymentType>));
			addPaymentTypeCaller.AddArg("LocalId", typeof(int?));
			
			addRemovalTypeCaller = new RemoteMethodCaller("accounts", "addRemovalType");
			addRemovalTypeCaller.AddArg("removalType", typeof(ByValue<RemovalType>));
			addRemovalTypeCaller.AddArg("LocalId", typeof(int?));
			
			createAccountCaller = new RemoteMethodCaller("accounts", "createAccount");
			createAccountCaller.AddArg("account", typeof(ByValue<Account>));
			createAccountCaller.AddArg("deleted", typeof(bool));
			createAccountCaller.AddArg("openingDate", typeof(DateTime?));
			createAccountCaller.AddArg("openingBalance", typeof(decimal?));
			
			createOrUpdatePaymentTypesCaller = new RemoteMethodCaller("accounts", "createOrUpdatePaymentTypes");
			createOrUpdatePaymentTypesCaller.AddArg("paymentType", typeof(List<ByValue<PaymentType>>));
			
			deleteOrderTypeCaller = new RemoteMethodCaller("accounts", "deleteOrderType");
			deleteOrderTypeCaller.AddArg("orderType", typeof(OrderType));
			
			deletePayInOutTypeCaller = new RemoteMethodCaller("accounts", "deletePayInOutType");
			deletePayInOutTypeCaller.AddArg("payInOutType", typeof(PayInOutType));
			
			deletePaymentTypeCaller = new RemoteMethodCaller("accounts", "deletePaymentType");
			deletePaymentTypeCaller.AddArg("paymentType", typeof(PaymentType));
			deletePaymentTypeCaller.AddArg("delete", typeof(bool));
			
			deleteRegisterRecordCaller = new RemoteMethodCaller("accounts", "deleteRegisterRecord");
			deleteRegisterRecordCaller.AddArg("id", typeof(Guid?));
			
			deleteRegisterRecordsCaller = new RemoteMethodCaller("accounts", "deleteRegisterRecords");
			deleteRegisterRecordsCaller.AddArg("records", typeof(HashSet<Guid>));
			
			deleteRemovalTypeCaller = new RemoteMethodCaller("accounts", "deleteRemovalType");
			deleteRemovalTypeCaller.AddArg("removalType", typeof(RemovalType));
			deleteRemovalTypeCaller.AddArg("delete", typeof(bool));
			
			getAccountBalanceForCounteragentCaller = new RemoteMethodCaller("accounts", "getAccountBalanceForCounteragent");
			getAccountBalanceForCounteragentCaller.AddArg("dateAt", typeof(DateTime?));
			getAccountBalanceForCounteragentCaller.AddArg("account", typeof(Account));
			getAccountBalanceForCounteragentCaller.AddArg("counteragent", typeof(User));
			
			getAccountBalanceForDepartmentCaller = new RemoteMethodCaller("accounts", "getAccountBalanceForDepartment");
			getAccountBalanceForDepartmentCaller.AddArg("dateAt", typeof(DateTime?));
			getAccountBalanceForDepartmentCaller.AddArg("account", typeof(Account));
			getAccountBalanceForDepartmentCaller.AddArg("department", typeof(DepartmentEntity));
			
			getAccountBalanceForDepartmentAndCounteragentCaller = new RemoteMethodCaller("accounts", "getAccountBalanceForDepartmentAndCounteragent");
			getAccountBalanceForDepartmentAndCounteragentCaller.AddArg("dateAt", typeof(DateTime?));
			getAccountBalanceForDepartmentAndCounteragentCaller.AddArg("account", typeof(Account));
			getAccountBalanceForDepartmentAndCounteragentCaller.AddArg("department", typeof(DepartmentEntity));
			getAccountBalanceForDepartmentAndCounteragentCaller.AddArg("counteragent", typeof(User));
			
			getAccountsBalanceForDepartmentsCaller = new RemoteMethodCaller("accounts", "getAccountsBalanceForDepartments");
			getAccountsBalanceForDepartmentsCaller.AddArg("dateAt", typeof(DateTime?));
			getAccountsBalanceForDepartmentsCaller.AddArg("department", typeof(List<DepartmentEntity>));
			
			getCashAccountsBalanceByDepartmentsCaller = new RemoteMethodCaller("accounts", "getCashAccountsBalanceByDepartments");
			getCashAccountsBalanceByDepartmentsCaller.AddArg("dateAt", typeof(DateTime?));
			getCashAccountsBalanceByDepartmentsCaller.AddArg("departments", typeof(List<DepartmentEntity>));
			
			getLastAccountUpdateCaller = new RemoteMethodCaller("accounts", "getLastAccountUpdate");
			getLastAccountUpdateCaller.AddArg("account", typeof(Account));
			getLastAccountUpdateCaller.AddArg("counteragent", typeof(User));
			
			getRegisterRecordListsCaller = new RemoteMethodCaller("accounts", "getRegisterRecordLists");
			getRegisterRecordListsCaller.AddArg("accounts", typeof(HashSet<Account>));
			getRegisterRecordListsCaller.AddArg("dateFrom", typeof(DateTime?));
			getRegisterRecordListsCaller.AddArg("dateTo", typeof(DateTime?));
			getRegisterRecordListsCaller.AddArg("departments", typeof(HashSet<DepartmentEntity>));
			getRegisterRecordListsCaller.AddArg("conceptions", typeof(HashSet<Conception>));
			
			getRegisterRecordsByDepartmentsCaller = new RemoteMethodCaller("accounts", "getRegisterRecordsByDepartments");
			getRegisterRecordsByDepartmentsCaller.AddArg("account", typeof(Account));
			getRegisterRecordsByDepartmentsCaller.AddArg("dateFrom", typeof(DateTime?));
			getRegisterRecordsByDepartmentsCaller.AddArg("dateTo", typeof(DateTime?));
			getRegisterRecordsByDepartmentsCaller.AddArg("counteragent", typeof(User));
			getRegisterRecordsByDepartmentsCaller.AddArg("departments", typeof(HashSet<DepartmentEntity>));
			
			getRegisterRecordsByPayrollCaller = new RemoteMethodCaller("accounts", "getRegisterRecordsByPayroll");
			getRegisterRecordsByPayrollCaller.AddArg("payrollId", typeof(Guid?));
			getRegisterRecordsByPayrollCaller.AddArg("employees", typeof(ICollection<User>));
			
			getTransactionsByDocumentIdCaller = new RemoteMethodCaller("accounts", "getTransactionsByDocumentId");
			getTransactionsByDocumentIdCaller.AddArg("documentId", typeof(Guid?));
			
			getTransactionsByIdCaller = new RemoteMethodCaller("accounts", "getTransactionsById");
			getTransactionsByIdCaller.AddArg("transactionIds", typeof(List<Guid>));
			
			getVerificationActRecordListCaller = new RemoteMethodCaller("accounts", "getVerificationActRecordList");
			getVerificationActRecordListCaller.AddArg("dateFrom", typeof(DateTime?));
			getVerificationActRecordListCaller.AddArg("dateTo", typeof(DateTime?));
			getVerificationActRecordListCaller.AddArg("counteragent", typeof(User));
			getVerificationActRecordListCaller.AddArg("departments", typeof(HashSet<DepartmentEntity>));
			
			importBankStatementsCaller = new RemoteMethodCaller("accounts", "importBankStatements");
			importBankStatementsCaller.AddArg("bankStatementTransaction", typeof(List<BankStatementTransaction>));
			
			setAccountDeletedCaller = new RemoteMethodCaller("accounts", "setAccountDeleted");
			setAccountDeletedCaller.AddArg("account", typeof(Account));
			setAccountDeletedCaller.AddArg("deleted", typeof(bool));
			setAccountDeletedCaller.AddArg("undoDelete", typeof(bool));
			
			undeleteOrderTypeCaller = new RemoteMethodCaller("accounts", "undeleteOrderType");
			undeleteOrderTypeCaller.AddArg("orderType", typeof(OrderType));
			
			undeletePayInOutTypeCaller = new RemoteMethodCaller("accounts", "undeletePayInOutType");
			undeletePayInOutTypeCaller.AddArg("payInOutType", typeof(PayInOutType));
			
			updateAccountCaller = new RemoteMethodCaller("accounts", "updateAccount");
			updateAccountCaller.AddArg("account", typeof(ByValue<Account>));
			updateAccountCaller.AddArg("startBalanceSum", typeof(decimal?));
			updateAccountCaller.AddArg("startBalanceDate", typeof(DateTime?));
			updateAccountCaller.AddArg("startBalanceChanged", typeof(bool?));
			
			updateOrderTypeCaller = new RemoteMethodCaller("accounts", "updateOrderType");
			updateOrderTypeCaller.AddArg("orderType", typeof(ByValue<OrderType>));
			
			updatePayInOutTypeCaller = new RemoteMethodCaller("accounts", "updatePayInOutType");
			updatePayInOutTypeCaller.AddArg("payInOutType", typeof(ByValue<PayInOutType>));
			
			updatePaymentSystemCaller = new RemoteMethodCaller("accounts", "updatePaymentSystem");
			updatePaymentSystemCaller.AddArg("paymentSystem", typeof(ByValue<PaymentSystem>));
			
			updatePaymentTypeCaller = new RemoteMethodCaller("accounts", "updatePaymentType");
			updatePaymentTypeCaller.AddArg("paymentType", typeof(ByValue<PaymentType>));
			updatePaymentTypeCaller.AddArg("LocalId", typeof(int?));
			
			updateRegisterRecordsCaller = new RemoteMethodCaller("accounts", "updateRegisterRecords");
			updateRegisterRecordsCaller.AddArg("account", typeof(Account));
			updateRegisterRecordsCaller.AddArg("recordsToUpdate", typeof(List<AccountRegisterRecord>));
			updateRegisterRecordsCaller.AddArg("recordsToAdd", typeof(List<AccountRegisterRecord>));
			
			updateRemovalTypeCaller = new RemoteMethodCaller("accounts", "updateRemovalType");
			updateRemovalTypeCaller.AddArg("removalType", typeof(ByValue<RemovalType>));
			updateRemovalTypeCaller.AddArg("LocalId", typeof(int?));
		}
		
		public IServiceMethodCall<Object> AddOrderType(ByValue<OrderType> orderType)
		{
			return addOrderTypeCaller.CreateCall<Object>(new object[] { orderType });
		}
		
		public IServiceMethodCall<ICollection<AccountingTransaction>> AddPayInOrOutByDepartments(Account account, User counterAgentTo, PayInOutType payInOutType, DateTime? date, User counterAgent, Account corrAccount, Dictionary<DepartmentEntity, decimal> departmentSumMap, CashFlowCategory cashFlowCategory, Conception conception, Guid? payrollId, string cashOrderNumber, string comment)
		{
			return addPayInOrOutByDepartmentsCaller.CreateCall<ICollection<AccountingTransaction>>(new object[] { account, counterAgentTo, payInOutType, date, counterAgent, corrAccount, departmentSumMap, cashFlowCategory, conception, payrollId, cashOrderNumber, comment });
		}
		
		public IServiceMethodCall<Dictionary<User, AccountingTransaction>> AddPayInOrOutForListEmployees(Dictionary<User, decimal> userPays, Account account, User counterAgentTo, PayInOutType payInOutType, DateTime? date, Account corrAccount, DepartmentEntity department, CashFlowCategory cashFlowCategory, Conception conception, Guid? payrollId, string cashOrderNumber, string comment)
		{
			return addPayInOrOutForListEmployeesCaller.CreateCall<Dictionary<User, AccountingTransaction>>(new object[] { userPays, account, counterAgentTo, payInOutType, date, corrAccount, department, cashFlowCategory, conception, payrollId, cashOrderNumber, comment });
		}
		
		public IServiceMethodCall<Object> AddPayInOutType(ByValue<PayInOutType> payInOutType)
		{
			return addPayInOutTypeCaller.CreateCall<Object>(new object[] { payInOutType });
		}
		
		public IServiceMethodCall<Object> AddPaymentType(ByValue<PaymentType> paymentType, int? LocalId)
		{
			return addPaymentTypeCaller.CreateCall<Object>(new object[] { paymentType, LocalId });
		}
		
		public IServiceMethodCall<Object> AddRemovalType(ByValue<RemovalType> removalType, int? LocalId)
		{
			return addRemovalTypeCaller.CreateCall<Object>(new object[] { removalType, LocalId });
		}
		
		public IServiceMethodCall<Account> CreateAccount(ByValue<Account> account, bool deleted, DateTime? openingDate, decimal? openingBalance)
		{
			return createAccountCaller.CreateCall<Account>(new object[] { account, deleted, openingDate, openingBalance });
		}
		
		public IServiceMethodCall<Object> CreateOrUpdatePaymentTypes(List<ByValue<PaymentType>> paymentType)
		{
			return createOrUpdatePaymentTypesCaller.CreateCall<Object>(new object[] { paymentType });
		}
		
		public IServiceMethodCall<Object> DeleteOrderType(OrderType orderType)
		{
			return deleteOrderTypeCaller.CreateCall<Object>(new object[] { orderType });
		}
		
		public IServiceMethodCall<Object> DeletePayInOutType(PayInOutType payInOutType)
		{
			return deletePayInOutTypeCaller.CreateCall<Object>(new object[] { payInOutType });
		}
		
		public IServiceMethodCall<Object> DeletePaymentType(PaymentType paymentType, bool delete)
		{
			return deletePaymentTypeCaller.CreateCall<Object>(new object[] { paymentType, delete });
		}
		
		public IServiceMethodCall<Object> DeleteRegisterRecord(Guid? id)
		{
			return deleteRegisterRecordCaller.CreateCall<Object>(new object[] { id });
		}
		
		public IServiceMethodCall<Object> DeleteRegisterRecords(HashSet<Guid> records)
		{
			return deleteRegisterRecordsCaller.CreateCall<Object>(new object[] { records });
		}
		
		public IServiceMethodCall<Object> DeleteRemovalType(RemovalType removalType, bool delete)
		{
			return deleteRemovalTypeCaller.CreateCall<Object>(new object[] { removalType, delete });
		}
		
		public IServiceMethodCall<decimal?> GetAccountBalanceForCounteragent(DateTime? dateAt, Account account, User counteragent)
		{
			return getAccountBalanceForCounteragentCaller.CreateCall<decimal?>(new object[] { dateAt, account, counteragent });
		}
		
		public IServiceMethodCall<decimal?> GetAccountBalanceForDepartment(DateTime? dateAt, Account account, DepartmentEntity department)
		{
			return getAccountBalanceForDepartmentCaller.CreateCall<decimal?>(new object[] { dateAt, account, department });
		}
		
		public IServiceMethodCall<decimal?> GetAccountBalanceForDepartmentAndCounteragent(DateTime? dateAt, Account account, DepartmentEntity department, User counteragent)
		{
			return getAccountBalanceForDepartmentAndCounteragentCaller.CreateCall<decimal?>(new object[] { dateAt, account, department, counteragent });
		}
		
		public IServiceMethodCall<Dictionary<Account, decimal>> GetAccountsBalanceForDepartments(DateTime? dateAt, List<DepartmentEntity> department)
		{
			return getAccountsBalanceForDepartmentsCaller.CreateCall<Dictionary<Account, decimal>>(new object[] { dateAt, department });
		}
		
		public IServiceMethodCall<Dictionary<DepartmentEntity, Dictionary<Account, decimal>>> GetCashAccountsBalanceByDepartments(DateTime? dateAt, List<DepartmentEntity> departments)
		{
			return getCashAccountsBalanceByDepartmentsCaller.CreateCall<Dictionary<DepartmentEntity, Dictionary<Account, decimal>>>(new object[] { dateAt, departments });
		}
		
		public IServiceMethodCall<DateTime?> GetLastAccountUpdate(Account account, User counteragent)
		{
			return getLastAccountUpdateCaller.CreateCall<DateTime?>(new object[] { account, counteragent });
		}
		
		public IServiceMethodCall<List<AccountRecordList>> GetRegisterRecordLists(HashSet<Account> accounts, DateTime? dateFrom, DateTime? dateTo, HashSet<DepartmentEntity> departments, HashSet<Conception> conceptions)
		{
			return getRegisterRecordListsCaller.CreateCall<List<AccountRecordList>>(new object[] { accounts, dateFrom, dateTo, departments, conceptions });
		}
		
		public IServiceMethodCall<AccountRecordList> GetRegisterRecordsByDepartments(Account account, DateTime? dateFrom, DateTime? dateTo, User counteragent, HashSet<DepartmentEntity> departments)
		{
			return getRegisterRecordsByDepartmentsCaller.CreateCall<AccountRecordList>(new object[] { account, dateFrom, dateTo, counteragent, departments });
		}
		
		public IServiceMethodCall<AccountRecordList> GetRegisterRecordsByPayroll(Guid? payrollId, ICollection<User> employees)
		{
			return getRegisterRecordsByPayrollCaller.CreateCall<AccountRecordList>(new object[] { payrollId, employees });
		}
		
		public IServiceMethodCall<ICollection<AccountingTransaction>> GetTransactionsByDocumentId(Guid? documentId)
		{
			return getTransactionsByDocumentIdCaller.CreateCall<ICollection<AccountingTransaction>>(new object[] { documentId });
		}
		
		public IServiceMethodCall<ICollection<AccountingTransaction>> GetTransactionsById(List<Guid> transactionIds)
		{
			return getTransactionsByIdCaller.CreateCall<ICollection<AccountingTransaction>>(new object[] { transactionIds });
		}
		
		public IServiceMethodCall<AccountRecordList> GetVerificationActRecordList(DateTime? dateFrom, DateTime? dateTo, User counteragent, HashSet<DepartmentEntity> departments)
		{
			return getVerificationActRecordListCaller.CreateCall<AccountRecordList>(new object[] { dateFrom, dateTo, counteragent, departments });
		}
		
		public IServiceMethodCall<Object> ImportBankStatements(List<BankStatementTransaction> bankStatementTransaction)
		{
			return importBankStatementsCaller.CreateCall<Object>(new object[] { bankStatementTransaction });
		}
		
		public IServiceMethodCall<Object> SetAccountDeleted(Account account, bool deleted, bool undoDelete)
		{
			return setAccountDeletedCaller.CreateCall<Object>(new object[] { account, deleted, undoDelete });
		}
		
		public IServiceMethodCall<Object> UndeleteOrderType(OrderType orderType)
		{
			return undeleteOrderTypeCaller.CreateCall<Object>(new object[] { orderType });
		}
		
		public IServiceMethodCall<Object> UndeletePayInOutType(PayInOutType payInOutType)
		{
			return undeletePayInOutTypeCaller.CreateCall<Object>(new object[] { payInOutType });
		}
		
		public IServiceMethodCall<Object> UpdateAccount(ByValue<Account> account, decimal? startBalanceSum, DateTime? startBalanceDate, bool? startBalanceChanged)
		{
			return updateAccountCaller.CreateCall<Object>(new object[] { account, startBalanceSum, startBalanceDate, startBalanceChanged });
		}
		
		public IServiceMethodCall<Object> UpdateOrderType(ByValue<OrderType> orderType)
		{
			return updateOrderTypeCaller.CreateCall<Object>(new object[] { orderType });
		}
		
		public IServiceMethodCall<Object> UpdatePayInOutType(ByValue<PayInOutType> payInOutType)
		{
			return updatePayInOutTypeCaller.CreateCall<Object>(new object[] { payInOutType });
		}
		
		public IServiceMethodCall<Object> UpdatePaymentSystem(ByValue<PaymentSystem> paymentSystem)
		{
			return updatePaymentSystemCaller.CreateCall<Object>(new object[] { paymentSystem });
		}
		
		public IServiceMethodCall<Object> UpdatePaymentType(ByValue<PaymentType> paymentType, int? LocalId)
		{
			return updatePaymentTypeCaller.CreateCall<Object>(new object[] { paymentType, LocalId });
		}
		
		public IServiceMethodCall<Object> UpdateRegisterRecords(Account account, List<AccountRegisterRecord> recordsToUpdate, List<AccountRegisterRecord> recordsToAdd)
		{
			return updateRegisterRecordsCaller.CreateCall<Object>(new object[] { account, recordsToUpdate, recordsToAdd });
		}
		
		public IServiceMethodCall<Object> UpdateRemovalType(ByValue<RemovalType> removalType, int? LocalId)
		{
			return updateRemovalTypeCaller.CreateCall<Object>(new object[] { removalType, LocalId });
		}
		
		public void AddOrderType(ByValue<OrderType> orderType, AsyncErrorHandler errorHandler, Action resultHandler)
		{
			addOrderTypeCaller.CallAsync(new object[] { orderType }, resultHandler, errorHandler);
		}
		
		public void AddPayInOrOutByDepartments(Account account, User counterAgentTo, PayInOutType payInOutType, DateTime? date, User counterAgent, Account corrAccount, Dictionary<DepartmentEntity, decimal> departmentSumMap, CashFlowCategory cashFlowCategory, Conception conception, Guid? payrollId, string cashOrderNumber, string comment, AsyncErrorHandler errorHandler, Action<ICollection<AccountingTransaction>> resultHandler)
		{
			addPayInOrOutByDepartmentsCaller.CallAsync<ICollection<AccountingTransaction>>(new object[] { account, counterAgentTo, payInOutType, date, counterAgent, corrAccount, departmentSumMap, cashFlowCategory, conception, payrollId, cashOrderNumber, comment }, resultHandler, errorHandler);
		}
		
		public void AddPayInOrOutForListEmployees(Dictionary<User, decimal> userPays, Account account, User counterAgentTo, PayInOutType payInOutType, DateTime? date, Account corrAccount, DepartmentEntity department, CashFlowCategory cashFlowCategory, Conception conception, Guid? payrollId, string cashOrderNumber, string comment, AsyncErrorHandler errorHandler, Action<Dictionary<User, AccountingTransaction>> resultHandler)
		{
			addPayInOrOutForListEmployeesCaller.CallAsync<Dictionary<User, AccountingTransaction>>(new object[] { userPays, account, counterAgentTo, payInOutType, date, corrAccount, department, cashFlowCategory, conception, payrollId, cashOrderNumber, comment }, resultHandler, errorHandler);
		}
		
		public void AddPayInOutType(ByValue<PayInOutType> payInOutType, AsyncErrorHandler errorHandler, Action resultHandler)
		{
			addPayInOutTypeCaller.CallAsync(new object[] { payInOutType }, resultHandler, errorHandler);
		}
		
		public void AddPaymentType(ByValue<PaymentType> paymentType, int? LocalId, AsyncErrorHandler errorHandler, Action resultHandler)
		{
			addPaymentTypeCaller.CallAsync(new object[] { paymentType, LocalId }, resultHandler, errorHandler);
		}
		
		public void AddRemovalType(ByValue<RemovalType> removalType, int? LocalId, AsyncErrorHandler errorHandler, Action resultHandler)
		{
			addRemovalTypeCaller.CallAsync(new object[] { removalType, LocalId }, resultHandler, errorHandler);
		}
		
		public void CreateAccount(ByValue<Account> account, bool deleted, DateTime? openingDate, decimal? openingBalance, AsyncErrorHandler errorHandler, Action<Account> resultHandler)
		{
			createAccountCaller.CallAsync<Account>(new object[] { account, deleted, openingDate, openingBalance }, resultHandler, errorHandler);
		}
		
		public void CreateOrUpdatePaymentTypes(List<ByValue<PaymentType>> paymentType, AsyncErrorHandler errorHandler, Action resultHandler)
		{
			createOrUpdatePaymentTypesCaller.CallAsync(new object[] { paymentType }, resultHandler, errorHandler);
		}
		
		public void DeleteOrderType(OrderType orderType, AsyncErrorHandler errorHandler, Action resultHandler)
		{
			deleteOrderTypeCaller.CallAsync(new object[] { orderType }, resultHandler, errorHandler);
		}
		
		public void DeletePayInOutType(PayInOutType payInOutType, AsyncErrorHandler errorHandler, Action resultHandler)
		{
			deletePayInOutTypeCaller.CallAsync(new object[] { payInOutType }, resultHandler, errorHandler);
		}
		
		public void DeletePaymentType(PaymentType paymentType, bool delete, AsyncErrorHandler errorHandler, Action resultHandler)
		{
			deletePaymentTypeCaller.CallAsync(new object[] { paymentType, delete }, resultHandler, errorHandler);
		}
		
		public void DeleteRegisterRecord(Guid? id, AsyncErrorHandler errorHandler, Action resultHandler)
		{
			deleteRegisterRecordCaller.CallAsync(new object[] { id }, resultHandler, errorHandler);
		}
		
		public void DeleteRegisterRecords(HashSet<Guid> records, AsyncErrorHandler errorHandler, Action resultHandler)
		{
			deleteRegisterRecordsCaller.CallAsync(new object[] { records }, resultHandler, errorHandler);
		}
		
		public void DeleteRemovalType(RemovalType removalType, bool delete, AsyncErrorHandler errorHandler, Action resultHandler)
		{
			deleteRemovalTypeCaller.CallAsync(new object[] { removalType, delete }, resultHandler, errorHandler);
		}
		
		public void GetAccountBalanceForCounteragent(DateTime? dateAt, Account account, User counteragent, AsyncErrorHandler errorHandler, Action<decimal?> resultHandler)
		{
			getAccountBalanceForCounteragentCaller.CallAsync<decimal?>(new object[] { dateAt, account, counteragent }, resultHandler, errorHandler);
		}
		
		public void GetAccountBalanceForDepartment(DateTime? dateAt, Account account, DepartmentEntity department, AsyncErrorHandler errorHandler, Action<decimal?> resultHandler)
		{
			getAccountBalanceForDepartmentCaller.CallAsync<decimal?>(new object[] { dateAt, account, department }, resultHandler, errorHandler);
		}
		
		public void GetAccountBalanceForDepartmentAndCounteragent(DateTime? dateAt, Account account, DepartmentEntity department, User counteragent, AsyncErrorHandler errorHandler, Action<decimal?> resultHandler)
		{
			getAccountBalanceForDepartmentAndCounteragentCaller.CallAsync<decimal?>(new object[] { dateAt, account, department, counteragent }, resultHandler, errorHandler);
		}
		
		public void GetAccountsBalanceForDepartments(DateTime? dateAt, List<DepartmentEntity> department, AsyncErrorHandler errorHandler, Action<Dictionary<Account, decimal>> resultHandler)
		{
			getAccountsBalanceForDepartmentsCaller.CallAsync<Dictionary<Account, decimal>>(new object[] { dateAt, department }, resultHandler, errorHandler);
		}
		
		public void GetCashAccountsBalanceByDepartments(DateTime? dateAt, List<DepartmentEntity> departments, AsyncErrorHandler errorHandler, Action<Dictionary<DepartmentEntity, Dictionary<Account, decimal>>> resultHandler)
		{
			getCashAccountsBalanceByDepartmentsCaller.CallAsync<Dictionary<DepartmentEntity, Dictionary<Account, decimal>>>(new object[] { dateAt, departments }, resultHandler, errorHandler);
		}
		
		public void GetLastAccountUpdate(Account account, User counteragent, AsyncErrorHandler errorHandler, Action<DateTime?> resultHandler)
		{
			getLastAccountUpdateCaller.CallAsync<DateTime?>(new object[] { account, counteragent }, resultHandler, errorHandler);
		}
		
		public void GetRegisterRecordLists(HashSet<Account> accounts, DateTime? dateFrom, DateTime? dateTo, HashSet<DepartmentEntity> departments, HashSet<Conception> conceptions, AsyncErrorHandler errorHandler, Action<List<AccountRecordList>> resultHandler)
		{
			getRegisterRecordListsCaller.CallAsync<List<AccountRecordList>>(new object[] { accounts, dateFrom, dateTo, departments, conceptions }, resultHandler, errorHandler);
		}
		
		public void GetRegisterRecordsByDepartments(Account account, DateTime? dateFrom, DateTime? dateTo, User counteragent, HashSet<DepartmentEntity> departments, AsyncErrorHandler errorHandler, Action<AccountRecordList> resultHandler)
		{
			getRegisterRecordsByDepartmentsCaller.CallAsync<AccountRecordList>(new object[] { account, dateFrom, dateTo, counteragent, departments }, resultHandler, errorHandler);
		}
		
		public void GetRegisterRecordsByPayroll(Guid? payrollId, ICollection<User> employees, AsyncErrorHandler errorHandler, Action<AccountRecordList> resultHandler)
		{
			getRegisterRecordsByPayrollCaller.CallAsync<AccountRecordList>(new object[] { payrollId, employees }, resultHandler, errorHandler);
		}
		
		public void GetTransactionsByDocumentId(Guid? documentId, AsyncErrorHandler errorHandler, Action<ICollection<AccountingTransaction>> resultHandler)
		{
			getTransactionsByDocumentIdCaller.CallAsync<ICollection<AccountingTransaction>>(new object[] { documentId }, resultHandler, errorHandler);
		}
		
		public void GetTransactionsById(List<Guid> transactionIds, AsyncErrorHandler errorHandler, Action<ICollection<AccountingTransaction>> resultHandler)
		{
			getTransactionsByIdCaller.CallAsync<ICollection<AccountingTransaction>>(new object[] { transactionIds }, resultHandler, errorHandler);
		}
		
		public void GetVerificationActRecordList(DateTime? dateFrom, DateTime? dateTo, User counteragent, HashSet<DepartmentEntity> departments, AsyncErrorHandler errorHandler, Action<AccountRecordList> resultHandler)
		{
			getVerificationActRecordListCaller.CallAsync<AccountRecordList>(new object[] { dateFrom, dateTo, counteragent, departments }, resultHandler, errorHandler);
		}
		
		public void ImportBankStatements(List<BankStatementTransaction> bankStatementTransaction, AsyncErrorHandler errorHandler, Action resultHandler)
		{
			importBankStatementsCaller.CallAsync(new object[] { bankStatementTransaction }, resultHandler, errorHandler);
		}
		
		public void SetAccountDeleted(Account account, bool deleted, bool undoDelete, AsyncErrorHandler errorHandler, Action resultHandler)
		{
			setAccountDeletedCaller.CallAsync(new object[] { account, deleted, undoDelete }, resultHandler, errorHandler);
		}
		
		public void UndeleteOrderType(OrderType orderType, AsyncErrorHandler errorHandler, Action resultHandler)
		{
			undeleteOrderTypeCaller.CallAsync(new object[] { orderType }, resultHandler, errorHandler);
		}
		
		public void UndeletePayInOutType(PayInOutType payInOutType, AsyncErrorHandler errorHandler, Action resultHandler)
		{
			undeletePayInOutTypeCaller.CallAsync(new object[] { payInOutType }, resultHandler, errorHandler);
		}
		
		public void UpdateAccount(ByValue<Account> account, decimal? startBalanceSum, DateTime? startBalanceDate, bool? startBalanceChanged, AsyncErrorHandler errorHandler, Action resultHandler)
		{
			updateAccountCaller.CallAsync(new object[] { account, startBalanceSum, startBalanceDate, startBalanceChanged }, resultHandler, errorHandler);
		}
		
		public void UpdateOrderType(ByValue<OrderType> orderType, AsyncErrorHandler errorHandler, Action resultHandler)
		{
			updateOrderTypeCaller.CallAsync(new object[] { orderType }, resultHandler, errorHandler);
		}
		
		public void UpdatePayInOutType(ByValue<PayInOutType> payInOutType, AsyncErrorHandler errorHandler, Action resultHandler)
		{
			updatePayInOutTypeCaller.CallAsync(new object[] { payInOutType }, resultHandler, errorHandler);
		}
		
		public void UpdatePaymentSystem(ByValue<PaymentSystem> paymentSystem, AsyncErrorHandler errorHandler, Action resultHandler)
		{
			updatePaymentSystemCaller.CallAsync(new object[] { paymentSystem }, resultHandler, errorHandler);
		}
		
		public void UpdatePaymentType(ByValue<PaymentType> paymentType, int? LocalId, AsyncErrorHandler errorHandler, Action resultHandler)
		{
			updatePaymentTypeCaller.CallAsync(new object[] { paymentType, LocalId }, resultHandler, errorHandler);
		}
		
		public void UpdateRegisterRecords(Account account, List<AccountRegisterRecord> recordsToUpdate, List<AccountRegisterRecord> recordsToAdd, AsyncErrorHandler errorHandler, Action resultHandler)
		{
			updateRegisterRecordsCaller.CallAsync(new object[] { account, recordsToUpdate, recordsToAdd }, resultHandler, errorHandler);
		}
		
		public void UpdateRemovalType(ByValue<RemovalType> removalType, int? LocalId, AsyncErrorHandler errorHandler, Action resultHandler)
		{
			updateRemovalTypeCaller.CallAsync(new object[] { removalType, LocalId }, resultHandler, errorHandler);
		}
		
		public System.Threading.Tasks.Task<Object> AddOrderType(ByValue<OrderType> orderType, object asyncState, TimeSpan? requestTimeout = null)
		{
			return addOrderTypeCaller.Call<Object>(new object[] { orderType }, asyncState, requestTimeout);
		}
		
		public System.Threading.Tasks.Task<ICollection<AccountingTransaction>> AddPayInOrOutByDepartments(Account account, User counterAgentTo, PayInOutType payInOutType, DateTime? date, User counterAgent, Account corrAccount, Dictionary<DepartmentEntity, decimal> departmentSumMap, CashFlowCategory cashFlowCategory, Conception conception, Guid? payrollId, string cashOrderNumber, string comment, object asyncState, TimeSpan? requestTimeout = null)
		{
			return addPayInOrOutByDepartmentsCaller.Call<ICollection<AccountingTransaction>>(new object[] { account, counterAgentTo, payInOutType, date, counterAgent, corrAccount, departmentSumMap, cashFlowCategory, conception, payrollId, cashOrderNumber, comment }, asyncState, requestTimeout);
		}
		
		public System.Threading.Tasks.Task<Dictionary<User, AccountingTransaction>> AddPayInOrOutForListEmployees(Dictionary<User, decimal> userPays, Account account, User counterAgentTo, PayInOutType payInOutType, DateTime? date, Account corrAccount, DepartmentEntity department, CashFlowCategory cashFlowCategory, Conception conception, Guid? payrollId, string cashOrderNumber, string comment, object asyncState, TimeSpan? requestTimeout = null)
		{
			return addPayInOrOutForListEmployeesCaller.Call<Dictionary<User, AccountingTransaction>>(new object[] { userPays, account, counterAgentTo, payInOutType, date, corrAccount, department, cashFlowCategory, conception, payrollId, cashOrderNumber, comment }, asyncState, requestTimeout);
		}
		
		public System.Threading.Tasks.Task<Object> AddPayInOutType(ByValue<PayInOutType> payInOutType, object asyncState, TimeSpan? requestTimeout = null)
		{
			return addPayInOutTypeCaller.Call<Object>(new object[] { payInOutType }, asyncState, requestTimeout);
		}
		
		public System.Threading.Tasks.Task<Object> AddPaymentType(ByValue<PaymentType> paymentType, int? LocalId, object asyncState, TimeSpan? requestTimeout = null)
		{
			return addPaymentTypeCaller.Call<Object>(new object[] { paymentType, LocalId }, asyncState, requestTimeout);
		}
		
		public System.Threading.Tasks.Task<Object> AddRemovalType(ByValue<RemovalType> removalType, int? LocalId, object asyncState, TimeSpan? requestTimeout = null)
		{
			return addRemovalTypeCaller.Call<Object>(new object[] { removalType, LocalId }, asyncState, requestTimeout);
		}
		
		public System.Threading.Tasks.Task<Account> CreateAccount(ByValue<Account> account, bool deleted, DateTime? openingDate, decimal? openingBalance, object asyncState, TimeSpan? requestTimeout = null)
		{
			return createAccountCaller.Call<Account>(new object[] { account, deleted, openingDate, openingBalance }, asyncState, requestTimeout);
		}
		
		public System.Threading.Tasks.Task<Object> CreateOrUpdatePaymentTypes(List<ByValue<PaymentType>> paymentType, object asyncState, TimeSpan? requestTimeout = null)
		{
			return createOrUpdatePaymentTypesCaller.Call<Object>(new object[] { paymentType }, asyncState, requestTimeout);
		}
		
		public System.Threading.Tasks.Task<Object> DeleteOrderType(OrderType orderType, object asyncState, TimeSpan? requestTimeout = null)
		{
			return deleteOrderTypeCaller.Call<Object>(new object[] { orderType }, asyncState, requestTimeout);
		}
		
		public System.Threading.Tasks.Task<Object> DeletePayInOutType(PayInOutType payInOutType, object asyncState, TimeSpan? requestTimeout = null)
		{
			return deletePayInOutTypeCaller.Call<Object>(new object[] { payInOutType }, asyncState, requestTimeout);
		}
		
		public System.Threading.Tasks.Task<Object> DeletePaymentType(PaymentType paymentType, bool delete, object asyncState, TimeSpan? requestTimeout = null)
		{
			return deletePaymentTypeCaller.Call<Object>(new object[] { paymentType, delete }, asyncState, requestTimeout);
		}
		
		public System.Threading.Tasks.Task<Object> DeleteRegisterRecord(Guid? id, object asyncState, TimeSpan? requestTimeout = null)
		{
			return deleteRegisterRecordCaller.Call<Object>(new object[] { id }, asyncState, requestTimeout);
		}
		
		public System.Threading.Tasks.Task<Object> DeleteRegisterRecords(HashSet<Guid> records, object asyncState, TimeSpan? requestTimeout = null)
		{
			return deleteRegisterRecordsCaller.Call<Object>(new object[] { records }, asyncState, requestTimeout);
		}
		
		public System.Threading.Tasks.Task<Object> DeleteRemovalType(RemovalType removalType, bool delete, object asyncState, TimeSpan? requestTimeout = null)
		{
			return deleteRemovalTypeCaller.Call<Object>(new object[] { removalType, delete }, asyncState, requestTimeout);
		}
		
		public System.Threading.Tasks.Task<decimal?> GetAccountBalanceForCounteragent(DateTime? dateAt, Account account, User counteragent, object asyncState, TimeSpan? requestTimeout = null)
		{
			return getAccountBalanceForCounteragentCaller.Call<decimal?>(new object[] { dateAt, account, counteragent }, asyncState, requestTimeout);
		}
		
		public System.Threading.Tasks.Task<decimal?> GetAccountBalanceForDepartment(DateTime? dateAt, Account account, DepartmentEntity department, object asyncState, TimeSpan? requestTimeout = null)
		{
			return getAccountBalanceForDepartmentCaller.Call<decimal?>(new object[] { dateAt, account, department }, asyncState, requestTimeout);
		}
		
		public System.Threading.Tasks.Task<decimal?> GetAccountBalanceForDepartmentAndCounteragent(DateTime? dateAt, Account account, DepartmentEntity department, User counteragent, object asyncState, TimeSpan? requestTimeout = null)
		{
			return getAccountBalanceForDepartmentAndCounteragentCaller.Call<decimal?>(new object[] { dateAt, account, department, counteragent }, asyncState, requestTimeout);
		}
		
		public System.Threading.Tasks.Task<Dictionary<Account, decimal>> GetAccountsBalanceForDepartments(DateTime? dateAt, List<DepartmentEntity> department, object asyncState, TimeSpan? requestTimeout = null)
		{
			return getAccountsBalanceForDepartmentsCaller.Call<Dictionary<Account, decimal>>(new object[] { dateAt, department }, asyncState, requestTimeout);
		}
		
		public System.Threading.Tasks.Task<Dictionary<DepartmentEntity, Dictionary<Account, decimal>>> GetCashAccountsBalanceByDepartments(DateTime? dateAt, List<DepartmentEntity> departments, object asyncState, TimeSpan? requestTimeout = null)
		{
			return getCashAccountsBalanceByDepartmentsCaller.Call<Dictionary<DepartmentEntity, Dictionary<Account, decimal>>>(new object[] { dateAt, departments }, asyncState, requestTimeout);
		}
		
		public System.Threading.Tasks.Task<DateTime?> GetLastAccountUpdate(Account account, User counteragent, object asyncState, TimeSpan? requestTimeout = null)
		{
			return getLastAccountUpdateCaller.Call<DateTime?>(new object[] { account, counteragent }, asyncState, requestTimeout);
		}
		
		public System.Threading.Tasks.Task<List<AccountRecordList>> GetRegisterRecordLists(HashSet<Account> accounts, DateTime? dateFrom, DateTime? dateTo, HashSet<DepartmentEntity> departments, HashSet<Conception> conceptions, object asyncState, TimeSpan? requestTimeout = null)
		{
			return getRegisterRecordListsCaller.Call<List<AccountRecordList>>(new object[] { accounts, dateFrom, dateTo, departments, conceptions }, asyncState, requestTimeout);
		}
		
		public System.Threading.Tasks.Task<AccountRecordList> GetRegisterRecordsByDepartments(Account account, DateTime? dateFrom, DateTime? dateTo, User counteragent, HashSet<DepartmentEntity> departments, object asyncState, TimeSpan? requestTimeout = null)
		{
			return getRegisterRecordsByDepartmentsCaller.Call<AccountRecordList>(new object[] { account, dateFrom, dateTo, counteragent, departments }, asyncState, requestTimeout);
		}
		
		public System.Threading.Tasks.Task<AccountRecordList> GetRegisterRecordsByPayroll(Guid? payrollId, ICollection<User> employees, object asyncState, TimeSpan? requestTimeout = null)
		{
			return getRegisterRecordsByPayrollCaller.Call<AccountRecordList>(new object[] { payrollId, employees }, asyncState, requestTimeout);
		}
		
		public System.Threading.Tasks.Task<ICollection<AccountingTransaction>> GetTransactionsByDocumentId(Guid? documentId, object asyncState, TimeSpan? requestTimeout = null)
		{
			return getTransactionsByDocumentIdCaller.Call<ICollection<AccountingTransaction>>(new object[] { documentId }, asyncState, requestTimeout);
		}
		
		public System.Threading.Tasks.Task<ICollection<AccountingTransaction>> GetTransactionsById(List<Guid> transactionIds, object asyncState, TimeSpan? requestTimeout = null)
		{
			return getTransactionsByIdCaller.Call<ICollection<AccountingTransaction>>(new object[] { transactionIds }, asyncState, requestTimeout);
		}
		
		public System.Threading.Tasks.Task<AccountRecordList> GetVerificationActRecordList(DateTime? dateFrom, DateTime? dateTo, User counteragent, HashSet<DepartmentEntity> departments, object asyncState, TimeSpan? requestTimeout = null)
		{
			return getVerificationActRecordListCaller.Call<AccountRecordList>(new object[] { dateFrom, dateTo, counteragent, departments }, asyncState, requestTimeout);
		}
		
		public System.Threading.Tasks.Task<Object> ImportBankStatements(List<BankStatementTransaction> bankStatementTransaction, object asyncState, TimeSpan? requestTimeout = null)
		{
			return importBankStatementsCaller.Call<Object>(new object[] { bankStatementTransaction }, asyncState, requestTimeout);
		}
		
		public System.Threading.Tasks.Task<Object> SetAccountDeleted(Account account, bool deleted, bool undoDelete, object asyncState, TimeSpan? requestTimeout = null)
		{
			return setAccountDeletedCaller.Call<Object>(new object[] { account, deleted, undoDelete }, asyncState, requestTimeout);
		}
		
		public System.Threading.Tasks.Task<Object> UndeleteOrderType(OrderType orderType, object asyncState, TimeSpan? requestTimeout = null)
		{
			return undeleteOrderTypeCaller.Call<Object>(new object[] { orderType }, asyncState, requestTimeout);
		}
		
		public System.Threading.Tasks.Task<Object> UndeletePayInOutType(PayInOutType payInOutType, object asyncState, TimeSpan? requestTimeout = null)
		{
			return undeletePayInOutTypeCaller.Call<Object>(new object[] { payInOutType }, asyncState, requestTimeout);
		}
		
		public System.Threading.Tasks.Task<Object> UpdateAccount(ByValue<Account> account, decimal? startBalanceSum, DateTime? startBalanceDate, bool? startBalanceChanged, object asyncState, TimeSpan? requestTimeout = null)
		{
			return updateAccountCaller.Call<Object>(new object[] { account, startBalanceSum, startBalanceDate, startBalanceChanged }, asyncState, requestTimeout);
		}
		
		public System.Threading.Tasks.Task<Object> UpdateOrderType(ByValue<OrderType> orderType, object asyncState, TimeSpan? requestTimeout = null)
		{
			return updateOrderTypeCaller.Call<Object>(new object[] { orderType }, asyncState, requestTimeout);
		}
		
		public System.Threading.Tasks.Task<Object> UpdatePayInOutType(ByValue<PayInOutType> payInOutType, object asyncState, TimeSpan? requestTimeout = null)
		{
			return updatePayInOutTypeCaller.Call<Object>(new object[] { payInOutType }, asyncState, requestTimeout);
		}
		
		public System.Threading.Tasks.Task<Object> UpdatePaymentSystem(ByValue<PaymentSystem> paymentSystem, object asyncState, TimeSpan? requestTimeout = null)
		{
			return updatePaymentSystemCaller.Call<Object>(new object[] { paymentSystem }, asyncState, requestTimeout);
		}
		
		public System.Threading.Tasks.Task<Object> UpdatePaymentType(ByValue<PaymentType> paymentType, int? LocalId, object asyncState, TimeSpan? requestTimeout = null)
		{
			return updatePaymentTypeCaller.Call<Object>(new object[] { paymentType, LocalId }, asyncState, requestTimeout);
		}
		
		public System.Threading.Tasks.Task<Object> UpdateRegisterRecords(Account account, List<AccountRegisterRecord> recordsToUpdate, List<AccountRegisterRecord> recordsToAdd, object asyncState, TimeSpan? requestTimeout = null)
		{
			return updateRegisterRecordsCaller.Call<Object>(new object[] { account, recordsToUpdate, recordsToAdd }, asyncState, requestTimeout);
		}
		
		public System.Threading.Tasks.Task<Object> UpdateRemovalType(ByValue<RemovalType> removalType, int? LocalId, object asyncState, TimeSpan? requestTimeout = null)
		{
			return updateRemovalTypeCaller.Call<Object>(new object[] { removalType, LocalId }, asyncState, requestTimeout);
		}
		
		private readonly RemoteMethodCaller addOrderTypeCaller;
		private readonly RemoteMethodCaller addPayInOrOutByDepartmentsCaller;
		private readonly RemoteMethodCaller addPayInOrOutForListEmployeesCaller;
		private readonly RemoteMethodCaller addPayInOutTypeCaller;
		private readonly RemoteMethodCaller addPaymentTypeCaller;
		private readonly RemoteMethodCaller addRemovalTypeCaller;
		private readonly RemoteMethodCaller createAccountCaller;
		private readonly RemoteMethodCaller createOrUpdatePaymentTypesCaller;
		private readonly RemoteMethodCaller deleteOrderTypeCaller;
		private readonly RemoteMethodCaller deletePayInOutTypeCaller;
		private readonly RemoteMethodCaller deletePaymentTypeCaller;
		private readonly RemoteMethodCaller deleteRegisterRecordCaller;
		private readonly RemoteMethodCaller deleteRegisterRecordsCaller;
		private readonly RemoteMethodCaller deleteRemovalTypeCaller;
		private readonly RemoteMethodCaller getAccountBalanceForCounteragentCaller;
		private readonly RemoteMethodCaller getAccountBalanceForDepartmentCaller;
		private readonly RemoteMethodCaller getAccountBalanceForDepartmentAndCounteragentCaller;
		private readonly RemoteMethodCaller getAccountsBalanceForDepartmentsCaller;
		private readonly RemoteMethodCaller getCashAccountsBalanceByDepartmentsCaller;
		private readonly RemoteMethodCaller getLastAccountUpdateCaller;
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
		private readonly RemoteMethodCaller updateRegisterRecordsCaller;
		private readonly RemoteMethodCaller updateRemovalTypeCaller;
	}
	#pragma warning restore 1591
}
