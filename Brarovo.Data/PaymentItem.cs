/*
 * Abstract entity for one payment: status, type, prepay flag, optional amount, a
 * roll-back-on-finish flag, optional counteragent id and card info. The id goes to Entity. The
 * id-only constructor leaves amount and counteragent id null and both flags false. The shown
 * payment kinds derive from it through SimplePaymentItem.
 */
using Brarovo.Framework.Data;
using System;

#nullable disable
namespace Brarovo.Data;

[DataClass("PaymentItem")]
public abstract class PaymentItem : Entity
{
    private PaymentItemStatus status;
    private PaymentType type;
    private bool prepay;
    /// <summary>
    /// Null and zero are distinct values here.
    /// </summary>
    private decimal? amount;
    private bool rollBackOnFinish;
    private Guid? counteragentId;
    private AuthCardInfo cardInfo;

    protected PaymentItem()
    {
    }

    /// <summary>
    /// Stores every value as given, with no check on the amount's sign and no null check on status,
    /// type or card info.
    /// </summary>
    protected PaymentItem(
      Guid id,
      PaymentItemStatus status,
      PaymentType type,
      bool prepay,
      decimal? amount,
      bool rollBackOnFinish,
      Guid? counteragentId,
      AuthCardInfo cardInfo)
      : base(id)
    {
      this.status = status;
      this.type = type;
      this.prepay = prepay;
      this.amount = amount;
      this.rollBackOnFinish = rollBackOnFinish;
      this.counteragentId = counteragentId;
      this.cardInfo = cardInfo;
    }

    protected PaymentItem(Guid id)
      : base(id)
    {
    }

    public PaymentItemStatus Status
    {
      get => this.status;
      set => this.status = value;
    }

    public PaymentType Type
    {
      get => this.type;
      set => this.type = value;
    }

    public bool Prepay
    {
      get => this.prepay;
      set => this.prepay = value;
    }

    public decimal? Amount
    {
      get => this.amount;
      set => this.amount = value;
    }

    public bool RollBackOnFinish
    {
      get => this.rollBackOnFinish;
      set => this.rollBackOnFinish = value;
    }

    public Guid? CounteragentId
    {
      get => this.counteragentId;
      set => this.counteragentId = value;
    }

    public AuthCardInfo CardInfo
    {
      get => this.cardInfo;
      set => this.cardInfo = value;
    }
}
