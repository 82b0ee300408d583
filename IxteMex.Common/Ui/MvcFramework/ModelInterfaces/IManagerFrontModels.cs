/*
 * Enumerations shared by front-end models. They cover commodity mark check result flags, dialog
 * outcomes, closed-order filtering, calculation state, entry card mode and the outcomes of extra
 * actions run after a product is added.
 */
using System;
using Brarovo.Data;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Chaeues;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Deliveries;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Discount;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Loyalty;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Payment;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Payment.Sberbank;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Products;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces {
	/// <summary>
	/// Each flag occupies its own bit, so results combine: CanSave with MainCashMarkCheckSuccessful
	/// is 1 | 4 = 5, while None is 0.
	/// </summary>
	[Flags]
	public enum CommodityMarkCheckResultFlags
	{
		None                       = 0,
		CanSave                    = 1 << 0,
		Ffd12NotFound              = 1 << 1,
		MainCashMarkCheckSuccessful= 1 << 2
	}

	public enum DateTimeEditDialogResultType
	{
		Cancel, Ok, AdditionalButton
	}

	public enum ChooserSearchDialogResult
	{
		Ok, Cancel, NotChosen
	}

	public enum ClosedOrdersFilterMode {
		CurrentGroup,
		AllGroups
	}

    public enum CalculationState
    {
        NotStarted,
        Done,
        Failed
    }

	public enum EntryCardMode
	{
		None,
		OldBraratroCard,
		Rms,
		BraratroCard5
	}

	/// <summary>
	/// False and True come first, so they take the values 0 and 1.
	/// </summary>
	public enum CreateProductAddedAdditionalActionsResult {
		False,
		True,
		Interrupted,
		RequestOpenCafeSession,
		CancelAll,
		CancelPrevious,
		Continue,
		Finish
	}
}
