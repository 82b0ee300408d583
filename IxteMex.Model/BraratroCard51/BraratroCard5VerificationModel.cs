/*
 * Model for confirming a restaurant card with a code sent to a phone. OK is enabled only when
 * exactly four digits are entered. A one-second DispatcherTimer counts
 * SendVerificationCodeButtonTimeoutSec down and re-enables the resend button at zero. The
 * constructor starts the first countdown with initialTimeoutSec, and
 * StartSendVerificationCodeButtonTimeout restarts it for later resends. CurrentVerificationCode,
 * TryVerifyCurrentCodeCount and SentVerificationCodesCount are settable properties that this class
 * seeds but never updates.
 */
using System;
using System.Windows;
using System.Windows.Threading;
using Brarovo.CashServer.Services.Data.BraratroCard51;
using Brarovo.CashServer.Services.Data.Orders;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.BraratroCard51;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.ValueInput;
using Brarovo.Framework.Common;

namespace IxteMex.Model.BraratroCard51
{
    /// <summary>
    /// Модель окна ввода кода верификации ресторанной карты 5.1.
    /// </summary>
    internal sealed class BraratroCard5VerificationModel : DisposableModelBase<BraratroCard5VerificationModel>,
        IBraratroCard5VerificationModel
    {
        /// <summary>
        /// Serves as both the input's maximum length and the exact length required for OK.
        /// </summary>
        private const int CodeMaxLength = 4;

        #region IsOkButtonEnabled property

        private static readonly DependencyPropertyKey IsOkButtonEnabledPropertyKey =
            RegisterReadOnly((BraratroCard5VerificationModel o) => o.IsOkButtonEnabled);

        public static readonly DependencyProperty IsOkButtonEnabledProperty =
            IsOkButtonEnabledPropertyKey.DependencyProperty;

        public bool IsOkButtonEnabled
        {
            get { return (bool)GetValue(IsOkButtonEnabledProperty); }
            private set { SetValue(IsOkButtonEnabledPropertyKey, value); }
        }

        #endregion

        #region IsSendVerificationCodeButtonEnabled property

        private static readonly DependencyPropertyKey IsSendVerificationCodeButtonEnabledPropertyKey =
            RegisterReadOnly((BraratroCard5VerificationModel o) => o.IsSendVerificationCodeButtonEnabled);

        public static readonly DependencyProperty IsSendVerificationCodeButtonEnabledProperty =
            IsSendVerificationCodeButtonEnabledPropertyKey.DependencyProperty;

        public bool IsSendVerificationCodeButtonEnabled
        {
            get { return (bool)GetValue(IsSendVerificationCodeButtonEnabledProperty); }
            private set { SetValue(IsSendVerificationCodeButtonEnabledPropertyKey, value); }
        }

        #endregion

        #region SendVerificationCodeButtonTimeoutSec property

        /// <summary>
        /// The default of 60 is overwritten by the constructor's first
        /// StartSendVerificationCodeButtonTimeout call.
        /// </summary>
        private static readonly DependencyPropertyKey SendVerificationCodeButtonTimeoutSecPropertyKey =
            RegisterReadOnly((BraratroCard5VerificationModel o) => o.SendVerificationCodeButtonTimeoutSec, 60);

        public static readonly DependencyProperty SendVerificationCodeButtonTimeoutSecProperty =
            SendVerificationCodeButtonTimeoutSecPropertyKey.DependencyProperty;

        public int SendVerificationCodeButtonTimeoutSec
        {
            get { return (int)GetValue(SendVerificationCodeButtonTimeoutSecProperty); }
            private set { SetValue(SendVerificationCodeButtonTimeoutSecPropertyKey, value); }
        }

        #endregion

        #region SentVerificationCodesCount property

        /// <summary>
        /// Starts at 1. Nothing in this class increments it.
        /// </summary>
        public int SentVerificationCodesCount { get; set; } = 1;

        #endregion

        #region VerificationCodeNumpadState поле

        private readonly IDigitStringValueInputModel verificationCodeNumpadState;
        public IDigitStringValueInputModel VerificationCodeNumpadState { get { return verificationCodeNumpadState; } }

        #endregion

        #region sendVerificationCodeButtonDispatcherTimer поле

        /// <summary>
        /// Таймер обратного отсчета задержки между повторными отправками кода подтверждения.
        /// </summary>
        private readonly DispatcherTimer sendVerificationCodeButtonDispatcherTimer;

        #endregion

        #region CurrentVerificationCode property

        public string CurrentVerificationCode { get; set; }

        #endregion

        #region TryVerifyCurrentCodeCount property

        public int TryVerifyCurrentCodeCount { get; set; }

        #endregion

        #region Order поле

        public IBaseOrder Order { get; }

        #endregion

        #region PhoneNumber поле

        public string PhoneNumber { get; }

        #endregion

        public BraratroCard5VerificationModel(IBaseOrder order, string phoneNumber, string currentVerificationCode, int initialTimeoutSec)
        {
            CurrentVerificationCode = currentVerificationCode;
            Order = order;
            PhoneNumber = phoneNumber;
            verificationCodeNumpadState =
                AddDisposable(ModelFactory.GetDigitStringValueInput(CodeMaxLength, true /* можно пустое значение */));
            VerificationCodeNumpadState.ValueChanged += VerificationCodeNumpadState_ValueChanged;

            // DispatcherTimer raises Tick on the dispatcher of the thread that created it, so the
            // tick handler can set dependency properties directly.
            sendVerificationCodeButtonDispatcherTimer = new DispatcherTimer
            {
                Interval = TimeSpan.FromSeconds(1)
            };
            sendVerificationCodeButtonDispatcherTimer.Tick += SendVerificationCodeButtonDispatcherTimerOnTick;

            // This runs last, after the input and timer exist, because it starts the timer.
            StartSendVerificationCodeButtonTimeout(initialTimeoutSec);
        }

        /// <summary>
        /// This disables the resend button, resets the counter to timeoutSec and starts the timer.
        /// Calling it again while a countdown runs replaces the remaining seconds.
        /// </summary>
        public void StartSendVerificationCodeButtonTimeout(int timeoutSec)
        {
            IsSendVerificationCodeButtonEnabled = false;

            SendVerificationCodeButtonTimeoutSec = timeoutSec;
            Log.Info($"Verification code button timeout started for {SendVerificationCodeButtonTimeoutSec} sec");
            sendVerificationCodeButtonDispatcherTimer.Start();
        }

        private void VerificationCodeNumpadState_ValueChanged(object sender, EventArgs eventArgs)
        {
            // The length check makes partial codes fail. For example, "123" keeps OK disabled, and
            // "1234" enables it.
            IsOkButtonEnabled = !VerificationCodeNumpadState.StringValue.IsNullOrEmpty() && VerificationCodeNumpadState.StringValue.Length == CodeMaxLength;
        }

        protected override void DisposeCore()
        {
            verificationCodeNumpadState.ValueChanged -= VerificationCodeNumpadState_ValueChanged;
            // The timer is stopped before its handler is removed, so no further tick changes the
            // counter during teardown.
            sendVerificationCodeButtonDispatcherTimer.Stop();
            sendVerificationCodeButtonDispatcherTimer.Tick -= SendVerificationCodeButtonDispatcherTimerOnTick;
            base.DisposeCore();
        }

        /// <summary>
        /// Each tick subtracts one. For example, a timeout of 3 goes to 2, then 1, then 0; at 0 the
        /// timer stops and the button is enabled after about three seconds. A starting value of 0
        /// or less becomes negative on the first tick, so the button re-enables after one second.
        /// </summary>
        private void SendVerificationCodeButtonDispatcherTimerOnTick(object sender, EventArgs e)
        {
            SendVerificationCodeButtonTimeoutSec--;
            if (SendVerificationCodeButtonTimeoutSec > 0)
                return;
            sendVerificationCodeButtonDispatcherTimer.Stop();
            IsSendVerificationCodeButtonEnabled = true;
        }
    }
}
