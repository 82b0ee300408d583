/*
 * Shows one tooltip popup each time Events raises ShowTooltip. The model is stored, the popup is
 * placed under the element that asked for it, and a timed animation makes it visible and then ends
 * by itself. A mouse press anywhere other than that element hides it early. The view binds to
 * itself, so its XAML reads Model and ConnectedFrameworkElement.
 */
using System;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using Brarovo.Framework.Common;
using IxteMex.Common.Core;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;
#nullable disable

namespace IxteMex.Views;

public sealed partial class TooltipView
{
	/// <summary>
	/// Element the current tooltip belongs to; used both to place the popup and to ignore presses
	/// on that element.
	/// </summary>
	private FrameworkElement sender;

	public static readonly DependencyProperty ModelProperty = DependencyProperty.Register(
		"Model",
		typeof(ITooltipModel),
		typeof(TooltipView),
		new UIPropertyMetadata((object)null));

	public static readonly DependencyProperty ConnectedFrameworkElementProperty = DependencyProperty.Register(
		"ConnectedFrameworkElement",
		typeof(FrameworkElement),
		typeof(TooltipView),
		new UIPropertyMetadata((object)null));

	public ITooltipModel Model
	{
		get{ return (ITooltipModel)GetValue(ModelProperty); }
		set{ SetValue(ModelProperty, value); }
	}

	public FrameworkElement ConnectedFrameworkElement
	{
		get{ return (FrameworkElement)GetValue(ConnectedFrameworkElementProperty);}
		set{ SetValue(ConnectedFrameworkElementProperty, value);}
	}

	public TooltipView()
	{
		InitializeComponent();
		DataContext = this;
		Events.ShowTooltip += new EventHandler<ModelEventArgs<ITooltipModel>>(Events_OnShowTooltip);
	}

	public void OnExternalMouseDown(MouseButtonEventArgs e)
	{
		FrameworkElement frameworkElement = e.OriginalSource as FrameworkElement;
		// Only the pressed element itself is compared, so a press on a child of sender counts as
		// outside and hides the tooltip.
		if (frameworkElement != null && frameworkElement == sender)
		{
			return;
		}
		Hide();
	}

	protected override void DisposeCore()
	{
		// Removing a new delegate for the same method and instance drops the one added in the
		// constructor, so the view stops receiving tooltips.
		Events.ShowTooltip -= new EventHandler<ModelEventArgs<ITooltipModel>>(Events_OnShowTooltip);
		base.DisposeCore();
	}

	private void Show(FrameworkElement element)
	{
		// Set before the early return, so a request while the popup is already showing still
		// changes which element presses are ignored for, without moving the popup.
		sender = element;
		if (popup.Visibility == Visibility.Visible || sender == null)
		{
			return;
		}
		DependencyObject parent = VisualTreeHelper.GetParent(this);
		Rect layoutSlot = LayoutInformation.GetLayoutSlot(sender);
		double bottom = layoutSlot.Top + layoutSlot.Height;
		FrameworkElement frameworkElement = (FrameworkElement)VisualTreeHelper.GetParent(sender);
		if (frameworkElement == null)
		{
			return;
		}
		double right = layoutSlot.Left + layoutSlot.Width;
		// Adds each ancestor's slot offset until reaching this view's parent, giving sender's
		// bottom and right edges in that parent's coordinates. For example, sender Top 10 and
		// Height 30 inside a panel at Top 100 gives bottom 140. If the chain ends before that
		// parent, nothing is shown.
		while (frameworkElement != parent)
		{
			if (frameworkElement == null)
			{
				return;
			}
			layoutSlot = LayoutInformation.GetLayoutSlot(frameworkElement);
			bottom += layoutSlot.Top;
			right += layoutSlot.Left;
			frameworkElement = (FrameworkElement)VisualTreeHelper.GetParent(frameworkElement);
		}
		// With a connected element, the popup sits against the right side 13 units in; otherwise
		// its left edge is placed at sender's right edge. Only the vertical offset is rounded.
		if (ConnectedFrameworkElement != null)
		{
			popup.HorizontalAlignment = HorizontalAlignment.Right;
			popup.Margin = new Thickness(0.0, DoubleUtil.Round(bottom), 13.0, 0.0);
		}
		else
		{
			popup.HorizontalAlignment = HorizontalAlignment.Left;
			popup.Margin = new Thickness(right, DoubleUtil.Round(bottom), 0.0, 0.0);
		}
		MakeVisible();
	}

	private void Hide()
	{
		// Removing the animation drops the Visible value it holds, so the popup returns to its
		// base visibility at once.
		popup.BeginAnimation(UIElement.VisibilityProperty, null);
	}

	private void MakeVisible()
	{
		// The Visible key frame at time zero holds for TooltipVisibilityDuration. With
		// FillBehavior.Stop the value is released afterwards, which hides the popup without a
		// timer.
		ObjectAnimationUsingKeyFrames objectAnimationUsingKeyFrames = new ObjectAnimationUsingKeyFrames
		{
			FillBehavior = FillBehavior.Stop,
			RepeatBehavior = new RepeatBehavior(1.0),
			Duration = new Duration(CommonConstants.TooltipVisibilityDuration)
		};
		DiscreteObjectKeyFrame discreteObjectKeyFrame = new DiscreteObjectKeyFrame(Visibility.Visible)
		{
			KeyTime = KeyTime.FromTimeSpan(new TimeSpan(0, 0, 0, 0))
		};
		objectAnimationUsingKeyFrames.KeyFrames.Add(discreteObjectKeyFrame);
		popup.BeginAnimation(UIElement.VisibilityProperty, objectAnimationUsingKeyFrames);
	}

	private void Events_OnShowTooltip(object sender, ModelEventArgs<ITooltipModel> e)
	{
		Model = e.Model;
		Show(e.Model.Sender);
	}
}
