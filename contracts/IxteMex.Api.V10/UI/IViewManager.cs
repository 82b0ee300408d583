using System;
using System.Collections.Generic;
using System.Globalization;
using System.Runtime.Serialization;
using IxteMex.Api;
using IxteMex.Api.Data;
using IxteMex.Api.Data.Assortment;
using IxteMex.Api.Data.Brd;
using IxteMex.Api.Data.Brd.WebDeliveryRestrictions;
using IxteMex.Api.Data.Cheques;
using IxteMex.Api.Data.Combo;
using IxteMex.Api.Data.Common;
using IxteMex.Api.Data.DataTransferObjects;
using IxteMex.Api.Data.Device;
using IxteMex.Api.Data.Device.Results;
using IxteMex.Api.Data.Device.Settings;
using IxteMex.Api.Data.Device.Tasks;
using IxteMex.Api.Data.Discounts;
using IxteMex.Api.Data.Documents;
using IxteMex.Api.Data.Egais;
using IxteMex.Api.Data.JournalEvents;
using IxteMex.Api.Data.Kitchen;
using IxteMex.Api.Data.Menu;
using IxteMex.Api.Data.Orders;
using IxteMex.Api.Data.Organization;
using IxteMex.Api.Data.Organization.Sections;
using IxteMex.Api.Data.Payments;
using IxteMex.Api.Data.PreliminaryOrders;
using IxteMex.Api.Data.Print;
using IxteMex.Api.Data.ProductStocks;
using IxteMex.Api.Data.Screens;
using IxteMex.Api.Data.Search;
using IxteMex.Api.Data.Security;
using IxteMex.Api.Data.Settings;
using IxteMex.Api.Data.Taxes;
using IxteMex.Api.Data.Users;
using IxteMex.Api.Data.View;
using IxteMex.Api.Devices;
using IxteMex.Api.Editors;
using IxteMex.Api.Editors.Stubs;
using IxteMex.Api.Exceptions;
using IxteMex.Api.House;
using IxteMex.Api.Management;
using IxteMex.Api.OperationContexts;
using IxteMex.Api.Payment;
using IxteMex.Api.RemotingHelpers;
using IxteMex.Api.V10;

namespace IxteMex.Api.UI
{
    public interface IViewManager
    {
        IUser ShowCheckPermissionPopup(string permissionCode, bool showConfirmPopupAnyway, string cancelBtnText);
        IUser ShowCheckPermissionsPopup(string[] permissionCodes, bool showConfirmPopupAnyway, PermissionsCheckMode checkMode, string cancelBtnText);
        int ShowChooserPopup(string title, IList<string> input, int selectedItemindex, ButtonWidth buttonWidth, string closeBtnText);
        IReadOnlyCollection<int> ShowQuantityChangerPopup(string title, string text, int minimalQuantity, int maximalQuantity, IReadOnlyCollection<(string name, int quantity, int minimalQuantity, int maximalQuantity)> items, string okBtnText, string cancelBtnText);
        IInputDialogResult ShowExtendedInputDialog(string title, string hint, ExtendedInputDialogSettings settings, string okBtnText, string cancelBtnText);
        void ShowOkPopup(string title, string message, string okBtnText = null);
        void ShowClosePopup(string title, string message, string closeBtnText = null);
        void ShowErrorPopup(string message, string closeBtnText = null);
        bool ShowYesNoPopup(string title, string message, string yesBtnText = null, string noBtnText = null);
        bool ShowOkCancelPopup(string title, string message, string okBtnText = null, string cancelBtnText = null);
        bool ShowRetryCancelPopup(string title, string message, string retryBtnText = null, string cancelBtnText = null);
        bool? ShowYesNoCancelPopup(string title, string message, string yesBtnText = null, string noBtnText = null, string cancelBtnText = null);
        bool? ShowRetryIgnoreCancelPopup(string title, string message, string retryBtnText = null, string ignoreBtnText = null, string cancelBtnText = null);
        string ShowKeyboard(string title, string initialText = "", bool isMultiline = true, int maxLength = int.MaxValue, bool capitalize = false, bool isPassword = false, string okBtnText = null, string cancelBtnText = null);
        DateTime? ShowDateNumpadPopup(DateTime selectedDate, string title, string okBtnText = null, string cancelBtnText = null);
        DateTime? ShowCalendarPopup(DateTime selectedDate, string title, DateTime minDate, DateTime maxDate, string okBtnText = null, string cancelBtnText = null);
        DateTime? ShowDateTimePopup(DateTime selectedDate, string title, DateTime minDate, DateTime maxDate, string okBtnText = null, string cancelBtnText = null);
        void ChangeProgressBarMessage(string message);
        void NavigateToOrderAfterOperation(IOrder order);
        IInputDialogResult ShowInputDialog(string title, InputDialogTypes type, int? initialValue, string okBtnText, string cancelBtnText);
        IInputDialogResult ShowExtendedKeyboardDialog( string title, string initialText = "", bool isMultiline = true, int maxLength = Int32.MaxValue, bool capitalize = false, bool isPassword = false, bool enableCardSlider = false, bool enableBarcode = false, string okBtnText = null, string cancelBtnText = null);
    }
}
