/*
 * Non-cash payment type for vouchers, adding a flag to limit the voucher to selected products and
 * groups, the set of those products and groups, and a nominal-amount flag. Its constructors only
 * forward to NonCashPaymentType.
 */
using System;
using System.Collections.Generic;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
  [DataClass("VoucherPaymentType")]
  public class VoucherPaymentType : NonCashPaymentType
  {
    [HasDefaultValue]
    private bool applyToSelectedProductsAndGroupsOnly;

    [HasDefaultValue]
    private bool isAmountNominal;

    /// <summary>
    /// Created once per instance and readonly, so the property exposes only a getter; callers
    /// change the set's contents in place, and it is never null.
    /// </summary>
    [NotNullField]
    [HasDefaultValue]
    private readonly HashSet<ProductTreeEntity> productsAndGroups = new HashSet<ProductTreeEntity>();

    [Obsolete("Although this constructor is public, it is advisable not to call it in C# code, because it is intended for RPC purposes only.")]
    public VoucherPaymentType()
    {
    }

    public VoucherPaymentType(Guid id, LocalizableValue name, bool printCheque, string chequeCaption, bool combinable, PaymentGroup paymentGroup, PaymentProcessingType paymentProcessingType, PaymentSystem paymentSystem)
      : base(id, name, printCheque, chequeCaption, combinable, paymentGroup, paymentProcessingType, paymentSystem)
    {
    }

    /// <summary>
    /// Leaves both flags false and the product set empty.
    /// </summary>
    public VoucherPaymentType(Guid id, LocalizableValue name, PaymentGroup paymentGroup)
      : base(id, name, paymentGroup)
    {
    }

    public bool ApplyToSelectedProductsAndGroupsOnly
    {
      get { return applyToSelectedProductsAndGroupsOnly; }
      set { applyToSelectedProductsAndGroupsOnly = value; }
    }

    public HashSet<ProductTreeEntity> ProductsAndGroups
    {
      get { return productsAndGroups; }
    }

    /// <summary>
    /// Признак номинала для ваучеров с номингалом
    /// </summary>
    public bool IsAmountNominal
    {
      get { return isAmountNominal; }
      set { isAmountNominal = value; }
    }
  }
}
