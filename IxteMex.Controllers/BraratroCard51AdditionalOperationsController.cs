/*
 * Adds five plugin configuration buttons while the Controller.Services.BraratroCard51 service is
 * enabled, and removes them when it is disabled. The constructor syncs the buttons once, then
 * again on every IBraratroCard51Settings change dispatched to the UI. Each button handler is
 * wrapped by ExecuteInUiDispatcher. Most handlers first call CheckBraratroCard51Available, then
 * gather input through popups, run the service call under a progress bar, and report success or
 * the exception message in a message box. The buttonsDisposable field is the shared state: it is
 * non-null while the buttons are registered.
 */
using System;
using System.Collections.Generic;
using Brarovo.CashServer.Services.Api;
using Brarovo.CashServer.Services.Data.BraratroCard51;
using Brarovo.CashServer.Services.Data.BraratroCard51.Contracts;
using IxteMex.Common.MvcFramework.ModelInterfaces;
using IxteMex.Common.Ui.MvcFramework;
using Brarovo.Framework.Common;
using IxteMex.Controllers.Core;

using RES = IxteMex.Localization.Resources.BrarovoCard5LocalResources;

namespace IxteMex.Controllers
{
    internal sealed class BraratroCard51AdditionalOperationsController : Controller
    {
        #region Обработка настроечных кнопок

        /// <summary>
        /// Collects the disposables returned by AddPluginConfigButton, so one Dispose call disposes
        /// all five registrations; null means no buttons are currently added.
        /// </summary>
        private System.Reactive.Disposables.CompositeDisposable? buttonsDisposable = null;

        public BraratroCard51AdditionalOperationsController()
        {
            // Initial sync, so the buttons appear at once if the service is already enabled,
            // without waiting for a settings change notification.
            UpdateButtonsIfNeeded();

            // Re-runs the sync on each settings change; the subscription is handed to
            // AddDisposable so it belongs to this controller's disposables.
            AddDisposable(UiServerEntityChanged<Brarovo.CashServer.Services.Data.BraratroCard51.IBraratroCard51Settings>.UiDispatcherObservable.
                    Subscribe(_ => UpdateButtonsIfNeeded()));
        }

        /// <summary>
        /// Idempotent toggle driven only by IsEnabled. Example: enabled with no buttons adds five;
        /// enabled again does nothing; disabled disposes all five; disabled again does nothing.
        /// </summary>
        private void UpdateButtonsIfNeeded()
        {
            if (Controller.Services.BraratroCard51.IsEnabled)
            {
                // Settings can change without IsEnabled toggling; returning here prevents a second
                // set of the same five buttons.
                if (buttonsDisposable != null)
                    return;

                buttonsDisposable = new System.Reactive.Disposables.CompositeDisposable();

                // 1.	Привязка карты к телефону
                buttonsDisposable.Add(ViewManager.AddPluginConfigButton(RES.BindCardToPhoneButtonTitle, ExecuteInUiDispatcher(BindCardToPhone)));
                // 2.	Просмотр баланса гостя по карте
                buttonsDisposable.Add(ViewManager.AddPluginConfigButton(RES.ShowWalletsBalancesButtonTitle, ExecuteInUiDispatcher(ShowBalances)));
                // 3.	Принудительная синхронизация
                buttonsDisposable.Add(ViewManager.AddPluginConfigButton(RES.ForceSynchronizeButtonTitle, ExecuteInUiDispatcher(ForceSynchronize)));
                // 4.	Просмотр диагностической информации от BraratroCard5
                buttonsDisposable.Add(ViewManager.AddPluginConfigButton(RES.DiagnosticsButtonTitle, ExecuteInUiDispatcher(ShowDiagnostics)));
                // 5.	Активация сертификата
                buttonsDisposable.Add(ViewManager.AddPluginConfigButton(RES.CertificateActivationTitle, ExecuteInUiDispatcher(ActivateCertificate)));
            }
            else
            {
                if (buttonsDisposable == null)
                    return;

                // Disposing the composite disposes every registration it holds, and setting the
                // field to null lets a later enable add the buttons again.
                buttonsDisposable.Dispose();
                buttonsDisposable = null;
            }
        }

        /// <summary>
        /// Does not run the action now: it returns a delegate that, when the button fires it,
        /// passes the action to UiDispatcher.Execute.
        /// </summary>
        private static Action ExecuteInUiDispatcher(Action action)
        {
            return () => UiDispatcher.Execute(action);
        }

        /// <summary>
        /// Checks run in order. Disabled shows one message; enabled but not available shows
        /// another; true only when both pass. Callers just return on false because the message has
        /// already been shown.
        /// </summary>
        private static bool CheckBraratroCard51Available()
        {
            if (!Controller.Services.BraratroCard51.IsEnabled)
            {
                MessageBox.ShowInfo(RES.AdditionalOperationsNotAvailable);
                return false;
            }
            if (!Controller.Services.BraratroCard51.IsAvailable)
            {
                MessageBox.ShowInfo(RES.BraratroCard5PosServerIsNotAvailable);
                return false;
            }
            return true;
        }

        #region 1.	Привязка карты к телефону

        private void BindCardToPhone()
        {
            if (!CheckBraratroCard51Available())
                return;

            // Ввод данных об авторизации
            var auth = ViewManager.ShowBraratroCard51AuthPopup();
            // A null result means the auth popup was cancelled, so nothing is logged or called.
            if (auth == null)
                return;

            Log.InfoFormat("Bind card to phone: AuthorizationData received: Credential {0}, SearchScope {1}.",
                auth.GetPrintableCredential(), auth.SearchScope);

            // Ввод номера телефона
            var customFieldsSpecification = new Dictionary<InputTypes, string>
            {
                {InputTypes.Phone, RES.BindCardEnterPhoneHint}
            };

            // The pattern match ends the flow for any result that is not a PhoneInputResult,
            // including a cancelled popup.
            if (ViewManager.ShowExtendedNumericInputPopup("braratroCard (old)", RES.BindCardEnterPhone, customFieldsSpecification)
                is not PhoneInputResult selectedPhone)
                return;

            Log.InfoFormat("Phone received: {0}.", selectedPhone.PhoneNumber);

            // Привязка карты к телефону или добавление фотографии гостя
            try
            {
                // With the FindFaceId scope the credential is passed to SetGuestFindFaceId
                // together with the phone wrapped as a Phone-scoped AuthorizationData; every other
                // scope binds the card credential to the phone number.
                if (auth.SearchScope == SearchScope.FindFaceId) // добавление фотографии гостя на основе ГУИДа его лица
                {
                    ViewManager.ExecuteWithProgressBar(
                        Controller.Services.BraratroCard51.SetGuestFindFaceId(
                            auth.Credential, new AuthorizationData(selectedPhone.PhoneNumber, SearchScope.Phone)),
                        Localization.Resources.BrdLocalResources.AddingGuestPhoto);
                    // Reached only if ExecuteWithProgressBar returned without throwing, so success
                    // is never shown after a failed call.
                    Controller.MessageBox.ShowInfo(Localization.Resources.BrdLocalResources.GuestPhotoHasBeenAddedSucessfully);
                }
                else // привязка карты к телефону
                {
                    ViewManager.ExecuteWithProgressBar(
                        Controller.Services.BraratroCard51.BindCardToPhone(auth.Credential, selectedPhone.PhoneNumber),
                        RES.BindCardToPhoneInProgress);
                    Controller.MessageBox.ShowInfo(RES.BindCardCompletedSuccessfully);
                }
            }
            catch (BrarovoException e)
            {
                // Only BrarovoException is reported to the cashier; other exceptions propagate.
                Controller.MessageBox.ShowError(string.Format(RES.BindCardError, Environment.NewLine, e.Message));
            }
        }

        #endregion

        #region 2.	Просмотр баланса гостя по карте

        /// <summary>
        /// ShowWalletsBalances and ShowCertificateInfo do not call CheckBraratroCard51Available
        /// themselves. In this file they are reached only through this chooser, after the check
        /// here.
        /// </summary>
        private void ShowBalances()
        {
            if (!CheckBraratroCard51Available())
                return;

            // Выбор - хочет ли кассир получить Баланс гостя или Данные о сертификате
            using (var model = Controller.ModelFactory.GetChooser<string>())
            {
                // Each item pairs a localized label with a handler method; the using block
                // disposes the chooser model after the popup returns.
                model
                        .AddItem(RES.GuestBalance, ShowWalletsBalances)
                        .AddItem(RES.Certificate, ShowCertificateInfo);

                Controller.ViewManager.ShowChooserPopup(model, RES.ChooseWalletType);
            }
        }

        #region 2.1.	Просмотр баланса гостя по карте

        private void ShowWalletsBalances()
        {
            // Ввод данных об авторизации
            var auth = ViewManager.ShowBraratroCard51AuthPopup();
            if (auth == null)
                return;

            Log.InfoFormat("Show wallets balances: AuthorizationData received: Credential {0}, SearchScope {1}.",
                auth.GetPrintableCredential(), auth.SearchScope);

            // The catch below returns, so wallets is always assigned when the code reaches
            // ShowBraratroCard51UserWalletsInfo.
            UserWalletsInfo wallets;
            // Only BraratroCard51Exception is caught here, a narrower type than the
            // BrarovoException caught by the other handlers; other exceptions propagate.
            try
            {
                wallets = ViewManager.ExecuteWithProgressBar(Controller.Services.BraratroCard51.GetWalletsBalances(auth), RES.GetWalletsBalancesInProgress);
            }
            catch (Brarovo.CashServer.Services.Exceptions.BraratroCard51Exception e)
            {
                Controller.MessageBox.ShowError(e.Message);
                return;
            }

            ViewManager.ShowBraratroCard51UserWalletsInfo(wallets);
        }
        #endregion

        #region 2.2.	Просмотр данных по сертификату

        private void ShowCertificateInfo()
        {
            var certificateNumber = ViewManager.ShowBraratroCard5CertificateAuthPopup();
            // An empty or whitespace number is treated as a cancelled popup.
            if (certificateNumber.IsNullOrWhiteSpace())
                return;

            // The certificate number is logged only in masked form through
            // CardUtils.MaskCardTrack.
            Log.InfoFormat("Show certificate info: Certificate number received: {0}.", CardUtils.MaskCardTrack(certificateNumber));

            CertificateInfo cert;
            try
            {
                cert = ViewManager.ExecuteWithProgressBar(
                    Controller.Services.BraratroCard51.GetCertificateInfo(certificateNumber),
                    RES.GetCertificateInfoInProgress);

                // The checks run in this order, and the first match shows its error and stops. A
                // certificate that is both expired and blocked therefore reports only expiry, and
                // the info view opens only when none apply.
                if (cert.IsExpired)
                {
                    Controller.MessageBox.ShowError(RES.CertificateIsExpired);
                    return;
                }

                if (cert.IsBlocked)
                {
                    // The block reason returned by the service is inserted into the localized
                    // message.
                    Controller.MessageBox.ShowError(string.Format(RES.CertificateIsBlocked, cert.BlockReason));
                    return;
                }

                if (cert.IsDeleted)
                {
                    Controller.MessageBox.ShowError(RES.CertificateIsDeleted);
                    return;
                }
            }
            catch (Brarovo.CashServer.Services.Exceptions.BraratroCard51Exception e)
            {
                Controller.MessageBox.ShowError(e.Message);
                return;
            }

            ViewManager.ShowBraratroCard51CertificateInfo(cert);
        }

        #endregion

        #endregion

        #region 3.	Принудительная синхронизация

        private static void ForceSynchronize()
        {
            if (!CheckBraratroCard51Available())
                return;

            try
            {
                // The success message says synchronization started; it is shown once the request
                // returns without an exception.
                ViewManager.ExecuteWithProgressBar(Controller.Services.BraratroCard51.ForceSynchronize(), RES.ForceSyncRequestInProgress);
                Controller.MessageBox.ShowInfo(RES.ForceSyncStartedSuccessfully);
            }
            catch (BrarovoException e)
            {
                Controller.MessageBox.ShowError(string.Format(RES.ForceSyncError, Environment.NewLine, e.Message));
            }
        }

        #endregion

        #region 4.	Просмотр диагностической информации от BraratroCard5

        private void ShowDiagnostics()
        {
            if (!CheckBraratroCard51Available())
                return;

            Brarovo.CashServer.Services.Data.BraratroCard51.Contracts.BraratroCard5PosState state;
            try
            {
                // The state is assigned only on success; the catch returns, so the diagnostics
                // view never receives an unassigned value.
                state = ViewManager.ExecuteWithProgressBar(Controller.Services.BraratroCard51.GetPosState(), RES.GetPosStateInProgress);
            }
            catch (BrarovoException e)
            {
                Controller.MessageBox.ShowError(e.Message);
                return;
            }

            ViewManager.ShowBraratroCard5Diagnostics(state);
        }

        #endregion

        #region 5.	Активация сертификата

        private static void ActivateCertificate()
        {
            // Unlike the other handlers, this one does no availability check and opens the
            // activation popup with a null argument.
            ViewManager.ShowBraratroCard5CertificateActivationPopup(null);
        }

        #endregion

        /// <summary>
        /// Base disposal runs first, then the button registrations are disposed if the service was
        /// still enabled when the controller was disposed.
        /// </summary>
        protected override void DisposeCore()
        {
            base.DisposeCore();
            if (buttonsDisposable != null)
                buttonsDisposable.Dispose();
        }

        #endregion
    }
}
