/*
 * Defines three settable stop list options: clearing the list when shifts open, clearing it when
 * they close, and hiding out-of-stock items.
 */
using System;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces
{
    public interface IStopListSettingsModel : IDisposable
    {
        bool IsClearStopListOnClosingShifts { get; set; }

        bool IsClearStopListOnOpeningShifts { get; set; }

        bool IsHideOutOfStockItemsFromPos { get; set; }
    }
}
