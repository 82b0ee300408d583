/*
 * Edit model for a list of string values, each wrapped in a CustomerMultiPropertyValueEditModel
 * with main and selected flags. The constructor fills one observable collection. A sorted
 * read-only view orders that collection by Value, and a scroll proxy sits over the sorted view;
 * both are created before the fill and registered for disposal with the model. AddNewValue and
 * RemoveOldValue change the underlying collection. The bindable titles, template and selected
 * value are stored as dependency properties.
 */
namespace IxteMex.Model.MultiProps
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows;

    using IxteMex.Common.Ui.Core.Collections;
    using IxteMex.Common.Ui.CustomControls;
    using IxteMex.Common.Ui.MvcFramework;
    using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Keyboard;
    using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.MultiProps;
    using Brarovo.Framework.Common;
    using Brarovo.Framework.Src.Common;

    internal sealed class StringListEditModel : DisposableModelBase<StringListEditModel>, IStringListEditModel
    {
        /// <summary>
        /// Orders items by Value with ordinal comparison, so character codes decide: "B" sorts
        /// before "a".
        /// </summary>
        private static readonly ByKeyComparer<ICustomerMultiPropertyValueEditModel, string> byKeyComparer =
            new ByKeyComparer<ICustomerMultiPropertyValueEditModel, string>(
                item => item.Value,
                StringComparer.Ordinal);

        public static readonly DependencyProperty NewItemTemplateProperty =
            Register<string>(o => o.NewItemTemplate, string.Empty);

        public static readonly DependencyProperty SelectedValueProperty =
            Register<string>(o => o.SelectedValue, string.Empty);

        /// <summary>
        /// Title is the only property here registered without an explicit default value.
        /// </summary>
        public static readonly DependencyProperty TitleProperty = Register<string>(o => o.Title);

        public static readonly DependencyProperty AddValueTitleProperty =
            Register<string>(o => o.AddValueTitle, string.Empty);

        public static readonly DependencyProperty EditValueTitleProperty =
            Register<string>(o => o.EditValueTitle, string.Empty);

        private readonly ReadOnlySortingObservableCollection<ICustomerMultiPropertyValueEditModel> sortedValues;

        private readonly ObservableCollectionEx<ICustomerMultiPropertyValueEditModel> values;

        private readonly ScrollProxyList<ICustomerMultiPropertyValueEditModel> valuesProxy;

        public StringListEditModel(IEnumerable<Pair<string, bool>> values,
                                   string selectedValue,
                                   int itemMaxLength,
                                   bool canEditRecords,
                                   KeyboardStyle keyboardStyle,
                                   bool isHasResetValue)
        {
            if (values == null)
            {
                throw new ArgumentNullException(nameof(values));
            }
            // Zero or negative lengths are rejected. The value is only stored here for consumers.
            if (itemMaxLength <= 0)
            {
                throw new ArgumentOutOfRangeException(nameof(itemMaxLength), itemMaxLength,
                    "itemMaxLength should be greater than 0");
            }

            ItemMaxLength = itemMaxLength;
            KeyboardStyle = keyboardStyle;
            IsHasResetValue = isHasResetValue;

            this.values = new ObservableCollectionEx<ICustomerMultiPropertyValueEditModel>();

            // The sorted view and the proxy are layered over the still-empty collection, and the
            // Set below fills that same wrapped collection.
            sortedValues =
                AddDisposable(ReadOnlySortingObservableCollection<ICustomerMultiPropertyValueEditModel>
                    .Create(this.values, byKeyComparer));

            valuesProxy =
                AddDisposable(
                    ScrollProxyList<ICustomerMultiPropertyValueEditModel>.Create(sortedValues, true, null));

            // Each pair supplies Value from First and the IsMain flag from Second. CanEditRecords
            // is copied to every item.
            this.values.Set(
                values.Select(
                    v =>
                    new CustomerMultiPropertyValueEditModel
                    {
                        Value = v.First,
                        IsMain = v.Second,
                        CanEditRecords = canEditRecords
                    }));

            // Only the first item equal to selectedValue is marked. With no match, or a null
            // selectedValue, nothing is selected.
            var item = this.values.FirstOrDefault(v => v.Value.Equals(selectedValue));
            if (item != null)
            {
                item.IsSelected = true;
            }
        }

        /// <summary>
        /// Exposes the unsorted collection in insertion order; SortedValues gives the ordered view.
        /// </summary>
        public IReadOnlyObservableCollection<ICustomerMultiPropertyValueEditModel> Values
        {
            get { return values.ReadOnlyView; }
        }

        public ScrollProxyList<ICustomerMultiPropertyValueEditModel> ValuesProxy
        {
            get { return valuesProxy; }
        }

        public IReadOnlyList<ICustomerMultiPropertyValueEditModel> SortedValues
        {
            get { return sortedValues; }
        }

        public int ItemMaxLength { get; }

        public string NewItemTemplate
        {
            get { return (string) GetValue(NewItemTemplateProperty); }
            set { SetValue(NewItemTemplateProperty, value); }
        }

        /// <summary>
        /// The constructor marks the matching item but does not set this property, so it keeps its
        /// empty default until assigned.
        /// </summary>
        public string SelectedValue
        {
            get { return (string) GetValue(SelectedValueProperty); }
            set { SetValue(SelectedValueProperty, value); }
        }

        public string Title
        {
            get { return (string) GetValue(TitleProperty); }
            set { SetValue(TitleProperty, value); }
        }

        public string AddValueTitle
        {
            get { return (string) GetValue(AddValueTitleProperty); }
            set { SetValue(AddValueTitleProperty, value); }
        }

        public string EditValueTitle
        {
            get { return (string) GetValue(EditValueTitleProperty); }
            set { SetValue(EditValueTitleProperty, value); }
        }

        public KeyboardStyle KeyboardStyle { get; }

        public string ValidationErrorTitle { get; set; }

        public string ValidationErrorMessage { get; set; }

        /// <summary>
        /// Adds the value as selected without checking for duplicates or ItemMaxLength, and leaves
        /// the other items' IsSelected untouched.
        /// </summary>
        public void AddNewValue(string value)
        {
            values.Add(new CustomerMultiPropertyValueEditModel
            {
                Value = value,
                IsSelected = true
            });
        }

        /// <summary>
        /// Removes every item whose Value equals the argument ordinally, so all duplicates go. An
        /// absent value changes nothing.
        /// </summary>
        public void RemoveOldValue(string value)
        {
            values.RemoveAll(v => v.Value == value);
        }

        public bool IsHasResetValue { get; }

        public int? MaxItemsCount { get; set; }
    }
}
