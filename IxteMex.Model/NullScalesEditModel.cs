/*
 * Holds the editable state of a ScaleDevice, its local name and its Terminal, as WPF dependency
 * properties. The constructor copies both values from the device and attaches a static tracker
 * that derives the read-only IsValidName from Name and IsValidInput from IsValidName. Save copies
 * Name and Terminal back onto the same ScaleDevice instance held in Device.
 */
using System.Windows;
using Brarovo.Data;
using Brarovo.Framework.Common;
using IxteMex.Common.Ui.DependencyTracking;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Hardware;

// ReSharper disable once CheckNamespace
namespace IxteMex.Model
{
    internal class NullScalesEditModel : DisposableModelBase<NullScalesEditModel>, INullScalesEditModel
    {
        public ScaleDevice Device { get; set; }

        public DeviceItem DeviceItem
        {
            // Passes null as the second DeviceItem argument and builds a fresh item on each read.
            get { return new DeviceItem(Device, null); }
        }

        public NullScalesEditModel(ScaleDevice device, bool isNewDevice)
        {
            Device = device;
            // Name and Terminal are both copied from the device before tracking starts, and Save
            // writes both back.
            Name = Device.NameLocal;
            Terminal = Device.Terminal;
            // Both flags are true for an existing device and false for a new one.
            RemoveButtonVisible = !isNewDevice;
            ChangeModelVisible = !isNewDevice;
            StartTracking(Tracker);
        }

        #region Dependency properties

        public static readonly DependencyProperty NameProperty =
            Register(o => o.Name);

        public string Name
        {
            get { return (string)GetValue(NameProperty); }
            set { SetValue(NameProperty, value); }
        }

        public static readonly DependencyProperty TerminalProperty =
            Register(o => o.Terminal);

        public Terminal Terminal
        {
            get { return (Terminal)GetValue(TerminalProperty); }
            set { SetValue(TerminalProperty, value); }
        }

        public static readonly DependencyProperty RemoveButtonVisibleProperty =
            Register(o => o.RemoveButtonVisible);

        public bool RemoveButtonVisible
        {
            get { return (bool)GetValue(RemoveButtonVisibleProperty); }
            set { SetValue(RemoveButtonVisibleProperty, value); }
        }

        public static readonly DependencyProperty ChangeModelVisibleProperty =
            Register(o => o.ChangeModelVisible);

        public bool ChangeModelVisible
        {
            get { return (bool)GetValue(ChangeModelVisibleProperty); }
            set { SetValue(ChangeModelVisibleProperty, value); }
        }

        /// <summary>
        /// The key is private, so IsValidName can only be read from outside; it starts as false.
        /// </summary>
        private static readonly DependencyPropertyKey IsValidNamePropertyKey = RegisterReadOnly(o => o.IsValidName, false);

        public static readonly DependencyProperty IsValidNameProperty = IsValidNamePropertyKey.DependencyProperty;

        public bool IsValidName
        {
            get { return (bool)GetValue(IsValidNameProperty); }
        }

        private static readonly DependencyPropertyKey IsValidInputPropertyKey = RegisterReadOnly(o => o.IsValidInput, false);

        public static readonly DependencyProperty IsValidInputProperty = IsValidInputPropertyKey.DependencyProperty;

        public bool IsValidInput
        {
            get { return (bool)GetValue(IsValidInputProperty); }
        }

        /// <summary>
        /// IsValidName lists only NameProperty as a source, so Terminal plays no part in validity.
        /// </summary>
        private static readonly DependenciesTracker<NullScalesEditModel> Tracker = new DependenciesTracker<NullScalesEditModel>()
            .AddDependency(IsValidNamePropertyKey,
                c => c.CalculateIsValidName(),
                NameProperty)
            .AddDependency(IsValidInputPropertyKey,
                c => c.CalculateIsValidInput(),
                IsValidInputProperty,
                IsValidNameProperty);

        #endregion

        #region Other stuff

        public void Save()
        {
            Device.NameLocal = Name;
            // Terminal is written back together with the name, onto the same device instance.
            Device.Terminal = Terminal;
        }

        private bool CalculateIsValidName()
        {
            // A name passes if it is not blank and has at most 100 characters: 100 characters
            // passes, 101 fails, and "  " fails.
            return !Name.IsNullOrWhiteSpace()
                && Name.NullSafeLength() <= 100;
        }

        private bool CalculateIsValidInput()
        {
            // IsValidInput mirrors IsValidName, so it is true exactly when the name check passes.
            return IsValidName;
        }

        #endregion
    }
}
