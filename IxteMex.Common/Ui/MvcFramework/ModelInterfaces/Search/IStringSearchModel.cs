using System;
using System.Collections.Generic;
using System.Reactive;
using Brarovo.CashServer.Services.Data;
using Brarovo.Framework.Common.Search;
using IxteMex.Common.Ui.Core.Collections;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Search
{
	/// <summary>
	/// Интерфейс общей формы для поиска с результатом поиска на форме (для адресов - улица и город)
	/// </summary>
	/// <typeparam name="TSource">Исходные объекты, из которых нужно выбирать</typeparam>
	/// <typeparam name="TResult">Объект, который возвращается в SelectedItem, он как привило содержит комбинацию исходного объекта и результата разбора строки</typeparam>
	public interface IStringSearchModel<TSource, TResult> : IStringSearchModel, IDisposable
		where TResult : StringSearchModel<TSource>
	{
		/// <summary>
		/// Список исходных объектов
		/// </summary>
		IReadOnlyList<TSource> SourceItems { get; }

		/// <summary>
        /// Признак, что при одном варианте для ввода, нужно сразу закрыть диалог (например для адреса)
        /// </summary>
		bool ImmediateClose { get; }

		/// <summary>
		/// True - отображать скролл со списком совпадений.
		/// False - отображать поисковую строку и клавиатуру.
		/// Данная опция работает только в ImmediateClose=false.
		/// </summary>
		bool DisplayMatches { get; }

		/// <summary>
		/// Является ли выбранный объект valid (например, клиента можно выбирать только если он активен и районная доставка)
		/// </summary>
		Func<TSource, bool> SelectItemFunc { get; }

		/// <summary>
		/// В фильтре имеются варианты объекта адрес, который нужно вывести в группе
		/// </summary>
		ObservableCollectionEx<TResult> Matches { get; }

		/// <summary>
		/// Алгоритм поиска (нет в модели, основывается на данных, поведение как в DepartmentSelectModel)
		/// </summary>
		SearchAlgorithm<TSource> SearchAlgorithm { get; }

		/// <summary>
		/// Является ли поиск полнотекстовым 
		/// </summary>
		bool IsFullTextSearch { get; }

		/// <summary>
		/// Поток событий, возникающих при изменении строки поиска
		/// </summary>
		event EventHandler<EventArgs> SearchStringChanged;

		/// <summary>
		/// Функия фильтрации результата поиска
		/// </summary>
		Func<TResult, bool> WhereFunc { get; }

		/// <summary>
		/// Дополнительные данные клиента, относящиеся к установленной "доставке на дом"
		/// </summary>
		object AdditionalData { get; }

		/// <summary>
		/// Обновляет коллекцию объектов для поиска адреса
		/// </summary>
		/// <param name="items"></param>
		void UpdateAddrItems(IEnumerable<Address> items);

		/// <summary>
		/// Выбирает объект, если это совпадение и совпадение единственное
		/// </summary>
		/// <param name="obj">Объект для проверки</param>
		void SelectIfMatched(TSource obj);

		/// <summary>
		/// Заменить список объектов, объекты сравнивается по reference equals.
		/// </summary>
        void UpdateItems(IEnumerable<TSource> sourceItems);

		/// <summary>
		/// Переключить режим редактирования
		/// </summary>
		void ToggleEditMode();

		/// <summary>
		/// Обновить результаты поиска
		/// </summary>
		/// <param name="newMatches">Новые варианты поиска (после фильтрации в случае полнотекстового поиска)</param>
		/// <param name="whereFunc">Обновленная функция фильтрации (в случае если результат был обработан в случае полнотекстового поиска)</param>
		void UpdateMatches(IReadOnlyCollection<SearchMatches<TSource>> newMatches, Func<TResult, bool> whereFunc);

		/// <summary>
		/// Выбраннный объект - нужно загружать при нажатии на кнопку
		/// </summary>
		TResult SelectedItem { get; set; }

		/// <summary>
		/// Подробная информация о выбранном объекте
		/// </summary>
		string SelectedItemSearchDetailedInfo { get; }

		/// <summary>
		/// Статус процессинга поиска
		/// </summary>
		bool IsSearchProcessing { get; set; }

		/// <summary>
		/// Ошибка при выполнении поиска
		/// </summary>
		bool IsErrorInSearch { get; set; }

		/// <summary>
		/// Ошибка, если введено вначале меньше 3 символов
		/// </summary>
		bool IsErrorMinSearchStringSymbols { get; set; }
	}

	/// <summary>
	/// Интерфейс общей формы для поиска с результатом поиска на форме (для адресов - улица и город)
	/// </summary>
	public interface IStringSearchModel
	{
		/// <summary>
		/// Заголовок вида, загружать при показе вида
		/// </summary>
		string Title { get; }

		/// <summary>
        /// Фильтруемый клиент, как правило нужно не менять в процессе выполнения операции
		/// </summary>
		ICustomerModel Customer { get; }

		/// <summary>
		/// Заголовок кнопки с выбранным объектом (для клиента это Установить доставку на дом) - заголок кнопки иногда нужно обновлять
		/// </summary>
		string CustomButtonTitle { get; }

		/// <summary>
		/// Заголовок кнопки отмены (ввода без выбора адреса)
		/// </summary>
		string SearchButtonCancelText { get; }

		/// <summary>
        /// Строка поиска
		/// </summary>
		string SearchString { get; set; }

		/// <summary>
        /// Доступна кнопка выбора значения (выбранный клиент, выбранный адрес)
		/// </summary>
		bool IsVisibleOKButton { get; }

		/// <summary>
        /// Является ли вид в режиме редактирования (задается ImmediateClose)
		/// </summary>
		bool IsEditMode { get; }

		/// <summary>
		/// Скрыть строку поиска
		/// </summary>
		bool IsSearchLineHidden { get; }

		/// <summary>
        /// Доступна кнопка редактирования выбранного объекта (например, выбранный клиент)
		/// </summary>
		bool IsVisibleEditButton { get; }

		/// <summary>
        /// Доступна кнопка принять, что строка поиска не адрес (например нужно принять только номер телефона о клиенте, но не привязавать его к определенной записи)
		/// </summary>
		bool IsVisibleSkipButton { get; }

		/// <summary>
		/// Минимальное количество столбцов объекта ( для ImmediateClose = false и DisplayMatches = true )
		/// </summary>
		int ColumnsCount { get; }

		/// <summary>
		/// Отображать кнопку простого поиска (режим ручного поиска с фильтром)
		/// </summary>
		bool IsVisibleSimpleSearchButton { get; }

		/// <summary>
		/// Доступна кнопка редактирования выбранного элемента отображения в фильтре (например, выбранный клиент), режим редактирования вкл/выкл в соответствии с IsEditMode
		/// </summary>
		bool IsVisibleItemEditButton { get; }

		/// <summary>
		/// Скрыть кнопку отмены (ввода без выбора адреса)
		/// </summary>
		bool IsManuallySearch { get; }
	}
}
