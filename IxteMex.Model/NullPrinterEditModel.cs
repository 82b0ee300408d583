/*
 * Holds the editable state of an AgentDevice as WPF dependency properties. The constructor copies
 * the device's NameLocal into Name, sets the remove and change-model flags from whether the device
 * is new, and attaches a static dependency tracker. The tracker ties the read-only IsValidName to
 * Name, and IsValidInput to IsValidName, so validity comes from the Calculate methods rather than
 * from direct assignment. Save writes Name back onto the same AgentDevice instance held in Device.
 */
using System;
using System.Windows;
using Brarovo.Data;
using Brarovo.Framework.Common;
using IxteMex.Common.Ui.DependencyTracking;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Hardware;

// ReSharper disable once CheckNamespace
namespace IxteMex.Model
{
    internal class NullPrinterEditModel : DisposableModelBase<NullPrinterEditModel>, INullPrinterEditModel
    {
        public AgentDevice Device { get; set; }

        public DeviceItem DeviceItem
        {
            // Builds a new DeviceItem from the current Device on every read, so two reads give two
            // separate instances.
            get { return new DeviceItem(Device); }
        }

        public NullPrinterEditModel(AgentDevice device, bool isNewDevice)
        {
            // A null device is rejected at once, because the next lines read NameLocal from it.
            if (device == null)
                throw new ArgumentNullException("device");
            Device = device;
            Name = Device.NameLocal;
            // For an existing device (isNewDevice false) both flags become true; for a new one
            // both are false.
            RemoveButtonVisible = !isNewDevice;
            ChangeModelVisible = !isNewDevice;
            // Tracking is attached last, once Name and the flags already hold their starting
            // values.
            StartTracking(Tracker);
        }

        #region Dependency properties

        public static readonly DependencyProperty NameProperty =
            ModelBase<NullPrinterEditModel>.Register(o => o.Name);

        public string Name
        {
            get { return (string)GetValue(NameProperty); }
            set { SetValue(NameProperty, value); }
        }

        public static readonly DependencyProperty AutorunProperty =
            ModelBase<NullPrinterEditModel>.Register(o => o.Autorun);

        public bool Autorun
        {
            get { return (bool)GetValue(AutorunProperty); }
            set { SetValue(AutorunProperty, value); }
        }

        public static readonly DependencyProperty RemoveButtonVisibleProperty =
            ModelBase<NullPrinterEditModel>.Register(o => o.RemoveButtonVisible);

        public bool RemoveButtonVisible
        {
            get { return (bool)GetValue(RemoveButtonVisibleProperty); }
            set { SetValue(RemoveButtonVisibleProperty, value); }
        }

        public static readonly DependencyProperty ChangeModelVisibleProperty =
            ModelBase<NullPrinterEditModel>.Register(o => o.ChangeModelVisible);

        public bool ChangeModelVisible
        {
            get { return (bool)GetValue(ChangeModelVisibleProperty); }
            set { SetValue(ChangeModelVisibleProperty, value); }
        }

        /// <summary>
        /// The key stays private, so outside code can only read IsValidName; its registered default
        /// is false.
        /// </summary>
        private static readonly DependencyPropertyKey IsValidNamePropertyKey = ModelBase<NullPrinterEditModel>.RegisterReadOnly(o => o.IsValidName, false);

        public static readonly DependencyProperty IsValidNameProperty = IsValidNamePropertyKey.DependencyProperty;

        public bool IsValidName
        {
            get { return (bool)GetValue(IsValidNameProperty); }
        }

        private static readonly DependencyPropertyKey IsValidInputPropertyKey = ModelBase<NullPrinterEditModel>.RegisterReadOnly(o => o.IsValidInput, false);

        public static readonly DependencyProperty IsValidInputProperty = IsValidInputPropertyKey.DependencyProperty;

        public bool IsValidInput
        {
            get { return (bool)GetValue(IsValidInputProperty); }
        }

        /// <summary>
        /// Shared by all instances through the static field; each AddDependency names the read-only
        /// key to fill, the method that computes it, and the properties listed as its sources.
        /// </summary>
        private static readonly DependenciesTracker<NullPrinterEditModel> Tracker = new DependenciesTracker<NullPrinterEditModel>()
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
            // Only the name is copied back, and the device object is changed in place.
            Device.NameLocal = Name;
        }

        private bool CalculateIsValidName()
        {
            // Example: null or "   " gives false, "Front" (5 characters) gives true, and a
            // 101-character name gives false.
            return !Name.IsNullOrWhiteSpace()
                && Name.NullSafeLength() <= 100;
        }

        private bool CalculateIsValidInput()
        {
            return IsValidName;
        }

        #endregion
    }
}
