/*
 * Server response carrying an error message: the success flag goes to ServerResponse and the
 * message is stored here.
 */
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    [Brarovo.Framework.Data.DataClass(RpcId = "ErrorResponse")]
    public class ErrorResponse : ServerResponse
    {
        /// <summary>
        /// Leaves Message null.
        /// </summary>
        protected ErrorResponse() : base()
        {
        }

        public ErrorResponse(bool success, string message) : base(success)
        {
            this.message = message;
        }

        private string message;
        public string Message
        {
            get { return message; }
            set { message = value; }
        }
    }
}
