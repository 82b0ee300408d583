/*
 * Minimal reply that carries only a success flag. The parameterless constructor leaves Success
 * false until it is set, and TimeoutResponse reuses this class.
 */
namespace Brarovo.CashServer.Services.Data.FrontAgentMessages
{
    public class ServerResponse
    {
        private bool success;

        public bool Success
        {
            get
            {
                return this.success;
            }
            set
            {
                this.success = value;
            }
        }

        public ServerResponse()
        {
        }

        public ServerResponse(bool success)
        {
            this.success = success;
        }
    }
}
