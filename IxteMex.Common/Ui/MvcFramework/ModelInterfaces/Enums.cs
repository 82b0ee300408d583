using System;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces
{
    public enum ManageOrdersMode
    {
        Normal,
        Delete,
        CarryOver,
        PrintBill,
        PayOrderOnWaiter
    }

    /// <summary>
    /// Bit flags: states can be combined, so check them with HasFlag or a mask, not equality.
    /// </summary>
    [Flags]
    public enum TableServiceState
    {
        New        = 1 << 0,
        CookingStarted  = 1 << 1,
        CookingCompleted  = 1 << 2,
        Packed          = 1 << 3,
        ItemServed      = 1 << 4,
        BillPrinted     = 1 << 5,
        /// <summary>
        /// CookingStates combines bits 2, 4, 8 and 16 into 30; New (1) and BillPrinted (32) are not
        /// part of it.
        /// </summary>
        CookingStates = CookingStarted|CookingCompleted|Packed|ItemServed,
        /// <summary>The order is closed.</summary>
        Closed          = 1 << 6,
        /// <summary>The order belongs to a table reserve (banquet) that has not started.</summary>
        Reserve         = 1 << 7,
        /// <summary>A delivery order whose contents are not fixed yet.</summary>
        NotFixed        = 1 << 8,
        /// <summary>A delivery order whose cost has increased after it was cooked.</summary>
        CostIncreased   = 1 << 9
    }

    public enum ScreenCategory
    {
        Other,
        Login,
        AdditionalOperations,
        OrderEdit,
        Payment,
        DeliveryEdit,
        MainOrders,
        Hall,
        Service
    }
    
    public enum ProductSearchDialogResult
    {
        Cancel,
        Ok,
        SwitchToAdvancedDialog,
        SwitchToSimpleDialog,
        SwitchToFastProductSearch
    }
    public enum OrderEditMode
	{
		SingleSelection,
		MultipleSelection,
		StopListEdit,
		/// <summary>The order is shown and cannot be changed.</summary>
		ReadOnly,
		/// <summary>The order is edited as a delivery's order.</summary>
		DeliveryEdit
	}

	/// <summary>
	/// None means no payout, Full means everything is paid out, Custom uses an entered amount.
	/// </summary>
	public enum PayOutMode
	{
		None,
		Custom,
		Full
	}
    
    /// <summary>
    /// The order of states is NeedToSelectType, then NeedToSpecifyComment, then Ready.
    /// </summary>
    public enum RemovalTypeChooseModelState
    {
        NeedToSelectType,
        NeedToSpecifyComment,
        Ready
    }
}
