/*
 * Keeps a live, searchable list of the preliminary orders not marked deleted, each wrapped in a
 * PreliminaryOrderModel, for the current-orders view. The constructor loads the current entities,
 * and entity change events then add, update or remove wrappers and refresh PreliminaryOrdersCount.
 * A StringSearchCollection filters the list with the search string the base class hands to
 * SetSearchString, using one static search algorithm shared by every instance. DeleteMode and
 * ConvertMode exclude each other, and a static tracker derives the hint text and the
 * empty-search-result flag from them and from the filtered list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data.PreliminaryOrders;
using IxteMex.Common.Ui.Core.Collections;
using IxteMex.Common.Ui.DependencyTracking;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.CurrentOrders;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.PreliminaryOrders;
using IxteMex.Localization.Resources;
using IxteMex.Model.PreliminaryOrders;
using Brarovo.Framework;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.ObjectPaths;
using Brarovo.Framework.Common.Search;

namespace IxteMex.Model.CurrentOrders
{
    internal sealed class CurrentPreliminaryOrdersModel : BaseCurrentOrdersModel, ICurrentPreliminaryOrdersModel
    {
        /// <summary>
        /// Each mode's change callback clears the other mode when it is turned on, so at most one
        /// of the two is true.
        /// </summary>
        public static readonly DependencyProperty DeleteModeProperty =
            DependencyPropertyHelper<CurrentPreliminaryOrdersModel>.Register(o => o.DeleteMode, false, DeleteModeChanged_UpdateCache);
        public static readonly DependencyProperty ConvertModeProperty =
            DependencyPropertyHelper<CurrentPreliminaryOrdersModel>.Register(o => o.ConvertMode, false, ConvertModeChanged_UpdateCache);
        
        public bool DeleteMode
        {
            get { return (bool) GetValue(DeleteModeProperty); }
            set { SetValue(DeleteModeProperty, value); }
        }

        public bool ConvertMode
        {
            get { return (bool) GetValue(ConvertModeProperty); }
            set { SetValue(ConvertModeProperty, value); }
        }
        
        public CurrentPreliminaryOrdersModel() : base(false)
        {
            // Must run before the search collection is created, because that collection is built
            // from the static searchAlgorithm, which is still null until the first instance fills
            // it.
            EnsureSearchAlgorithmsFilled();

            preliminaryOrdersInternal = new EntityObservableSet<IPreliminaryOrderModel>();
            filteredPreliminaryOrders = AddDisposable(StringSearchCollection<IPreliminaryOrderModel>.Create(preliminaryOrdersInternal, searchAlgorithm));
            AddDisposable(UiFrontEntityChanged<IPreliminaryOrder>.UiDispatcherObservable.Subscribe(args => OnPreliminaryOrderChanged(args.Entity, args.EventType)));
            // Only entities with Deleted false are loaded here; entities deleted later are dropped
            // by OnPreliminaryOrderChanged.
            preliminaryOrdersInternal.AddRange(Services.FrontEntities.GetAll<IPreliminaryOrder>(o => !o.Deleted).Select(o => new PreliminaryOrderModel(o)));
            PreliminaryOrdersCount = preliminaryOrdersInternal.Count;

            // Tracking starts last, after both collections exist, because the tracked expressions
            // read FilteredPreliminaryOrders.
            StartTracking(Tracker);
        }
        
        public IReadOnlyObservableCollection<IPreliminaryOrderModel> FilteredPreliminaryOrders
        {
            get { return filteredPreliminaryOrders; }
        }

        /// <summary>
        /// A Removed event or an entity flagged Deleted removes the matching wrapper, and does
        /// nothing if there is none. Any other event refreshes the existing wrapper in place or,
        /// for an unknown id, adds a new one. The count is recomputed after every event.
        /// </summary>
        private void OnPreliminaryOrderChanged(IPreliminaryOrder preliminaryOrder, EntityEventType eventType)
        {
            var preliminaryOrderModel = preliminaryOrdersInternal.TryGetById(preliminaryOrder.Id);
            if (eventType == EntityEventType.Removed || preliminaryOrder.Deleted)
            {
                if (preliminaryOrderModel != null)
                    preliminaryOrdersInternal.Remove(preliminaryOrderModel);
            }
            else
            {
                // The cast holds because this class creates every item in the set as a
                // PreliminaryOrderModel.
                if (preliminaryOrderModel != null)
                    ((PreliminaryOrderModel)preliminaryOrderModel).Update(preliminaryOrder);
                else
                    preliminaryOrdersInternal.Add(new PreliminaryOrderModel(preliminaryOrder));
            }
            PreliminaryOrdersCount = preliminaryOrdersInternal.Count;
        }

        protected override void SetSearchString(string searchString)
        {
            filteredPreliminaryOrders.SetSearchString(searchString);
        }
        
        private void DeleteModeChanged()
        {
            // Turning DeleteMode on sets ConvertMode to false, whose callback then does nothing
            // because the new value is false, so the pair cannot loop.
            if(DeleteMode) ConvertMode = false;
        }

        private void ConvertModeChanged()
        {
            if(ConvertMode) DeleteMode = false;
        }

        private static void DeleteModeChanged_UpdateCache(CurrentPreliminaryOrdersModel self, DpChangedEventArgs<bool> e)
        {
            self.DeleteModeChanged();
        }

        private static void ConvertModeChanged_UpdateCache(CurrentPreliminaryOrdersModel self, DpChangedEventArgs<bool> e)
        {
            self.ConvertModeChanged();
        }

        private static SearchAlgorithm<IPreliminaryOrderModel> searchAlgorithm;

        /// <summary>
        /// Builds the shared algorithm once, on the first construction. The culture is captured at
        /// that moment and used for every later CreateTime match.
        /// </summary>
        private static void EnsureSearchAlgorithmsFilled()
        {
            if(searchAlgorithm != null)
                return;

            var currentCulture = System.Globalization.CultureInfo.CurrentCulture;

            // Number matches by prefix and product names by substring. The create time is matched
            // against its text in "HH:mm dd.MM.yyyy" form.
            searchAlgorithm = new SearchAlgorithm<IPreliminaryOrderModel>()
                .AddProperty(o => o.Number, PropertySearchMode.BeginsWith, PreliminaryOrderModel.NumberProperty)
                .AddProperty(o => o.CreateTime.ToString("HH:mm dd.MM.yyyy", currentCulture))
                .AddProperty(o => o.ProductNamesSearchList, PropertySearchMode.Contains, PreliminaryOrderModel.ProductNamesSearchListProperty);
            searchAlgorithm.Freeze();
        }

        /// <summary>
        /// The hint is a selection prompt while either mode is on, otherwise null. The search
        /// result counts as empty only when a search string is set and nothing matches, so an empty
        /// search string with zero orders does not show it.
        /// </summary>
        private static readonly DependenciesTracker<CurrentPreliminaryOrdersModel> Tracker = new DependenciesTracker<CurrentPreliminaryOrdersModel>()
            .AddDependency(HintTextPropertyKey,
                m => m.DeleteMode || m.ConvertMode ? CurrentOrdersLocalResources.SelectPreliminaryOrder : null,
                DeleteModeProperty, ConvertModeProperty)

            .AddDependency(IsSearchResultEmptyPropertyKey,
                m => !m.IsSearchStringEmpty && m.FilteredPreliminaryOrders.Count == 0,
                IsSearchStringEmptyProperty,
                ObjectPath.Create<CurrentPreliminaryOrdersModel>(m => m.FilteredPreliminaryOrders))
            ;

        private readonly EntityObservableSet<IPreliminaryOrderModel> preliminaryOrdersInternal;
        private readonly StringSearchCollection<IPreliminaryOrderModel> filteredPreliminaryOrders;
    }
}
