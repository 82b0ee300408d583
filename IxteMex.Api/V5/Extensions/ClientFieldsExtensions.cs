/*
 * Maps the API's client search field flags onto the cash server's customer search flags, widening
 * each API field into every server field it covers.
 */
extern alias IxteMexApiV5;
using IxteMexApiV5::IxteMex.Api.V5;
using ApiFields = IxteMexApiV5::IxteMex.Api.V5.Data.Search.ClientFields;
using CashServerFields = Brarovo.CashServer.Services.SearchCustomerFields;

namespace IxteMex.Api.V5.Extensions
{
    /// <summary>
    /// Экстеншены для типов полей клиента.
    /// </summary>
    static class ClientFieldsExtensions
    {
        /// <summary>
        /// Преобразует значение API типа полей клиента в значение CashServer'а.
        /// </summary>
        public static CashServerFields ToSearchCustomerFields(this ApiFields fields)
        {
            // All is returned as the server's All directly, not built up from the separate flags
            // below.
            if (fields == ApiFields.All)
                return CashServerFields.All;
            // Starting empty means an input with no known flag maps to no server fields.
            CashServerFields result = 0;
            // Name widens to five server fields; e.g. Name|Phone yields Name, Surname, MiddleName,
            // Nick, ShortName and Phone.
            if (fields.HasFlag(ApiFields.Name))
                result |= CashServerFields.Name | CashServerFields.Surname | CashServerFields.MiddleName | CashServerFields.Nick | CashServerFields.ShortName;
            if (fields.HasFlag(ApiFields.Phone))
                result |= CashServerFields.Phone;
            if (fields.HasFlag(ApiFields.Email))
                result |= CashServerFields.Email | CashServerFields.SecondaryEmail | CashServerFields.NotificationEmail;
            if (fields.HasFlag(ApiFields.Comments))
                result |= CashServerFields.Comment;
            if (fields.HasFlag(ApiFields.CardInfo))
                result |= CashServerFields.CardNumber;
            return result;
        }
    }
}
