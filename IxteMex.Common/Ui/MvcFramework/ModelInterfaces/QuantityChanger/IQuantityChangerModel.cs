using System;
using IxteMex.Common.Ui.CustomControls;
using IxteMex.Common.Ui.Core.Collections;
using System.Reactive.Subjects;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.QuantityChanger
{
	/// <summary>
	/// Модель попапа
	/// </summary>
	public interface IQuantityChangerModel : IDisposable 
	{
		/// <summary>
		/// Заголовок попапа
		/// </summary>
		string Title { get; }

		/// <summary>
		/// Текст с объяснением для клиента
		/// </summary>
		string Text { get; }

		/// <summary>
		/// Минимальное количество для выбора
		/// </summary>
		int MinimalQuantity { get; }

		/// <summary>
		/// Максимальное количество для выбора
		/// </summary>
		int MaximalQuantity { get; }

		/// <summary>
		/// Текст на кнопке оk
		/// </summary>
		string OkButtonText { get; }

		/// <summary>
		/// Текст на кнопке отмена
		/// </summary>
		string CancelButtonText { get; }

		/// <summary>
		/// Список доступных элементов
		/// </summary>
		IReadOnlyObservableCollection<IQuantityChangerItemModel> Items { get; }

		/// <summary>
		/// Адаптер для поддержки скролинга
		/// </summary>
		ScrollProxyList<IQuantityChangerItemModel> ItemsProxy { get; }

		/// <summary>
		/// Текущее значение, представляющее сумму выбранных значений по всему списку
		/// </summary>
		int Quantity { get; }

		/// <summary>
		/// Возвращает <c>true</c>, если можно добавить еще одну позицию к выбранным позициям
		/// </summary>
		bool CanAddOne { get; }

		/// <summary>
		/// Возвращает <c>true</c>, если выбранное кол-во в допустимых рамках
		/// </summary>
		bool IsValid { get; }
	}
}
