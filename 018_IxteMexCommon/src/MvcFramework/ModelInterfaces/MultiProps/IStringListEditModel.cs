using System;
using System.Collections.Generic;
using IxteMex.Common.Core.Collections;
using IxteMex.Common.CustomControls;
using IxteMex.Common.MVCFramework.ModelInterfaces.Keyboard;

namespace IxteMex.Common.MVCFramework.ModelInterfaces.MultiProps
{
	/// <summary>
	/// Модель редактирования строкового многозначного свойства
	/// </summary>
	public interface IStringListEditModel : IDisposable
	{
		/// <summary>
		/// Существующие значения
		/// </summary>
		IReadOnlyObservableCollection<ICustomerMultiPropertyValueEditModel> Values { get; }

		/// <summary>
		/// Транслятор для списка существующих значений.
		/// </summary>
		ScrollProxyList<ICustomerMultiPropertyValueEditModel> ValuesProxy { get; }

		/// <summary>
		/// Отсортированные существующие значения
		/// </summary>
		IReadOnlyList<ICustomerMultiPropertyValueEditModel> SortedValues { get; }

		/// <summary>
		/// Максимальное количество символов в значении
		/// </summary>
		int ItemMaxLength { get; }

		/// <summary>
		/// Заголовок при неправильном значении
		/// </summary>
		string ValidationErrorTitle { get; set; }

		/// <summary>
		/// Сообщение при неправильном значении
		/// </summary>
		string ValidationErrorMessage { get; set; }

		/// <summary>
		/// Вид клавиатуры
		/// </summary>
		KeyboardStyle KeyboardStyle { get; }

		/// <summary>
		/// Добавить в список существующих значений новое.
		/// </summary>
		/// <param name="value">Новое значение</param>
		void AddNewValue(string value);

		/// <summary>
		/// Удалить из списка существующих значений старое.
		/// </summary>
		/// <param name="value">Старое значение</param>
		void RemoveOldValue(string value);

		/// <summary>
		/// Признак необходимости показа кнопки обнуления значения
		/// </summary>
		bool IsHasResetValue { get; }

		/// <summary>
		/// Заполнитель для нового значения
		/// </summary>
		string NewItemTemplate { get; set; }

		/// <summary>
		/// Выбранное значение
		/// </summary>
		string SelectedValue { get; set; }

		/// <summary>
		/// Заголовок
		/// </summary>
		string Title { get; set; }

		/// <summary>
		/// Заголовок добавления записи
		/// </summary>
		string AddValueTitle { get; set; }

		/// <summary>
		/// Заголовок редактирования записи
		/// </summary>
		string EditValueTitle { get; set; }
	}
}
