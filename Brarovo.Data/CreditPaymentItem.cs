/*
 * Credit variant of SimplePaymentItem with no fields of its own. Both public constructors only
 * forward their arguments to the base.
 */
using Brarovo.Framework.Data;
using System;

#nullable disable
namespace Brarovo.Data;

[DataClass("CreditPaymentItem")]
public class CreditPaymentItem : SimplePaymentItem
{
    protected CreditPaymentItem()
    {
    }

    public CreditPaymentItem(
      Guid id,
      PaymentItemStatus status,
      PaymentType type,
      bool prepay,
      decimal? amount,
      bool rollBackOnFinish,
      Guid? counteragentId,
      AuthCardInfo cardInfo)
      : base(id, status, type, prepay, amount, rollBackOnFinish, counteragentId, cardInfo)
    {
    }

    public CreditPaymentItem(Guid id)
      : base(id)
    {
    }
}
