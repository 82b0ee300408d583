using System;

namespace IxteMex.Common.MVCFramework.ModelInterfaces
{
    /// <summary>
    /// Bit flags, so one value can combine several states.
    /// </summary>
    [Flags]
    public enum TableServiceState
    {
        New = 0x1,
        CookingStarted = 0x2,
        CookingCompleted = 0x4,
        ItemServed = 0x8,
        BillPrinted = 0x10,

        /// <summary>
        /// Combined mask: test it with a bitwise AND, since a state may hold any subset of these
        /// bits.
        /// </summary>
        CookingStates = CookingStarted | CookingCompleted | ItemServed
    }

    /// <summary>
    /// Mode of the order editing screen.
    /// </summary>
    public enum OrderEditMode
    {
        SingleSelection,
        MultipleSelection,
        StopListEdit
    }

    /// <summary>
    /// Тип введенной комманды
    /// </summary>
    public enum InputTypes
    {
        /// <summary>
        /// Numpad 0-9
        /// </summary>
        NumericNumpad,
        /// <summary>
        /// Barcode 
        /// </summary>
        BarcodeNumpad,
        /// <summary>
        /// Phone number input.
        /// </summary>
        PhoneNumpad,
        /// <summary>
        /// Float point number, such as "125.50"
        /// </summary>
        DecimalNumpad,
    }

    /// <summary>
    /// How a product search dialog was closed, including a switch to another search dialog.
    /// </summary>
    public enum ProductSearchDialogResult
    {
        Cancel,
        Ok,
        SwitchToAdvancedDialog,
        SwitchToSimpleDialog,
        SwitchToFastProductSearch
    }

    public enum ManageOrdersMode
    {
        /// <summary>
        /// Обычный режим, работа с пользователем
        /// </summary>
        Normal,
        /// <summary>
        /// Режим удаления пречека
        /// </summary>
        Delete,
        /// <summary>
        /// Режим переноса пречека
        /// </summary>
        CarryOver,
        /// <summary>
        /// Режим формирования счетов к печати
        /// </summary>
        PrintBill,
        /// <summary>
        /// Оплата счёта официанта
        /// </summary>
        PayOrderOnWaiter
    }

    /// <summary>
    /// Removal type choice passes from type to comment to Ready.
    /// </summary>
    public enum RemovalTypeChooseModelState
    {
        NeedToSelectType,
        NeedToSpecifyComment,
        Ready
    }

    /// <summary>
    /// Kind of screen in use.
    /// </summary>
    public enum ScreenCategory
    {
        Other,
        Login,
        AdditionalOperations,
        OrderEdit,
        Payment
    }
}
