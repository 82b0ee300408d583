using System;
using System.Collections.Generic;
using Brarovo.CashServer.Services.Data;
using Brarovo.Framework.Common.Search;
using IxteMex.Common.Ui.Core.Collections;

namespace IxteMex.Common.MVCFramework.ModelInterfaces.Search
{
	/// <summary>
	/// Общие свойства для <see cref="IStringSearchModel{TSource,TResult}"/> для избежания проблем с обобщенными экземплярами.
	/// </summary>
	public interface IStringSearchModel
	{
		/// <summary>
		/// Non-generic members of the search dialog, readable without knowing its type arguments.
		/// </summary>
		string Title { get; }

		ICustomerModel Customer { get; }

		string CustomButtonTitle { get; }

		string SearchButtonCancelText { get; }

		/// <summary>
		/// Text typed by the user; a change to it raises SearchStringChanged.
		/// </summary>
		string SearchString { get; set; }

		bool IsVisibleOKButton { get; }

		bool IsEditMode { get; }

		bool IsSearchLineHidden { get; }

		bool IsVisibleEditButton { get; }

		bool IsVisibleSkipButton { get; }

		/// <summary>
		/// Number of columns used to lay out the list of matches.
		/// </summary>
		int ColumnsCount { get; }

		bool IsVisibleSimpleSearchButton { get; }

		bool IsVisibleItemEditButton { get; }

		/// <summary>
		/// Возвращает true, если поиск выполняется вручную
		/// </summary>
		bool IsManuallySearch { get; }
	}

	/// <summary>
	/// Представляет строку поиска.
	/// </summary>
	public interface IStringSearchModel<TSource, TResult> : IStringSearchModel, IDisposable where TResult:StringSearchModel<TSource>
	{
		/// <summary>
		/// Получает выделенный элемент найденных совпадений.
		/// </summary>
		TResult SelectedItem { get; set; }
		
		/// <summary>
		/// Extra details about SelectedItem, shown alongside the match list.
		/// </summary>
		string SelectedItemSearchDetailedInfo { get; }		

		/// <summary>
		/// Settable, so whatever runs the search can raise the busy and error flags itself.
		/// </summary>
		bool IsSearchProcessing { get; set; }

		bool IsErrorInSearch { get; set; }

		/// <summary>
		/// Получает список объектов выполняющих поиск.
		/// </summary>
		IReadOnlyList<TSource> SourceItems { get; }

		/// <summary>
		/// Если true - при клике на нужную позицию в списке совпадений окно закрывается.
		/// </summary>
		bool ImmediateClose { get; }

		/// <summary>
		/// Если true - остаются только найденные совпадения при вводе строки.
		/// </summary>
		bool DisplayMatches { get; }

		event EventHandler<EventArgs> SearchStringChanged;

		/// <summary>
		/// Flags that select which address format and lookup mode the search uses.
		/// </summary>
		bool UseAddressSystemLegacy { get; }

		bool UseAddressNewFormat { get; }

		bool UseAddressLookup { get; }

		bool UseAddressIntNoPostCode { get; }

		bool UseAddressInternational { get; }

		bool UseAddressCity { get; }

		/// <summary>
		/// Список найденных совпадений.
		/// </summary>
		ObservableCollectionEx<TResult> Matches { get; }

		/// <summary>
		/// Algorithm that searches SourceItems.
		/// </summary>
		SearchAlgorithm<TSource> SearchAlgorithm { get; }

		bool IsFullTextSearch { get; }

		/// <summary>
		/// Extra filter applied to the results; UpdateMatches replaces it together with the
		/// matches.
		/// </summary>
		Func<TResult, bool> WhereFunc { get; }

		/// <summary>
		/// Replaces the address items that are searched.
		/// </summary>
		void UpdateAddrItems(IEnumerable<Address> items);

		/// <summary>
		/// Selects the match for the given source object when the list contains one.
		/// </summary>
		void SelectIfMatched(TSource obj);

		void UpdateItems(IEnumerable<TSource> sourceItems);

		void ToggleEditMode();

		/// <summary>
		/// Replaces Matches with the new results, keeping those that pass whereFunc.
		/// </summary>
		void UpdateMatches(IReadOnlyCollection<SearchMatches<TSource>> newMatches, Func<TResult, bool> whereFunc);
	}


}
