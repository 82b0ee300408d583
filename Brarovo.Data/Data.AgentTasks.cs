using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.AgentTasks;
using Brarovo.CashServer.Services.Data.Payment;
using Brarovo.Framework.Data;

namespace Brarovo.Data {
  [DataClass("AgentDeviceItem")]
  public class AgentDeviceItem {
    public AgentDeviceItem() {
    }

    public AgentDeviceItem(Guid id, string model, DeviceSettings settings) {
      Id = id;
      Model = model;
      Settings = settings;
    }

    public Guid Id { get; set; }

    public string Model { get; set; }

    public DeviceSettings Settings { get; set; }
  }

  public partial class ChequeTask: BillTask {

    private int documentType;

    [Transient] private readonly List<ChequeCardPayment> additionalPayments;

    // Built in Brarovo.Data/Entities.cs, where ChequeTask is declared with its documented members.
#if REPEAT_OF_011_CHEQUETASK
    [NotNullField] [HasDefaultValue] private readonly List<ChequeCardPayment> cardPayments;
#endif

    [Transient] private readonly List<ChequeCardPayment> cashPayments;

    [Transient] private readonly List<PrepayItem> prepayItems;

    // Built in Brarovo.Data/Entities.cs, where ChequeTask is declared with its documented members.
#if REPEAT_OF_011_CHEQUETASK
    [HasDefaultValue] private int billNumber;
    [HasDefaultValue] private decimal cashPayment;
    [HasDefaultValue] private bool isOfdElectronicChequeOnly;
#endif

    private readonly List<Guid> prepaymentIds;

    private Guid? guestId;
    // Built in Brarovo.Data/Entities.cs, where ChequeTask is declared with its documented members.
#if REPEAT_OF_011_CHEQUETASK
    [HasDefaultValue] private string ofdEmail;
    [HasDefaultValue] private string ofdPhoneNumber;
#endif
    private DateTime operationTime;
    // Built in Brarovo.Data/Entities.cs, where ChequeTask is declared with its documented members.
#if REPEAT_OF_011_CHEQUETASK
    [HasDefaultValue] private decimal? roundSum;
#endif

    public ChequeTask(Guid deviceId, Guid orderId, IUser cashier, bool storno, bool isCancellation, int cancellingSaleNumber, bool printVat,
                      bool printArticle, string settlementAddress, string settlementPlace, TaxationSystem taxationSystem, bool isPaymentTypeFastReplacement)
      : this(Guid.NewGuid(), deviceId, cashier, storno, isCancellation, 0M, orderId) {
      // A null cashier is allowed: name and taxpayer id become empty, and id becomes Guid.Empty.
      CashierName = cashier?.Name ?? string.Empty;
      CashierId = cashier?.Id ?? Guid.Empty;
      CashierTaxpayerId = cashier?.TaxpayerIdNumber ?? string.Empty;
      CancellingSaleNumber = cancellingSaleNumber;
      Discount = 0;
      Increase = 0;
      OperationTime = DateTime.Now; // Для ФФД - фискальное время 
      PrintArticle = printArticle;
      PrintNds = printVat;
      SettlementAddress = settlementAddress;
      SettlementPlace = settlementPlace;
      TaxationSystem = taxationSystem;
      IsPaymentTypeFastReplacement = isPaymentTypeFastReplacement;
    }

    /// <summary>
    /// The type is stored as an int. Casts in both directions do no range check, so any stored int
    /// round-trips unchanged.
    /// </summary>
    public FfdDocumentType DocumentType { get { return (FfdDocumentType) documentType; } set { documentType = (int) value; } }

    public List<ChequeCardPayment> AdditionalPayments { get { return additionalPayments; } }

    // Built in Brarovo.Data/Entities.cs, where ChequeTask is declared with its documented members.
#if REPEAT_OF_011_CHEQUETASK
    public int BillNumber { get { return billNumber; } set { billNumber = value; } }
#endif

    // Built in Brarovo.Data/Entities.cs, where ChequeTask is declared with its documented members.
#if REPEAT_OF_011_CHEQUETASK
    public List<ChequeCardPayment> CardPayments { get { return cardPayments; } }
#endif

    // Built in Brarovo.Data/Entities.cs, where ChequeTask is declared with its documented members.
#if REPEAT_OF_011_CHEQUETASK
    public decimal CashPayment { get { return cashPayment; } set { cashPayment = value; } }
#endif

    public List<ChequeCardPayment> CashPayments { get { return cashPayments; } }

    public decimal ConsiderationSum { get; set; }

    public decimal CreditSum { get; set; }

    public OrganizationDetailsInfo CustomerDetailsInfo { get; set; }

    public bool Detailed { get; set; }

    // Built in Brarovo.Data/Entities.cs, where ChequeTask is declared with its documented members.
#if REPEAT_OF_011_CHEQUETASK
    public bool IsOfdElectronicChequeOnly { get { return isOfdElectronicChequeOnly; } set { isOfdElectronicChequeOnly = value; } }
#endif

    public bool IsPrepay { get; set; }

    public List<Guid> PrepaymentIds { get { return prepaymentIds; } }

    public Guid? GuestId { get { return guestId; } set { guestId = value; } }

    // Built in Brarovo.Data/Entities.cs, where ChequeTask is declared with its documented members.
#if REPEAT_OF_011_CHEQUETASK
    public string OfdEmail { get { return ofdEmail; } set { ofdEmail = value; } }

    public string OfdPhoneNumber { get { return ofdPhoneNumber; } set { ofdPhoneNumber = value; } }
#endif

    public DateTime OperationTime { get { return operationTime; } set { operationTime = value; } }

    public DateTime OpenTime { get; set; }

    public List<PrepayItem> PrepayItems { get { return prepayItems; } }

    // Built in Brarovo.Data/Entities.cs, where ChequeTask is declared with its documented members.
#if REPEAT_OF_011_CHEQUETASK
    public decimal? RoundSum { get { return roundSum; } set { roundSum = value; } }
#endif

    public string SettlementAddress { get; set; }

    public string SettlementPlace { get; set; }

    public bool IsInternetPayment { get; set; }

    public TaxationSystem TaxationSystem { get; set; }

    public bool IsProductRefund { get; set; }
    
    public String AdditionalChequeAttribute { get; set; }

    public bool FillAdditionalUserData { get; set; }
    
    public string DepartmentCode { get; set; }
    
    public bool IsPaymentTypeFastReplacement { get; private set; }

    /// <summary> тип электронного чека, который отправляется в ОФД </summary>
    public EInvoiceType EInvoiceType { get; set; }

    /// <summary> номер электронного чека, который отправляется в ОФД </summary>
    public string EInvoiceNumber { get; set; }

    public void AddAdditionalPayment(string paymentName, decimal sum, string comment, bool isFiscal, int chequeNumber, string paymentRegisterId,
                                     bool isDefaultNonCash) {
      // Additional payments with the same name and no currency are merged into one entry.
      AddPayment(additionalPayments, paymentName, sum, comment, isFiscal, chequeNumber, paymentRegisterId, isDefaultNonCash, null, 0, true);
    }

    public void AddCardPayment(string cardName, decimal paymentSum, string comment, bool isFiscal, int chequeNumber, string paymentRegisterId, bool isDefaultNonCash) {
      AddPayment(cardPayments, cardName, paymentSum, comment, isFiscal, chequeNumber, paymentRegisterId, isDefaultNonCash, null, 0, true);
    }

    public void AddCardPayment(string cardName, decimal paymentSum, string comment, bool isFiscal, int chequeNumber, string paymentRegisterId,
                               bool isDefaultNonCash, IBankTransactionDetails bankTransactionDetails) {
      // With bank details, merging is off, so each such payment gets its own entry for its own
      // fiscal tag. Without details, it joins any entry with the same name and no currency.
      var chequeCardPayment = AddPayment(cardPayments, cardName, paymentSum, comment, isFiscal, chequeNumber, paymentRegisterId, isDefaultNonCash, null, 0, bankTransactionDetails==null);
      if (bankTransactionDetails == null)
        return;
      var tag = BankTransactionDetailsFfdMapper.BuildFiscalTag(bankTransactionDetails);
      // When no tag can be built, the payment stays added, just without a tag.
      if(tag == null)
        return;
      // FiscalTags is created on first use, so earlier tags on the entry are kept.
      chequeCardPayment.FiscalTags = chequeCardPayment.FiscalTags ?? new List<FiscalTag>();
      chequeCardPayment.FiscalTags.Add(tag);
    }

    public void AddCashPayment(string paymentName, decimal paymentSum, string comment, bool isFiscal, int chequeNumber, string paymentRegisterId,
                               bool isDefaultNonCash, string currencyName, decimal sumInCurrency) {
      // Cash entries merge by name and currency, so each currency keeps its own running sum and
      // sum in currency.
      AddPayment(cashPayments, paymentName, paymentSum, comment, isFiscal, chequeNumber, paymentRegisterId, isDefaultNonCash, currencyName, sumInCurrency);
    }

    /// <summary>
    /// Counts only the CashPayment field and card payments. The CashPayments list, additional
    /// payments, prepayment, credit and consideration sums are left out.
    /// </summary>
    public decimal GetFiscalPayment() {
      return CashPayment + CardPayments.Sum(p => p.Sum);
    }

    /// <summary>
    /// Change is all tendered sums minus ResultSum, floored at zero. For example, cash 1000, cards
    /// 300 and ResultSum 1200 give 100. Any underpayment gives 0.
    /// </summary>
    public decimal GetChangeSum() {
      var sumPayments = CashPayment + CardPayments.Sum(p => p.Sum) + PrepaymentSum + CreditSum + ConsiderationSum;
      return Math.Max(0, sumPayments - ResultSum);
    }

    /// <summary>
    /// When merging, the entry found first keeps its comment, cheque number, fiscal flag, register
    /// id and default non-cash flag. Only Sum and SumInCurrency accumulate. A negative sum lowers
    /// the merged total.
    /// </summary>
    private static ChequeCardPayment AddPayment(ICollection<ChequeCardPayment> payments, string name, decimal sum, string comment, bool isFiscal, int chequeNumber, string paymentRegisterId,
                                                bool isDefaultNonCash, string currencyName, decimal sumInCurrency, bool allowMerge = true) {
      // Entries match by exact name and currency name. A null currency matches only another null
      // currency.
      var payment = allowMerge ? payments.FirstOrDefault(p => p.Name == name && p.CurrencyName == currencyName) : null;
      if (payment == null) {
        payment = new ChequeCardPayment(name, 0, comment) {
                                                              ChequeNumber      = chequeNumber,
                                                              IsFiscal          = isFiscal,
                                                              PaymentRegisterId = paymentRegisterId,
                                                              IsDefaultNonCash  = isDefaultNonCash,
                                                              CurrencyName      = currencyName,
                                                          };
        payments.Add(payment);
      }
      payment.Sum += sum;
      payment.SumInCurrency += sumInCurrency;
      return payment;
    }
  }
}
