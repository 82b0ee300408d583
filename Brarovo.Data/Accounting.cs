/*
 * Defines the data shapes of the accounting model: accounts and their types, register views of
 * account records, and transactions that move value from one side to another. An Account carries
 * an AccountType. Each AccountType fixes an AccountTypeGroup, a CounteragentType and a system
 * flag. An AccountingTransaction moves value From one AccountingTransactionPart To another, and
 * each part names an Account, a counteragent User, a Product and an optional Amount.
 * AccountRecordList groups AccountRegisterRecord rows for one account with a start balance and a
 * total. The enum-like classes share one pattern: a private constructor, fixed static instances, a
 * string Parse that throws ArgumentException on unknown input, and a VALUES array in declaration
 * order.
 */
using System;
using Brarovo.Common.Localization;
using Brarovo.Framework.Common;
using Brarovo.Framework.Data;
using System.Collections.Generic;

namespace Brarovo.Data
{
	/// <summary>
	/// Persisted account entity. Only the Type setter rejects null; the constructors store type
	/// without that check. Responsible users and roles live in sets created with the object and
	/// exposed without setters, so membership is changed by adding to or removing from the returned
	/// set.
	/// </summary>
	[RootEntity]
	[DataClass("Account")]
	public class Account : LocalizableNamePersistedEntity
	{
		/// <summary>
		/// C# callers of this constructor get an Obsolete warning. Field initializers still run
		/// here: code, customTransactionsAllowed and both responsible sets get their starting
		/// values, while type stays null until assigned.
		/// </summary>
		[Obsolete("Although this constructor is public, it is advisable not to call it in C# code, because it is intended for RPC purposes only.")]
		public Account()
		{
		}

		/// <summary>
		/// The id and name go to the base entity; type and description are stored as given.
		/// </summary>
		public Account( System.Guid id, LocalizableValue name, AccountType type, string description ) : base( id, name )
		{
			this.type = type;
			this.description = description;
		}

		/// <summary>
		/// Same as the four-argument form, but description is left null.
		/// </summary>
		public Account( System.Guid id, LocalizableValue name, AccountType type ) : base( id, name )
		{ 
			this.type = type;
		}

		public AccountType Type
		{
			get
			{
				return type;
			}
			set
			{
				// This check backs the NotNullField mark on the type field, so assigning null
				// throws instead of leaving the account without a type.
				if ( value == null )
				{
					throw new ArgumentNullException( "value", "Unable to assign null to property marked as NotNull" );
				}
				type = value;
			}
		}

		/// <summary>
		/// Reference to another Account; the setter takes any value, null included.
		/// </summary>
		public Account Parent
		{
			get
			{
				return parent;
			}
			set
			{
				parent = value;
			}
		}

		/// <summary>
		/// Starts as an empty string from the field initializer, so it is non-null until a caller
		/// assigns null.
		/// </summary>
		public string Code
		{
			get { return code; }
			set { code = value; }
		}

		public string Description
		{
			get
			{
				return description;
			}
			set
			{
				description = value;
			}
		}

		
		public bool SystemAccount
		{
			get
			{
				return systemAccount;
			}
			set
			{
				systemAccount = value;
			
			}
		}

		/// <summary>
		/// Defaults to true from its field initializer, also for objects built by the parameterless
		/// constructor.
		/// </summary>
		public bool CustomTransactionsAllowed
		{
			get { return customTransactionsAllowed; }
			set { customTransactionsAllowed = value; }
		}

        /// <summary>
        /// The set itself cannot be replaced, only edited through this reference; adding a user who
        /// is already present leaves the HashSet unchanged.
        /// </summary>
        public HashSet<User> ResponsibleUsers { get { return responsibleUsers; } }

        public HashSet<Role> ResponsibleRoles { get { return responsibleRoles; } }

        /// <summary>
        /// The three start-balance values are independent nullables, and nothing here requires them
        /// to be set together.
        /// </summary>
        public DateTime? StartBalanceDate
		{
			get { return startBalanceDate; }
			set { startBalanceDate = value; }
		}
		
		public decimal? StartBalanceSum
		{
			get { return startBalanceSum; }
			set { startBalanceSum = value; }
		}

		public Guid? StartBalanceTransactionId
		{
			get { return startBalanceTransactionId; }
			set { startBalanceTransactionId = value; }
		}

		/// <summary>
		/// type is the one NotNullField in this class without an initializer, which is why its
		/// setter carries the null check.
		/// </summary>
		[NotNullField]
		private AccountType type;
		private Account parent;
		[HasDefaultValue]
		private string code = "";
		private string description;
		[HasDefaultValue]
		private bool customTransactionsAllowed = true;
        /// <summary>
        /// readonly plus the initializer means the set is never null and never replaced; only its
        /// contents change.
        /// </summary>
        [NotNullField]
        [HasDefaultValue]
		private readonly HashSet<User> responsibleUsers = new HashSet<User>();
        [NotNullField]
        [HasDefaultValue]
        private readonly HashSet<Role> responsibleRoles = new HashSet<Role>();
		[HasDefaultValue]
		private bool systemAccount;
		private DateTime? startBalanceDate;
		private decimal? startBalanceSum;
		private Guid? startBalanceTransactionId;
	}

	/// <summary>
	/// Register view of one account: the account, its rows, a start balance, a total and an
	/// editable flag. The constructor sets only the scalar values; Records starts empty and is
	/// filled by adding to the returned list.
	/// </summary>
	[DataClass("AccountRecordList")]
	public class AccountRecordList
	{
		[Obsolete("Although this constructor is public, it is advisable not to call it in C# code, because it is intended for RPC purposes only.")]
		public AccountRecordList()
		{
		}

		public AccountRecordList( Account account, decimal? startBalance, decimal? sumTotal, bool editable )
		{
			this.account = account;
			this.startBalance = startBalance;
			this.sumTotal = sumTotal;
			this.editable = editable;
		}

		public Account Account
		{
			get
			{
				return account;
			}
			set
			{
				account = value;
			}
		}

		/// <summary>
		/// There is no setter, so the list instance is fixed when the object is built; rows keep
		/// the order in which they were added.
		/// </summary>
		public List<AccountRegisterRecord> Records
		{
			get
			{
				return records;
			}
		}

		/// <summary>
		/// Nullable, so a missing start balance stays distinct from a zero one; the same holds for
		/// SumTotal.
		/// </summary>
		public decimal? StartBalance
		{
			get { return startBalance; }
			set { startBalance = value; }
		}

		public decimal? SumTotal
		{
			get { return sumTotal; }
			set { sumTotal = value; }
		}

		public bool Editable
		{
			get { return editable; }
			set { editable = value; }
		}

		private Account account;
		[NotNullField]
		[HasDefaultValue]
		private readonly List<AccountRegisterRecord> records = new List<AccountRegisterRecord>();
		private decimal? startBalance;
		private decimal? sumTotal;
		private bool editable;
	}

	/// <summary>
	/// One register row. It extends TransactionInfo with a Balance, editability flags, a cash-order
	/// direction, and the departments and field names allowed for editing.
	/// </summary>
	[DataClass("AccountRegisterRecord")]
	public class AccountRegisterRecord: TransactionInfo
	{	
		[Obsolete("Although this constructor is public, it is advisable not to call it in C# code, because it is intended for RPC purposes only.")]
		public AccountRegisterRecord()
		{
			// Balance is nullable, but both constructors set it to default(decimal), so a fresh
			// record reports 0 rather than null. Null appears only if it is assigned later.
			balance = default( decimal );
		}
		
		/// <summary>
		/// Forwards id, date, number, type, account and sum unchanged to TransactionInfo; only
		/// balance is set here.
		/// </summary>
		public AccountRegisterRecord( Guid? id, DateTime? date, string number,
		                              TransactionType type, Account account, decimal? sum ) : base( id, date, number, type, account, sum )
				                              {			 
				                              	balance = default( decimal );
				                              }
		
		
		public decimal? Balance
		{
			get
			{
				return balance;
			}
			set
			{
				balance = value;
			}
		}
		
		public bool Editable
		{
			get
			{
				return editable;
			}
			set
			{
				editable = value;
			}
		}

		public bool ToFlag
		{
			get { return toFlag; }
			set { toFlag = value; }
		}

		/// <summary>
		/// Three states: true, false, or null when never set. No constructor assigns it.
		/// </summary>
		public bool? CashOrderDirection
		{
			get { return cashOrderDirection; }
			set { cashOrderDirection = value; }
		}

		/// <summary>
		/// Unlike the sets on Account, this set and EditableFields have no initializer and have
		/// public setters, so they are null until assigned and readers should check before use.
		/// </summary>
		public HashSet<DepartmentEntity> AllowedDepartments
		{
			get { return allowedDepartments; }
			set { allowedDepartments = value; }
		}

		public HashSet<string> EditableFields
		{
			get { return editableFields; }
			set { editableFields = value; }
		}

		[HasDefaultValue]
		private decimal? balance;
		[HasDefaultValue]
		private bool editable;
		[HasDefaultValue]
		private bool toFlag;
		private bool? cashOrderDirection;
		private HashSet<DepartmentEntity> allowedDepartments;
		private HashSet<string> editableFields;
	}

	/// <summary>
	/// Closed set of account kinds. Each instance fixes its counterparty kind, its group and its
	/// system flag. Adding a kind needs three edits kept in step: the static field, a case in Parse
	/// and an entry in VALUES. Otherwise Parse throws for the new kind and VALUES leaves it out.
	/// </summary>
	[DataClass("AccountType")]
	[EnumClass]
	public class AccountType : LocalizableName<AccountType>
	{
		/// <summary>
		/// Each instance refers to an AccountTypeGroup static field, so first use of this class
		/// also initializes AccountTypeGroup's statics.
		/// </summary>
		public static readonly AccountType CASH = new AccountType(
			"CASH", CounteragentType.NONE, AccountTypeGroup.ASSETS );
		
		public static readonly AccountType ACCOUNTS_RECEIVABLE = new AccountType(
			"ACCOUNTS_RECEIVABLE", CounteragentType.SUPPLIER, AccountTypeGroup.ASSETS );
		
		public static readonly AccountType DEBTS_OF_EMPLOYEES = new AccountType(
			"DEBTS_OF_EMPLOYEES", CounteragentType.EMPLOYEE, AccountTypeGroup.ASSETS );

		public static readonly AccountType CURRENT_ASSET = new AccountType(
			"CURRENT_ASSET", CounteragentType.NONE, AccountTypeGroup.ASSETS );

		public static readonly AccountType OTHER_CURRENT_ASSET = new AccountType(
			"OTHER_CURRENT_ASSET", CounteragentType.NONE, AccountTypeGroup.ASSETS );
		
		/// <summary>
		/// The only instance built with systemType true; each of the other sixteen takes the
		/// default false.
		/// </summary>
		public static readonly AccountType INVENTORY_ASSETS = new AccountType(
			"INVENTORY_ASSETS", CounteragentType.NONE, AccountTypeGroup.ASSETS, true );
		
		public static readonly AccountType EMPLOYEES_LIABILITY = new AccountType(
			"EMPLOYEES_LIABILITY", CounteragentType.EMPLOYEE, AccountTypeGroup.LIABILITIES );
		
		public static readonly AccountType ACCOUNTS_PAYABLE = new AccountType(
			"ACCOUNTS_PAYABLE", CounteragentType.SUPPLIER, AccountTypeGroup.LIABILITIES );
		
		public static readonly AccountType CLIENTS_LIABILITY = new AccountType(
			"CLIENTS_LIABILITY", CounteragentType.CLIENT, AccountTypeGroup.LIABILITIES );

		public static readonly AccountType OTHER_CURRENT_LIABILITY = new AccountType(
			"OTHER_CURRENT_LIABILITY", CounteragentType.NONE, AccountTypeGroup.LIABILITIES );
		
		public static readonly AccountType LONG_TERM_LIABILITY = new AccountType(
			"LONG_TERM_LIABILITY", CounteragentType.NONE, AccountTypeGroup.LIABILITIES );
		
		public static readonly AccountType EQUITY = new AccountType(
			"EQUITY", CounteragentType.NONE, AccountTypeGroup.EQUITY );
		
		public static readonly AccountType COST_OF_GOODS_SOLD = new AccountType(
			"COST_OF_GOODS_SOLD", CounteragentType.NONE, AccountTypeGroup.INCOME_EXPENSES );
		
		public static readonly AccountType INCOME = new AccountType(
			"INCOME", CounteragentType.NONE, AccountTypeGroup.INCOME_EXPENSES );
		
		public static readonly AccountType EXPENSES = new AccountType(
			"EXPENSES", CounteragentType.NONE, AccountTypeGroup.INCOME_EXPENSES );

		public static readonly AccountType OTHER_INCOME = new AccountType(
			"OTHER_INCOME", CounteragentType.NONE, AccountTypeGroup.INCOME_EXPENSES );
		
		public static readonly AccountType OTHER_EXPENSES = new AccountType(
			"OTHER_EXPENSES", CounteragentType.NONE, AccountTypeGroup.INCOME_EXPENSES );
		
		/// <summary>
		/// systemType is optional and false unless given. The resource id is a fixed prefix plus
		/// the value: for CASH it becomes ACCOUNTTYPE_NAME_CASH.
		/// </summary>
		private AccountType(
			string __value,
			CounteragentType counteragentType,
			AccountTypeGroup group,
			bool systemType = false )
		{
			this.__value = __value;
			this.__nameResId = "ACCOUNTTYPE_NAME_" + __value;
			this.counteragentType = counteragentType;
			this.group = group;
			this.systemType = systemType;
		} 
		
		/// <summary>
		/// Exact, case-sensitive match on the stored value. A lowercase "cash" or an unknown name
		/// throws ArgumentException. A null argument also falls to the default branch and throws,
		/// with nothing after the colon in the message.
		/// </summary>
		public static AccountType Parse(string value)
		{
			switch (value)
			{
				case "CASH": return CASH;
				case "ACCOUNTS_RECEIVABLE": return ACCOUNTS_RECEIVABLE;
				case "DEBTS_OF_EMPLOYEES": return DEBTS_OF_EMPLOYEES;
				case "CURRENT_ASSET": return CURRENT_ASSET;
				case "OTHER_CURRENT_ASSET": return OTHER_CURRENT_ASSET;
				case "INVENTORY_ASSETS": return INVENTORY_ASSETS;
				case "EMPLOYEES_LIABILITY": return EMPLOYEES_LIABILITY;
				case "ACCOUNTS_PAYABLE": return ACCOUNTS_PAYABLE;
				case "CLIENTS_LIABILITY": return CLIENTS_LIABILITY;
				case "OTHER_CURRENT_LIABILITY": return OTHER_CURRENT_LIABILITY;
				case "LONG_TERM_LIABILITY": return LONG_TERM_LIABILITY;
				case "EQUITY": return EQUITY;
				case "COST_OF_GOODS_SOLD": return COST_OF_GOODS_SOLD;
				case "INCOME": return INCOME;
				case "EXPENSES": return EXPENSES;
				case "OTHER_INCOME": return OTHER_INCOME;
				case "OTHER_EXPENSES": return OTHER_EXPENSES;
				default: throw new ArgumentException("Undefined enum constant:"+value);
			}
		}
		
		/// <summary>
		/// Builds a new array on every call, in declaration order, so a caller can change the
		/// returned array without affecting later calls.
		/// </summary>
		public static AccountType[] VALUES
		{ get { return new[] { CASH , ACCOUNTS_RECEIVABLE , DEBTS_OF_EMPLOYEES , CURRENT_ASSET , OTHER_CURRENT_ASSET , INVENTORY_ASSETS , EMPLOYEES_LIABILITY , ACCOUNTS_PAYABLE , CLIENTS_LIABILITY , OTHER_CURRENT_LIABILITY , LONG_TERM_LIABILITY , EQUITY , COST_OF_GOODS_SOLD , INCOME , EXPENSES , OTHER_INCOME , OTHER_EXPENSES}; }
		}
		
		/// <summary>
		/// The raw constant name, which is also what Parse accepts: Parse(x._Value) returns x for
		/// every instance listed in VALUES.
		/// </summary>
		public string _Value
		{ get { return __value; } }
		
		/// <summary>
		/// Supplies the id computed in the constructor to the LocalizableName base.
		/// </summary>
		public override string NameResId { get { return __nameResId; } }
		
		public CounteragentType CounteragentType
		{
			get { return counteragentType; }
		}

		public AccountTypeGroup Group
		{
			get { return group; }
		}

		public bool SystemType
		{
			get { return systemType; }
		}
		
		private readonly CounteragentType counteragentType;
		private readonly AccountTypeGroup group;
		private readonly bool systemType;
		private readonly string __value;
		private readonly string __nameResId;
	}

	/// <summary>
	/// Closed set of the four groups that AccountType instances fall into. It follows the same
	/// value, Parse and VALUES pattern as AccountType.
	/// </summary>
	[DataClass("AccountTypeGroup")]
	[EnumClass]
	public class AccountTypeGroup : LocalizableName<AccountTypeGroup>
	{
		public static readonly AccountTypeGroup ASSETS = new AccountTypeGroup(
			 "ASSETS" );
		
		public static readonly AccountTypeGroup LIABILITIES = new AccountTypeGroup(
			 "LIABILITIES" );
		
		public static readonly AccountTypeGroup EQUITY = new AccountTypeGroup(
			 "EQUITY" );
		
		public static readonly AccountTypeGroup INCOME_EXPENSES = new AccountTypeGroup(
			 "INCOME_EXPENSES" );
		
		private AccountTypeGroup(
			string __value)
		{
			this.__value = __value;
			// For example, ASSETS gets ACCOUNTTYPEGROUP_NAME_ASSETS.
			this.__nameResId = "ACCOUNTTYPEGROUP_NAME_" + __value;
		} 
		
		/// <summary>
		/// "EQUITY" is a value here and in AccountType; which instance comes back depends only on
		/// which class's Parse is called.
		/// </summary>
		public static AccountTypeGroup Parse(string value)
		{
			switch (value)
			{
				case "ASSETS": return ASSETS;
				case "LIABILITIES": return LIABILITIES;
				case "EQUITY": return EQUITY;
				case "INCOME_EXPENSES": return INCOME_EXPENSES;
				default: throw new ArgumentException("Undefined enum constant:"+value);
			}
		}
		
		public static AccountTypeGroup[] VALUES
		{ get { return new[] { ASSETS , LIABILITIES , EQUITY , INCOME_EXPENSES}; }
		}
		
		public string _Value
		{ get { return __value; } }
		
		public override string NameResId { get { return __nameResId; } }
		
		private readonly string __value;
		private readonly string __nameResId;
	}

	/// <summary>
	/// Root entity for one movement between two parts. The From, To and Type setters throw on null,
	/// but the constructors assign all three directly. Every other field is optional.
	/// </summary>
	[RootEntity]
	[DataClass("AccountingTransaction")]
	public class AccountingTransaction : BrarovoEvent
	{
		[Obsolete("Although this constructor is public, it is advisable not to call it in C# code, because it is intended for RPC purposes only.")]
		public AccountingTransaction()
		{
		}

		/// <summary>
		/// Department and date go to the event base; the rest are stored as given.
		/// OriginDepartment, created and modified info, SumNds, incoming document data,
		/// DateSecondary, Conception, CashFlowCategory and CashOrderNumber are not set here and
		/// start null.
		/// </summary>
		public AccountingTransaction( Guid id, DepartmentEntity department, DateTime date, ProductSize productSize, TransactionType type,
		                              AccountingTransactionPart from, AccountingTransactionPart to, decimal? sum,
		                              string num, Guid? documentId, Guid? documentItemId, string comment, Guid? sessionId)
			: base( id, department, date )
		{
			this.productSize = productSize;
			this.type = type;
			this.from = from;
			this.to = to;
			this.sum = sum;
			this.num = num;
			this.documentId = documentId;
			this.documentItemId = documentItemId;
			this.comment = comment;
			this.sessionId = sessionId;
		}

		/// <summary>
		/// Short form: the base gets no department, and only type, from and to are set.
		/// productSize, sum, num, comment and each id field stay null.
		/// </summary>
		public AccountingTransaction(Guid id, DateTime date, TransactionType type,
		                             AccountingTransactionPart from, AccountingTransactionPart to)
			: base(id, date)
		{
			this.type = type;
			this.from = from;
			this.to = to;
		}

		/// <summary>
		/// Stored apart from the department passed to the base constructor, and no constructor
		/// fills it.
		/// </summary>
		public DepartmentEntity OriginDepartment
		{
			get { return originDepartment; }
			set { originDepartment = value; }
		}

		public ProductSize ProductSize
		{
			get { return productSize; }
			set { productSize = value; }
		}

		public TransactionType Type
		{
			get
			{
				return type;
			}
			set
			{
				if ( value == null )
				{
					throw new ArgumentNullException( "value", "Unable to assign null to property marked as NotNull" );
				}
				type = value;
			}
		}

		/// <summary>
		/// SuppressMessage only silences a code-analysis naming rule and has no effect at run time.
		/// </summary>
		[System.Diagnostics.CodeAnalysis.SuppressMessage( "Microsoft.Naming", "CA1721:PropertyNamesShouldNotMatchGetMethods" )]
		public OperationInfo ModifiedInfo
		{
			get { return modifiedInfo; }
			set { modifiedInfo = value; }
		}
		
		[System.Diagnostics.CodeAnalysis.SuppressMessage( "Microsoft.Naming", "CA1721:PropertyNamesShouldNotMatchGetMethods" )]
		public OperationInfo CreatedInfo
		{
			get { return createdInfo; }
			set { createdInfo = value; }
		}

		/// <summary>
		/// Source side of the movement. Like To, it can carry its own Amount besides the
		/// transaction-level Sum.
		/// </summary>
		public AccountingTransactionPart From
		{
			get
			{
				return from;
			}
			set
			{
				if ( value == null )
				{
					throw new ArgumentNullException( "value", "Unable to assign null to property marked as NotNull" );
				}
				from = value;
			}
		}

		public AccountingTransactionPart To
		{
			get
			{
				return to;
			}
			set
			{
				if ( value == null )
				{
					throw new ArgumentNullException( "value", "Unable to assign null to property marked as NotNull" );
				}
				to = value;
			}
		}

		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1720:AvoidTypeNamesInParameters" )]
		public decimal? Sum
		{
			get
			{
				return sum;
			}
			set
			{
				sum = value;
			}
		}

		/// <summary>
		/// Held apart from Sum and not computed from it; both are independent nullable values.
		/// </summary>
		public decimal? SumNds
		{
			get { return sumNds; }
			set { sumNds = value; }
		}

		public string Num
		{
			get
			{
				return num;
			}
			set
			{
				num = value;
			}
		}

		public Guid? DocumentId
		{
			get
			{
				return documentId;
			}
			set
			{
				documentId = value;
			}
		}

		public DateTime? IncomingDocumentDate
		{
			get { return incomingDocumentDate; }
			set { incomingDocumentDate = value; }
		}	
		
		public string IncomingDocumentNumber
		{
			get { return incomingDocumentNumber; }
			set { incomingDocumentNumber = value; }
		}

		public Guid? DocumentItemId
		{
			get
			{
				return documentItemId;
			}
			set
			{
				documentItemId = value;
			}
		}

		public string Comment
		{
			get
			{
				return comment;
			}
			set
			{
				comment = value;
			}
		}
		
		public Guid? SessionId
		{
			get
			{
				return sessionId;
			}
			set
			{
				sessionId = value;
			}
		}

		public DateTime? DateSecondary
		{
			get { return dateSecondary; }
			set { dateSecondary = value; }
		}

		public Conception Conception
		{
			get { return conception; }
			set { conception = value; }
		}

		public CashFlowCategory CashFlowCategory
		{
			get { return cashFlowCategory; }
			set { cashFlowCategory = value; }
		}

		public string CashOrderNumber
		{
			get { return cashOrderNumber; }
			set { cashOrderNumber = value; }
		}

		private DepartmentEntity originDepartment;
		private ProductSize productSize;

		[NotNullField]
		private TransactionType type;
		private OperationInfo modifiedInfo;
		private OperationInfo createdInfo;
		
		[NotNullField]
		private AccountingTransactionPart from;
		
		[NotNullField]
		private AccountingTransactionPart to;

		private decimal? sum;
		private decimal? sumNds;
		private string num;
		private Guid? documentId;
		private DateTime? incomingDocumentDate;
		private string incomingDocumentNumber;

		private Guid? documentItemId;
		private string comment;
		private Guid? sessionId;
		private DateTime? dateSecondary;
		private Conception conception;
		private CashFlowCategory cashFlowCategory;
		private string cashOrderNumber;
	}

	/// <seealso cref="Brarovo.Data.AccountingTransactionCashFlow" />
	[DataClass("AccountingTransactionAccount")]
	[EnumClass]
    public class AccountingTransactionAccount : LocalizableName<AccountingTransactionAccount>
	{
		/// <summary>
		/// Two-value enum class, STORE and ACCOUNT, whose resource ids use the prefix
		/// ACCOUNTINGTRANSACTIONACCOUNT_NAME_.
		/// </summary>
		public static readonly AccountingTransactionAccount STORE = new AccountingTransactionAccount( 
			 "STORE" );
		
		public static readonly AccountingTransactionAccount ACCOUNT = new AccountingTransactionAccount( 
			 "ACCOUNT" );
		
		private AccountingTransactionAccount(
			string __value)
		{
			this.__value = __value;
			this.__nameResId = "ACCOUNTINGTRANSACTIONACCOUNT_NAME_" + __value;
		} 
		
		/// <summary>
		/// Exact match only; any other string, null included, throws ArgumentException.
		/// </summary>
		public static AccountingTransactionAccount Parse(string value)
		{
			switch (value)
			{
				case "STORE": return STORE;
				case "ACCOUNT": return ACCOUNT;
				default: throw new ArgumentException("Undefined enum constant:"+value);
			}
		}
		
		/// <summary>
		/// A new array on each call, STORE first.
		/// </summary>
		public static AccountingTransactionAccount[] VALUES
		{ get { return new[] { STORE , ACCOUNT}; }
		}
		
		public string _Value
		{ get { return __value; } }
		
		public override string NameResId { get { return __nameResId; } }
		
		private readonly string __value;
		private readonly string __nameResId;
	}

	/// <summary>
	/// Analytic coordinates of a transaction side: an account, a counteragent user and a product.
	/// None of them is checked for null.
	/// </summary>
	[DataClass("AccountingTransactionAnalytics")]
	public class AccountingTransactionAnalytics
	{
		/// <summary>
		/// Protected, so only subclasses such as AccountingTransactionPart can create an empty
		/// instance.
		/// </summary>
		protected AccountingTransactionAnalytics()
		{
		}

		public AccountingTransactionAnalytics( Account account, User counteragent, Product product )
		{
			this.account = account;
			this.counteragent = counteragent;
			this.product = product;
		}

		public Account Account
		{
			get
			{
				return account;
			}
			set
			{
				account = value;
			}
		}
		
		public User Counteragent
		{
			get
			{
				return counteragent;
			}
			set
			{
				counteragent = value;
			}
		}

		public Product Product
		{
			get
			{
				return product;
			}
			set
			{
				product = value;
			}
		}

		private Account account;
		private User counteragent;
		private Product product;
	}

	/// <seealso cref="Brarovo.Data.AccountingTransactionAccount" />
	[DataClass("AccountingTransactionCashFlow")]
	[EnumClass]
    public class AccountingTransactionCashFlow : LocalizableName<AccountingTransactionCashFlow>
	{
		/// <summary>
		/// Two-value enum class, CASH_FLOW and NOT_CASH_FLOW, with the same Parse and VALUES rules
		/// as the other enum classes here.
		/// </summary>
		public static readonly AccountingTransactionCashFlow CASH_FLOW = new AccountingTransactionCashFlow( 
			 "CASH_FLOW" );
		
		public static readonly AccountingTransactionCashFlow NOT_CASH_FLOW = new AccountingTransactionCashFlow( 
			 "NOT_CASH_FLOW" );
		
		private AccountingTransactionCashFlow(
			string __value)
		{
			this.__value = __value;
			this.__nameResId = "ACCOUNTINGTRANSACTIONCASHFLOW_NAME_" + __value;
		} 
		
		/// <summary>
		/// Exact match only; other input throws ArgumentException.
		/// </summary>
		public static AccountingTransactionCashFlow Parse(string value)
		{
			switch (value)
			{
				case "CASH_FLOW": return CASH_FLOW;
				case "NOT_CASH_FLOW": return NOT_CASH_FLOW;
				default: throw new ArgumentException("Undefined enum constant:"+value);
			}
		}
		
		public static AccountingTransactionCashFlow[] VALUES
		{ get { return new[] { CASH_FLOW , NOT_CASH_FLOW}; }
		}
		
		public string _Value
		{ get { return __value; } }
		
		public override string NameResId { get { return __nameResId; } }
		
		private readonly string __value;
		private readonly string __nameResId;
	}

	/// <summary>
	/// Adds an optional Amount to the analytic coordinates. This is the type of
	/// AccountingTransaction.From and To.
	/// </summary>
	[DataClass("AccountingTransactionPart")]
	public class AccountingTransactionPart : AccountingTransactionAnalytics
	{
		protected AccountingTransactionPart()
		{
		}

		/// <summary>
		/// Account, counteragent and product go to the base class; amount may be null.
		/// </summary>
		public AccountingTransactionPart( Account account, User counteragent, Product product, decimal? amount ) : base( account, counteragent, product )
		{
			this.amount = amount;
		}

		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1720:AvoidTypeNamesInParameters" )]
		public decimal? Amount
		{
			get
			{
				return amount;
			}
			set
			{
				amount = value;
			}
		}

		private decimal? amount;
	}

	[DataClass("AccountingTransactionSide")]
	[EnumClass]
    public class AccountingTransactionSide : LocalizableName<AccountingTransactionSide>
	{
		/// <summary>
		/// Two-value enum class, DEBIT and CREDIT, whose resource ids use the prefix
		/// ACCOUNTINGTRANSACTIONSIDE_NAME_.
		/// </summary>
		public static readonly AccountingTransactionSide DEBIT = new AccountingTransactionSide( 
			 "DEBIT" );
		
		public static readonly AccountingTransactionSide CREDIT = new AccountingTransactionSide( 
			 "CREDIT" );
		
		private AccountingTransactionSide(
			string __value)
		{
			this.__value = __value;
			this.__nameResId = "ACCOUNTINGTRANSACTIONSIDE_NAME_" + __value;
		} 
		
		/// <summary>
		/// Exact, case-sensitive match; "debit" or null throws ArgumentException.
		/// </summary>
		public static AccountingTransactionSide Parse(string value)
		{
			switch (value)
			{
				case "DEBIT": return DEBIT;
				case "CREDIT": return CREDIT;
				default: throw new ArgumentException("Undefined enum constant:"+value);
			}
		}
		
		public static AccountingTransactionSide[] VALUES
		{ get { return new[] { DEBIT , CREDIT}; }
		}
		
		public string _Value
		{ get { return __value; } }
		
		public override string NameResId { get { return __nameResId; } }
		
		private readonly string __value;
		private readonly string __nameResId;
	}
}
