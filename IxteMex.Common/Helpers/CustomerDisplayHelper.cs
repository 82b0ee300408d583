/*
 * Sends change and discount or increase figures to the local customer display and republishes
 * change-sum updates as a static event. ShowChangeSum writes to the device first, then raises
 * ChangeSumChanged on the main thread only when the sum differs from the last one raised.
 * previousChangeSum is static state shared by every caller.
 */
using System;
using Brarovo.CashServer.Services;
using IxteMex.Common.MvcFramework;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.DependencyInjection;

namespace IxteMex.Common.Helpers
{
    // Класс для работы с экранами покупателей.
    public static class CustomerDisplayHelper
    {
        /// <summary>
        /// Resolved from the container on every access, not cached.
        /// </summary>
        private static IMainThreadDispatcher MainThreadDispatcher
        {
            get { return DiHelper.Container.Resolve<IMainThreadDispatcher>(); }
        }

        public static void ShowChangeSum(decimal totalPayIn, decimal changeSum)
        {
            ServiceFactory.Instance.LocalDevices.CustomerDisplay.ShowChangeSum(totalPayIn, changeSum);
            OnChangeSumChanged(changeSum);
        }

        /// <summary>
        /// Starts at 0, so a first change sum of 0 is never raised.
        /// </summary>
        private static decimal previousChangeSum;

        private static void OnChangeSumChanged(decimal changeSum)
        {
            if (changeSum == previousChangeSum)
            {
                return;
            }

            var handler = ChangeSumChanged;
            if (handler == null)
            {
                return;
            }

            // Updated only when a subscriber exists, so a sum shown while nobody listens is raised
            // again once a handler is attached and that sum repeats.
            previousChangeSum = changeSum;

            MainThreadDispatcher.Execute(() =>
                handler(null, new ModelEventArgsBase<decimal>(changeSum))
            );
        }

        public static event EventHandler<ModelEventArgsBase<decimal>> ChangeSumChanged;

        public static void ShowInfoAboutDiscountIncreaseChangedIfNecessary(decimal previousDiscountPercent,
            decimal previousIncreasePercent, decimal currentDiscountPercent, decimal currentIncreasePercent,
            decimal totalSum)
        {
            bool discountChanged = currentDiscountPercent != previousDiscountPercent;
            bool increaseChanged = currentIncreasePercent != previousIncreasePercent;

            if (!discountChanged && !increaseChanged)
            {
                return;
            }
            // Example: discount stays 0 and increase goes from 5 to 10, so only the increase is
            // shown; had the discount also changed, the combined message would be used.
            if (!discountChanged && currentDiscountPercent == 0)
            {
                ServiceFactory.Instance.LocalDevices.CustomerDisplay.ShowIncrease(totalSum, currentIncreasePercent);
                return;
            }
            if (!increaseChanged && currentIncreasePercent == 0)
            {
                ServiceFactory.Instance.LocalDevices.CustomerDisplay.ShowDiscount(totalSum, currentDiscountPercent);
                return;
            }
            ServiceFactory.Instance.LocalDevices.CustomerDisplay.ShowDiscountAndIncrease(totalSum, currentDiscountPercent, currentIncreasePercent);
        }
    }
}
