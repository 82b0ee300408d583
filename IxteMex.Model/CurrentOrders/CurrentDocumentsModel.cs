/*
 * Shows the current user's visible documents as a filtered list for the current-orders UI, with
 * WPF properties for create permission and a delete mode. One shared search algorithm, built on
 * first construction, matches the search text against number, saved time, type text, authorizer
 * name and item names. A static tracker recomputes the create flag, the delete-mode hint and the
 * empty-result flag when their sources change.
 */
namespace IxteMex.Model.CurrentOrders
{
	using System;
	using System.Globalization;

	using Brarovo.CashServer.Services.Extensions;
	using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;
	using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.CurrentOrders;
	using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.DocumentsCirculation;
	using IxteMex.Common.Ui.Core.Collections;
	using IxteMex.Common.Ui.DependencyTracking;
	using IxteMex.Common.Ui.MvcFramework;
	using Brarovo.Framework.Common;
	using Brarovo.Framework.Common.ObjectPaths;
	using Brarovo.Framework.Common.Search;

	using WPF = System.Windows;

	internal sealed class CurrentDocumentsModel : BaseCurrentOrdersModel, ICurrentDocumentsModel
	{
		/// <summary>
		/// Assigned lazily and then shared by all instances, so it cannot be readonly.
		/// </summary>
		private static SearchAlgorithm<IDocumentInfoModel> searchAlgorithm;

		private static readonly DependenciesTracker<CurrentDocumentsModel> Tracker;

		private readonly StringSearchCollection<IDocumentInfoModel> filteredDocuments;

		private static readonly WPF.DependencyPropertyKey CanCreateDocumentsPropertyKey;
		public static readonly WPF.DependencyProperty CanCreateDocumentsProperty;
		public static readonly WPF.DependencyProperty DeleteModeProperty;

		private static void EnsureSearchAlgorithmsFilled()
		{
			if (searchAlgorithm != null)
				return;

			// Captured on first build only, so later instances keep this culture for saved-time
			// text.
			var currentCulture = CultureInfo.CurrentCulture;
			searchAlgorithm = new SearchAlgorithm<IDocumentInfoModel>()
				.AddProperty(d => d.Document.Number.ToString(), PropertySearchMode.StartsWith, null)
				.AddProperty(d => d.Document.SavedTime.ToString("HH:mm dd.MM.yyyy", currentCulture), PropertySearchMode.StartsWith, null)
				.AddProperty(d => d.DocumentTypeStringView, PropertySearchMode.StartsWith, null)
				.AddProperty(d => d.Document.AuthorizedBy.Name, PropertySearchMode.StartsWith, null)
				.AddProperty(d => d.ItemNamesSearchList, PropertySearchMode.Collection, null);

			// Frozen after all five properties are added, before any collection uses it.
			searchAlgorithm.Freeze();
		}

		static CurrentDocumentsModel()
		{
			CanCreateDocumentsPropertyKey =
				DependencyPropertyHelper<CurrentDocumentsModel>.RegisterReadOnly(o => o.CanCreateDocuments);
			CanCreateDocumentsProperty = CanCreateDocumentsPropertyKey.DependencyProperty;
			DeleteModeProperty = DependencyPropertyHelper<CurrentDocumentsModel>.Register(o => o.DeleteMode, false);

			// The create rule reads the active session's permissions, not the instance, so its
			// lambda ignores its argument.
			Tracker = new DependenciesTracker<CurrentDocumentsModel>()
				.AddDependency(CanCreateDocumentsPropertyKey,
					_ => CurrentUser != null &&
						CurrentUser.AllowedAny(Services.Documents.GetCreateAndEditPermissions()),
					ObjectPath.Create<CurrentDocumentsModel>(_ => ModelFactory.ActiveSession.CurrentUserPermissions))
				.AddDependency(HintTextPropertyKey,
					m => m.DeleteMode ? Localization.Resources.CurrentOrdersLocalResources.SelectDocumentForDeletion : null,
					DeleteModeProperty)
				.AddDependency(IsSearchResultEmptyPropertyKey,
					m => !m.IsSearchStringEmpty && m.FilteredDocuments.Count == 0,
					IsSearchStringEmptyProperty, ObjectPath.Create<CurrentDocumentsModel>(m => m.FilteredDocuments));
		}

		public CurrentDocumentsModel() : base(true)
		{
			EnsureSearchAlgorithmsFilled();
			// AddDisposable ties the filtered collection's lifetime to this model.
			filteredDocuments = AddDisposable(StringSearchCollection<IDocumentInfoModel>.Create(ModelFactory.AllOrders.CurrentUserVisibleDocuments, searchAlgorithm));

			// Starts after filteredDocuments exists, because the empty-result rule reads
			// FilteredDocuments.Count.
			StartTracking(Tracker);
		}

		public IReadOnlyObservableCollection<IDocumentInfoModel> FilteredDocuments
		{
			get { return filteredDocuments; }
		}

		protected override void SetSearchString(string searchString)
		{
			// Refilters the collection, which the tracker watches to refresh IsSearchResultEmpty.
			filteredDocuments.SetSearchString(searchString);
		}
		public bool CanCreateDocuments
		{
			// Read-only here; only the tracker sets it through the private key.
			get { return (bool)GetValue(CanCreateDocumentsProperty); }
		}

		public bool DeleteMode
		{
			get { return (bool)GetValue(DeleteModeProperty); }
			set { SetValue(DeleteModeProperty, value); }
		}
	}
}
