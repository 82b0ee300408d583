/*
 * Sends payment amounts to the customer display device taken from the service factory, and tells
 * subscribers on the main thread when the displayed change amount differs from the last one
 * reported. ShowChangeSum first updates the device and then passes the amount to
 * OnChangeSumChanged, which compares it with the shared static previousChangeSum before
 * dispatching the event. The discount and increase method chooses one of three display calls,
 * based on which percentages changed and which are zero.
 */
using System;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.LocalDevices;
using IxteMex.Common.MvcFramework;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.DependencyInjection;

namespace IxteMex.Common.Ui.Core.CustomerDisplayHelper
{
    public static class CustomerDisplayHelper
    {
        /// <summary>
        /// Обработчик события изменения суммы сдачи.
        /// </summary>
        public static event EventHandler<ModelEventArgsBase<decimal>> ChangeSumChanged;

        /// <summary>
        /// The last change sum actually dispatched to subscribers. It starts at zero, so if the
        /// first change sum shown is 0, no event is raised.
        /// </summary>
        private static decimal previousChangeSum;

        public static void ShowChangeSum(decimal totalPayIn, decimal changeSum)
        {
            ServiceFactory.Instance.LocalDevices.CustomerDisplay.ShowChangeSum(totalPayIn, changeSum);
            OnChangeSumChanged(changeSum);
        }

        private static IMainThreadDispatcher MainThreadDispatcher => DiHelper.Container.Resolve<IMainThreadDispatcher>();

		private static void OnChangeSumChanged(decimal changeSum)
        {
            if (changeSum == previousChangeSum)
                return;

            // The delegate is copied to a local before the check so that an unsubscribe between
            // the check and the call cannot leave a null invoke. With no subscribers the method
            // returns before recording the value, so a later call with the same amount will still
            // raise the event.
            var handler = ChangeSumChanged;
            if (handler == null)
                return;

            previousChangeSum = changeSum;
            // The sender is null because the class is static. The handler runs through the
            // main-thread dispatcher, not on the caller's thread.
            MainThreadDispatcher.Execute(() => handler(null, new ModelEventArgsBase<decimal>(changeSum)));
        }

        public static void ShowInfoAboutDiscountIncreaseChangedIfNecessary(decimal previousDiscountPercent,  decimal previousIncreasePercent, decimal currentDiscountPercent, decimal currentIncreasePercent, decimal totalSum)
        {
            var discountIsChanged = currentDiscountPercent != previousDiscountPercent;
            var increaseIsChanged = currentIncreasePercent != previousIncreasePercent;
            if (!discountIsChanged && !increaseIsChanged)
                return;

            // Only the increase is shown when the discount did not change and is zero. Example:
            // discount 0→0 and increase 0→3 calls ShowIncrease(totalSum, 3).
            if (!discountIsChanged && currentDiscountPercent == decimal.Zero)
            {
                ServiceFactory.Instance.LocalDevices.CustomerDisplay.ShowIncrease(totalSum, currentIncreasePercent);
                return;
            }

            // Example: discount 5→0 with increase 0→0 skips the previous branch because the
            // discount changed, then lands here and calls ShowDiscount(totalSum, 0).
            if (!increaseIsChanged && currentIncreasePercent == decimal.Zero)
            {
                ServiceFactory.Instance.LocalDevices.CustomerDisplay.ShowDiscount(totalSum, currentDiscountPercent);
                return;
            }

            // Reached when both percentages changed, or when the unchanged one is nonzero.
            // Example: discount 5→5 and increase 0→2 shows both values.
            ServiceFactory.Instance.LocalDevices.CustomerDisplay.ShowDiscountAndIncrease(totalSum, currentDiscountPercent, currentIncreasePercent);
        }
    }
}
