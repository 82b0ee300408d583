/*
 * Holds the full list of incoming EGAIS invoices and exposes a filtered view driven by a search
 * string. The filtered view is a search collection built over the internal list with a shared,
 * frozen search algorithm, and its disposal is tied to the model. Changing SearchString forwards
 * the new text to the filtered view through a property-changed callback, while SetData replaces
 * the whole list. IncomingInvoicesCount is recomputed by a dependency tracker from the unfiltered
 * list, so it reports all invoices, not only those matching the search.
 */
using System;
using JetBrains.Annotations;
using System.Globalization;
using System.Windows;
using IxteMex.Common.Ui.Core.Collections;
using IxteMex.Common.Ui.DependencyTracking;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Egais;
using IxteMex.Common.Ui.ValueConverters;
using Brarovo.Framework.Common.Search;
using Brarovo.Framework.Common.ObjectPaths;
using Brarovo.Framework;

namespace IxteMex.Model.Egais {

/// <summary>
/// Модель списка входящих накладных ЕГАИС
/// </summary>
internal sealed class EgaisIncomingInvoicesListModel : DisposableModelBase<EgaisIncomingInvoicesListModel>, IEgaisIncomingInvoicesListModel {
	private readonly ObservableCollectionEx<IEgaisIncomingInvoiceInfoModel> egaisIncomingInvoiceInfos = new ObservableCollectionEx<IEgaisIncomingInvoiceInfoModel>();
	/// <summary>Отфильтрованный список входящих накладных ЕГАИС</summary>
	public IReadOnlyObservableCollection<IEgaisIncomingInvoiceInfoModel> FilteredEgaisIncomingInvoices => filteredEgaisIncomingInvoices;
	private readonly StringSearchCollection<IEgaisIncomingInvoiceInfoModel> filteredEgaisIncomingInvoices;

	/// <summary>
	/// Invoices are matched by document number, creation date as a short date in the current UI
	/// culture, supplier, status name and converted confirmation status text, each in
	/// StartsWithWord mode. A date is therefore searched as it is shown in that culture.
	/// </summary>
	private static readonly SearchAlgorithm<IEgaisIncomingInvoiceInfoModel> searchAlgorithm =
		new SearchAlgorithm<IEgaisIncomingInvoiceInfoModel>()
			.AddProperty(invoice => invoice.EgaisDocumentNumber, PropertySearchMode.StartsWithWord)
			.AddProperty(invoice => invoice.EgaisCreationDate.ToString("d", CultureInfo.CurrentUICulture), PropertySearchMode.StartsWithWord)
			.AddProperty(invoice => invoice.Supplier, PropertySearchMode.StartsWithWord)
			.AddProperty(invoice => invoice.Status.ToString(), PropertySearchMode.StartsWithWord)
			.AddProperty(invoice => EgaisInvoiceItemsConfirmStatusToStringConverter.Convert(invoice.ItemsConfirmStatus), PropertySearchMode.StartsWithWord)
			.Freeze();

	/// <summary>Конструктор модели</summary>
	public EgaisIncomingInvoicesListModel() {
		// AddDisposable ties the search collection's lifetime to this model; tracking starts only
		// after both collections exist.
		filteredEgaisIncomingInvoices = AddDisposable(StringSearchCollection<IEgaisIncomingInvoiceInfoModel>.Create(egaisIncomingInvoiceInfos, searchAlgorithm));
		StartTracking(Tracker);
	}
	private void SearchStringChanged() {
		filteredEgaisIncomingInvoices.SetSearchString(SearchString);
	}

	/// <summary>Задает входящие накладные</summary>
	public void SetData([NotNull] System.Collections.Generic.IList<IEgaisIncomingInvoiceInfoModel> egaisIncomingInvoiceInfoModels) {
		if (egaisIncomingInvoiceInfoModels == null)
			throw new ArgumentNullException("egaisIncomingInvoiceInfoModels");
		// The whole list is replaced inside the collection's transaction scope, which ends when
		// the using block disposes it.
		using (egaisIncomingInvoiceInfos.InTransaction())
			egaisIncomingInvoiceInfos.Set(egaisIncomingInvoiceInfoModels);
	}

	/// <summary>
	/// Defaults to an empty string; every change runs SearchStringChanged, which passes the new
	/// text to the filtered collection.
	/// </summary>
	public static readonly DependencyProperty SearchStringProperty = Register((EgaisIncomingInvoicesListModel o) => o.SearchString, string.Empty, SearchStringChanged_UpdateCache);
	private static void SearchStringChanged_UpdateCache(EgaisIncomingInvoicesListModel self, DpChangedEventArgs<string> e) {
		self.SearchStringChanged();
	}

	/// <summary>Строка поиска</summary>
	public string SearchString {
		get {
			return (string)GetValue(SearchStringProperty);
		}
		set {
			SetValue(SearchStringProperty, value);
		}
	}
	private static readonly DependencyPropertyKey IncomingInvoicesCountPropertyKey = RegisterReadOnly((EgaisIncomingInvoicesListModel o) => o.IncomingInvoicesCount);

	public static readonly DependencyProperty IncomingInvoicesCountProperty = IncomingInvoicesCountPropertyKey.DependencyProperty;

	/// <summary>
	/// Counts egaisIncomingInvoiceInfos, the full list rather than the filtered one, and is
	/// recomputed whenever that collection changes along the tracked path.
	/// </summary>
	private static readonly DependenciesTracker<EgaisIncomingInvoicesListModel> Tracker = new DependenciesTracker<EgaisIncomingInvoicesListModel>()
		.AddDependency(IncomingInvoicesCountPropertyKey, m => m.egaisIncomingInvoiceInfos.Count,
			ObjectPath.Create<EgaisIncomingInvoicesListModel>(m => m.egaisIncomingInvoiceInfos));

	/// <summary>Количество входящих накладных</summary>
	public int IncomingInvoicesCount => (int)GetValue(IncomingInvoicesCountProperty);
}
}
