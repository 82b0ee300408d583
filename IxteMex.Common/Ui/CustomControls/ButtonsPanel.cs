/*
 * Lays out one row of buttons and moves the buttons that do not fit behind a group button, which
 * shows them in a popup. The row holds the Buttons collection followed by one
 * ToggleButtonDisableToggle per plugin button. UpdateChildren rebuilds this row into Children
 * whenever either source or the plugin button style changes. MeasureOverride decides how many
 * visible buttons fit, measures the rest to zero and stores them in remainingButtons.
 * ArrangeOverride places non-empty children left to right, and ShowPopup passes remainingButtons
 * to the view manager and replays the chosen button's action.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Markup;
using System.Windows.Threading;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Api.Buttons;
using Brarovo.Framework;
using Brarovo.Framework.Common;
using IxteMex.Common.Ui.MvcFramework;
using Application = System.Windows.Application;

namespace IxteMex.Common.Ui.CustomControls
{
	/// <summary>
	/// Buttons declared in XAML go into Buttons rather than straight into Children, because
	/// Children is rebuilt from Buttons and the plugin buttons.
	/// </summary>
	[ContentProperty(nameof(Buttons))]
	public sealed class ButtonsPanel : Panel
	{
		public static readonly DependencyProperty PluginButtonsProperty = DependencyPropertyHelper<ButtonsPanel>
			.Register(o => o.PluginButtons, null, OnPluginButtonsChanged);

		public static readonly DependencyProperty PluginToggleButtonStyleProperty = DependencyPropertyHelper<ButtonsPanel>
			.Register(o => o.PluginToggleButtonStyle, null, OnPluginToggleButtonStyleChanged);

		public static readonly DependencyProperty GroupButtonStyleProperty = DependencyPropertyHelper<ButtonsPanel>
			.Register(o => o.GroupButtonStyle, null, OnGroupButtonStyleChanged);

		public static readonly DependencyProperty PopupTitleProperty = DependencyPropertyHelper<ButtonsPanel>
			.Register(o => o.PopupTitle, (string)null);

		public static readonly DependencyProperty GroupButtonTitleProperty = DependencyPropertyHelper<ButtonsPanel>
			.Register(o => o.GroupButtonTitle, (string)null);

		/// <summary>
		/// Moves the change subscription from the old plugin collection to the new one, so a
		/// replaced collection no longer triggers rebuilds, then rebuilds at once.
		/// </summary>
		private static void OnPluginButtonsChanged(ButtonsPanel sender,
			DpChangedEventArgs<IReadOnlyObservableCollectionSlim<IPluginButton>> args)
		{
			if (args.OldValue != null)
				args.OldValue.CollectionChanged -= sender.PluginButtonsCollectionChanged;
			if (args.NewValue != null)
				args.NewValue.CollectionChanged += sender.PluginButtonsCollectionChanged;
			sender.UpdateChildren();
		}

		private static void OnPluginToggleButtonStyleChanged(ButtonsPanel sender, DpChangedEventArgs<Style> e)
		{
			sender.UpdateChildren();
		}

		private static void OnGroupButtonStyleChanged(ButtonsPanel sender, DpChangedEventArgs<Style> e)
		{
			sender.OnGroupButtonStyleChanged();
		}

		static ButtonsPanel()
		{
			DefaultStyleKeyProperty.OverrideMetadata(typeof(ButtonsPanel), new FrameworkPropertyMetadata(typeof(ButtonsPanel)));
		}

		/// <summary>
		/// It is added to Children only during a measure that overflows. Its DataContext is the
		/// panel, so bindings in its style resolve against the panel.
		/// </summary>
		private readonly Button groupButton = new Button();
		/// <summary>
		/// Built by UpdateChildren and read by MeasureOverride; remainingButtons holds the buttons
		/// cut off by the last measure and is what ShowPopup offers.
		/// </summary>
		private IReadOnlyCollection<ButtonBase> allButtons;
		private ICollection<ButtonBase> remainingButtons;

		public ObservableCollection<ButtonBase> Buttons { get; } =
			new ObservableCollection<ButtonBase>();

		public ButtonsPanel()
		{
			groupButton.DataContext = this;
			groupButton.Command = new RelayCommand(ShowPopup);
			Buttons.CollectionChanged += Buttons_CollectionChanged;
		}

		public IReadOnlyObservableCollectionSlim<IPluginButton> PluginButtons
		{
			get { return (IReadOnlyObservableCollectionSlim<IPluginButton>)GetValue(PluginButtonsProperty); }
			set { SetValue(PluginButtonsProperty, value); }
		}

		public Style PluginToggleButtonStyle
		{
			get { return (Style)GetValue(PluginToggleButtonStyleProperty); }
			set { SetValue(PluginToggleButtonStyleProperty, value); }
		}

		public Style GroupButtonStyle
		{
			get { return (Style)GetValue(GroupButtonStyleProperty); }
			set { SetValue(GroupButtonStyleProperty, value); }
		}

		public string PopupTitle
		{
			get { return (string)GetValue(PopupTitleProperty); }
			set { SetValue(PopupTitleProperty, value); }
		}

		public string GroupButtonTitle
		{
			get { return (string)GetValue(GroupButtonTitleProperty); }
			set { SetValue(GroupButtonTitleProperty, value); }
		}

		private void Buttons_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			UpdateChildren();
		}

		private void PluginButtonsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			// The rebuild is queued at background priority instead of running inside the
			// collection's change notification.
			Dispatcher.BeginInvoke(new Action(UpdateChildren), DispatcherPriority.Background);
		}

		private void UpdateChildren()
		{
			Children.Clear();
			// Plugin buttons are created anew on every rebuild, so earlier instances and their
			// state are discarded.
			allButtons = Buttons.Concat(GetPluginButtons()).ToList();
			allButtons.ForEach(b => Children.Add(b));
		}

		private void OnGroupButtonStyleChanged()
		{
			groupButton.Style = GroupButtonStyle;
		}

		private IEnumerable<ButtonBase> GetPluginButtons()
		{
			foreach (var pluginButton in PluginButtons ?? Enumerable.Empty<IPluginButton>())
				yield return new ToggleButtonDisableToggle
				{
					DataContext = pluginButton,
					Command = new RelayCommand<ToggleButtonDisableToggle>(OnPluginButtonClick),
					Style = PluginToggleButtonStyle,
				};
		}

		private void OnPluginButtonClick(ToggleButtonDisableToggle toggleButton)
		{
			Events.OnPluginButtonClick(toggleButton, (IPluginButton)toggleButton.DataContext);
		}

		protected override Size MeasureOverride(Size constraint)
		{
			if (constraint.IsEmpty)
				return default(Size);

			// The group button is removed first and added back only on overflow, so it does not
			// appear when everything fits.
			Children.Remove(groupButton);

			var remainingWidth = constraint.Width;
			var buttonsShowed = 0;
			var resultSize = new Size(0, 0);
			var availableButtons = (allButtons ?? Enumerable.Empty<ButtonBase>()).Where(b => b.Visibility == Visibility.Visible).ToList();
			// The button that pushes remainingWidth below zero is still counted in buttonsShowed,
			// and it is the first one dropped below.
			foreach (var button in availableButtons)
			{
				MeasureButton(ref resultSize, ref remainingWidth, constraint.Height, button);
				buttonsShowed++;
				if (remainingWidth < 0)
					break;
			}

			if (remainingWidth < 0)
			{
				Children.Add(groupButton);
				MeasureButton(ref resultSize, ref remainingWidth, constraint.Height, groupButton);
				// Drops buttons from the end until the group button fits. With width 300, four
				// 100-wide buttons and a 60-wide group button, remaining is -100 after four
				// buttons and -160 with the group button. Dropping two buttons brings it to 40, so
				// two buttons show, the width is 260, and two go to the popup.
				while (remainingWidth < 0 && buttonsShowed > 0)
				{
					buttonsShowed--;

					var button = availableButtons[buttonsShowed];
					// The width is read before Measure(0,0), which resets DesiredSize to zero.
					var buttonWidth = button.DesiredSize.Width;
					button.Measure(new Size(0, 0));
					remainingWidth += buttonWidth;

					resultSize =
						new Size(Math.Max(0, resultSize.Width - buttonWidth),
							Children.Cast<UIElement>().Max(b => b.DesiredSize.Height));
				}
			}

			// Buttons past buttonsShowed get a zero measure so ArrangeOverride skips them; when
			// nothing overflowed this list is empty.
			remainingButtons = availableButtons.Skip(buttonsShowed).ToList();
			foreach (var remainingButton in remainingButtons)
				remainingButton.Measure(new Size(0, 0));

			return resultSize;
		}

		private void MeasureButton(ref Size resultSize, ref double remainingWidth, double height,
			ButtonBase button)
		{
			button.Measure(new Size(double.PositiveInfinity, height));
			resultSize =
				new Size(resultSize.Width + button.DesiredSize.Width,
					Math.Max(resultSize.Height, button.DesiredSize.Height));
			remainingWidth -= button.DesiredSize.Width;
		}

		protected override Size ArrangeOverride(Size arrangeBounds)
		{
			var currentPos = 0d;
			foreach (var elem in Children.Cast<UIElement>())
				if (elem.DesiredSize.Width == 0 || elem.DesiredSize.Height == 0)
					elem.Arrange(new Rect());
				else
				{
					elem.Arrange(new Rect(currentPos, 0, elem.DesiredSize.Width, elem.DesiredSize.Height));
					currentPos += elem.RenderSize.Width;
				}

			return arrangeBounds;
		}

		private void ShowPopup()
		{
			if (remainingButtons.Count == 0)
				throw new NotSupportedException("Buttons count is 0"); // at least groupButton would be shown

			View.ViewManager.ShowButtonsPopup(
				remainingButtons.ToList(),
				buttonInfo =>
				{
					// Case order matters: ToggleButtonDisableToggle is a ToggleButton, and both
					// are ButtonBase. A plain toggle flips IsChecked with null read as checked, so
					// null becomes false, and any other button runs its OnClick.
					switch (buttonInfo)
					{
						case ToggleButtonDisableToggle togglePlugin:
							OnPluginButtonClick(togglePlugin);
							break;
						case ToggleButton toggle:
							toggle.IsChecked = !(toggle.IsChecked ?? true);
							break;
						case ButtonBase button:
							button.OnClick();
							break;
						default:
							throw new ArgumentOutOfRangeException(buttonInfo?.ToString());
					}
				},
				PopupTitle);
		}
	}

	internal static class ButtonExtensions
	{
		/// <summary>
		/// Lazily cached MethodInfo of the protected ButtonBase.OnClick, which raises Click and
		/// runs the button's command, so a popup choice acts like a real click.
		/// </summary>
		private static MethodInfo onClickMethod;

		private static MethodInfo OnClickMethod
		{
			get
			{
				if (onClickMethod == null)
					onClickMethod = typeof(ButtonBase).GetMethod("OnClick", BindingFlags.NonPublic | BindingFlags.Instance);
				return onClickMethod;
			}
		}

		public static void OnClick(this ButtonBase button)
		{
			OnClickMethod.Invoke(button, null);
		}
	}
}
