/*
 * Holds plain data classes for missing references, privileged operations, per-session sums and
 * document payments. MissingReference pairs the info of a referenced entity with that of the
 * referencing one and a path string. PrivillegedOp records a user, a date and AuthData.
 * ATransactionSumSession is an event carrying a sum and a target amount for a store-to-product
 * movement. ATransactionSumSessionKey holds its identifying fields plus a date, but not the
 * numbers. AbstractDocumentPaymentItem is the base for payments against an invoice document.
 */
using System;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
	/// <summary>
	/// Plain holder with no checks, so any of the three values may be null. The protected
	/// constructor limits empty creation to subclasses.
	/// </summary>
	[DataClass("MissingReference")]
	public class MissingReference
	{
		protected MissingReference()
		{
		}

		public MissingReference( CachedEntityInfo referenced, CachedEntityInfo referencing, string referencingPath )
		{
			this.referenced = referenced;
			this.referencing = referencing;
			this.referencingPath = referencingPath;
		}

		public CachedEntityInfo Referenced
		{
			get
			{
				return referenced;
			}
			set
			{
				referenced = value;
			}
		}

		public CachedEntityInfo Referencing
		{
			get
			{
				return referencing;
			}
			set
			{
				referencing = value;
			}
		}

		public String ReferencingPath
		{
			get
			{
				return referencingPath;
			}
			set
			{
				referencingPath = value;
			}
		}

		private CachedEntityInfo referenced; 

		private CachedEntityInfo referencing; 

		private String referencingPath; 
	}
	
	[DataClass("PrivillegedOp")]
	public class PrivillegedOp
	{
		/// <summary>
		/// Unlike most classes in these files, the parameterless constructor here is public and not
		/// marked Obsolete.
		/// </summary>
		public PrivillegedOp()
		{
		}

		/// <summary>
		/// Values are stored as given; date and authData may be null.
		/// </summary>
		public PrivillegedOp( User user, DateTime? date, AuthData authData )
		{
			this.user = user;
			this.date = date;
			this.authData = authData;
		}

		public User User
		{
			get
			{
				return user;
			}
			set
			{
				user = value;
			}
		}

		public DateTime? Date
		{
			get
			{
				return date;
			}
			set
			{
				date = value;
			}
		}

		public AuthData AuthData
		{
			get
			{
				return authData;
			}
			set
			{
				authData = value;
			}
		}

		private User user; 

		private DateTime? date; 

		private AuthData authData; 
	}

	/// <summary>
	/// Transaction about sum of storeFrom amounts
	/// </summary>
	[DataClass("ATransactionSumSession")]
	public class ATransactionSumSession : BrarovoEvent
	{
		/// <summary>
		/// Only subclasses can call this empty constructor. The StoreFrom and ProductTo setters
		/// reject null, while both public constructors assign those fields directly.
		/// </summary>
		protected ATransactionSumSession()
		{
		}

		/// <summary>
		/// Full value constructor
		/// </summary>
		public ATransactionSumSession( System.Guid id, DepartmentEntity department, System.DateTime date, 
			System.Guid? sessionId, Store storeFrom, Product productTo, ProductSize productSizeTo, decimal sum, decimal amountTo ) : base( id, department, date )
		{
			this.sessionId = sessionId;
			this.storeFrom = storeFrom;
			this.productTo = productTo;
			this.productSizeTo = productSizeTo;
			this.sum = sum;
			this.amountTo = amountTo;
		}
        
        /// <summary>
        /// Short form: the base constructor gets no department, and sessionId and productSizeTo
        /// stay null.
        /// </summary>
        public ATransactionSumSession(System.Guid id, DateTime date, Store storeFrom, Product productTo, decimal sum, decimal amountTo) : base(id, date)
        {
            this.storeFrom = storeFrom;
            this.productTo = productTo;
            this.sum = sum;
            this.amountTo = amountTo;
        }

        public System.Guid? SessionId
		{
			get { return sessionId; }
			set { sessionId = value; }
		}

		public Store StoreFrom
		{
			get
			{
				return storeFrom;
			}
			set
			{
				if ( value == null )
				{
					throw new ArgumentNullException( "value", "Unable to assign null to property marked as NotNull" );
				}
				storeFrom = value;
			}
		}
		public Product ProductTo
		{
			get
			{
				return productTo;
			}
			set
			{
				if ( value == null )
				{
					throw new ArgumentNullException( "value", "Unable to assign null to property marked as NotNull" );
				}
				productTo = value;
			}
		}
		public ProductSize ProductSizeTo
		{
			get { return productSizeTo; }
			set { productSizeTo = value; }
		}

		/// <summary>
		/// Sum and AmountTo are non-nullable decimals, so unset values read as 0 rather than null.
		/// </summary>
		public decimal Sum
		{
			get { return sum; }
			set { sum = value; }
		}
		
		public decimal AmountTo
		{
			get { return amountTo; }
			set { amountTo = value; }
		}

		private System.Guid? sessionId;

		[NotNullField]
		private Store storeFrom; 

		[NotNullField]
		private Product productTo; 

		private ProductSize productSizeTo; 

		[HasDefaultValue]
		private decimal sum; 


		[HasDefaultValue]
		private decimal amountTo; 

	}

	/// <summary>
	/// Carries the identifying fields of an ATransactionSumSession plus a date, but no Sum or
	/// AmountTo. It declares no base type and no Equals or GetHashCode override, so two keys with
	/// equal field values count as different keys in a Dictionary or HashSet.
	/// </summary>
	[DataClass("ATransactionSumSessionKey")]
	public class ATransactionSumSessionKey
	{
		protected ATransactionSumSessionKey()
		{
		}
		
		public ATransactionSumSessionKey(System.Guid? sessionId, DateTime date, Store storeFrom, Product productTo, ProductSize productSizeTo)
		{
			this.sessionId = sessionId;
			this.date = date;
			this.storeFrom = storeFrom;
			this.productTo = productTo;
			this.productSizeTo = productSizeTo;
		}
		
		/// <summary>
		/// Leaves sessionId and productSizeTo null, like the short ATransactionSumSession
		/// constructor.
		/// </summary>
		public ATransactionSumSessionKey(DateTime date, Store storeFrom, Product productTo)
		{
			this.date = date;
			this.storeFrom = storeFrom;
			this.productTo = productTo;
		}

		public System.Guid? SessionId
		{
			get { return sessionId; }
			set { sessionId = value; }
		}

		public DateTime Date
		{
			get { return date; }
			set { date = value; }
		}

		public Store StoreFrom
		{
			get
			{
				return storeFrom;
			}
			// Same null rule as ATransactionSumSession.StoreFrom; the same applies to ProductTo
			// below.
			set
			{
				if ( value == null )
				{
					throw new ArgumentNullException( "value", "Unable to assign null to property marked as NotNull" );
				}
				storeFrom = value;
			}
		}
		public Product ProductTo
		{
			get
			{
				return productTo;
			}
			set
			{
				if ( value == null )
				{
					throw new ArgumentNullException( "value", "Unable to assign null to property marked as NotNull" );
				}
				productTo = value;
			}
		}
		public ProductSize ProductSizeTo
		{
			get { return productSizeTo; }
			set { productSizeTo = value; }
		}

		private System.Guid? sessionId;
		private DateTime date;

		[NotNullField]
		private Store storeFrom; 

		[NotNullField]
		private Product productTo;

		private ProductSize productSizeTo;
	}

	/// <summary>
	/// Abstract base for a payment against an invoice document, with a sum, a date, a source
	/// account and a cash-flow category. Both constructors are protected, so only subclasses create
	/// instances, and no value is checked for null.
	/// </summary>
	[DataClass("AbstractDocumentPaymentItem")]
	public abstract class AbstractDocumentPaymentItem
	{
		protected AbstractDocumentPaymentItem()
		{
		}

		/// <summary>
		/// All five values are stored as given; sum and date are nullable.
		/// </summary>
		protected AbstractDocumentPaymentItem( AbstractInvoiceDocument document, decimal? sum, DateTime? date, Account accountFrom, CashFlowCategory cashFlowCategory )
		{
			this.document = document;
			this.sum = sum;
			this.date = date;
			this.accountFrom = accountFrom;
			this.cashFlowCategory = cashFlowCategory;
		}

		public AbstractInvoiceDocument Document
		{
			get
			{
				return document;
			}
			set
			{
				document = value;
			}
		}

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

		public DateTime? Date
		{
			get
			{
				return date;
			}
			set
			{
				date = value;
			}
		}

		public Account AccountFrom
		{
			get
			{
				return accountFrom;
			}
			set
			{
				accountFrom = value;
			}
		}

		public CashFlowCategory CashFlowCategory
		{
			get
			{
				return cashFlowCategory;
			}
			set
			{
				cashFlowCategory = value;
			}
		}

		private AbstractInvoiceDocument document; 


		private decimal? sum; 

		private DateTime? date; 

		private Account accountFrom; 

		private CashFlowCategory cashFlowCategory; 
	}
}
