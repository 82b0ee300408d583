/*
 * Defines the model for splitting a product. It holds the split mode flags and a formula of two
 * arguments and an operator, with bounds and a result. It also carries numpad input and validation
 * text, and GetResult returns the parts.
 */
using System;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.ValueInput;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces
{
	public interface ISplitProductModel : IDisposable
	{
		ISplitProductResult GetResult();

		bool SplitUpIntoTwoUnequalParts { get; set; }

		bool SplitAmongGuests { get; set; }

		bool CanSplitAmongGuests { get; }

		decimal FormulaResult { get; }

		decimal FormulaFirstArgument { get; set; }

		decimal DefaultFormulaFirstArgument { get; }

		decimal FormulaFirstArgumentMinValue { get; }

		decimal FormulaFirstArgumentMaxValue { get; }

		decimal FormulaSecondArgument { get; }

		string FormulaOperator { get; }

		bool IsSplitFormulaValid { get; }

		INumberValueInputModel NumpadInputValue { get; }
		string ValidationText { get; }
	}
}
