using System;
using Brarovo.CashServer.Services;
using Brarovo.Framework.Common.Currency;
using IxteMex.Localization.Resources;
using IxteMex.PrintTemplates;

namespace Brarovo.CashServer.Agent.CustomerDisplay
{
    /// <summary>
    /// The texts of a two-line customer display, a text at each corner: the order's total on the
    /// top line and what changed below it; an order item on top with the total below it. How the
    /// texts reach the display is the subclass's.
    /// </summary>
    internal abstract class CustomerDisplayProcessorBase : ICustomerDisplayProcessor
    {
        /// <summary>Shows the four texts at once, replacing whatever the display shows.</summary>
        protected abstract void ShowText(string topLeft, string topRight, string bottomLeft, string bottomRight);

        /// <summary>Puts the display to idle after a while.</summary>
        protected abstract void ShowIdleDelayed();

        public void ShowOrderItem(string dishName, decimal itemAmount, decimal totalOrderSum)
            => ShowText(dishName, itemAmount.FormatAmount(), ChequeLocalResources.BillFooterTotal, totalOrderSum.MoneyToString());

        public void ShowOrderItemDelete(string dishName, decimal itemAmount, decimal totalOrderSum)
            => ShowOrderItem(dishName, itemAmount, totalOrderSum);

        public void ShowTotalSum(decimal totalOrderSum)
            => ShowSums(totalOrderSum, string.Empty, string.Empty);

        public void ShowPayInSum(decimal totalOrderSum, decimal payInSum)
            => ShowSums(totalOrderSum, CashServerLocalResources.CustomerDisplayPayIn, payInSum.MoneyToString());

        public void ShowChangeSum(decimal totalPayIn, decimal changeSum)
            => ShowSums(totalPayIn, CommonUILocalResources.ChangeColon, changeSum.MoneyToString());

        public void ShowDiscount(decimal totalOrderSum, decimal percent)
            => ShowSums(totalOrderSum, PercentText(OrderScreenLocalResources.DecreasePercentsLabel, percent), string.Empty);

        public void ShowIncrease(decimal totalOrderSum, decimal percent)
            => ShowSums(totalOrderSum, PercentText(OrderScreenLocalResources.IncreasePercentsLabel, percent), string.Empty);

        public void ShowDiscountAndIncrease(decimal totalOrderSum, decimal discountPercent, decimal increasePercent)
            => ShowSums(totalOrderSum,
                PercentText(OrderScreenLocalResources.DecreasePercentsLabel, discountPercent),
                PercentText(OrderScreenLocalResources.IncreasePercentsLabel, increasePercent));

        public void ShowOrderStorno(decimal totalOrderSum)
            => ShowSums(totalOrderSum, CashServerLocalResources.CustomerDisplayStorno, string.Empty);

        public void ClearText()
            => ShowText(string.Empty, string.Empty, string.Empty, string.Empty);

        public void ClearTextDelayed()
            => ShowIdleDelayed();

        /// <summary>
        /// The cafe's login-screen text, its first line on top and its second below.
        /// </summary>
        public void ShowLoginViewText()
        {
            var lines = (ServiceFactory.Instance.Config.CafeSetup.Instance.LoginScreenCustomerDisplayText ?? string.Empty)
                .Split(new[] { "\r\n", "\n" }, StringSplitOptions.None);
            ShowText(lines[0], string.Empty, lines.Length > 1 ? lines[1] : string.Empty, string.Empty);
        }

        private void ShowSums(decimal totalOrderSum, string bottomLeft, string bottomRight)
            => ShowText(ChequeLocalResources.BillFooterTotal, totalOrderSum.MoneyToString(), bottomLeft, bottomRight);

        /// <summary>A percent rounded to two places, as the payment screen shows it.</summary>
        private static string PercentText(string format, decimal percent)
            => string.Format(format, Math.Round(percent, 2, MidpointRounding.AwayFromZero));
    }
}
