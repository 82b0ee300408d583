extern alias IxteMexApiV10;
using CommonOrganizationDetailsInfo = Brarovo.CashServer.Services.Data.OrganizationDetailsInfo;
using IxteMexApiV10::IxteMex.Api.Data.Payments;

namespace IxteMex.Api.V10Preview2.Extensions
{
    using IxteMexApiV10::IxteMex.Api;
    /// <summary>
    /// Внутренний класс, содержащий методы расширения класса "OrganizationDetailsInfo"  для версии API 10 preview 2.
    /// </summary>
    internal static class OrganizationDetailsInfoExtensions
    {
        /// <summary>
        /// Конвертирует данные об организации к представлению API.
        /// </summary>
        /// <param name="info">Данные об организации.</param>
        /// <returns>Возвращает данные об организации в представлении API.</returns>
        public static OrganizationDetailsInfo ConvertToApi(this CommonOrganizationDetailsInfo info) =>
            (info != null) ? new OrganizationDetailsInfo(
                customerId: info.CustomerId,
                name: info.Name,
                code: info.Code,
                accountingReasonCode: info.AccountingReasonCode,
                address: info.Address,
                fullAddressIndex: info.FullAddressIndex,
                fullAddressCountry: info.FullAddressCountry,
                fullAddressRegion: info.FullAddressRegion,
                fullAddressCity: info.FullAddressCity,
                fullAddressStreet: info.FullAddressStreet,
                fullAddressHouse: info.FullAddressHouse) : null;

        /// <summary>
        /// Конвертирует данные об организации от представления API.
        /// </summary>
        /// <param name="info">Данные об организации в представлении API.</param>
        /// <returns>Возвращает данные об организации.</returns>
        public static CommonOrganizationDetailsInfo ConvertFromApi(this OrganizationDetailsInfo info) =>
            (info != null) ? new CommonOrganizationDetailsInfo(
                customerId: info.CustomerId,
                name: info.Name,
                code: info.Code,
                accountingReasonCode: info.AccountingReasonCode,
                address: info.Address,
                fullAddressIndex: info.FullAddressIndex,
                fullAddressCountry: info.FullAddressCountry,
                fullAddressRegion: info.FullAddressRegion,
                fullAddressCity: info.FullAddressCity,
                fullAddressStreet: info.FullAddressStreet,
                fullAddressHouse: info.FullAddressHouse) : null;
    }
}
