/*
 * Models a dialog that splits a product amount (FormulaResult, fixed at construction) in one of
 * two modes. In the default mode (operator "×") it splits into N equal parts. In the other mode
 * (operator "+") it splits into two unequal parts. FormulaFirstArgument is the user's input, fed
 * from a numpad input model. FormulaSecondArgument is derived from it: the remainder in "+" mode,
 * the per-part size in "×" mode. Switching mode resets the first argument and its bounds, rebuilds
 * the numpad, and recalculates the guest-split and validity flags. GetResult turns the current
 * state into a SplitProductResult.
 */
using System;
using System.Linq;
using System.Windows;
using Brarovo.Data;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.ValueInput;
using IxteMex.Localization.Resources;
using Brarovo.Framework;
using Brarovo.Framework.Common;

namespace IxteMex.Model
{
	internal sealed class SplitProductModel : DisposableModelBase<SplitProductModel>, ISplitProductModel
	{
		/// <summary>
		/// Flipping this switches between equal and unequal splitting, and the change handler
		/// resets the whole formula.
		/// </summary>
		public static readonly DependencyProperty SplitUpIntoTwoUnequalPartsProperty = Register(o => o.SplitUpIntoTwoUnequalParts,
			(SplitProductModel self, DpChangedEventArgs<bool> e) => self.SplitUpIntoTwoUnequalPartsPropertyChanged());

		public bool SplitUpIntoTwoUnequalParts
		{
			get { return (bool)GetValue(SplitUpIntoTwoUnequalPartsProperty); }
			set { SetValue(SplitUpIntoTwoUnequalPartsProperty, value); }
		}

		/// <summary>
		/// Defaults to true; the change handler throws InvalidOperationException whenever this
		/// changes while CanSplitAmongGuests is false.
		/// </summary>
		public static readonly DependencyProperty SplitAmongGuestsProperty = Register(o => o.SplitAmongGuests, true,
			(SplitProductModel self, DpChangedEventArgs<bool> e) => self.SplitAmongGuestsPropertyChanged());

		public bool SplitAmongGuests
		{
			get { return (bool)GetValue(SplitAmongGuestsProperty); }
			set
			{
				SetValue(SplitAmongGuestsProperty, value);
			}
		}

		/// <summary>
		/// Used both to pick the default part count and to decide whether the split can be assigned
		/// to guests.
		/// </summary>
		private readonly int guestCount;
		private readonly bool displayGuests;
		/// <summary>
		/// When set, the numpad always works in Count mode and validity requires whole-number
		/// parts.
		/// </summary>
		private readonly bool fractionAmountForbidden;

		private static readonly DependencyPropertyKey CanSplitAmongGuestsPropertyKey = RegisterReadOnly(o => o.CanSplitAmongGuests);
		public static readonly DependencyProperty CanSplitAmongGuestsProperty = CanSplitAmongGuestsPropertyKey.DependencyProperty;

		public bool CanSplitAmongGuests
		{
			get { return (bool)GetValue(CanSplitAmongGuestsProperty); }
			private set { SetValue(CanSplitAmongGuestsPropertyKey, value); }
		}

		private static readonly DependencyPropertyKey FormulaResultPropertyKey = RegisterReadOnly(o => o.FormulaResult);
		public static readonly DependencyProperty FormulaResultProperty = FormulaResultPropertyKey.DependencyProperty;
		public decimal FormulaResult
		{
			get { return (decimal)GetValue(FormulaResultProperty); }
			private set { SetValue(FormulaResultPropertyKey, value); }
		}

		/// <summary>
		/// The change callback is empty; all handling happens in FormulaFirstArgumentCoerceValue
		/// and in the methods that assign this property.
		/// </summary>
		public static readonly DependencyProperty FormulaFirstArgumentProperty = Register(o => o.FormulaFirstArgument, decimal.Zero,
			(SplitProductModel _1, DpChangedEventArgs<decimal> _2) => { }, 
			FormulaFirstArgumentCoerceValue);
		public decimal FormulaFirstArgument
		{
			get { return (decimal)GetValue(FormulaFirstArgumentProperty); }
			set { SetValue(FormulaFirstArgumentProperty, value); }
		}

		private static readonly DependencyPropertyKey DefaultFormulaFirstArgumentPropertyKey = RegisterReadOnly(o => o.DefaultFormulaFirstArgument);
		public static readonly DependencyProperty DefaultFormulaFirstArgumentProperty = DefaultFormulaFirstArgumentPropertyKey.DependencyProperty;
		public decimal DefaultFormulaFirstArgument
		{
			get { return (decimal)GetValue(DefaultFormulaFirstArgumentProperty); }
			private set { SetValue(DefaultFormulaFirstArgumentPropertyKey, value); }
		}

		private static readonly DependencyPropertyKey FormulaFirstArgumentMinValuePropertyKey = RegisterReadOnly(o => o.FormulaFirstArgumentMinValue);
		public static readonly DependencyProperty FormulaFirstArgumentMinValueProperty = FormulaFirstArgumentMinValuePropertyKey.DependencyProperty;
		public decimal FormulaFirstArgumentMinValue
		{
			get { return (decimal)GetValue(FormulaFirstArgumentMinValueProperty); }
			private set { SetValue(FormulaFirstArgumentMinValuePropertyKey, value); }
		}

		private static readonly DependencyPropertyKey FormulaFirstArgumentMaxValuePropertyKey = RegisterReadOnly(o => o.FormulaFirstArgumentMaxValue);
		public static readonly DependencyProperty FormulaFirstArgumentMaxValueProperty = FormulaFirstArgumentMaxValuePropertyKey.DependencyProperty;
		public decimal FormulaFirstArgumentMaxValue
		{
			get { return (decimal)GetValue(FormulaFirstArgumentMaxValueProperty); }
			private set { SetValue(FormulaFirstArgumentMaxValuePropertyKey, value); }
		}

		private static readonly DependencyPropertyKey FormulaSecondArgumentPropertyKey = RegisterReadOnly(o => o.FormulaSecondArgument, decimal.Zero);
		public static readonly DependencyProperty FormulaSecondArgumentProperty = FormulaSecondArgumentPropertyKey.DependencyProperty;
		public decimal FormulaSecondArgument
		{
			get { return (decimal)GetValue(FormulaSecondArgumentProperty); }
			private set { SetValue(FormulaSecondArgumentPropertyKey, value); }
		}

		/// <summary>
		/// The default "×" matches the default equal-split mode, since SplitUpIntoTwoUnequalParts
		/// starts false.
		/// </summary>
		private static readonly DependencyPropertyKey FormulaOperatorPropertyKey = RegisterReadOnly(o => o.FormulaOperator, "×");
		public static readonly DependencyProperty FormulaOperatorProperty = FormulaOperatorPropertyKey.DependencyProperty;
		public string FormulaOperator
		{
			get { return (string)GetValue(FormulaOperatorProperty); }
			private set { SetValue(FormulaOperatorPropertyKey, value); }
		}

		private static readonly DependencyPropertyKey IsSplitFormulaValidPropertyKey = RegisterReadOnly(o => o.IsSplitFormulaValid);
		public static readonly DependencyProperty IsSplitFormulaValidProperty = IsSplitFormulaValidPropertyKey.DependencyProperty;
		public bool IsSplitFormulaValid
		{
			get { return (bool)GetValue(IsSplitFormulaValidProperty); }
			private set { SetValue(IsSplitFormulaValidPropertyKey, value); }
		}

		private static readonly DependencyPropertyKey NumpadInputValuePropertyKey = RegisterReadOnly(o => o.NumpadInputValue);
		public static readonly DependencyProperty NumpadInputValueProperty = NumpadInputValuePropertyKey.DependencyProperty;
		public INumberValueInputModel NumpadInputValue
		{
			get { return (INumberValueInputModel)GetValue(NumpadInputValueProperty); }
			private set { SetValue(NumpadInputValuePropertyKey, value); }
		}

		private static readonly DependencyPropertyKey ValidationTextPropertyKey = RegisterReadOnly(o => o.ValidationText);
		public static readonly DependencyProperty ValidationTextProperty = ValidationTextPropertyKey.DependencyProperty;
		public string ValidationText
		{
			get { return (string)GetValue(ValidationTextProperty); }
			private set { SetValue(ValidationTextPropertyKey, value); }
		}

		/// <summary>
		/// FormulaResult and the three fields must be set before ResetFormulaToDefault, because the
		/// defaults, bounds and numpad mode are all derived from them.
		/// </summary>
		public SplitProductModel(decimal productAmount, int guestCount, bool displayGuests, bool fractionAmountForbidden)
		{
			this.fractionAmountForbidden = fractionAmountForbidden;
			this.guestCount = guestCount;
			this.displayGuests = displayGuests;
			FormulaResult = productAmount;
			ResetFormulaToDefault();
			RecalculateCanSplitAmongGuests();
			RecalculateIsSplitFormulaValid();
		}

		public ISplitProductResult GetResult()
		{
			// Guests receive the parts only if the split is both permitted and chosen.
			var hasChildren = CanSplitAmongGuests && SplitAmongGuests;
			// In "+" mode, zero parts are dropped: amount 3 with first argument 3 gives [3]. In
			// "×" mode, the count is the first argument cast to int, which truncates any fraction.
			return new SplitProductResult(
				SplitUpIntoTwoUnequalParts
					? new[] {FormulaFirstArgument, FormulaSecondArgument}.Where(i => i != decimal.Zero).ToArray()
					: DecimalUtils.SplitWeight(FormulaResult, (int)FormulaFirstArgument),
				hasChildren);
		}

		/// <summary>
		/// In equal mode a zero input is rejected by keeping the current value. Every other value
		/// is passed through DecimalUtils.WeightRound.
		/// </summary>
		private static object FormulaFirstArgumentCoerceValue(DependencyObject o, object value)
		{
			var decimalCastedValue = (decimal)value;
			var model = (SplitProductModel)o;
			if (!model.SplitUpIntoTwoUnequalParts && decimalCastedValue == decimal.Zero)
				return model.FormulaFirstArgument;
			return DecimalUtils.WeightRound((decimal)value);
		}

		private void SplitAmongGuestsPropertyChanged()
		{
			if (!CanSplitAmongGuests)
				throw new InvalidOperationException();
		}

		/// <summary>
		/// The operator is updated first, then ResetFormulaToDefault rebuilds bounds, the second
		/// argument and the numpad for the new mode, and only then are the flags recomputed.
		/// </summary>
		private void SplitUpIntoTwoUnequalPartsPropertyChanged()
		{
			FormulaOperator = SplitUpIntoTwoUnequalParts ? "+" : "×";
			ResetFormulaToDefault();
			RecalculateCanSplitAmongGuests();
			RecalculateIsSplitFormulaValid();
		}

		/// <summary>
		/// Every numpad edit is routed through RecalculateValues, so all dependent values stay
		/// consistent with the input.
		/// </summary>
		private void NumpadInputValue_ValueChanged(object sender, EventArgs eventArgs)
		{
			RecalculateValues(NumpadInputValue.DecimalValue);
		}

		/// <summary>
		/// The order matters: the first argument is assigned (and coerced), the second argument is
		/// derived from it, and both flags read the updated arguments.
		/// </summary>
		public void RecalculateValues(decimal decimalValue)
		{
			FormulaFirstArgument = decimalValue;
			RecalculateFormulaSecondArgument();
			RecalculateCanSplitAmongGuests();
			RecalculateIsSplitFormulaValid();
		}

		/// <summary>
		/// Bounds and the default are computed before ResetInputValue, because the new numpad is
		/// created with FormulaFirstArgumentMaxValue, MinValue and DefaultFormulaFirstArgument.
		/// </summary>
		private void ResetFormulaToDefault()
		{
			ResetFormulaFirstArgumentToDefault();
			RecalculateFormulaSecondArgument();
			ResetInputValue();
		}

		private void ResetInputValue()
		{
			// The old numpad is unsubscribed and disposed before being replaced, so its events no
			// longer reach this model.
			if (NumpadInputValue != null)
			{
				NumpadInputValue.ValueChanged -= NumpadInputValue_ValueChanged;
				NumpadInputValue.Dispose();
			}
			// Weight input is used only for unequal splits where fractions are allowed; every
			// other case uses Count.
			NumpadInputValue = AddDisposable(
				ModelFactory.GetNumberValueInput(
					SplitUpIntoTwoUnequalParts && !fractionAmountForbidden
						? NumberValueInputModelMode.Weight
						: NumberValueInputModelMode.Count,
					FormulaFirstArgumentMaxValue,
					FormulaFirstArgumentMinValue, DefaultFormulaFirstArgument));
			// AutoReset is turned on only in equal-split mode.
			NumpadInputValue.AutoReset = !SplitUpIntoTwoUnequalParts;
			NumpadInputValue.SetValue(FormulaFirstArgument);
			// The handler is attached after SetValue, so the initial value is not fed back into
			// RecalculateValues.
			NumpadInputValue.ValueChanged += NumpadInputValue_ValueChanged;
		}

		private void ResetFormulaFirstArgumentToDefault()
		{
			if (SplitUpIntoTwoUnequalParts)
			{
				FormulaFirstArgumentMinValue = decimal.Zero;
				FormulaFirstArgumentMaxValue = FormulaResult;
				// Example: amount 0.5 with fractions allowed starts at WeightRound(0.25). An
				// amount above 1, or fractions forbidden, starts at 1.
				FormulaFirstArgument = FormulaResult > decimal.One || fractionAmountForbidden
					? decimal.One
					: DecimalUtils.WeightRound(FormulaResult/2);
			}
			else
			{
				FormulaFirstArgumentMinValue = decimal.One;
				// The part count is capped at 9, and also at amount/0.001. Amount 0.004 gives a
				// maximum of 4; amount 2 gives 9.
				FormulaFirstArgumentMaxValue = Math.Min(FormulaResult/0.001m, 9m);
				// Fewer than two guests defaults to 2 parts. With 12 guests and a maximum of 9 the
				// default is 9; with 3 guests it is 3.
				if (guestCount < 2)
				{
					FormulaFirstArgument = 2;
				}
				else if (guestCount > FormulaFirstArgumentMaxValue)
				{
					FormulaFirstArgument = FormulaFirstArgumentMaxValue;
				}
				else
				{
					FormulaFirstArgument = guestCount;
				}
				
			}
			// Remembered so the numpad can be created with this value as its default.
			DefaultFormulaFirstArgument = FormulaFirstArgument;
		}

		private void RecalculateFormulaSecondArgument()
		{
			// With amount 3, "+" mode and first argument 1, the second is 2. In "×" mode with 4
			// parts, it is 0.75.
			FormulaSecondArgument = SplitUpIntoTwoUnequalParts
				? DecimalUtils.WeightRound(FormulaResult - FormulaFirstArgument)
				: DecimalUtils.WeightRound(FormulaResult/FormulaFirstArgument);
		}

		private void RecalculateCanSplitAmongGuests()
		{
			// Without displayGuests this is always false. In "+" mode it needs exactly two guests.
			// In "×" mode it needs the part count to equal a guest count above 1: 3 guests split 3
			// ways gives true, split 4 ways gives false.
			CanSplitAmongGuests = displayGuests && (SplitUpIntoTwoUnequalParts
				? guestCount == 2
				: guestCount > 1 && guestCount == FormulaFirstArgument);
		}

		private void RecalculateIsSplitFormulaValid()
		{
			// With fractions forbidden, "+" needs two positive whole parts, and "×" needs a count
			// other than 1 and a whole per-part size, so 5 split 2 ways (2.5) fails. With
			// fractions allowed, "+" needs both parts positive, and "×" only a count other than 1.
			IsSplitFormulaValid = fractionAmountForbidden
				? SplitUpIntoTwoUnequalParts
				  ? FormulaFirstArgument > 0 && FormulaSecondArgument > 0 && FormulaFirstArgument % 1 == 0 && FormulaSecondArgument % 1 == 0
				  : FormulaFirstArgument != decimal.One && FormulaSecondArgument % 1 == 0
				: SplitUpIntoTwoUnequalParts
					? FormulaFirstArgument > decimal.Zero && FormulaSecondArgument > decimal.Zero
					: FormulaFirstArgument != decimal.One;
			// The message is empty when the formula is valid; otherwise its text depends on
			// fractionAmountForbidden.
			ValidationText = IsSplitFormulaValid
				? string.Empty
				: fractionAmountForbidden
				  ? SplitProductResources.InvalidIntegerAmount
				  : SplitProductResources.InvalidFractionAmount;
		}

		protected override void DisposeCore()
		{
			if (NumpadInputValue != null)
			{
				// The numpad handler is detached before the base disposal runs.
				NumpadInputValue.ValueChanged -= NumpadInputValue_ValueChanged;
			}
			base.DisposeCore();
		}
	}
}
