/*
 * Maps an accounting transaction, a sum moved from one transaction part to another, onto rows of
 * the FrontDataTransaction table and converts it into the Brarovo.Data.AccountingTransaction form.
 * Complex values live in objects and reach the mapper through string or id shadow properties. The
 * parts travel as XML text and the type as its code. The cash flow category travels as its id and
 * is resolved back to an entity through the server entity service. The constructors stamp creation
 * info and EventCode; WriteFields then copies the fields onto the converted object, with the
 * creation date also going into DateSecondary.
 */
using System;
using System.Security.Permissions;
using LinqToDB.Mapping;
using Brarovo.CashServer.Data.Helpers;
using Brarovo.CashServer.LinqToDB;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.Data;
using Brarovo.Framework.Data;
using Brarovo.Framework.Data.Mapping.Conversion;
using Brarovo.Framework.Data.Mapping.LinqToDB;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.Common.Contract;
using Brarovo.Framework.Common.XmlSerialization;
using XmlMember = Brarovo.Framework.Common.XmlSerialization.XmlMemberAttribute;

namespace Brarovo.CashServer.Data
{
	[Table(Name = "FrontDataTransaction")]
	public class AccountingTransaction :
		FrontDataTransaction,
		IRmsCompatible<Brarovo.Data.AccountingTransaction>,
		IAccountingTransaction
	{
		/// <summary>
		/// Event code stamped by both constructors; subclasses that share the table hide it with
		/// their own code and overwrite EventCode after this class's constructor has run.
		/// </summary>
		internal const string Code = "AT";

		/// <summary>
		/// Captured once at construction from OperationDateWrapper and not mapped to a column;
		/// WriteFields reports it as CreatedInfo and its Date as DateSecondary.
		/// </summary>
		private readonly OperationInfo createdInfo;

		[Column(Name = "at_type", DbType = "nvarchar(4000)")]
		public string TypeCode
		{
			// Stored as the type's _Value code; reading a row back calls TransactionType.Parse on
			// it, and a null column gives a null Type.
			get { return Type == null ? null : Type._Value; }
			set { Type = value != null ? TransactionType.Parse(value) : null; }
		}

		public TransactionType Type { get; set; }

		public OperationInfo ModifiedInfo { get; set; }

		[Column(Name = "at_account_form", DbType = "nvarchar(4000)")]
		public string AccountFromData
		{
			// The From part is persisted as XML text through Serializer; the setter is the
			// inverse, so a null column yields a null part.
			get
			{
				return From == null ? null : Serializer.GetXmlText(From);
			}
			set
			{
				From = value == null ? null : Serializer.Deserialize<AccountingTransactionPart>(value);
			}
		}

		[Column(Name = "at_account_to", DbType = "nvarchar(4000)")]
		public string AccountToData
		{
			get
			{
				return To == null ? null : Serializer.GetXmlText(To);
			}
			set
			{
				// To is declared as the interface, but both this setter and the constructor only
				// ever assign an AccountingTransactionPart, which WriteFields relies on when it
				// casts To back.
				To = value == null ? null : Serializer.Deserialize<AccountingTransactionPart>(value);
			}
		}

		public AccountingTransactionPart From { get; private set; }

		public IAccountingTransactionPart To { get; private set; }

		/// <summary>
		/// Two mappings of one column: SqlCe uses numeric(29,4) and SQLite numeric(15,4), both
		/// keeping four decimal places.
		/// </summary>
		[Column(Name = "at_sum", DbType = "numeric(29,4)", CanBeNull = true, Configuration = "SqlCe")]
		[Column(Name = "at_sum", DbType = "numeric(15,4)", CanBeNull = true, Configuration = "SQLite")]
		public decimal Sum { get; set; }

		[Column(Name = "at_num", DbType = "nvarchar(4000)")]
		public string Num { get; set; }

		/// <summary>
		/// Under the SQLite configuration the Guid is stored as TEXT with COLLATE NOCASE, so
		/// comparisons of the stored ids ignore letter case; the other Guid columns repeat this
		/// pattern.
		/// </summary>
		[Column(Name = "at_document_id")]
		[Column(Name = "at_document_id", DbType = "TEXT", CreateFormat = "{0} {1} {2} {3} COLLATE NOCASE", Configuration = BrarovoDbTables.SQLITE_CONFIGURATION_NAME)]
		public Guid? DocumentId { get; set; }

		[Column(Name = "at_comment", DbType = "nvarchar(4000)")]
		public string Comment { get; set; }

		protected ICashFlowCategory CashFlowCategory { get; set; }

		[Column(Name = "at_cashFlowCategory_id")]
		[Column(Name = "at_cashFlowCategory_id", DbType = "TEXT", CreateFormat = "{0} {1} {2} {3} COLLATE NOCASE", Configuration = BrarovoDbTables.SQLITE_CONFIGURATION_NAME)]
		public Guid? CashFlowCategoryId
		{
			get { return CashFlowCategory?.Id; }
			// Only the id is stored. Assigning an id loads the whole category through
			// ServerEntities, and the getter then returns that loaded entity's Id.
			set { CashFlowCategory = value.HasValue ? ServiceFactory.Instance.ServerEntities.Get<Data.CashFlowCategory>(value.Value) : null; }
		}

		[Column(Name = "at_сashDrawer_id")]
		[Column(Name = "at_сashDrawer_id", DbType = "TEXT", CreateFormat = "{0} {1} {2} {3} COLLATE NOCASE", Configuration = BrarovoDbTables.SQLITE_CONFIGURATION_NAME)]
		public Guid? CashDrawerId { get; set; }

		private bool? isFiscal;

		[Column(Name = "at_is_fiscal", CanBeNull = true)]
		public bool? NullableIsFiscal
		{
			get
			{
				return isFiscal;
			}
			set
			{
				// Any assignment turns null into false, so the getter returns null only while the
				// property has never been set.
				isFiscal = value.GetValueOrDefault();
			}
		}

		private bool isHiddenOnCashRegister;

		[Column(Name = "at_is_hidden_on_CR", CanBeNull = true)]
		public bool? NullableIsHiddenOnCashRegister
		{
			get
			{
				return isHiddenOnCashRegister;
			}
			set
			{
				// The backing field is a plain bool, so a null column reads back as false.
				isHiddenOnCashRegister = value.GetValueOrDefault();
			}
		}

		/// <summary>
		/// Parameterless path: dates the base event with the current time and leaves parts, type
		/// and ModifiedInfo unset, to be filled through the mapped properties.
		/// </summary>
		protected AccountingTransaction() : base(DateTime.Now)
		{
			createdInfo = OperationDateWrapper.GetOpInfo();
			EventCode = Code;
		}

		public AccountingTransaction(DateTime date, TransactionType type, AccountingTransactionPart from,
			AccountingTransactionPart to, decimal sum) : base(date)
		{
			// Type and both parts are required; the sum is accepted as given, with no range check.
			if (type == null)
			{
				throw new BrarovoException("type == null");
			}
			if (from == null)
			{
				throw new BrarovoException("from == null");
			}
			if (to == null)
			{
				throw new BrarovoException("to == null");
			}

			From = from;
			To = to;
			Type = type;
			Sum = sum;
			// ModifiedInfo and createdInfo come from two separate GetOpInfo calls.
			ModifiedInfo = OperationDateWrapper.GetOpInfo();
			createdInfo = OperationDateWrapper.GetOpInfo();
			EventCode = Code;
		}

		protected override void WriteFields(Brarovo.Data.BrarovoEvent destination)
		{
			// Base fields are written first; the cast then requires a
			// Brarovo.Data.AccountingTransaction target or a subtype, otherwise it throws
			// InvalidCastException.
			base.WriteFields(destination);
			var dest = (Brarovo.Data.AccountingTransaction)destination;
			dest.Type = Type;
			dest.ModifiedInfo = ModifiedInfo.NullSafeConvertTo<Brarovo.Data.OperationInfo>();
			dest.DateSecondary = createdInfo.Date;
			dest.CreatedInfo = createdInfo.NullSafeConvertTo<Brarovo.Data.OperationInfo>();
			dest.From = From.NullSafeConvertTo<Brarovo.Data.AccountingTransactionPart>();
			dest.To = ((AccountingTransactionPart)To).NullSafeConvertTo<Brarovo.Data.AccountingTransactionPart>();
			dest.Sum = Sum;
			dest.Num = Num;
			dest.DocumentId = DocumentId;
			dest.Comment = Comment;
			dest.SessionId = SessionId;
			dest.CashFlowCategory = ((Data.CashFlowCategory)CashFlowCategory).NullSafeConvertTo<Brarovo.Data.CashFlowCategory>();
		}

		/// <summary>
		/// Explicit interface implementation, reachable only through IRmsCompatible; it builds a
		/// fresh target and fills it via WriteFields.
		/// </summary>
		Brarovo.Data.AccountingTransaction IRmsCompatible<Brarovo.Data.AccountingTransaction>.ConvertTo()
		{
			var result = new Brarovo.Data.AccountingTransaction();
			WriteFields(result);
			return result;
		}

		public override string ToString()
		{
			// The sessionNum slot prints Num.
			return string.Format("{0}(sessionId={1}, sessionNum={2}, date={3}, type={4}, sum={5})", GetType().Name, SessionId, Num, Date, Type._Value, Sum);
		}
	}
}
