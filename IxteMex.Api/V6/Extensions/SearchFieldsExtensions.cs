extern alias IxteMexApiV6;
using Brarovo.CashServer.Services;
using ApiClientFields = IxteMexApiV6::IxteMex.Api.Data.Search.ClientFields;
using ApiStreetFields = IxteMexApiV6::IxteMex.Api.Data.Search.StreetFields;

namespace IxteMex.Api.V6.Extensions
{
    /// <summary>
    /// V6's client fields are V5's (each maps to the cash server's fields of that meaning, as V5's
    /// ToSearchCustomerFields); its street fields map bit for bit, as V7's (the callers accept
    /// StreetFields 0..3: SearchStreetFields Name, ExternalId).
    /// </summary>
    internal static class SearchFieldsExtensions
    {
        public static SearchCustomerFields FromApi(this ApiClientFields fields)
        {
            if (fields == ApiClientFields.Any)
                return SearchCustomerFields.All;
            SearchCustomerFields result = 0;
            if (fields.HasFlag(ApiClientFields.Name))
                result |= SearchCustomerFields.Name | SearchCustomerFields.Surname | SearchCustomerFields.MiddleName | SearchCustomerFields.Nick | SearchCustomerFields.ShortName;
            if (fields.HasFlag(ApiClientFields.Phone))
                result |= SearchCustomerFields.Phone;
            if (fields.HasFlag(ApiClientFields.Email))
                result |= SearchCustomerFields.Email | SearchCustomerFields.SecondaryEmail | SearchCustomerFields.NotificationEmail;
            if (fields.HasFlag(ApiClientFields.Comments))
                result |= SearchCustomerFields.Comment;
            if (fields.HasFlag(ApiClientFields.CardInfo))
                result |= SearchCustomerFields.CardNumber;
            return result;
        }

        public static SearchStreetFields FromApi(this ApiStreetFields fields)
        {
            return (SearchStreetFields)(int)fields;
        }
    }
}
