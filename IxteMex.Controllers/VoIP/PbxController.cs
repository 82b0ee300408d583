/*
 * Connects a PBX softphone model to the cash-desk UI, handling one call at a time, incoming or
 * outgoing. The constructor sets everything up only when this terminal has PBX enabled, TAPI is
 * off and the licence call succeeds. In that case it initializes the model, creates the phone,
 * subscribes to incoming calls and hooks the UI's accept, hang-up and mute events. The `call`
 * field holds the single active call and `callSubscriptions` holds its state-change handlers.
 * `CallEnd` clears both and must run on the UI thread. Disposal detaches the handlers, ends any
 * active call and disconnects the model, in that order.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Windows;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Licensing;
using Brarovo.Data;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.DependencyInjection;
using Brarovo.Framework.Common.Phone;
using Brarovo.Framework.Localization;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.VoIP;
using IxteMex.Common.Ui.MvcFramework.ViewNames;
using IxteMex.Controllers.Core;
using IxteMex.Controllers.Core.Interfaces;
using IxteMex.Controllers.Interfaces.VoIP;
using IxteMex.Localization.Resources;
using Brarovo.Softphone.Shared;
using ConnectionException = Brarovo.Softphone.Shared.ConnectionException;
using DeviceType = Brarovo.Softphone.Shared.DeviceType;

namespace IxteMex.Controllers.VoIP
{
    internal sealed class PbxController : Controller, IPbxController
    {
        /// <summary>
        /// Resolved from the container on every access rather than cached in a field.
        /// </summary>
        private static IMainThreadDispatcher MainThreadDispatcher
        {
            get { return DiHelper.Container.Resolve<IMainThreadDispatcher>(); }
        }

        /// <summary>
        /// State-change subscriptions of the current call only; `CallEnd` clears them, which in Rx
        /// also disposes each one.
        /// </summary>
        private readonly CompositeDisposable callSubscriptions = new CompositeDisposable();
        /// <summary>
        /// Set only once the constructor reaches the event hookups, so `DisposeCore` detaches
        /// handlers only when they were attached; every early return leaves it false.
        /// </summary>
        private bool eventsSubscribed;

        private readonly IPbxModel model;
        /// <summary>
        /// The active call, or null when idle; it is assigned by both the incoming and outgoing
        /// paths and replaced only after `CallEnd` nulls it.
        /// </summary>
        private IPhoneCall call;

        /// <summary>
        /// Watches the current outgoing call for Ringing; it disposes itself the first time that
        /// state arrives while `OutcomingCallWaiting` is true.
        /// </summary>
        private IDisposable outcomingCallWaitingSubscription;

        public PbxController(IPbxModel pbxModel)
        {
            if (pbxModel == null)
            {
                throw new ArgumentNullException("pbxModel");
            }
            model = pbxModel;

            // Each early return leaves the controller inert, with no model initialization, phone
            // or event handlers.
            if (!Services.LocalDevices.LocalTerminal.PbxEnabled)
            {
                return;
            }
            if (Services.Config.CafeSetup.Instance.TapiSettings.Enabled)
            {
                Log.Info("TAPI enabled and PBX not will be initialized.");
                return;
            }

            IDisposable voipLicenseSubscriber;
            try
            {
                // Blocks until the licence request completes while still pumping UI messages; an
                // insufficient licence shows a message box and leaves the controller inert.
                voipLicenseSubscriber = MainThreadDispatcher.ExecuteWithMessagePumping(Services.License.GetSingularConnections(
                        new[] { 1501 }))
                    .Result;
            }
            catch (InsufficientLicenseException ex)
            {
                MessageBox.ShowOk(ex.RejectMessage, CommonLocalResources.InsufficientLicenseMessageTitle);
                return;
            }

            // Captured by the lambda below and updated on each change, so the warning fires once
            // per distinct new value, not on every setup save. Example: A to B warns and caches B,
            // and a later save that still has B is filtered out.
            var cachedVoipApplicationSetting = Services.Config.CafeSetup.Instance.PbxSettings.VoipApplication;
            AddDisposable(voipLicenseSubscriber);
            AddDisposable(
                UiServerEntityChanged<ICafeSetup>.UiDispatcherObservable
                    .Where(args => args.Entity.PbxSettings.VoipApplication != cachedVoipApplicationSetting)
                    .Subscribe(
                        args =>
                        {
                            cachedVoipApplicationSetting = args.Entity.PbxSettings.VoipApplication;
                            Services.Messages.AddWarningMessage(CommonUILocalResources.PbxSettingsChangeWarning,
                                MessagesResources.Pbx);
                        }));

            // The model is initialized before the phone is created, and `CreatePhone` depends on
            // that order.
            model.Init();

            try
            {
                // Errors reported later go through `ShowPhoneError`; a remoting exception thrown
                // here is shown and logged, and setup still continues to the incoming-call
                // subscription.
                model.CreatePhone(ShowPhoneError);
            }
            catch (System.Runtime.Remoting.RemotingException ex)
            {
                Services.Messages.AddErrorMessage(CommonUILocalResources.PbxProcessInternalError,
                    MessagesResources.Pbx);
                Log.DebugFormat("Error during PBX initialization: {0}", ex.Message);
            }

            AddDisposable(model.IncomingCalls.Subscribe(OnNextIncomingPhoneCall));
            
            Events.CallAccept += Events_CallAccept;
            Events.CallHangUp += Events_CallHangUp;
            Events.PbxMicrophoneMute += Events_PbxMicrophoneMute;
            Events.PbxMicrophoneUnmute += Events_PbxMicrophoneUnmute;
            ViewManager.ScreenChanged += ViewManager_ScreenChanged;
            eventsSubscribed = true;
        }
        
        /// <summary>
        /// Turns a phone error into a user message by exception type, checked in this order with
        /// the first match winning; a null exception is ignored.
        /// </summary>
        private void ShowPhoneError(Exception exception)
        {
            if (exception == null)
            {
                return;
            }
            var deviceNotFoundException = exception as DeviceNotFoundException;
            if (deviceNotFoundException != null)
            {
                // Any device type other than Microphone is reported with the speaker message.
                var deviceTypeName = deviceNotFoundException.DeviceType == DeviceType.Microphone
                    ? CommonUILocalResources.PbxAudioDevicesDefaultMicrophoneNotFoundError
                    : CommonUILocalResources.PbxAudioDevicesDefaultSpeakerNotFoundError;
                Services.Messages.AddErrorMessage(
                    CommonUILocalResources.PbxInitializationError + Environment.NewLine + deviceTypeName,
                    MessagesResources.Pbx);
                Log.DebugFormat("Error during PBX initialization: {0}", deviceNotFoundException.Message);
            }
            else if (exception is LicenseException licenseException)
            {
                Services.Messages.AddErrorMessage(
                    CommonUILocalResources.PbxInitializationError + Environment.NewLine +
                    CommonUILocalResources.PbxInvalidLicenseError,
                    MessagesResources.Pbx);
                Log.DebugFormat("Error during PBX initialization: {0}", licenseException.Message);
            }
            else if (exception is TimeoutException timeoutException)
            {
                Services.Messages.AddErrorMessage(
                    CommonUILocalResources.PbxInitializationError + Environment.NewLine +
                    CommonUILocalResources.PbxConnectionTimedOutError,
                    MessagesResources.Pbx);
                Log.DebugFormat("Error during PBX initialization: {0}", timeoutException.Message);
            }
            else if (exception is ConnectionException connectionException)
            {
                Services.Messages.AddErrorMessage(
                    CommonUILocalResources.PbxInitializationError + Environment.NewLine +
                    CommonUILocalResources.PbxRegistrationError,
                    MessagesResources.Pbx);
                Log.DebugFormat("Error during PBX initialization: {0}", connectionException.Message);
            }
            else
            {
                Services.Messages.AddErrorMessage(CommonUILocalResources.PbxProcessInternalError,
                    MessagesResources.Pbx);
                Log.DebugFormat("Error during PBX initialization: {0}", exception.Message);
            }
        }

        /// <summary>
        /// Only timeout and connection errors from `Disconnect` are swallowed, so
        /// `base.DisposeCore` still runs after them; other exceptions propagate.
        /// </summary>
        protected override void DisposeCore()
        {
            if (eventsSubscribed)
            {
                Events.CallAccept -= Events_CallAccept;
                Events.CallHangUp -= Events_CallHangUp;
                Events.PbxMicrophoneMute -= Events_PbxMicrophoneMute;
                Events.PbxMicrophoneUnmute -= Events_PbxMicrophoneUnmute;
                ViewManager.ScreenChanged -= ViewManager_ScreenChanged;
                eventsSubscribed = false;
            }

            if (call != null)
            {
                // `CallEnd` verifies UI-thread access, so disposing with a live call from another
                // thread fails here.
                CallEnd();
            }

            try
            {
                model.Disconnect();
            }
            catch (TimeoutException ex)
            {
                Log.DebugFormat("Error during PBX deinitialization: {0}", ex.Message);
            }
            catch (ConnectionException ex)
            {
                Log.DebugFormat("Error during PBX deinitialization: {0}", ex.Message);
            }
            base.DisposeCore();
        }

        private void AddCallSubscription(IDisposable subscription)
        {
            callSubscriptions.Add(subscription);
        }

        /// <summary>
        /// May run on the thread that raises state changes. The terminal-state branch snapshots the
        /// call and re-checks it on the UI thread, so a late Disconnected from an old call cannot
        /// end a newer one. Throws if no call is current.
        /// </summary>
        private void OnOutcomingCallStateChange(CallState state)
        {
            if (call == null)
            {
                throw new InvalidOperationException("Outcoming call lost.");
            }
            switch (state)
            {
                // Outgoing calls also end on Rejected, Busy and Destroyed, which the incoming
                // handler does not treat as terminal.
                case CallState.Failed:
                case CallState.Disconnected:
                case CallState.Rejected:
                case CallState.Busy:
                case CallState.Destroyed:
                    var endedCall = call;
                    UiDispatcher.Execute(() =>
                    {
                        if (call != null && call == endedCall)
                        {
                            CallEnd();
                        }
                    });
                    break;
            }
        }

        private void OnIncomingCallStateChange(CallState state)
        {
            if (call == null)
            {
                throw new InvalidOperationException("Incoming call lost.");
            }
            switch (state)
            {
                // Incoming calls end on Failed, Disconnected or Cancelled, the last being the
                // caller giving up while it rings.
                case CallState.Failed:
                case CallState.Disconnected:
                case CallState.Cancelled:
                    var endedCall = call;
                    UiDispatcher.Execute(() =>
                    {
                        if (call != null && call == endedCall)
                        {
                            CallEnd();
                        }
                    });
                    break;
            }
        }
        
        private void OnNextIncomingPhoneCall(IIncomingPhoneCall incomingPhoneCall)
        {
            // A call with no caller user name is disposed at once and never becomes the current
            // call.
            if (incomingPhoneCall.UserName.IsNullOrEmpty())
            {
                Log.Debug("Incoming call has no other party user name, hanging up.");
                Log.DebugFormat("Incoming call party: {0}", incomingPhoneCall.Party);
                incomingPhoneCall.Dispose();
                return;
            }
            // The number is normalized with the UI culture and the configured country code, and
            // the same form is used for the event, the display and the customer lookup.
            var normalizedPhone = PhoneUtils.Normalize(incomingPhoneCall.UserName, Localizer.Culture.Name, null, Services.Config.CafeSetup.Instance.CountryPhoneCode);
            UiDispatcher.Execute(() =>
            {
                // The incoming event fires even when the phone is busy and the call is then
                // dropped.
                Services.FrontEvents.FirePbxCallIncoming(incomingPhoneCall.CallId, model.Login, normalizedPhone);
                if (model.IsBusy)
                {
                    Log.DebugFormat("Call from {0} skipped due to phone is busy.", normalizedPhone);
                    incomingPhoneCall.Dispose();
                    // Nulling the captured variable makes the identity check after the lookup fail
                    // for a call dropped as busy.
                    incomingPhoneCall = null;
                    return;
                }
                model.StartIncomingCallWaiting();
                model.CurrentCallNumber = normalizedPhone;
                call = incomingPhoneCall;
                AddCallSubscription(call.StateChanges.Subscribe(OnIncomingCallStateChange));
            });

            // The lookup runs outside the dispatcher lambda. Its result is applied only if this
            // call is still the current one and exactly one customer matches, and that customer
            // has a non-blank name.
            var customerSelection = Services.Search.SearchCustomersByPhone(normalizedPhone, -1);
            if (call == incomingPhoneCall && customerSelection.Count == 1)
            {
                var customer = customerSelection.Single();
                if (!customer.Name.IsNullOrWhiteSpace())
                {
                    UiDispatcher.Execute(() =>
                    {
                        model.CurrentCallDisplayText = customer.Name;
                    });
                }
            }
        }

        /// <summary>
        /// Detaches the call's state handlers before disposing it and clearing the field.
        /// `Terminate` is called with `resetIsInitialized: false`, so the phone stays initialized
        /// for the next call. Callers must ensure `call` is not null.
        /// </summary>
        private void CallEnd()
        {
            UiDispatcher.VerifyAccess();
            callSubscriptions.Clear();
            call.Dispose();
            call = null;
            model.Terminate(resetIsInitialized: false);
        }

        public void CallTo(string number, string displayText)
        {
            if (number == null)
            {
                throw new ArgumentNullException("number");
            }
            // Callers must check `ReadyForCall` first; otherwise this throws.
            if (!model.ReadyForCall)
            {
                throw new InvalidOperationException();
            }
            try
            {
                call = model.Call(number, displayText);
            }
            catch (ConnectionException ex)
            {
                Log.DebugFormat("Error during PBX call: {0}", ex.Message);
                Services.Messages.AddErrorMessage(CommonUILocalResources.PbxCallError,
                    MessagesResources.Pbx);
                // A recoverable connection error keeps the phone initialized, while an
                // unrecoverable one also resets initialization.
                model.Terminate(resetIsInitialized: !ex.IsRecoverable);
                return;
            }

            Services.FrontEvents.FirePbxCallOutcoming(call.CallId, model.Login, number);
            Log.DebugFormat("Called to {0}", call.UserName);
            AddCallSubscription(call.StateChanges.Subscribe(OnOutcomingCallStateChange));
            // Only the first Ringing state seen while `OutcomingCallWaiting` is set clears the
            // flag. The flag is read on the UI scheduler, and the subscription then removes
            // itself.
            outcomingCallWaitingSubscription = call.StateChanges
                .Where(state => state == CallState.Ringing)
                .ObserveOn(UiDispatcher.DispatcherScheduler)
                .Where(_ => model.OutcomingCallWaiting)
                .Subscribe(_ =>
                {
                    model.OutcomingCallWaiting = false;
                    outcomingCallWaitingSubscription.Dispose();
                    outcomingCallWaitingSubscription = null;
                });
        }

        /// <summary>
        /// A no-op when idle. An incoming call still waiting is reported as rejected, anything else
        /// as hung up, and both then end the call.
        /// </summary>
        private void HangUp()
        {
            if (call == null)
            {
                return;
            }
            if (model.IncomingCallWaiting)
            {
                Services.FrontEvents.FirePbxCallRejected(call.CallId, model.Login, call.UserName);
            }
            else
            {
                Services.FrontEvents.FirePbxCallHungUp(call.CallId, model.Login, call.UserName);
            }
            CallEnd();
        }

        private void Talk(IAuthData authData, IIncomingPhoneCall incomingCall)
        {
            if (authData == null)
            {
                throw new ArgumentNullException("authData");
            }
            if (incomingCall == null)
            {
                throw new ArgumentNullException("incomingCall");
            }
            // Accepting is abandoned unless any open popups can be closed and are closed.
            if (!ViewManager.CanClosePopups() || !ViewManager.TryClosePopups())
            {
                return;
            }
            // Runs later on the UI thread. Subscribers to `OnBeforeCallAccept` can cancel it, and
            // it re-checks that this is still the current call, because the call may have ended
            // while the work was queued.
            UiDispatcher.ExecuteAsync(() =>
            {
                var args = new CancelEventArgs();
                Events.OnBeforeCallAccept(this, args);
                if (args.Cancel)
                {
                    return;
                }
                if (incomingCall != call)
                {
                    return;
                }
                ViewManager.NavigateToAdditionalOperations();
                // Navigation happens before the call is accepted, and incoming waiting stops only
                // after acceptance.
                incomingCall.Accept();
                model.StopIncomingCallWaiting();
                Services.FrontEvents.FirePbxCallAccepted(incomingCall.CallId, model.Login, incomingCall.UserName);
                var phone = model.CurrentCallNumber;
                // The telephony handler is notified only when a number was recorded for the call.
                if (!phone.IsNullOrWhiteSpace())
                {
                    Controllers.TelephonyCallsHandlerController.OnCallAccepted(authData, phone);
                }
            });
        }

        /// <summary>
        /// Toggles the microphone; the mute and unmute handlers check the current state first so
        /// the toggle goes the intended way.
        /// </summary>
        private void SwitchMuted()
        {
            if (!model.IsBusy)
            {
                throw new InvalidOperationException();
            }
            model.SwitchMicrophoneMuted();
        }

        private void ViewManager_ScreenChanged(object sender, ScreenChangedEventArgs e)
        {
            // The PBX panel is shown only on screens whose state implements
            // `IPbxAllowedScreenState`.
            model.IsPbxVisibleOnCurrentScreen = e.State is IPbxAllowedScreenState;
        }

        private void Events_CallAccept(object sender, RoutedEventArgs routedEventArgs)
        {
            // Ignored when no user is logged in.
            if (CurrentUser == null)
            {
                return;
            }

            var incomingCall = (IIncomingPhoneCall)call;
            var requiredPermissions = Controllers.TelephonyCallsHandlerController.GetPermissionsRequiredForCallAccept();
            // The permission dialog can take time, so the call is re-checked afterwards. If it
            // ended or was replaced meanwhile, the accept is dropped.
            var authData = MessageBox.ShowCheckPermissions(requiredPermissions);

            if (authData == null)
            {
                return;
            }

            if (incomingCall == null || incomingCall != call)
            {
                return;
            }
            Log.Debug("accepting call");
            Talk(authData, incomingCall);
        }
        
        private void Events_CallHangUp(object sender, RoutedEventArgs routedEventArgs)
        {
            if (CurrentUser == null)
            {
                return;
            }

            // Permissions are requested only when rejecting an incoming call that is still
            // waiting; hanging up an established call needs no check.
            if (model.IncomingCallWaiting)
            {
                var hangUpCall = call;
                var requiredPermissions = Controllers.TelephonyCallsHandlerController.GetPermissionsRequiredForCallAccept();
                var authData = MessageBox.ShowCheckPermissions(requiredPermissions);

                if (authData == null)
                {
                    return;
                }

                // Aborts if the waiting call changed or ended while the permission dialog was
                // open.
                if (hangUpCall != call)
                {
                    return;
                }
            }

            Log.Debug("hanging call up");
            HangUp();
        }

        private void Events_PbxMicrophoneMute(object sender, RoutedEventArgs routedEventArgs)
        {
            // Mute on an already muted microphone throws rather than silently toggling it back.
            if (model.Muted)
            {
                throw new InvalidOperationException("Microphone already muted.");
            }
            Log.Debug("muting microphone");
            SwitchMuted();
        }

        private void Events_PbxMicrophoneUnmute(object sender, RoutedEventArgs routedEventArgs)
        {
            // Unmute on a microphone that is not muted throws for the same reason.
            if (!model.Muted)
            {
                throw new InvalidOperationException("Microphone already unmuted.");
            }
            Log.Debug("unmuting microphone");
            SwitchMuted();
        }
    }
}
