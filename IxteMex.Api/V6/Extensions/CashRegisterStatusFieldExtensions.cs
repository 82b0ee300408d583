extern alias IxteMexApiV6;
using IxteMexApiV6::IxteMex.Api.V6;
using System.Collections.Generic;

using IxteMexApiV6::IxteMex.Api.Data.Device.Tasks;

namespace IxteMex.Api.V6.Extensions
{
    /// <summary>
    /// Converts host cash-register status fields to the API enum through a fixed table.
    /// </summary>
    internal static class CashRegisterStatusFieldExtensions
    {
        /// <summary>
        /// Throws KeyNotFoundException for any value that has no entry in the table, so each new
        /// host field needs an entry there.
        /// </summary>
        public static CashRegisterStatusField ConvertToApi(this Brarovo.Data.CashRegisterStatusField cashRegisterStatusField)
        {
            return CashRegisterStatusFieldToApiCashRegisterStatusField[cashRegisterStatusField];
        }

        /// <summary>
        /// Several host fields map to the same API value, so this conversion cannot be reversed.
        /// </summary>
        private static readonly Dictionary<Brarovo.Data.CashRegisterStatusField, CashRegisterStatusField> CashRegisterStatusFieldToApiCashRegisterStatusField = new Dictionary<Brarovo.Data.CashRegisterStatusField, CashRegisterStatusField>
        {
            { Brarovo.Data.CashRegisterStatusField.ErrorCode,                    CashRegisterStatusField.ErrorCode },
            { Brarovo.Data.CashRegisterStatusField.RegisterDateTime,             CashRegisterStatusField.RegisterDateTime },
            { Brarovo.Data.CashRegisterStatusField.IsOfdConnected,               CashRegisterStatusField.IsOfdConnected },
            { Brarovo.Data.CashRegisterStatusField.SessionStatus,                CashRegisterStatusField.RegisterDateTime },
            { Brarovo.Data.CashRegisterStatusField.RestaurantMode,               CashRegisterStatusField.RegisterDateTime },
            { Brarovo.Data.CashRegisterStatusField.OfflineMode,                  CashRegisterStatusField.RegisterDateTime },
            { Brarovo.Data.CashRegisterStatusField.FiscalStorage,                CashRegisterStatusField.RegisterDateTime },
            { Brarovo.Data.CashRegisterStatusField.ExtendedStatus,               CashRegisterStatusField.RegisterDateTime },
            { Brarovo.Data.CashRegisterStatusField.OfdResponseCode,              CashRegisterStatusField.RegisterDateTime },
            { Brarovo.Data.CashRegisterStatusField.FnResponseCode,               CashRegisterStatusField.RegisterDateTime },
            { Brarovo.Data.CashRegisterStatusField.OfdBufferedDocuments,         CashRegisterStatusField.RegisterDateTime },
            { Brarovo.Data.CashRegisterStatusField.OfdDocumentNumber,            CashRegisterStatusField.RegisterDateTime },
            { Brarovo.Data.CashRegisterStatusField.OfdUrl,                       CashRegisterStatusField.RegisterDateTime },
            { Brarovo.Data.CashRegisterStatusField.OfdOrgName,                   CashRegisterStatusField.RegisterDateTime },
            { Brarovo.Data.CashRegisterStatusField.OfdSalesAddress,              CashRegisterStatusField.RegisterDateTime },
            { Brarovo.Data.CashRegisterStatusField.OfdKkmRegistrationNumber,     CashRegisterStatusField.RegisterDateTime },
            { Brarovo.Data.CashRegisterStatusField.OfdChequeDateTime,            CashRegisterStatusField.RegisterDateTime },
            { Brarovo.Data.CashRegisterStatusField.OfdChequeSum,                 CashRegisterStatusField.RegisterDateTime },
        };
    }
}
