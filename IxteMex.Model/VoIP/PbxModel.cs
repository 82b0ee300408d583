/*
 * Wraps a softphone behind a WPF dependency-object model that exposes call state to the UI. Init
 * copies the terminal's PBX login and the configured PBX settings into private fields, converting
 * data-layer enums to softphone enums, and CreatePhone then builds the phone from those fields, so
 * Init has to run first. A static tracker derives ReadyForCall, CanMute and CanUnmute from
 * IsInitialized, IsBusy, the two call-waiting flags and Muted. Call, StartIncomingCallWaiting and
 * Terminate move those flags and the current-call fields through a call's life, and DisposeCore
 * releases the phone.
 */
using System;
using JetBrains.Annotations;
using System.Windows;

using Brarovo.Data;
using Brarovo.Framework;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.Phone;
using Brarovo.Framework.Common.ObjectPaths;
using IxteMex.Common.Core;
using IxteMex.Common.Ui;
using IxteMex.Common.Ui.DependencyTracking;
using IxteMex.Common.Ui.MvcFramework;
using Brarovo.Softphone;
using Brarovo.Softphone.Shared;
using IPbxModel = IxteMex.Common.Ui.MvcFramework.ModelInterfaces.VoIP.IPbxModel;
using KeepAliveMode = Brarovo.Softphone.Shared.KeepAliveMode;
using NatTraversalMethod = Brarovo.Softphone.Shared.NatTraversalMethod;
using TransportProtocol = Brarovo.Softphone.Shared.TransportProtocol;
using JetBrains.Annotations;

namespace IxteMex.Model.VoIP
{
    internal sealed class PbxModel : DisposableModelBase<PbxModel>, IPbxModel
    {
        public string Login { get; private set; }

        /// <summary>
        /// Built once in the static constructor and shared by every instance; each instance
        /// attaches to it in its constructor.
        /// </summary>
        [NotNull] private static readonly DependenciesTracker<PbxModel> Tracker;

        /// <summary>
        /// Stays null until CreatePhone runs and again after DisposeCore. Call relies on
        /// ReadyForCall, which can only become true through Connect or Disconnect once a phone
        /// exists.
        /// </summary>
        [CanBeNull] private IPhone phone;

        /// <summary>
        /// Filled by Init from a value in seconds; it is passed to the phone factory and reused as
        /// the Disconnect timeout.
        /// </summary>
        private TimeSpan connectionTimeout;

        private string password;
        private string serverAddress;
        private int serverPort;
        private TransportProtocol transportProtocol;
        private bool useSpecifiedRangeOfLocalPorts;
        private int? minPort;
        private int? maxPort;
        private NatTraversalMethod natTraversalMethod;
        /// <summary>
        /// True only when the configured method is AUTO; ConvertFrom turns AUTO into NONE, so the
        /// phone gets NONE plus this flag.
        /// </summary>
        private bool useAutoNatDetect;
        private string natTraversalServerAddress;
        private int expirationTime;
        private KeepAliveMode keepAliveMode;
        private int keepAliveInterval;
        private VoipApplication voipApplication;

        #region Dependency Properties

        /// <summary>
        /// The read-only keys keep these values writable only through the private setters here, or
        /// through the tracker for the derived ones.
        /// </summary>
        private static readonly DependencyPropertyKey IsInitializedPropertyKey =
            ModelBase<PbxModel>.RegisterReadOnly(_ => _.IsInitialized, false);

        public static readonly DependencyProperty IsInitializedProperty = IsInitializedPropertyKey.DependencyProperty;

        private static readonly DependencyPropertyKey IsBusyPropertyKey =
            ModelBase<PbxModel>.RegisterReadOnly(_ => _.IsBusy, false);

        public static readonly DependencyProperty IsBusyProperty = IsBusyPropertyKey.DependencyProperty;

        private static readonly DependencyPropertyKey MutedPropertyKey =
            ModelBase<PbxModel>.RegisterReadOnly(_ => _.Muted, false);

        public static readonly DependencyProperty MutedProperty = MutedPropertyKey.DependencyProperty;

        private static readonly DependencyPropertyKey CanMutePropertyKey =
            ModelBase<PbxModel>.RegisterReadOnly(_ => _.CanMute, true);

        public static readonly DependencyProperty CanMuteProperty = CanMutePropertyKey.DependencyProperty;

        private static readonly DependencyPropertyKey CanUnmutePropertyKey =
            ModelBase<PbxModel>.RegisterReadOnly(_ => _.CanUnmute, false);

        public static readonly DependencyProperty CanUnmuteProperty = CanUnmutePropertyKey.DependencyProperty;

        /// <summary>
        /// No default is passed; the value is computed by the tracker, and the property below has
        /// no setter.
        /// </summary>
        private static readonly DependencyPropertyKey ReadyForCallPropertyKey =
            ModelBase<PbxModel>.RegisterReadOnly(_ => _.ReadyForCall);

        public static readonly DependencyProperty ReadyForCallProperty = ReadyForCallPropertyKey.DependencyProperty;

        private static readonly DependencyPropertyKey IncomingCallWaitingPropertyKey =
            ModelBase<PbxModel>.RegisterReadOnly(_ => _.IncomingCallWaiting, false);

        public static readonly DependencyProperty IncomingCallWaitingProperty =
            IncomingCallWaitingPropertyKey.DependencyProperty;

        /// <summary>
        /// Unlike IncomingCallWaiting, this one is publicly writable: Call sets it, Terminate
        /// clears it, and outside code can clear it once the outgoing call is answered, which lets
        /// mute become available.
        /// </summary>
        public static readonly DependencyProperty OutcomingCallWaitingProperty =
            ModelBase<PbxModel>.Register(_ => _.OutcomingCallWaiting, false);

        /// <summary>
        /// The change callback fills CurrentCallDisplayText from the number when no display text is
        /// set.
        /// </summary>
        public static readonly DependencyProperty CurrentCallNumberProperty =
            ModelBase<PbxModel>.Register(_ => _.CurrentCallNumber, CurrentCallNumberChanged_UpdateCache);

        public static readonly DependencyProperty CurrentCallDisplayTextProperty =
            ModelBase<PbxModel>.Register(_ => _.CurrentCallDisplayText);

        public static readonly DependencyProperty IsPbxVisibleOnCurrentScreenProperty =
            ModelBase<PbxModel>.Register(_ => _.IsPbxVisibleOnCurrentScreen, false);

        public bool IsInitialized
        {
            get { return (bool) GetValue(IsInitializedProperty); }
            private set { SetValue(IsInitializedPropertyKey, value); }
        }

        public bool IsBusy
        {
            get { return (bool) GetValue(IsBusyProperty); }
            private set { SetValue(IsBusyPropertyKey, value); }
        }

        public bool Muted
        {
            get { return (bool) GetValue(MutedProperty); }
            private set { SetValue(MutedPropertyKey, value); }
        }

        public bool CanMute
        {
            get { return (bool) GetValue(CanMuteProperty); }
            private set { SetValue(CanMutePropertyKey, value); }
        }

        public bool CanUnmute
        {
            get { return (bool) GetValue(CanUnmuteProperty); }
            private set { SetValue(CanUnmutePropertyKey, value); }
        }

        public bool ReadyForCall
        {
            get { return (bool) GetValue(ReadyForCallProperty); }
        }

        public bool IncomingCallWaiting
        {
            get { return (bool) GetValue(IncomingCallWaitingProperty); }
            private set { SetValue(IncomingCallWaitingPropertyKey, value); }
        }

        public bool OutcomingCallWaiting
        {
            get { return (bool) GetValue(OutcomingCallWaitingProperty); }
            set { SetValue(OutcomingCallWaitingProperty, value); }
        }

        public string CurrentCallNumber
        {
            get { return (string) GetValue(CurrentCallNumberProperty); }
            set { SetValue(CurrentCallNumberProperty, value); }
        }

        public string CurrentCallDisplayText
        {
            get { return (string) GetValue(CurrentCallDisplayTextProperty); }
            set { SetValue(CurrentCallDisplayTextProperty, value); }
        }

        public bool IsPbxVisibleOnCurrentScreen
        {
            get { return (bool) GetValue(IsPbxVisibleOnCurrentScreenProperty); }
            set { SetValue(IsPbxVisibleOnCurrentScreenProperty, value); }
        }

        #endregion

        /// <summary>
        /// ReadyForCall means initialized and not busy. CanMute and CanUnmute both require an
        /// initialized, busy model with neither waiting flag set, and differ only in Muted.
        /// Example: initialized, busy, no waiting, Muted false gives CanMute true and CanUnmute
        /// false; once the phone reports muted they swap. While IncomingCallWaiting is true both
        /// are false.
        /// </summary>
        static PbxModel()
        {
            Tracker =
                new DependenciesTracker<PbxModel>()
                    .AddDependency(ReadyForCallPropertyKey,
                        o => o.IsInitialized && !o.IsBusy,
                        IsInitializedProperty, IsBusyProperty)
                    .AddDependency(CanMutePropertyKey,
                        o => o.IsInitialized && o.IsBusy && !o.IncomingCallWaiting && !o.OutcomingCallWaiting && !o.Muted,
                        IsInitializedProperty,
                        IsBusyProperty, IncomingCallWaitingProperty, OutcomingCallWaitingProperty, MutedProperty)
                    .AddDependency(CanUnmutePropertyKey,
                        o => o.IsInitialized && o.IsBusy && !o.IncomingCallWaiting && !o.OutcomingCallWaiting && o.Muted,
                        IsInitializedProperty,
                        IsBusyProperty, IncomingCallWaitingProperty, OutcomingCallWaitingProperty, MutedProperty);
        }


        public PbxModel()
        {
            // Without this the derived properties would keep their registration defaults and never
            // follow their sources.
            StartTracking(Tracker);
        }

        protected override void DisposeCore()
        {
            // Clearing the field after disposing means a second DisposeCore skips the phone.
            if (phone != null)
            {
                phone.Dispose();
                phone = null;
            }

            base.DisposeCore();
        }

        /// <summary>
        /// The null-conditional reads leave Login and password null when the terminal has no PBX
        /// authorization settings. An unmapped enum value in the settings throws
        /// NotSupportedException from ConvertFrom.
        /// </summary>
        public void Init()
        {
            Login = Services.LocalDevices.LocalTerminal.PbxAuthorizationSettings?.Login;
            password = Services.LocalDevices.LocalTerminal.PbxAuthorizationSettings?.Password;

            var settings = Services.Config.CafeSetup.Instance.PbxSettings;
            // The setting is in seconds, so 30 becomes a 00:00:30 timeout.
            connectionTimeout = TimeSpan.FromSeconds(settings.ServerConnectionTimeout);
            serverAddress = settings.ServerAddress;
            serverPort = settings.ServerPort;
            transportProtocol = ConvertFrom(settings.TransportProtocol);
            useSpecifiedRangeOfLocalPorts = settings.UseSpecifiedRangeOfLocalPorts;
            minPort = settings.MinPort;
            maxPort = settings.MaxPort;
            natTraversalMethod = ConvertFrom(settings.NatTraversalMethod);
            natTraversalServerAddress = settings.NatTraversalServerAddress;
            // Compared against the raw setting because the converted value no longer tells AUTO
            // from NONE.
            useAutoNatDetect = settings.NatTraversalMethod == Brarovo.Data.NatTraversalMethod.AUTO;
            expirationTime = settings.ExpirationTime;
            keepAliveMode = ConvertFrom(settings.KeepAliveMode);
            keepAliveInterval = settings.KeepAliveInterval;
            voipApplication = settings.VoipApplication;
        }

        /// <summary>
        /// Sets the display text only when none is present. In Call the number is assigned first,
        /// so after Terminate has cleared the text this fills it with the formatted number, and
        /// Call then overwrites it with its own choice.
        /// </summary>
        private void CurrentCallNumberChanged()
        {
            if (CurrentCallDisplayText == null)
                CurrentCallDisplayText = PhoneUtils.ConvertToInternationalFormat(CurrentCallNumber);
        }

        /// <summary>
        /// Muted follows the phone's own notification rather than being set when a mute is
        /// requested.
        /// </summary>
        private void Phone_MicrophoneMutedChanged(bool muted) => Muted = muted;

        /// <summary>
        /// Setting IsBusy drops ReadyForCall, and the waiting flag keeps both mute commands
        /// unavailable until the call is answered.
        /// </summary>
        public void StartIncomingCallWaiting()
        {
            IncomingCallWaiting = true;
            IsBusy = true;
        }

        /// <summary>
        /// IsBusy is left true, so after an answered incoming call CanMute can turn true; Terminate
        /// is what clears busy.
        /// </summary>
        public void StopIncomingCallWaiting() => IncomingCallWaiting = false;

        /// <summary>
        /// Connect is handed to the factory as a callback, so IsInitialized is refreshed whenever
        /// the phone invokes it; errorHandler is passed through unchanged. The mute subscription is
        /// registered as a disposable so it ends with the model.
        /// </summary>
        public void CreatePhone(Action<Exception> errorHandler)
        {
            phone = Brarovo.Softphone.PhoneFactory.Create(
                voipApplication._Value,
                serverAddress, serverPort, transportProtocol,
                Login, password,
                useSpecifiedRangeOfLocalPorts, minPort, maxPort, natTraversalMethod, natTraversalServerAddress,
                useAutoNatDetect, expirationTime,
                keepAliveMode, keepAliveInterval,
                Services.Config.AudioDevicesDetectionTimeout,
                connectionTimeout,
                Services.Config.EnableOzekiLog,
                HomePathHelper.LogsPath, HomePathHelper.HomePath,
                UiDispatcher.DispatcherScheduler,
                Connect, errorHandler);
            AddDisposable(phone.MicrophoneMutedChanged.Subscribe(Phone_MicrophoneMutedChanged));
        }

        /// <summary>
        /// IsInitialized mirrors whether the phone is Idle; any other state sets it false, which
        /// also makes ReadyForCall false.
        /// </summary>
        public void Connect()
        {
            if (phone != null)
                IsInitialized = phone.State == PhoneState.Idle;
        }

        /// <summary>
        /// Does nothing unless the phone is Idle. After disconnecting, IsInitialized is recomputed,
        /// so it turns false if the phone has left the Idle state.
        /// </summary>
        public void Disconnect()
        {
            if (phone == null)
                return;

            if (phone.State == PhoneState.Idle)
            {
                phone.Disconnect(connectionTimeout);
                IsInitialized = phone.State == PhoneState.Idle;
            }
        }

        /// <summary>
        /// Throws when read before CreatePhone, so subscribers must wait until the phone exists.
        /// </summary>
        public IObservable<IIncomingPhoneCall> IncomingCalls
        {
            get
            {
                if (phone == null)
                    throw new InvalidOperationException("Phone not initialized.");

                return phone.IncomingCalls;
            }
        }

        /// <summary>
        /// Throws unless ReadyForCall holds, meaning initialized and not busy. Setting IsBusy and
        /// OutcomingCallWaiting blocks a second call and keeps mute unavailable while the call is
        /// ringing out. A null or whitespace displayText is replaced by the number in international
        /// format.
        /// </summary>
        public IOutcomingPhoneCall Call(string number, string displayText)
        {
            if (!ReadyForCall)
                throw new InvalidOperationException();

            IsBusy = true;
            OutcomingCallWaiting = true;
            CurrentCallNumber = number;
            CurrentCallDisplayText = !displayText.IsNullOrWhiteSpace()
                ? displayText
                : PhoneUtils.ConvertToInternationalFormat(number);

            return phone.Call(number);
        }

        /// <summary>
        /// Clears all call state, returning ReadyForCall to true if the model is still initialized.
        /// Passing true also clears IsInitialized, so no new call is allowed until Connect or
        /// Disconnect sets it again.
        /// </summary>
        public void Terminate(bool resetIsInitialized = false)
        {
            if(resetIsInitialized)
                IsInitialized = false;
            
            IsBusy = false;
            StopIncomingCallWaiting();
            OutcomingCallWaiting = false;
            CurrentCallNumber = null;
            CurrentCallDisplayText = null;
        }

        /// <summary>
        /// Asks the phone for the opposite of the current Muted value; Muted itself changes only
        /// when the phone raises MicrophoneMutedChanged.
        /// </summary>
        public void SwitchMicrophoneMuted() => phone.EnsureMicrophoneMuted(!Muted);
        
        /// <summary>
        /// AUTO maps to NONE because auto-detection travels separately as useAutoNatDetect. Any
        /// value not listed throws NotSupportedException.
        /// </summary>
        private static NatTraversalMethod ConvertFrom(Brarovo.Data.NatTraversalMethod source)
        {
            if (source == Brarovo.Data.NatTraversalMethod.AUTO)
                return NatTraversalMethod.NONE;

            if (source == Brarovo.Data.NatTraversalMethod.STUN)
                return NatTraversalMethod.STUN;

            if (source == Brarovo.Data.NatTraversalMethod.TURN)
                return NatTraversalMethod.TURN;

            if (source == Brarovo.Data.NatTraversalMethod.NONE)
                return NatTraversalMethod.NONE;

            throw new NotSupportedException($"Cannot convert {source}");
        }
        
        /// <summary>
        /// Maps NONE, REGISTER and OPTIONS one to one; any other value throws
        /// NotSupportedException.
        /// </summary>
        private static KeepAliveMode ConvertFrom(Brarovo.Data.KeepAliveMode source)
        {
            if (source == Brarovo.Data.KeepAliveMode.NONE)
                return KeepAliveMode.NONE;

            if (source == Brarovo.Data.KeepAliveMode.REGISTER)
                return KeepAliveMode.REGISTER;

            if (source == Brarovo.Data.KeepAliveMode.OPTIONS)
                return KeepAliveMode.OPTIONS;

            throw new NotSupportedException($"Cannot convert {source}");
        }
        
        /// <summary>
        /// Maps NONE, UDP and TCP one to one; any other value throws NotSupportedException.
        /// </summary>
        private static TransportProtocol ConvertFrom(Brarovo.Data.TransportProtocol source)
        {
            if (source == Brarovo.Data.TransportProtocol.NONE)
                return TransportProtocol.NONE;

            if (source == Brarovo.Data.TransportProtocol.UDP)
                return TransportProtocol.UDP;

            if (source == Brarovo.Data.TransportProtocol.TCP)
                return TransportProtocol.TCP;

            throw new NotSupportedException($"Cannot convert {source}");
        }

        /// <summary>
        /// The change callback registered for CurrentCallNumberProperty is static, so this forwards
        /// it to the instance that changed.
        /// </summary>
        private static void CurrentCallNumberChanged_UpdateCache(PbxModel self, DpChangedEventArgs<string> e)
        {
            self.CurrentCallNumberChanged();
        }
    }
}
