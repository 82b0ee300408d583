extern alias IxteMexApiV8;
using Brarovo.CashServer.Services;
using ApiClientFields = IxteMexApiV8::IxteMex.Api.Data.Search.ClientFields;
using ApiStreetFields = IxteMexApiV8::IxteMex.Api.Data.Search.StreetFields;

namespace IxteMex.Api.V8.Extensions
{
    /// <summary>
    /// V8's search field flags map bit for bit to the cash server's, as V7's and V10's do (the
    /// callers accept only ClientFields 0..31 and StreetFields Name | Braratro6Id).
    /// </summary>
    internal static class ClientFieldsExtensions
    {
        public static SearchCustomerFields FromApi(this ApiClientFields fields)
        {
            return (SearchCustomerFields)(int)fields;
        }
    }

    internal static class StreetFieldsExtensions
    {
        public static SearchStreetFields FromApi(this ApiStreetFields fields)
        {
            return (SearchStreetFields)(int)fields;
        }
    }
}
