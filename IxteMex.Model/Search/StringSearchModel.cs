using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Brarovo.CashServer.Services.Data;
using Brarovo.Framework;
using Brarovo.Framework.Common.Search;
using IxteMex.Common.Ui.Core.Collections;
using IxteMex.Common.Ui.DependencyTracking;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Search;

namespace IxteMex.Model.Search
{
    /// <summary>
    /// The search dialog: its controller searches the source items whenever the search string
    /// changes (SearchStringChanged) and hands the matches back through UpdateMatches, which turns
    /// them into result rows and filters them. The OK button needs a selected row whose object may
    /// be selected.
    /// </summary>
    internal sealed class StringSearchModel<TSource, TResult> : DisposableModelBase<StringSearchModel<TSource, TResult>>, IStringSearchModel<TSource, TResult>
        where TResult : StringSearchModel<TSource>
    {
        private static readonly DependenciesTracker<StringSearchModel<TSource, TResult>> tracker;

        private readonly Func<TResult, string> getSearchDetailedInfo;
        private readonly Func<SearchMatches<TSource>, TResult> resultSelector;

        public static readonly DependencyProperty SearchStringProperty = Register<string>(o => o.SearchString, OnSearchStringChanged);
        public static readonly DependencyProperty SelectedItemProperty = Register<TResult>(o => o.SelectedItem);
        public static readonly DependencyProperty IsEditModeProperty = Register<bool>(o => o.IsEditMode);
        public static readonly DependencyProperty IsSearchProcessingProperty = Register<bool>(o => o.IsSearchProcessing);
        public static readonly DependencyProperty IsErrorInSearchProperty = Register<bool>(o => o.IsErrorInSearch);
        public static readonly DependencyProperty IsErrorMinSearchStringSymbolsProperty = Register<bool>(o => o.IsErrorMinSearchStringSymbols);
        private static readonly DependencyPropertyKey IsVisibleOKButtonPropertyKey = RegisterReadOnly<bool>(o => o.IsVisibleOKButton);
        public static readonly DependencyProperty IsVisibleOKButtonProperty = IsVisibleOKButtonPropertyKey.DependencyProperty;
        private static readonly DependencyPropertyKey SelectedItemSearchDetailedInfoPropertyKey = RegisterReadOnly<string>(o => o.SelectedItemSearchDetailedInfo);
        public static readonly DependencyProperty SelectedItemSearchDetailedInfoProperty = SelectedItemSearchDetailedInfoPropertyKey.DependencyProperty;

        static StringSearchModel()
        {
            tracker = new DependenciesTracker<StringSearchModel<TSource, TResult>>()
                .AddDependency(IsVisibleOKButtonPropertyKey,
                    m => m.SelectedItem != null && (m.SelectItemFunc == null || m.SelectItemFunc(m.SelectedItem.Matches.Object)),
                    SelectedItemProperty)
                .AddDependency(SelectedItemSearchDetailedInfoPropertyKey,
                    m => m.SelectedItem == null || m.getSearchDetailedInfo == null ? null : m.getSearchDetailedInfo(m.SelectedItem),
                    SelectedItemProperty);
        }

        public StringSearchModel(IEnumerable<TSource> sourceItems, SearchAlgorithm<TSource> searchAlgorithm, bool displayMatches, bool immediateClose,
            Func<TResult, string> getSearchDetailedInfo, Func<SearchMatches<TSource>, TResult> resultSelector, string title, ICustomerModel customer,
            string customButtonTitle, int columnsCount, string searchButtonCancelText, bool isVisibleEditButton, bool isVisibleSkipButton,
            bool isFullTextSearch, bool isVisibleSimpleSearchButton, bool isSearchLineHidden, bool isVisibleItemEditButton, bool isManuallySearch,
            Func<TResult, bool> whereFunc, Func<TSource, bool> selectItemFunc = null, object additionalData = null)
        {
            if (sourceItems == null) throw new ArgumentNullException(nameof(sourceItems));
            this.resultSelector = resultSelector ?? throw new ArgumentNullException(nameof(resultSelector));
            this.getSearchDetailedInfo = getSearchDetailedInfo;
            SourceItems = sourceItems.ToList();
            SearchAlgorithm = searchAlgorithm;
            DisplayMatches = displayMatches;
            ImmediateClose = immediateClose;
            Title = title;
            Customer = customer;
            CustomButtonTitle = customButtonTitle;
            ColumnsCount = columnsCount;
            SearchButtonCancelText = searchButtonCancelText;
            IsVisibleEditButton = isVisibleEditButton;
            IsVisibleSkipButton = isVisibleSkipButton;
            IsFullTextSearch = isFullTextSearch;
            IsVisibleSimpleSearchButton = isVisibleSimpleSearchButton;
            IsSearchLineHidden = isSearchLineHidden;
            IsVisibleItemEditButton = isVisibleItemEditButton;
            IsManuallySearch = isManuallySearch;
            WhereFunc = whereFunc;
            SelectItemFunc = selectItemFunc;
            AdditionalData = additionalData;
            // The edit mode starts as ImmediateClose sets it (the interface: "задается ImmediateClose").
            IsEditMode = immediateClose;
            StartTracking(tracker);
        }

        public event EventHandler<EventArgs> SearchStringChanged;

        public IReadOnlyList<TSource> SourceItems { get; private set; }
        public bool ImmediateClose { get; }
        public bool DisplayMatches { get; }
        public Func<TSource, bool> SelectItemFunc { get; }
        public ObservableCollectionEx<TResult> Matches { get; } = new ObservableCollectionEx<TResult>();
        public SearchAlgorithm<TSource> SearchAlgorithm { get; }
        public bool IsFullTextSearch { get; }
        public Func<TResult, bool> WhereFunc { get; private set; }
        public object AdditionalData { get; }
        public string Title { get; }
        public ICustomerModel Customer { get; }
        public string CustomButtonTitle { get; }
        public string SearchButtonCancelText { get; }
        public bool IsSearchLineHidden { get; }
        public bool IsVisibleEditButton { get; }
        public bool IsVisibleSkipButton { get; }
        public int ColumnsCount { get; }
        public bool IsVisibleSimpleSearchButton { get; }
        public bool IsVisibleItemEditButton { get; }
        public bool IsManuallySearch { get; }

        public string SearchString { get { return (string)GetValue(SearchStringProperty); } set { SetValue(SearchStringProperty, value); } }
        public TResult SelectedItem { get { return (TResult)GetValue(SelectedItemProperty); } set { SetValue(SelectedItemProperty, value); } }
        public bool IsEditMode { get { return (bool)GetValue(IsEditModeProperty); } private set { SetValue(IsEditModeProperty, value); } }
        public bool IsSearchProcessing { get { return (bool)GetValue(IsSearchProcessingProperty); } set { SetValue(IsSearchProcessingProperty, value); } }
        public bool IsErrorInSearch { get { return (bool)GetValue(IsErrorInSearchProperty); } set { SetValue(IsErrorInSearchProperty, value); } }
        public bool IsErrorMinSearchStringSymbols { get { return (bool)GetValue(IsErrorMinSearchStringSymbolsProperty); } set { SetValue(IsErrorMinSearchStringSymbolsProperty, value); } }
        public bool IsVisibleOKButton => (bool)GetValue(IsVisibleOKButtonProperty);
        public string SelectedItemSearchDetailedInfo => (string)GetValue(SelectedItemSearchDetailedInfoProperty);

        public void UpdateAddrItems(IEnumerable<Address> items)
        {
            UpdateItems(items.Cast<object>().Cast<TSource>());
        }

        public void SelectIfMatched(TSource obj)
        {
            if (Matches.Count == 1 && EqualityComparer<TSource>.Default.Equals(Matches[0].Matches.Object, obj))
                SelectedItem = Matches[0];
        }

        public void UpdateItems(IEnumerable<TSource> sourceItems)
        {
            SourceItems = sourceItems.ToList();
        }

        public void ToggleEditMode()
        {
            IsEditMode = !IsEditMode;
        }

        public void UpdateMatches(IReadOnlyCollection<SearchMatches<TSource>> newMatches, Func<TResult, bool> whereFunc)
        {
            WhereFunc = whereFunc;
            var rows = newMatches.Select(resultSelector);
            Matches.Set(whereFunc == null ? rows : rows.Where(whereFunc));
        }

        private static void OnSearchStringChanged(StringSearchModel<TSource, TResult> self, DpChangedEventArgs<string> e)
        {
            self.SearchStringChanged?.Invoke(self, EventArgs.Empty);
        }
    }
}
