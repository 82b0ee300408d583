/*
 * Cash variant of SimplePaymentItem with no fields of its own. The full constructor forwards every
 * payment value to the base, and the id-only constructor passes just the id.
 */
using Brarovo.Framework.Data;
using System;

#nullable disable
namespace Brarovo.Data;

[DataClass("CashPaymentItem")]
public class CashPaymentItem : SimplePaymentItem
{
    [Obsolete("Although this constructor is public, it is advisable not to call it in C# code, because it is intended for RPC purposes only.")]
    public CashPaymentItem()
    {
    }

    public CashPaymentItem(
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

    public CashPaymentItem(Guid id)
      : base(id)
    {
    }
}
