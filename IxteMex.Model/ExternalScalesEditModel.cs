using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Brarovo.Data;
using IxteMex.Common.Ui.DependencyTracking;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Hardware;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Hardware.CustomSettings;
using Brarovo.Framework.Common;

namespace IxteMex.Model
{
    /// <summary>
    /// Модель для панели настройки весов на форме настроек устройств автономного агента.
    /// </summary>
    internal class ExternalScalesEditModel : DisposableModelBase<ExternalScalesEditModel>, IExternalScalesEditModel
    {
        public static readonly DependencyProperty NameProperty = Register<string>(o => o.Name);

        public static readonly DependencyProperty AutorunProperty = Register<bool>(o => o.Autorun);

        public static readonly DependencyProperty TerminalProperty = Register<Terminal>(o => o.Terminal);

        public static readonly DependencyProperty RemoveButtonVisibleProperty =
            Register<bool>(o => o.RemoveButtonVisible);

        public static readonly DependencyProperty ChangeModelVisibleProperty =
            Register<bool>(o => o.ChangeModelVisible);

        private static readonly DependencyPropertyKey IsValidNamePropertyKey =
            RegisterReadOnly(o => o.IsValidName, false);

        public static readonly DependencyProperty IsValidNameProperty = IsValidNamePropertyKey.DependencyProperty;

        private static readonly DependencyPropertyKey IsValidInputPropertyKey =
            RegisterReadOnly(o => o.IsValidInput, false);

        public static readonly DependencyProperty IsValidInputProperty = IsValidInputPropertyKey.DependencyProperty;

        /// <summary>
        /// Chain of dependencies: a Name change recalculates IsValidName, which in turn
        /// recalculates IsValidInput.
        /// </summary>
        private static readonly DependenciesTracker<ExternalScalesEditModel> Tracker =
            new DependenciesTracker<ExternalScalesEditModel>()

                // Допустимость  имени устройства.
                .AddDependency(IsValidNamePropertyKey, c => c.CalculateIsValidName(), NameProperty)

                // Допустимость введенных значений.
                .AddDependency(IsValidInputPropertyKey, c => c.CalculateIsValidInput(), IsValidNameProperty);

        /// <summary>
        /// Устройство для редактирования настроек.
        /// </summary>
        public ScaleDevice Device { get; set; }

        /// <summary>
        /// Настраиваемые пользователем параметры.
        /// </summary>
        public List<CustomSetting> CustomSettings { get; set; }

        /// <summary>
        /// Имя устройства.
        /// </summary>
        public string Name
        {
            get { return (string)GetValue(NameProperty); }
            set { SetValue(NameProperty, value); }
        }

        /// <summary>
        /// Устанавливает галочку автозапуска устройства.
        /// </summary>
        public bool Autorun
        {
            get { return (bool)GetValue(AutorunProperty); }
            set { SetValue(AutorunProperty, value); }
        }

        /// <summary>
        /// Терминал к которому привязано внешнее устройство.
        /// </summary>
        public Terminal Terminal
        {
            get { return (Terminal)GetValue(TerminalProperty); }
            set { SetValue(TerminalProperty, value); }
        }

        /// <summary>
        /// Видимость кнопки удаления устройства.
        /// </summary>
        public bool RemoveButtonVisible
        {
            get { return (bool)GetValue(RemoveButtonVisibleProperty); }
            set { SetValue(RemoveButtonVisibleProperty, value); }
        }

        /// <summary>
        /// Видимость кнопки изменения типа устройства.
        /// </summary>
        public bool ChangeModelVisible
        {
            get { return (bool)GetValue(ChangeModelVisibleProperty); }
            set { SetValue(ChangeModelVisibleProperty, value); }
        }

        /// <summary>
        /// Модель устройства, инкапсулированная в класс <see cref="DeviceItem"/>.
        /// </summary>
        public DeviceItem DeviceItem
        {
            get
            {
                // Builds a new wrapper on every read, so two reads do not return the same
                // instance.
                return new DeviceItem(Device);
            }
        }

        /// <summary>
        /// Показывает допустимость имени устройства.
        /// </summary>
        public bool IsValidName
        {
            get { return (bool)GetValue(IsValidNameProperty); }
        }

        /// <summary>
        /// Показывает допустимость настроек устройства.
        /// </summary>
        public bool IsValidInput
        {
            get { return (bool)GetValue(IsValidInputProperty); }
        }

        /// <summary>
        /// Создает модель редактирования настроек весов.
        /// </summary>
        /// <param name="device">Устройство для редактирования настроек.</param>
        /// <param name="isNewDevice">Если <c>true</c> - устройство новое.</param>
        public ExternalScalesEditModel(ScaleDevice device, bool isNewDevice)
        {
            // The model reads settings from the device right away, so a null device is rejected
            // before anything else.
            if (device == null)
                throw new ArgumentNullException(nameof(device));

            Device = device;

            // Remove and change-type buttons appear only for an existing device; a new one has
            // nothing to remove yet.
            RemoveButtonVisible = !isNewDevice;
            ChangeModelVisible = !isNewDevice;

            ReadSettings();
            ReadCustomSettings();

            // Tracking starts after the settings are read, so the initial validity is computed
            // from the loaded name.
            StartTracking(Tracker);
        }

        /// <summary>
        /// Считывает основные настройки устройства в модель.
        /// </summary>
        private void ReadSettings()
        {
            Name = Device.Name.Value;
            // Missing settings read as autorun off, and on save the flag is written back only when
            // settings exist.
            Autorun = Device.Settings?.Autorun ?? false;
            Terminal = Device.Terminal;
        }

        /// <summary>
        /// Читает специфические параметры устройства в модель.
        /// </summary>
        private void ReadCustomSettings()
        {
            // Non-external devices keep CustomSettings null; saving skips them by the same check.
            if (!Device.IsExternal())
                return;

            // An external device whose settings are not the external type is treated as an
            // inconsistent state and stops construction.
            if (Device.Settings is ExternalDeviceSettings externalSettings)
            {
                CustomSettings = HardwareCustomSettingsHelper.ReadCustomSettings(externalSettings).ToList();
            }
            else
            {
                throw new InvalidOperationException("Device should be external scale");
            }
        }

        /// <summary>
        /// Сохраняет настройки в устройство.
        /// </summary>
        private void SaveSettings()
        {
            // The name is saved as a new localizable value built from the edited text.
            Device.Name = new LocalizableValue(Name);
            if (Device.Settings != null)
            {
                Device.Settings.Autorun = Autorun;
            }
            Device.Terminal = Terminal;
        }

        /// <summary>
        /// Сохраняет описания в устройстве.
        /// </summary>
        private void SaveCustomSettings()
        {
            if (!Device.IsExternal())
                return;

            HardwareCustomSettingsHelper.SaveCustomSettings(CustomSettings, Device.Settings as ExternalDeviceSettings);
        }

        /// <summary>
        /// Сохраняет настройки устройства.
        /// </summary>
        public void Save()
        {
            // Main settings are written before the custom ones; both go straight onto the passed
            // device instance.
            SaveSettings();
            SaveCustomSettings();
        }

        /// <summary>
        /// Вычисляет допустимость имени устройства.
        /// </summary>
        private bool CalculateIsValidName()
        {
            // A name is valid when it is not blank and is at most 100 characters long.
            return !Name.IsNullOrWhiteSpace() && Name.NullSafeLength() <= 100;
        }

        /// <summary>
        /// Вычисляет допустимость значений параметров устройства.
        /// </summary>
        private bool CalculateIsValidInput()
        {
            return IsValidName;
        }
    }
}
