/*
 * Provides a base WPF control for editing a time as hours and minutes, one digit at a time. Numpad
 * digits come in through a class-level command binding and go to TrySetDigit. TrySetDigit writes
 * the digit at the position named by CurrentDigit, moves CurrentDigit to the next enum value and,
 * after the low minute digit, raises EndDigitEnter. Hours are coerced into 0..MaxHours-1 and
 * coerced again whenever MaxHours changes, while Minutes must pass a 0..59 validation. Subclasses
 * react to value changes by overriding OnHoursChanged and OnMinutesChanged.
 */
using System;
using System.Windows;
using System.Windows.Input;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.TimeManagement;

namespace IxteMex.Common.Ui.CustomControls
{
	public abstract class BaseTimeEditor : ControlBase
	{
		protected const int MinuteStep = 5;
		protected const int HourStep = 1;
		
		#region Static constructor
		/// <summary>
		/// Registers every dependency property, command and routed event of the class before any
		/// instance exists. Only the numpad command gets a class binding here, so that command
		/// reaches TrySetDigit on whichever editor it is routed to.
		/// </summary>
		static BaseTimeEditor()
		{
			NumpadDigitPressedCommand =
				new RoutedUICommand(
					GetCommandName(() => NumpadDigitPressedCommand),
					GetCommandName(() => NumpadDigitPressedCommand),
					typeof(BaseTimeEditor));
			HourUpArrowPressedCommand =
				new RoutedUICommand(
					GetCommandName(() => HourUpArrowPressedCommand),
					GetCommandName(() => HourUpArrowPressedCommand),
					typeof(BaseTimeEditor));
			HourDownArrowPressedCommand =
				new RoutedUICommand(
					GetCommandName(() => HourDownArrowPressedCommand),
					GetCommandName(() => HourDownArrowPressedCommand),
					typeof(BaseTimeEditor));
			MinuteUpArrowPressedCommand =
				new RoutedUICommand(
					GetCommandName(() => MinuteUpArrowPressedCommand),
					GetCommandName(() => MinuteUpArrowPressedCommand),
					typeof(BaseTimeEditor));
			MinuteDownArrowPressedCommand =
				new RoutedUICommand(
					GetCommandName(() => MinuteDownArrowPressedCommand),
					GetCommandName(() => MinuteDownArrowPressedCommand),
					typeof(BaseTimeEditor));

			// Minutes has no coercion: a value outside 0..59 fails ValidateMinutesValueCallback,
			// and WPF rejects the assignment with an ArgumentException instead of clamping it.
			MinutesProperty = DependencyProperty.Register("Minutes", typeof(int), typeof(BaseTimeEditor),
				new FrameworkPropertyMetadata(0, OnMinutesPropertyChanged),
				ValidateMinutesValueCallback
				);
			// Hours are clamped instead of rejected: OnCoerceHoursValue maps any int into
			// 0..MaxHours-1, so with MaxHours 24 a value of 30 becomes 23 and -2 becomes 0.
			HoursProperty = DependencyProperty.Register("Hours", typeof(int), typeof(BaseTimeEditor),
				new FrameworkPropertyMetadata(0, OnHoursPropertyChanged, OnCoerceHoursValue)
				);
			CurrentDigitProperty = DependencyProperty.Register("CurrentDigit",
				typeof(HourMinuteDigit), typeof(BaseTimeEditor),
				new FrameworkPropertyMetadata(HourMinuteDigit.NotSelected));
			// MaxHours defaults to 24 and must stay within 24..100; each accepted change coerces
			// Hours again.
			MaxHoursProperty = DependencyProperty.Register("MaxHours", typeof(int), typeof(BaseTimeEditor),
				new FrameworkPropertyMetadata(24, OnMaxHoursPropertyChanged),
				ValidateMaxHoursValueCallback
				);
			ArrowsVisibleProperty = DependencyProperty.Register("ArrowsVisible", typeof(bool), typeof(BaseTimeEditor),
				new FrameworkPropertyMetadata(false));
			FooterTextProperty = DependencyProperty.Register("FooterText", typeof(string), typeof(BaseTimeEditor),
				new UIPropertyMetadata(null));
			TitleProperty = DependencyProperty.Register("Title", typeof(string), typeof(BaseTimeEditor),
				new UIPropertyMetadata(null));
			AutoCycleProperty = DependencyProperty.Register("AutoCycle", typeof(bool), typeof(BaseTimeEditor),
				new UIPropertyMetadata(false));
			FooterVisibleProperty = DependencyProperty.Register("FooterVisible", typeof(bool), typeof(BaseTimeEditor),
				new FrameworkPropertyMetadata(true));
			// Direct routing means EndDigitEnter reaches only handlers on the editor itself.
			EndDigitEnterEvent = EventManager.RegisterRoutedEvent(GetEventName(() => EndDigitEnterEvent), RoutingStrategy.Direct,
				typeof(RoutedEventHandler), typeof(BaseTimeEditor));

			var numpadCommandBinding =
				new CommandBinding(
					NumpadDigitPressedCommand,
					NumpadDigitPressedCommandBindingExecuted);
			CommandManager.RegisterClassCommandBinding(typeof(BaseTimeEditor), numpadCommandBinding);
		}
		
		/// <summary>
		/// The command parameter goes through Convert.ToInt32, so a string such as "7" or a boxed
		/// number both work; a result outside 0..9 makes TrySetDigit throw.
		/// </summary>
		private static void NumpadDigitPressedCommandBindingExecuted(object sender,
			ExecutedRoutedEventArgs e)
		{
			((BaseTimeEditor)sender).TrySetDigit(Convert.ToInt32(e.Parameter));
		}
		/// <summary>
		/// Applies one typed digit at the CurrentDigit position and advances the position only when
		/// the digit is accepted. A rejected digit leaves both the value and the position
		/// unchanged.
		/// </summary>
		public void TrySetDigit(int digit)
		{
			// В этот метод должны передаваться цифры из диапазона 0-9
			if (digit < 0 || digit > 9)
				throw new ArgumentOutOfRangeException("digit");

			// Редактирование разрешено, только если текущая цифра выбрана
			if (CurrentDigit == HourMinuteDigit.NotSelected)
				return;

			switch (CurrentDigit)
			{
				case HourMinuteDigit.MinuteLo: // Вводится правая (вторая) цифра минут
					// Надо просто обнулить последнюю цифру и записать вместо неё digit
					Minutes = (Minutes / 10) * 10 + digit;
					CurrentDigit = GetNextDigit(CurrentDigit);
					// Only the low minute digit completes the entry, so only this case raises
					// EndDigitEnter, after CurrentDigit has already moved on.
					OnEndDigitEnter();
					break;
				case HourMinuteDigit.MinuteHi: // Вводится левая (первая) цифра минут
					// Первая цифра минут не может быть больше 5
					if (digit > 5)
						break;
					// Вычисляем новое значение минут
					Minutes = digit * 10 + (Minutes % 10);
					CurrentDigit = GetNextDigit(CurrentDigit);
					break;
				case HourMinuteDigit.HourLo: // Вводится правая (вторая) цифра часов
					int newHours = (Hours / 10) * 10 + digit;
					// Значение, не меньшее максимального количества часов, не принимаем
					if (newHours >= MaxHours)
						break;
					Hours = newHours;
					CurrentDigit = GetNextDigit(CurrentDigit);
					break;
				case HourMinuteDigit.HourHi: // Вводится левая (первая) цифра часов
					// Если цифра в левой позиции слишком высокая, то вводить её нельзя
					if (digit < 0 || digit > MaxHours / 10) break;
					int newValue = digit * 10 + (Hours % 10);
					// Если введённое значение часов выходит за верхнюю границу, берём целые десятки максимального значения
					if (newValue > MaxHours) { newValue = (MaxHours / 10) * 10; }
					Hours = newValue;
					CurrentDigit = GetNextDigit(CurrentDigit);
					break;
				default:
					throw new ArgumentOutOfRangeException();
			}
		}
		
		/// <summary>
		/// Steps to the enum member whose underlying value is one lower, so the digit order in
		/// TrySetDigit follows the numeric order of HourMinuteDigit; NotSelected has no successor
		/// and throws.
		/// </summary>
		internal static HourMinuteDigit GetNextDigit(HourMinuteDigit digit)
		{
			if (digit == HourMinuteDigit.NotSelected)
				throw new System.InvalidOperationException("No next digit for NotSelected");
			return (HourMinuteDigit)((int)digit - 1);
		}
		#endregion

		#region Properties and events

		public string Title
		{
			get { return (string)GetValue(TitleProperty); }
			set { SetValue(TitleProperty, value); }
		}

		public string FooterText
		{
			get { return (string)GetValue(FooterTextProperty); }
		}

		public int Hours
		{
			get { return (int)GetValue(HoursProperty); }
			set { SetValue(HoursProperty, value); }
		}

		public int Minutes
		{
			get { return (int)GetValue(MinutesProperty); }
			set { SetValue(MinutesProperty, value); }
		}

		/// <summary>
		/// NotSelected disables digit entry in TrySetDigit.
		/// </summary>
		public HourMinuteDigit CurrentDigit
		{
			get
			{
				return (HourMinuteDigit)GetValue(CurrentDigitProperty);
			}
			set
			{
				SetValue(CurrentDigitProperty, value);
			}
		}

		public int MaxHours
		{
			get { return (int)GetValue(MaxHoursProperty); }
			set { SetValue(MaxHoursProperty, value); }
		}

		public bool ArrowsVisible
		{
			get { return (bool)GetValue(ArrowsVisibleProperty); }
			set { SetValue(ArrowsVisibleProperty, value); }
		}

		/// <summary>
		/// When true, and finishing the low minute digit leaves CurrentDigit at NotSelected, entry
		/// restarts at HourHi.
		/// </summary>
		public bool AutoCycle
		{
			get { return (bool)GetValue(AutoCycleProperty); }
			set { SetValue(AutoCycleProperty, value); }
		}

		/// <summary>
		///  Возникает, когда введена последняя цифра времени
		/// </summary>
		public event RoutedEventHandler EndDigitEnter
		{
			add { AddHandler(EndDigitEnterEvent, value); }
			remove { RemoveHandler(EndDigitEnterEvent, value); }
		}

		public bool FooterVisible
		{
			get { return (bool)GetValue(FooterVisibleProperty); }
			set { SetValue(FooterVisibleProperty, value); }
		}

		#endregion

		#region Dependency properties

		public static readonly DependencyProperty MinutesProperty;
		public static readonly DependencyProperty HoursProperty;
		public static readonly DependencyProperty CurrentDigitProperty;
		public static readonly DependencyProperty MaxHoursProperty;
		public static readonly DependencyProperty ArrowsVisibleProperty;
		public static readonly DependencyProperty FooterTextProperty;
		public static readonly DependencyProperty TitleProperty;
		public static readonly DependencyProperty AutoCycleProperty;
		public static readonly DependencyProperty FooterVisibleProperty;

		#endregion

		#region Routed commands

		public static readonly RoutedUICommand NumpadDigitPressedCommand;
		public static readonly RoutedUICommand HourUpArrowPressedCommand;
		public static readonly RoutedUICommand HourDownArrowPressedCommand;
		public static readonly RoutedUICommand MinuteUpArrowPressedCommand;
		public static readonly RoutedUICommand MinuteDownArrowPressedCommand;

		#endregion

		#region Routed events

		public static readonly RoutedEvent EndDigitEnterEvent;

		private static void OnMinutesPropertyChanged(DependencyObject o, DependencyPropertyChangedEventArgs args)
		{
			((BaseTimeEditor)o).OnMinutesChanged();
		}

		private static object OnCoerceHoursValue(DependencyObject o, object value)
		{
			var editor = (BaseTimeEditor)o;
			var vhours = (int)value;
			return Math.Max(0, Math.Min(editor.MaxHours - 1, vhours));
		}

		private static void OnHoursPropertyChanged(DependencyObject o, DependencyPropertyChangedEventArgs args)
		{
			((BaseTimeEditor)o).OnHoursChanged();
		}

		private static void OnMaxHoursPropertyChanged(DependencyObject o, DependencyPropertyChangedEventArgs args)
		{
			// Runs OnCoerceHoursValue again against the new limit: Hours 80 under MaxHours 100
			// becomes 23 when MaxHours is set to 24.
			o.CoerceValue(HoursProperty);
		}

		private static bool ValidateMinutesValueCallback(object value)
		{
			var minutes = (int) value;
			return minutes >= 0 && minutes < 60;
		}

		private static bool ValidateMaxHoursValueCallback(object value)
		{
			var h = (int)value;
			return h >= 24 && h < 101;
		}

		/// <summary>
		/// The event is raised before the AutoCycle check, so handlers see CurrentDigit as
		/// GetNextDigit left it.
		/// </summary>
		private void OnEndDigitEnter()
		{
			RaiseEvent(new RoutedEventArgs(EndDigitEnterEvent));
			if (AutoCycle && CurrentDigit == HourMinuteDigit.NotSelected)
				CurrentDigit = HourMinuteDigit.HourHi;
		}

		/// <summary>
		/// Called after coercion, and only when the effective Hours value actually changes.
		/// </summary>
		protected virtual void OnHoursChanged()
		{
			// По умолчанию ничего не делаем
		}

		protected virtual void OnMinutesChanged()
		{
			// По умолчанию ничего не делаем
		}
		#endregion
    }
}
