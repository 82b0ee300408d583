/*
 * A server response that adds a free-text message to the success flag held by the base class; both
 * are set by the public constructor.
 */
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    [DataClass("ErrorResponse")]
    public class ErrorResponse : ServerResponse
    {
        private string message;

        protected ErrorResponse()
        {
        }

        public ErrorResponse(bool success, string message) : base(success)
        {
            this.message = message;
        }

        public string Message
        {
            get { return message; }
            set { message = value; }
        }
    }
}
