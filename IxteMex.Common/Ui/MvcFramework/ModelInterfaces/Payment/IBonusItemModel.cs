/*
 * Payment list entry that exposes a bonus item beside the base sum.
 */
using Brarovo.CashServer.Services.Data;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Payment
{
    public interface IBonusItemModel : IPaymentItemBaseModel
	{
		BaseBonusItem Item { get; }
	}
}
