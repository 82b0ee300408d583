/*
 * Describes a fiscal register that is both an agent device and a server entity. It covers print
 * and emulation flags, cash drawers, a virtual cheque printer, payment-type and tax-category
 * mappings, settlement places and Ofd version flags. Only SerialNumber and RuntimeInfo have
 * setters here, and ConvertTo produces a Brarovo.Data.CashRegister.
 */
using System;
using System.Collections.Generic;
using Brarovo.Framework.Data;

namespace Brarovo.CashServer.Services.Data
{
    /// <summary>
    /// Фискальный регистратор.
    /// </summary>
    public interface ICashRegister : IAgentDevice, IServerEntity
    {
        string Name { get; }

        int Number { get; }

        bool FullCheque { get; }

        string SerialNumber { get; set; }

        bool PrintChange { get; }

        bool PrintNds { get; }

        bool CheckCashDrawer { get; }

        bool UseCustomerDisplay { get; }

        /// <summary>
        /// The getter hands out a List, so callers can add or remove holders on the returned
        /// instance.
        /// </summary>
        List<ICashDrawerHolder> CashDrawers { get; }

        IPrintingDevice VirtualChequePrinter { get; }

        bool EmulateDayShift { get; }

        bool EmulateFiscalCheques { get; }

        bool EmulateFiscalReports { get; }

        Brarovo.Data.CashRegisterCloseEncashmentSetup CloseEncashmentSetup { get; }

        bool PrintOrderNumber { get; }

        IReadOnlyList<IPaymentTypeToRegisterIdMapping> PaymentTypeToRegisterIdMappings { get; }

        IReadOnlyList<ITaxCategoryToTaxItemMapping> TaxCategoryToTaxItemMapping { get; }

        bool IsOfdSupported { get; }

        /// <summary>
        /// The Obsolete attribute makes the compiler warn at each use of this flag; the
        /// 11-or-higher and 12-or-higher flags sit beside it.
        /// </summary>
        [Obsolete]
        bool IsOfdVersionHigher10 { get; }

        bool IsOfdVersion11OrHigher { get; }

        bool IsOfdVersion12OrHigher { get; }

        bool IsOfdVersionWebkassa { get; }

        Brarovo.Data.SettlementPlace CommonSettlementPlace { get; }

        Brarovo.Data.SettlementPlace DeliveryByCourierSettlementPlace { get; }

        /// <summary>
        /// Settable, unlike the configuration members, so it can be replaced after the register is
        /// obtained.
        /// </summary>
        Brarovo.CashServer.Services.Data.Device.ICashRegisterRuntimeInfo RuntimeInfo { get; set; }

        Brarovo.Data.CashRegister ConvertTo();
    }
}
