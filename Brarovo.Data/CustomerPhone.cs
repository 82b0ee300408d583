using System;
using JetBrains.Annotations;
using Brarovo.Framework.Data;

namespace Brarovo.Data {
    /// <summary>
    /// Информационное описание единицы телефонного номера клиента.
    /// </summary>
    [DataClass("CustomerPhone")]
    public class CustomerPhone {
        /// <summary>
        /// Запись, представляющая собой последовательность символов, 
        /// идентифицирующую телефонный аппарат, факсимильный аппарат и другое устройство 
        /// абонента либо абонентский узел.
        /// </summary>
        [NotNullField, HasDefaultValue]
        private string phoneNumber = "";
        /// <summary>
        /// Запись, представляющая собой последовательность символов, 
        /// идентифицирующую телефонный аппарат, факсимильный аппарат и другое устройство 
        /// абонента либо абонентский узел.
        /// </summary>
        [NotNull]
        public string PhoneNumber {
            get { return phoneNumber; }
            // Null throws ArgumentNullException named "value" and the previous number is kept.
            // Empty strings pass, and no digit or format check is made.
            set {
                if( value == null ){
                    throw new ArgumentNullException( "value", "Unable to assign null to property marked as NotNull" );
                }
                phoneNumber = value; 
            }
        }

        /// <summary>
        /// Комментарии к поверке единицы телефонного номера клиента.
        /// </summary>
        private string comment;
        /// <summary>
        /// Комментарии к поверке единицы телефонного номера клиента.
        /// </summary>
        public string Comment {
            get { return comment; }
            set { comment = value; }
        }

        /// <summary>
        /// Признак того, что телефонный номер является для клиента основным.
        /// </summary>
        private bool isMain;
        /// <summary>
        /// Признак того, что телефонный номер является для клиента основным.
        /// </summary>
        public bool IsMain {
            get { return isMain; }
            // Nothing in this class stops several phones of one customer from all being main.
            set { isMain = value; }
        }
    
        /// <summary>
        /// Leaves PhoneNumber as "", Comment null and IsMain false.
        /// </summary>
        protected CustomerPhone() {
        }

        /// <summary>
        /// Writes the fields directly, so a null number passed here is stored without the setter's
        /// check.
        /// </summary>
        public CustomerPhone( string phoneNumber, string comment, bool isMain ) {
            this.phoneNumber = phoneNumber;
            this.comment = comment;
            this.isMain = isMain;
        }

        public CustomerPhone( string phoneNumber ) {
            this.phoneNumber = phoneNumber;
        }
    }
}
