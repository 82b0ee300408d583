using System;
using Brarovo.CashServer.Services.Core;
using Brarovo.CashServer.Services.Data;
using Brarovo.Data;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces {
    /// <summary>
    /// Settings for the terminal group that affect screen layout and the behaviour of operations.
    /// </summary>
    public interface IGroupSettingsModel : IDisposable {
        /// <summary>
        /// true if terminal have ability of insertion of special cards as token of personal discount in the
        /// product-input-card-control
        /// </summary>
        bool EntryCardEnabled { get; }

        /// <summary>
        /// @see CashServerRoutines
        /// </summary>
        CashServerRoutine Routine { get; }

        /// <summary>
        /// If tab mode - build tabs.
        /// </summary>
        bool IsTabMode { get; }

        /// <summary>
        /// waiter station.
        /// If waiter station - only waiter in station.
        /// If employee station - select employee before operation.
        /// </summary>
        bool IsWaiterStation { get; }

        /// <summary>
        /// from 4.1.4
        /// Fiscalize in the Main Terminal Of Group instead.
        /// </summary>
        bool FiscalizeOnMainTerminalInstead { get; }

        /// <summary>
        /// from 4.3.2
        /// Fiscal group override policy. Controls if an override is possible and how it should work
        /// </summary>
        FiscalGroupOverrideType AllowFiscalGroupOverride { get; }

        /// <summary>
        /// true if terminal show items only on Kitchen Display View.
        /// </summary>
        bool IsKitchenDisplayModeEnabled { get; }

        /// <summary>
        /// true if terminal show button Kitchen Display.
        /// </summary>
        bool IsKitchenDisplayModeVisible { get; }

        /// <summary>
        /// true if terminal show items only on Product Stocks View.
        /// </summary>
        bool IsProductStocksModeEnabled { get; }

        /// <summary>
        /// true if terminal show button Product Stocks.
        /// </summary>
        bool IsProductStocksModeVisible { get; }

        /// <summary>
        /// Mode of entry gifts, discount and cards
        /// </summary>
        EntryCardMode EntryCardMode { get; }

        /// <summary>
        /// Amount of courses of main terminal.
        /// </summary>
        int CoursesCount { get; }

        /// <summary>
        /// Default table for Quick Sale mode.
        /// </summary>
        ITable DefaultTable { get; }
    }
}
