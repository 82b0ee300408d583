/*
 * Splitting an order item, either into two unequal parts or among guests. The split is driven by a
 * formula: a settable first argument, an operator and a fixed second argument. The first argument
 * has min, max and default values. IsSplitFormulaValid and ValidationText report the check, and
 * GetResult gives the parts.
 */
using System;
using IxteMex.Common.MVCFramework.ModelInterfaces.ValueInput;

namespace IxteMex.Common.MVCFramework.ModelInterfaces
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
