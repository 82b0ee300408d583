/*
 * Login screen model: it keeps the PIN input state, a counter that can suspend login handling, a
 * conditional view of current reserves, and bindable WPF dependency properties for progress, hint,
 * license text, image and keyboard mode. Suspensions nest: WithSuspendedLogin raises the counter
 * and returns a disposable that lowers it, and LoginDisabled stays true while any suspension is
 * outstanding. The license and company name properties have private setters, so only this class
 * can change them, while the progress, hint, image and keyboard properties can be set by callers.
 */
using System;
using System.Reactive.Disposables;
using System.Windows;
using System.Windows.Media.Imaging;
using JetBrains.Annotations;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Core;
using IxteMex.Common.Ui.Controls;
using IxteMex.Common.Ui.Core.Collections;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Reserves;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.ValueInput;
using Brarovo.Framework.Common.Dp;
using Brarovo.Framework.Common.Rx;
using Brarovo.Framework.Common.Wpf;
using IxteMex.Common.Resources;
using IxteMex.Localization.Extension;
using IxteMex.Localization.Resources;

namespace IxteMex.Model
{
    internal sealed class LoginModel : DisposableModelBase<LoginModel>, ILoginModel
    {
        public LoginModel()
        {
            // The same user PIN the permissions popup takes (8 digits).
            PinpadNumpadState = AddDisposable(ModelFactory.GetDigitStringValueInput(8, true));
        }

        public BlockPageType BlockPage { get; }

        public IReadOnlyObservableCollection<IReserveModel> CurrentReserves
        {
            get
            {
                // Null unless the routine is table service and the current group config enables
                // reserve notifications; callers must handle null.
                if (Routine != CashServerRoutine.TableService || !Services.Config.Group.Current.ShowReservesNotification)
                {
                    return null;
                }
                return currentFilteredReserves;
            }
        }

        /// <summary>
        /// True while at least one suspension from WithSuspendedLogin has not been disposed.
        /// </summary>
        public bool LoginDisabled
        {
            get { return loginSuspendsCount > 0; }
        }

        public IDigitStringValueInputModel PinpadNumpadState { get; }

        private int loginSuspendsCount;
        private readonly ReadOnlyFilterCollection<IReserveModel> currentFilteredReserves;

        /// <summary>
        /// Evaluated on every read through a license module check; the attribute marks it as used
        /// only through binding.
        /// </summary>
        [UsedImplicitly]
        public bool CanViewTechSupport => Services.License.IsModulePresent(21039501);

        /// <summary>
        /// Throws when the counter is already zero, so an unbalanced resume is reported instead of
        /// driving the count negative.
        /// </summary>
        private void ResumeLogin()
        {
            if (loginSuspendsCount == 0)
            {
                throw new InvalidOperationException("Login processing is not disabled");
            }
            loginSuspendsCount--;
        }

        /// <summary>
        ///     Отменяет обработку кода входа до вызова Dispose в возвращенном объекте.
        /// </summary>
        public IDisposable WithSuspendedLogin()
        {
            // Nested calls stack: two suspensions give a count of 2, and disposing one leaves 1,
            // so login stays disabled. The Rx disposable runs ResumeLogin only on its first
            // Dispose, so disposing the same handle twice does not lower the count twice.
            loginSuspendsCount++;
            return Disposable.Create(ResumeLogin);
        }

        #region dependency properties

        #region LicenseExpiration

        /// <summary>
        /// A read-only dependency property: the key stays private so only this class can set it,
        /// while bindings read the public property. Its default is an empty string.
        /// </summary>
        private static readonly DependencyPropertyKey LicenseExpirationPropertyKey =
            RegisterReadOnly<string>(o => o.LicenseExpiration, string.Empty);

        public static readonly DependencyProperty LicenseExpirationProperty = LicenseExpirationPropertyKey.DependencyProperty;

        public string LicenseExpiration
        {
            get { return (string)GetValue(LicenseExpirationProperty); }
            private set { SetValue(LicenseExpirationPropertyKey, value); }
        }

        #endregion LicenseExpiration

        #region ProgressText

        /// <summary>
        /// Writable from outside; defaults to an empty string.
        /// </summary>
        public static readonly DependencyProperty ProgressTextProperty =
            Register<string>(o => o.ProgressText, string.Empty);

        public string ProgressText
        {
            get { return (string)GetValue(ProgressTextProperty); }
            set { SetValue(ProgressTextProperty, value); }
        }

        #endregion ProgressText

        #region HintVisible

        /// <summary>
        /// Defaults to true, so the hint is shown until someone hides it.
        /// </summary>
        public static readonly DependencyProperty HintVisibleProperty =
            Register<bool>(o => o.HintVisible, true);

        public bool HintVisible
        {
            get { return (bool)GetValue(HintVisibleProperty); }
            set { SetValue(HintVisibleProperty, value); }
        }

        #endregion HintVisible

        #region ProgressBarVisible

        /// <summary>
        /// Defaults to false, so the progress bar stays hidden until it is turned on.
        /// </summary>
        public static readonly DependencyProperty ProgressBarVisibleProperty =
            Register<bool>(o => o.ProgressBarVisible, false);

        public bool ProgressBarVisible
        {
            get { return (bool)GetValue(ProgressBarVisibleProperty); }
            set { SetValue(ProgressBarVisibleProperty, value); }
        }

        #endregion ProgressBarVisible

        #region CompanyNameByLicense

        /// <summary>
        /// Same read-only key pattern as LicenseExpiration: bindings can read it, but only this
        /// class sets it.
        /// </summary>
        private static readonly DependencyPropertyKey CompanyNameByLicensePropertyKey =
            RegisterReadOnly<string>(o => o.CompanyNameByLicense, string.Empty);

        public static readonly DependencyProperty CompanyNameByLicenseProperty = CompanyNameByLicensePropertyKey.DependencyProperty;

        public string CompanyNameByLicense
        {
            get { return (string)GetValue(CompanyNameByLicenseProperty); }
            private set { SetValue(CompanyNameByLicensePropertyKey, value); }
        }

        #endregion CompanyNameByLicense

        #region BrarovoImage

        /// <summary>
        /// Registered without a default value, unlike the other properties here.
        /// </summary>
        public static readonly DependencyProperty BrarovoImageProperty =
            Register<BitmapImage>(o => o.BrarovoImage);

        public BitmapImage BrarovoImage
        {
            get { return (BitmapImage)GetValue(BrarovoImageProperty); }
            set { SetValue(BrarovoImageProperty, value); }
        }

        #endregion BrarovoImage

        #region IsKeyboardInput

        /// <summary>
        /// Defaults to false.
        /// </summary>
        public static readonly DependencyProperty IsKeyboardInputProperty =
            Register<bool>(o => o.IsKeyboardInput, false);

        public bool IsKeyboardInput
        {
            get { return (bool)GetValue(IsKeyboardInputProperty); }
            set { SetValue(IsKeyboardInputProperty, value); }
        }

        #endregion IsKeyboardInput

        #endregion dependency properties
    }
}
