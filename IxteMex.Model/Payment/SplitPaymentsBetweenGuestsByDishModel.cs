using System.Linq;
using Brarovo.CashServer.Services.Data;
using Brarovo.Framework.Common;
using IxteMex.Common.Ui.Core.Collections;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Payment;

namespace IxteMex.Model.Payment
{
    /// <summary>
    /// Split between guests by dishes: each guest pays for the order entries given to him
    /// (<see cref="OrderInfo.GetItems"/>), so the shares follow the order and are never typed in.
    /// </summary>
    internal sealed class SplitPaymentsBetweenGuestsByDishModel : SplitPaymentsBetweenGuestsModel
    {
        public SplitPaymentsBetweenGuestsByDishModel(IPaymentScreenModel paymentScreenModel) : base(paymentScreenModel)
        {
            ItemsInternal = AddCollectionWithDisposableItems(new ObservableCollectionEx<ISplitByDishInfo>());
            Items = ReadOnlyUpCastingObservableCollection<ISplitInfoBase, ISplitByDishInfo>.Create(ItemsInternal);
        }

        private ObservableCollectionEx<ISplitByDishInfo> ItemsInternal { get; }

        public override IReadOnlyObservableCollection<ISplitInfoBase> Items { get; }

        public override PaymentSplitMode SplitMode => PaymentSplitMode.SplitByDish;

        /// <summary>
        /// Rebuilds the guests' shares from the current order entries (a guest without entries
        /// gets a zero share); the invoice details typed in for a guest stay with him.
        /// </summary>
        public override void Update(bool reset = false)
        {
            using (ItemsInternal.InTransaction())
            {
                var savedVatInfo = ItemsInternal.ToDictionary(x => x.Guest.Id, x => (x.OrganizationDetailsInfo, x.IsNeedPrintEInvoiceCheque));
                var selectedGuest = SelectedItem?.Guest;

                var items = OrderInfo.GetItems(PaymentScreenModel.Order, PaymentScreenModel.OrderPrices)
                    .Select(x =>
                    {
                        var info = new SplitByDishInfo(x.Guest, x.Items, PaymentScreenModel);
                        var savedVat = savedVatInfo.GetOrDefault(x.Guest.Id, (null, true));
                        info.OrganizationDetailsInfo = savedVat.Item1;
                        info.IsNeedPrintEInvoiceCheque = savedVat.Item2;
                        return info;
                    })
                    .ToList();

                ItemsInternal.DisposeItemsAndClear();
                ItemsInternal.AddRange(items);

                SelectedItem = ItemsInternal.SingleOrDefault(i => Equals(i.Guest, selectedGuest))
                               ?? ItemsInternal.FirstOrDefault(i => !i.IsProcessed)
                               ?? ItemsInternal.FirstOrDefault();
            }
        }
    }
}
