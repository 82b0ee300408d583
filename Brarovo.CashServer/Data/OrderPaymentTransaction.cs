using System;
using LinqToDB.Mapping;
using Brarovo.CashServer.PaymentSystem;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Data;
using Brarovo.Framework.Common.XmlSerialization;
using CurrencyInfo = Brarovo.CashServer.Services.Data.CurrencyInfo;
using PaymentType = Brarovo.CashServer.PaymentSystem.PaymentType;

namespace Brarovo.CashServer.Data
{
	/// <summary>
	/// Событие - платеж по заказу.
	/// </summary>
	[Table(Name = "FrontDataTransaction")]
	public abstract class OrderPaymentTransaction : CafeSessionTransaction, IOrderPaymentTransaction, IRmsCompatible<Brarovo.Data.OrderPaymentTransaction>
	{
		#region serializable

		#region Поле 'PaymentType'

		/// <summary>
		/// Тип оплаты. 
		/// </summary>
		public IPaymentType PaymentType { get; set; }

		/// <summary>
		/// Only the Id is stored; on load the setter resolves the full PaymentType from the server
		/// entities, so the entity must already be known when the row is materialised.
		/// </summary>
		[Column(Name="opt_payment_typeid", CanBeNull = true)]
		[Column(Name = "opt_payment_typeid", CanBeNull = true, DbType = "TEXT", CreateFormat = "{0} {1} {2} {3} COLLATE NOCASE", Configuration = "SQLite")]
		public Guid? PaymentTypeId
		{
			get { return PaymentType?.Id; }
			// A null column value clears PaymentType rather than keeping a stale one.
			set { PaymentType = value.HasValue ? ServiceFactory.Instance.ServerEntities.Get<PaymentType>(value.Value) : null; }
		}

		#endregion

		#region Поле 'PaymentMethod'

		/// <summary>
		/// Метод оплаты.
		/// </summary>
		public IPaymentMethod PaymentMethod { get; set; }

		[Column(Name = "opt_payment_method_id", CanBeNull = true)]
		[Column(Name = "opt_payment_method_id", CanBeNull = true, DbType = "TEXT", CreateFormat = "{0} {1} {2} {3} COLLATE NOCASE", Configuration = "SQLite")]
		public Guid? PaymentMethodId
		{
			get { return PaymentMethod?.Id; }
			// Resolved through the IPaymentMethod interface, unlike the other lookups, which use
			// concrete types.
			set { PaymentMethod = value.HasValue ? ServiceFactory.Instance.ServerEntities.Get<IPaymentMethod>(value.Value) : null; }
		}

		#endregion

		#region Поле 'DonationType'

		/// <summary>
		/// Вид донации для осуществленного платежа.
		/// Имеет значение только при присутствии в блюдах заказа, по которому был произведен платеж, блюд с признаком "Донация", осуществляющих перевод резервного счета на резервный счет выбранного в оплате вида донации.
		/// </summary>
		public IDonationType DonationType { get; set; }

		[Column(Name = "opt_donation_type_id", CanBeNull = true)]
		[Column(Name = "opt_donation_type_id", CanBeNull = true, DbType = "TEXT", CreateFormat = "{0} {1} {2} {3} COLLATE NOCASE", Configuration = "SQLite")]
		public Guid? DonationTypeId
		{
			get { return DonationType?.Id; }
			set { DonationType = value.HasValue ? ServiceFactory.Instance.ServerEntities.Get<DonationType>(value.Value) : null; }
		}

		#endregion

		#region Поле 'OrderId'

		/// <summary>
		/// Идентификатор заказа, для которого проводится транзакция.
		/// </summary>
		[Column(Name = "opt_orderid")]
		[Column(Name = "opt_orderid", DbType = "TEXT", CreateFormat = "{0} {1} {2} {3} COLLATE NOCASE", Configuration = "SQLite")]
		public Guid? TransactionOrderId { get; set; }

		#endregion

		#region Поле 'PaymentComment'

		/// <summary>Комментарий к платежу.</summary>
		[Column(Name = "opt_payment_comment", DbType = "nvarchar(4000)")]
		public string PaymentComment { get; set; }

		#endregion

		#region поле 'IsFiscalizedExternally'

		[Column(Name = "opt_is_fiscalized_externally", CanBeNull = true)]
		public bool? NullableIsFiscalizedExternally
		{
			get { return IsFiscalizedExternally; }
			// A null column value (for example, from a row written before the column existed)
			// reads as false.
			set { IsFiscalizedExternally = value == true; }
		}

		/// <summary>
		/// Платеж фискализован во внешней системе и не должен фискализоваться при закрытии пречека.
		/// </summary>
		public bool IsFiscalizedExternally { get; set; }

		#region поле 'IsProcessedAsDiscount'

		[Column(Name = "opt_is_processed_as_discount", CanBeNull = true)]
		public bool? NullableIsProcessedAsDiscount
		{
			get { return IsProcessedAsDiscount; }
			set { IsProcessedAsDiscount = value == true; }
		}

		/// <summary>
		/// Флаг, определяющий, обрабатывать ли данную транзакцию при печати x-отчета.
		/// </summary>
		public bool IsProcessedAsDiscount { get; set; }

		#endregion
		#endregion

		#region поле 'IsFiscalizedAsDiscount'

		[Column(Name = "opt_is_fiscalized_as_discount", CanBeNull = true)]
		public bool? NullableIsFiscalizedAsDiscount
		{
			get { return IsFiscalizedAsDiscount; }
			set { IsFiscalizedAsDiscount = value == true; }
		}

		/// <summary>
		/// Данный режим необходим в случае, если платежная система (PaymentProcessor) проводит по одному безналичному типу платежа обе транзакции до передачи в Brarovo.Данная ситуация имеет смысл, когда такой платеж является тип платежом, обрабатываемым как дисконт, и, следовательно, нет возможности пометить платеж как фискализированный внешней системой при приходе события extPayment.
		/// Поэтому для отличения платежа, который нужно фискализировать, и платежа, который фискализировать не нужно, используется данный режим.
		/// </summary>
		public bool IsFiscalizedAsDiscount { get; set; }

		#endregion

		#region Поле 'ChequeNumber'

		/// <summary>Количество фискализированных, не отмененных, транзакций соответствующего типа по сменам данного фискального аппарата, на момент появления данного объекта в базе данных (включая его самого).</summary>
		public int ChequeNumber => NullableChequeNumber ?? 0;

		/// <summary>Количество фискализированных, не отмененных, транзакций соответствующего типа по сменам данного фискального аппарата, на момент появления данного объекта в базе данных (включая его самого).</summary>
		[Column(Name = "opt_cheque_number", CanBeNull = true)]
		public int? NullableChequeNumber { get; set; }

		#endregion

		#region Поле 'PaymentRegisterId'

		/// <summary>
		/// Идентификатор устройства (терминала, фискального регистратора), с помощью которого выполняется оплата заказа.
		/// Имеет значение только по безналичным платежам. 
		/// При наличии нескольких фискальных регистраторов на одном рабочем месте, этот параметр используется, чтобы определить, по какому из них был произведен конкретный безналичный платеж. 
		/// Для расчета выручки по типу расчета не используется.
		/// Для безналичного платежа в блюдах, в котором был выбран фискализируемый способ оплаты (т.е. соответствующий фискальному регистратору), определяет то устройство, с которым будет свтязана фискализируемая часть данной оплаты.
		/// </summary>
		[Column(Name = "opt_payment_register_id", DbType = "nvarchar(4000)", CanBeNull = true)]
		public string NullablePaymentRegisterId
		{
			get { return PaymentRegisterId; }
			// Null from the database becomes an empty string, so PaymentRegisterId is never null
			// after load.
			set { PaymentRegisterId = value ?? string.Empty; }
		}

		public string PaymentRegisterId { get; private set; }

		#endregion

		#region Поле 'IsDefaultNonCash'

		[Column(Name = "opt_is_default_noncash", CanBeNull = true)]
		public bool? NullableIsDefaultNonCash
		{
			get { return IsDefaultNonCash; }
			// Unlike the other flags, a missing value defaults to true, so old rows count as the
			// default non-cash type.
			set { IsDefaultNonCash = value ?? true; }
		}

		public bool IsDefaultNonCash { get; private set; }

		#endregion

		#region Поле 'IsPurchase'

		[Column(Name = "opt_is_purchase", CanBeNull = true)]
		public bool? NullableIsPurchase
		{
			get { return IsPurchase; }
			set { IsPurchase = value == true; }
		}

		public bool IsPurchase { get; private set; }

		#endregion

		#region Поле 'IsWaiterDebt'

		[Column(Name = "opt_is_waiter_debt", CanBeNull = true)]
		public bool? NullableIsWaiterDebt
		{
			get { return IsWaiterDebt; }
			set { IsWaiterDebt = value == true; }
		}

		public bool IsWaiterDebt { get; private set; }

		#endregion

		#region Поле 'Currency'

		/// <summary>Информация о валюте</summary>
		public CurrencyInfo CurrencyInfo { get; private set; }

		[Column(Name = "opt_currency_info", DbType = "nvarchar(4000)", CanBeNull = true)]
		public string Currency
		{
			// Stored as XML text; null CurrencyInfo maps to a null column and back.
			get { return CurrencyInfo == null ? null : Serializer.GetXmlText(CurrencyInfo); }
			set { CurrencyInfo = value == null ? null : Serializer.Deserialize<CurrencyInfo>(value, true); }
		}

		#endregion

		#endregion

		/// <summary>
		/// Создание объекта - только для загрузки с сервера.
		/// </summary>
		protected OrderPaymentTransaction() {}

		/// <summary>
		/// Создание объекта - используется при записи транзакции платежей
		/// </summary>
		protected OrderPaymentTransaction(
			DateTime date,
			IPaymentType paymentType,
			IAccount accountFrom,
			IAccount accountTo,
			decimal sum,
			IUser counteragentFrom,
			IUser counteragentTo,
			IOrderPaymentEvent evt,
			TransactionType type,
			string paymentRegisterId,
			bool isDefaultNonCash,
			ICashDrawer externalCashDrawer,
			bool isPurchase,
			bool isWaiterDebt,
			CurrencyInfo currencyInfo = null)
			: this(
				date, paymentType, accountFrom, accountTo, sum, counteragentFrom, counteragentTo, evt.Cashier, evt.SessionId, evt.SessionNum, evt.Auth,
				evt.Id, evt.OrderId, type, paymentRegisterId,
				isDefaultNonCash, externalCashDrawer, isPurchase, isWaiterDebt, currencyInfo) {}

		/// <summary>
		/// Создает объект, используемый для генерации новой транзакции.
		/// </summary>
		protected OrderPaymentTransaction(
			DateTime date, IPaymentType paymentType, IAccount accountFrom, IAccount accountTo, decimal sum,
			IUser counteragentFrom, IUser counteragentTo, IUser cashier,
			Guid sessionId, int sessionNum, IAuthData auth, Guid causeEventId, Guid orderId, TransactionType type,
			string paymentRegisterId, bool isDefaultNonCash, ICashDrawer externalCashDrawer, bool isPurchase, bool isWaiterDebt, CurrencyInfo currencyInfo = null)
			: base(date, type, accountFrom, accountTo, sum, counteragentFrom, counteragentTo, cashier, sessionId, sessionNum, auth, causeEventId, externalCashDrawer)
		{
			// paymentType must not be null: its PrintCheque, CashFlowCategory and
			// ProcessAsDiscount flags are read here.
			this.PaymentType = paymentType;
			this.NullableIsFiscal = paymentType.PrintCheque;

			// A payment method is recorded only for fiscal payments; for non-fiscal ones it stays
			// null.
			if (this.NullableIsFiscal.Value)
				this.PaymentMethod = paymentType.PaymentMethod;

			// Copied so later changes to the caller's CurrencyInfo do not alter the stored
			// transaction.
			if (currencyInfo != null)
				CurrencyInfo = currencyInfo.Copy();

			IsPurchase = isPurchase;
			IsWaiterDebt = isWaiterDebt;

			CashFlowCategory = paymentType.CashFlowCategory;
			DocumentId = null;
			TransactionOrderId = orderId;

			// Closing a prepayment takes no cheque number (stored as 0), so it does not advance
			// the per-type counter; every other type draws the next number from the session
			// service.
			NullableChequeNumber =
				type == TransactionType.PREPAY_CLOSED
					? 0
					: ServiceFactory.Instance.CafeSessions.GetNextChequeNumber(paymentType);

			PaymentRegisterId = paymentRegisterId;
			IsDefaultNonCash = isDefaultNonCash;

			IsProcessedAsDiscount = paymentType.ProcessAsDiscount;
		}

		/// <summary>
		/// Создает объект для попытки отправки на сервер.
		/// </summary>
		public Brarovo.Data.OrderPaymentTransaction ConvertTo()
		{
			// The subclass supplies the concrete server type, and WriteFields then fills it
			// through the whole override chain.
			var destination = CreateServerOrderPaymentTransaction();
			WriteFields(destination);
			return destination;
		}

		protected abstract Brarovo.Data.OrderPaymentTransaction CreateServerOrderPaymentTransaction();

		protected override void WriteFields(Brarovo.Data.BrarovoEvent destination)
		{
			base.WriteFields(destination);

			var target = destination as Brarovo.Data.OrderPaymentTransaction;

			// Only server objects of the order-payment type get these fields; any other
			// destination keeps just the base fields.
			if (target == null)
				return;
			
			// Casts to the concrete PaymentType, so PaymentType must be set and be of that type,
			// or this throws.
			target.PaymentType = ((PaymentType) PaymentType).GetRmsPaymentType();
			target.OrderId = TransactionOrderId;
			target.ChequeNumber = NullableChequeNumber;
			target.IsFiscal = NullableIsFiscal;
			// Currency data is sent only when present; otherwise the rate and currency sum stay
			// unset on the server object.
			if (CurrencyInfo != null)
			{
				target.CurrencyRateInfo = new CurrencyRateInfo
				{
					Currency = CurrencyInfo.Currency.ConvertTo(),
					CurrencyRate = CurrencyInfo.Rate
				};
				target.SumInCurrency = CurrencyInfo.Sum;
			}
		}
	}
}
