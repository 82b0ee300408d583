/*
 * WPF value converters that turn bound values into display text, Visibility, brushes or booleans:
 * decimal amounts, permission checks, attendance labels, titles of cafe session closing wizard
 * steps, localized names of cash register enum settings, course item names and commodity mark
 * text. The classes keep no shared state; the only couplings are the Visibility permission
 * converters, each handing a private bool permission converter to its base class, and
 * ChainConverter, which runs other converters in sequence. Many return
 * DependencyProperty.UnsetValue for null or unset input, so the binding falls back, and many
 * ConvertBack methods throw NotSupportedException, so those bindings only flow toward the target.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;
using Brarovo.CashServer.Services.Data;
using Brarovo.Common;
using Brarovo.Data;
using IxteMex.Common.MVCFramework.ModelInterfaces.CafeSession;
using IxteMex.Common.MVCFramework.ModelInterfaces.Hardware.CashRegisters;
using IxteMex.Common.MVCFramework.ModelInterfaces.TimeManagement;
using IxteMex.Common.ModelHelpers;
using IxteMex.Localization.Resources;
using Brarovo.Framework.Common;
using CashRegisterCloseEncashmentSetup = IxteMex.Common.MVCFramework.ModelInterfaces.Hardware.CashRegisters.CashRegisterCloseEncashmentSetup;
using RestaurantPrintOption = IxteMex.Common.MVCFramework.ModelInterfaces.Hardware.CashRegisters.RestaurantPrintOption;
using TaxationSystem = IxteMex.Common.MVCFramework.ModelInterfaces.Hardware.CashRegisters.TaxationSystem;
using IAttendanceModel = IxteMex.Common.Ui.MvcFramework.ModelInterfaces.TimeManagement.IAttendanceModel;

namespace IxteMex.Common.ValueConverters
{
	#region Ввод/вывод суммы из/в поле редактирования
	/// <summary>
	/// Formats a bound decimal for display; the value must be a boxed decimal, because any other
	/// boxed type, such as an int, fails the unboxing cast.
	/// </summary>
	[ValueConversion(typeof(decimal), typeof(string))]
	// ReSharper disable once UnusedMember.Global
	internal sealed class AmountToStringConverter : IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			// The "0.###" format in the binding culture drops trailing zeros and rounds past three
			// digits: 12.5000 gives "12.5", 1.23456 gives "1.235", 3 gives "3", and under a
			// culture with a decimal comma 12.5 gives "12,5".
			return value == null ? DependencyProperty.UnsetValue : ((decimal)value).ToString("0.###", culture);
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			// Typed text is never parsed back into a decimal, so a two-way binding through this
			// converter throws as soon as the target pushes a value.
			throw new NotSupportedException();
		}
	}
	#endregion

	#region Конвертеры для проверки разрешений

	/// <summary>
	/// Конвертер для проверки всех разрешений
	/// </summary>
	internal sealed class AllPermissionsToBoolConverter : PermissionsToBoolConverterBase
	{
		/// <summary>
		/// Intersect yields the distinct permissions found in both collections under Permission's
		/// default equality, so the check passes when that count equals the number required:
		/// granted {A, B, C} and required {A, C} give 2 == 2, true. A required {A, A} counts 2 but
		/// intersects to 1, so it fails even when A is granted; an empty required collection
		/// passes.
		/// </summary>
		protected override bool CheckPermission(ICollection<Permission> grantedPermissions, ICollection<Permission> checkedPermissions)
		{
			// Проверка, что всем требуемым разрешениям соответствует хотя бы одно выданное разрешение.
			return grantedPermissions.Intersect(checkedPermissions).Count() == checkedPermissions.Count;
		}
	}

	/// <summary>
	/// Конвертер для проверки любого разрешения
	/// </summary>
	internal sealed class AnyPermissionToBoolConverter : PermissionsToBoolConverterBase
	{
		/// <summary>
		/// True once any required permission also appears among the granted ones: granted {A} and
		/// required {B, C} give false. An empty granted or required collection always gives false.
		/// </summary>
		protected override bool CheckPermission(ICollection<Permission> grantedPermissions, ICollection<Permission> checkedPermissions)
		{
			// Проверка, что есть хотя бы одно разрешение, соответствующие одному из требуемых
			return grantedPermissions.Intersect(checkedPermissions).Any();
		}
	}

	/// <summary>
    /// Конвертер для проверки всех разрешений для видимости.
	/// </summary>
    internal sealed class AllPermissionsToVisibilityConverter : PermissionsToVisibilityConverterBase
	{
        /// <summary>
        /// Конвертер булевых значений в проверки разрешения. Возвращает true если есть все разрешения из необходимых.
        /// </summary>
		private readonly AllPermissionsToBoolConverter converter = new AllPermissionsToBoolConverter();

	    /// <summary>
	    /// Hands the private all-permissions converter to the base class through this override.
	    /// </summary>
	    protected override PermissionsToBoolConverterBase PermissionsToBoolConverter => converter;
	}

    /// <summary>
    /// Конвертер для проверки любого разрешения для видимости.
    /// </summary>
    internal sealed class AnyPermissionToVisibilityConverter : PermissionsToVisibilityConverterBase
    {
        /// <summary>
        /// Конвертер булевых значений в проверки разрешения. Возвращает true если есть хотябы одно разрешение из необходимых.
        /// </summary>
        private readonly AnyPermissionToBoolConverter converter = new AnyPermissionToBoolConverter();

	    /// <summary>
	    /// Hands the private any-permission converter to the base class through this override.
	    /// </summary>
	    protected override PermissionsToBoolConverterBase PermissionsToBoolConverter => converter;
	}

	#endregion

	#region Конвертер для отображения текста состояния на кнопке смены состояния авторизации

	/// <summary>
	/// Chooses the caption of the button that switches attendance state, reading only values[0];
	/// any further elements of the array are ignored.
	/// </summary>
	internal sealed class AttendanceToSwitchAttendanceStateButtonText : IMultiValueConverter
	{
		public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
		{
			if (values == null || values.Length == 0)
			{
				return DependencyProperty.UnsetValue;
			}

			// The as cast turns anything that is not an IAttendanceModel, including
			// DependencyProperty.UnsetValue, into null, which the next check maps to UnsetValue.
			var attendance = values[0] as IAttendanceModel;

			// An open attendance gets no caption here, whereas the short-text converter below
			// still labels open attendances.
			if (attendance == null || attendance.IsOpen)
			{
				return DependencyProperty.UnsetValue;
			}

			// The checks run in a fixed order: confirmation, then acceptance, then accounting
			// mode. Swapping them changes which label wins; an attendance that is both unconfirmed
			// and rejected shows NotConfirmed, not AccountModeNone.
			if (!attendance.IsConfirmed)
			{
				return AttendanceLocalResources.NotConfirmed;
			}

            // A confirmed attendance whose acceptance is still undecided (null) gets no caption.
            if (!attendance.IsAccepted.HasValue)
            {
                return DependencyProperty.UnsetValue;
            }

			if (!attendance.IsAccepted.Value)
			{
				return AttendanceLocalResources.AccountModeNone;
			}

			// For accepted attendances Employee and EmployeePosition are read without null checks,
			// so both must be set here; the position flag picks the schedule-based label over the
			// full one.
			if (attendance.Employee.EmployeePosition.AttendancesAccountedBySchedule)
			{
				return AttendanceLocalResources.AccountModeSchedule;
			}

			return AttendanceLocalResources.AccountModeFull;
		}

		public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
		{
			throw new NotSupportedException();
		}
	}

	/// <summary>
	/// Same decision order as the button-text converter but with short resource strings, and open
	/// attendances are not excluded, so they still get a label.
	/// </summary>
	internal sealed class AttendanceToSwitchAttendanceStateShortText : IMultiValueConverter
	{
		public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
		{
			if (values == null || values.Length == 0)
			{
				return DependencyProperty.UnsetValue;
			}

			var attendance = values[0] as IAttendanceModel;

			// Null also covers values[0] of a type other than IAttendanceModel, since the as cast
			// above yields null for it.
			if (attendance == null)
			{
				return DependencyProperty.UnsetValue;
			}

			if (!attendance.IsConfirmed)
			{
				return AttendanceLocalResources.NotConfirmedShortText;
			}

            // An undecided acceptance yields no short text either.
            if (!attendance.IsAccepted.HasValue)
            {
                return DependencyProperty.UnsetValue;
            }

			if (!attendance.IsAccepted.Value)
			{
				return AttendanceLocalResources.AccountModeNoneShortText;
			}

			// As in the button converter, accepted attendances need a non-null Employee and
			// EmployeePosition.
			if (attendance.Employee.EmployeePosition.AttendancesAccountedBySchedule)
			{
				return AttendanceLocalResources.AccountModeScheduleShortText;
			}

			return AttendanceLocalResources.AccountModeFullShortText;
		}

		public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
		{
			throw new NotSupportedException();
		}
	}

	#endregion

	#region Конвертер для закрытия кассовой смены, шаги (для мастера закрытия кассовой смены с кнопками "Далее", "Готово" и т.п.)
	/// <summary>
	/// Maps each closing-wizard step to its localized title. The value must be a boxed
	/// CafeSessionWizardStep: null fails the unboxing cast instead of returning UnsetValue.
	/// </summary>
	[ValueConversion(typeof(CafeSessionWizardStep), typeof(string))]
	internal sealed class CloseCafeSessionWizardStepToTitleConverter : IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			switch ((CafeSessionWizardStep)value)
			{
				case CafeSessionWizardStep.WaiterDebt:
					return CashPageLocalResources.Step0WaitersDebts;
				case CafeSessionWizardStep.UnclosedOrders:
					return CashPageLocalResources.Step1UnclosedOrders;
				case CafeSessionWizardStep.PreliminaryOrders:
					return CashPageLocalResources.StepPreliminaryOrders;
				// Both recalculation steps share the Step2Recalculate title.
				case CafeSessionWizardStep.Recalculate:
				case CafeSessionWizardStep.RecalculateCashDrawer:
					return CashPageLocalResources.Step2Recalculate;
				case CafeSessionWizardStep.PayOutCashDrawer:
					return CashPageLocalResources.Step3TakingCash;
				case CafeSessionWizardStep.Reports:
					return CashPageLocalResources.Step6Reports;
				// CloseSession shows the same Step3TakingCash title as PayOutCashDrawer, while
				// CloseSessionWithoutPayOut has its own closing title.
				case CafeSessionWizardStep.CloseSession:
					return CashPageLocalResources.Step3TakingCash;
				case CafeSessionWizardStep.CloseSessionWithoutPayOut:
					return CashPageLocalResources.StepClosingSession;
				case CafeSessionWizardStep.PersonalSessions:
					return CashPageLocalResources.Step4VerifyPersonal;
				case CafeSessionWizardStep.Shutdown:
					return CashPageLocalResources.Step11Shutdown;
				case CafeSessionWizardStep.CloseEmployeeAttendances:
					return CashPageLocalResources.Step7CloseEmployeeAttendances;
				case CafeSessionWizardStep.CheckEmployeeAttendances:
					return CashPageLocalResources.Step8CheckEmployeeAttendances;
				case CafeSessionWizardStep.SetTimeEmployeeAttendances:
					return CashPageLocalResources.Step9SetTimeEmployeeAttendances;
				case CafeSessionWizardStep.EmployeeAttendancesReport:
					return CashPageLocalResources.Step10EmployeeAttendancesReport;
				case CafeSessionWizardStep.PrintXReport:
					return CashPageLocalResources.Step1PrintXReport;
				case CafeSessionWizardStep.CheckXReport:
					return CashPageLocalResources.Step2CheckXReport;
				case CafeSessionWizardStep.PayIn:
					return CashPageLocalResources.StepPayIn;
				// Any step not listed here throws ArgumentOutOfRangeException during binding
				// instead of showing a blank title.
				default:
					throw new ArgumentOutOfRangeException("value");
			}
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			throw new NotSupportedException();
		}
	}
	#endregion

    #region Конвертеры для варианта списания кассовой смены

    /// <summary>
    /// Конвертер возвращает строковое описание <see cref="CashRegisterCloseEncashmentSetup"/>
    /// </summary>
    [ValueConversion(typeof(CashRegisterCloseEncashmentSetup), typeof(string))]
    // ReSharper disable once UnusedMember.Global
    public sealed class CashRegisterCloseEncashmentSetupToStringConverter : IValueConverter
    {
        /// <summary>
        /// The static overload lets code outside bindings get the same label. An undefined numeric
        /// value, e.g. (CashRegisterCloseEncashmentSetup)99, throws InvalidEnumArgumentException
        /// with "CashRegisterCloseEncashmentSetup.99" in its message.
        /// </summary>
        public static string Convert(CashRegisterCloseEncashmentSetup key)
        {
            switch (key)
            {
                case CashRegisterCloseEncashmentSetup.AutoAndPayIn:
                    return HardwareSetupLocalResources.CashRegisterCloseEncashmentSetupAutoAndPayIn;
                case CashRegisterCloseEncashmentSetup.FullAndPayIn:
                    return HardwareSetupLocalResources.CashRegisterCloseEncashmentSetupFullAndPayIn;
                case CashRegisterCloseEncashmentSetup.Partial:
                    return HardwareSetupLocalResources.CashRegisterCloseEncashmentSetupPartial;
                default:
                    throw new InvalidEnumArgumentException($"CashRegisterCloseEncashmentSetup.{key} has no converter option.");
            }
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Null and UnsetValue pass through as UnsetValue; anything else is unboxed and sent to
            // the one-argument static overload, so a boxed value of another type throws.
            return value != null && !Equals(value, DependencyProperty.UnsetValue) ? Convert((CashRegisterCloseEncashmentSetup)value) : DependencyProperty.UnsetValue;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
    #endregion

    #region Конвертеры для системы налогообложения

    /// <summary>
    /// Конвертер возвращает строковое описание <see cref="TaxationSystem"/>
    /// </summary>
    [ValueConversion(typeof(TaxationSystem), typeof(string))]
    // ReSharper disable once UnusedMember.Global
    public sealed class CashRegisterTaxationSystemToStringConverter : IValueConverter
    {
        /// <summary>
        /// Only the six listed tax systems have correction-cheque labels; any other value throws
        /// InvalidEnumArgumentException naming it.
        /// </summary>
        public static string Convert(TaxationSystem key)
        {
            switch (key)
            {
                case TaxationSystem.Common:
                    return CashPageLocalResources.CorrectionChequeTaxSystemTypeCommon;
                case TaxationSystem.Simplified1:
                    return CashPageLocalResources.CorrectionChequeTaxSystemTypeSimplified1;
                case TaxationSystem.Simplified2:
                    return CashPageLocalResources.CorrectionChequeTaxSystemTypeSimplified2;
                case TaxationSystem.SingleTaxOnImputedIncome:
                    return CashPageLocalResources.CorrectionChequeTaxSystemTypeSingleTaxOnImputedIncome;
                case TaxationSystem.SingleAgriculturalTax:
                    return CashPageLocalResources.CorrectionChequeTaxSystemTypeSingleAgriculturalTax;
                case TaxationSystem.Patent:
                    return CashPageLocalResources.CorrectionChequeTaxSystemTypePatent;
                default:
                    throw new InvalidEnumArgumentException($"TaxationSystem.{key} has no converter option.");
            }
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Same guard as the other enum converters: null or UnsetValue gives UnsetValue,
            // otherwise the static overload supplies the text.
            return value != null && !Equals(value, DependencyProperty.UnsetValue) ? Convert((TaxationSystem)value) : DependencyProperty.UnsetValue;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
    #endregion

    #region Конвертеры для расчета с курьерами

    /// <summary>
    /// Конвертер возвращает строковое описание <see cref="CourierSettlementType"/>
    /// </summary>
    [ValueConversion(typeof(CourierSettlementType), typeof(string))]
    // ReSharper disable once UnusedMember.Global
    public sealed class CashRegisterCourierSettlementTypeToStringConverter : IValueConverter
    {
        /// <summary>
        /// Only the two listed settlement types have labels; any other value throws
        /// InvalidEnumArgumentException.
        /// </summary>
        public static string Convert(CourierSettlementType key)
        {
            switch (key)
            {
                case CourierSettlementType.FromCashRegister:
                    return HardwareSetupLocalResources.CourierSettlementTypeFromCashRegister;
                case CourierSettlementType.ActualAddress:
                    return HardwareSetupLocalResources.CourierSettlementTypeActualAddress;
                default:
                    throw new InvalidEnumArgumentException($"CourierSettlementType.{key} has no converter option.");
            }
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Null or UnsetValue gives UnsetValue; otherwise the value must unbox as
            // CourierSettlementType.
            return value != null && !Equals(value, DependencyProperty.UnsetValue) ? Convert((CourierSettlementType)value) : DependencyProperty.UnsetValue;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }

    #endregion

    #region Конвертеры для печати ресторанных чеков

    /// <summary>
    /// Конвертер возвращает строковое описание <see cref="RestaurantPrintOption"/>
    /// </summary>
    [ValueConversion(typeof(RestaurantPrintOption), typeof(string))]
    // ReSharper disable once UnusedMember.Global
    public sealed class CashRegisterRestaurantPrintOptionToStringConverter : IValueConverter
    {
        /// <summary>
        /// Each of the three listed print options maps to its label; any other value throws
        /// InvalidEnumArgumentException naming it.
        /// </summary>
        public static string Convert(RestaurantPrintOption key)
        {
            switch (key)
            {
                case RestaurantPrintOption.None:
                    return HardwareSetupLocalResources.CashRegisterRestaurantPrintOptionNone;
                case RestaurantPrintOption.Tape:
                    return HardwareSetupLocalResources.CashRegisterRestaurantPrintOptionTape;
                case RestaurantPrintOption.TapeAndCr:
                    return HardwareSetupLocalResources.CashRegisterRestaurantPrintOptionTapeAndCr;
                default:
                    throw new InvalidEnumArgumentException($"RestaurantPrintOption.{key} has no converter option.");
            }
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value != null && !Equals(value, DependencyProperty.UnsetValue) ? Convert((RestaurantPrintOption)value) : DependencyProperty.UnsetValue;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
    #endregion

    #region Конвертеры для схем оформления кассового чека

    /// <summary>
    /// Конвертер возвращает строковое описание <see cref="UploadScheme"/>
    /// </summary>
    [ValueConversion(typeof(UploadScheme), typeof(string))]
    // ReSharper disable once UnusedMember.Global
    public sealed class CashRegisterUploadSchemeToStringConverter : IValueConverter
    {
        /// <summary>
        /// Only the two listed upload schemes have labels; anything else throws
        /// InvalidEnumArgumentException.
        /// </summary>
        public static string Convert(UploadScheme key)
        {
            switch (key)
            {
                case UploadScheme.MainCash:
                    return HardwareSetupLocalResources.UploadSchemeMainCash;
                case UploadScheme.FirstTerminal:
                    return HardwareSetupLocalResources.UploadSchemeFirstTerminal;
                default:
                    throw new InvalidEnumArgumentException($"UploadScheme.{key} has no converter option.");
            }
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Null or UnsetValue gives UnsetValue; otherwise the value must unbox as UploadScheme.
            return value != null && !Equals(value, DependencyProperty.UnsetValue) ? Convert((UploadScheme)value) : DependencyProperty.UnsetValue;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
    #endregion

    #region Утилитные конвертеры (для скролинга, фокуса и т.д.)

    /// <summary>
    /// Composes converters: the ConverterParameter must be an enumerable of ValueConverterInfo,
    /// each carrying the Converter to call and the Parameter to pass it, and every step receives
    /// object as its target type.
    /// </summary>
    public sealed class ChainConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
			// Aggregate starts from the bound value and feeds each result into the next converter
			// in list order, so with [BoolToVisibilityConverter, X] a true first becomes
			// Visibility.Visible, which X then converts. An empty list returns the value
			// unchanged; a null parameter makes Cast throw ArgumentNullException, and an element
			// of another type throws InvalidCastException when reached.
			return ((IEnumerable)parameter).Cast<ValueConverterInfo>().Aggregate(value, (current, converterInfo) => converterInfo.Converter.Convert(current, (typeof(object)), converterInfo.Parameter, culture));
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Undoes the chain last converter first, so each ConvertBack receives what that
            // converter produced going forward; Reverse reads the whole list before the first
            // call.
            return ((IEnumerable)parameter).Cast<ValueConverterInfo>().Reverse().Aggregate(value, (current, converterInfo) => converterInfo.Converter.ConvertBack(current, (typeof(object)), converterInfo.Parameter, culture));
        }
    }

    /// <summary>
    /// Lets a binding reach the target unchanged but controls whether edits flow back to the
    /// source.
    /// </summary>
    internal sealed class ConditionalSourceConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Write-back happens only when ConverterParameter is a boxed bool true. A plain
            // ConverterParameter="True" in XAML arrives as a string, not a bool, so it blocks the
            // update.
            if (parameter is bool && ((bool)parameter))
            {
                return value;
            }
            // Binding.DoNothing leaves the source property untouched instead of assigning a value.
            return Binding.DoNothing;
        }
    }

	/// <summary>
    /// Конвертор, кодирующий булевское значение в значение <see cref="Visibility"/>, когда вместо
    /// <see cref="Visibility.Collapsed"/> используется <see cref="Visibility.Hidden"/>.
	/// </summary>
	/// <remarks>
    /// Выбор из <see cref="Visibility.Visible"/> и <see cref="Visibility.Hidden"/> происходит в
    /// соответствии с ConverterParameter,
    /// <see cref="Visibility.Visible"/> либо для <see langword="true" />, либо для <see langword="false" />.
	/// </remarks>
    [ValueConversion(typeof(bool), typeof(Visibility))]
    public sealed class BoolToHiddenVisibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Null or UnsetValue passes through as UnsetValue, so the target keeps its fallback
            // visibility.
            if (value == null || value.Equals(DependencyProperty.UnsetValue))
            {
                return DependencyProperty.UnsetValue;
            }

            // TrueIsVisible turns the parameter into the polarity: when it returns true, true maps
            // to Visible and false to Hidden, and otherwise the mapping flips. The value must be a
            // boxed bool, since any other type fails the cast.
            if (ValueConverterHelper.TrueIsVisible(parameter))
            {
                return ((bool)value) ? Visibility.Visible : Visibility.Hidden;
            }
            return ((bool)value) ? Visibility.Hidden : Visibility.Visible;
        }

        public object ConvertBack(object value, Type targetTypes, object parameter, CultureInfo culture)
        {
            if (value == null || value.Equals(DependencyProperty.UnsetValue))
            {
                return DependencyProperty.UnsetValue;
            }

            // Returns true only for the Visibility that true would have produced. With
            // true-is-visible polarity, Visible gives true and Hidden or Collapsed give false;
            // with the flipped polarity, Hidden gives true while Visible and Collapsed give false.
            // A value that is not a Visibility gives false.
            return ValueConverterHelper.TrueIsVisible(parameter) ? (value is Visibility) && (Visibility)value == Visibility.Visible :
                                                                   (value is Visibility) && (Visibility)value == Visibility.Hidden;
        }
    }

	/// <summary>
    /// Конвертор, кодирующий булевское значение в значение <see cref="Visibility"/>, когда вместо
    /// <see cref="Visibility.Hidden"/> используется <see cref="Visibility.Collapsed"/>.
	/// </summary>
	/// <remarks>
    /// Выбор из <see cref="Visibility.Visible"/> и <see cref="Visibility.Collapsed"/> происходит в
	/// соответствии с ConverterParameter,
    /// <see cref="Visibility.Visible"/> либо для <see langword="true" />, либо для <see langword="false" />.
	/// </remarks>
    [ValueConversion(typeof(bool), typeof(Visibility))]
    public sealed class BoolToVisibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null || value.Equals(DependencyProperty.UnsetValue))
            {
                return DependencyProperty.UnsetValue;
            }

            // Same polarity rule as the Hidden variant, but false collapses the element, so it
            // also stops taking up layout space.
            if (ValueConverterHelper.TrueIsVisible(parameter))
            {
                return ((bool)value) ? Visibility.Visible : Visibility.Collapsed;
            }
            return ((bool)value) ? Visibility.Collapsed : Visibility.Visible;
        }

        public object ConvertBack(object value, Type targetTypes, object parameter, CultureInfo culture)
        {
            if (value == null || value.Equals(DependencyProperty.UnsetValue))
            {
                return DependencyProperty.UnsetValue;
            }

            // With the flipped polarity only Collapsed maps back to true, so a Hidden value reads
            // as false.
            return ValueConverterHelper.TrueIsVisible(parameter) ? (value is Visibility) && (Visibility)value == Visibility.Visible :
                                                                   (value is Visibility) && (Visibility)value == Visibility.Collapsed;
        }
    }

	#endregion

	#region Работа с цветами

	/// <summary>
	/// A new SolidColorBrush is created on every call; the value must be a boxed Color, since null
	/// or another type fails the unboxing cast.
	/// </summary>
	[ValueConversion(typeof(Color), typeof(SolidColorBrush))]
	public sealed class ColorToBrushConverter : IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			return new SolidColorBrush((Color)value);
		}

		public object ConvertBack(object value, Type targetTypes, object parameter, CultureInfo culture)
		{
			// Only the brush's Color is returned, so its Opacity is lost; a null or
			// non-SolidColorBrush value throws.
			return ((SolidColorBrush)value).Color;
		}
	}

	#endregion

    #region converter
    /// <summary>
    /// Joins two values as "first (second)".
    /// </summary>
    internal sealed class ComboItemNameForCourseConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // Any count other than exactly two, including a null array, gives UnsetValue.
            if (values == null || values.Length != 2)
            {
                return DependencyProperty.UnsetValue;
            }

            // A null element becomes an empty string in the concatenation, so "Soup" and null give
            // "Soup ()". ToString uses the thread culture rather than the binding culture, which
            // matters for numbers.
            string firstValueString = values[0]?.ToString();
            string secondValueString = values[1]?.ToString();

            return firstValueString + " (" + secondValueString + ")";
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
    #endregion

    /// <summary>
    /// Конвертер для отображения количества в котором указан товара 
    /// </summary>
    internal sealed class CommodityMarkInfoToStringConverter : IMultiValueConverter
    {
        /// <summary>
        /// Конвертирует значения из массива строк
        /// </summary>
        /// <param name="values">Массив, содержащий 2 элемента. Первый - данные о маркировке. Второй - количество продаваемого товара</param>
        /// <param name="targetType">Тип данных, который нужно возвратить методом</param>
        /// <param name="parameter">Дополнительный параметр, устанавливаемый из настроек бинфинга</param>
        /// <param name="culture">Локализация</param>
        /// <returns></returns>
        public object Convert(object[] values, Type targetType, object parameter,
                              CultureInfo culture)
        {
            // A wrong element count throws ArgumentException instead of returning UnsetValue.
            if (values.Length != 2)
            {
                throw new ArgumentException("Array must contain 2 elements", "values");
            }

            var commodityMarkInfo = (ICommodityMarkInfo)values[0];
            // values[1] must be a boxed decimal, so UnsetValue there throws InvalidCastException,
            // while a null values[0] is allowed and skips to the amount-based text.
            var currentAmount = (decimal)values[1];

            // The fractional format is chosen only when FractionalAmount, Container and
            // Container.Amount are all non-null. The container amount is cast to int and written
            // in invariant culture, while FractionalAmount is formatted by string.Format under the
            // thread culture.
            if (commodityMarkInfo != null
                && commodityMarkInfo.FractionalAmount != null 
                && commodityMarkInfo.Container != null
                && commodityMarkInfo.Container.Amount != null)
            {
                return string.Format(CommonUILocalResources.CommodityMarkWithFractionalAmountFormat,
                    commodityMarkInfo.FractionalAmount, 
                    ((int)commodityMarkInfo.Container.Amount).ToString(CultureInfo.InvariantCulture));
            }

            //Если кол-во равно 1, то выводим "Маркированный"
            if (currentAmount == 1)
                return CommonUILocalResources.OrderItemHasCommodityMark;

            // An amount other than exactly 1 is inserted with up to three decimals in the binding
            // culture, so 2.500 appears as "2.5".
            return string.Format(CommonUILocalResources.CommodityMarkWithAmountFormat, currentAmount.ToString("0.###", culture));
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter,
                                    CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
