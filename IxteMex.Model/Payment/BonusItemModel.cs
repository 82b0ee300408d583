/*
 * Wraps a bonus as a payment entry, passing its name and delete flag to the base and keeping it in
 * Item.
 */
using Brarovo.CashServer.Services.Data;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Payment;

namespace IxteMex.Model.Payment
{
  internal sealed class BonusItemModel : PaymentItemBaseModel, IBonusItemModel
  {
    public BaseBonusItem Item { get; }

    public BonusItemModel(BaseBonusItem bonus) : base(bonus.Name, bonus.AllowDelete, false)
    {
      Item = bonus;
    }
  }
}
