using System;
using System.Collections.Generic;

using Brarovo.Framework.Attributes;
using IxteMex.Common.Ui.Core.Collections;
using IxteMex.Common.Ui.CustomControls;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Keyboard;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.MultiProps
{
	[RequiresProxy(EntityProxyFactoryName = "GuestPhonesAndEmailsViewService.CustomerMultiPropertyValueEditModelProxyFactory")]
	public interface ICustomerMultiPropertyValueEditModel
	{
		string Value { get; set; }

		/// <summary>
		/// Это основное значение?
		/// </summary>
		bool IsMain { get; set; }

		bool IsSelected { get; set; }

		/// <summary>
		/// Отображать ли кнопку редактирования
		/// </summary>
		bool CanEditRecords { get; set; }
	}

	[RequiresProxy(EntityProxyFactoryName = "GuestPhonesAndEmailsViewService.StringListEditModelProxyFactory")]
	public interface IStringListEditModel : IDisposable
	{
		/// <summary>
		/// Множество возможных значений
		/// </summary>
		IReadOnlyObservableCollection<ICustomerMultiPropertyValueEditModel> Values { get; }
		/// <summary>
		/// The same values as Values, wrapped for a scrolling list.
		/// </summary>
		ScrollProxyList<ICustomerMultiPropertyValueEditModel> ValuesProxy { get; }
		/// <summary>
		/// The values in display order. Values keeps its own order, which can differ from this one.
		/// </summary>
		IReadOnlyList<ICustomerMultiPropertyValueEditModel> SortedValues { get; }

		/// <summary>
		/// The longest value allowed for a single entry.
		/// </summary>
		int ItemMaxLength { get; }

		string ValidationErrorTitle { get; set; }
		string ValidationErrorMessage { get; set; }

		KeyboardStyle KeyboardStyle { get; }

		/// <summary>
		/// Adds or removes entries by their text, so two entries with the same text cannot be told
		/// apart by these methods.
		/// </summary>
		void AddNewValue(string value);
		void RemoveOldValue(string value);
		bool IsHasResetValue { get; }

		/// <summary>
		/// Максимальное число поддерживаемых записей или null для неограниченного числа
		/// </summary>
		int? MaxItemsCount { get; set; }

		/// <summary>
		/// Шаблон новой строки
		/// </summary>
		string NewItemTemplate { get; set; }

		/// <summary>
		/// Выбранное значение
		/// </summary>
		string SelectedValue { get; set; }

		string Title { get; set; }

		string AddValueTitle { get; set; }
		string EditValueTitle { get; set; }
	}
}
