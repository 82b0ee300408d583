/*
 * Base for settings step models. Each step carries a fixed name and hint, an IsEnabled flag, and
 * an IsValid flag that raises IsValidChanged whenever its value changes. Callers hand an untyped
 * ISettings to the public Load and Save, which cast it to the step's own entity type and pass it
 * to the abstract overrides that derived steps implement.
 */
using System;
using System.Windows;
using Brarovo.CashServer.Services.Data.Settings;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Settings;
using Brarovo.Framework;

namespace IxteMex.Model.Settings
{
    /// <summary>
    /// The self-referencing TSettingsStepModel constraint lets the Register lambdas, such as m
    /// =&gt; m.IsValid, be typed against the concrete derived model.
    /// </summary>
    public abstract class SettingsStepModelBase<TSettingsStepModel, TSettingsEntity> : DisposableModelBase<TSettingsStepModel>,
        ISettingsStepModelBase
        where TSettingsStepModel : SettingsStepModelBase<TSettingsStepModel, TSettingsEntity>
        where TSettingsEntity : ISettings
    {
        /// <summary>
        /// Read-only, with a change callback. Only derived types can set it, through the protected
        /// setter that uses this key.
        /// </summary>
        private static readonly DependencyPropertyKey IsValidPropertyKey =
            RegisterReadOnly<bool>(m => m.IsValid, IsValidPropertyChangedCallback);

        public static readonly DependencyProperty IsValidProperty = IsValidPropertyKey.DependencyProperty;

        public static readonly DependencyProperty IsEnabledProperty = Register<bool>(m => m.IsEnabled);

        protected SettingsStepModelBase(string name, string hint)
        {
            Name = name;
            Hint = hint;
        }

        protected abstract void Load(TSettingsEntity entity);

        protected abstract void Save(TSettingsEntity entity);

        /// <summary>
        /// Runs when IsValid changes value and forwards the change as a plain event, with the model
        /// as sender, for listeners that do not bind to dependency properties.
        /// </summary>
        private static void IsValidPropertyChangedCallback(SettingsStepModelBase<TSettingsStepModel, TSettingsEntity> model,
            DpChangedEventArgs<bool> args)
        {
            model.IsValidChanged?.Invoke(model, EventArgs.Empty);
        }

        public string Name { get; }

        public string Hint { get; }

        public event EventHandler IsValidChanged;

        public bool IsValid
        {
            get { return (bool)GetValue(IsValidProperty); }
            protected set { SetValue(IsValidPropertyKey, value); }
        }

        public bool IsEnabled
        {
            get { return (bool)GetValue(IsEnabledProperty); }
            set { SetValue(IsEnabledProperty, value); }
        }

        /// <summary>
        /// Casts to the step's entity type. An entity of a different type makes the cast throw
        /// InvalidCastException before the override runs.
        /// </summary>
        public void Load(ISettings settingsEntity)
        {
            Load((TSettingsEntity) settingsEntity);
        }

        public void Save(ISettings settingsEntity)
        {
            Save((TSettingsEntity)settingsEntity);
        }
    }
}
