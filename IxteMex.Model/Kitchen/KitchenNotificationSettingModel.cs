/*
 * Links one kitchen notification's display duration to its matching cash server config setting, so
 * the UI can edit the value and write it back. The constructor uses the notification type to pick
 * a localized title, read the current duration from the config and capture a setter for that same
 * config field. The UI then edits Duration, and SaveToConfig passes it through the stored setter.
 * Changes to Duration stay in the model until SaveToConfig is called.
 */
namespace IxteMex.Model.Kitchen
{
    using System;
    using Common.Ui.MvcFramework;
    using Helpers;

    /// <summary>
    /// Модель настройки времени уведомления на оповещениях о типе уведомления.
    /// </summary>
    internal sealed class KitchenNotificationSettingModel : DisposableModelBase<KitchenNotificationSettingModel>,
        Common.Ui.MvcFramework.ModelInterfaces.Kitchen.IKitchenNotificationSettingModel
    {
        /// <summary>
        /// Assigned in the same switch branch that reads the initial Duration, so the read and the
        /// later write always target the same config setting.
        /// </summary>
        private readonly Action<int> setConfigValue;

        /// <summary>
        /// Конструктор.
        /// </summary>
        /// <param name="notificationType">Тип уведомления.</param>
        public KitchenNotificationSettingModel(NotificationType notificationType)
        {
            NotificationSettingType = notificationType;
            // Only two types are supported. Any other type throws, so no instance can exist with
            // an unset setConfigValue.
            switch (notificationType)
            {
                case NotificationType.KitchenCloseDeletedDishPopUpDuration:
                    NotificationName = Localization.Resources.KitchenDisplayLocalResources.ProductDeletedSettingsTitle;
                    Duration = Services.Config.CashServerConfig.KitchenCloseDeletedDishPopUpDuration;
                    setConfigValue = value =>
                    {
                        Services.Config.CashServerConfig.KitchenCloseDeletedDishPopUpDuration = value;
                    };
                    break;

                case NotificationType.KitchenModifierAddedPopUpDuration:
                    NotificationName = Localization.Resources.KitchenDisplayLocalResources.ModifierAddedSettingsTitle;
                    Duration = Services.Config.CashServerConfig.KitchenModifierAddedPopUpDuration;
                    setConfigValue = value =>
                    {
                        Services.Config.CashServerConfig.KitchenModifierAddedPopUpDuration = value;
                    };
                    break;

                default:
                    throw new ArgumentException("Unknown notification type");
            }
        }

        /// <summary>
        /// The key stays private so only this class can set NotificationName. Outside code gets the
        /// read-only NotificationNameProperty.
        /// </summary>
        private static readonly System.Windows.DependencyPropertyKey NotificationNamePropertyKey =
            RegisterReadOnly(o => o.NotificationName);

        /// <summary>
        /// Название конфигурации.
        /// </summary>
        public static readonly System.Windows.DependencyProperty NotificationNameProperty =
            NotificationNamePropertyKey.DependencyProperty;

        /// <summary>
        /// Длительность отображения уведомления.
        /// </summary>
        public static readonly System.Windows.DependencyProperty DurationProperty =
            Register(o => o.Duration);

        /// <summary>
        /// Тип уведомления.
        /// </summary>
        public NotificationType NotificationSettingType { get; }

        /// <summary>
        /// Название конфигурации.
        /// </summary>
        public string NotificationName
        {
            get => (string) GetValue(NotificationNameProperty);
            // Writes through the private key because the property is registered read-only.
            private set => SetValue(NotificationNamePropertyKey, value);
        }

        /// <summary>
        /// Длительность отображения уведомления.
        /// </summary>
        public int Duration
        {
            get => (int) GetValue(DurationProperty);
            set => SetValue(DurationProperty, value);
        }

        /// <summary>
        /// Сохранить настройки времени уведомления в конфиг. кухни.
        /// </summary>
        public void SaveToConfig()
        {
            // Writes the current Duration without checking its range. For example, if the user
            // entered 15, the config field chosen in the constructor becomes 15.
            setConfigValue(Duration);
        }
    }
}
