/*
 * Code-behind for an order-editing view whose top bar state is a dependency property that two
 * click handlers set true or false. Every preview mouse-down raises the hide-dish-prices event
 * unless the pointer is over the price or count button. The press then goes to the tooltip before
 * normal handling.
 */
using System.Windows;
using System.Windows.Input;
using IxteMex.Common.Ui.MvcFramework;
using Brarovo.Framework.Common;

namespace IxteMex.Views
{
	public sealed partial class OrderEditFastFoodView : View
	{
		public bool TopBarExpanded
		{
			get
			{
				return (bool)base.GetValue(OrderEditFastFoodView.TopBarExpandedProperty);
			}
			set
			{
				base.SetValue(OrderEditFastFoodView.TopBarExpandedProperty, value);
			}
		}

		public OrderEditFastFoodView()
		{
			this.InitializeComponent();
		}


		protected override void OnPreviewMouseDown(MouseButtonEventArgs e)
		{
			if (!this.btnShowPrices.IsMouseOver && !this.btnSetCount.IsMouseOver)
			{
				Events.OnHideDishPricesAndStopListButton(this);
			}
			this.tooltip.OnExternalMouseDown(e);
			base.OnPreviewMouseDown(e);
		}

		private void btnExpandTopBar_Click(object sender, RoutedEventArgs e)
		{
			this.TopBarExpanded = true;
		}

		private void btnCollapseTopBar_Click(object sender, RoutedEventArgs e)
		{
			this.TopBarExpanded = false;
		}

		/// <summary>
		/// The default of false means TopBarExpanded reads false until the expand button is
		/// clicked.
		/// </summary>
		public static readonly DependencyProperty TopBarExpandedProperty = DependencyPropertyHelper<OrderEditFastFoodView>.Register((OrderEditFastFoodView o) => o.TopBarExpanded, false);
	}
}
