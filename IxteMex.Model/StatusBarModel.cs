/*
 * Keeps a status-bar item collection in step with Services.StatusBar.Changes. Each emitted batch
 * is handled on the UI dispatcher, ordered by Rank and passed to statuses.Set. Consumers see only
 * the read-only view. The background brush is a separate, freely settable dependency property.
 */
using System;
using System.Linq;
using System.Reactive.Linq;
using System.Windows;
using System.Windows.Media;
using Brarovo.CashServer.Services;
using IxteMex.Common.Ui.Core.Collections;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;
using Brarovo.Framework.Common;

namespace IxteMex.Model
{
	internal sealed class StatusBarModel : DisposableModelBase<StatusBarModel>, IStatusBarModel
	{
		private readonly ObservableCollectionEx<StatusBarItemState> statuses;

		public static readonly DependencyProperty TopBarPanelBrushProperty = Register(
			(StatusBarModel o) => o.TopBarPanelBrush);

		public IReadOnlyObservableCollection<StatusBarItemState> Statuses => statuses.ReadOnlyView;

		public StatusBarModel()
		{
			statuses = new ObservableCollectionEx<StatusBarItemState>();

			// The subscription is registered with AddDisposable, and the Where filter drops
			// batches that the dispatcher delivers after the model has been disposed.
			AddDisposable(Services.StatusBar.Changes
				.ObserveOn(UiDispatcher.DispatcherScheduler)
				.Where(_ => !IsDisposed)
				.Subscribe(newMessages => statuses.Set(newMessages.OrderBy(s => s.Rank))));
		}

		/// <summary>
		/// Фон статус-бара
		/// </summary>
		public Brush TopBarPanelBrush
		{
			get { return (Brush) GetValue(TopBarPanelBrushProperty); }
			set { SetValue(TopBarPanelBrushProperty, value); }
		}
	}
}
