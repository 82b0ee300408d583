/*
 * Plays a storyboard on the attached element at attach time when the most recent TrackingProperty
 * change set true and the cash server config enables course blink. The flag is static, so every
 * instance shares it.
 */
namespace IxteMex.Common.Ui.Resources {
	using Brarovo.CashServer.Services;
	using System.Windows;
	using System.Windows.Interactivity;
	using System.Windows.Media.Animation;

	public sealed class WaiterStartedCookingAnimationBehaviorKDS : Behavior<FrameworkElement> {

		public static readonly DependencyProperty TrackingPropertyProperty =
			DependencyProperty.Register("TrackingProperty",
				typeof(object),
				typeof(WaiterStartedCookingAnimationBehaviorKDS),
				new PropertyMetadata(null, OnPropertyChanged));

		/// <summary>
		/// Shared by all instances: a TrackingProperty change on any one of them overwrites it.
		/// </summary>
		static bool needsAnimation;

		static void OnPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
			// The new value must be a bool, since the unboxing cast accepts nothing else.
			needsAnimation = (bool)e.NewValue;
			needsAnimation = needsAnimation && ServiceFactory.Instance.Config.CashServerConfig.EnableCourseBlink;
		}

		public object TrackingProperty {
			get { return GetValue(TrackingPropertyProperty); }
			set { SetValue(TrackingPropertyProperty, value); }
		}

		protected override void OnAttached() {
			base.OnAttached();

			// Read only at attach time, so later TrackingProperty changes do not start the
			// animation.
			if (needsAnimation) {
				StartAnimation();
			}
		}

		public static readonly DependencyProperty StoryboardProperty =
			DependencyProperty.Register("Storyboard",
			typeof(Storyboard),
			typeof(WaiterStartedCookingAnimationBehaviorKDS),
			new PropertyMetadata(null));

		public Storyboard Storyboard {
			get { return (Storyboard)GetValue(StoryboardProperty); }
			set { SetValue(StoryboardProperty, value); }
		}

		void StartAnimation() {
			if (AssociatedObject == null)
				return;

			// Storyboard is expected to be set before the behavior attaches.
			Storyboard.Begin();
		}
	}
}
