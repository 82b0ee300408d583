/*
 * Wraps the current user's visible orders in a search collection that narrows as the search string
 * changes. The matching rules come from one shared static algorithm, which adds table, section and
 * card fields only under the TableService routine. A static tracker derives the hint text from
 * DeleteMode, and the empty-result flag from the search string and the filtered count. Each
 * constructor builds the algorithm first, then creates the collection, then starts tracking.
 */
namespace IxteMex.Model.CurrentOrders
{
	using System;
	using System.Globalization;

	using Brarovo.CashServer.Services.Core;
	using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;
	using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.CurrentOrders;
	using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Orders;
	using IxteMex.Common.Ui.Core.Collections;
	using IxteMex.Common.Ui.DependencyTracking;
	using IxteMex.Common.Ui.MvcFramework;
	using Brarovo.Framework.Common;
	using Brarovo.Framework.Common.ObjectPaths;
	using Brarovo.Framework.Common.Search;

	using WPF = System.Windows;

	/// <summary>
	/// View model for the open orders list: filters the user's visible orders by search text, with
	/// table, section and card search only under the Unikey routine.
	/// </summary>
	internal sealed class CurrentOpenOrdersModel : BaseCurrentOrdersModel, ICurrentOpenOrdersModel
	{
		/// <summary>
		/// Null until the first instance is built, then frozen and shared by every instance.
		/// </summary>
		private static SearchAlgorithm<IOpenedOrderInfoModel> searchAlgorithm;

		private static readonly DependenciesTracker<CurrentOpenOrdersModel> Tracker;

		private readonly StringSearchCollection<IOpenedOrderInfoModel> filteredOpenOrders;

		public static readonly WPF.DependencyProperty DeleteModeProperty;

		/// <summary>
		/// Built once per process; the routine and culture read the first time apply to every later
		/// instance.
		/// </summary>
		private static void EnsureSearchAlgorithmsFilled()
		{
			// Later instances reuse the first build, so a routine change after that is not seen.
			if (searchAlgorithm != null)
				return;

			// The culture is captured once, so the open-time text, such as "14:05 …", keeps the
			// first build's format and a search for "14:0" matches it by prefix.
			var currentCulture = CultureInfo.CurrentCulture;
			searchAlgorithm =
				new SearchAlgorithm<IOpenedOrderInfoModel>()
					.AddProperty(o => o.Number.ToString(), PropertySearchMode.StartsWith, null)
					.AddProperty(o => o.OpenTime.ToString("HH:mm dd.MM.yyyy", currentCulture), PropertySearchMode.StartsWith, Model.Orders.OpenedOrderInfoModel.OpenTimeProperty)
					.AddProperty(o => o.TotalSum, PropertySearchMode.Start, Model.Orders.OpenedOrderInfoModel.TotalSumProperty)
					.AddProperty(o => o.ProductNamesSearchList, PropertySearchMode.Collection, Model.Orders.OpenedOrderInfoModel.ProductNamesSearchListProperty)
					.AddProperty(o => o.ExternalNumber, PropertySearchMode.StartsWith, null);

			// These fields join the search only under Unikey, and must be added before Freeze
			// below.
			if (Routine == CashServerRoutine.TableService)
			{
				// ClientCardBinding may be null; the null-conditional then gives a null card track
				// for that order.
				searchAlgorithm
					.AddProperty(o => o.FirstTable.Number, PropertySearchMode.Equal, Model.Orders.OpenedOrderInfoModel.FirstTableProperty)
					.AddProperty(o => o.FirstTable.Section.Name, PropertySearchMode.StartsWith,
						ObjectPath.CreatePath(Model.Orders.OpenedOrderInfoModel.FirstTableProperty).Combine(TableModel.SectionProperty).Combine(Sections.SectionModel.NameProperty))
					.AddProperty(o => o.ClientCardBinding?.CardTrack, PropertySearchMode.StartsWith, Model.Orders.OpenedOrderInfoModel.ClientCardBindingProperty);
			}

			searchAlgorithm.Freeze();
		}

		static CurrentOpenOrdersModel()
		{
			DeleteModeProperty = DependencyPropertyHelper<CurrentOpenOrdersModel>.Register(o => o.DeleteMode, false);

			// The empty-result flag is true only when the search string is non-empty and nothing
			// matches, so an empty search never reports an empty result.
			Tracker = new DependenciesTracker<CurrentOpenOrdersModel>()
				.AddDependency(HintTextPropertyKey,
					m => m.DeleteMode ? Localization.Resources.CurrentOrdersLocalResources.SelectOrderForDeletion : null,
					DeleteModeProperty)
				.AddDependency(IsSearchResultEmptyPropertyKey,
					m => !m.IsSearchStringEmpty && m.FilteredOpenOrders.Count == 0,
					IsSearchStringEmptyProperty, ObjectPath.Create<CurrentOpenOrdersModel>(m => m.FilteredOpenOrders));
		}

		public CurrentOpenOrdersModel() : base(true)
		{
			// This must run before the collection is created, because the algorithm is null before
			// the first instance.
			EnsureSearchAlgorithmsFilled();
			// AddDisposable ties the collection's lifetime to this model.
			filteredOpenOrders = AddDisposable(StringSearchCollection<IOpenedOrderInfoModel>.Create(
				ModelFactory.AllOrders.CurrentUserVisibleOrders, searchAlgorithm));

			// Tracking starts only after filteredOpenOrders is assigned, because the empty-result
			// dependency reads its Count.
			StartTracking(Tracker);
			// Read from the config once at construction; later config changes do not reach this
			// instance.
			CanEditOrderWithFiscalizationErrorSetting = Services.Config.CanEditOrderWithFiscalizationError;
		}

		public IReadOnlyObservableCollection<IOpenedOrderInfoModel> FilteredOpenOrders
		{
			get { return filteredOpenOrders; }
		}

		public bool CanEditOrderWithFiscalizationErrorSetting { get; }

		protected override void SetSearchString(string searchString)
		{
			// Each new search string refilters the collection, and the tracker then updates the
			// empty-result flag.
			filteredOpenOrders.SetSearchString(searchString);
		}

		public bool DeleteMode
		{
			get { return (bool)GetValue(DeleteModeProperty); }
			// Setting this to true makes the tracker show the order-deletion hint; false clears
			// it.
			set { SetValue(DeleteModeProperty, value); }
		}
	}
}
