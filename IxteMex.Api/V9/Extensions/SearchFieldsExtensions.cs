extern alias IxteMexApiV9;
using Brarovo.CashServer.Services;
using ApiClientFields = IxteMexApiV9::IxteMex.Api.Data.Search.ClientFields;
using ApiStreetFields = IxteMexApiV9::IxteMex.Api.Data.Search.StreetFields;

namespace IxteMex.Api.V9.Extensions
{
    /// <summary>
    /// V9's (as V10's) search field flags are the low bits of the cash server's: the callers accept only
    /// ClientFields 0..31 (SearchCustomerFields Name, Surname, CardNumber, Address, Phone) and
    /// StreetFields 0..3 (SearchStreetFields Name, ExternalId), so each maps bit for bit.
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
