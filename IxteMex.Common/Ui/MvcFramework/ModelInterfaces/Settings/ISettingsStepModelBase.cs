using System;
using Brarovo.CashServer.Services.Data.Settings;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Settings
{
	/// <summary>
	/// Базовый класс модели формы для мастера настройки системы
	/// </summary>
	public interface ISettingsStepModelBase
	{
		/// <summary>
		/// Название шага в левом меню. Если пустое - не будет отображаться.
		/// </summary>
		string Name { get; }

		/// <summary>
		/// Подсказки в нижней двери формы.
		/// </summary>
		string Hint { get; }

		/// <summary>
		/// Проверка состояния формы.
		/// </summary>
		bool IsValid { get; }

        /// <summary>
        /// Проверка доступности страницы
        /// </summary>
	    bool IsEnabled { set; get; }
        
		/// <summary>
		/// Загружает состояния объекта <see cref="ISettingsStepModelBase"/> из указанного объекта сущности <see cref="ISettings"/>.
		/// </summary>
		/// <param name="settingsEntity">Сущность настроек.</param>
		void Load(ISettings settingsEntity);

		/// <summary>
		/// Сохраняет состояния объекта <see cref="ISettingsStepModelBase"/> в заданный объект сущности <see cref="ISettings"/>.
		/// </summary>
		/// <param name="settingsEntity">Сущность настроек.</param>
		void Save(ISettings settingsEntity);

		/// <summary>
		/// Уведомление об изменении состояние формы.
		/// </summary>
		event EventHandler IsValidChanged;
	}
}
