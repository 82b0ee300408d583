/*
 * Tracks incoming phone calls and works out what the call panel shows. Each call added through
 * AddNewCall is wrapped in a TapiCallInfoModel and stored in CurrentCalls. CurrentVisibleCalls is
 * a filtered read-only view of CurrentCalls that shows only calls in the Offering state. Every
 * change to that view renumbers the visible items and refreshes CallsCount. The panel's visibility
 * flag is computed from three boolean properties by a static dependency tracker, which the
 * constructor starts after both collections are built.
 */
using System;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;
using Brarovo.CashServer.Services.Data;
using IxteMex.Common.Ui.Core.Collections;
using IxteMex.Common.Ui.DependencyTracking;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.ObjectPaths;

namespace IxteMex.Model
{
	internal class TapiModel : DisposableModelBase<TapiModel>, ITapiModel
	{
		/// <param name="callInfo">Входящий вызов, добавляемый на экран приложения.</param>
		/// <param name="normalizedPhone">Номер звонящего кандидата для отображения.</param>
		/// <param name="displayName">Имя звонящего кандидата для отображения.</param>
		/// <exception cref="ArgumentNullException"><paramref name="callInfo"/> или <paramref name="displayName"/> is <see langword="null"/>.</exception>
		public void AddNewCall(ICallInfo callInfo, string normalizedPhone, string displayName)
		{
			// Only callInfo and displayName are checked; normalizedPhone is passed on to the
			// wrapper as it is, even when null.
			if (callInfo == null)
				throw new ArgumentNullException("callInfo");
			if (displayName == null)
				throw new ArgumentNullException("displayName");

			// The call always goes into CurrentCalls, but it shows in CurrentVisibleCalls only
			// while its state is Offering.
			CurrentCalls.Add(new TapiCallInfoModel(callInfo, normalizedPhone, displayName));
		}

		/// <param name="callInfo">Входящий вызов, удаляемый с экрана приложения.</param>
		/// <exception cref="ArgumentNullException"><paramref name="callInfo"/> is <see langword="null"/>.</exception>
		public void RemoveCall(ICallInfo callInfo)
		{
			if (callInfo == null)
				throw new ArgumentNullException("callInfo");

			// Calls are matched by CallId, not by reference, so another ICallInfo instance with
			// the same id removes the wrapper. Single throws when no stored call has that id, so
			// removing the same call twice fails. It also throws when two stored calls share the
			// id.
			var callModel = CurrentCalls.Single(x => x.SourceCall.CallId == callInfo.CallId);

			CurrentCalls.Remove(callModel);
		}

		/// <exception cref="ArgumentNullException"><paramref name="call"/> is <see langword="null"/>.</exception>
		private bool VisibleCallsFilter(ITapiCallInfoModel call)
		{
			if (call == null)
				throw new ArgumentNullException("call");

			// Calls in any other state stay in CurrentCalls but are hidden from the view and from
			// CallsCount.
			return call.SourceCall.CallState == IncomingCallState.Offering;
		}

		private void CurrentVisibleCallsOnCollectionChanged(object sender, NotifyCollectionChangedEventArgs notifyCollectionChangedEventArgs)
		{
			// This runs on every change to the filtered view: an add, a remove, or a call entering
			// or leaving the Offering state.
			UpdateItemIndexes();
		}

		private void UpdateItemIndexes()
		{
			// Index is the position within the visible view, not within CurrentCalls. For example,
			// with three visible calls, removing the first renumbers the other two to 0 and 1 and
			// sets CallsCount to 2.
			CurrentVisibleCalls.ForEach((c, index) => c.Index = index);

			CallsCount = CurrentVisibleCalls.Count;
		}

		public TapiModel()
		{
			// This must be created before the filtered view below, because the view is built on
			// top of it.
			CurrentCalls = new ObservableCollectionEx<ITapiCallInfoModel>();

			// AddDisposable ties the view's lifetime to this model. SourceCallProperty is handed
			// to the view together with the filter, which reads SourceCall.
			CurrentVisibleCalls =
				AddDisposable(
					ReadOnlyFilterCollection<ITapiCallInfoModel>.Create(CurrentCalls, VisibleCallsFilter,
					                                                    TapiCallInfoModel.SourceCallProperty));

			// Without this subscription, Index and CallsCount would keep their initial values.
			CurrentVisibleCalls.CollectionChanged += CurrentVisibleCallsOnCollectionChanged;

			// This starts the static Tracker for this instance so the panel flag follows its three
			// trigger properties.
			StartTracking(Tracker);
		}

		protected override void DisposeCore()
		{
			try
			{
				CurrentCalls.CollectionChanged -= CurrentVisibleCallsOnCollectionChanged;
			}
			catch (InvalidOperationException)
			{
				throw new ObjectDisposedException("CurrentCalls object is owned by other thread");
			}

			base.DisposeCore();
		}


		public ObservableCollectionEx<ITapiCallInfoModel> CurrentCalls
		{
			get { return (ObservableCollectionEx<ITapiCallInfoModel>) GetValue(CurrentCallsProperty); }
			// The collection is assigned only once, in the constructor; callers change its
			// contents, not the instance.
			private set { SetValue(CurrentCallsPropertyKey, value); }
		}

		/// <summary>
		/// The key is private, so only this class can set the property, while bindings still see it
		/// through CurrentCallsProperty.
		/// </summary>
		private static readonly DependencyPropertyKey CurrentCallsPropertyKey =
			DependencyPropertyHelper<TapiModel>.RegisterReadOnly(
				o => o.CurrentCalls);

		public static readonly DependencyProperty CurrentCallsProperty =
			CurrentCallsPropertyKey.DependencyProperty;


		public IReadOnlyObservableCollection<ITapiCallInfoModel> CurrentVisibleCalls
		{
			get { return (IReadOnlyObservableCollection<ITapiCallInfoModel>) GetValue(CurrentVisibleCallsProperty); }
			private set { SetValue(CurrentVisibleCallsPropertyKey, value); }
		}

		private static readonly DependencyPropertyKey CurrentVisibleCallsPropertyKey =
			DependencyPropertyHelper<TapiModel>.RegisterReadOnly(
				o => o.CurrentVisibleCalls);

		public static readonly DependencyProperty CurrentVisibleCallsProperty =
			CurrentVisibleCallsPropertyKey.DependencyProperty;


		/// <summary>
		/// This counts only visible calls and is written only by UpdateItemIndexes.
		/// </summary>
		public int CallsCount
		{
			get { return (int) GetValue(CallsCountProperty); }
			private set { SetValue(CallsCountPropertyKey, value); }
		}

		private static readonly DependencyPropertyKey CallsCountPropertyKey =
			DependencyPropertyHelper<TapiModel>.RegisterReadOnly(
				o => o.CallsCount);

		public static readonly DependencyProperty CallsCountProperty =
			CallsCountPropertyKey.DependencyProperty;


		public bool MenuExpanded
		{
			get { return (bool) GetValue(MenuExpandedProperty); }
			set { SetValue(MenuExpandedProperty, value); }
		}

		public static readonly DependencyProperty MenuExpandedProperty =
			DependencyPropertyHelper<TapiModel>.Register(
				o => o.MenuExpanded, false);


		public bool TapiEnabled
		{
			get { return (bool) GetValue(TapiEnabledProperty); }
			set { SetValue(TapiEnabledProperty, value); }
		}

		public static readonly DependencyProperty TapiEnabledProperty =
			DependencyPropertyHelper<TapiModel>.Register(
				o => o.TapiEnabled, false);

		public bool Interactive
		{
			get { return (bool) GetValue(InteractiveProperty); }
			set { SetValue(InteractiveProperty, value); }
		}

		public static readonly DependencyProperty InteractiveProperty =
			DependencyPropertyHelper<TapiModel>.Register(
				o => o.Interactive, false);


		public bool TapiAvailableOnCurrentScreen
		{
			get { return (bool) GetValue(TapiAvailableOnCurrentScreenProperty); }
			set { SetValue(TapiAvailableOnCurrentScreenProperty, value); }
		}

		public static readonly DependencyProperty TapiAvailableOnCurrentScreenProperty =
			DependencyPropertyHelper<TapiModel>.Register(
				o => o.TapiAvailableOnCurrentScreen, false);


		/// <summary>
		/// The setter is private and the property is registered read-only; the value is written by
		/// the Tracker below.
		/// </summary>
		public bool TapiPanelWithCallsVisibleOnCurrentScreen
		{
			get { return (bool)GetValue(TapiPanelWithCallsVisibleOnCurrentScreenProperty); }
			private set { SetValue(TapiPanelWithCallsVisibleOnCurrentScreenPropertyKey, value); }
		}

		private static readonly DependencyPropertyKey TapiPanelWithCallsVisibleOnCurrentScreenPropertyKey =
			DependencyPropertyHelper<TapiModel>.RegisterReadOnly(
				o => o.TapiPanelWithCallsVisibleOnCurrentScreen, false);

		public static readonly DependencyProperty TapiPanelWithCallsVisibleOnCurrentScreenProperty =
			TapiPanelWithCallsVisibleOnCurrentScreenPropertyKey.DependencyProperty;

		/// <summary>
		/// The panel is shown only when TAPI is enabled, the menu is expanded and TAPI is available
		/// on the current screen; all three properties are listed as triggers, so a
		/// change to any of them recomputes it.
		/// </summary>
		private static readonly DependenciesTracker<TapiModel> Tracker 
			= new DependenciesTracker<TapiModel>()
				.AddDependency(TapiPanelWithCallsVisibleOnCurrentScreenPropertyKey,
							   model => model.TapiEnabled && model.MenuExpanded && model.TapiAvailableOnCurrentScreen,
							   TapiEnabledProperty, 
							   MenuExpandedProperty,
							   TapiAvailableOnCurrentScreenProperty);
	}
}
