/*
 * Contract for a phone model that exposes call and microphone state as flags, operations to set
 * up, connect and tear down the phone, an observable stream of incoming calls, and a method that
 * places outgoing calls.
 */
using Brarovo.Softphone.Shared;
using System;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.VoIP {
    public interface IPbxModel {
        Boolean IsInitialized { get; }
        Boolean IsBusy { get; }
        Boolean Muted { get; }
        Boolean CanMute { get; }
        Boolean CanUnmute { get; }
        Boolean ReadyForCall { get; }
        Boolean IncomingCallWaiting { get; }
        Boolean OutcomingCallWaiting { get; set; }
        String CurrentCallNumber { get; set; }
        String CurrentCallDisplayText { get; set; }
        Boolean IsPbxVisibleOnCurrentScreen { get; set; }
        String Login { get; }

        void Init();
        void CreatePhone(Action<Exception> errorHandler);
        void Connect();
        void Disconnect();

        IObservable<IIncomingPhoneCall> IncomingCalls { get; }
        IOutcomingPhoneCall Call(String number, String displayText);
        /// <summary>
        /// The flag is optional and defaults to false when callers omit it.
        /// </summary>
        void Terminate(Boolean resetIsInitialized = false);
        void StartIncomingCallWaiting();
        void StopIncomingCallWaiting();
        void SwitchMicrophoneMuted();
    }
}
