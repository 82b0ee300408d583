/*
 * Works out what a waiter must still pay on an order and builds the summary text shown for it. The
 * static Tracker replaces the base InitialSum calculation with CalcInitialSum. It also recomputes
 * InfoText whenever OrderTotalSum or InitialSum changes. The constructor starts this tracking, so
 * both values follow the order from then on.
 */
using System;
using System.Windows;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.CardProcessor;
using Brarovo.Framework.Common.Currency;
using Brarovo.Framework.Common.DependencyTracking;
using Brarovo.Framework.Common.ObjectPaths;
using IxteMex.Common.MVCFramework;
using Brarovo.Framework.POS;
using IxteMex.Common.MVCFramework.ModelInterfaces;
using IxteMex.Common.Ui.DependencyTracking;
using IxteMex.Localization.Resources;
using Brarovo.CashServer.Services.EntityBuilders.Orders;

namespace IxteMex.Model {
    /// <summary>
    /// Модель для выплаты на официанте
    /// </summary>
    internal sealed class PayOnWaiterModel : PrepayModelBase, IPayOnWaiterModel {

        private static readonly DependencyPropertyKey InfoTextPropertyKey = DependencyPropertyHelper<PayOnWaiterModel>.RegisterReadOnly(o => o.InfoText);
        public static readonly DependencyProperty InfoTextProperty = InfoTextPropertyKey.DependencyProperty;
        public string InfoText {
            get { return (string)GetValue(InfoTextProperty); }
        }


        /// <summary>
        /// Built once for the type and shared by all instances, and each instance attaches to it in
        /// the constructor.
        /// </summary>
        private static readonly IDependenciesTrackerInheritanceWrapper<PayOnWaiterModel> Tracker = GetWrapperFor<PayOnWaiterModel>()
            .OverrideDependency(InitialSumPropertyKey, (p, calcBase) => (decimal?)p.CalcInitialSum())
            .AddDependency(InfoTextPropertyKey, p => p.CalcInfoText(), PrepayModelBase.OrderTotalSumProperty, PrepayModelBase.InitialSumProperty);

        private decimal CalcInitialSum() {
            // An order with no remaining non-deleted products asks for nothing.
            if (!Services.Orders.HasNotDeletedProducts(Order)) return 0;

            // The total minus payments already processed; for example, 1000 - 300 = 700.
            var payToClose = OrderTotalSum - Order.ProcessedPaymentsSum();
            // Subtracts DecimalSum only when something remains above it: 700 with DecimalSum 200
            // gives 500, while 150 with DecimalSum 200 gives 0 rather than a negative sum.
            return payToClose > DecimalSum ? payToClose - DecimalSum : 0;
        }

        private String CalcInfoText() {
            // With no prepayment the text is the order sum alone; otherwise it has three lines:
            // order sum, prepaid sum and the sum still to pay, taken from InitialSum.
            var prepaySum = Order.ProcessedPaymentsSum();

            return
                prepaySum == 0 ?
                    string.Format(WaiterDebtLocalResources.OrderSumFormat, OrderTotalSum.MoneyToString()) :
                    string.Format(WaiterDebtLocalResources.OrderSumFormat, OrderTotalSum.MoneyToString()) + Environment.NewLine +
                    string.Format(WaiterDebtLocalResources.PrepaySumFormat, prepaySum.MoneyToString()) + Environment.NewLine +
                    string.Format(WaiterDebtLocalResources.PaySumFormat, InitialSum.Value.MoneyToString());
        }

        public PayOnWaiterModel(IBaseOrderBuilder order)
            : base(order) {
            StartTracking(Tracker);
        }

        /// <summary>
        /// Items cannot be edited in this payment mode.
        /// </summary>
        public override bool CanEditItems {
            get { return false; }
        }
    }
}
