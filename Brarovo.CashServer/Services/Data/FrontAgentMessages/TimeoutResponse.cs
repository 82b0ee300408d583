/*
 * Server response variant that only forwards the success flag; its protected constructor leaves
 * that flag false.
 */
namespace Brarovo.CashServer.Services.Data.FrontAgentMessages
{
    public class TimeoutResponse : ServerResponse
    {
        protected TimeoutResponse()
        {
        }

        public TimeoutResponse(bool success)
            : base(success)
        {
        }
    }
}
