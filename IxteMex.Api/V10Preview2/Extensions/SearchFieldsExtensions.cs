extern alias IxteMexApiV10;
using Brarovo.CashServer.Services;
using ApiClientFields = IxteMexApiV10::IxteMex.Api.Data.Search.ClientFields;
using ApiStreetFields = IxteMexApiV10::IxteMex.Api.Data.Search.StreetFields;

namespace IxteMex.Api.V10Preview2.Extensions
{
    /// <summary>
    /// As V10's: the preview's search field flags (V10's) are the low bits of the cash server's,
    /// so each maps bit for bit.
    /// </summary>
    internal static class SearchFieldsExtensions
    {
        public static SearchCustomerFields FromApi(this ApiClientFields fields)
        {
            return (SearchCustomerFields)(int)fields;
        }

        public static SearchStreetFields FromApi(this ApiStreetFields fields)
        {
            return (SearchStreetFields)(int)fields;
        }
    }
}
