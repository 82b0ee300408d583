using System;
using System.Windows;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.CardProcessor;
using IxteMex.Common.Ui.DependencyTracking;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;

namespace IxteMex.Model
{
    /// <summary>
    /// Edits one reader: a keyboard reader's filter settings, a waiter lock's key patterns (its Regex
    /// and RemoveRegex), or a POS reader's device only. A reader with no id yet is a new one, which
    /// gets its id here and cannot be removed. Every edit after loading marks the model dirty.
    /// </summary>
    internal sealed class ReaderDeviceEditModel : DisposableModelBase<ReaderDeviceEditModel>, IReaderDeviceEditModel
    {
        private static readonly DependenciesTracker<ReaderDeviceEditModel> tracker;
        private bool isLoading;

        public static readonly DependencyProperty IdProperty = Register<Guid>(o => o.Id);
        public static readonly DependencyProperty NameProperty = Register<string>(o => o.Name);
        public static readonly DependencyProperty IsPosProperty = Register<bool>(o => o.IsPos);
        public static readonly DependencyProperty IsActiveProperty = Register<bool>(o => o.IsActive);
        public static readonly DependencyProperty DeviceTypeProperty = Register<ReaderDeviceType>(o => o.DeviceType);
        public static readonly DependencyProperty ApplicationDeviceProperty = Register<ApplicationReaderDevice>(o => o.ApplicationDevice);
        public static readonly DependencyProperty IntercharacterTimeoutProperty = Register<uint>(o => o.IntercharacterTimeout);
        public static readonly DependencyProperty SetupMethodProperty = Register<ReaderDeviceSetupMethod>(o => o.SetupMethod);
        public static readonly DependencyProperty CaseConversionProperty = Register<ReaderDeviceCaseConversion>(o => o.CaseConversion);
        public static readonly DependencyProperty PrefixProperty = Register<string>(o => o.Prefix);
        public static readonly DependencyProperty SuffixProperty = Register<string>(o => o.Suffix);
        public static readonly DependencyProperty MaskProperty = Register<string>(o => o.Mask);
        public static readonly DependencyProperty RegexProperty = Register<string>(o => o.Regex);
        public static readonly DependencyProperty RemoveRegexProperty = Register<string>(o => o.RemoveRegex);
        public static readonly DependencyProperty IsNewProperty = Register<bool>(o => o.IsNew);
        public static readonly DependencyProperty IsDirtyProperty = Register<bool>(o => o.IsDirty);

        private static readonly DependencyPropertyKey IsValidNamePropertyKey = RegisterReadOnly<bool>(o => o.IsValidName);
        public static readonly DependencyProperty IsValidNameProperty = IsValidNamePropertyKey.DependencyProperty;
        private static readonly DependencyPropertyKey IsValidApplicationDevicePropertyKey = RegisterReadOnly<bool>(o => o.IsValidApplicationDevice);
        public static readonly DependencyProperty IsValidApplicationDeviceProperty = IsValidApplicationDevicePropertyKey.DependencyProperty;
        private static readonly DependencyPropertyKey IsValidPrefixPropertyKey = RegisterReadOnly<bool>(o => o.IsValidPrefix);
        public static readonly DependencyProperty IsValidPrefixProperty = IsValidPrefixPropertyKey.DependencyProperty;
        private static readonly DependencyPropertyKey IsValidSuffixPropertyKey = RegisterReadOnly<bool>(o => o.IsValidSuffix);
        public static readonly DependencyProperty IsValidSuffixProperty = IsValidSuffixPropertyKey.DependencyProperty;
        private static readonly DependencyPropertyKey IsValidInputPropertyKey = RegisterReadOnly<bool>(o => o.IsValidInput);
        public static readonly DependencyProperty IsValidInputProperty = IsValidInputPropertyKey.DependencyProperty;

        static ReaderDeviceEditModel()
        {
            // A prefix and a suffix are needed only where they delimit the card data; the save
            // handler checks their notation. A POS reader has no filter settings.
            tracker = new DependenciesTracker<ReaderDeviceEditModel>()
                .AddDependency(IsValidNamePropertyKey, m => !m.Name.IsNullOrWhiteSpace(), NameProperty)
                .AddDependency(IsValidApplicationDevicePropertyKey, m => m.ApplicationDevice != null, ApplicationDeviceProperty)
                .AddDependency(IsValidPrefixPropertyKey, m => m.SetupMethod != ReaderDeviceSetupMethod.PrefixSuffix || !m.Prefix.IsNullOrEmpty(), SetupMethodProperty, PrefixProperty)
                .AddDependency(IsValidSuffixPropertyKey, m => m.SetupMethod != ReaderDeviceSetupMethod.PrefixSuffix || !m.Suffix.IsNullOrEmpty(), SetupMethodProperty, SuffixProperty)
                .AddDependency(IsValidInputPropertyKey, m => m.IsValidName && m.IsValidApplicationDevice && (m.IsPos || m.IsValidPrefix && m.IsValidSuffix),
                    IsValidNameProperty, IsValidApplicationDeviceProperty, IsPosProperty, IsValidPrefixProperty, IsValidSuffixProperty);
        }

        public ReaderDeviceEditModel(ReaderDevice readerDevice)
        {
            Update(readerDevice);
            StartTracking(tracker);
        }

        public ReaderDevice BaseReaderDevice { get; private set; }

        public Guid Id { get { return (Guid)GetValue(IdProperty); } set { SetValue(IdProperty, value); } }
        public string Name { get { return (string)GetValue(NameProperty); } set { SetValue(NameProperty, value); } }
        public bool IsPos { get { return (bool)GetValue(IsPosProperty); } set { SetValue(IsPosProperty, value); } }
        public bool IsActive { get { return (bool)GetValue(IsActiveProperty); } set { SetValue(IsActiveProperty, value); } }
        public ReaderDeviceType DeviceType { get { return (ReaderDeviceType)GetValue(DeviceTypeProperty); } set { SetValue(DeviceTypeProperty, value); } }
        public ApplicationReaderDevice ApplicationDevice { get { return (ApplicationReaderDevice)GetValue(ApplicationDeviceProperty); } set { SetValue(ApplicationDeviceProperty, value); } }
        public uint IntercharacterTimeout { get { return (uint)GetValue(IntercharacterTimeoutProperty); } set { SetValue(IntercharacterTimeoutProperty, value); } }
        public ReaderDeviceSetupMethod SetupMethod { get { return (ReaderDeviceSetupMethod)GetValue(SetupMethodProperty); } set { SetValue(SetupMethodProperty, value); } }
        public ReaderDeviceCaseConversion CaseConversion { get { return (ReaderDeviceCaseConversion)GetValue(CaseConversionProperty); } set { SetValue(CaseConversionProperty, value); } }
        public string Prefix { get { return (string)GetValue(PrefixProperty); } set { SetValue(PrefixProperty, value); } }
        public string Suffix { get { return (string)GetValue(SuffixProperty); } set { SetValue(SuffixProperty, value); } }
        public string Mask { get { return (string)GetValue(MaskProperty); } set { SetValue(MaskProperty, value); } }
        public string Regex { get { return (string)GetValue(RegexProperty); } set { SetValue(RegexProperty, value); } }
        public string RemoveRegex { get { return (string)GetValue(RemoveRegexProperty); } set { SetValue(RemoveRegexProperty, value); } }
        public bool IsNew { get { return (bool)GetValue(IsNewProperty); } set { SetValue(IsNewProperty, value); } }
        public bool IsDirty { get { return (bool)GetValue(IsDirtyProperty); } set { SetValue(IsDirtyProperty, value); } }
        public bool CanBeRemoved => !IsNew;
        public bool IsValidName => (bool)GetValue(IsValidNameProperty);
        public bool IsValidApplicationDevice => (bool)GetValue(IsValidApplicationDeviceProperty);
        public bool IsValidInput => (bool)GetValue(IsValidInputProperty);
        public bool IsValidPrefix => (bool)GetValue(IsValidPrefixProperty);
        public bool IsValidSuffix => (bool)GetValue(IsValidSuffixProperty);

        public void Update(ReaderDevice readerDevice)
        {
            if (readerDevice == null) throw new ArgumentNullException(nameof(readerDevice));
            isLoading = true;
            try
            {
                BaseReaderDevice = readerDevice;
                IsNew = readerDevice.Id == Guid.Empty;
                Id = IsNew ? Guid.NewGuid() : readerDevice.Id;
                Name = readerDevice.Name;
                DeviceType = readerDevice.Type;
                IsPos = readerDevice is PosReaderDevice;
                ApplicationDevice = readerDevice.DeviceId == null
                    ? null
                    : new ApplicationReaderDevice { DeviceId = readerDevice.DeviceId, DeviceName = readerDevice.DeviceName };
                if (readerDevice is KeyboardReaderDevice keyboardDevice)
                {
                    SetupMethod = keyboardDevice.SetupMethod;
                    IntercharacterTimeout = keyboardDevice.IntercharacterTimeout;
                    Mask = keyboardDevice.Mask;
                    Prefix = keyboardDevice.MaskedPrefix;
                    Suffix = keyboardDevice.MaskedSuffix;
                    Regex = keyboardDevice.Regex;
                    CaseConversion = keyboardDevice.CaseConversion;
                }
                else if (readerDevice is WaiterLockDevice waiterLockDevice)
                {
                    Regex = waiterLockDevice.WaiterLockKeyInsertedPattern;
                    RemoveRegex = waiterLockDevice.WaiterLockKeyRemovedPattern;
                }
                IsDirty = false;
            }
            finally
            {
                isLoading = false;
            }
        }

        protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(e);
            if (!isLoading && !e.Property.ReadOnly && e.Property != IsDirtyProperty && e.Property != IsNewProperty)
                IsDirty = true;
        }
    }
}
