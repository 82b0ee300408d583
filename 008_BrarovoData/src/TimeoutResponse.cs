/*
 * A ServerResponse subtype with no added fields; its public constructor only forwards the success
 * flag to the base.
 */
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    [DataClass("TimeoutResponse")]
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
