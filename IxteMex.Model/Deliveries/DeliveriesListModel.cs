/*
 * Maintains the deliveries screen's list of delivery orders. It keeps one DeliveryInfoModel per
 * valid delivery order entity and narrows that set three times: by a date interval, then by status
 * toggles and order types, then by a search string. Entity change streams, GetDeliveryInfo and
 * Update feed AllDeliveryInfos. Two chained filter collections, driven by the timeIntervalChanges
 * and filterChanges subjects, and a string search collection then produce
 * SelectedTimeIntervalFilteredDeliveries. A static dependency tracker, started at the end of the
 * constructor, keeps the per-status count properties current. InitOrderTypeFilter builds the
 * order-type filter; the Show…IfNeeded methods and SetFilterPopupResult change it and store it in
 * the server info. Until SetInterval runs, both date bounds stay DateTime.MinValue.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Reactive;
using System.Reactive.Subjects;
using System.Reactive.Linq;
using System.Windows;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Api.Buttons;
using Brarovo.CashServer.Services.Config;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Deliveries;
using Brarovo.CashServer.Services.Data.PriceList;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.CashServer.Services.NotificationService;
using Brarovo.Framework;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.Collections;
using Brarovo.Framework.Common.ObjectPaths;
using Brarovo.Framework.Common.Search;
using Brarovo.Framework.Diagnostics;
using IxteMex.Common.Ui.Core.Collections;
using IxteMex.Common.Ui.DependencyTracking;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Deliveries;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Orders;
using IxteMex.Common.Ui.ValueConverters;
using Wintellect.PowerCollections;

namespace IxteMex.Model.Deliveries {
	/// <summary>
	/// Derives from DisposableModelBase, so each object passed to AddDisposable or
	/// AddCollectionWithDisposableItems is tied to this model's lifetime. IsDisposed is checked by
	/// every subscription below.
	/// </summary>
	internal sealed class DeliveriesListModel : DisposableModelBase<DeliveriesListModel>, IDeliveriesListModel {
		/// <summary>
		/// Write side of the subject given to the date filter collection as its re-evaluation
		/// trigger. SetInterval pushes to it after changing DateFrom and DateTo.
		/// </summary>
		private readonly IObserver<Unit> timeIntervalChangesObserver;
		/// <summary>
		/// AllDeliveryInfos narrowed by DeliveryDateTimeFilter. The tracker counts read from this
		/// stage, so the counts ignore the status toggles and the search string.
		/// </summary>
		private readonly ReadOnlyFilterCollection<IDeliveryInfoModel> selectedTimeIntervalDeliveries;
        /// <summary>
        /// Write side of the subject that triggers re-running DeliverySearchFilter. Pushed on each
        /// status toggle change and each order-type filter change.
        /// </summary>
        private readonly IObserver<Unit> filterChangesObserver;
        /// <summary>
        /// Last stage of the chain and the collection the screen binds to. It applies the search
        /// string to the status- and type-filtered deliveries.
        /// </summary>
        private readonly StringSearchCollection<IDeliveryInfoModel> selectedTimeIntervalFilteredDeliveries;

        /// <summary>
        /// Static and frozen in the static constructor, so every instance shares one search
        /// configuration. It must not be changed after Freeze.
        /// </summary>
        private static readonly SearchAlgorithm<IDeliveryInfoModel> SelectedDateDeliveriesSearchAlgorithm = new SearchAlgorithm<IDeliveryInfoModel>();

        /// <summary>
        /// Delivery order types known to the screen. It stays empty until InitOrderTypeFilter runs,
        /// and while empty DeliveryOrderTypeFilter lets every delivery through.
        /// </summary>
        private readonly List<IOrderType> availableOrderTypes = new List<IOrderType>();
        /// <summary>
        /// Order types currently ticked in the filter. It is an ObservableCollection because the
        /// tracker watches it through an object path and recounts when it changes.
        /// </summary>
        private readonly ObservableCollection<IOrderType> selectedInFilterOrderTypes = new ObservableCollection<IOrderType>();

        /// <summary>
        /// Reverse index from customer id to that customer's delivery models, used to push customer
        /// edits into them. Duplicate values are rejected, so one model is never listed twice under
        /// one key.
        /// </summary>
        private readonly MultiDictionary<Guid, DeliveryInfoModel> deliveryInfoByCustomerIds =
			new MultiDictionary<Guid, DeliveryInfoModel>(allowDuplicateValues: false);

        public bool CanEditOrderWithFiscalizationErrorSetting { get; set; }

		internal EntityObservableSet<IDeliveryInfoModel> AllDeliveryInfos { get; private set; }

		public IReadOnlyObservableCollection<IDeliveryInfoModel> SelectedTimeIntervalFilteredDeliveries {
			get {
				return selectedTimeIntervalFilteredDeliveries;
			}
		}

		/// <summary>
		/// List.AsReadOnly wraps the live list, so callers see later changes made by
		/// InitOrderTypeFilter.
		/// </summary>
		public ReadOnlyCollection<IOrderType> AvailableOrderTypes {
			get {
				return availableOrderTypes.AsReadOnly();
			}
		}

        public ReadOnlyCollection<IOrderType> SelectedInFilterOrderTypes {
			get {
				return selectedInFilterOrderTypes.AsReadOnly();
			}
		}

		public IReadOnlyObservableCollectionSlim<IPluginButton> PluginButtons { get; }

	    #region Dependency Properties

        /// <summary>
        /// Shared by all instances. It holds the formulas for the count properties and
        /// HasAtLeastTwoActiveFilters, and each instance activates it with StartTracking.
        /// </summary>
        private static readonly DependenciesTracker<DeliveriesListModel> Tracker;

        public static readonly DependencyProperty ShowDeliveriesForPeriodProperty;
        public static readonly DependencyProperty ShowUnconfirmedProperty;
        public static readonly DependencyProperty ShowNewProperty;
        public static readonly DependencyProperty ShowCookingStartedProperty;
        public static readonly DependencyProperty ShowCookingCompletedProperty;
        public static readonly DependencyProperty ShowOnWayProperty;
        public static readonly DependencyProperty ShowClosedProperty;
        public static readonly DependencyProperty ShowCancelledProperty;
        private static readonly DependencyPropertyKey ShowCreateNewCourierDeliveryPropertyKey;
        public static readonly DependencyProperty ShowCreateNewCourierDeliveryProperty;
        private static readonly DependencyPropertyKey ShowCreateNewSelfServiceDeliveryPropertyKey;
        public static readonly DependencyProperty ShowCreateNewSelfServiceDeliveryProperty;
        private static readonly DependencyPropertyKey SelectedSingleOrderTypeModePropertyKey;
        public static readonly DependencyProperty SelectedSingleOrderTypeModeProperty;
        private static readonly DependencyPropertyKey CurrentFilterTypePropertyKey;
        public static readonly DependencyProperty CurrentFilterTypeProperty;
        private static readonly DependencyPropertyKey OrderTypeSelectorButtonToggledPropertyKey;
        public static readonly DependencyProperty OrderTypeSelectorButtonToggledProperty;
        private static readonly DependencyPropertyKey VisualDateFromPropertyKey;
        public static readonly DependencyProperty VisualDateFromProperty;
        private static readonly DependencyPropertyKey VisualDateToPropertyKey;
        public static readonly DependencyProperty VisualDateToProperty;
        private static readonly DependencyPropertyKey DateFromPropertyKey;
        public static readonly DependencyProperty DateFromProperty;
        private static readonly DependencyPropertyKey DateToPropertyKey;
        public static readonly DependencyProperty DateToProperty;
        public static readonly DependencyProperty SelectedTimeIntervalDeliveriesFilterSearchStringProperty;
        private static readonly DependencyPropertyKey UnconfirmedDeliveriesCountPropertyKey;
        public static readonly DependencyProperty UnconfirmedDeliveriesCountProperty;
        private static readonly DependencyPropertyKey ConfirmAllowedByTimeDeliveriesCountPropertyKey;
        public static readonly DependencyProperty ConfirmAllowedByTimeDeliveriesCountProperty;
        private static readonly DependencyPropertyKey NewDeliveriesCountPropertyKey;
        public static readonly DependencyProperty NewDeliveriesCountProperty;
        private static readonly DependencyPropertyKey CookingStartedDeliveriesCountPropertyKey;
        public static readonly DependencyProperty CookingStartedDeliveriesCountProperty;
        private static readonly DependencyPropertyKey CookingCompletedDeliveriesCountPropertyKey;
        public static readonly DependencyProperty CookingCompletedDeliveriesCountProperty;
        private static readonly DependencyPropertyKey OnWayDeliveriesCountPropertyKey;
        public static readonly DependencyProperty OnWayDeliveriesCountProperty;
        private static readonly DependencyPropertyKey ClosedDeliveriesCountPropertyKey;
        public static readonly DependencyProperty ClosedDeliveriesCountProperty;
        private static readonly DependencyPropertyKey CancelledDeliveriesCountPropertyKey;
        public static readonly DependencyProperty CancelledDeliveriesCountProperty;
        private static readonly DependencyPropertyKey HasAtLeastTwoActiveFiltersPropertyKey;
        public static readonly DependencyProperty HasAtLeastTwoActiveFiltersProperty;
        private static readonly DependencyPropertyKey HasTerminalDeliveryDurationPropertyKey;
        public static readonly DependencyProperty HasTerminalDeliveryDurationProperty;
        private static readonly DependencyPropertyKey FastTransitionToDeliveriesEnabledPropertyKey;
        public static readonly DependencyProperty FastTransitionToDeliveriesEnabledProperty;
        public static readonly DependencyProperty DeliveryTimerModeProperty;

        /// <summary>
        /// Registers the dependency properties, defines the tracker formulas and finishes the
        /// shared search algorithm. It runs once per type, before any instance exists.
        /// </summary>
        static DeliveriesListModel() {
            // Turning the period toggle on or off re-applies the interval through
            // ShowDeliveriesForPeriodPropertyChanged.
            ShowDeliveriesForPeriodProperty = Register<bool>(o => o.ShowDeliveriesForPeriod, ShowDeliveriesForPeriodChanged_UpdateCache);
            // By default five status groups are shown and closed and cancelled deliveries are
            // hidden, so HasAtLeastTwoActiveFilters starts true. Each toggle's callback re-runs
            // the status filter.
            ShowUnconfirmedProperty = Register<bool>(o => o.ShowUnconfirmed, defaultValue: true, propertyChangedCallback: ShowUnconfirmedChanged_UpdateCache);
            ShowNewProperty = Register<bool>(o => o.ShowNew, defaultValue: true, propertyChangedCallback: ShowNewChanged_UpdateCache);
            ShowCookingStartedProperty = Register<bool>(o => o.ShowCookingStarted, defaultValue: true, propertyChangedCallback: ShowCookingStartedChanged_UpdateCache);
            ShowCookingCompletedProperty = Register<bool>(o => o.ShowCookingCompleted, defaultValue: true, propertyChangedCallback: ShowCookingCompletedChanged_UpdateCache);
            ShowOnWayProperty = Register<bool>(o => o.ShowOnWay, defaultValue: true, propertyChangedCallback: ShowOnWayChanged_UpdateCache);
            ShowClosedProperty = Register<bool>(o => o.ShowClosed, defaultValue: false, propertyChangedCallback: ShowClosedChanged_UpdateCache);
            ShowCancelledProperty = Register<bool>(o => o.ShowCancelled, defaultValue: false, propertyChangedCallback: ShowCancelledChanged_UpdateCache);

            // Read-only properties are registered with a private key. The public
            // DependencyProperty taken from the key allows binding but not setting from outside.
            ShowCreateNewCourierDeliveryPropertyKey = RegisterReadOnly(o => o.ShowCreateNewCourierDelivery, false);
			ShowCreateNewCourierDeliveryProperty = ShowCreateNewCourierDeliveryPropertyKey.DependencyProperty;

			ShowCreateNewSelfServiceDeliveryPropertyKey = RegisterReadOnly(o => o.ShowCreateNewSelfServiceDelivery, false);
			ShowCreateNewSelfServiceDeliveryProperty = ShowCreateNewSelfServiceDeliveryPropertyKey.DependencyProperty;
            
            SelectedSingleOrderTypeModePropertyKey = RegisterReadOnly(o => o.SelectedSingleOrderTypeMode);
            SelectedSingleOrderTypeModeProperty = SelectedSingleOrderTypeModePropertyKey.DependencyProperty;

            CurrentFilterTypePropertyKey = RegisterReadOnly(o => o.CurrentFilterType);
            CurrentFilterTypeProperty = CurrentFilterTypePropertyKey.DependencyProperty;
            
            OrderTypeSelectorButtonToggledPropertyKey = RegisterReadOnly(o => o.OrderTypeSelectorButtonToggled, false);
            OrderTypeSelectorButtonToggledProperty = OrderTypeSelectorButtonToggledPropertyKey.DependencyProperty;
            
			// The visual and effective date bounds all start at DateTime.MinValue. SetInterval is
			// the only place in this class that assigns them.
			VisualDateFromPropertyKey = RegisterReadOnly(o => o.VisualDateFrom, DateTime.MinValue);
			VisualDateFromProperty = VisualDateFromPropertyKey.DependencyProperty;

			VisualDateToPropertyKey = RegisterReadOnly(o => o.VisualDateTo, DateTime.MinValue);
			VisualDateToProperty = VisualDateToPropertyKey.DependencyProperty;

			DateFromPropertyKey = RegisterReadOnly(o => o.DateFrom, DateTime.MinValue);
			DateFromProperty = DateFromPropertyKey.DependencyProperty;

			DateToPropertyKey = RegisterReadOnly(o => o.DateTo, DateTime.MinValue);
			DateToProperty = DateToPropertyKey.DependencyProperty;

            // Defaults to an empty string. Each change is forwarded to the search collection by
            // the callback.
            SelectedTimeIntervalDeliveriesFilterSearchStringProperty = Register<string>(
                o => o.SelectedTimeIntervalDeliveriesFilterSearchString, 
                string.Empty, 
                propertyChangedCallback: SelectedTimeIntervalDeliveriesFilterSearchStringChanged_UpdateCache);

            UnconfirmedDeliveriesCountPropertyKey = RegisterReadOnly(o => o.UnconfirmedDeliveriesCount, 0);
			UnconfirmedDeliveriesCountProperty = UnconfirmedDeliveriesCountPropertyKey.DependencyProperty;

			ConfirmAllowedByTimeDeliveriesCountPropertyKey = RegisterReadOnly(o => o.ConfirmAllowedByTimeDeliveriesCount, 0);
			ConfirmAllowedByTimeDeliveriesCountProperty = ConfirmAllowedByTimeDeliveriesCountPropertyKey.DependencyProperty;

			NewDeliveriesCountPropertyKey = RegisterReadOnly(o => o.NewDeliveriesCount, 0);
			NewDeliveriesCountProperty = NewDeliveriesCountPropertyKey.DependencyProperty;

			CookingStartedDeliveriesCountPropertyKey = RegisterReadOnly(o => o.CookingStartedDeliveriesCount, 0);
			CookingStartedDeliveriesCountProperty = CookingStartedDeliveriesCountPropertyKey.DependencyProperty;

			CookingCompletedDeliveriesCountPropertyKey = RegisterReadOnly(o => o.CookingCompletedDeliveriesCount, 0);
			CookingCompletedDeliveriesCountProperty = CookingCompletedDeliveriesCountPropertyKey.DependencyProperty;

			OnWayDeliveriesCountPropertyKey = RegisterReadOnly(o => o.OnWayDeliveriesCount, 0);
			OnWayDeliveriesCountProperty = OnWayDeliveriesCountPropertyKey.DependencyProperty;

			ClosedDeliveriesCountPropertyKey = RegisterReadOnly(o => o.ClosedDeliveriesCount, 0);
			ClosedDeliveriesCountProperty = ClosedDeliveriesCountPropertyKey.DependencyProperty;

			CancelledDeliveriesCountPropertyKey = RegisterReadOnly(o => o.CancelledDeliveriesCount, 0);
			CancelledDeliveriesCountProperty = CancelledDeliveriesCountPropertyKey.DependencyProperty;
			
            HasAtLeastTwoActiveFiltersPropertyKey = RegisterReadOnly(o => o.HasAtLeastTwoActiveFilters, false);
			HasAtLeastTwoActiveFiltersProperty = HasAtLeastTwoActiveFiltersPropertyKey.DependencyProperty;

            HasTerminalDeliveryDurationPropertyKey = RegisterReadOnly(o => o.HasTerminalDeliveryDuration, false);
			HasTerminalDeliveryDurationProperty = HasTerminalDeliveryDurationPropertyKey.DependencyProperty;
			
			FastTransitionToDeliveriesEnabledPropertyKey = RegisterReadOnly(o => o.FastTransitionToDeliveriesEnabled, false);
			FastTransitionToDeliveriesEnabledProperty = FastTransitionToDeliveriesEnabledPropertyKey.DependencyProperty;

            // Nullable and without a callback. The constructor seeds it from the cash server
            // config.
            DeliveryTimerModeProperty = Register<DeliveryTimerMode?>(o => o.DeliveryTimerMode);

            // Each count formula counts date-filtered deliveries whose status falls into one
            // status group and whose order type passes DeliveryOrderTypeFilter. The formula is
            // re-evaluated when the date-filtered collection changes, when any item's
            // DeliveryOrderStatus changes, or when the selected order types change. The
            // confirm-allowed count scans AllDeliveryInfos instead and also depends on each item's
            // ConfirmAllowedByTime. HasAtLeastTwoActiveFilters depends only on the seven status
            // toggles.
            Tracker = new DependenciesTracker<DeliveriesListModel>()
                .AddDependency(UnconfirmedDeliveriesCountPropertyKey, m => m.selectedTimeIntervalDeliveries.Count(d => d.DeliveryOrderStatus.In(DeliveryOrderStatuses.UnconfirmedDeliveryOrderStatuses) && m.DeliveryOrderTypeFilter(d)), ObjectPath.Create<DeliveriesListModel>(m => m.selectedTimeIntervalDeliveries).Combine(DeliveryInfoModel.DeliveryOrderStatusProperty), ObjectPath.Create<DeliveriesListModel>(m => m.selectedInFilterOrderTypes))
                .AddDependency(ConfirmAllowedByTimeDeliveriesCountPropertyKey, m => m.AllDeliveryInfos.Count(d => d.DeliveryOrderStatus.In(DeliveryOrderStatuses.UnconfirmedDeliveryOrderStatuses) && m.DeliveryOrderTypeFilter(d) && d.ConfirmAllowedByTime), ObjectPath.Create<DeliveriesListModel>(m => m.selectedTimeIntervalDeliveries).Combine(DeliveryInfoModel.DeliveryOrderStatusProperty), ObjectPath.Create<DeliveriesListModel>(m => m.selectedInFilterOrderTypes), ObjectPath.Create<DeliveriesListModel>(m => m.AllDeliveryInfos).Combine(DeliveryInfoModel.ConfirmAllowedByTimeProperty))
                .AddDependency(NewDeliveriesCountPropertyKey, m => m.selectedTimeIntervalDeliveries.Count(d => d.DeliveryOrderStatus.In(DeliveryOrderStatuses.NewDeliveryOrderStatuses) && m.DeliveryOrderTypeFilter(d)), ObjectPath.Create<DeliveriesListModel>(m => m.selectedTimeIntervalDeliveries).Combine(DeliveryInfoModel.DeliveryOrderStatusProperty), ObjectPath.Create<DeliveriesListModel>(m => m.selectedInFilterOrderTypes))
				.AddDependency(CookingStartedDeliveriesCountPropertyKey, m => m.selectedTimeIntervalDeliveries.Count(d => d.DeliveryOrderStatus.In(DeliveryOrderStatuses.CookingStartedDeliveryOrderStatuses) && m.DeliveryOrderTypeFilter(d)), ObjectPath.Create<DeliveriesListModel>(m => m.selectedTimeIntervalDeliveries).Combine(DeliveryInfoModel.DeliveryOrderStatusProperty), ObjectPath.Create<DeliveriesListModel>(m => m.selectedInFilterOrderTypes))
                .AddDependency(CookingCompletedDeliveriesCountPropertyKey, m => m.selectedTimeIntervalDeliveries.Count(d => d.DeliveryOrderStatus.In(DeliveryOrderStatuses.CookingCompeltedDeliveryOrderStatuses) && m.DeliveryOrderTypeFilter(d)), ObjectPath.Create<DeliveriesListModel>(m => m.selectedTimeIntervalDeliveries).Combine(DeliveryInfoModel.DeliveryOrderStatusProperty), ObjectPath.Create<DeliveriesListModel>(m => m.selectedInFilterOrderTypes))
                .AddDependency(OnWayDeliveriesCountPropertyKey, m => m.selectedTimeIntervalDeliveries.Count(d => d.DeliveryOrderStatus.In(DeliveryOrderStatuses.OnWayDeliveryOrderStatuses) && m.DeliveryOrderTypeFilter(d)), ObjectPath.Create<DeliveriesListModel>(m => m.selectedTimeIntervalDeliveries).Combine(DeliveryInfoModel.DeliveryOrderStatusProperty), ObjectPath.Create<DeliveriesListModel>(m => m.selectedInFilterOrderTypes))
                .AddDependency(ClosedDeliveriesCountPropertyKey, m => m.selectedTimeIntervalDeliveries.Count(d => d.DeliveryOrderStatus.In(DeliveryOrderStatuses.ClosedDeliveryOrderStatuses) && m.DeliveryOrderTypeFilter(d)), ObjectPath.Create<DeliveriesListModel>(m => m.selectedTimeIntervalDeliveries).Combine(DeliveryInfoModel.DeliveryOrderStatusProperty), ObjectPath.Create<DeliveriesListModel>(m => m.selectedInFilterOrderTypes))
                .AddDependency(CancelledDeliveriesCountPropertyKey, m => m.selectedTimeIntervalDeliveries.Count(d => d.DeliveryOrderStatus.In(DeliveryOrderStatuses.CancelledDeliveryOrderStatuses) && m.DeliveryOrderTypeFilter(d)), ObjectPath.Create<DeliveriesListModel>(m => m.selectedTimeIntervalDeliveries).Combine(DeliveryInfoModel.DeliveryOrderStatusProperty), ObjectPath.Create<DeliveriesListModel>(m => m.selectedInFilterOrderTypes))
				.AddDependency(HasAtLeastTwoActiveFiltersPropertyKey, m => m.CalculateHasAtLeastTwoActiveFilters(), ShowUnconfirmedProperty, ShowNewProperty, ShowCookingStartedProperty, ShowCookingCompletedProperty, ShowOnWayProperty, ShowClosedProperty, ShowCancelledProperty);
            // Adds three screen-specific fields to the common search fields: courier name, with an
            // empty string when there is no courier; product list text; and the status turned into
            // display text. The algorithm is then frozen.
            InitCommonSearcherAlgorithmProperties(
                SelectedDateDeliveriesSearchAlgorithm,
                CultureInfo.InvariantCulture,
                CultureInfo.CurrentUICulture)
                .AddProperty(o => o.Courier?.Name ?? "", PropertySearchMode.ContainsCaseInsensitiveNoNumbers, DeliveryInfoModel.CourierProperty)
                .AddProperty(o => o.ProductListStringView, PropertySearchMode.ContainsCaseInsensitiveNoNumbers)
                .AddProperty(o => DeliveryOrderStatusToStringConverter.Convert(o.DeliveryOrderStatus), 
                    PropertySearchMode.ContainsCaseInsensitiveNoNumbers, 
                    DeliveryInfoModel.DeliveryOrderStatusProperty)
                .Freeze();
        }

		/// <summary>
		/// Public and static, so other screens can apply the same common search fields to their own
		/// algorithm. It returns the algorithm it was given, which allows chaining more AddProperty
		/// calls.
		/// </summary>
		public static SearchAlgorithm<IDeliveryInfoModel> InitCommonSearcherAlgorithmProperties(
            SearchAlgorithm<IDeliveryInfoModel> searchAlgorithm,
            IFormatProvider cultureInvariant,
            IFormatProvider cultureCurrent)
        {
            // Each field pairs a value selector with a match mode and, for most fields, the
            // property or path it is read from. The phone uses MatchOnEveryPart, while the other
            // fields use case-insensitive containment. The number is formatted with the invariant
            // culture and the date with the current UI culture as "HH:mm dd.MM.yyyy".
            return searchAlgorithm
                    .AddProperty(o => o.Number.ToString(cultureInvariant), PropertySearchMode.ContainsCaseInsensitiveNoNumbers, DeliveryInfoModel.NumberProperty)
                    .AddProperty(o => o.DateTime.ToString("HH:mm dd.MM.yyyy", cultureCurrent), PropertySearchMode.ContainsCaseInsensitiveNoNumbers, DeliveryInfoModel.DateTimeProperty)
                    .AddProperty(o => o.Customer?.Name, PropertySearchMode.ContainsCaseInsensitiveNoNumbers, DeliveryInfoModel.CustomerProperty)
                    .AddProperty(o => o.CustomerName, PropertySearchMode.ContainsCaseInsensitiveNoNumbers, DeliveryInfoModel.CustomerNameProperty)
                    .AddProperty(o => o.Customer?.Surname, PropertySearchMode.ContainsCaseInsensitiveNoNumbers, DeliveryInfoModel.CustomerProperty)
                    .AddProperty(o => o.Phone, PropertySearchMode.MatchOnEveryPart, DeliveryInfoModel.PhoneProperty)
                    .AddProperty(o => o.Customer?.CardNumber, PropertySearchMode.ContainsCaseInsensitiveNoNumbers, DeliveryInfoModel.CustomerProperty)
                    .AddProperty(o => o.Address.StringViewWithRegion, PropertySearchMode.ContainsCaseInsensitiveNoNumbers, ObjectPath.CreatePath(DeliveryInfoModel.AddressProperty).Combine(AddressModel.StringViewWithRegionProperty))
                    .AddProperty(o => o.Comment, PropertySearchMode.ContainsCaseInsensitiveNoNumbers, DeliveryInfoModel.CommentProperty)
                    .AddProperty(o => o.ProductListStringView, PropertySearchMode.ContainsCaseInsensitiveNoNumbers)
                    .AddProperty(o => o.ExternalNumber, PropertySearchMode.ContainsCaseInsensitiveNoNumbers)
					.AddProperty(o => o.SourceKey, PropertySearchMode.ContainsCaseInsensitiveNoNumbers);
		}

		/// <summary>
		/// Setting this runs ShowDeliveriesForPeriodChanged_UpdateCache, which calls SetInterval.
		/// </summary>
		public bool ShowDeliveriesForPeriod {
			get { return (bool)GetValue(ShowDeliveriesForPeriodProperty); }
			set { SetValue(ShowDeliveriesForPeriodProperty, value); }
		}

		public bool ShowUnconfirmed {
			get { return (bool)GetValue(ShowUnconfirmedProperty); }
			set { SetValue(ShowUnconfirmedProperty, value); }
		}

		public bool ShowNew {
			get { return (bool)GetValue(ShowNewProperty); }
			set { SetValue(ShowNewProperty, value); }
		}

		public bool ShowCookingStarted {
			get { return (bool)GetValue(ShowCookingStartedProperty); }
			set { SetValue(ShowCookingStartedProperty, value); }
		}

		public bool ShowCookingCompleted {
			get { return (bool)GetValue(ShowCookingCompletedProperty); }
			set { SetValue(ShowCookingCompletedProperty, value); }
		}

		public bool ShowOnWay {
			get { return (bool)GetValue(ShowOnWayProperty); }
			set { SetValue(ShowOnWayProperty, value); }
		}

		public bool ShowClosed {
			get { return (bool)GetValue(ShowClosedProperty); }
			set { SetValue(ShowClosedProperty, value); }
		}

		public bool ShowCancelled {
			get { return (bool)GetValue(ShowCancelledProperty); }
			set { SetValue(ShowCancelledProperty, value); }
		}

		public bool ShowCreateNewCourierDelivery {
			get { return (bool)GetValue(ShowCreateNewCourierDeliveryProperty); }
			private set { SetValue(ShowCreateNewCourierDeliveryPropertyKey, value); }
		}

		public bool ShowCreateNewSelfServiceDelivery {
			get { return (bool)GetValue(ShowCreateNewSelfServiceDeliveryProperty); }
			private set { SetValue(ShowCreateNewSelfServiceDeliveryPropertyKey, value); }
		}

		/// <summary>
		/// Only meaningful when CurrentFilterType is CourierOrSelfServiceDeliveries. It is set by
		/// InitOrderTypeFilter and the three Show…IfNeeded methods.
		/// </summary>
		public SingleCourierAndSelfServiceFilterMode SelectedSingleOrderTypeMode {
			get { return (SingleCourierAndSelfServiceFilterMode)GetValue(SelectedSingleOrderTypeModeProperty); }
			private set { SetValue(SelectedSingleOrderTypeModePropertyKey, value); }
		}

		/// <summary>
		/// Chosen by InitOrderTypeFilter from the counts of available order types. It decides which
		/// order-type switching methods may be called without throwing.
		/// </summary>
		public DeliveriesScreenFilterType CurrentFilterType {
			get { return (DeliveriesScreenFilterType)GetValue(CurrentFilterTypeProperty); }
			private set { SetValue(CurrentFilterTypePropertyKey, value); }
		}

		/// <summary>
		/// True when some available order type is left out of the filter. It is recomputed only on
		/// the popup filter path.
		/// </summary>
		public bool OrderTypeSelectorButtonToggled {
			get { return (bool)GetValue(OrderTypeSelectorButtonToggledProperty); }
			private set { SetValue(OrderTypeSelectorButtonToggledPropertyKey, value); }
		}

		/// <summary>
		/// The day bounds exactly as requested, at midnight. DateFrom and DateTo hold the widened
		/// bounds the filter actually uses.
		/// </summary>
		public DateTime VisualDateFrom {
			get { return (DateTime)GetValue(VisualDateFromProperty); }
			private set { SetValue(VisualDateFromPropertyKey, value); }
		}

		public DateTime VisualDateTo {
			get { return (DateTime)GetValue(VisualDateToProperty); }
			private set { SetValue(VisualDateToPropertyKey, value); }
		}

		/// <summary>
		/// Lower bound read by DeliveryDateTimeFilter. It equals VisualDateFrom.
		/// </summary>
		public DateTime DateFrom {
			get { return (DateTime)GetValue(DateFromProperty); }
			private set { SetValue(DateFromPropertyKey, value); }
		}

		/// <summary>
		/// Upper bound read by DeliveryDateTimeFilter. It runs past the last visual day by one day
		/// plus the default delivery duration.
		/// </summary>
		public DateTime DateTo {
			get { return (DateTime)GetValue(DateToProperty); }
			private set { SetValue(DateToPropertyKey, value); }
		}

		public string SelectedTimeIntervalDeliveriesFilterSearchString {
			get { return (string)GetValue(SelectedTimeIntervalDeliveriesFilterSearchStringProperty); }
			set { SetValue(SelectedTimeIntervalDeliveriesFilterSearchStringProperty, value); }
		}

		/// <summary>
		/// There is no setter here. The tracker writes this through
		/// UnconfirmedDeliveriesCountPropertyKey whenever its inputs change.
		/// </summary>
		public int UnconfirmedDeliveriesCount {
			get { return (int)GetValue(UnconfirmedDeliveriesCountProperty); }
		}

		public int ConfirmAllowedByTimeDeliveriesCount {
			get { return (int)GetValue(ConfirmAllowedByTimeDeliveriesCountProperty); }
		}

		public int NewDeliveriesCount {
			get { return (int)GetValue(NewDeliveriesCountProperty); }
		}

		public int CookingStartedDeliveriesCount {
			get { return (int)GetValue(CookingStartedDeliveriesCountProperty); }
		}

		public int CookingCompletedDeliveriesCount {
			get { return (int)GetValue(CookingCompletedDeliveriesCountProperty); }
		}

		public int OnWayDeliveriesCount {
			get { return (int)GetValue(OnWayDeliveriesCountProperty); }
		}

		public int ClosedDeliveriesCount {
			get { return (int)GetValue(ClosedDeliveriesCountProperty); }
		}

		public int CancelledDeliveriesCount {
			get { return (int)GetValue(CancelledDeliveriesCountProperty); }
		}

		/// <summary>
		/// Maintained by the tracker from CalculateHasAtLeastTwoActiveFilters.
		/// </summary>
		public bool HasAtLeastTwoActiveFilters {
			get { return (bool)GetValue(HasAtLeastTwoActiveFiltersProperty); }
		}

		/// <summary>
		/// Seeded in the constructor from the front delivery settings and refreshed on each
		/// settings change event.
		/// </summary>
		public bool HasTerminalDeliveryDuration {
			get { return (bool)GetValue(HasTerminalDeliveryDurationProperty); }
			private set { SetValue(HasTerminalDeliveryDurationPropertyKey, value); }
		}

		/// <summary>
		/// Once true it is never reset by this class. It is also written to the cash server config
		/// so the flag persists.
		/// </summary>
		public bool FastTransitionToDeliveriesEnabled {
			get { return (bool)GetValue(FastTransitionToDeliveriesEnabledProperty); }
			private set { SetValue(FastTransitionToDeliveriesEnabledPropertyKey, value); }
		}

		public DeliveryTimerMode? DeliveryTimerMode {
			get { return (DeliveryTimerMode?)GetValue(DeliveryTimerModeProperty); }
			set { SetValue(DeliveryTimerModeProperty, value); }
		}

		#endregion

		/// <summary>
		/// The order matters. AllDeliveryInfos must exist before the filter chain built on it, and
		/// StartTracking comes last because the tracker formulas read the filter collections and
		/// order-type lists.
		/// </summary>
		public DeliveriesListModel() {
            // The set owns its items, so removed models and remaining models are disposed with it.
            AllDeliveryInfos = AddCollectionWithDisposableItems(new EntityObservableSet<IDeliveryInfoModel>());

            HasTerminalDeliveryDuration = Services.Deliveries.GetFrontDeliverySettings().HasTerminalDeliveryDuration();
            PluginButtons = Services.ApiExtensions.DeliveriesScreenButtons;

            DeliveryTimerMode = Services.Config.CashServerConfig.DeliveryTimerMode;

            var timeIntervalChanges = new Subject<Unit>();
			timeIntervalChangesObserver = timeIntervalChanges;
			
			// First filter stage. The timeIntervalChanges subject and the listed item properties
			// are handed to the collection as its re-evaluation triggers. Date, problem flag,
			// status and closed state all feed DeliveryDateTimeFilter.
			selectedTimeIntervalDeliveries = AddDisposable(
				ReadOnlyFilterCollection<IDeliveryInfoModel>.Create(
					AllDeliveryInfos,
					DeliveryDateTimeFilter,
					timeIntervalChanges,
					DeliveryInfoModel.DateTimeProperty,
					DeliveryInfoModel.HasProblemProperty,
					DeliveryInfoModel.DeliveryOrderStatusProperty,
                    DeliveryInfoModel.IsClosedOrCancelledProperty));

            // Unlike the interval subject, this subject is registered for disposal with the model.
            var filterChanges = new Subject<Unit>();
            filterChangesObserver = AddDisposable(filterChanges);

            // Second stage, filtering the date-filtered deliveries with DeliverySearchFilter. The
            // date property is not listed here because the first stage already handles it.
            var filteredCollection = AddDisposable(
                ReadOnlyFilterCollection<IDeliveryInfoModel>.Create(
                    selectedTimeIntervalDeliveries,
                    DeliverySearchFilter,
                    filterChanges,
                    DeliveryInfoModel.HasProblemProperty,
                    DeliveryInfoModel.DeliveryOrderStatusProperty,
                    DeliveryInfoModel.IsClosedOrCancelledProperty));
            // Third stage, applying the shared search algorithm. Its search string is set by
            // SelectedTimeIntervalDeliveriesFilterSearchStringChanged.
            this.selectedTimeIntervalFilteredDeliveries = AddDisposable(StringSearchCollection<IDeliveryInfoModel>.Create(
                filteredCollection,
                SelectedDateDeliveriesSearchAlgorithm));

			// Delivery entity events arrive on the UI dispatcher. DeliveryUpdatedHandler adds,
			// updates or removes the matching model.
			AddDisposable(
				UiFrontEntityChanged<IDeliveryOrderEntity>.UiDispatcherObservable.Where(_ => !IsDisposed)
				.Subscribe(e => DeliveryUpdatedHandler(e.Entity, e.EventType)));

			// Customer changes arrive in batches, which SelectMany flattens. Work moves to the UI
			// dispatcher before any model is touched.
			AddDisposable(
				Services.CommonEntities.CustomerChanges
				.ObserveOn(UiDispatcher.DispatcherScheduler)
				.SelectMany(a => a)
				.Where(_ => !IsDisposed)
				.Subscribe(
					customer => {
						// The index lookup yields no models for a customer that has no deliveries
						// here, so unrelated customers cost nothing.
						deliveryInfoByCustomerIds[customer.Id].ForEach(
							model => model.UpdateCustomer(customer));
					}));
			// A change in discount settings or period, or any price list change, makes every
			// delivery that has an order recompute its discounts and total. Deliveries without an
			// OrderInfo are skipped.
			AddDisposable(
				Observable.Merge(
					ModelFactory.DiscountsNotifier.DiscountSettingsOrPeriodChanged,
					Services.PriceList.ChangesOnDispatcherThread.Select(_ => Unit.Default))
					.Where(_ => !IsDisposed)
					.Subscribe(_ => {
						AllDeliveryInfos
							.Select(d => d.OrderInfo)
							.Where(o => o != null)
							.ForEach(o => o.UpdateDiscountsAndTotalSum());
					}));
			// Loyalty changes carry a pair. Its First element is taken as the delivery id, and
			// only that delivery's order is recalculated.
			AddDisposable(
				Services.BraratroCard51DiscountsCaching.LoyaltyChanges
				.ObserveOn(UiDispatcher.DispatcherScheduler)
				.Where(_ => !IsDisposed)
				.Subscribe(p => OnOrderLoyaltyChanged(p.First)));

			AddDisposable(
				UiFrontEntityChanged<IFrontDeliverySettings>.UiDispatcherObservable.Where(_ => !IsDisposed).
					Subscribe(e => HasTerminalDeliveryDuration = e.Entity.HasTerminalDeliveryDuration()));

			// Every five seconds, deliveries whose current ride is still a claim draft are asked
			// to check whether that ride has been handled elsewhere. A delivery with no current
			// ride gives null, which does not equal ClaimDraft, so it is skipped.
			AddDisposable(ModelFactoryBase.Instance.CurrentTime.FiveSecondsNotifications.Subscribe(now =>
				AllDeliveryInfos.Where(
						delivery =>
						// skip all closed and cancelled deliveries, because they cannot stuck in processing
						!delivery.IsClosedOrCancelled &&
						(delivery.BaseOrder.Delivery.CurrentRide?.Status == RideStatus.ClaimDraft))
					.ForEach(o => o.CheckClaimDraftRideIsHandledExternally(now))));
			// Three cases. If the config flag is already set, the property is only turned on. If
			// delivery orders already exist, the flag is turned on and saved at once. Otherwise a
			// one-shot subscription waits for the first delivery order event and then turns the
			// flag on and saves it.
			if (Services.Config.CashServerConfig.FastTransitionToDeliveriesEnabled) {
				FastTransitionToDeliveriesEnabled = true;
			} else if (Services.EntitiesManager.FrontEntities.GetAll<IDeliveryOrderEntity>().Any()) {
				Services.Config.CashServerConfig.FastTransitionToDeliveriesEnabled = FastTransitionToDeliveriesEnabled = true;
				Services.Config.CashServerConfig.Save();
			} else {
				// Take(1) ends the subscription after the first event, so the config is saved at
				// most once through this path.
				var disposable = UiFrontEntityChanged<IDeliveryOrderEntity>.UiDispatcherObservable
					.Where(_ => !IsDisposed).Take(1).
					Subscribe(_ => {
						Services.Config.CashServerConfig.FastTransitionToDeliveriesEnabled = FastTransitionToDeliveriesEnabled = true;
						Services.Config.CashServerConfig.Save();
					});
				AddDisposable(disposable);
			}

			// Tracking starts only after all inputs exist, so the first count evaluation sees the
			// full filter chain.
			StartTracking(Tracker);
        }

        /// <summary>
        /// Ids with no model, or models without an order, are ignored.
        /// </summary>
        private void OnOrderLoyaltyChanged(Guid deliveryId) {
			var deliveryInfo = AllDeliveryInfos.TryGetById(deliveryId);
			if (deliveryInfo?.OrderInfo != null) {
				deliveryInfo.OrderInfo.UpdateDiscountsAndTotalSum();
			}
		}

		/// <summary>
		/// Counts the true toggles and needs two or more. For example, only ShowNew and ShowClosed
		/// on gives true, and only ShowNew on gives false.
		/// </summary>
		private bool CalculateHasAtLeastTwoActiveFilters() {
			return new[] {
				ShowUnconfirmed,
				ShowNew,
				ShowCookingStarted,
				ShowCookingCompleted,
				ShowOnWay,
				ShowClosed,
				ShowCancelled
			}.Where(b => b).AtLeast(2);
		}

        /// <summary>
        /// A delivery passes if its order type is not among the available types at all, or if it is
        /// selected. For example, with available {A, B} and selected {A}, type A passes, B fails
        /// and an unlisted C passes.
        /// </summary>
        private bool DeliveryOrderTypeFilter(IDeliveryInfoModel delivery) {
            var orderType = delivery.BaseOrder.OrderType;
            return !this.availableOrderTypes.Contains(orderType) || this.selectedInFilterOrderTypes.Contains(orderType);
        }

        /// <summary>
        /// Besides deliveries whose time lies in the DateFrom–DateTo interval, overdue-to-cook
        /// deliveries and open deliveries with a problem are kept whatever their date. This stops
        /// them dropping out of view when another day is chosen.
        /// </summary>
        private bool DeliveryDateTimeFilter(IDeliveryInfoModel delivery) {
            return new Interval<DateTime>(this.DateFrom, this.DateTo).Includes(delivery.DateTime) ||
                   delivery.DeliveryOrderStatus == DeliveryOrderStatus.TimeToCookExceeded ||
                   (delivery.HasProblem && !delivery.IsClosedOrCancelled);
        }

        /// <summary>
        /// A delivery is shown when its status group's toggle is on, or when it needs attention. It
        /// must also pass the order-type filter in both cases.
        /// </summary>
        private bool DeliverySearchFilter(IDeliveryInfoModel delivery) {
            var foundByStatus =
                (ShowUnconfirmed && delivery.DeliveryOrderStatus.In(DeliveryOrderStatuses.UnconfirmedDeliveryOrderStatuses))
                    || (ShowNew && delivery.DeliveryOrderStatus.In(DeliveryOrderStatuses.NewDeliveryOrderStatuses))
					|| (ShowCookingStarted && delivery.DeliveryOrderStatus.In(DeliveryOrderStatuses.CookingStartedDeliveryOrderStatuses))
					|| (ShowCookingCompleted && delivery.DeliveryOrderStatus.In(DeliveryOrderStatuses.CookingCompeltedDeliveryOrderStatuses))
					|| (ShowOnWay && delivery.DeliveryOrderStatus.In(DeliveryOrderStatuses.OnWayDeliveryOrderStatuses))
                    || (ShowClosed && delivery.DeliveryOrderStatus.In(DeliveryOrderStatuses.ClosedDeliveryOrderStatuses))
                    || (ShowCancelled && delivery.DeliveryOrderStatus.In(DeliveryOrderStatuses.CancelledDeliveryOrderStatuses));

            // Problem and overdue deliveries bypass the status toggles. For example, with
            // ShowCookingStarted off, a delivery that is cooking and has a problem is still shown,
            // unless it is closed or cancelled.
            var foundByOtherConditions =
                ((delivery.HasProblem && !delivery.IsClosedOrCancelled)
                 || delivery.DeliveryOrderStatus == DeliveryOrderStatus.TimeToCookExceeded);

            return (foundByOtherConditions || foundByStatus) && DeliveryOrderTypeFilter(delivery);
        }

        /// <summary>
        /// Returns the existing model, updated from the entity, or creates one. It throws if no
        /// model exists and the entity's status is not valid.
        /// </summary>
        public IDeliveryInfoModel GetDeliveryInfo(IDeliveryOrderEntity order) {
            return AddOrUpdateDelivery(order);
        }

		/// <summary>
		/// The IsDisposed check repeats the subscription's filter, because this handler can still
		/// be reached when disposal happens between filtering and handling.
		/// </summary>
		private void DeliveryUpdatedHandler(IDeliveryOrderEntity order, EntityEventType eventType) {
			if (IsDisposed) {
				return;
			}
			// An entity that was removed, or whose status no longer passes IsOrderStatusValid,
			// leaves the list. The customer index entry goes first, before RemoveAndDispose
			// disposes the model.
			if (eventType == EntityEventType.Removed || !order.IsOrderStatusValid()) {
				var deliveryInfo = AllDeliveryInfos.TryGetById(order.Id);
				if (deliveryInfo != null) {
					if (deliveryInfo.Customer != null) {
						deliveryInfoByCustomerIds.Remove(deliveryInfo.Customer.Id, (DeliveryInfoModel)deliveryInfo);
					}
					AllDeliveryInfos.RemoveAndDispose(deliveryInfo);
				}
			} else if (order.IsLastChangedByOtherTerminal() || ReferenceEquals(order, ServiceFactory.Instance.FrontEntities.TryGet<IDeliveryOrderEntity>(order.Id))) {
				// Other change events are ignored. Updates apply only when another terminal made
				// the change, or when the event's entity is the very instance held in the front
				// entity cache.
				AddOrUpdateDelivery(order);
			}
		}

		/// <summary>
		/// The existence check comes before the status check, so an existing model is updated even
		/// if the status check would now fail. Only new models require a valid status.
		/// </summary>
		private IDeliveryInfoModel AddOrUpdateDelivery(IDeliveryOrderEntity order) {
			if (AllDeliveryInfos.ContainsId(order.Id)) {
				// The cast relies on the set holding DeliveryInfoModel instances. This class
				// creates them only in this method.
				return ((DeliveryInfoModel)AllDeliveryInfos.GetById(order.Id)).Update(order);
			}
			if (!order.IsOrderStatusValid()) {
				throw new InvalidOperationException(
					$"Cannot create view model for order №{order.Number} ({order.Id}) in status {order.Status}/{order.Delivery.Status}");
			}
			// The customer may be null. Such deliveries are simply left out of the customer index.
			var customer = order.Delivery.TryGetCustomer();
			var deliveryInfo = new DeliveryInfoModel(order, customer);
			AllDeliveryInfos.Add(deliveryInfo);
			if (customer != null) {
				deliveryInfoByCustomerIds.Add(customer.Id, deliveryInfo);
			}
			return deliveryInfo;
		}

        private void ShowDeliveriesForPeriodPropertyChanged() {
            SetInterval(VisualDateFrom, VisualDateFrom);
		}

        /// <summary>
        /// Signals the second filter stage to run DeliverySearchFilter again over every
        /// date-filtered delivery.
        /// </summary>
        private void FilterPropertyChanged() {
            filterChangesObserver.OnNext(Unit.Default);
        }

        /// <summary>
        /// Forwards the current search text to the search collection, which re-runs the search
        /// algorithm.
        /// </summary>
        private void SelectedTimeIntervalDeliveriesFilterSearchStringChanged() {
            selectedTimeIntervalFilteredDeliveries.SetSearchString(this.SelectedTimeIntervalDeliveriesFilterSearchString);
        }

        /// <summary>
        /// Takes whole days, and dateTo is the last day included. For example, selecting one day D
        /// with a 90-minute default delivery duration gives DateFrom = D 00:00 and DateTo = D+1
        /// 01:30, so deliveries just after midnight still appear.
        /// </summary>
        public void SetInterval(DateTime dateFrom, DateTime dateTo) {
            // Any time component throws, so callers must pass values such as DateTime.Date.
            if (dateFrom != dateFrom.Date || dateTo != dateTo.Date) {
                throw new InvalidOperationException("Can set only dates to interval values");
            }
            // An unchanged interval returns early, so the date filter is not re-run needlessly.
            if (VisualDateTo == dateTo && VisualDateFrom == dateFrom) {
                return;
            }
            VisualDateFrom = dateFrom;
            VisualDateTo = dateTo;
            // DateFrom and DateTo must be set before the push below, because
            // DeliveryDateTimeFilter reads them during re-filtering.
            DateFrom = dateFrom;
            DateTo = dateTo.AddDays(1).Add(Services.Config.DeliveryRestrictions.DefaultDeliveryDuration);
			timeIntervalChangesObserver.OnNext(Unit.Default);
		}

        /// <summary>
        /// Offers the create buttons only for service types among the available order types. Before
        /// InitOrderTypeFilter fills the list, both buttons stay hidden.
        /// </summary>
        public void InitOrderTypeButtons() {
            this.ShowCreateNewCourierDelivery = this.availableOrderTypes.Exists(t => t.OrderServiceType == OrderServiceTypes.DeliveryByCourier);
            this.ShowCreateNewSelfServiceDelivery = this.availableOrderTypes.Exists(t => t.OrderServiceType == OrderServiceTypes.DeliveryPickup);;
        }

        public void InitOrderTypeFilter() {
            // The deliveries screen filters by the delivery order types.
            this.availableOrderTypes.Set(Services.Orders.GetOrderedAvailableOrderTypes(isDeliveryOrder: true));

            // The saved filter config supplies the selected order type ids and the two show-all
            // flags.
            var filterConfig = Services.CashServer.ServerInfo.DeliveriesScreenFilterConfig;
            var selectedOrderTypeIds = filterConfig.SelectedOrderTypesInFilter.ToArray();

            // Saved ids that no longer match an available type are dropped here.
            var selectedOrderTypes = this.availableOrderTypes.Where(t => t.Id.In(selectedOrderTypeIds)).ToList();

            // If nothing saved matches, all available types are selected. This list is then the
            // same object as availableOrderTypes.
            if (selectedOrderTypes.IsEmpty()) {
                selectedOrderTypes = this.availableOrderTypes;
            }

            // When the show-all flag is set, courier types missing from the saved selection are
            // added, so newly added courier types appear automatically.
            if (filterConfig.ShowAllCourierDeliveries) {
                var notSelectedCourierOrderTypes = this.availableOrderTypes.Where(t => t.OrderServiceType == OrderServiceTypes.DeliveryByCourier && t.NotIn(selectedOrderTypes.ToArray()));
                selectedOrderTypes.AddRange(notSelectedCourierOrderTypes);
            }

            if (filterConfig.ShowAllSelfServiceDeliveries) {
                var notSelectedSelfServiceOrderTypes = this.availableOrderTypes.Where(t => t.OrderServiceType == OrderServiceTypes.DeliveryPickup && t.NotIn(selectedOrderTypes.ToArray()));
                selectedOrderTypes.AddRange(notSelectedSelfServiceOrderTypes);
            }

            // The live collection is updated once the full selection is known, so the tracker
            // recounts once for it.
            this.selectedInFilterOrderTypes.Set(selectedOrderTypes);

            // Re-runs the status and type filter with the new selection before the filter type is
            // chosen.
            this.filterChangesObserver.OnNext(Unit.Default);

            // With zero or one available type there is nothing to choose, so no selector mode or
            // toggle flag is set.
            if (this.availableOrderTypes.Count <= 1) {
                CurrentFilterType = DeliveriesScreenFilterType.Empty; // если только один тип заказа, фильтрации не требуется
                return;
            }

            List<IOrderType> courierOrderTypes, selfServiceOrderTypes;
            // Splits the available types into courier types and all others.
            this.availableOrderTypes.Split(t => t.OrderServiceType == OrderServiceTypes.DeliveryByCourier, out courierOrderTypes, out selfServiceOrderTypes);

            // Exactly one courier type and one other type gives the two-way switch. For example,
            // with both selected the mode is ByCourierAndSelfService, and with only the courier
            // type selected it is ByCourier.
            if (courierOrderTypes.Count == 1 && selfServiceOrderTypes.Count == 1)
            {
                CurrentFilterType = DeliveriesScreenFilterType.CourierOrSelfServiceDeliveries;

                // Two selected means both of the two available types are selected.
                if (this.selectedInFilterOrderTypes.Count == 2)
                {
                    SelectedSingleOrderTypeMode = SingleCourierAndSelfServiceFilterMode.ByCourierAndSelfService;
                }
                else if (this.selectedInFilterOrderTypes.Any(t => t.OrderServiceType == OrderServiceTypes.DeliveryByCourier))
                {
                    SelectedSingleOrderTypeMode = SingleCourierAndSelfServiceFilterMode.ByCourier;
                }
                else
                {
                    SelectedSingleOrderTypeMode = SingleCourierAndSelfServiceFilterMode.SelfService;
                }
            }
            else
            {
                // Any other mix, such as two courier types and one pickup type, uses the popup.
                // Its toggle flag is refreshed at once.
                CurrentFilterType = DeliveriesScreenFilterType.PopupFilter;
                UpdateOrderTypeSelectorButtonToggled();
            }
        }

        /// <summary>
        /// For example, with 3 available types and 2 selected it is true, and with all 3 selected
        /// it is false.
        /// </summary>
        private void UpdateOrderTypeSelectorButtonToggled()
        {
            OrderTypeSelectorButtonToggled =
                this.selectedInFilterOrderTypes.Count < this.availableOrderTypes.Count;
        }

        /// <summary>
        /// Returns early if the mode is already ByCourier. Otherwise it requires the two-way filter
        /// type, where exactly one courier type exists for Single to find.
        /// </summary>
        public void ShowCourierDeliveriesIfNeeded() {
            if (this.SelectedSingleOrderTypeMode == SingleCourierAndSelfServiceFilterMode.ByCourier) {
                return;
            }
            // The mode check runs first, so an already matching mode never reaches this check.
            if (this.CurrentFilterType != DeliveriesScreenFilterType.CourierOrSelfServiceDeliveries) {
                throw new InvalidOperationException($"Unexpected {nameof(CurrentFilterType)} for showing courier deliveries: {this.CurrentFilterType}");
            }
            this.SelectedSingleOrderTypeMode = SingleCourierAndSelfServiceFilterMode.ByCourier;
            // Selects only the courier type. SaveOrderTypeFilterAndRefilterCollection then
            // re-filters and persists the choice.
            this.selectedInFilterOrderTypes.Set(this.availableOrderTypes.Single(t => t.OrderServiceType == OrderServiceTypes.DeliveryByCourier).AsSequence());
            SaveOrderTypeFilterAndRefilterCollection();
        }

        /// <summary>
        /// Mirrors ShowCourierDeliveriesIfNeeded for the pickup type.
        /// </summary>
        public void ShowSelfServiceDeliveriesIfNeeded() {
            if (this.SelectedSingleOrderTypeMode == SingleCourierAndSelfServiceFilterMode.SelfService) {
                return;
            }
            if (this.CurrentFilterType != DeliveriesScreenFilterType.CourierOrSelfServiceDeliveries)
            {
                throw new InvalidOperationException($"Unexpected {nameof(CurrentFilterType)} for showing self service deliveries: {this.CurrentFilterType}");
            }
            this.SelectedSingleOrderTypeMode = SingleCourierAndSelfServiceFilterMode.SelfService;
            this.selectedInFilterOrderTypes.Set(this.availableOrderTypes.Single(t => t.OrderServiceType == OrderServiceTypes.DeliveryPickup).AsSequence());
            SaveOrderTypeFilterAndRefilterCollection();
        }

        /// <summary>
        /// Selects every available type. In the two-way filter that means both the courier type and
        /// the other type.
        /// </summary>
        public void ShowCourierAndSelfServiceDeliveriesIfNeeded() {
            if (this.SelectedSingleOrderTypeMode == SingleCourierAndSelfServiceFilterMode.ByCourierAndSelfService) {
                return;
            }
            if (this.CurrentFilterType != DeliveriesScreenFilterType.CourierOrSelfServiceDeliveries)
            {
                throw new InvalidOperationException($"Unexpected {nameof(CurrentFilterType)} for showing courier and self service deliveries: {this.CurrentFilterType}");
            }
            this.SelectedSingleOrderTypeMode = SingleCourierAndSelfServiceFilterMode.ByCourierAndSelfService;
            // Selects every available type.
            this.selectedInFilterOrderTypes.Set(availableOrderTypes);
            SaveOrderTypeFilterAndRefilterCollection();
        }

        /// <summary>
        /// Only valid in popup mode. Otherwise it throws before changing anything.
        /// </summary>
        public void SetFilterPopupResult(IEnumerable<IOrderType> newFilterOrderTypes) {
            if (this.CurrentFilterType != DeliveriesScreenFilterType.PopupFilter) {
                throw new InvalidOperationException($"Unexpected {nameof(CurrentFilterType)} for set new filter order types: {this.CurrentFilterType}");
            }
            // Stores the popup's choice as given, with no check against availableOrderTypes. Types
            // outside that list have no effect on filtering, because DeliveryOrderTypeFilter
            // passes unlisted types anyway.
            this.selectedInFilterOrderTypes.Set(newFilterOrderTypes);
            UpdateOrderTypeSelectorButtonToggled();
            SaveOrderTypeFilterAndRefilterCollection();
        }

        /// <summary>
        /// Re-filters first, then writes the selection and show-all flags into the server info and
        /// saves it.
        /// </summary>
        private void SaveOrderTypeFilterAndRefilterCollection() {
            // The list is re-filtered before the server info is saved.
            this.filterChangesObserver.OnNext(Unit.Default);

            var filterConfig = Services.CashServer.ServerInfo.DeliveriesScreenFilterConfig;

            // A fresh list is built so the config does not share the observable collection.
            filterConfig.SelectedOrderTypesInFilter = new List<Guid>(this.selectedInFilterOrderTypes.Select(t => t.Id));
            // True when every available courier type is selected. For example, 2 available and 1
            // selected gives false. With no courier types, 0 equals 0, so it is true.
            filterConfig.ShowAllCourierDeliveries = this.availableOrderTypes.Count(t => t.OrderServiceType == OrderServiceTypes.DeliveryByCourier) == this.selectedInFilterOrderTypes.Count(t => t.OrderServiceType == OrderServiceTypes.DeliveryByCourier);
            filterConfig.ShowAllSelfServiceDeliveries = this.availableOrderTypes.Count(t => t.OrderServiceType == OrderServiceTypes.DeliveryPickup) == this.selectedInFilterOrderTypes.Count(t => t.OrderServiceType == OrderServiceTypes.DeliveryPickup);

            Services.CashServer.SaveServerInfo();
        }

		// возвращает новые и неактивированные заявки для кухни
        public IEnumerable<IDeliveryInfoModel> GetWaitingToCookDeliveries() {
			// Matches on both the delivery status and the order status. A delivery must be new or
			// unconfirmed and in one of the four pre-cooking order statuses.
			return AllDeliveryInfos.Where(d =>
					d.Status.In(DeliveryStatus.New, DeliveryStatus.Unconfirmed)
					&& d.DeliveryOrderStatus.In(DeliveryOrderStatus.WaitingTimeToCook, DeliveryOrderStatus.Unconfirmed, DeliveryOrderStatus.TimeToCook, DeliveryOrderStatus.TimeToCookExceeded));
		}

		// возвращает все заявки, ожидающие или ежидавшие выполнения
		public IEnumerable<IDeliveryInfoModel> GetWaitingAndOnWayDeliveries() {
			// Filters on delivery status only, so the order status plays no part here.
			return AllDeliveryInfos.Where(d =>
				d.Status.In(DeliveryStatus.Waiting, DeliveryStatus.OnWay, DeliveryStatus.Delivered));
		}

		// возвращает все заявки, еще не ожидающия выполнения и не выполенные
		public IEnumerable<IDeliveryInfoModel> GetUncookedDeliveries() {
			// Compares the status by its underlying integer value, so the result depends on the
			// declaration order of the enum members.
			return AllDeliveryInfos.Where(d =>
				(int)d.DeliveryOrderStatus <= 4);
		}

        /// <summary>
        /// Bulk load of every valid delivery order from the front entities. Existing models are
        /// updated rather than duplicated.
        /// </summary>
        public void Update() {
            var orders = Services.FrontEntities.GetAll<IDeliveryOrderEntity>(order => order.IsOrderStatusValid());
            // With nothing to load, the tracking suspension and the transaction are skipped.
            if (orders.Count == 0) {
                return;
            }
            // Suspends this instance's tracking and groups the set changes into one transaction
            // while models are added, so counts and filters are not recomputed for each single
            // order.
            using (Tracker.WithoutTrackingOf(this))
            using (AllDeliveryInfos.InTransaction()) {
                orders.ForEach(order => AddOrUpdateDelivery(order));
            }
		}

		#region Caching

		/// <summary>
		/// These static callbacks are the property-changed hooks registered in the static
		/// constructor. Each one forwards to an instance method.
		/// </summary>
		private static void ShowDeliveriesForPeriodChanged_UpdateCache(DeliveriesListModel self, DpChangedEventArgs<bool> e) {
			self.ShowDeliveriesForPeriodPropertyChanged();
		}

		/// <summary>
		/// Each status toggle callback re-runs the status and type filter.
		/// </summary>
		private static void ShowUnconfirmedChanged_UpdateCache(DeliveriesListModel self, DpChangedEventArgs<bool> e) {
			self.FilterPropertyChanged();
		}

		private static void ShowNewChanged_UpdateCache(DeliveriesListModel self, DpChangedEventArgs<bool> e) {
			self.FilterPropertyChanged();
		}

		private static void ShowCookingStartedChanged_UpdateCache(DeliveriesListModel self, DpChangedEventArgs<bool> e) {
			self.FilterPropertyChanged();
		}

		private static void ShowCookingCompletedChanged_UpdateCache(DeliveriesListModel self, DpChangedEventArgs<bool> e) {
			self.FilterPropertyChanged();
		}

		private static void ShowOnWayChanged_UpdateCache(DeliveriesListModel self, DpChangedEventArgs<bool> e) {
			self.FilterPropertyChanged();
		}

		private static void ShowClosedChanged_UpdateCache(DeliveriesListModel self, DpChangedEventArgs<bool> e) {
			self.FilterPropertyChanged();
		}

		private static void ShowCancelledChanged_UpdateCache(DeliveriesListModel self, DpChangedEventArgs<bool> e) {
			self.FilterPropertyChanged();
		}

        /// <summary>
        /// Forwards search text changes to the search collection.
        /// </summary>
        private static void SelectedTimeIntervalDeliveriesFilterSearchStringChanged_UpdateCache(DeliveriesListModel self, DpChangedEventArgs<string> e)
        {
            self.SelectedTimeIntervalDeliveriesFilterSearchStringChanged();
        }
            
        #endregion
    }
}
