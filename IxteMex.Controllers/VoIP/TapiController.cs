/*
 * Bridges the telephony monitor and the on-screen call list, and hands answered calls on to the
 * booking flow. The constructor seeds the model from the monitor's flags and subscribes to screen,
 * UI and monitor events. Monitor callbacks are moved onto the UI dispatcher and routed by call
 * state: offering calls are added, connected calls may start the accept flow, and idle calls are
 * removed. The accept flow passes through screen, terminal, re-entry, permission and popup checks
 * before TelephonyCallsHandlerController receives the phone number.
 */
using System;
using System.Linq;
using System.Reactive.Disposables;
using System.Windows;

using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Search;
using Brarovo.Data;
using IxteMex.Common.MvcFramework;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;
using IxteMex.Controllers.Core;
using IxteMex.Controllers.Core.Interfaces;
using IxteMex.Controllers.Interfaces;
using IxteMex.Localization;

using IxteMex.Localization.Resources;

using Brarovo.Framework.Common;
using Brarovo.Framework.Common.Phone;
using Brarovo.Framework.Common.Search;
using Brarovo.Framework.Localization;



namespace IxteMex.Controllers.VoIP
{
    [Localizable]
    internal sealed class TapiController : Core.Controller, ITapiController
	{
        public TapiController(ITapiModel model)
        {
            if (model == null)
            {
                throw new ArgumentNullException("model");
            }
            this.model = model;
            // Enabled and Interactive are read once here; later changes on the monitor are not
            // copied to the model by this class.
            model.TapiEnabled = Services.TapiMonitor.Enabled;
            model.Interactive = Services.TapiMonitor.Interactive;

            ViewManager.ScreenChanged += ViewManagerOnScreenChanged;

            Events.ExpandTapiPhones += EventsOnExpandTapiPhones;
            Events.TapiCallAccept += EventsOnTapiCallAccept;

            Services.TapiMonitor.CallInfoChanged += TapiMonitorOnCallInfoChanged;
        }

        private void ViewManagerOnScreenChanged(object sender, ScreenChangedEventArgs e)
        {
            // Only screen states implementing ITapiAllowedScreenState enable call handling;
            // HandleSomeoneAcceptCall reads this flag.
            model.TapiAvailableOnCurrentScreen = e.State is ITapiAllowedScreenState;
        }

        private void EventsOnExpandTapiPhones(object sender, RoutedEventArgs routedEventArgs)
        {
            model.MenuExpanded = !model.MenuExpanded;
        }

        private void EventsOnTapiCallAccept(object sender, ModelEventArgs<ITapiCallInfoModel> e)
        {
            Services.TapiMonitor.AcceptCall(e.Model.SourceCall);
        }

        private void TapiMonitorOnCallInfoChanged(CallInfoEventArgs args)
        {
            // The monitor raises this event from its own context, so the model is only touched
            // inside the dispatched delegate. Call states other than the three handled ones are
            // ignored.
            UiDispatcher.ExecuteAsync(
                () =>
                    {
                        var callInfo = args.CallInfo;
                        switch (callInfo.CallState)
                        {
                            case IncomingCallState.Offering:
                                HandleNewCallAdded(callInfo);
                                break;
                            case IncomingCallState.Connected:
                                HandleSomeoneAcceptCall(callInfo);
                                break;
                            case IncomingCallState.Idle:
                                HandleCallTerminated(callInfo);
                                break;
                        }
                    });
        }
        

        private void HandleNewCallAdded(ICallInfo callInfo)
        {
            if (callInfo == null)
            {
                throw new ArgumentNullException("callInfo");
            }
        
            // Strips everything but digits, then normalizes using the UI culture and the
            // configured country code. A null number stays null, which makes the display name the
            // unknown-user text.
            var phone = callInfo.PhoneNumber == null
                        ? null
                        : PhoneUtils.Normalize(callInfo.PhoneNumber.LeaveOnlyDigits(), Localizer.Culture.Name, countryPhoneCode: Controller.Services.Config.CafeSetup.Instance.CountryPhoneCode);
            string phoneOrDisplayName = GetPhoneOrCustomerName(phone);
            // Replacing a call with a duplicate id keeps ids unique; SingleOrDefault here and in
            // the other handlers would throw if two entries shared an id.
            if (model.CurrentCalls.SingleOrDefault(c => c.SourceCall.CallId == callInfo.CallId) != null)
            {
                Log.WarnFormat("New call added with the existing id, replacing (id = {0})", callInfo.CallId);
                model.RemoveCall(callInfo);
            }
            Log.InfoFormat("New call added (id = {0})", callInfo.CallId);
            model.AddNewCall(callInfo, phone, phoneOrDisplayName);
        }

        private void HandleSomeoneAcceptCall(ICallInfo callInfo)
        {
            if (callInfo == null)
            {
                throw new ArgumentNullException("callInfo");
            }
            Log.InfoFormat("Try to handle accept call (id = {0}).", callInfo.CallId);
            // Connected events for calls not in the list are dropped. A known call is updated
            // before the screen and terminal checks, so the list reflects the new state even when
            // this terminal does not act on it.
            var call = model.CurrentCalls.SingleOrDefault(c => c.SourceCall.CallId == callInfo.CallId);
            if (call == null)
            {
                return;
            }
            call.Update(callInfo);

            if (!model.TapiAvailableOnCurrentScreen)
            {
                Log.InfoFormat("Can not handle call, current screen does not support TAPI calls (id = {0}).", callInfo.CallId);
                return;
            }

            if (!Services.TapiMonitor.ShouldAcceptCallOnCurrentTerminal(callInfo))
            {
                Log.InfoFormat("Should not accept call on current terminal, call will be skipped (id = {0}).", callInfo.CallId);
                return;
            }

            // Re-entry guard: while one accept flow is running, further connected events return
            // here. The disposable in the using block clears the flag even if the flow throws.
            if (acceptedCallHandled)
            {
                return;
            }
            acceptedCallHandled = true;
            using (Disposable.Create(
                () =>
                    {
                        this.acceptedCallHandled = false;
                    }))
            {
                // On a service screen the UI is unlocked before the permission prompt.
                if (ViewManager.CurrentScreenCategory == ScreenCategory.Service)
                {
                    Events.OnUnlockUI(this);
                }

                OnCallAccepted(call);
            }
        }

        private void OnCallAccepted(ITapiCallInfoModel call)
        {
            if (call == null)
            {
                throw new ArgumentNullException("call");
            }
            Log.InfoFormat("Try to show customers BRD (id = {0})", call.SourceCall.CallId);

            // Without a logged-in user nothing is shown.
            if (CurrentUser == null)
            {
                return;
            }

            var telephonyCallsHandlerController = Controller.Controllers.TelephonyCallsHandlerController;
            var requiredPermissions = telephonyCallsHandlerController.GetPermissionsRequiredForCallAccept();
            // The user must authenticate for the permissions the handler requires; a null result
            // ends the flow.
            var authData = MessageBox.ShowCheckPermissions(permissions: requiredPermissions);
            if (authData == null)
            {
                return;
            }

            // Open popups must be closable and actually closed before navigating; otherwise the
            // call is left unhandled.
            if (!ViewManager.CanClosePopups() || !ViewManager.TryClosePopups())
            {
                return;
            }

            var phone = call.PhoneNumber;
            // Blank numbers stop here because the handler rejects a null number.
            if (!phone.IsNullOrWhiteSpace())
            {
                telephonyCallsHandlerController.OnCallAccepted(authData, phone);

            }
        }

        private void HandleCallTerminated(ICallInfo callInfo)
        {
            if (callInfo == null)
            {
                throw new ArgumentNullException("callInfo");
            }

            Log.InfoFormat("Try to terminate call (id = {0})", callInfo.CallId);

            if (model.CurrentCalls.SingleOrDefault(c => c.SourceCall.CallId == callInfo.CallId) == null)
            {
                return;
            }

            model.RemoveCall(callInfo);
        }

        private static string GetPhoneOrCustomerName(string phone)
        {
            if (phone == null)
            {
                return CashServerLocalResources.UnknownUserName;
            }
            // Only the first match is requested (limit 1), under a progress bar. A customer's name
            // wins; otherwise the number is shown in international format.
            var user = ViewManager.ExecuteWithProgressBar(
                () => Services.Search.SearchCustomersByPhone(phone, 1).SingleOrDefault(),
                CommonUILocalResources.SearchProcessing);

            return user?.Name ?? phone.ConvertToInternationalFormat();
        }

        protected override void DisposeCore()
        {
            base.DisposeCore();
            ViewManager.ScreenChanged -= ViewManagerOnScreenChanged;
            Events.ExpandTapiPhones -= EventsOnExpandTapiPhones;
            // Unsubscribes the handlers attached in the constructor so the disposed controller
            // stops reacting.
            Services.TapiMonitor.CallInfoChanged -= TapiMonitorOnCallInfoChanged;
        }

        private readonly ITapiModel model;
        /// <summary>
        /// True only while HandleSomeoneAcceptCall is inside its accept flow.
        /// </summary>
        private bool acceptedCallHandled;
    }
}
