using System;
using JetBrains.Annotations;
using Brarovo.Framework.Data;

namespace Brarovo.Data {
    /// <summary>
    /// Информационное описание почтового адреса клиента.
    /// </summary>
    [DataClass( "CustomerEmail" )]
    public class CustomerEmail {
        /// <summary>
        /// Почтовый адрес клиента.
        /// </summary>
        [NotNullField, HasDefaultValue]
        private string email = "";
        /// <summary>
        /// Почтовый адрес клиента.
        /// </summary>
        [NotNull]
        public string Email {
            get { return email; }
            // Null throws ArgumentNullException and the old value is kept. Empty strings and any
            // format pass.
            set {
                if( value == null ){
                    throw new ArgumentNullException( "value", "Unable to assign null to property marked as NotNull" );
                }
                email = value;
            }
        }

        /// <summary>
        /// Комментарии к почтовому адресу.
        /// </summary>
        private string comment;
        /// <summary>
        /// Комментарии к почтовому адресу.
        /// </summary>
        public string Comment {
            get { return comment; }
            set { comment = value; }
        }

        /// <summary>
        /// Признак того, что почтовый адрес является для клиента основным.
        /// </summary>
        private bool isMain;
        /// <summary>
        /// Признак того, что почтовый адрес является для клиента основным.
        /// </summary>
        public bool IsMain {
            get { return isMain; }
            // Nothing in this class ensures that only one of a customer's addresses is main.
            set { isMain = value; }
        }
    
        /// <summary>
        /// Leaves Email as "", Comment null and IsMain false.
        /// </summary>
        protected CustomerEmail() {
        }

        /// <summary>
        /// Writes the fields directly, so the Email setter's null check does not run here.
        /// </summary>
        public CustomerEmail( string email, string comment, bool isMain ) {
            this.email = email;
            this.comment = comment;
            this.isMain = isMain;
        }

        public CustomerEmail( string email ) {
            this.email = email;
        }
    }
}
