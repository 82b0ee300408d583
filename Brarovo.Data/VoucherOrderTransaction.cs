/*
 * Extends CardOrderTransaction with a voucher count and an optional nominal value. Both
 * constructors forward their arguments to the base unchanged, so the voucher fields start at their
 * defaults, 0 and null, and are set only through the properties.
 */
namespace Brarovo.Data {
  using System;
  using Brarovo.Framework.Data;

  [DataClass("VoucherOrderTransaction")]
  public class VoucherOrderTransaction : CardOrderTransaction {
    [HasDefaultValue]
    int vouchersNum = 0;
    decimal? nominal = null;

    /// <summary>
    /// Meant only for RPC use according to its attribute. It leaves every field at its default.
    /// </summary>
    [Obsolete("Although this constructor is public, it is advisable not to call it in C# code, because it is intended for RPC purposes only.")]
    public VoucherOrderTransaction() {  }

    /// <summary>
    /// Passes all twenty-three arguments to the base constructor in the same order. vouchersNum and
    /// nominal are not among them.
    /// </summary>
    public VoucherOrderTransaction(Guid id, DepartmentEntity department, DateTime date, ProductSize productSize, TransactionType type, AccountingTransactionPart from, AccountingTransactionPart to, decimal? sum, string num, Guid? documentId, Guid? documentItemId, string comment, Guid? sessionId, Guid? causeEventId, User cashier, AuthData auth, PaymentType paymentType, Guid? orderId, int? chequeNumber, bool? isFiscal, string cardNumber, string cardTypeName, string approvalCode)
      : base(id, department, date, productSize, type, from, to, sum, num, documentId, documentItemId, comment, sessionId, causeEventId, cashier, auth, paymentType, orderId, chequeNumber, isFiscal, cardNumber, cardTypeName, approvalCode) { }

    /// <summary>
    /// Shorter overload: only id, date, type and the two transaction parts go to the base.
    /// Department, sum, cashier and the other base fields are left to whatever the base constructor
    /// does.
    /// </summary>
    public VoucherOrderTransaction(Guid id, DateTime date, TransactionType type, AccountingTransactionPart from, AccountingTransactionPart to)
      : base(id, date, type, from, to) { }

    public int VouchersNum {
      get { return vouchersNum; }
      set { vouchersNum = value; }
    }

    /// <summary>
    /// Nullable, so null means no nominal was given, as opposed to a nominal of zero.
    /// </summary>
    public decimal? Nominal {
      get { return nominal; }
      set { nominal = value; }
    }
  }
}
