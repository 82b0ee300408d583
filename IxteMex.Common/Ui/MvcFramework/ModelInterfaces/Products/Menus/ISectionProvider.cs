using System;
using System.Reactive;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Sections;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Products.Menus
{
	/// <summary>
	/// Источник секций для меню/кнопок/блюд
	/// </summary>
	public interface ISectionProvider
    {
		/// <summary>
		/// Текущая модель секции
		/// </summary>
		ISectionModel GetSection();

		/// <summary>
		/// Поток уведомлений об обновлении секций
		/// </summary>
		IObservable<Unit> SectionChangedNotifications { get; }
	}
}
