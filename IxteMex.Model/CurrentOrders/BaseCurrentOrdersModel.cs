/*
 * Serves as the base model for the current-orders screen. It publishes read-only dependency
 * properties for which order tabs the current user may open, a count for each tab, and the search
 * state. One static tracker, built once in the static constructor, maps each read-only key to a
 * function of user permissions, the shared order collections, the search string or the
 * preliminary-screen flag. Each instance starts that tracker in its constructor. The constructor
 * also wires two Rx subscriptions marshalled to the UI dispatcher: one keeps the preliminary order
 * count current and the other switches the preliminary screen on. Search text changes are
 * forwarded to the subclass through SetSearchString.
 */
namespace IxteMex.Model.CurrentOrders
{
	using System;
	using System.Linq.Expressions;
	using System.Reactive;
	using System.Reactive.Linq;
	using System.Windows;
	using Brarovo.CashServer.Services.Data.PreliminaryOrders;
	using Brarovo.CashServer.Services.Extensions;
	using Brarovo.Data;
	using Brarovo.Framework;
	using Brarovo.Framework.Common;
	using Brarovo.Framework.Common.ObjectPaths;
	using IxteMex.Common.Ui.DependencyTracking;
	using IxteMex.Common.Ui.MvcFramework;
	using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.CurrentOrders;
	using Brarovo.CashServer.Services.Data;
	using Brarovo.CashServer.Services;

	internal abstract class BaseCurrentOrdersModel : DisposableModelBase<BaseCurrentOrdersModel>, IBaseCurrentOrdersModel
	{
		/// <summary>
		/// Shared by all instances. It is built once in the static constructor and started for each
		/// instance by StartTracking.
		/// </summary>
		private static readonly DependenciesTracker<BaseCurrentOrdersModel> Tracker;

		public static readonly DependencyProperty CanViewOpenOrdersProperty;

		public static readonly DependencyProperty CanViewClosedOrdersProperty;

		public static readonly DependencyProperty CanViewPreliminaryOrdersProperty;

		public static readonly DependencyProperty CanViewDocumentsProperty;

		public static readonly DependencyProperty HintTextProperty;

		public static readonly DependencyProperty SearchStringProperty;

		public static readonly DependencyProperty IsSearchStringEmptyProperty;

		public static readonly DependencyProperty IsSearchResultEmptyProperty;

		public static readonly DependencyProperty OpenOrdersCountProperty;

		public static readonly DependencyProperty ClosedOrdersCountProperty;

		public static readonly DependencyProperty DocumentsCountProperty;

		public static readonly DependencyProperty PreliminaryOrdersCountProperty;

		private static readonly DependencyPropertyKey CanViewOpenOrdersPropertyKey;

		private static readonly DependencyPropertyKey CanViewClosedOrdersPropertyKey;

		private static readonly DependencyPropertyKey CanViewPreliminaryOrdersPropertyKey;

		private static readonly DependencyPropertyKey CanViewDocumentsPropertyKey;

		/// <summary>
		/// This key and IsSearchResultEmptyPropertyKey are protected, unlike most keys here,
		/// because no tracker dependency sets HintText or IsSearchResultEmpty; only subclasses can
		/// set them.
		/// </summary>
		protected static readonly DependencyPropertyKey HintTextPropertyKey;

		private static readonly DependencyPropertyKey IsSearchStringEmptyPropertyKey;

		protected static readonly DependencyPropertyKey IsSearchResultEmptyPropertyKey;

		private static readonly DependencyPropertyKey OpenOrdersCountPropertyKey;

		private static readonly DependencyPropertyKey ClosedOrdersCountPropertyKey;

		private static readonly DependencyPropertyKey DocumentsCountPropertyKey;

		private static readonly DependencyPropertyKey PreliminaryOrdersCountPropertyKey;

		/// <summary>
		/// A private read-write property with default false. Its only setter in this code is the
		/// screen-enabled subscription in the constructor, and it feeds CanViewPreliminaryOrders.
		/// </summary>
		private static readonly DependencyProperty IsPreliminaryOrdersScreenEnabledProperty;

		public bool CanViewOpenOrders
		{
			get { return (bool)GetValue(CanViewOpenOrdersProperty); }
		}

		public bool CanViewClosedOrders
		{
			get { return (bool)GetValue(CanViewClosedOrdersProperty); }
		}

		public bool CanViewPreliminaryOrders
		{
			get { return (bool)GetValue(CanViewPreliminaryOrdersProperty); }
		}

		public bool CanViewDocuments
		{
			get { return (bool)GetValue(CanViewDocumentsProperty); }
		}

		public string HintText
		{
			get { return (string)GetValue(HintTextProperty); }
		}

		/// <summary>
		/// This is the only public setter. Each change runs SearchStringChanged through the
		/// registration callback, and IsSearchStringEmpty lists SearchStringProperty as its source.
		/// </summary>
		public string SearchString
		{
			get { return (string)GetValue(SearchStringProperty); }
			set { SetValue(SearchStringProperty, value); }
		}

		public bool IsSearchStringEmpty
		{
			get { return (bool)GetValue(IsSearchStringEmptyProperty); }
		}

		public bool IsSearchResultEmpty
		{
			get { return (bool)GetValue(IsSearchResultEmptyProperty); }
		}

		public int OpenOrdersCount
		{
			get { return (int)GetValue(OpenOrdersCountProperty); }
		}

		public int ClosedOrdersCount
		{
			get { return (int)GetValue(ClosedOrdersCountProperty); }
		}

		public int DocumentsCount
		{
			get { return (int)GetValue(DocumentsCountProperty); }
		}

		public int PreliminaryOrdersCount
		{
			get { return (int)GetValue(PreliminaryOrdersCountProperty); }
			// Has no tracker dependency; it is set by the constructor's subscription or by
			// subclasses.
			protected set { SetValue(PreliminaryOrdersCountPropertyKey, value); }
		}

		private bool IsPreliminaryOrdersScreenEnabled
		{
			get { return (bool)GetValue(IsPreliminaryOrdersScreenEnabledProperty); }
			set { SetValue(IsPreliminaryOrdersScreenEnabledProperty, value); }
		}

		static BaseCurrentOrdersModel()
		{
			// Every key is assigned before Tracker is built below, because AddDependency receives
			// the values of the key fields and would get null for any field not yet assigned.
			CanViewOpenOrdersPropertyKey = RegisterReadOnly(o => o.CanViewOpenOrders);
			CanViewOpenOrdersProperty = CanViewOpenOrdersPropertyKey.DependencyProperty;

			CanViewClosedOrdersPropertyKey = RegisterReadOnly(o => o.CanViewClosedOrders);
			CanViewClosedOrdersProperty = CanViewClosedOrdersPropertyKey.DependencyProperty;

			CanViewPreliminaryOrdersPropertyKey = RegisterReadOnly(o => o.CanViewPreliminaryOrders);
			CanViewPreliminaryOrdersProperty = CanViewPreliminaryOrdersPropertyKey.DependencyProperty;

			CanViewDocumentsPropertyKey = RegisterReadOnly(o => o.CanViewDocuments);
			CanViewDocumentsProperty = CanViewDocumentsPropertyKey.DependencyProperty;

			HintTextPropertyKey = RegisterReadOnly(o => o.HintText);
			HintTextProperty = HintTextPropertyKey.DependencyProperty;

			SearchStringProperty = Register(o => o.SearchString,
				(self, e) => self.SearchStringChanged());

			IsSearchStringEmptyPropertyKey = RegisterReadOnly(o => o.IsSearchStringEmpty);
			IsSearchStringEmptyProperty = IsSearchStringEmptyPropertyKey.DependencyProperty;

			IsSearchResultEmptyPropertyKey = RegisterReadOnly(o => o.IsSearchResultEmpty);
			IsSearchResultEmptyProperty = IsSearchResultEmptyPropertyKey.DependencyProperty;

			OpenOrdersCountPropertyKey = RegisterReadOnly(o => o.OpenOrdersCount);
			OpenOrdersCountProperty = OpenOrdersCountPropertyKey.DependencyProperty;

			ClosedOrdersCountPropertyKey = RegisterReadOnly(o => o.ClosedOrdersCount);
			ClosedOrdersCountProperty = ClosedOrdersCountPropertyKey.DependencyProperty;

			DocumentsCountPropertyKey = RegisterReadOnly(o => o.DocumentsCount);
			DocumentsCountProperty = DocumentsCountPropertyKey.DependencyProperty;

			PreliminaryOrdersCountPropertyKey = RegisterReadOnly(o => o.PreliminaryOrdersCount);
			PreliminaryOrdersCountProperty = PreliminaryOrdersCountPropertyKey.DependencyProperty;

			IsPreliminaryOrdersScreenEnabledProperty = Register(o => o.IsPreliminaryOrdersScreenEnabled, false);

			// Every permission-based flag below lists this path as its source.
			var userPermissionsPath = ObjectPath.Create<BaseCurrentOrdersModel>(_ => ModelFactory.ActiveSession.CurrentUserPermissions);
			// Holding any one of these permissions is enough. For example, a user with only
			// CAN_AUTH_PAYMENT gets CanViewOpenOrders true.
			var permissionsThatAllowToViewOpenOrders = new[]
			{
				Permission.CAN_HAVE_ORDERS,
				Permission.CAN_ACCESS_OTHERS_TABLES,
				Permission.CAN_AUTH_PAYMENT
			};

			// Each entry pairs a read-only key with a function that computes its value and the
			// paths or properties it depends on. A null CurrentUser makes every permission flag
			// false. CanViewPreliminaryOrders needs the same permissions as open orders plus
			// IsPreliminaryOrdersScreenEnabled, so it stays false until the screen-enabled
			// observable emits. The three counts read Count from the shared order collections, and
			// IsSearchStringEmpty is true for both null and "".
			Tracker = new DependenciesTracker<BaseCurrentOrdersModel>()
				.AddDependency(CanViewOpenOrdersPropertyKey,
					_ => CurrentUser != null && CurrentUser.AllowedAny(permissionsThatAllowToViewOpenOrders),
					userPermissionsPath)
				.AddDependency(CanViewClosedOrdersPropertyKey,
					_ => CurrentUser != null && CurrentUser.Allowed(Permission.CAN_VIEW_CLOSED_ORDERS),
					userPermissionsPath)
				.AddDependency(CanViewPreliminaryOrdersPropertyKey,
					m => m.IsPreliminaryOrdersScreenEnabled &&  CurrentUser != null && CurrentUser.AllowedAny(permissionsThatAllowToViewOpenOrders),
					userPermissionsPath, IsPreliminaryOrdersScreenEnabledProperty)
				.AddDependency(CanViewDocumentsPropertyKey, _ => CurrentUser != null && CurrentUser.AllowedAny(Services.Documents.GetAllDocumentActionPermissions()),
					userPermissionsPath)
				.AddDependency(OpenOrdersCountPropertyKey, m => ModelFactory.AllOrders.CurrentUserVisibleOrders.Count,
					ObjectPath.Create<BaseCurrentOrdersModel>(m => ModelFactory.AllOrders.CurrentUserVisibleOrders))
				.AddDependency(ClosedOrdersCountPropertyKey, m => ModelFactory.AllOrders.CurrentClosedOrders.Count,
					ObjectPath.Create<BaseCurrentOrdersModel>(m => ModelFactory.AllOrders.CurrentClosedOrders))
				.AddDependency(DocumentsCountPropertyKey, m => ModelFactory.AllOrders.CurrentUserVisibleDocuments.Count,
					ObjectPath.Create<BaseCurrentOrdersModel>(m => ModelFactory.AllOrders.CurrentUserVisibleDocuments))
				.AddDependency(IsSearchStringEmptyPropertyKey, m => string.IsNullOrEmpty(m.SearchString), SearchStringProperty)
				;
		}

		/// <summary>
		/// countPreliminaryOrders decides whether this instance loads and follows the preliminary
		/// order count; when it is false, setting PreliminaryOrdersCount is left to subclasses.
		/// </summary>
		protected BaseCurrentOrdersModel(bool countPreliminaryOrders)
		{
			//Список предварительных счетов обычно слишком большой для того, чтобы загружать его каждый раз при открытии вкладки текущих счетов.
			// Поэтому будем загружать их только при открытии вкладки предварительных счетов и обновлять счетчик только после этого.
			// После первого открытия вкладки будем отслеживать добавление/удаление предварительных счетов, чтоб обновлять счетчик
			if (countPreliminaryOrders)
			{
				// Every preliminary-order change triggers a full recount of the non-deleted
				// entries. DistinctUntilChanged drops repeated counts, so 5 followed by 5 sets the
				// property once. ObserveOn moves the write onto the UI dispatcher, the thread a
				// WPF dependency object must be set on.
				AddDisposable(FrontEntityChanged<IPreliminaryOrder>.Observable
					.Select(_ => Services.FrontEntities.GetAll<IPreliminaryOrder>(o => !o.Deleted).Count)
					.DistinctUntilChanged()
					.ObserveOn(UiDispatcher.DispatcherScheduler)
					.Subscribe(count => PreliminaryOrdersCount = count)
				);
				// The first count is read after subscribing, so a change that arrives after this
				// read still reaches the property through the subscription.
				PreliminaryOrdersCount =
						Services.FrontEntities.GetAll<IPreliminaryOrder>(o => !o.Deleted).Count;
			}

			// Any emission sets the flag to true, and nothing in this code sets it back to false.
			AddDisposable(Services.PreliminaryOrders.PreliminaryOrdersScreenEnabledObservable
				.ObserveOn(UiDispatcher.DispatcherScheduler)
				.Subscribe(_ => IsPreliminaryOrdersScreenEnabled = true)
			);

			StartTracking(Tracker);
		}

		private void SearchStringChanged()
		{
			SetSearchString(SearchString);
		}

		/// <summary>
		/// Called with the new value on every SearchString change, including a change to null or
		/// empty text.
		/// </summary>
		protected abstract void SetSearchString(string searchString);
	}
}
