extern alias IxteMexApiV7;
using Brarovo.CashServer.Services;
using ApiClientFields = IxteMexApiV7::IxteMex.Api.Data.Search.ClientFields;
using ApiStreetFields = IxteMexApiV7::IxteMex.Api.Data.Search.StreetFields;

namespace IxteMex.Api.V7.Extensions
{
    /// <summary>
    /// V7's search field flags map bit for bit to the cash server's, as V10's do (the callers
    /// accept only values within each enum's All).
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
