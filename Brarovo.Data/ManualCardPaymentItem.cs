/*
 * Manual-card variant of SimplePaymentItem with no fields of its own. Both public constructors
 * just forward their arguments to the base.
 */
using Brarovo.Framework.Data;
using System;

#nullable disable
namespace Brarovo.Data;

[DataClass("ManualCardPaymentItem")]
public class ManualCardPaymentItem : SimplePaymentItem
{
    protected ManualCardPaymentItem()
    {
    }

    public ManualCardPaymentItem(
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

    public ManualCardPaymentItem(Guid id)
      : base(id)
    {
    }
}
