using Brarovo.Data.Settings;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Kitchen
{
    /// <summary>
    /// Editable duration of one kitchen notification.
    /// </summary>
    public interface IKitchenNotificationSettingModel
    {
        /// <summary>
        /// Обновляет свойства датаконтракта настроек кухни согласно настройкам модели. Сохраняет настройки в файл.
        /// </summary>
        void SaveToConfig();

        /// <summary>
        /// Отображаемое имя оповещения
        /// </summary>
        string NotificationName { get; }

        /// <summary>
        /// Длительность оповещения
        /// </summary>
        int Duration { get; set; }
    }
}
