using System;
using System.Net.Mail;

namespace Brarovo.Framework.Common.Email
{
    public static class EmailUtils
    {
        /// <summary>
        /// True for one bare e-mail address (local part, "@", domain), as a mail server takes it; a
        /// display name, a list or surrounding spaces are not an address.
        /// </summary>
        public static bool IsValidEmail(string email)
        {
            if (string.IsNullOrWhiteSpace(email))
                return false;
            try
            {
                return new MailAddress(email).Address == email;
            }
            catch (FormatException)
            {
                return false;
            }
        }
    }
}
