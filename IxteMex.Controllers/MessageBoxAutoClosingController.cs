/*
 * Closes a modal popup with a default result once a countdown expires. Either constructor starts a
 * one-second DispatcherTimer, but only for a positive timeout. Each tick lowers the remaining
 * time, refreshes the model message when a reason is set, and closes the popup at zero. Disposal
 * stops and detaches the timer.
 */
using System;
using System.Windows.Threading;
using Brarovo.Framework.Common;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;
using IxteMex.Controllers.Core;
using IxteMex.Controllers.Core.Interfaces;

namespace IxteMex.Controllers
{
    internal sealed class MessageBoxAutoClosingController<TResult> : PopupController
    {
        private readonly IMessageBoxModel<TResult> model;

        private DispatcherTimer timer;
        private TimeSpan remainingTime;
        /// <summary>
        /// The model message captured before the first rewrite; it serves as the format string,
        /// with {0} the reason and {1} the remaining seconds.
        /// </summary>
        private string originalMessage;

        private readonly TResult defaultReturnedValue;

        /// <summary>
        /// Создаёт контроллер модального всплывающего окна, поддерживающего автоматическое закрытие по таймауту.
        /// </summary>
        public MessageBoxAutoClosingController(
            IPopup popup, 
            IMessageBoxModel<TResult> model)
            :base(popup)
        {
            this.model = model ?? throw new ArgumentNullException(nameof(model));
            defaultReturnedValue = model.DefaultResult;

            if (!model.AutoCloseTimeout.HasValue || model.AutoCloseTimeout <= TimeSpan.Zero)
                return;

            InitializeTimer(model.AutoCloseTimeout.Value);

            model.Message = string.Format(originalMessage ?? string.Empty, model.AutoCloseReason, remainingTime.Seconds);
        }

        /// <summary>
        /// Without a model, no message is updated; the popup just closes with the given value.
        /// </summary>
        public MessageBoxAutoClosingController(TResult defaultReturnedValue, IPopup popup, TimeSpan? autoCloseTimeout) : base(popup)
        {
            this.defaultReturnedValue = defaultReturnedValue;

            if (!autoCloseTimeout.HasValue || autoCloseTimeout <= TimeSpan.Zero)
                return;

            InitializeTimer(autoCloseTimeout.Value);
        }

        private void InitializeTimer(TimeSpan timeout)
        {
            remainingTime = timeout;
            // Read before the first constructor overwrites Message; null when built without a
            // model.
            originalMessage = model?.Message;

            timer = new DispatcherTimer
            {
                Interval = TimeSpan.FromSeconds(1)
            };
            timer.Tick += OnTimerTick;
            timer.Start();
        }

        private void OnTimerTick(object sender, EventArgs e)
        {
            remainingTime = remainingTime.Subtract(TimeSpan.FromSeconds(1));

            if (model != null && !string.IsNullOrEmpty(model.AutoCloseReason))
                model.Message = string.Format(originalMessage ?? string.Empty, model.AutoCloseReason, remainingTime.Seconds);

            // Example: a 3-second timeout ticks at 1, 2 and 3 seconds and closes on the third
            // tick, with the message showing 0. A disposed controller only stops the timer,
            // without closing again.
            if (remainingTime <= TimeSpan.Zero || Disposed)
            {
                StopTimer();
                if (!Disposed)
                    ClosePopup(defaultReturnedValue);
            }
        }

        private void StopTimer()
        {
            if (timer == null)
                return;

            timer.Stop();
            timer.Tick -= OnTimerTick;
        }

        protected override void DisposeCore()
        {
            if (timer != null)
                StopTimer();

            base.DisposeCore();
        }
     }
}
