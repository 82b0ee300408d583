/*
 * Builds the result list for an order-number search by joining locally held closed orders with
 * past orders from the server into one Items list, closed orders first. A null past-orders source
 * stays null instead of becoming empty, and that null selects the summary text format. Outside
 * selection mode the first item is preselected. SelectedItem is backed by a dependency property,
 * so bound views see its changes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.Framework.Common;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;
using IxteMex.Localization.Resources;
using System.Windows;

namespace IxteMex.Model
{
	/// <summary>
	/// Модель предыдущих заказов.
	/// </summary>
	internal sealed class PastOrdersModel : DisposableModelBase<PastOrdersModel>, IPastOrdersModel
	{
		#region Properties

		/// <summary>
		/// Registered through the base-class helper with a null default, which is what SelectedItem
		/// reads and writes.
		/// </summary>
		public static readonly DependencyProperty SelectedItemProperty =
			Register(o => o.SelectedItem, (IClosedOrderBaseModel)null);

		/// <summary>
		/// Сводка результатов поиска.
		/// </summary>
		public string SearchResultSummary { get; }

		/// <summary>
		/// Номер, по которому осуществлялся поиск заказа.
		/// </summary>
		public int SearchNumber { get; }

		public IReadOnlyList<IClosedOrderBaseModel> Items { get; }

		/// <summary>
		/// Выбранный заказ.
		/// </summary>
		public IClosedOrderBaseModel SelectedItem
		{
			get { return (IClosedOrderBaseModel)GetValue(SelectedItemProperty); }
			set { SetValue(SelectedItemProperty, value); }
		}

		/// <summary>
		/// Отображать в режиме выбора заказа.
		/// </summary>
		public bool SelectionMode { get; }
		#endregion

		internal PastOrdersModel(
			int searchNumber,
			IEnumerable<IClosedOrderInfoModel> closedOrdersSource,
			IEnumerable<IPastOrderModel> pastOrdersSource,
			bool selectionMode)
		{
			if (closedOrdersSource == null)
				throw new ArgumentNullException("closedOrdersSource");

			// Each source is materialized once because it is used twice, for Items and for the
			// summary counts.
			var closedOrders = closedOrdersSource.ToList();
			IReadOnlyCollection<IPastOrderModel> pastOrders = pastOrdersSource?.ToList();
			SearchNumber = searchNumber;

			Items = closedOrders.Concat<IClosedOrderBaseModel>(pastOrders ?? Array.Empty<IPastOrderModel>()).ToList();

			SelectionMode = selectionMode;
			if (!SelectionMode)
			{
				// FirstOrDefault leaves the selection null when the search found nothing.
				SelectedItem = Items.FirstOrDefault();
			}

			SearchResultSummary = CalculateSummaryText(searchNumber, closedOrders, pastOrders);
		}

		private static string CalculateSummaryText(int searchNumber,
			IReadOnlyCollection<IClosedOrderInfoModel> closedOrders,
			IReadOnlyCollection<IPastOrderModel> pastOrders)
		{
			// Branch order matters: a null past-orders list takes this branch even when
			// closedOrders is empty, giving the local-only format with a count of 0. Each format
			// receives the search number, a "found" word form, the count and an "order" word form
			// picked for that count. The combined format adds the past-order count and its word
			// form.
			if (pastOrders == null)
			{
				return string.Format(PastOrdersLocalResources.SearchResultSummaryHasLocalNoConnectionTextFormat,
					searchNumber,
					closedOrders.Count.SelectWordFormAccordingToCount(
						CommonUILocalResources.FoundWordPluralForms),
					closedOrders.Count,
					closedOrders.Count.SelectWordFormAccordingToCount(
						CommonUILocalResources.OrderWordPluralForms));
			}
			// Reached only with a non-null past list; with no local results, only the server-side
			// count is reported.
			if (closedOrders.IsEmpty())
			{
				return string.Format(PastOrdersLocalResources.SearchResultSummaryNoLocalHasRemoteTextFormat,
					searchNumber,
					pastOrders.Count.SelectWordFormAccordingToCount(
						CommonUILocalResources.FoundWordPluralForms),
					pastOrders.Count,
					pastOrders.Count.SelectWordFormAccordingToCount(
						CommonUILocalResources.OrderWordPluralForms));
			}
			return string.Format(PastOrdersLocalResources.SearchResultSummaryTextFormat,
				searchNumber,
				closedOrders.Count.SelectWordFormAccordingToCount(
					CommonUILocalResources.FoundWordPluralForms),
				closedOrders.Count,
				closedOrders.Count.SelectWordFormAccordingToCount(CommonUILocalResources.OrderWordPluralForms),
				pastOrders.Count,
				pastOrders.Count.SelectWordFormAccordingToCount(CommonUILocalResources.OrderWordPluralForms));
		}
	}
}
