/*
 * Holds the details submitted to register with braratroBiz: a hardware key, a company name, and
 * the administrator's name, email, phone and password. An instance is built in one of two ways.
 * The parameterless constructor lets the data framework fill it through the setters. The
 * six-argument constructor sets every field at once. No value is checked or normalised on the way
 * in or out.
 */
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    /// <summary>
    ///     Данные регистрации braratroBiz
    /// </summary>
    [DataClass("BraratroBizRegistrationInfo")]
    public class BraratroBizRegistrationInfo
    {
        /// <summary>
        /// The six fields back the properties one to one, and each stays null when the empty
        /// constructor is used.
        /// </summary>
        private string hwId;
        private string companyName;
        private string userName;
        private string userEmail;
        private string phone;
        private string password;

        public BraratroBizRegistrationInfo()
        {
        }

        /// <summary>
        /// Arguments are stored in the order given and none is validated, so null or empty strings
        /// pass through unchanged. All six are strings, so swapping two arguments still compiles.
        /// </summary>
        public BraratroBizRegistrationInfo(string hwId, string companyName, string userName, string userEmail, string phone, string password)
        {
            this.hwId = hwId;
            this.companyName = companyName;
            this.userName = userName;
            this.userEmail = userEmail;
            this.phone = phone;
            this.password = password;
        }

        /// <summary>
        ///     Hardware key
        /// </summary>
        public string HwId
        {
            get { return hwId; }
            set { hwId = value; }
        }

        /// <summary>
        ///     Название компании
        /// </summary>
        public string CompanyName
        {
            get { return companyName; }
            set { companyName = value; }
        }

        /// <summary>
        ///     Имя администратора
        /// </summary>
        public string UserName
        {
            get { return userName; }
            set { userName = value; }
        }

        /// <summary>
        ///     Email администратора
        /// </summary>
        public string UserEmail
        {
            get { return userEmail; }
            set { userEmail = value; }
        }

        /// <summary>
        ///     Телефон администратора
        /// </summary>
        public string Phone
        {
            get { return phone; }
            set { phone = value; }
        }

        /// <summary>
        ///     Пароль администратора
        /// </summary>
        public string Password
        {
            get { return password; }
            set { password = value; }
        }
    }
}
