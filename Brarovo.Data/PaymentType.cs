/*
 * Abstract persisted root entity describing a payment type: cheque printing, cash drawer
 * behaviour, grouping, department and category scope, discount, cash flow category and external
 * creation settings. Derived types such as voucher and write-off payment types call one of the two
 * protected constructors and add their own fields. Most properties read or write their field with
 * no checks; only PaymentGroup rejects null.
 */
using System;
using System.Collections.Generic;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
  [RootEntity()]
  [DataClass("PaymentType")]
  public abstract class PaymentType : LocalizableNamePersistedEntity
  {
    private bool printCheque;

    private PaymentMethod paymentMethod;

    /// <summary>
    /// Starts true, as do openCashDrawerOnPay and isApplicablePaymentType, whichever constructor
    /// runs.
    /// </summary>
    [HasDefaultValue]
    private bool printNonFiscalCheque = true;

    [HasDefaultValue]
    private bool openCashDrawerOnPay = true;

    private string chequeCaption;
    private bool combinable;

    /// <summary>
    /// Only the PaymentGroup setter enforces this; the constructors store the argument as given,
    /// and the parameterless one leaves it null.
    /// </summary>
    [NotNullField]
    private PaymentGroup paymentGroup;
    private string comment;

    [HasDefaultValue]
    private bool hideInFront;

    /// <summary>
    /// Null until assigned; the setter stores the caller's set itself, so later changes to that set
    /// show through here.
    /// </summary>
    private HashSet<DepartmentEntity> departments;

    private DiscountCardType discount;

    /// <summary>
    /// Null until assigned, like departments; nothing checks the contents.
    /// </summary>
    private ICollection<ProductCategory> compatibleCategories;

    /// <summary>
    /// Starts at zero; no range is enforced.
    /// </summary>
    [HasDefaultValue]
    private int cashMemoChequeCopiesCount;
    [HasDefaultValue]
    private bool setExactPrice;

    private CashFlowCategory cashFlowCategory;

    [HasDefaultValue]
    private bool canBeCreatedExternallyFromBiz;

    private string code;

    private PaymentProcessingType paymentProcessingType;

    [HasDefaultValue]
    private bool isApplicablePaymentType = true;

    /// <summary>
    /// Leaves every field at its initializer or type default, so paymentGroup is null.
    /// </summary>
    protected PaymentType()
    {
    }

    /// <summary>
    /// Sets five fields; printNonFiscalCheque, openCashDrawerOnPay and isApplicablePaymentType keep
    /// true, other fields their type defaults.
    /// </summary>
    protected PaymentType(Guid id, LocalizableValue name, bool printCheque, string chequeCaption, bool combinable, PaymentGroup paymentGroup, PaymentProcessingType paymentProcessingType)
      : base(id, name)
    {
      this.printCheque = printCheque;
      this.chequeCaption = chequeCaption;
      this.combinable = combinable;
      this.paymentGroup = paymentGroup;
      this.paymentProcessingType = paymentProcessingType;
    }

    /// <summary>
    /// Sets only the group; printCheque and combinable stay false, and chequeCaption and
    /// paymentProcessingType stay null.
    /// </summary>
    protected PaymentType(Guid id, LocalizableValue name, PaymentGroup paymentGroup)
      : base(id, name)
    {
      this.paymentGroup = paymentGroup;
    }

    public bool PrintCheque
    {
      get { return printCheque; }
      set { printCheque = value; }
    }

    public PaymentMethod PaymentMethod
    {
      get { return paymentMethod; }
      set { paymentMethod = value; }
    }

    public bool PrintNonFiscalCheque
    {
      get { return printNonFiscalCheque; }
      set { printNonFiscalCheque = value; }
    }

    public string ChequeCaption
    {
      get { return chequeCaption; }
      set { chequeCaption = value; }
    }

    public bool Combinable
    {
      get { return combinable; }
      set { combinable = value; }
    }

    public PaymentGroup PaymentGroup
    {
      get { return paymentGroup; }
      set
      {
        // Null is refused here so the NotNullField rule holds for later assignments.
        if (value == null)
        {
          throw new ArgumentNullException("value", "Unable to assign null to property marked as NotNull");
        }
        paymentGroup = value;
      }
    }

    public string Comment
    {
      get { return comment; }
      set { comment = value; }
    }

    public bool HideInFront
    {
      get { return hideInFront; }
      set { hideInFront = value; }
    }

    public HashSet<DepartmentEntity> Departments
    {
      get { return departments; }
      set { departments = value; }
    }

    public DiscountCardType Discount
    {
      get { return discount; }
      set { discount = value; }
    }

    public ICollection<ProductCategory> CompatibleCategories
    {
      get { return compatibleCategories; }
      set { compatibleCategories = value; }
    }

    public int CashMemoChequeCopiesCount
    {
      get { return cashMemoChequeCopiesCount; }
      set { cashMemoChequeCopiesCount = value; }
    }

    public bool OpenCashDrawerOnPay
    {
      get { return openCashDrawerOnPay; }
      set { openCashDrawerOnPay = value; }
    }

    public bool SetExactPrice
    {
      get { return setExactPrice; }
      set { setExactPrice = value; }
    }

    public CashFlowCategory CashFlowCategory
    {
      get { return cashFlowCategory; }
      set { cashFlowCategory = value; }
    }

    /// <summary>
    /// Показывает, что тип платежа может быть создан для оплаты, которая взользуется из Биз
    /// </summary>
    public bool CanBeCreatedExternallyFromBiz
    {
      get { return canBeCreatedExternallyFromBiz; }
      set { canBeCreatedExternallyFromBiz = value; }
    }

    public string Code
    {
      get { return code; }
      set { code = value; }
    }

    public PaymentProcessingType PaymentProcessingType
    {
      get { return paymentProcessingType; }
      set { paymentProcessingType = value; }
    }

    public bool IsApplicablePaymentType
    {
      get { return isApplicablePaymentType; }
      set { isApplicablePaymentType = value; }
    }
  }
}
