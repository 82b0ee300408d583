/*
 * Turns cash-server data (cheque tasks, currency amounts, customers, deliveries, VAT invoice lines
 * and applied discounts) into read-only models that implement the interfaces consumed by the Razor
 * cheque print templates. Each constructor reads its source once and fills get-only properties,
 * and source collections are materialized with ToList, ToArray or ToDictionary at that moment.
 * Delivery and DiscountItem share a ConvertContext with other converters: Delivery registers
 * itself under its order before converting that order, and DiscountItem looks up order entries
 * that the context must already have converted. Most constructors reject a null source with
 * ArgumentNullException, while Customer accepts a null customer and falls back to defaults.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.AgentTasks;
using Brarovo.CashServer.Services.Data.Deliveries;
using Brarovo.CashServer.Services.Data.Discounts;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.CashServer.Services.RmsEntityRazorWrappers;
using Brarovo.CashServer.Services.Security;
using Brarovo.Common.Extensions;
using Brarovo.Data;
using IxteMex.PrintTemplates;
using IxteMex.PrintTemplates.Cheques.Razor.TemplateModels;
using IxteMex.PrintTemplates.EventArguments.Args;
using IxteMex.PrintTemplates.EventArguments.Constants;
using IxteMex.PrintTemplates.RmsEntityRazorWrappers;
using IxteMex.PrintTemplates.RmsEntityWrappers;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.Phone;
using ICustomer = IxteMex.PrintTemplates.Cheques.Razor.TemplateModels.ICustomer;
using IDiscountCardInfo = IxteMex.PrintTemplates.Cheques.Razor.TemplateModels.IDiscountCardInfo;

namespace IxteMex.Views.Cheques.Razor.DataModels;

/// <summary>
/// Flattens a Brarovo.Data.ChequeTask into a template-facing snapshot; each list element is wrapped
/// by one of the nested private types, so templates never touch the source objects.
/// </summary>
internal sealed class ChequeTask : IChequeTask
{
	private sealed class ChequeTaskSale : IChequeTaskSale
	{
		public string Name { get; }

		public string Article { get; }

		public decimal Amount { get; }

		public decimal Price { get; }

		public decimal ResultSum { get; }

		public decimal NdsPercent { get; }

		public decimal IncreasePercent { get; }

		public decimal IncreaseSum { get; }

		public decimal DiscountPercent { get; }

		public decimal DiscountSum { get; }

		public bool IsSplitVat { get; }

		public string ProductCategoryName { get; }

		/// <summary>
		/// Nullable numeric fields of the sale are turned into plain decimals through
		/// GetValueOrFakeDefault, so templates can print them without null checks.
		/// </summary>
		internal ChequeTaskSale(ChequeSale sale)
		{
			if (sale == null)
			{
				throw new ArgumentNullException("sale");
			}
			Name = sale.Name;
			// Article is filled from the sale's Code.
			Article = sale.Code;
			Amount = sale.Amount.GetValueOrFakeDefault();
			Price = sale.Price.GetValueOrFakeDefault();
			NdsPercent = sale.Nds.GetValueOrFakeDefault();
			IncreasePercent = sale.Increase.GetValueOrFakeDefault();
			IncreaseSum = sale.IncreaseSum.GetValueOrFakeDefault();
			DiscountPercent = sale.Discount.GetValueOrFakeDefault();
			DiscountSum = sale.DiscountSum.GetValueOrFakeDefault();
			ResultSum = sale.Sum.GetValueOrFakeDefault();
			IsSplitVat = sale.IsSplitVat;
			ProductCategoryName = sale.ProductCategoryName;
		}
	}

	private sealed class ChequeTaskDiscountItem : IChequeTaskDiscountItem
	{
		public string Name { get; }

		public decimal Percent { get; }

		public decimal Sum { get; }

		public string CardNumber { get; }

		internal ChequeTaskDiscountItem(ChequeTaskDiscountIncreaseItem discountItem)
		{
			if (discountItem == null)
			{
				throw new ArgumentNullException("discountItem");
			}
			Name = discountItem.Name;
			Percent = discountItem.Percent;
			Sum = discountItem.Sum;
			// The card number is exposed only when the item was applied by card; otherwise it
			// stays null even if the source carries a card number.
			CardNumber = (discountItem.ByCard ? discountItem.CardNumber : null);
		}
	}

	private sealed class ChequeTaskPrepayItem : IChequeTaskPrepayItem
	{
		public decimal Sum { get; }

		public string PaymentTypeName { get; }

		public string CurrencyName { get; }

		public decimal SumInCurrency { get; }

		public string Comment { get; }

		internal ChequeTaskPrepayItem(PrepayItem prepay)
		{
			if (prepay == null)
			{
				throw new ArgumentNullException("prepay");
			}
			Sum = prepay.Sum;
			PaymentTypeName = prepay.PaymentType;
			CurrencyName = prepay.CurrencyName;
			SumInCurrency = prepay.SumInCurrency;
			Comment = prepay.Comment;
		}
	}

	private sealed class ChequeTaskPaymentItem : IChequeTaskPaymentItem
	{
		public decimal Sum { get; }

		public string PaymentTypeName { get; }

		public string CurrencyName { get; }

		public decimal SumInCurrency { get; }

		public string Comment { get; }

		public bool IsFiscal { get; }

		public int ChequeNumber { get; }

		internal ChequeTaskPaymentItem(ChequeCardPayment payment)
		{
			if (payment == null)
			{
				throw new ArgumentNullException("payment");
			}
			Sum = payment.Sum;
			PaymentTypeName = payment.Name;
			CurrencyName = payment.CurrencyName;
			SumInCurrency = payment.SumInCurrency;
			Comment = payment.Comment;
			IsFiscal = payment.IsFiscal;
			ChequeNumber = payment.ChequeNumber;
		}
	}

	public string CashierName { get; }

	public bool Detailed { get; }

	public decimal CashPayment { get; }

	public decimal ResultSum { get; }

	public bool IsStorno { get; }

	public bool IsBuy { get; }

	public bool PrintNds { get; }

	public Guid? GuestId { get; }

	public IEnumerable<IChequeTaskSale> Sales { get; }

	public IEnumerable<IChequeTaskDiscountItem> LocalTaxes { get; }

	public IEnumerable<IChequeTaskDiscountItem> LocalTaxVats { get; }

	public IEnumerable<IChequeTaskDiscountItem> Vats { get; }

	public IEnumerable<IChequeTaskDiscountItem> Increases { get; }

	public IEnumerable<IChequeTaskDiscountItem> Discounts { get; }

	public IEnumerable<IChequeTaskPrepayItem> Prepayments { get; }

	public IEnumerable<IChequeTaskPaymentItem> CashPayments { get; }

	public IEnumerable<IChequeTaskPaymentItem> CardPayments { get; }

	public IEnumerable<IChequeTaskPaymentItem> AdditionalPayments { get; }

	/// <summary>
	/// Scalar flags are copied first, then each of the ten source collections is projected into
	/// wrapper objects; a null source collection makes Select throw ArgumentNullException, and a
	/// null element makes the nested constructor throw.
	/// </summary>
	internal ChequeTask(Brarovo.Data.ChequeTask chequeTask)
	{
		if (chequeTask == null)
		{
			throw new ArgumentNullException("chequeTask");
		}
		CashierName = chequeTask.CashierName;
		Detailed = chequeTask.Detailed;
		CashPayment = chequeTask.CashPayment;
		ResultSum = chequeTask.ResultSum;
		// The template-side name IsStorno comes from the source property Storno.
		IsStorno = chequeTask.Storno;
		IsBuy = chequeTask.IsBuy;
		PrintNds = chequeTask.PrintNds;
		GuestId = chequeTask.GuestId;
		IEnumerable<ChequeSale> sales = chequeTask.Sales;
		// ToList enumerates the source once, so templates that walk Sales several times see the
		// same wrapper instances instead of re-running the projection.
		Sales = sales.Select((ChequeSale sale) => new ChequeTaskSale(sale)).ToList();
		IEnumerable<ChequeTaskDiscountIncreaseItem> localTaxes = chequeTask.LocalTaxes;
		// Local taxes, their VATs, VATs, increases and discounts all use the same
		// ChequeTaskDiscountItem shape; only the source list differs.
		LocalTaxes = localTaxes.Select((ChequeTaskDiscountIncreaseItem item) => new ChequeTaskDiscountItem(item)).ToList();
		IEnumerable<ChequeTaskDiscountIncreaseItem> localTaxVats = chequeTask.LocalTaxVats;
		LocalTaxVats = localTaxVats.Select((ChequeTaskDiscountIncreaseItem item) => new ChequeTaskDiscountItem(item)).ToList();
		IEnumerable<ChequeTaskDiscountIncreaseItem> vats = chequeTask.Vats;
		Vats = vats.Select((ChequeTaskDiscountIncreaseItem item) => new ChequeTaskDiscountItem(item)).ToList();
		IEnumerable<ChequeTaskDiscountIncreaseItem> increases = chequeTask.Increases;
		Increases = increases.Select((ChequeTaskDiscountIncreaseItem item) => new ChequeTaskDiscountItem(item)).ToList();
		IEnumerable<ChequeTaskDiscountIncreaseItem> discounts = chequeTask.Discounts;
		Discounts = discounts.Select((ChequeTaskDiscountIncreaseItem item) => new ChequeTaskDiscountItem(item)).ToList();
		IEnumerable<PrepayItem> prepayItems = chequeTask.PrepayItems;
		Prepayments = prepayItems.Select((PrepayItem prepay) => new ChequeTaskPrepayItem(prepay)).ToList();
		IEnumerable<ChequeCardPayment> cashPayments = chequeTask.CashPayments;
		// Cash, card and additional payments are all built from ChequeCardPayment and share
		// ChequeTaskPaymentItem, which also carries the fiscal flag and cheque number.
		CashPayments = cashPayments.Select((ChequeCardPayment payment) => new ChequeTaskPaymentItem(payment)).ToList();
		IEnumerable<ChequeCardPayment> cardPayments = chequeTask.CardPayments;
		CardPayments = cardPayments.Select((ChequeCardPayment payment) => new ChequeTaskPaymentItem(payment)).ToList();
		IEnumerable<ChequeCardPayment> additionalPayments = chequeTask.AdditionalPayments;
		AdditionalPayments = additionalPayments.Select((ChequeCardPayment payment) => new ChequeTaskPaymentItem(payment)).ToList();
	}
}
/// <summary>
/// Holds an additional-currency amount together with its rate; nothing is validated, so a null
/// currency is stored as given.
/// </summary>
internal sealed class CurrencyInfo : ICurrencyInfo
{
	private readonly IAdditionalCurrency currency;

	private readonly decimal rate;

	private readonly decimal sum;

	public decimal Sum => sum;

	public decimal Rate => rate;

	public IAdditionalCurrency Currency => currency;

	internal CurrencyInfo(IAdditionalCurrency currency, decimal rate, decimal sum)
	{
		this.currency = currency;
		this.rate = rate;
		this.sum = sum;
	}
}
/// <summary>
/// Customer data for templates; used by Delivery, where it is built even when the delivery has no
/// linked customer record.
/// </summary>
internal sealed class Customer : ICustomer
{
	private sealed class Phone : IPhone
	{
		public string Number { get; }

		public bool IsMain { get; }

		internal Phone(Brarovo.CashServer.Services.Data.Phone phone)
		{
			if (phone == null)
			{
				throw new ArgumentNullException("phone");
			}
			// Numbers are converted to international format once, at construction, so templates
			// print them as stored here.
			Number = PhoneUtils.ConvertToInternationalFormat(phone.Number);
			IsMain = phone.IsMain;
		}
	}

	private sealed class Email : IEmail
	{
		public string Value { get; }

		public bool IsMain { get; }

		internal Email(Brarovo.CashServer.Services.Data.Email email)
		{
			if (email == null)
			{
				throw new ArgumentNullException("email");
			}
			Value = email.Value;
			IsMain = email.IsMain;
		}
	}

	public string Name { get; }

	public string Surname { get; }

	public string Comment { get; }

	public string CardNumber { get; }

	/// <summary>
	/// No discount type is provided for the customer's card; templates always get null here.
	/// </summary>
	public IDiscountType CardDiscountType => null;

	public bool InBlackList { get; }

	public string BlackListReason { get; }

	public IEnumerable<IPhone> Phones { get; }

	public IEnumerable<IAddress> Addresses { get; }

	public IEnumerable<IEmail> Emails { get; }

	/// <summary>
	/// Example: customer null and customerName "Ann" gives Name "Ann", Surname, Comment, CardNumber
	/// and BlackListReason null, InBlackList false and empty Phones, Addresses and Emails; with
	/// both null, Name is the empty string.
	/// </summary>
	internal Customer(Brarovo.CashServer.Services.Data.ICustomer customer, string customerName = null)
	{
		// A customer record's own Name wins over customerName; customerName is only used when the
		// record or its Name is null.
		Name = customer?.Name ?? customerName ?? string.Empty;
		Surname = customer?.Surname;
		Comment = customer?.Comment;
		CardNumber = customer?.CardNumber;
		InBlackList = customer?.InBlackList ?? false;
		BlackListReason = customer?.BlackListReason;
		// The empty-array fallback applies only when customer itself is null; for a non-null
		// customer its Phones collection is enumerated directly and each element is wrapped.
		Phones = customer?.Phones.Select((Brarovo.CashServer.Services.Data.Phone phone) => new Phone(phone)).ToArray() ?? Array.Empty<IPhone>();
		Addresses = customer?.Addresses.Select((Brarovo.CashServer.Services.Data.Address address) => new Address(address)).ToArray() ?? Array.Empty<IAddress>();
		Emails = customer?.Emails.Select((Brarovo.CashServer.Services.Data.Email email) => new Email(email)).ToArray() ?? Array.Empty<IEmail>();
	}
}
/// <summary>
/// Template view of a delivery order, built from the order and its Delivery data, with the nested
/// order converted through the shared context.
/// </summary>
internal sealed class Delivery : IDelivery
{
	public Guid DeliveryId { get; }

	public IUser Courier { get; }

	public IUser DeliveryOperator { get; }

	public IxteMex.PrintTemplates.Cheques.Razor.TemplateModels.DeliveryStatus Status { get; }

	public int Number { get; }

	public string Comment { get; }

	public DateTime Created { get; }

	public DateTime? ConfirmTime { get; }

	public DateTime DeliverTime { get; }

	public DateTime? PrintTime { get; }

	public DateTime? CookingFinishTime { get; }

	public DateTime? BillTime { get; }

	public DateTime? ActualDeliverTime { get; }

	public DateTime? CancelTime { get; }

	public DateTime? CourierSendTime { get; }

	public DateTime? CloseTime { get; }

	public string CancelCause { get; }

	public ICustomer Customer { get; }

	public IAddress Address { get; }

	public string Phone { get; }

	public string PhoneExtension { get; }

	public string Email { get; }

	public bool HasProblem { get; }

	public string ProblemComment { get; }

	public bool SplitBetweenPersons { get; }

	public bool IsSelfService { get; }

	public IOrder Order { get; }

	public int PersonCount { get; }

	public DateTime? PredictedCookingCompleteTime { get; }

	public bool? IsAsap { get; }

	public int RepeatDeliveryBillNumber { get; }

	public bool IsPrintedBillActual { get; }

	internal Delivery(IDeliveryOrder order, ConvertContext context)
	{
		if (order == null)
		{
			throw new ArgumentNullException("order");
		}
		if (context == null)
		{
			throw new ArgumentNullException("context");
		}
		// The instance is registered under the order before any field is filled, so the context
		// already links this order to this object while the order is converted further down.
		context.Register(order, this);
		DeliveryId = order.Delivery.Id;
		Courier = context.WrapContext.NullSafeWrapOrGetWrapped(order.Delivery.Courier);
		DeliveryOperator = context.WrapContext.NullSafeWrapOrGetWrapped(order.Delivery.DeliveryOperator);
		// The cash-server delivery status is mapped to the template enum through EnumConverters.
		Status = EnumConverters.Convert(order.Delivery.Status);
		Number = order.Number;
		Comment = order.Delivery.Comment;
		Created = order.Delivery.CreateTime;
		ConfirmTime = order.Delivery.ConfirmTime;
		DeliverTime = order.Delivery.DeliverTime;
		PrintTime = order.Delivery.PrintTime;
		CookingFinishTime = order.Delivery.CookingFinishTime;
		// Several template names differ from the source: BillTime comes from BillDateTime,
		// ActualDeliverTime from ActualTime and CourierSendTime from LastSendTime.
		BillTime = order.Delivery.BillDateTime;
		ActualDeliverTime = order.Delivery.ActualTime;
		CancelTime = order.Delivery.CancelTime;
		CourierSendTime = order.Delivery.LastSendTime;
		CloseTime = order.Delivery.CloseTime;
		// CancelCause is the cause's name, or null when no cause is set.
		CancelCause = order.Delivery.CancelCause?.Name;
		// Customer is never null here; without a customer record it is built from the delivery's
		// CustomerName.
		Customer = new Customer(order.Delivery.GetCustomer(), order.Delivery.CustomerName);
		// Address, unlike Customer, stays null when the delivery has none.
		Address = ((order.Delivery.Address == null) ? null : new Address(order.Delivery.Address));
		Phone = PhoneUtils.ConvertToInternationalFormat(order.Delivery.Phone);
		PhoneExtension = order.Delivery.PhoneExtension;
		Email = order.Delivery.Email;
		HasProblem = order.Delivery.HasProblem;
		ProblemComment = order.Delivery.ProblemComment;
		// PersonCount comes from the order's initial guest count, not from the delivery.
		PersonCount = order.InitialGuestsAmount;
		SplitBetweenPersons = order.Delivery.SplitBetweenPersons;
		IsSelfService = order.IsSelfService();
		// The order goes through the context, so a single delivery order that is already converted
		// yields the same IOrder instance.
		Order = context.ConvertOrGetConverted(order);
		PredictedCookingCompleteTime = order.Delivery.PredictedCookingCompleteTime;
		IsAsap = order.Delivery.IsAsap;
		RepeatDeliveryBillNumber = order.Delivery.RepeatDeliveryBillNumber;
		IsPrintedBillActual = order.Delivery.IsPrintedBillActual;
	}
}
/// <summary>
/// One VAT invoice line for templates; there is no null check, so a null argument fails on the
/// first property read.
/// </summary>
internal sealed class DetailedVatInvoiceItem : IDetailedVatInvoiceItem
{
	public string Name { get; }

	public decimal Amount { get; }

	public decimal Sum { get; }

	public decimal VatRate { get; }

	public decimal SumWithVat { get; }

	internal DetailedVatInvoiceItem(AbstractVatInvoiceItem vatInvoiceItem)
	{
		Name = vatInvoiceItem.Description;
		// Only the Brarovo.Data.DetailedVatInvoiceItem subtype carries a dish amount; for any
		// other AbstractVatInvoiceItem, Amount is 0.
		Amount = (vatInvoiceItem as Brarovo.Data.DetailedVatInvoiceItem)?.DishAmount ?? decimal.Zero;
		Sum = vatInvoiceItem.Sum;
		VatRate = vatInvoiceItem.VatPercent;
		SumWithVat = vatInvoiceItem.SumWithVat;
	}
}
/// <summary>
/// One applied discount for templates: its wrapped type, display flags, source, optional card and
/// authorization data, and the per-order-entry sums.
/// </summary>
internal sealed class DiscountItem : IDiscountItem
{
	private sealed class DiscountCardInfo : IDiscountCardInfo
	{
		private readonly string card;

		private readonly string maskedCard;

		private readonly string owner;

		public string Card => card;

		public string MaskedCard => maskedCard;

		public string Owner => owner;

		internal DiscountCardInfo(Brarovo.CashServer.Services.Data.IDiscountCardInfo cardInfo)
		{
			if (cardInfo == null)
			{
				throw new ArgumentNullException("cardInfo");
			}
			// A null card becomes the empty string, while the masked number and the owner are
			// stored as returned.
			card = cardInfo.Card ?? string.Empty;
			maskedCard = cardInfo.GetMaskedCardNumber();
			owner = cardInfo.OwnerName;
		}
	}

	private readonly IDiscountType type;

	private readonly bool isCategorized;

	private readonly bool printDetailedInPrecheque;

	private readonly IxteMex.PrintTemplates.Cheques.Razor.TemplateModels.DiscountSource source;

	private readonly IDiscountCardInfo cardInfo;

	private readonly IAuthData authData;

	private readonly IDictionary<IOrderEntry, decimal> discountSums;

	public IDiscountType Type => type;

	public bool IsCategorized => isCategorized;

	public IxteMex.PrintTemplates.Cheques.Razor.TemplateModels.DiscountSource Source => source;

	public IDiscountCardInfo CardInfo => cardInfo;

	public IAuthData AuthData => authData;

	public IDictionary<IOrderEntry, decimal> DiscountSums => discountSums;

	public bool PrintDetailedInPrecheque => printDetailedInPrecheque;

	internal DiscountItem(IAppliedDiscountItem discountItem, ConvertContext context)
	{
		if (discountItem == null)
		{
			throw new ArgumentNullException("discountItem");
		}
		if (context == null)
		{
			throw new ArgumentNullException("context");
		}
		// The discount type is wrapped through the shared wrap context, which Courier and
		// DeliveryOperator in Delivery also use.
		type = context.WrapContext.WrapOrGetWrapped(discountItem.Discount.Type);
		isCategorized = discountItem.ShouldDisplayAsCategorized();
		printDetailedInPrecheque = discountItem.Discount.ShouldBeDetailedInPrecheque();
		source = EnumConverters.Convert(discountItem.Discount.Source);
		// Card info is built only when the applied discount is an ICardDiscountItem; every other
		// kind leaves CardInfo null.
		switch (discountItem.Discount)
		{
		case ICardDiscountItem cardDiscountItem:
			cardInfo = new DiscountCardInfo(cardDiscountItem.Card);
			break;
		default:
			cardInfo = null;
			break;
		}
		// AuthData is wrapped only when present and stays null otherwise.
		authData = ((discountItem.Discount.AuthData == null) ? null : new AuthData(discountItem.Discount.AuthData, context.WrapContext));
		// Each order-entry Guid is resolved with context.GetConverted, so the entries must already
		// be converted in this context; for example, ids A→10 and B→5 become convertedA→10 and
		// convertedB→5. ToDictionary throws if two Guids resolve to the same entry or a key is
		// null, and AsReadOnly leaves templates unable to change the map.
		discountSums = discountItem.GetNonZeroDiscountSumsByOrderEntry().ToDictionary((KeyValuePair<Guid, decimal> kvp) => context.GetConverted<IOrderEntry>(kvp.Key), (KeyValuePair<Guid, decimal> kvp) => kvp.Value).AsReadOnly();
	}
}
