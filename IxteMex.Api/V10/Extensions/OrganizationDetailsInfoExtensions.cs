/*
 * Copies organization details between the server class and the API class in both directions. Each
 * conversion passes the same eleven fields, in the same order, to the other class's constructor.
 * Null in gives null out in both directions.
 */
using Brarovo.CashServer.Services.Data;
using IxteMex.Api.Data.Payments;

namespace IxteMex.Api.V10.Extensions
{
    static internal class OrganizationDetailsInfoExtensions
    {
        /// <summary>
        /// Конвертация OrganizationDetailsInfo в API-класс OrganizationDetailsInfo.
        /// </summary>
        /// <returns>API-класс OrganizationDetailsInfo.</returns>
        public static IxteMex.Api.Data.Payments.OrganizationDetailsInfo ConvertToApi(this Brarovo.CashServer.Services.Data.OrganizationDetailsInfo info)
        {
            // Arguments are positional, so the two constructors must keep the same parameter
            // order. A swapped pair of parameters of the same type would still compile but would
            // silently exchange field values.
            return info == null
                ? null
                : new IxteMex.Api.Data.Payments.OrganizationDetailsInfo(
                    info.CustomerId,
                    info.Name,
                    info.Code,
                    info.AccountingReasonCode,
                    info.Address,
                    info.FullAddressIndex,
                    info.FullAddressCountry,
                    info.FullAddressRegion,
                    info.FullAddressCity,
                    info.FullAddressStreet,
                    info.FullAddressHouse);
        }

        /// <summary>
        /// Конвертация API-класса OrganizationDetailsInfo в серверный OrganizationDetailsInfo.
        /// </summary>
        /// <returns>Серверный OrganizationDetailsInfo.</returns>
        public static Brarovo.CashServer.Services.Data.OrganizationDetailsInfo ConvertFromApi(this IxteMex.Api.Data.Payments.OrganizationDetailsInfo info)
        {
            // Mirror of ConvertToApi with the same argument order; when a field is added, both
            // argument lists must change together.
            return info == null
                ? null
                : new Brarovo.CashServer.Services.Data.OrganizationDetailsInfo(
                    info.CustomerId,
                    info.Name,
                    info.Code,
                    info.AccountingReasonCode,
                    info.Address,
                    info.FullAddressIndex,
                    info.FullAddressCountry,
                    info.FullAddressRegion,
                    info.FullAddressCity,
                    info.FullAddressStreet,
                    info.FullAddressHouse);
        }
    }
}
